/*
 * Start screen for license plating, where a user scans a barcode, types a search or picks New from
 * the menu. Incoming barcodes go through WithBarcodeStartScreen. A license plate or template
 * barcode opens a document dialog, and an item barcode runs a lookup. The lookup shows a list and
 * feeds the chosen value back through OnBarcodeEntered. When the form is given StartWithBarcode
 * before it loads, it handles that barcode on first load and then closes itself. Exceptions in
 * each handler go to the shared exception handler instead of propagating.
 */
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;


namespace SOLRIFEN.WMDM.LicensePlating
{
    public class frmLicensePlateMain : SOLRIFEN.WMDM.Common.WMDMStandardFormBase, SOLRIFEN.WMDM.Common.Extensibility.IStartWithBarcode, SOLRIFEN.WMDM.Common.Controls.ISupportsLookup
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblIntro;
        private System.Windows.Forms.MenuItem miClose;
        private System.Windows.Forms.MenuItem miNew;
        private SOLRIFEN.WMDM.Common.Controls.ManualSearchControl manualSearchControl1;

        private Barcode _barcode;
        /// <summary>
        /// Must be set before the form first loads, since OnFirstLoad checks it only once.
        /// </summary>
        public Barcode StartWithBarcode { get => _barcode; set => _barcode = value; }
        private System.ComponentModel.IContainer components = null;

        public frmLicensePlateMain()
        {
            // Shows the wait cursor while the controls are built and restores the default cursor
            // afterward.
            SOLRIFEN.WMDM.Common.CommonFunctions.ShowWaitCursor();
            InitializeComponent();
            SOLRIFEN.WMDM.Common.CommonFunctions.ShowDefaultCursor();
        }

        public override void OnFirstLoad()
        {
            try
            {
                base.OnFirstLoad();
                // Lets pending window messages run so the form is drawn before the barcode is
                // processed.
                System.Windows.Forms.Application.DoEvents();
                if (null != StartWithBarcode)
                {
                    System.Windows.Forms.Application.DoEvents();
                    WithBarcodeStartScreen(StartWithBarcode);
                    // The form closes once the start barcode has been handled.
                    this.Close();
                }
            }
            catch (System.Exception ex)
            {
                SOLRIFEN.WMDM.Common.ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        #region ---Keys---
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // Enter searches with the current text, and Escape closes with an OK result.
                if (Keys.Enter == e.KeyCode)
                {
                    DoLookup();
                }
                else if (Keys.Escape == e.KeyCode)
                {
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    this.Close();
                }
            }
        }

