/*
 * Screen for shipping a transfer order. The constructor sets up the standard form base with line
 * column names, menu context, quantity behaviour and controls, then has a ShipTransferController
 * load the transfer from the scanned barcode. The overrides limit serial and lot rules to the
 * transfer tracking flags, map Enter to changing the quantity and Escape to closing, and connect
 * the license plate and refresh menu items to the controller. The hide option shows only lines
 * with outstanding quantity when that column exists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Summary description for frmTransferOrder.
    /// </summary>
    public class frmTransferOrder : WMDMStandardFormBase
    {
        // Form Menu Item Events
        #region Menu Item functions

        private IContainer components;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGrid dgTransferLines;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private DynamicHeaderControl dynamicHeaderControl1;
        private RemainingQuantityControl remainingQuantityControl1;
        private System.Windows.Forms.BindingSource bindingSource1;

        #endregion Menu Item functions
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmTransferOrder));
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgTransferLines = new System.Windows.Forms.DataGrid();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // dgTransferLines
            // 
            this.dgTransferLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgTransferLines, "dgTransferLines");
            this.dgTransferLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgTransferLines.Name = "dgTransferLines";
            this.dgTransferLines.RowHeadersVisible = false;
            this.dgTransferLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgTransferLines.CurrentCellChanged += new System.EventHandler(this.dgTransferLines_CurrentCellChanged);
            this.dgTransferLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // dynamicLineDetailsControl1
            // 
            resources.ApplyResources(this.dynamicLineDetailsControl1, "dynamicLineDetailsControl1");
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";
            // 
            // dynamicHeaderControl1
            // 
            resources.ApplyResources(this.dynamicHeaderControl1, "dynamicHeaderControl1");
            this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";
            // 
            // remainingQuantityControl1
            // 
            resources.ApplyResources(this.remainingQuantityControl1, "remainingQuantityControl1");
            this.remainingQuantityControl1.Name = "remainingQuantityControl1";
            // 
            // frmTransferOrder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgTransferLines);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "frmTransferOrder";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Order matters: the controls must exist before they are assigned to the base, and
        /// Controller.InitForm is called last, after every control and column mapping is set.
        /// </summary>
        public frmTransferOrder(TransferBarcode bcTransfer)
        {
            // Changer le cuseur
            CommonFunctions.ShowWaitCursor();

            InitializeComponent();

            // Set the controller for the data gris control
            Controller = new ShipTransferController(this);

            // Set fields for datagrid
            CommonLineFields commonFields = new CommonLineFields();
            // These names must match columns of the transfer line table; the base uses them to
            // read line number, shipped, to-ship and total quantities.
            commonFields.LineNumberColumn = "Line No.";
            commonFields.QuantityAllReadyProcessedColumn = "Quantity Shipped";
            commonFields.QuantityToProcessColumn = "Qty. to Ship";
            commonFields.TotalQuantityColumn = "Quantity";
            CommonFields = commonFields;

            // Define the context of the menu
            MenuFormContext = MenuForm.TransferShipScreenForm;

            // Define the form behaviour with quantity
            CurrentFormForQuantityBehavior = FormForScanQuantity.TransferShip;

            base.DocumentDataGrid = dgTransferLines; // Important!
            base.RemainingQuantityControl = remainingQuantityControl1;


            // Set fields for details control
            base.LineDetailsControl = dynamicLineDetailsControl1;

            base.LineDetailsControl.QuantityCaptionLabel.Text = "Qty. To Ship:";
            base.HeaderDetailsControl = dynamicHeaderControl1; //New
            // Header fields shown by the header control.
            base.HeaderDetailsControl.LegacyColumns.Add("No.");
            base.HeaderDetailsControl.LegacyColumns.Add("Transfer-from Name");
            base.HeaderDetailsControl.LegacyColumns.Add("Transfer-to Name");

            // Set other fields
            base.StatusBar = statusBar1;
            base.BindingSource = bindingSource1;

            // Initialise the data source
            Controller.InitForm(bcTransfer);

            // Reset the cursor
            CommonFunctions.ShowDefaultCursor();
        }

        #region Form Events

        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            // Do not call the base function, otherwise the datagrid at row 1, col cell 0 will jump one level up!
            if (!e.Handled && !e.Handled)
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Enter opens the quantity change for the selected line instead of moving the
                    // grid.
                    ChangeQuantityOnSelectedLine();
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    this.Close();
                }
            }
        }

        #endregion Form Events

        // override datamanager
        public override Boolean requiresSerialNumbers(DataRow row)
        {
            // A serial number is required when the item is serial-specific, or when its tracking
            // code has SN Transfer Tracking set.
            bool required = NavTable.GetIsSerialSpecificTracking(row) ||
                            ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Transfer Tracking");
            return required;
        }

        public override Boolean requirelotNumbers(DataRow row)
        {
            // Same rule for lots, using the Lot Transfer Tracking flag.
            bool required = NavTable.GetIsLotSpecificTracking(row) ||
                            ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Transfer Tracking");
            return required;
        }

        private void dgTransferLines_CurrentCellChanged(object sender, EventArgs e)
        {
            // Selects the whole current row so the highlight follows the cell, then OnRowSelect
            // refreshes the details for that line.
            DocumentDataGrid.Select(DocumentDataGrid.CurrentRowIndex);
            OnRowSelect();
        }

        #region IWMDMForm Members

        public override void OnMenuShowLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            // Both menu actions go to the controller; the refresh passes true to
            // ReloadDocumentData.
            Controller.DoShowUsedLP();
        }

        public override void OnMenuRefreshSuccess(WMDMMenuItem mi)
        {
            Controller.ReloadDocumentData(true);
        }

        /// <summary>
        /// If the line table has Outstanding Quantity, this returns "[Outstanding Quantity]&gt;0",
        /// so a line with 0 outstanding is hidden. Otherwise it returns an empty filter and nothing
        /// is hidden.
        /// </summary>
        public override string GetFilterForHideOption()
        {
            string filter = string.Empty;
            const string column = "Outstanding Quantity";
            if (DataSetFromNav != null && DataSetFromNav.LineTable != null && DataSetFromNav.LineTable.Columns.Contains(column))
            {
                filter = "[" + column + "]>0";
            }
            return filter;
        }
        #endregion
    }
}
