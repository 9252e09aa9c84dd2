/*
 * Entry screen for receiving: it turns a scanned or typed barcode into a receipt screen and shows
 * it as a dialog owned by this form. Key presses go to a KeyEventManager, whose BarcodeEntered
 * event calls OnBarcodeEntered. Pressing Enter runs DoLookup on the manual search text, which
 * feeds its result back into OnBarcodeEntered. Both paths end in WithBarcodeStartScreen. If
 * StartWithBarcode is set before the form is shown, OnFirstLoad handles that barcode at once and
 * then closes the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;

using R = SOLRIFEN.WMDM.Resources.resn;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// Summary description for frmReceivingMain.
    /// </summary>
    public class frmReceivingMain : WMDMStandardFormBase, IStartWithBarcode, ISupportsLookup
    {
        #region Windows Controls/Variables
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.MenuItem miClose;
        private SOLRIFEN.WMDM.Common.Controls.ManualSearchControl manualSearchControl1;
        private System.Windows.Forms.Panel pnlIntro;

        #endregion

        private KeyEventManager m_keyEventManager;
        /// <summary>
        /// Overwritten in the constructor from the req_receive setting; in this form it only picks
        /// the intro label text.
        /// </summary>
        private Boolean m_bUseWhseReceipt = true;
        private ReceivingDataManager m_mgr;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( frmReceivingMain ) );
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.manualSearchControl1 = new SOLRIFEN.WMDM.Common.Controls.ManualSearchControl();
            this.pnlIntro = new System.Windows.Forms.Panel();
            this.pnlIntro.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add( this.miClose );
            // 
            // miClose
            // 
            resources.ApplyResources( this.miClose, "miClose" );
            this.miClose.Click += new System.EventHandler( this.miClose_Click );
            // 
            // lblIntro
            // 
            resources.ApplyResources( this.lblIntro, "lblIntro" );
            this.lblIntro.Name = "lblIntro";
            // 
            // manualSearchControl1
            // 
            resources.ApplyResources( this.manualSearchControl1, "manualSearchControl1" );
            this.manualSearchControl1.Name = "manualSearchControl1";
            // 
            // pnlIntro
            // 
            resources.ApplyResources( this.pnlIntro, "pnlIntro" );
            this.pnlIntro.Controls.Add( this.lblIntro );
            this.pnlIntro.Name = "pnlIntro";
            // 
            // frmReceivingMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 96F, 96F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources( this, "$this" );
            this.ControlBox = false;
            this.Controls.Add( this.pnlIntro );
            this.Controls.Add( this.manualSearchControl1 );
            this.Menu = this.mainMenu1;
            this.Name = "frmReceivingMain";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler( this.handleKeyPress );
            this.KeyDown += new System.Windows.Forms.KeyEventHandler( this.handleKeyDown );
            this.pnlIntro.ResumeLayout( false );
            this.ResumeLayout( false );
        }
        #endregion

        public Barcode StartWithBarcode { get; set; }

        public frmReceivingMain()
        {
            CommonFunctions.ShowWaitCursor();
            InitializeComponent();

            // Clear out the existing staged shipment if there is one.
            try
            {
                // Any failure here is swallowed so the receiving screen still opens.
                MiscDataManager.Reset();
            }
            catch
            {
                // Do nothing.
            }

            m_keyEventManager = new KeyEventManager();
            // handleKeyPress forwards every key press to this manager; its BarcodeEntered event
            // drives the same path as a typed lookup.
            m_keyEventManager.BarcodeEntered += OnBarcodeEntered;

            ConfigManager cfgMgr = ConfigManager.Instance;
            // A missing setting counts as true, giving the warehouse-receipt intro text.
            m_bUseWhseReceipt = cfgMgr.GetValueAsBool( "req_receive", true );
            m_mgr = new ReceivingDataManager();

            if( m_bUseWhseReceipt )
            {
                this.lblIntro.Text = Resources.resn.receive_13;
            }
            else
            {
                this.lblIntro.Text = Resources.resn.receive_14;
            }
            CommonFunctions.ShowDefaultCursor();
        }

        public override void OnFirstLoad()
        {
            try
            {
                base.OnFirstLoad();
                Application.DoEvents();
                // With a preset barcode this form is only a launcher: it opens the matching
                // receipt screen, and once that returns it closes itself without waiting for
                // input.
                if( this.StartWithBarcode != null )
                {
                    Application.DoEvents();
                    WithBarcodeStartScreen( StartWithBarcode );
                    this.Close();
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e);
            }
        }

        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                // A null result (text not recognised as a barcode) is ignored without any message.
                Barcode oBarcode = BarcodeFactory.getBarcode( barcode, false );
                if( oBarcode != null )
                {
                    // Start the appropriate screen.
                    WithBarcodeStartScreen( oBarcode );
                }
            }
            catch (Exception e)
            {
                // On failure the raw scan is copied into the search box so the user can correct it
                // and retry with Enter.
                this.manualSearchControl1.SearchText = barcode;
                ExceptionHandler.GetExceptionHandler().HandleException(e);
            }
        }

        public void WithBarcodeStartScreen( Barcode oBarcode )
        {
            Loggy.LogBarcode( oBarcode );
             
            try
            {
                if( oBarcode != null )
                {
                    // Text-only, LP and item barcodes do not pick a receipt on their own, so the
                    // user is prompted to search. The string that comes back is parsed again. An
                    // empty result, for example from a cancelled prompt, sets the barcode to null
                    // and nothing opens.
                    if( ( oBarcode is TextOnlyBarcode ) || 
                        ( oBarcode is LPBarcode ) || 
                        ( oBarcode is ItemBarcode)
                        )
                    {
                        String strBarcode = m_mgr.PromptUserSearchWithEvent( oBarcode, FormContext );
                        if( !string.IsNullOrEmpty(strBarcode))
                        {
                            oBarcode = BarcodeFactory.getBarcode( strBarcode );
                        }
                        else
                        {
                            oBarcode = null;
                        }
                    }
                }

                if( oBarcode != null )
                {
                    // The factory may return null for a barcode type that has no receipt screen;
                    // in that case nothing is shown.
                    WMDMStandardFormBase frmReceiveScreen = new ReceiptScreenFactory().GetReceiptScreen( oBarcode );
                    if( frmReceiveScreen != null )
                    {
                        frmReceiveScreen.ShowEnvironmentAwareDialog( this );
                        // The child form is disposed here once ShowEnvironmentAwareDialog returns,
                        // so each scan gets a fresh screen.
                        frmReceiveScreen.Dispose();
                        frmReceiveScreen = null;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);  
            }

        }

        //Event to capture keypress for checking scanning.
        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            // Enter searches on the manual search text; Escape closes with OK, the same as the
            // Close menu item.
            if (e.KeyCode == Keys.Enter)
            {
                DoLookup();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Close the form out.
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void handleKeyPress(object sender, KeyPressEventArgs e)
        {
            m_keyEventManager.KeyPressEvent(sender, e);
        }

        private void miClose_Click(object sender, System.EventArgs e)
        {
            // Close the form out.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        public void DoLookup()
        {
            try
            {
                // The string that comes back goes through OnBarcodeEntered, so a typed lookup is
                // parsed and routed exactly like a scan. An empty result leaves the form as it is.
                String strBarcode = m_mgr.PromptUserSearchWith( manualSearchControl1.SearchText, true);
                if( !string.IsNullOrEmpty(strBarcode))
                {
                    this.OnBarcodeEntered( this, strBarcode );
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
        }
    }
}
