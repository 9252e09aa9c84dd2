/*
 * Lets the user choose a production order by scanning a barcode or searching, then opens the
 * production output or consumption journal dialog for that order, depending on the action type
 * passed to the constructor. Scans, list lookups and any start barcode all converge on
 * WithBarcodeStartScreen. It first turns a text-only or item barcode into a production barcode
 * through a search prompt on the data manager. It then opens the dialog for the action type. When
 * StartWithBarcode is set, OnFirstLoad handles it once and closes the form. Pressing Enter runs
 * DoLookup, whose chosen value re-enters OnBarcodeEntered as if scanned.
 */
#region Using Directives
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Resources;

using log4net;

using Barcode = SOLRIFEN.WMDM.Common.Barcode;
#endregion

namespace SOLRIFEN.WMDM.Production
{
	/// <summary>
	/// Production order selection
	/// </summary>
	public class ChooseProductionOrderForm : WMDMStandardFormBase, IStartWithBarcode, ISupportsLookup
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
        private ManualSearchControl manualSearchControl1;
        private System.Windows.Forms.Label lblIntro;
        /// <summary>
        /// Created in the constructor and used only to prompt a search that turns a text-only or
        /// item barcode into a selection string.
        /// </summary>
        private ConsumptionDataManager m_mgr;

