/*
 * Entry screen for warehouse activities. It sets its intro text and title from the activity
 * subtype, then takes a barcode from a scan, from a manual search or preset through
 * StartWithBarcode, and opens the matching activity screen. OnBarcodeEntered resolves the raw
 * string through BarcodeFactory. WithBarcodeStartScreen sends item, LPBarcode and text barcodes
 * through a user search in the data manager, ignores bin barcodes, and asks WarehouseScreenFactory
 * for a form, which it shows modally. Enter runs DoLookup on the typed search text and Escape
 * closes. The subtype also sets the document_type lookup parameter.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.WarehouseActivities;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// Summary description for WarehouseMain.
	/// </summary>
	public class WarehouseMain : WMDMStandardFormBase, SOLRIFEN.WMDM.Common.Extensibility.IStartWithBarcode, SOLRIFEN.WMDM.Common.Extensibility.IStartWithSubType, SOLRIFEN.WMDM.Common.Controls.ISupportsLookup
	{
        private WhseActivityDataManager m_mgr;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.MenuItem miClose;
        private SOLRIFEN.WMDM.Common.Controls.ManualSearchControl manualSearchControl1;

        public SOLRIFEN.WMDM.Common.Barcode.Barcode StartWithBarcode { get; set; }

        /// <summary>
        /// The getter returns the subtype as a boxed int. The setter unboxes the value straight to
        /// ActivityType rather than converting it, so a value of another type, such as a string,
        /// throws InvalidCastException.
        /// </summary>
        public object SubType
        {
            get
            {
                return Convert.ToInt32(WarehouseSubType);
            }

            set
            {
                WarehouseSubType = (Common.Barcode.ActivityBarcode.ActivityType)value;
            }
        }

        /// <summary>
        /// There is nothing to prepare before the modal dialog, so this interface member has an
        /// empty body.
        /// </summary>
        public void SubTypeInitializerBeforeShowModalDialog()
        {
        }

        /// <summary>
        /// Backed by m_type, which starts as SHIPMENT.
        /// </summary>
        public Common.Barcode.ActivityBarcode.ActivityType WarehouseSubType
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        ///   Updates the text label to show information about the current warehouse
        ///   activity form
        /// </summary>
        private void updateText(SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType value)
        {
            // INVPPOST shares the shipment texts and INVPUTAWAY_POST the receipt texts. For
            // INVPICK, only the intro text depends on the directed picks and put-aways setting.
            // Any other subtype leaves the label and title unchanged.
            switch (value)
            {
                case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.INVPICK:
                    if (ConfigManager.Instance.GetDirectedPicksAndPutAways())
                        this.lblIntro.Text = resn.whse_act_37;
                    else
                        this.lblIntro.Text = resn.whse_act_38;

                    this.Text = resn.whse_act_39;
                    break;


                case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.INVPPOST:
                case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.SHIPMENT:
                    this.lblIntro.Text = resn.whse_act_42;
                    this.Text = resn.whse_act_40;
                    break;

                case Common.Barcode.ActivityBarcode.ActivityType.RECEIPT:
                case Common.Barcode.ActivityBarcode.ActivityType.INVPUTAWAY_POST:
                    this.lblIntro.Text = resn.whse_act_43;
                    this.Text = resn.whse_act_41;
                    break;
            }

            // The suffix is added to the label's current text, not to a new string, so each call
            // adds it once more.
            this.lblIntro.Text = this.lblIntro.Text + resn.whse_act_44;
        }

		public WarehouseMain()
		{
            SOLRIFEN.WMDM.Common.CommonFunctions.ShowWaitCursor();
			InitializeComponent();

            // MiscDataManager.Reset runs only if the data manager was constructed without
            // throwing.
            try
            {
                m_mgr = new WhseActivityDataManager();
                MiscDataManager.Reset();
            }
            catch
            {
            }

            SOLRIFEN.WMDM.Common.CommonFunctions.ShowDefaultCursor();
		}

     

        /// <summary>
        /// Stays SHIPMENT until it is set through SubType or WarehouseSubType.
        /// </summary>
        private ActivityBarcode.ActivityType m_type = Common.Barcode.ActivityBarcode.ActivityType.SHIPMENT;

        public override void OnFirstLoad()
        {
            try
            {
                base.OnFirstLoad();
                updateText(WarehouseSubType);

                // If there's a barcode already, process it 
                if ( StartWithBarcode != null )
                {
                    // Pending window messages run before the modal activity screen opens.
                    Application.DoEvents();
                    WithBarcodeStartScreen(StartWithBarcode);
                    // Closes even when no activity screen was opened, for example after a bin
                    // barcode or an empty search.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }


		#region Buffer over the top of Menu

		public override void OnBarcodeEntered(object sender, string barcode)
		{
			try 
			{
				SOLRIFEN.WMDM.Common.Barcode.Barcode oBarcode = null;

				try
				{
					// The progress dialog is hidden in the finally block, so it goes away even
					// when the barcode lookup throws.
					SOLRIFEN.WMDM.Common.ProgressDialog.ResetWithMessage("Searching...");

					oBarcode = BarcodeFactory.getBarcode(barcode, false);
				}
				finally
				{
					ProgressDialog.HideProgress();
				}

                // A null result passes through and WithBarcodeStartScreen then does nothing.
                this.WithBarcodeStartScreen(oBarcode);
			}
			catch (Exception oEx)
			{
                // On any failure, whether in the lookup or in the screen opened after it, the
                // typed text is put back in the search box before the error is reported.
                manualSearchControl1.SearchText = barcode;
                ExceptionHandler.GetExceptionHandler().HandleException(oEx);
			}
		}

        public void WithBarcodeStartScreen(Barcode oBarcode)
        {
            // A null barcode opens nothing.
            if (oBarcode != null)
            {
                Loggy.LogBarcode(oBarcode);

                if (oBarcode != null)
                {
                    // Need to escalate from item or from alt lp barcode to user-entered
                    // serial or lot.
                    if (((oBarcode is TextOnlyBarcode) || (oBarcode is LPBarcode) || (oBarcode is ItemBarcode))) 
                    {							
                        // The lookup parameters are written into the hashtable that FormContext
                        // returns, and that table is then passed to the search.
                        var htParams = this.FormContext;
                        this.setAdditionalLookupParameters(htParams);
                        // A non-empty result is parsed again as a new barcode; an empty one ends
                        // the flow with nothing opened.
                        string barcode = m_mgr.PromptUserSearchWithEvent(oBarcode, htParams);
                        if (!string.IsNullOrEmpty(barcode))
                            oBarcode = BarcodeFactory.getBarcode(barcode);
                        else
                            oBarcode = null;
                    }
                    else if (oBarcode is BinBarcode) // NOT APPLICABLE 
                    {
                        oBarcode = null;    // Ignonre bins here
                    }
                }

                if (oBarcode != null)
                {	
                    // Any barcode that gets this far goes to the factory. It returns null for
                    // screen types it doesn't handle, and then nothing opens.
                    var screenFactory = new WarehouseScreenFactory();
                    var nextScreen = screenFactory.GetWarehouseScreen(oBarcode);
                    if (nextScreen != null)
                    {
                        // Shown modally with this form as owner, and disposed once the user closes
                        // it.
                        nextScreen.ShowEnvironmentAwareDialog(this);
                        nextScreen.Dispose();
                        nextScreen = null;
                    }
                }
            }
        }
    
		#endregion

		private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
            // Enter searches on the typed text; Escape closes this screen with DialogResult set to
            // OK.
            if (e.KeyCode == Keys.Enter)
            {
                DoLookup();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.OK;
                Close();
            }
		}

        /// <summary>
        /// SHIPMENT and INVPPOST set document_type to 0, RECEIPT and INVPUTAWAY_POST to 1, and
        /// INVPICK to 2. Any other subtype leaves the key as it was in the table.
        /// </summary>
        private void setAdditionalLookupParameters(Hashtable htParams)
        {
            switch (this.WarehouseSubType)
            {
            	case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.SHIPMENT:
            	case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.INVPPOST:
            		htParams["document_type"] = 0;
            		break;
            		
            	case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.RECEIPT:
            	case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.INVPUTAWAY_POST:
            		htParams["document_type"] = 1;
            		break;
            		
            	case SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType.INVPICK:
            		htParams["document_type"] = 2;
            		break;
           	
            }
            
            // Template and batch are always set from configuration, with an empty string when the
            // key is missing.
            htParams["template"] = ConfigManager.Instance.GetValue("reclass_temp", "");
            htParams["batch"] = ConfigManager.Instance.GetValue("reclass_batch", "");
        }

		private void miClose_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}

		private void frmWhseActivityMain_Load(object sender, System.EventArgs e)
		{
            // Sets the intro text when the form loads; OnFirstLoad calls updateText again.
            updateText(this.WarehouseSubType);

		}

		private void lblIntro_ParentChanged(object sender, System.EventArgs e)
		{

		}

        /// <summary>
        /// Builds a new parameter table, searches on the text in the manual search box, and sends a
        /// non-empty result through OnBarcodeEntered, so a chosen entry takes the same path as a
        /// scan.
        /// </summary>
        public void DoLookup()
        {
            try
            {
                Hashtable htParams = new Hashtable();
                this.setAdditionalLookupParameters(htParams);
                string barcode =
                    m_mgr.PromptUserSearchWith(manualSearchControl1.SearchText, true, htParams);
                

                if( !string.IsNullOrEmpty(barcode))
                {
                    OnBarcodeEntered(this, barcode);
                }       
            }
            catch (Exception exc)
            {
                SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only the component container is released here before the base Form disposes the
            // rest.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseMain));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.manualSearchControl1 = new SOLRIFEN.WMDM.Common.Controls.ManualSearchControl();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            // 
            // miClose
            // 
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            this.lblIntro.ParentChanged += new System.EventHandler(this.lblIntro_ParentChanged);
            // 
            // manualSearchControl1
            // 
            resources.ApplyResources(this.manualSearchControl1, "manualSearchControl1");
            this.manualSearchControl1.Name = "manualSearchControl1";
            // 
            // WarehouseMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.manualSearchControl1);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "WarehouseMain";
            this.Load += new System.EventHandler(this.frmWhseActivityMain_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.ResumeLayout(false);

        }
       
        #endregion
    }
}
