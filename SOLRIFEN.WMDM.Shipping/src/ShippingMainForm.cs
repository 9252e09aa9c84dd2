/*
 * Entry form of the shipping module: it takes a scanned barcode, a typed search or a barcode set
 * before loading, turns it into a document barcode and opens the matching screen as a dialog.
 * Scans arrive through KeyEventManager.BarcodeEntered, and typed text through DoLookup on Enter.
 * Both paths reach OnBarcodeEntered, which builds a Barcode and calls WithBarcodeStartScreen.
 * Item, license plate and plain text barcodes are first resolved to a document through the data
 * manager's search prompt. ShippingScreenFactory then picks the screen. The req_ship setting only
 * changes the intro label.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Extensibility;
using System.Drawing;
using SOLRIFEN.WMDM.Resources;


namespace SOLRIFEN.WMDM.Shipping
{    /// <summary>
    /// Summary description for frmMainPage.
    /// </summary>
    public class ShippingMainForm : WMDMStandardFormBase, IStartWithBarcode, ISupportsLookup
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.MenuItem miClose;

        private SOLRIFEN.WMDM.Common.Controls.ManualSearchControl manualSearchControl1;

        private SOLRIFEN.WMDM.Common.KeyEventManager m_keyEventManager;
        /// <summary>
        /// Read once in the constructor from the req_ship setting, with a default of false; used
        /// only to choose the intro text.
        /// </summary>
        private bool m_bRequireShipment;
        /// <summary>
        /// One data manager per form, used by both the barcode and the manual lookup paths.
        /// </summary>
        private ShippingDataManager m_mgr;

        public ShippingMainForm()
        {
            // Set cursor
            CommonFunctions.ShowWaitCursor();

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Errors from resetting MiscDataManager are ignored so the entry form still opens.
            try { MiscDataManager.Reset(); }
            catch { }

            // Create a key event manager
            this.m_keyEventManager = new SOLRIFEN.WMDM.Common.KeyEventManager();
            // Routes scanned barcodes to the same handler that typed lookups end in.
            this.m_keyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(OnBarcodeEntered);

            ConfigManager cm = ConfigManager.Instance;
            m_bRequireShipment = cm.GetValueAsBool("req_ship", false);


            this.m_mgr = new ShippingDataManager();

            // Set labels text
            if (this.m_bRequireShipment)
            {
                // Intro text when req_ship is true.
                lblIntro.Text = resn.ship_17;
            }
            else
            {
                // Intro text when req_ship is false or missing.
                lblIntro.Text = lblIntro.Text = resn.ship_18;
            }

            // Reset cursor
            CommonFunctions.ShowDefaultCursor();
        }

        protected override void Dispose(bool disposing)
        {
          if( disposing )
          {
            if (components != null)
            {
              components.Dispose();
            }
          }
          base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShippingMainForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.manualSearchControl1 = new SOLRIFEN.WMDM.Common.Controls.ManualSearchControl();

            this.SuspendLayout();

            // Add in the main menu
            this.mainMenu1.MenuItems.Add(this.miClose);

            // Close Menu Item
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);

            // Intro label
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            resources.ApplyResources(this.manualSearchControl1, "manualSearchControl1");
            this.manualSearchControl1.Name = "manualSearchControl1";

            // Form properties 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.manualSearchControl1);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "ShippingMainForm";
            this.Load += new System.EventHandler(this.frmShippingMain_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.ResumeLayout(false);
        }
        #endregion

        #region IStartWithBarcode Members

        /// <summary>
        /// Set by the caller before the form loads; OnFirstLoad consumes it and closes the form
        /// once the document screen returns.
        /// </summary>
        public Barcode StartWithBarcode { get; set; }

        #endregion

        public override void OnFirstLoad()
        {
            try
            {
                base.OnFirstLoad();
                if (this.StartWithBarcode != null)
                {
                    // Processes pending window messages, such as painting, before the document
                    // dialog opens on top.
                    Application.DoEvents();
                    this.WithBarcodeStartScreen(this.StartWithBarcode);
                    // Closes right after the document screen returns, so a barcode-started run
                    // never stays on the entry form.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        public override void OnBarcodeEntered(object sender, String barcode)
        {
            try
            {
                // Start the screen with the barcode
                Barcode oBarcode = BarcodeFactory.getBarcode(barcode, false);
                if (oBarcode != null) { this.WithBarcodeStartScreen(oBarcode); }
            }
            catch (Exception ex)
            {
                // On failure the raw text is copied into the search box, so the user can edit it
                // and press Enter to retry through DoLookup.
                manualSearchControl1.SearchText = barcode;
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Logs the barcode, resolves non-document barcodes to a document and shows the screen for
        /// it. Any exception is handled here and logged, so callers never see one.
        /// </summary>
        public void WithBarcodeStartScreen(Barcode oBarcode)
        {
             // Log
            Loggy.LogBarcode(oBarcode);

            try
            {
                if (oBarcode != null)
                {
                    // Turn items, LP and text into PO barcodes 
                    if (oBarcode is TextOnlyBarcode || oBarcode is LPBarcode || oBarcode is ItemBarcode)
                    {
                        // Check if other barcode do exist
                        String sSearchValue = this.m_mgr.PromptUserSearchWithEvent(oBarcode, FormContext);

                        // Turn the lookup result into a barcode object, if nothing is found returns a null object
                        if (String.IsNullOrEmpty(sSearchValue) == false)
                        {
                            // Example: an item barcode leads to a search that returns a document
                            // number string, and parsing that string gives the document barcode
                            // used below.
                            oBarcode = BarcodeFactory.getBarcode(sSearchValue);
                        }
                        else
                        {
                            // An empty search result clears the barcode, so no screen opens.
                            oBarcode = null;
                        }
                    }
                }

                if (oBarcode != null)
                {
                    // Open the screen associated to the barcode
                    WMDMStandardFormBase oScreenToShow = new ShippingScreenFactory().GetShippingScreen(oBarcode);

                    // Afficher le form approprié
                    if (oScreenToShow != null)
                    {
                        // The screen is shown as a dialog owned by this form and disposed as soon
                        // as it closes.
                        oScreenToShow.ShowEnvironmentAwareDialog(this);
                        oScreenToShow.Dispose(); oScreenToShow = null;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
        }

        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Enter runs the typed-text lookup. Escape cancels and closes the form, just like the
            // Close menu item.
            if (e.KeyCode == Keys.Enter)
            {
                DoLookup();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        private void handleKeyPress(object sender, KeyPressEventArgs e)
        {
            this.m_keyEventManager.KeyPressEvent(sender, e);
        }

        private void miClose_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void frmShippingMain_Load(object sender, System.EventArgs e)
        {

        }

        #region ISupportsLookup Members

        public void DoLookup()
        {
            try
            {
                // Returns the barcode string chosen from the search for the typed text; an empty
                // result means nothing was chosen.
                String sBarcode = m_mgr.PromptUserSearchWith(manualSearchControl1.SearchText, true);
                if (!String.IsNullOrEmpty(sBarcode))
                {
                    // Re-enters the scan handler so typed and scanned input share one path.
                    this.OnBarcodeEntered(this, sBarcode);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);                
            }
        }

        #endregion
    }
}
