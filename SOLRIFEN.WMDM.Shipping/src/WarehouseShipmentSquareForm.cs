/*
 * Warehouse shipment screen with a square layout. The shipment behaviour lives in
 * WarehouseShipmentBaseForm, and this class only supplies its controls and sends events to the
 * base handlers. The barcode constructor hands the grid, header, line detail, remaining-quantity,
 * status and source-document controls to InitSalesBaseForm, then lets the Controller load the
 * shipment. Key presses on the grid and the form, and grid cell changes, go to the base's
 * WarehouseShipping handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Windows.Forms.VisualStyles;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.Shipping
{
    public class WarehouseShipmentSquareForm : WarehouseShipmentBaseForm
    {
        private System.ComponentModel.IContainer components;        
        // Form Menu Item Events

        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGrid dgShipLines;
        private System.Windows.Forms.StatusBar statusBar1;
        private RemainingQuantityControl remainingQuantityControl1;
        private DynamicHeaderControl dynamicHeaderControl1;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;        
        private System.Windows.Forms.Panel pnlSourceDoc;
        private System.Windows.Forms.Label lblSourceDoc;
        private System.Windows.Forms.Label lblSourceDocKey;
        private System.Windows.Forms.BindingSource bindingSource1;

        public WarehouseShipmentSquareForm()
        {
            //
            // Required for Windows Form Designer support
            //

            this.InitializeComponent();
               
        }

        /// <summary>
        /// Controls are wired before the design-time check; only the data load is skipped in the
        /// designer. InitForm must come after InitSalesBaseForm so the loaded data has controls to
        /// fill.
        /// </summary>
        public WarehouseShipmentSquareForm(ShipmentBarcode bcShipment)
            : this()
        {
            // Copy the data set of the others
            base.DocumentDataGrid = dgShipLines;
            this.InitSalesBaseForm(this.dynamicLineDetailsControl1,
                                   this.dynamicHeaderControl1, 
                                   this.remainingQuantityControl1, 
                                   this.statusBar1, 
                                   this.lblSourceDocKey, 
                                   this.lblSourceDoc,
                                   this.bindingSource1);

            if (base.IsDesignTime) { return; }

            CommonFunctions.ShowWaitCursor();
            this.Controller.InitForm(bcShipment);
            CommonFunctions.ShowDefaultCursor();

        }

        private void btnChangeQty_Click(object sender, EventArgs e)
        {
            WarehouseShippingChangeQuantityHandler();
        }

        
        private void frmShipmentDoc_Closed(object sender, EventArgs e)
        {

        }
        

        private void dgShipLines_CurrentCellChanged(object sender, EventArgs e)
        {
            this.WarehouseShippingCurrentCellChangedHandler();
        }

        /// <summary>
        /// Wired to KeyDown on both the grid and the form, so keys reach the base handler wherever
        /// the focus is.
        /// </summary>
        public void handleKeyDown(object sender, KeyEventArgs e)
        {
            WarehouseShippingHandleKeyDown(e);
        }

        #region Windows Form Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null) { components.Dispose(); }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseShipmentSquareForm));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgShipLines = new System.Windows.Forms.DataGrid();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.pnlSourceDoc = new System.Windows.Forms.Panel();
            this.lblSourceDoc = new System.Windows.Forms.Label();
            this.lblSourceDocKey = new System.Windows.Forms.Label();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.pnlSourceDoc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // dgShipLines
            // 
            this.dgShipLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgShipLines, "dgShipLines");
            this.dgShipLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgShipLines.Name = "dgShipLines";
            this.dgShipLines.RowHeadersVisible = false;
            this.dgShipLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgShipLines.CurrentCellChanged += new System.EventHandler(this.dgShipLines_CurrentCellChanged);
            this.dgShipLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // remainingQuantityControl1
            // 
            resources.ApplyResources(this.remainingQuantityControl1, "remainingQuantityControl1");
            this.remainingQuantityControl1.Name = "remainingQuantityControl1";
            // 
            // dynamicHeaderControl1
            // 
            resources.ApplyResources(this.dynamicHeaderControl1, "dynamicHeaderControl1");
            this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";
            // 
            // dynamicLineDetailsControl1
            // 
            resources.ApplyResources(this.dynamicLineDetailsControl1, "dynamicLineDetailsControl1");
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";
            // 
            // pnlSourceDoc
            // 
            this.pnlSourceDoc.Controls.Add(this.lblSourceDoc);
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocKey);
            resources.ApplyResources(this.pnlSourceDoc, "pnlSourceDoc");
            this.pnlSourceDoc.Name = "pnlSourceDoc";
            // 
            // lblSourceDoc
            // 
            resources.ApplyResources(this.lblSourceDoc, "lblSourceDoc");
            this.lblSourceDoc.Name = "lblSourceDoc";
            // 
            // lblSourceDocKey
            // 
            resources.ApplyResources(this.lblSourceDocKey, "lblSourceDocKey");
            this.lblSourceDocKey.Name = "lblSourceDocKey";
            // 
            // WarehouseShipmentSquareForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgShipLines);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.pnlSourceDoc);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.statusBar1);
            this.Name = "WarehouseShipmentSquareForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(handleKeyDown);
            this.pnlSourceDoc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