			#region protected override void Dispose(bool disposing)
			/// <summary>
			/// Clean up any resources being used.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				// Designer components are released only on an explicit Dispose, not on the
				// finalizer path.
				if(disposing && components != null)
				{
					components.Dispose();
				}
				base.Dispose(disposing);
			}
			#endregion

			#region private void InitializeComponent()
			/// <summary>
			/// Required method for Designer support - do not modify
			/// the contents of this method with the code editor.
			/// </summary>
			private void InitializeComponent()
			{
                System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseProductionOrderForm));
                this.mainMenu1 = new System.Windows.Forms.MainMenu();
                this.miClose = new System.Windows.Forms.MenuItem();
                this.manualSearchControl1 = new SOLRIFEN.WMDM.Common.Controls.ManualSearchControl();
                this.lblIntro = new System.Windows.Forms.Label();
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
                // manualSearchControl1
                // 
                resources.ApplyResources(this.manualSearchControl1, "manualSearchControl1");
                this.manualSearchControl1.Name = "manualSearchControl1";
                // 
                // lblIntro
                // 
                resources.ApplyResources(this.lblIntro, "lblIntro");
                this.lblIntro.Name = "lblIntro";
                // 
                // ChooseProductionOrderForm
                // 
                this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
                this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
                resources.ApplyResources(this, "$this");
                this.ControlBox = false;
                this.Controls.Add(this.manualSearchControl1);
                this.Controls.Add(this.lblIntro);
                this.Menu = this.mainMenu1;
                this.Name = "ChooseProductionOrderForm";
                this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
                this.ResumeLayout(false);

			}
			#endregion

		#region Public Properties
		//======================================================================
		#region ProductionActionType ProductionAction
		/// <summary>
		/// The production action
		/// </summary>
		public ProductionActionType ProductionAction 
		{
			// Decides which dialog a production barcode opens, and is sent as an integer
			// "prod_action_type" with every search.
			get; set;
		}
		#endregion

		#region public Barcode StartWithBarcode
		/// <summary>
		/// The barcode to start with
		/// </summary>
		public Barcode.Barcode StartWithBarcode
		{
			// When set before the form loads, OnFirstLoad processes this barcode and then closes
			// the form.
			get; set;
		}
		#endregion
		#endregion

		#region Constructor / Destructor
		//======================================================================
		#region public ChooseProductionOrderForm()
		/// <summary>
		/// Constructor
		/// </summary>
		public ChooseProductionOrderForm() : this(ProductionActionType.Unknown) { }
		#endregion

		#region public ChooseProductionOrderForm(ProductionActionType actionType)
		/// <summary>
		/// Constructor
		/// </summary>
		public ChooseProductionOrderForm(ProductionActionType actionType)
		{
            ProductionAction = actionType;
			// The wait cursor covers designer setup and creation of the data manager.
			CommonFunctions.ShowWaitCursor();
			InitializeComponent();
			var config = ConfigManager.Instance;

			//Setup the data manager
            m_mgr = new ConsumptionDataManager();

			CommonFunctions.ShowDefaultCursor();

            // The parameterless constructor passes Unknown, which lands in the default case and
            // gets the placeholder title.
            switch (actionType)
            {
                case ProductionActionType.Consumption:
                    this.Text = resn.consumption_title;
                    break;
                case ProductionActionType.Output:
                    this.Text = resn.output_title;
                    break;
                default:
                    this.Text = "???";
                    break;
            }
		}
		#endregion
		#endregion

		#region Methods
		//======================================================================
		#region Event Handling Methods

		#region public override void OnFirstLoad()
		/// <summary>
		/// Occurs when the form is first loaded
		/// </summary>
		/// <remarks>Extend as appropriate</remarks>
		public override void OnFirstLoad()
		{
			try
			{
				base.OnFirstLoad();
				Application.DoEvents();

				// Without a start barcode the form stays open for scanning. With one, it handles
				// the barcode and closes once the dialog returns, so the chooser is never used
				// interactively.
				if(StartWithBarcode != null)
				{
					// Process the barcode
					Application.DoEvents();
                    this.WithBarcodeStartScreen(this.StartWithBarcode);

					//Now exit the form
					this.Close();
				}
			}
			catch(Exception ex)
			{
				// Any failure is passed to the shared handler, and the form is left as it is.
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}
		#endregion

		#region public override void OnBarcodeEntered(object sender, String sBarCode)
		/// <summary>
		/// Occurs when a barcode is entered
		/// </summary>
		public override void OnBarcodeEntered(object sender, String sBarCode)
		{
			try
			{
				// Process the barcode
				Barcode.Barcode theBarcode = BarcodeFactory.getBarcode(sBarCode, false);
				
				// A barcode string that yields no barcode object is ignored without a message.
				if( theBarcode != null )
				{
				    this.WithBarcodeStartScreen(theBarcode);
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
			finally
			{
				// WithBarcodeStartScreen sets the wait cursor and leaves it set, so it is restored
				// here even when processing throws.
				HelperFunctions.ShowDefaultCursor();
			}
		}
		#endregion

        /// <summary>
        /// Works in two stages. Text-only and item barcodes are replaced by the user's search
        /// selection, or by null if nothing is chosen. Then only a production barcode leads to a
        /// dialog, and any other barcode type does nothing.
        /// </summary>
        public void WithBarcodeStartScreen(Barcode.Barcode oBarcode)
        {
            // Consider and promote entities based on user input
            if ((oBarcode as Barcode.TextOnlyBarcode) != null ||
                (oBarcode as Barcode.ItemBarcode) != null)
            {
                var param = new Hashtable();
                param["prod_action_type"] = Convert.ToInt32(ProductionAction);
                var selection = m_mgr.PromptUserSearchWithEvent(oBarcode, param);
                // An empty selection, such as a cancelled prompt, nulls the barcode so the second
                // stage is skipped.
                if (!String.IsNullOrEmpty(selection))
                {
                    // The selection is parsed again, and it opens a dialog only if it yields a
                    // production barcode.
                    oBarcode = BarcodeFactory.getBarcode(selection);
                }
                else
                {
                    oBarcode = null;
                }
            }

            // Now actually DO something based on what the user asked us to do
            if ((oBarcode as Barcode.ProductionBarcode) != null)
            {
                Barcode.ProductionBarcode oProdBarcode = oBarcode as Barcode.ProductionBarcode;
                
                // Shows the order number in the search box while the dialog is open, and it is
                // cleared again after the dialog closes.
                this.manualSearchControl1.SearchText = oProdBarcode.ProdOrderNumber;

                // Now process the barcode
                HelperFunctions.ShowWaitCursor();
                Application.DoEvents();
                switch (ProductionAction)
                {
                    case ProductionActionType.Output:
                        {
                            // The dialog is modal, so Dispose runs only after the user closes it.
                            var o = new frmProductionOutput(oProdBarcode);
                            o.ShowEnvironmentAwareDialog(this);
                            o.Dispose();
                            o = null;
                        }
                        break;
                    case ProductionActionType.Consumption:
                        {
                            var o = new frmConsumptionJournal(oProdBarcode);
                            o.ShowEnvironmentAwareDialog(this);
                            o.Dispose();
                            o = null;
                        }
                        break;
                    default:
                        // Unknown or any other action type only logs, and no dialog is shown.
                        Loggy.Log.ErrorFormat("The action type of [{0}] has no associated form", ProductionAction);
                        break;
                }
                
                this.manualSearchControl1.SearchText = String.Empty;
            }
        }

		#region private void miClose_Click(object sender, System.EventArgs e)
		/// <summary>
		/// Occurs when the close menu item is clicked
		/// </summary>
		private void miClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion

        #region private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //Handle enter and escape keys
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                // Enter searches with whatever text is currently in the search box.
                this.DoLookup();
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                // Escape closes the form with an OK result.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
        }
        #endregion
		#endregion

		#region public void DoLookup()
		/// <summary>
		/// Performs lookup
		/// </summary>
		public void DoLookup()
		{
			try
			{
				String ret = String.Empty;

				Hashtable param = new Hashtable();
                // The search box text narrows the list, and the action type filters it the same
                // way as in WithBarcodeStartScreen.
                param["filter"] = this.manualSearchControl1.SearchText;
                param["prod_action_type"] = Convert.ToInt32(ProductionAction);
				// Returns the "barcode" value of the chosen row, or an empty string when nothing
				// is chosen.
				ret = GenericListForm.GetSelection(
					40006, param, "barcode");

				if( !String.IsNullOrEmpty(ret) )
				{
					// The chosen value goes through OnBarcodeEntered, so it is parsed and handled
					// exactly like a scanned barcode.
					this.OnBarcodeEntered(this, ret);
				}
			}
			catch(Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
			}
		}
		#endregion

        #endregion
    }
}
