using System;
using System.Drawing;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Barcode;

using System.Windows.Forms;

namespace SOLRIFEN.WMDM.PhysicalInventory
{
    /// <summary>
    /// Summary description for frmInventoryCountMain.
    /// </summary>
    public class InventoryCountMainForm : WMDMStandardFormBase, ISupportsLookup
    {
        #region Form controls

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.MenuItem miClose;
        private ManualSearchControl manualSearchControl1;
        #endregion

        #region Standard generated boilerplate
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Code to initialize the controls on the form.  
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager res = 
                new System.ComponentModel.ComponentResourceManager(typeof (InventoryCountMainForm));

            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.manualSearchControl1 = new ManualSearchControl();
            this.SuspendLayout();
            

            //
            // mainMenu1
            //
            this.mainMenu1.MenuItems.Add(this.miClose);
            //
            // miClose
            //
            res.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            //
            // lblIntro
            //
            res.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";

            //
            // manualSearchControl1
            //
            res.ApplyResources(this.manualSearchControl1, "manualSearchControl1");
            this.manualSearchControl1.Name = "manualSearchControl1";

            //
            // frmInventoryCountMain
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            res.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.manualSearchControl1);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "InventoryCountMainForm";
            this.Load += new System.EventHandler(this.frmInventoryCountMain_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion
        
        #region Keyboard handling
        /// <summary>
        /// Handles the keydown
        /// </summary>
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return) {
                DoLookup();
            }
            else if (e.KeyCode == Keys.Escape) {
                // Escape closes without setting DialogResult, unlike the Close menu, which sets
                // OK.
                Close() ;
            }
           
        }
        /// <summary>
        /// Handles barcode scans on the keypress; these are not
        /// typically seen in windows forms apps because
        /// normally the control-specific handlers eat barcode
        /// scans.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void handleKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Every key press is forwarded to the key event manager, which raises BarcodeEntered
            // when it recognizes a scan, so m_keyEventManager must exist before the form receives
            // input.
            m_keyEventManager.KeyPressEvent (sender,e) ;
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Returns the text of the sheet number.
        /// </summary>
        private string SheetNumber {
            get { return manualSearchControl1.SearchText; }
            set { manualSearchControl1.SearchText = value; }
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Default constructor.
        /// </summary>
        public InventoryCountMainForm()
        {
            CommonFunctions.ShowWaitCursor();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            try {
                // A failure while resetting the shared data is ignored so that the screen still
                // opens.
                MiscDataManager.Reset();
            } 
            catch {
            }

            // Created after InitializeComponent has wired KeyPress to handleKeyPress, but still
            // inside the constructor, so it is set before the form can be shown.
            m_keyEventManager = new KeyEventManager();

            // Add the event handler
            m_keyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(this.OnBarcodeEntered) ;

            CommonFunctions.ShowDefaultCursor();
        }

        /// <summary>
        /// Launches the count sheet form with the content of the barcode
        /// </summary>
        /// <param name="bc"></param>
        public void showCountForm(CountBarcode bc)
        {
            try
            {
                // And display the form
                using (InventoryCountSheetForm countSheetForm = new InventoryCountSheetForm(bc))
                {
                    // The sheet form is modal, and the using block disposes it once it is
                    // dismissed.
                    countSheetForm.ShowEnvironmentAwareDialog(this);
                }
            }
            catch (Exception exp)
            {
                // Errors from the sheet form are reported here, so the main screen stays open for
                // the next scan.
                ExceptionHandler.GetExceptionHandler().HandleException(
                    exp, Loggy.Log);
            }
        }

        /// <summary>
        /// Overrides the barcode event that is called when there is a valid barcode scan.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="barcode"></param>
        public override void OnBarcodeEntered(Object sender, string barcode)
        {
            SOLRIFEN.WMDM.Common.Barcode.Barcode newBarcode = BarcodeFactory.getBarcode(barcode, false);
            if (barcode != null)
            {
                Loggy.LogBarcode(newBarcode);
                // Scans that the factory does not turn into a CountBarcode are logged and
                // otherwise ignored.
                if (newBarcode is CountBarcode)
                {
                    showCountForm((CountBarcode)newBarcode);
                }    
            }
        }
        #endregion

        #region Event handlers
        private void miClose_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK ;
            Close() ;
        }

        private void frmInventoryCountMain_Load(object sender, System.EventArgs e)
        {
        }
        #endregion

        #region ISupportsLookup Members

        public void DoLookup()
        {
            try
            {
                // Create the dictionary
                System.Collections.Hashtable inputs = new System.Collections.Hashtable();
                
                // The current search text is passed as the list filter.
                inputs["filter"] = manualSearchControl1.SearchText;
                
                // Now dispaly the list form and wait for the resulkt
                string selection = GenericListForm.GetSelection(NavGenEventID.WMDMPhysicalInvMgmt_getDocumentList, inputs, "Barcode");
                // If no selection was made, do nothing.
                if (selection != "")
                {
                    // A chosen row goes through the same path as a scan, so it only opens a sheet
                    // if it parses as a CountBarcode.
                    OnBarcodeEntered(this, selection);
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(
                    exp, SOLRIFEN.WMDM.Common.Loggy.Log);
            }
        }

        #endregion

        KeyEventManager m_keyEventManager;
    }
}
