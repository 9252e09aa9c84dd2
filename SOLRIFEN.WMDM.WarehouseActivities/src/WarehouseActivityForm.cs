/*
 * Shows a warehouse activity document, such as a shipment or receipt, as a grid of lines with
 * detail, header and remaining-quantity panels. The constructor builds the controls and hands them
 * to the base-class initializer, then lets the Controller load the document for the scanned
 * barcode. Key presses, cell changes and quantity changes on the grid go to base-class handlers,
 * and their exceptions go to the shared exception handler. The change-view link flips ShowTakes in
 * the mode configuration and redraws the lines. Registering the activity document from the menu
 * sets PostedManually before the base class handles the click.
 */
using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Extensibility;


namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// User interface form for a powerful, flexible, and easy to use way to
	/// ship and receive.
	/// </summary>
	public partial class WarehouseActivityForm : SOLRIFEN.WMDM.WarehouseActivities.WarehouseActivityBaseForm
	{
        #region Constructors

        /// <summary>
        /// Constructor for design time
        /// </summary>
        protected WarehouseActivityForm()
        {
            // Builds only the controls; no controller is set up and no barcode is loaded.
            InitializeComponent();
        }

        public WarehouseActivityForm(SOLRIFEN.WMDM.Common.Barcode.Barcode sourceBarcode)
		{
			SOLRIFEN.WMDM.Common.CommonFunctions.ShowWaitCursor();
		
            InitializeComponent();


            SOLRIFEN.WMDM.Common.EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            // The grid reaches the base class through DocumentDataGrid, and the other display
            // controls through InitWarehouseActivityForm.
            DocumentDataGrid = dgActivityLines;
            InitWarehouseActivityForm(this.dynamicLineDetailsControl1, this.dynamicHeaderControl1,
                this.statusBar1, this.lblSourceDocKey,
                this.lblSourceDocument, this.lblViewState, this.llblChangeView, this.bindingSource1, this.remainingQuantityControl1);

            // At design time the form stops here with its controls wired, and the Controller is
            // never asked to load data.
            if (this.IsDesignTime)
                return;

            SOLRIFEN.WMDM.Common.CommonFunctions.ShowWaitCursor();

            // The Controller loads the document for the barcode, and the default cursor comes back
            // only after it returns.
            this.Controller.InitForm(sourceBarcode);

            SOLRIFEN.WMDM.Common.CommonFunctions.ShowDefaultCursor();
		}

        #endregion

		#region DataGridHandling
				
		/// <summary>
		/// The designer wires this to KeyDown on both the grid and the form, so keys reach the base
		/// handler whichever one has focus; errors are reported rather than thrown into the message
		/// loop.
		/// </summary>
		private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{	
				WarehouseActivityHandleKeyDown(e);
			}
			catch (Exception exc)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(exc);
			}
		}

		#endregion
		
        public override void UpdateDetailView()
        {
            // The base update runs first, so the check below sees the text the base update left in
            // the source-document label.
            base.UpdateDetailView();

            // A null or empty source document hides the whole source-line panel, key label
            // included.
            if (string.IsNullOrEmpty(this.lblSourceDocument.Text ))
            {
                this.pnlSourceLineDetails.Visible = false;
            }
            else
            {
                this.pnlSourceLineDetails.Visible = true;
            }
        }

		/// <summary>
		/// Focus that lands on the link label goes straight back to the grid, so keyboard input
		/// keeps reaching the grid's KeyDown handler.
		/// </summary>
		private void llblChangeView_GotFocus(object sender, System.EventArgs e)
		{
			try
			{
				this.dgActivityLines.Focus();
			}
			catch (Exception exc)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(exc);
			}
		}
				 
		private void llblChangeView_Click(object sender, System.EventArgs e)
		{
			try
			{
                // Each click toggles between the two views, and the display is then redrawn with
                // UpdateDisplay, passed -1.
                this.ConfigurationMode.ShowTakes = !this.ConfigurationMode.ShowTakes;
                this.UpdateDisplay(-1);
			}
			catch (Exception exc)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(exc);
			}
		}

        private void btnUpdatePickedQty_Click(object sender, System.EventArgs e)
        {
            WarehouseActivityChangeQuantityHandler();
        }

        #region Cruft to ignore

		private void pbPost_GotFocus(object sender, System.EventArgs e)
		{
			try
			{
				this.dgActivityLines.Focus();
			}
			catch (Exception exc)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(exc);
			}
		}        

		#endregion

		public override bool ProcessMenuClick(SOLRIFEN.WMDM.Common.MenuManagement.WMDMMenuItem mi, System.Data.DataRow drLine)
		{
			// Only the register-document menu event sets the flag, and nothing here clears it, so
			// it stays true for this form's configuration once set.
			if (mi.EventGenId == NavGenEventID.WMDMWhseActivityMgmt_registerActivityDocument)
			{
				ConfigurationMode.PostedManually = true;
			}
			return base.ProcessMenuClick(mi, drLine);
		}

		/// <summary>
		/// Forwards each current-cell change on the grid to the base handler.
		/// </summary>
		private void dataGrid1_CurrentCellChanged(object sender, System.EventArgs e)
		{
            WarehouseActivityCurrentCellChangedHandler();
		}

    }
}
