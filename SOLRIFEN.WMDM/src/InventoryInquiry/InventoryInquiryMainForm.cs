/*
 * Starting screen for inventory lookups. It accepts an item number, a bin number or a scanned
 * barcode and opens the matching lookup dialog. Item barcodes open InventoryLookupPartForm and bin
 * barcodes open frmInventoryLookupBin; each dialog can hand back a barcode that opens the other,
 * so showItemForm and showBinForm call each other and nest one dialog per hop. An LPBarcode at any
 * point is stored in NextScreenBarcode, DialogResult is set to Yes and this form closes, leaving
 * the caller to continue with it.
 */
using System;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.InventoryInquiry
{
	public class InventoryInquiryMainForm : WMDMStandardFormBase, IStartWithBarcode, IStartNextScreenWithBarcode
    {
        #region Controls
        private System.Windows.Forms.Label lblIntro;
		private System.Windows.Forms.Splitter splitTopBottom;
		private System.Windows.Forms.Label lblBinNumber;
        private System.Windows.Forms.Label lblOr;
		private System.Windows.Forms.TextBox edtItemNumber;
		private System.Windows.Forms.Label lblItemNumber;
		private System.Windows.Forms.Label lblManualSearch;
        private System.Windows.Forms.TextBox edtBinNumber;
		private System.Windows.Forms.Button btnLookup;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
		private System.Windows.Forms.Panel pnlBinOr;
        private System.Windows.Forms.Panel pnlLookup;
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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

		/// <summary>
		/// handleKeyDown is attached to the form, both text boxes and the Lookup button, so Enter
		/// and Escape work whichever of them has focus.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InventoryInquiryMainForm));
            this.lblIntro = new System.Windows.Forms.Label();
            this.splitTopBottom = new System.Windows.Forms.Splitter();
            this.btnLookup = new System.Windows.Forms.Button();
            this.edtBinNumber = new System.Windows.Forms.TextBox();
            this.lblBinNumber = new System.Windows.Forms.Label();
            this.lblOr = new System.Windows.Forms.Label();
            this.edtItemNumber = new System.Windows.Forms.TextBox();
            this.lblItemNumber = new System.Windows.Forms.Label();
            this.lblManualSearch = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.pnlBinOr = new System.Windows.Forms.Panel();
            this.pnlLookup = new System.Windows.Forms.Panel();
            this.pnlBinOr.SuspendLayout();
            this.pnlLookup.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            // 
            // splitTopBottom
            // 
            resources.ApplyResources(this.splitTopBottom, "splitTopBottom");
            this.splitTopBottom.Name = "splitTopBottom";
            // 
            // btnLookup
            // 
            resources.ApplyResources(this.btnLookup, "btnLookup");
            this.btnLookup.Name = "btnLookup";
            this.btnLookup.Click += new System.EventHandler(this.btnLookup_Click);
            this.btnLookup.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // edtBinNumber
            // 
            resources.ApplyResources(this.edtBinNumber, "edtBinNumber");
            this.edtBinNumber.Name = "edtBinNumber";
            this.edtBinNumber.TextChanged += new System.EventHandler(this.edtBinNumber_TextChanged);
            this.edtBinNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // lblBinNumber
            // 
            resources.ApplyResources(this.lblBinNumber, "lblBinNumber");
            this.lblBinNumber.Name = "lblBinNumber";
            // 
            // lblOr
            // 
            resources.ApplyResources(this.lblOr, "lblOr");
            this.lblOr.Name = "lblOr";
            // 
            // edtItemNumber
            // 
            resources.ApplyResources(this.edtItemNumber, "edtItemNumber");
            this.edtItemNumber.Name = "edtItemNumber";
            this.edtItemNumber.TextChanged += new System.EventHandler(this.edtItemNumber_TextChanged);
            this.edtItemNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // lblItemNumber
            // 
            resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
            this.lblItemNumber.Name = "lblItemNumber";
            // 
            // lblManualSearch
            // 
            resources.ApplyResources(this.lblManualSearch, "lblManualSearch");
            this.lblManualSearch.Name = "lblManualSearch";
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // pnlBinOr
            // 
            resources.ApplyResources(this.pnlBinOr, "pnlBinOr");
            this.pnlBinOr.Controls.Add(this.lblBinNumber);
            this.pnlBinOr.Controls.Add(this.lblOr);
            this.pnlBinOr.Name = "pnlBinOr";
            // 
            // pnlLookup
            // 
            resources.ApplyResources(this.pnlLookup, "pnlLookup");
            this.pnlLookup.Controls.Add(this.btnLookup);
            this.pnlLookup.Name = "pnlLookup";
            // 
            // InventoryInquiryMainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlLookup);
            this.Controls.Add(this.edtBinNumber);
            this.Controls.Add(this.pnlBinOr);
            this.Controls.Add(this.edtItemNumber);
            this.Controls.Add(this.lblItemNumber);
            this.Controls.Add(this.lblManualSearch);
            this.Controls.Add(this.splitTopBottom);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "InventoryInquiryMainForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlBinOr.ResumeLayout(false);
            this.pnlLookup.ResumeLayout(false);
            this.ResumeLayout(false);

		}

        /// <summary>
        /// Setting either property changes the text box, which through TextChanged also updates
        /// whether Lookup is enabled.
        /// </summary>
        public string ItemNumber
        {
            get
            {
                return this.edtItemNumber.Text;
            }
            set
            {
                this.edtItemNumber.Text = value;
            }
        }

        public string BinNumber
        {
            get
            {
                return this.edtBinNumber.Text;
            }
            set
            {
                this.edtBinNumber.Text = value;
            }
        }

        #region IStartBarcode Implementation

        /// <summary>
        /// Set only when an LPBarcode ends a lookup, together with DialogResult.Yes; the caller
        /// reads it after this form closes.
        /// </summary>
        public Barcode NextScreenBarcode
        {
            get;
            set ;
        }

        public Barcode LastBarcode { get; set;}

        /// <summary>
        /// When set before the first load, OnFirstLoad processes it at once instead of waiting for
        /// input.
        /// </summary>
        public Barcode StartWithBarcode { get; set; }

        #endregion

        #region IStartScreenBarcode Implementation

        public InventoryInquiryMainForm()
		{
            CommonFunctions.ShowWaitCursor();
            //
            // Required for Windows Form Designer support
            //
			InitializeComponent();
			ConfigManager config = ConfigManager.Instance ;
			ConfigureCommon(config);

            // Without required bins, doLookup passes the bin box text to showShelfForm, and the
            // label is replaced by a resource string.
            if (!BinsAreRequired)
            {
                lblBinNumber.Text = SOLRIFEN.WMDM.Resources.resn.inv_mgmt_main_1;
            }

            // Lookup starts enabled only if a box already holds text after initialisation.
            setEnabledState();
            CommonFunctions.ShowDefaultCursor();
        }

        public override void OnFirstLoad()
        {
            base.OnFirstLoad();
            // DoEvents lets the form finish showing before a dialog opens. The form then closes
            // whatever the lookup did; an LPBarcode has already closed it with DialogResult.Yes.
            if (null != StartWithBarcode)
            {
                System.Windows.Forms.Application.DoEvents();
                WithBarcodeStartScreen(StartWithBarcode);
                Close();
            }

        }

        #endregion

        #region Member Functions

        private void setEnabledState()
        {
            btnLookup.Enabled = ItemNumber != "" || BinNumber !="";
        }

        /// <summary>
        /// The bin dialog's NextScreenBarcode decides the next step. An item barcode opens the item
        /// dialog, an LPBarcode is passed up and closes this form, and anything else leaves this
        /// form open for another lookup.
        /// </summary>
        public void showBinForm(BinBarcode bc)
        {
            try
            {
                frmInventoryLookupBin frmBin = new frmInventoryLookupBin(bc);
                frmBin.ShowEnvironmentAwareDialog(this);

                LastBarcode = frmBin.LastBarcode;
                if (frmBin.NextScreenBarcode is ItemBarcode)
                {
                    showItemForm((ItemBarcode)frmBin.NextScreenBarcode);
                    frmBin.Dispose();
                    frmBin = null;
                }
                else if (frmBin.NextScreenBarcode is LPBarcode)
                {
                    LastBarcode = frmBin.LastBarcode;
                    NextScreenBarcode = frmBin.NextScreenBarcode;
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    frmBin.Dispose();
                    frmBin = null;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Same flow as showBinForm for a plain shelf string, except that the bin dialog's
        /// LastBarcode, not its NextScreenBarcode, decides the next step.
        /// </summary>
        public void showShelfForm(string sShelfNo)
        {
            try
            {
                frmInventoryLookupBin frmBin = new frmInventoryLookupBin(sShelfNo);
                frmBin.ShowEnvironmentAwareDialog(this);

                LastBarcode = frmBin.LastBarcode;
                if (frmBin.LastBarcode is ItemBarcode)
                {
                    showItemForm((ItemBarcode)frmBin.LastBarcode);
                    frmBin.Dispose();
                    frmBin = null;
                }
                else if (frmBin.LastBarcode is LPBarcode)
                {
                    LastBarcode = frmBin.LastBarcode;
                    NextScreenBarcode = frmBin.LastBarcode;
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    frmBin.Dispose();
                    frmBin = null;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// The item dialog's LastBarcode decides the next step. A bin barcode opens the bin dialog,
        /// which can lead back here, and an LPBarcode is passed up and closes this form; this
        /// method changes LastBarcode only in that case.
        /// </summary>
        public void showItemForm(ItemBarcode bc)
        {
            try
            {
                InventoryLookupPartForm frmItem = new InventoryLookupPartForm(bc);
                frmItem.ShowEnvironmentAwareDialog(this);

                if (frmItem.LastBarcode is BinBarcode)
                {
                    showBinForm((BinBarcode)frmItem.LastBarcode);
                    frmItem.Dispose();
                    frmItem = null;
                }
                else if (frmItem.LastBarcode is LPBarcode)
                {
                    LastBarcode = frmItem.LastBarcode;
                    NextScreenBarcode = frmItem.LastBarcode;
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    frmItem.Dispose();
                    frmItem = null;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        public override void OnBarcodeEntered(object sender, string barcode)
        {
            // Text the factory turns into no barcode is ignored.
            Barcode bc = BarcodeFactory.getBarcode(barcode);
            if (null != bc)
            {
                WithBarcodeStartScreen(bc);
            }
        }

        /// <summary>
        /// A barcode of any other type is recorded as LastBarcode and opens nothing.
        /// </summary>
        public void WithBarcodeStartScreen(Barcode oBarcode )
        {
            try
            {
                Loggy.LogBarcode(oBarcode);

                LastBarcode = oBarcode;

                if (oBarcode is ItemBarcode)
                {
                    showItemForm((ItemBarcode) oBarcode);
                }
                else if (oBarcode is BinBarcode)
                {
                    showBinForm((BinBarcode)oBarcode);
                }
                else if (oBarcode is LPBarcode)
                {
                    NextScreenBarcode = oBarcode;
                    DialogResult = System.Windows.Forms.DialogResult.Yes;
                    Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }

        }

        private void doLookup()
        {
            // The item box wins when both boxes hold text. The text starts as a plain ItemBarcode.
            // If the factory parses it as an item barcode, that one is used; if it parses it as
            // another type, the lookup is dropped; if it returns null or throws, the plain
            // ItemBarcode stays. Example: item-box text that parses as a bin barcode opens
            // nothing.
            if (edtItemNumber.Text != "")
            {
                ItemBarcode bc = new ItemBarcode(edtItemNumber.Text);
                try
                {
                    Barcode bc1 = BarcodeFactory.getBarcode(edtItemNumber.Text);
                    if (null != bc1)
                    {
                        if (bc1 is ItemBarcode)
                            bc = bc1 as ItemBarcode;
                        else
                            bc = null;
                    }
                }
                catch (Exception ex)
                {
                    Loggy.LogError(ex);
                }
                if (null != bc)
                {
                    showItemForm(bc);
                }
            }
            else
            {
                if (edtBinNumber.Text != "")
                {
                    if (BinsAreRequired)
                        showBinForm(new BinBarcode(edtBinNumber.Text));
                    else
                        showShelfForm(edtBinNumber.Text);
                }
            }
        }
        #endregion

        #region Event Handlers
        private void btnLookup_Click(object sender, System.EventArgs e)
		{
            doLookup();
        }
		private void edtItemNumber_TextChanged(object sender, System.EventArgs e)
		{
			setEnabledState();
		}

		private void edtBinNumber_TextChanged(object sender, System.EventArgs e)
		{
			setEnabledState();
		}

        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Escape closes without setting DialogResult, unlike the Close menu item, which sets
            // OK.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                doLookup();
            }
            else if( e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                this.Close();
            }
        }

		private void miClose_Click(object sender, System.EventArgs e)
		{
            DialogResult = System.Windows.Forms.DialogResult.OK;
            Close();
		}

		#endregion
    }
}
