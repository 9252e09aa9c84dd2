/*
 * Drives the screen for receiving a scanned transfer document. The constructor builds the designer
 * controls, creates a ReceiveTransferController for this form, and hands the grid, header,
 * line-details and remaining-quantity controls, status bar and binding source to base-class
 * properties. Only after all of these are assigned does it ask the controller to load the
 * transfer. Key presses and grid cell changes feed back into base-class operations, such as
 * changing a line's quantity or refreshing the selected row. The overrides decide serial and lot
 * tracking per line and build the filter that hides fully received lines.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Printing;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Receiving
{
    public class ReceiveTransferForm : WMDMStandardFormBase
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGrid dgTransferLines;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private DynamicHeaderControl dynamicHeaderControl1;
        private RemainingQuantityControl remainingQuantityControl1;
        private BindingSource bindingSource1;

        #region "Windows Form Designer generated code"
        /// <summary>
        /// bindingSource1 is created with the components container, so disposing the container here
        /// also disposes the binding source.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReceiveTransferForm));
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
            // ReceiveTransferForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgTransferLines);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "ReceiveTransferForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        public ReceiveTransferForm(TransferBarcode bcTransfer)
        {
            CommonFunctions.ShowWaitCursor();
            InitializeComponent();
            // The controller is created before the base-class properties below are set, but
            // InitForm is only called once all of them are in place.
            Controller = new ReceiveTransferController(this);
            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            // Maps the base class's generic line roles to this document's column names. For
            // example, the quantity still to process is read from "Qty. To Receive", and the
            // already processed amount from "Quantity Received".
            CommonLineFields commonFields = new CommonLineFields();
            commonFields.LineNumberColumn = "Line No.";
            commonFields.QuantityAllReadyProcessedColumn = "Quantity Received";
            commonFields.QuantityToProcessColumn = "Qty. To Receive";
            commonFields.TotalQuantityColumn = "Quantity";
            CommonFields = commonFields;

            MenuFormContext = MenuForm.Transfer;
            CurrentFormForQuantityBehavior = FormForScanQuantity.Transfer;
            DocumentDataGrid = dgTransferLines;
            LineDetailsControl = dynamicLineDetailsControl1;
            LineDetailsControl.QuantityCaptionLabel.Text = "Qty. To Receive:";
            HeaderDetailsControl = dynamicHeaderControl1;
            // The header shows these three fields: the document number and the sending and
            // receiving location names.
            HeaderDetailsControl.LegacyColumns.Add("No.");
            HeaderDetailsControl.LegacyColumns.Add("Transfer-from Name");
            HeaderDetailsControl.LegacyColumns.Add("Transfer-to Name");
            RemainingQuantityControl = remainingQuantityControl1;
            StatusBar = statusBar1;
            BindingSource = bindingSource1;
            
            Controller.InitForm(bcTransfer);
            CommonFunctions.ShowDefaultCursor();
        }

        #region eventHandling
        /// <summary>
        /// This handler is attached to both the grid and the form. Enter edits the quantity of the
        /// selected line, Escape closes the form, and any other key or an already handled event is
        /// ignored.
        /// </summary>
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (!e.Handled)
            {
                if (!e.Handled)
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        ChangeQuantityOnSelectedLine();
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        this.Close();
                    }
                }
            }
        }

        private void dgTransferLines_CurrentCellChanged(object sender, EventArgs e)
        {
            // Selecting the whole current row makes a click on any cell highlight its line before
            // the base class refreshes the details for it.
            dgTransferLines.Select(dgTransferLines.CurrentRowIndex);
            OnRowSelect();
        }
        #endregion eventHandling

        public override bool requiresSerialNumbers(DataRow row)
        {
            // Serial numbers are needed if either condition holds: the item is serial-specific, or
            // its tracking code enables the "SN Transfer Tracking" detail.
            bool serialRequired = NavTable.GetIsSerialSpecificTracking(row)
                            || Common.ItemControl.ItemTrackingCodeManagement.Instance.GetTrackingDetail(
                            row, "SN Transfer Tracking");

            return serialRequired;
        }

        public override bool requirelotNumbers(DataRow row)
        {
            // Lot numbers follow the same two-way test, using lot-specific tracking or the "Lot
            // Transfer Tracking" detail.
            bool lotRequired = NavTable.GetIsLotSpecificTracking(row)
                            || Common.ItemControl.ItemTrackingCodeManagement.Instance.GetTrackingDetail(
                            row, "Lot Transfer Tracking");

            return lotRequired;
        }

        public override void OnMenuShowLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            Controller.DoShowUsedLP();
        }

        public override void OnMenuRefreshSuccess(WMDMMenuItem mi)
        {
            Controller.ReloadDocumentData(true);
        }

        public override string GetFilterForHideOption()
        {
            // The filter stays empty, so nothing is hidden, when no data is loaded or the line
            // table lacks the column. Otherwise it is "[Outstanding Quantity]>0": a line with 0
            // outstanding is hidden, and a line with 2 outstanding stays visible.
            string filter = string.Empty;
            const string qtyOutstandingColumnName = "Outstanding Quantity";
            if (DataSetFromNav != null && DataSetFromNav.LineTable != null
                && DataSetFromNav.LineTable.Columns.Contains(qtyOutstandingColumnName))
            {
                filter = "[" + qtyOutstandingColumnName + "]>0";
            }
            return filter;
        }
    }//end of class ReceiveTransferForm
}