        #endregion
        #region IStartWithBarcode Members

        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                Barcode b = BarcodeFactory.getBarcode(barcode,false);
                // A string that BarcodeFactory cannot turn into a barcode gives null and is
                // ignored.
                if (null != b)
                {
                    this.WithBarcodeStartScreen(b);
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        public void WithBarcodeStartScreen(SOLRIFEN.WMDM.Common.Barcode.Barcode oBarcode)
        {
            frmLicensePlateDoc f = null;
            try
            {
                SOLRIFEN.WMDM.Common.Loggy.LogBarcode(oBarcode);

                // Both plate and template barcodes open a modal document dialog, which is disposed
                // as soon as it closes.
                if (oBarcode is SOLRIFEN.WMDM.Common.LPBarcode || oBarcode is SOLRIFEN.WMDM.Common.Barcode.LPTemplateBarcode)
                {
                    f = new frmLicensePlateDoc (oBarcode);
                    f.ShowEnvironmentAwareDialog (this);
                    f.Dispose();
                    f = null;
                }

                // An item barcode becomes the search text, so the lookup list is filtered by what
                // was scanned.
                if (oBarcode is SOLRIFEN.WMDM.Common.Barcode.ItemBarcode)
                {
                    manualSearchControl1.SearchText = oBarcode.OriginalBarcode;
                    DoLookup();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException (ex, Loggy.Log);
                // A document screen that failed while shown is closed once the error is reported.
                if (null != f) f.Dispose();
            }
        }


      #endregion

      private void miNew_Click(object sender, System.EventArgs e)
      {
        frmLicensePlateDoc f = null;
        try
        {
          // Passing null opens the document screen without a barcode.
          f = new frmLicensePlateDoc (null);
          f.ShowEnvironmentAwareDialog (this);
          f.Dispose ();
          f = null;
        }
        catch (System.Exception ex)
        {
          ExceptionHandler.GetExceptionHandler ().HandleException (ex, Loggy.Log);
          // The dialog is disposed here too, so a failure while it is shown does not leave it
          // undisposed.
          if (null != f) f.Dispose ();
        }
      }

      private void miClose_Click(object sender, System.EventArgs e)
      {
        this.DialogResult = DialogResult.OK;
        this.Close();
      }

      public void DoLookup()
      {
        try
        {
          System.Collections.Hashtable additionalData = new System.Collections.Hashtable();
          // The filter comes from the search box, and unassigned is sent as 0.
          additionalData["filter"] = manualSearchControl1.SearchText;
          additionalData["unassigned"] = 0;
          string selected = GenericListForm.GetSelection(NavGenEventID.LicensePlateMgmt_getDocList, additionalData, "Barcode");
          // An empty result means nothing was chosen. Otherwise the value is handled as a freshly
          // scanned barcode.
          if (selected != "") this.OnBarcodeEntered(this, selected);
        }
        catch (System.Exception ex)
        {
          ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
        }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
	    {
		    // Managed components are released only on an explicit Dispose, not during
		    // finalization.
		    if(disposing)
		    {
			    if(components != null)
			    {
				    components.Dispose();
			    }
		    }

		    base.Dispose(disposing);
	    }

		#region Windows Form Designer generated code
	    /// <summary>
	    /// Builds the menu with Close and New, adds the intro label and search control, applies
	    /// resource texts and layout, and wires form KeyDown to handleKeyDown.
	    /// </summary>
	    private void InitializeComponent()
	    {
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLicensePlateMain));
		    this.mainMenu1 = new System.Windows.Forms.MainMenu();
		    this.miClose = new System.Windows.Forms.MenuItem();
		    this.miNew = new System.Windows.Forms.MenuItem();
		    this.lblIntro = new System.Windows.Forms.Label();
		    this.manualSearchControl1 = new SOLRIFEN.WMDM.Common.Controls.ManualSearchControl();
		    this.SuspendLayout();
		    // 
		    // mainMenu1
		    // 
		    this.mainMenu1.MenuItems.Add(this.miClose);
		    this.mainMenu1.MenuItems.Add(this.miNew);
		    // 
		    // miClose
		    // 
		    resources.ApplyResources(this.miClose, "miClose");
		    this.miClose.Click += new System.EventHandler(this.miClose_Click);
		    // 
		    // miNew
		    // 
		    resources.ApplyResources(this.miNew, "miNew");
		    this.miNew.Click += new System.EventHandler(this.miNew_Click);
		    // 
		    // lblIntro
		    // 
		    resources.ApplyResources(this.lblIntro, "lblIntro");
		    this.lblIntro.Name = "lblIntro";
		    // 
		    // manualSearchControl1
		    // 
		    resources.ApplyResources(this.manualSearchControl1, "manualSearchControl1");
		    this.manualSearchControl1.Name = "manualSearchControl1";
		    // 
		    // frmLicensePlateMain
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		    resources.ApplyResources(this, "$this");
		    this.Controls.Add(this.manualSearchControl1);
		    this.Controls.Add(this.lblIntro);
		    this.Menu = this.mainMenu1;
		    this.Name = "frmLicensePlateMain";
		    this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
		    this.ResumeLayout(false);

	    }
		#endregion
	}
}
