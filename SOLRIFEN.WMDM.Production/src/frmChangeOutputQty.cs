/*
 * Shows a modal dialog that captures a production output quantity, an optional scrap quantity,
 * setup and run times, and lot, serial and expiration data for one production order line. The
 * constructor or Initialize fills the header labels and decides which panels and boxes are usable;
 * OnFirstLoad then shows the unit labels and the lot, serial and expiration panels from
 * SourceItemBarcode. Keys, menu items and scanned barcodes all end in doOK or doCancel. doOK runs
 * validateInput and, only when that passes, writes the lot, serial and expiration text back into
 * SourceItemBarcode and closes with DialogResult.OK, so callers read the typed properties after
 * the dialog returns.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Resources;

using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Production
{
	/// <summary>
	/// Serves as the output-quantity dialog, context form and item-information form at once, so
	/// each group of interface members further down is filled by this one class.
	/// </summary>
	public class frmChangeOutputQty : WMDMStandardFormBase, IWMDMOutputQuantityForm, IWMDMContextForm, IWMDMItemInformation
	{
		#region member variables
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem miOK;
		private System.Windows.Forms.MenuItem miCancel;
		private System.Windows.Forms.Panel pnlOutput;
		private System.Windows.Forms.TextBox edtOutputQuantity;
		private System.Windows.Forms.Label lblOutputQuantity;
		private System.Windows.Forms.Label lblItemNo;
		private System.Windows.Forms.Label lblProdOrder;
		private System.Windows.Forms.Panel pnlScrap;
		private System.Windows.Forms.TextBox edtScrapQuantity;
		private System.Windows.Forms.Label lblScrapQty;
		private System.Windows.Forms.Panel pnlTime;
		private System.Windows.Forms.Panel pnlSetupTime;
		private System.Windows.Forms.TextBox edtSetupTime;
		private System.Windows.Forms.Label lbSetup;
		private System.Windows.Forms.Label lblTimeUOM;
		private System.Windows.Forms.TextBox edtRunTime;
		private System.Windows.Forms.Label lbRun;
		private System.Windows.Forms.Label lablFinishedQty;
		private System.Windows.Forms.Label lblQrderQty;
		private System.Windows.Forms.Label lblOperNumber;
		/// <summary>
		/// Upper bound for the output quantity checked in validateInput; callers can change it
		/// through MaxValue before showing the form.
		/// </summary>
		private decimal m_dMax = 10000000;
		/// <summary>
		/// Lower bound for the output quantity; it is negative by default, so negative output
		/// passes validation unless a caller raises it.
		/// </summary>
		private decimal m_dMin = -10000000;
		/// <summary>
		/// Upper bound for the scrap quantity; the lower bound is fixed at zero inside
		/// validateInput.
		/// </summary>
		private decimal m_dMaxScrap = 1000000;
		/// <summary>
		/// When true, an out-of-range output quantity is overwritten with the bound it broke.
		/// </summary>
		private bool m_bResetOnError = true;
        private System.Windows.Forms.Label lbOutputUOM;
        private System.Windows.Forms.Label lbScrapUOM;
        private System.Windows.Forms.Label lbOutputWhiteSpace;
        private System.Windows.Forms.Label lbScrapWhiteSpace;
        private System.Windows.Forms.Label lbWhiteSpace;
        private System.Windows.Forms.Panel pnlLot;
        private System.Windows.Forms.TextBox tbLotNumber;
        private System.Windows.Forms.Label lbLot;
        private System.Windows.Forms.Button btnLotInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Panel pnlItem;
        private System.Windows.Forms.Button btnDetails;
        private System.Windows.Forms.Panel pnlSerial;
        private System.Windows.Forms.TextBox tbSerialNumber;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSerialInfo;
        private System.Windows.Forms.Label lbSerial;
        private System.Windows.Forms.Panel pnlExpirationDate;
        private System.Windows.Forms.Label lblExpiration;
        private System.Windows.Forms.TextBox tbExpirationDate;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnSelectExpDate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        /// <summary>
        /// Set in TB_KeyDown and read in TB_KeyPress for the same keystroke, so the KeyPress
        /// handler can swallow the character that KeyDown judged not numeric.
        /// </summary>
        private bool m_bNonNumberEntered = false;
        /// <summary>
        /// Holds the decimal flag that TB_KeyDown reads; the AllowDecimals property is set to the
        /// same value but the key filter does not use it.
        /// </summary>
        private bool m_bAllowDecimals = true;
		private System.ComponentModel.IContainer components;
		#endregion
		#region initialization and cleanup
		/// <summary>
		/// Used when the form is built with all its data up front; callers that use the
		/// parameterless path go through Initialize instead.
		/// </summary>
		public frmChangeOutputQty(  string sOperation,
									string sDescription,
									bool bAllowDecimals,
									bool bAllowScrap,
									bool bAllowTimeOutput,
									string sProdOrderNumber,
									int iProdOrderLineNumber,
									string sTimeUOM,
									string itemNo,
									string orderQty,
									string finishedQty)
		{
			// The wait cursor covers both control creation and label filling, and the default
			// cursor comes back only after both finish.
			CommonFunctions.ShowWaitCursor();

			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because initForm writes to labels and panels that
			// only exist once it has run.
			initForm(sOperation, bAllowDecimals, bAllowScrap, bAllowTimeOutput, sProdOrderNumber, iProdOrderLineNumber, sTimeUOM, itemNo, orderQty, finishedQty);
            CommonFunctions.ShowDefaultCursor();
		}

		/// <summary>
		/// Shared by the constructor and Initialize, so both paths give the same labels and the
		/// same visible and enabled state.
		/// </summary>
		private void initForm(	string sOperation,
								bool bAllowDecimals,
								bool bAllowScrap,
								bool bAllowTimeOutput,
								string sProdOrderNumber,
								int iProdOrderLineNumber,
								string sTimeUOM,
								string itemNo,
								string orderQty,
								string finishedQty) 
		{
			// Fills the production order label from a resource format string with the order number
			// and line number as its two arguments.
			lblProdOrder.Text		= String.Format(resn.production_13, sProdOrderNumber, iProdOrderLineNumber);
			// A null or empty operation gets a separate resource text, not a format string with a
			// blank argument.
			if (String.IsNullOrEmpty(sOperation))
			{
				lblOperNumber.Text		= resn.production_no_operation;
			}
			else
			{
				lblOperNumber.Text		= String.Format(resn.production_11, sOperation);
			}
			lblTimeUOM.Text			= String.Format(resn.production_12, sTimeUOM);
			lblItemNo.Text			= String.Format(resn.production_item , itemNo);
			lblQrderQty.Text		= String.Format(resn.production_order_quantity, orderQty);
			lablFinishedQty.Text	= String.Format(resn.production_finished_quantity, finishedQty);
			ItemNumber				= itemNo;
			
			//set the current state
			m_bAllowDecimals = bAllowDecimals;
			// Sets the interface property and the private field together; an entry point that set
			// only one would leave the key filter and AllowDecimals out of step.
			AllowDecimals = bAllowDecimals;
			pnlScrap.Visible			= bAllowScrap;
			// Scrap is hidden and disabled together, so a hidden scrap box cannot be edited and
			// ScrapQuantity keeps whatever text it already had.
			edtScrapQuantity.Enabled	= bAllowScrap;
			edtSetupTime.Enabled		= bAllowTimeOutput;
			edtRunTime.Enabled			= bAllowTimeOutput;
			// The time boxes are enabled by the flag alone, but their panel shows only when the
			// time unit is also non-empty; with the flag on and an empty unit, the boxes are
			// enabled but not seen.
			pnlTime.Visible				= (bAllowTimeOutput && !String.IsNullOrEmpty(sTimeUOM));
		}
        #endregion
        #region public properties
        /// <summary>
        /// Turns the output box text into a decimal and back; a blank box and the value zero map to
        /// each other both ways.
        /// </summary>
        public decimal OutputQuantity
		{
			get
			{
				if (edtOutputQuantity.Text.Trim() == "") return 0;

				// Parsing goes through the shared multi-language helper, while the time properties
				// use Convert.ToDecimal with the current culture.
				return CommonFunctions.GetMultiLanguageDecimal(edtOutputQuantity.Text);
			}
			set
			{
				if (value == 0)
				{
					edtOutputQuantity.Text = "";
				}
				else
				{
					edtOutputQuantity.Text = value.ToString();
				}
				// Each assignment moves focus to the box and selects its text, so validateInput's
				// reset leaves the corrected value ready to be typed over.
				edtOutputQuantity.Focus();
				edtOutputQuantity.SelectAll();
			}
		}	

		public decimal ScrapQuantity
		{
			get
			{
                if (edtScrapQuantity.Text.Trim() == "") return 0;

                return CommonFunctions.GetMultiLanguageDecimal(edtScrapQuantity.Text);
			}
			set
			{
				// Unlike OutputQuantity, zero is written as its text, so the box shows "0" and is
				// not left blank.
				edtScrapQuantity.Text = value.ToString();
			}
		}	

		public decimal SetupTime
		{
			get
			{
				if (edtSetupTime.Text.Trim() == "") return 0;

				// Parsed with the current culture; text that does not parse throws here and is not
				// caught in this property.
				return Convert.ToDecimal(edtSetupTime.Text);
			}
			set
			{
				edtSetupTime.Text = value.ToString();
			}
		}	

		public decimal RunTime
		{
			get
			{
				if (edtRunTime.Text.Trim() == "") return 0;

				return Convert.ToDecimal(edtRunTime.Text);
			}
			set
			{
				edtRunTime.Text = value.ToString();
			}
		}	

		public decimal MaxValue
		{
			get
			{
				return m_dMax;
			}
			set
			{
				m_dMax = value;
			}
		}	

		public decimal MinValue
		{
			get
			{
				return m_dMin;
			}
			set
			{
				m_dMin = value;
			}
		}	

		public decimal MaxScrap
		{
			get
			{
				return m_dMaxScrap;
			}
			set
			{
				m_dMaxScrap = value;
			}
		}
		
		public bool ResetOnError
		{
			get
			{
				return m_bResetOnError;
			}
			set
			{
				m_bResetOnError = value;
			}
		}

        /// <summary>
        /// Read once in OnFirstLoad; a null or empty value hides the output unit label.
        /// </summary>
        public string OutputUOM { get; set; }

        public string ScrapUOM { get; set; }

        /// <summary>
        /// Supplies the item for the details, lot and serial lookups; doOK writes the entered lot,
        /// serial and expiration text back into this same object.
        /// </summary>
        public SOLRIFEN.WMDM.Common.Barcode.ItemBarcode SourceItemBarcode { get; set; }
        #endregion
        #region protected overrides
		/// <summary>
		/// Disposes the designer component container only on explicit disposal, then lets the base
		/// form release the controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
        #endregion
        #region private form methods
        /// <summary>
        /// Builds the layout from resources and wires events: the numeric boxes get TB_KeyDown and
        /// TB_KeyPress, the lot, serial and expiration boxes and buttons get handleKeyDown, and the
        /// form itself gets its own KeyDown handler.
        /// </summary>
        private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChangeOutputQty));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miCancel = new System.Windows.Forms.MenuItem();
			this.miOK = new System.Windows.Forms.MenuItem();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.lablFinishedQty = new System.Windows.Forms.Label();
			this.lblQrderQty = new System.Windows.Forms.Label();
			this.lblOperNumber = new System.Windows.Forms.Label();
			this.pnlItem = new System.Windows.Forms.Panel();
			this.btnDetails = new System.Windows.Forms.Button();
			this.label11 = new System.Windows.Forms.Label();
			this.lblItemNo = new System.Windows.Forms.Label();
			this.lblProdOrder = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.pnlOutput = new System.Windows.Forms.Panel();
			this.edtOutputQuantity = new System.Windows.Forms.TextBox();
			this.lbOutputWhiteSpace = new System.Windows.Forms.Label();
			this.lbOutputUOM = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.lblOutputQuantity = new System.Windows.Forms.Label();
			this.pnlScrap = new System.Windows.Forms.Panel();
			this.edtScrapQuantity = new System.Windows.Forms.TextBox();
			this.lbScrapWhiteSpace = new System.Windows.Forms.Label();
			this.lbScrapUOM = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.lblScrapQty = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.pnlTime = new System.Windows.Forms.Panel();
			this.pnlSetupTime = new System.Windows.Forms.Panel();
			this.edtRunTime = new System.Windows.Forms.TextBox();
			this.lbRun = new System.Windows.Forms.Label();
			this.lbWhiteSpace = new System.Windows.Forms.Label();
			this.edtSetupTime = new System.Windows.Forms.TextBox();
			this.lbSetup = new System.Windows.Forms.Label();
			this.lblTimeUOM = new System.Windows.Forms.Label();
			this.pnlLot = new System.Windows.Forms.Panel();
			this.tbLotNumber = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnLotInfo = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.lbLot = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.pnlSerial = new System.Windows.Forms.Panel();
			this.tbSerialNumber = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnSerialInfo = new System.Windows.Forms.Button();
			this.label9 = new System.Windows.Forms.Label();
			this.lbSerial = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.pnlExpirationDate = new System.Windows.Forms.Panel();
			this.tbExpirationDate = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.btnSelectExpDate = new System.Windows.Forms.Button();
			this.label10 = new System.Windows.Forms.Label();
			this.lblExpiration = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.pnlTop.SuspendLayout();
			this.pnlItem.SuspendLayout();
			this.pnlOutput.SuspendLayout();
			this.pnlScrap.SuspendLayout();
			this.pnlTime.SuspendLayout();
			this.pnlSetupTime.SuspendLayout();
			this.pnlLot.SuspendLayout();
			this.pnlSerial.SuspendLayout();
			this.pnlExpirationDate.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miCancel);
			this.mainMenu1.MenuItems.Add(this.miOK);
			// 
			// miCancel
			// 
			resources.ApplyResources(this.miCancel, "miCancel");
			this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
			// 
			// miOK
			// 
			resources.ApplyResources(this.miOK, "miOK");
			this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
			this.pnlTop.Controls.Add(this.lablFinishedQty);
			this.pnlTop.Controls.Add(this.lblQrderQty);
			this.pnlTop.Controls.Add(this.lblOperNumber);
			this.pnlTop.Controls.Add(this.pnlItem);
			this.pnlTop.Controls.Add(this.lblProdOrder);
            this.pnlTop.Name = "pnlTop";
            // 
            // lablFinishedQty
            // 
            resources.ApplyResources(this.lablFinishedQty, "lablFinishedQty");
            this.lablFinishedQty.Name = "lablFinishedQty";
            // 
            // lblQrderQty
            // 
            resources.ApplyResources(this.lblQrderQty, "lblQrderQty");
            this.lblQrderQty.Name = "lblQrderQty";
            // 
            // lblOperNumber
            // 
            resources.ApplyResources(this.lblOperNumber, "lblOperNumber");
            this.lblOperNumber.Name = "lblOperNumber";
            // 
            // pnlItem
            // 
            resources.ApplyResources(this.pnlItem, "pnlItem");
			this.pnlItem.Controls.Add(this.btnDetails);
			this.pnlItem.Controls.Add(this.label11);
			this.pnlItem.Controls.Add(this.lblItemNo);
            this.pnlItem.Name = "pnlItem";
            // 
            // btnDetails
            // 
            resources.ApplyResources(this.btnDetails, "btnDetails");
            this.btnDetails.Name = "btnDetails";
            this.btnDetails.Click += new System.EventHandler(this.btnDetails_Click);
            this.btnDetails.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // lblItemNo
            // 
            resources.ApplyResources(this.lblItemNo, "lblItemNo");
            this.lblItemNo.Name = "lblItemNo";
            // 
            // lblProdOrder
            // 
            resources.ApplyResources(this.lblProdOrder, "lblProdOrder");
            this.lblProdOrder.Name = "lblProdOrder";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // pnlOutput
            // 
            resources.ApplyResources(this.pnlOutput, "pnlOutput");
			this.pnlOutput.Controls.Add(this.edtOutputQuantity);
			this.pnlOutput.Controls.Add(this.lbOutputWhiteSpace);
			this.pnlOutput.Controls.Add(this.lbOutputUOM);
			this.pnlOutput.Controls.Add(this.label12);
			this.pnlOutput.Controls.Add(this.lblOutputQuantity);
            this.pnlOutput.Name = "pnlOutput";
            // 
            // edtOutputQuantity
            // 
            resources.ApplyResources(this.edtOutputQuantity, "edtOutputQuantity");
            this.edtOutputQuantity.Name = "edtOutputQuantity";
            this.edtOutputQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TB_KeyDown);
            this.edtOutputQuantity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TB_KeyPress);
            // 
            // lbOutputWhiteSpace
            // 
            resources.ApplyResources(this.lbOutputWhiteSpace, "lbOutputWhiteSpace");
            this.lbOutputWhiteSpace.Name = "lbOutputWhiteSpace";
            // 
            // lbOutputUOM
            // 
            resources.ApplyResources(this.lbOutputUOM, "lbOutputUOM");
            this.lbOutputUOM.Name = "lbOutputUOM";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // lblOutputQuantity
            // 
            resources.ApplyResources(this.lblOutputQuantity, "lblOutputQuantity");
            this.lblOutputQuantity.Name = "lblOutputQuantity";
            // 
            // pnlScrap
            // 
            resources.ApplyResources(this.pnlScrap, "pnlScrap");
			this.pnlScrap.Controls.Add(this.edtScrapQuantity);
			this.pnlScrap.Controls.Add(this.lbScrapWhiteSpace);
			this.pnlScrap.Controls.Add(this.lbScrapUOM);
			this.pnlScrap.Controls.Add(this.label13);
			this.pnlScrap.Controls.Add(this.lblScrapQty);
			this.pnlScrap.Controls.Add(this.label7);
            this.pnlScrap.Name = "pnlScrap";
            // 
            // edtScrapQuantity
            // 
            resources.ApplyResources(this.edtScrapQuantity, "edtScrapQuantity");
            this.edtScrapQuantity.Name = "edtScrapQuantity";
            this.edtScrapQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TB_KeyDown);
            this.edtScrapQuantity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TB_KeyPress);
            // 
            // lbScrapWhiteSpace
            // 
            resources.ApplyResources(this.lbScrapWhiteSpace, "lbScrapWhiteSpace");
            this.lbScrapWhiteSpace.Name = "lbScrapWhiteSpace";
            // 
            // lbScrapUOM
            // 
            resources.ApplyResources(this.lbScrapUOM, "lbScrapUOM");
            this.lbScrapUOM.Name = "lbScrapUOM";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // lblScrapQty
            // 
            resources.ApplyResources(this.lblScrapQty, "lblScrapQty");
            this.lblScrapQty.Name = "lblScrapQty";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // pnlTime
            // 
            resources.ApplyResources(this.pnlTime, "pnlTime");
			this.pnlTime.Controls.Add(this.pnlSetupTime);
			this.pnlTime.Controls.Add(this.lblTimeUOM);
            this.pnlTime.Name = "pnlTime";
            // 
            // pnlSetupTime
            // 
            resources.ApplyResources(this.pnlSetupTime, "pnlSetupTime");
			this.pnlSetupTime.Controls.Add(this.edtRunTime);
			this.pnlSetupTime.Controls.Add(this.lbRun);
			this.pnlSetupTime.Controls.Add(this.lbWhiteSpace);
			this.pnlSetupTime.Controls.Add(this.edtSetupTime);
			this.pnlSetupTime.Controls.Add(this.lbSetup);
            this.pnlSetupTime.Name = "pnlSetupTime";
            // 
            // edtRunTime
            // 
            resources.ApplyResources(this.edtRunTime, "edtRunTime");
            this.edtRunTime.Name = "edtRunTime";
            this.edtRunTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TB_KeyDown);
            this.edtRunTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TB_KeyPress);
            // 
            // lbRun
            // 
            resources.ApplyResources(this.lbRun, "lbRun");
			this.lbRun.Name = "lbRun";
			this.lbRun.Tag = " ";
            // 
            // lbWhiteSpace
            // 
            resources.ApplyResources(this.lbWhiteSpace, "lbWhiteSpace");
            this.lbWhiteSpace.Name = "lbWhiteSpace";
            // 
            // edtSetupTime
            // 
            resources.ApplyResources(this.edtSetupTime, "edtSetupTime");
            this.edtSetupTime.Name = "edtSetupTime";
            this.edtSetupTime.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TB_KeyDown);
            this.edtSetupTime.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TB_KeyPress);
            // 
            // lbSetup
            // 
            resources.ApplyResources(this.lbSetup, "lbSetup");
            this.lbSetup.Name = "lbSetup";
            // 
            // lblTimeUOM
            // 
            resources.ApplyResources(this.lblTimeUOM, "lblTimeUOM");
            this.lblTimeUOM.Name = "lblTimeUOM";
            // 
            // pnlLot
            // 
            resources.ApplyResources(this.pnlLot, "pnlLot");
            this.pnlLot.Controls.Add(this.tbLotNumber);
            this.pnlLot.Controls.Add(this.label2);
            this.pnlLot.Controls.Add(this.btnLotInfo);
            this.pnlLot.Controls.Add(this.label8);
            this.pnlLot.Controls.Add(this.lbLot);
            this.pnlLot.Controls.Add(this.label4);
            this.pnlLot.Name = "pnlLot";
            // 
            // tbLotNumber
            // 
            resources.ApplyResources(this.tbLotNumber, "tbLotNumber");
            this.tbLotNumber.Name = "tbLotNumber";
            this.tbLotNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnLotInfo
            // 
            resources.ApplyResources(this.btnLotInfo, "btnLotInfo");
            this.btnLotInfo.Name = "btnLotInfo";
            this.btnLotInfo.Click += new System.EventHandler(this.btnLotInfo_Click);
            this.btnLotInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // lbLot
            // 
            resources.ApplyResources(this.lbLot, "lbLot");
            this.lbLot.Name = "lbLot";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // pnlSerial
            // 
            resources.ApplyResources(this.pnlSerial, "pnlSerial");
            this.pnlSerial.Controls.Add(this.tbSerialNumber);
            this.pnlSerial.Controls.Add(this.label1);
            this.pnlSerial.Controls.Add(this.btnSerialInfo);
            this.pnlSerial.Controls.Add(this.label9);
            this.pnlSerial.Controls.Add(this.lbSerial);
            this.pnlSerial.Controls.Add(this.label5);
            this.pnlSerial.Name = "pnlSerial";
            // 
            // tbSerialNumber
            // 
            resources.ApplyResources(this.tbSerialNumber, "tbSerialNumber");
            this.tbSerialNumber.Name = "tbSerialNumber";
            this.tbSerialNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnSerialInfo
            // 
            resources.ApplyResources(this.btnSerialInfo, "btnSerialInfo");
            this.btnSerialInfo.Name = "btnSerialInfo";
            this.btnSerialInfo.Click += new System.EventHandler(this.btnSerialInfo_Click);
            this.btnSerialInfo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // lbSerial
            // 
            resources.ApplyResources(this.lbSerial, "lbSerial");
            this.lbSerial.Name = "lbSerial";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // pnlExpirationDate
            // 
            resources.ApplyResources(this.pnlExpirationDate, "pnlExpirationDate");
            this.pnlExpirationDate.Controls.Add(this.tbExpirationDate);
            this.pnlExpirationDate.Controls.Add(this.label3);
            this.pnlExpirationDate.Controls.Add(this.btnSelectExpDate);
            this.pnlExpirationDate.Controls.Add(this.label10);
            this.pnlExpirationDate.Controls.Add(this.lblExpiration);
            this.pnlExpirationDate.Controls.Add(this.label6);
            this.pnlExpirationDate.Name = "pnlExpirationDate";
            // 
            // tbExpirationDate
            // 
            resources.ApplyResources(this.tbExpirationDate, "tbExpirationDate");
            this.tbExpirationDate.Name = "tbExpirationDate";
            this.tbExpirationDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnSelectExpDate
            // 
            resources.ApplyResources(this.btnSelectExpDate, "btnSelectExpDate");
            this.btnSelectExpDate.Name = "btnSelectExpDate";
            this.btnSelectExpDate.Click += new System.EventHandler(this.btnSelectExpDate_Click);
            this.btnSelectExpDate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // lblExpiration
            // 
            resources.ApplyResources(this.lblExpiration, "lblExpiration");
            this.lblExpiration.Name = "lblExpiration";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // frmChangeOutputQty
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ControlBox = false;
            this.Controls.Add(this.pnlTime);
            this.Controls.Add(this.pnlScrap);
            this.Controls.Add(this.pnlOutput);
            this.Controls.Add(this.pnlExpirationDate);
            this.Controls.Add(this.pnlSerial);
            this.Controls.Add(this.pnlLot);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlTop);
            this.Menu = this.mainMenu1;
            this.Name = "frmChangeOutputQty";
            resources.ApplyResources(this, "$this");
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmChangeOutputQty_KeyDown);
            this.pnlTop.ResumeLayout(false);
            this.pnlItem.ResumeLayout(false);
            this.pnlOutput.ResumeLayout(false);
            this.pnlScrap.ResumeLayout(false);
            this.pnlTime.ResumeLayout(false);
            this.pnlSetupTime.ResumeLayout(false);
            this.pnlLot.ResumeLayout(false);
            this.pnlSerial.ResumeLayout(false);
            this.pnlExpirationDate.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Gives form-level keys the same Enter and Escape handling as the text boxes and buttons.
        /// </summary>
        private void frmChangeOutputQty_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            handleKeyDown(sender, e);
        }

        /// <summary>
        /// Enter confirms through doOK and Escape cancels through doCancel; any other key is left
        /// to the control.
        /// </summary>
        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                doOK();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                doCancel();
            }
        }
        /// <summary>
        /// Clears the flag on every key so a rejected key does not also block the next one.
        /// </summary>
        private void TB_KeyDown(object sender, KeyEventArgs e)
        {
            m_bNonNumberEntered = false;

            if (e.KeyCode == Keys.Enter)
            {
                // Returning right after doOK or doCancel leaves the flag false, so this key is not
                // also filtered.
                doOK(); return;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                doCancel(); return;
            }

            //Allow decimal?
            if (m_bAllowDecimals)
            {
				// With decimals allowed, a separator key returns early in every box: output, scrap
				// and the two time fields. With decimals off, no box accepts one.
				if ((e.KeyCode == Keys.Decimal)	|| (e.KeyCode == Keys.Oemcomma) || (e.KeyCode == Keys.OemPeriod))
				{
					// Leaving the flag false lets TB_KeyPress pass the separator character into
					// the box.
					return;
				}
            }

            //Allow numbers only
            if ((e.KeyCode < Keys.D0 || e.KeyCode > Keys.D9) &&
                 (e.KeyCode < Keys.NumPad0 || e.KeyCode > Keys.NumPad9))
            {
				//Allow backspace and delete
				if (e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete) 
				{
					// Digit-row and numpad digits, Backspace and Delete leave the flag false; any
					// other key, for example a letter, sets it so the following KeyPress is
					// discarded.
					m_bNonNumberEntered = true;
				}
			}
		}

		private void TB_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Only the character insertion is blocked here; navigation keys that send no KeyPress
			// still work.
			if (m_bNonNumberEntered) 
			{
				e.Handled = true;
			}
		}

		#endregion private form methods
		#region eventhandlers
		private void miOK_Click(object sender, System.EventArgs e)
		{
			doOK();
		}		

		private void miCancel_Click(object sender, System.EventArgs e)
		{
			doCancel();
		}		

		#endregion eventhandlers
		#region overrides for the form
		/// <summary>
		/// Runs after the caller has set OutputUOM, ScrapUOM and SourceItemBarcode, because it
		/// reads all three to decide what is visible.
		/// </summary>
		public override void OnFirstLoad()
		{
            if (string.IsNullOrEmpty(OutputUOM))
            {
                lbOutputUOM.Visible = false;
            }
            else
            {
                lbOutputUOM.Text = OutputUOM;
                lbOutputUOM.Visible = true;
            }

            if (string.IsNullOrEmpty(ScrapUOM))
            {
                lbScrapUOM.Visible = false;
            }
            else
            {
                lbScrapUOM.Text = ScrapUOM;
                lbScrapUOM.Visible = true;
            }
            // All three tracking panels start hidden and are shown only below; with no barcode
            // object none of them appears.
            pnlExpirationDate.Visible = false;
            pnlLot.Visible = false;
            pnlSerial.Visible = false;

            if (SourceItemBarcode != null)
            {
                if (SourceItemBarcode.IsAnyLotTracked)
                {
                    pnlLot.Visible = true;
                    tbLotNumber.Text = Convert.ToString(SourceItemBarcode.LotNumber);
                    // Expiration shows when the item is lot-tracked or serial-tracked, so a single
                    // flag is enough to show it.
                    pnlExpirationDate.Visible = true;
                }
                if (SourceItemBarcode.IsAnySerialTracked)
                {
                    pnlSerial.Visible = true;
                    tbSerialNumber.Text = Convert.ToString(SourceItemBarcode.SerialNumber);
                    pnlExpirationDate.Visible = true;
                }
            }
		}

		#endregion overrides for the form
		#region public form methods
		/// <summary>
		/// Shared by Enter, the OK menu item and the public DoOk; it does nothing when validation
		/// fails, so the form stays open for a correction.
		/// </summary>
		public void doOK()
		{
			if (validateInput()) 
			{
                if (SourceItemBarcode != null)
                {
                    // The values are trimmed before being written back, and the expiration date
                    // goes back as text, as typed or as picked.
                    SourceItemBarcode.LotNumber = tbLotNumber.Text.Trim();
                    SourceItemBarcode.SerialNumber = tbSerialNumber.Text.Trim();
                    SourceItemBarcode.ExpirationDate = tbExpirationDate.Text.Trim();
                }

                // close the form
                this.DialogResult = DialogResult.OK;
                this.Close();
			}
		}		

		public void doCancel()
		{
			// close the form
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}		

		/// <summary>
		/// The output and scrap checks are one else-if chain, so only the first failure is
		/// reported, and scrap is checked only once output is within range. For example, with
		/// MaxValue at 10000000 an entry of 12000000 shows the max message and, when ResetOnError
		/// is true, puts 10000000 back in the box.
		/// </summary>
		public bool validateInput()
		{
			bool bRetVal = true;

			if (OutputQuantity > MaxValue) 
			{
				bRetVal = false;
				HelperFunctions.ShowInfo(String.Format(resn.production_2, MaxValue));
				if (ResetOnError) OutputQuantity = MaxValue;
			} 
			else if (OutputQuantity < MinValue) 
			{
				bRetVal = false;
				HelperFunctions.ShowInfo(String.Format(resn.production_3, MinValue));
				if (ResetOnError) OutputQuantity = MinValue;
			} 
			else if (ScrapQuantity < 0) 
			{
				bRetVal = false;
				HelperFunctions.ShowInfo(resn.production_4);
				// Scrap errors only move focus and never reset the value, whatever ResetOnError
				// says.
				edtScrapQuantity.Focus();
			} 
			else if (ScrapQuantity > MaxScrap) 
			{
				bRetVal = false;
				HelperFunctions.ShowInfo(String.Format(resn.production_5, MaxScrap));
				edtScrapQuantity.Focus();
			}
            // The expiration check stands apart from the chain above, so one call can show both a
            // quantity message and a date message; an empty date always passes.
            if (!String.IsNullOrEmpty(tbExpirationDate.Text) && !isValidDateTime(tbExpirationDate.Text)) 
            {
                bRetVal = false;

                HelperFunctions.ShowInfo(String.Format(resn.invalid_date, tbExpirationDate.Text));
                tbExpirationDate.Focus();
                tbExpirationDate.SelectAll();
            }

			return bRetVal;
		}

        #endregion public form methods

        /// <summary>
        /// Opens the inventory inquiry only when a barcode object was supplied; otherwise the
        /// button has no effect.
        /// </summary>
        private void btnDetails_Click(object sender, EventArgs e)
        {
            if (SourceItemBarcode != null)
            {
                this.ShowInventoryInquiry(SourceItemBarcode);
            }
        }

        /// <summary>
        /// An empty lot box shows a prompt and no lookup is made; any exception from the lookup
        /// goes to the shared exception handler, not to the caller.
        /// </summary>
        private void btnLotInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(tbLotNumber.Text.Trim()))
                {
                    HelperFunctions.ShowInfo(resn.Input_Lot_No_First);
                }
                else
                {
                    // The serial argument is empty here and the lot argument is empty in the
                    // serial handler, so each lookup searches by one key only.
                    ShowLotSerialInformation(SourceItemBarcode.ItemNumber, SourceItemBarcode.VariantCode, tbLotNumber.Text.Trim(), string.Empty, true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void btnSerialInfo_Click(object sender, EventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(tbSerialNumber.Text.Trim()))
                {
                    HelperFunctions.ShowInfo(resn.common_sn_dlg_sn_required);
                }
                else
                {
                    ShowLotSerialInformation(SourceItemBarcode.ItemNumber, SourceItemBarcode.VariantCode, string.Empty, tbSerialNumber.Text.Trim(), true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void btnSelectExpDate_Click(object sender, EventArgs e)
        {
            try
            {
                // The picked date is written with ToShortDateString in the current culture, the
                // same culture isValidDateTime parses with, so a picked date passes validation.
                ChooseDateForm cdf = new ChooseDateForm();

                if (cdf.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                    tbExpirationDate.Text = cdf.SelectedDate.ToShortDateString();
                }
                // The dialog is disposed whether it ended with OK or not; if an exception is
                // thrown before this line, disposal is skipped.
                cdf.Dispose();
                cdf = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Entry point for scanner input; any exception while placing the barcode goes to the
        /// shared exception handler.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                handleScannedBarcode(barcode);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        /// <summary>
        /// Places the scan into the focused box, checked in this order: lot, serial, expiration,
        /// output, scrap, setup, run. Text boxes take any value, while numeric boxes take it only
        /// if it parses as a decimal. A scan that is not placed falls back to the lot box if its
        /// panel is visible, else the serial box; with neither visible it is dropped. For example,
        /// scanning "ABC" while the output box has focus puts "ABC" into the lot box when lot
        /// tracking is shown.
        /// </summary>
        private void handleScannedBarcode(string barcode)
        {

            bool barcodeHandled = false;
            // The decimal check is done once before the branches and then used by the four numeric
            // boxes.
            bool isValidDateValue = isValidDecimal(barcode);

            if (tbLotNumber.Focused)
            {
                tbLotNumber.Text = barcode;
                barcodeHandled = true;
            }
            else if (tbSerialNumber.Focused)
            {
                tbSerialNumber.Text = barcode;
                barcodeHandled = true;
            }
            else if (tbExpirationDate.Focused)
            {
                 // A scanned expiration value is stored as scanned; it is only checked when
                 // validateInput runs.
                 tbExpirationDate.Text = barcode;
                barcodeHandled = true;
            }
            else if (edtOutputQuantity.Focused)
            {
                if (isValidDateValue)
                {
                    edtOutputQuantity.Text = barcode;
                    barcodeHandled = true;
                }
            }
            else if (edtScrapQuantity.Focused)
            {
                if (isValidDateValue)
                {
                    edtScrapQuantity.Text = barcode;
                    barcodeHandled = true;
                }
            }
            else if (edtSetupTime.Focused)
            {
                if (isValidDateValue)
                {
                    edtSetupTime.Text = barcode;
                    barcodeHandled = true;
                }
            }
            else if (edtRunTime.Focused)
            {
                if (isValidDateValue)
                {
                    edtRunTime.Text = barcode;
                    barcodeHandled = true;
                }
            }

            if (!barcodeHandled)
            {
                if (pnlLot.Visible)
                {
                    tbLotNumber.Text = barcode;
                }
                else if (pnlSerial.Visible)
                {
                    tbSerialNumber.Text = barcode;
                }
            }
        }

        /// <summary>
        /// Reports whether Convert.ToDecimal, using the current culture, accepts the text; the
        /// parsed value is thrown away.
        /// </summary>
        private bool isValidDecimal(string stringToValidate)
        {
            bool viableDecimal = false;

            try
            {
                decimal decimalValue = Convert.ToDecimal(stringToValidate);
                viableDecimal = true;
            }
            catch (Exception)
            {
                viableDecimal = false;
            }

            return viableDecimal;
        }
        /// <summary>
        /// Reports whether Convert.ToDateTime, using the current culture, accepts the text;
        /// validateInput calls it only for a non-empty expiration box.
        /// </summary>
        private bool isValidDateTime(string stringToValidate)
        {
            bool viableDateTime = false;

            try
            {
                DateTime dateValue = Convert.ToDateTime(stringToValidate);
                viableDateTime = true;
            }
            catch (Exception)
            {
                viableDateTime = false;
            }

            return viableDateTime;
        }

        #region IWMDMOutputQuantityForm Members

        /// <summary>
        /// The barcode object, parameters and data row are stored before initForm and must be in
        /// place before the form first loads, because OnFirstLoad reads SourceItemBarcode.
        /// </summary>
        public void Initialize(string sOperation, string sDescription, bool bAllowDecimals, bool bAllowScrap, bool bAllowTimeOutput, string sProdOrderNumber, int iProdOrderLineNumber, string sTimeUOM, string itemNo, string orderQty, string finishedQty, DataRow row, Hashtable additionalParameters, SOLRIFEN.WMDM.Common.Barcode.ItemBarcode optionalItemBarcode)
        {
            AdditionalParameters = additionalParameters;
            SourceItemBarcode = optionalItemBarcode;
            SourceDataRow = row;

            initForm(sOperation,
                        bAllowDecimals,
                        bAllowScrap,
                        bAllowTimeOutput,
                        sProdOrderNumber,
                        iProdOrderLineNumber,
                        sTimeUOM,
                        itemNo,
                        orderQty,
                        finishedQty);
        }

        /// <summary>
        /// Routes the interface's confirm call through the same validation as the OK menu item.
        /// </summary>
        public void DoOk()
        {
            doOK();
        }
        #endregion

        #region IWMDMContextForm and IWMDMItemInformation Members

        public string Title { get; set; }

        public decimal Quantity { get; set; }

        /// <summary>
        /// Set by initForm together with the private decimal flag; the key filter reads only the
        /// private flag.
        /// </summary>
        public bool AllowDecimals { get; set; }

        public Hashtable AdditionalParameters { get; set; }

        public DataRow SourceDataRow { get; set; }

        /// <summary>
        /// Set from the item number passed to initForm; VariantCode is never set by this form.
        /// </summary>
        public string ItemNumber { get; set; }

        public string VariantCode { get; set; }
        #endregion
    }
}
