/*
 * Shows a purchase order's lines in a grid for receiving, with header, line details and remaining
 * quantity panels, and hands the document work to a ReceivePurchaseController. The private
 * constructor builds the controls, creates the controller and gives the base form the grid,
 * binding source, column names and panels. The public constructor then has the controller load the
 * scanned purchase barcode, so every control and column name is in place before any data arrives.
 * Enter changes the selected line's quantity and Escape closes the form. A lot or serial number is
 * required when either the line's own tracking flag or the item tracking code's purchase inbound
 * setting asks for it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// The form class used for receiving process
    /// </summary>
    public class ReceivePurchaseForm : WMDMStandardFormBase
    {
        #region Controls

        /// <summary>
        /// Owns bindingSource1, which is created with this container, so Dispose releases it along
        /// with the container.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGrid dgPurchLines;
        private System.Windows.Forms.BindingSource bindingSource1;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private DynamicHeaderControl dynamicHeaderControl1;
        private RemainingQuantityControl remainingQuantityControl1;

        #endregion

        #region Constructors

        /// <summary>
        /// Dispose the form
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit Dispose, not during
            // finalization.
            if( disposing )
            {
                if( components != null ) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Needed for form designer.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceivePurchaseForm));
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgPurchLines = new System.Windows.Forms.DataGrid();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";

            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";

            resources.ApplyResources(this.dgPurchLines, "dgPurchLines");
            this.dgPurchLines.BackgroundColor = System.Drawing.Color.White;
            this.dgPurchLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgPurchLines.Name = "dgPurchLines";
            this.dgPurchLines.RowHeadersVisible = false;
            this.dgPurchLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgPurchLines.CurrentCellChanged += new System.EventHandler(this.dgPurchLines_CurrentCellChanged);
            this.dgPurchLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);

            resources.ApplyResources(this.dynamicLineDetailsControl1, "dynamicLineDetailsControl1");
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";

            resources.ApplyResources(this.dynamicHeaderControl1, "dynamicHeaderControl1");
            this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";

            resources.ApplyResources(this.remainingQuantityControl1, "remainingQuantityControl1");
            this.remainingQuantityControl1.Name = "remainingQuantityControl1";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.dgPurchLines);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "ReceivePurchaseForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Constructor
        /// </summary>
        private ReceivePurchaseForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Created after InitializeComponent so the controller is built against a form whose
            // controls already exist; the public constructor calls InitForm on it.
            Controller = new ReceivePurchaseController(this);

            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            //(re)set the form control
            MenuFormContext = SOLRIFEN.WMDM.Common.MenuManagement.MenuForm.PURCHASE_RECEIPT;

            CurrentFormForQuantityBehavior = FormForScanQuantity.RECEIVING;

            //Set the common fields 
            DocumentDataGrid = dgPurchLines;
            BindingSource = bindingSource1;

            // These names match the purchase line table, which uses "Quantity Received"; warehouse
            // receipt lines use "Qty. Received", so the two forms cannot share one set.
            CommonLineFields commonFields = new CommonLineFields();
            commonFields.LineNumberColumn = "Line No.";
            commonFields.TotalQuantityColumn = "Quantity";
            commonFields.QuantityToProcessColumn = "Qty. To Receive";
            commonFields.QuantityAllReadyProcessedColumn = "Quantity Received";

            this.CommonFields = commonFields;

            this.LineDetailsControl = dynamicLineDetailsControl1;
            this.RemainingQuantityControl = remainingQuantityControl1;
            // The caption is set after LineDetailsControl is assigned, because it is reached
            // through that property.
            this.LineDetailsControl.QuantityCaptionLabel.Text = "Qty. To Receive:";

            this.StatusBar = statusBar1;

            //Header details
            this.HeaderDetailsControl = dynamicHeaderControl1;
        }
        
        #endregion
        /// <summary>
        /// Chains to the private constructor, so the controller and all common fields exist before
        /// InitForm loads the purchase order; the wait cursor stays on for the whole load.
        /// </summary>
        public ReceivePurchaseForm(PurchaseBarcode bcPurchaseOrder) : this()
        {
            // set the cursor
            CommonFunctions.ShowWaitCursor();

            // setup the inital controller settings
            Controller.InitForm(bcPurchaseOrder);

            // restire the cursor
            CommonFunctions.ShowDefaultCursor();
        }

        #region Event routines
        /// <summary>
        /// Wired to both the grid's and the form's KeyDown, so one key press can reach this twice;
        /// an event already marked handled is ignored.
        /// </summary>
        void handleKeyDown(object sender, KeyEventArgs e)
        {
            //if enter and datagrid, change quantity
            if (e.Handled)
            {
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                this.ChangeQuantityOnSelectedLine();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }
        #endregion
        #region menu routines
        private void llblVendorShipNum_GotFocus(object sender, System.EventArgs e)
        {
            this.DocumentDataGrid.Focus();
        }
        #endregion
        /// <summary>
        /// Reads the gen_ti_rec setting to decide whether lot or serial numbers are created
        /// automatically when receiving.
        /// </summary>
        public override bool GetNeedToAutoCreateLotSerial()
        {
            return ConfigManager.Instance.GetValueAsBool("gen_ti_rec");
        }

        /// <summary>
        /// True if either check is true; for example, an item with no serial flag but a tracking
        /// code with purchase inbound serial tracking still requires serial numbers.
        /// </summary>
        public override bool requiresSerialNumbers(DataRow row)
        {
            //Need to check not only the serial number but also item tracking code.
            bool blResult = NavTable.GetIsSerialSpecificTracking(row) || 
                            ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Purchase Inbound Tracking");
            return blResult;
        }
        public override bool requirelotNumbers(DataRow row)
        {
            //Need to check not only the lot tracking field, but also item tracking code
            bool blResult = NavTable.GetIsLotSpecificTracking(row) ||
                            ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Purchase Inbound Tracking");
            return blResult;
        }

        /// <summary>
        /// Does nothing when license plating is turned off or no document is loaded.
        /// </summary>
        private void doShowUsedLP()
        {
           if(!HelperFunctions.IsLicensePlatingEnabled())
            {
                return;
            }
            if (DataSetFromNav == null)
                return;
            try
            {
                // Takes the document number from the first header row; an empty header table
                // throws here, and the catch passes the error to the exception handler.
                frmLPUsage f = new frmLPUsage(LPDocument.SourceDocument.PURCHASE, DataSetFromNav.HeaderTable.Rows[0]["No."].ToString());
                f.ShowEnvironmentAwareDialog(this);
                f.Dispose(); f = null;
                // Reload the data to show the newly received license plates.
                Controller.ReloadDocumentData(true);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Selects the whole current row, so moving to any cell highlights its line, then updates
        /// the detail panels through OnRowSelect.
        /// </summary>
        private void dgPurchLines_CurrentCellChanged(object sender, EventArgs e)
        {
            this.DocumentDataGrid.Select(this.DocumentDataGrid.CurrentRowIndex);
            OnRowSelect();
        }
        public override void OnMenuShowLicensePlate(SOLRIFEN.WMDM.Common.MenuManagement.WMDMMenuItem mi, System.Data.DataRow drLine)
        {
            doShowUsedLP();
        }

        public override void OnMenuRefreshSuccess(SOLRIFEN.WMDM.Common.MenuManagement.WMDMMenuItem mi)
        {
            Controller.ReloadDocumentData(true);
        }

        /// <summary>
        /// This function is implemented in Receive screen.For Partially Received, hide and show.
        /// </summary>
        /// <returns></returns>
        public override string GetFilterForHideOption()
        {
            // Returns "[Outstanding Quantity]>0" only when the line table has that column, so a
            // line with 0 outstanding is hidden; otherwise returns an empty string.
            string filter = string.Empty;
            string columnName = "Outstanding Quantity";
            if (DataSetFromNav != null && DataSetFromNav.LineTable != null &&
                DataSetFromNav.LineTable.Columns.Contains(columnName))
                filter = "[" + columnName + "]>0";
            
            return filter;
        }
        
    }
}
