using System;
using System.Windows.Forms;
using System.Drawing;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;





namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Warehouse shipment form for standard screens.
    /// </summary>
    public class WarehouseShipmentForm : WarehouseShipmentBaseForm
    {
        #region Designer Created Code
        /// <summary>
        /// Clean up any resource being used.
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
		
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseShipmentForm));
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.pnlSourceDoc = new System.Windows.Forms.Panel();
            this.lblSourceDoc = new System.Windows.Forms.Label();
            this.lblSourceDocKey = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgShipLines = new System.Windows.Forms.DataGrid();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.pnlSourceDoc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // pnlSourceDoc
            // 
            resources.ApplyResources(this.pnlSourceDoc, "pnlSourceDoc");
            this.pnlSourceDoc.Controls.Add(this.lblSourceDoc);
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocKey);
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
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // dgShipLines
            // 
            resources.ApplyResources(this.dgShipLines, "dgShipLines");
            this.dgShipLines.BackgroundColor = System.Drawing.Color.White;
            this.dgShipLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgShipLines.Name = "dgShipLines";
            this.dgShipLines.RowHeadersVisible = false;
            this.dgShipLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgShipLines.CurrentCellChanged += new System.EventHandler(this.dgShipLines_CurrentCellChanged);
            this.dgShipLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // dynamicLineDetailsControl1
            // 
            resources.ApplyResources(this.dynamicLineDetailsControl1, "dynamicLineDetailsControl1");
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";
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
            // WarehouseShipmentForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.dgShipLines);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.pnlSourceDoc);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "WarehouseShipmentForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(handleKeyDown);
            this.pnlSourceDoc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
		
        #endregion
		
        #region Designer created fields
        /// <summary>
        /// Container for any designer created componenets.
        /// </summary>
        private System.ComponentModel.IContainer components;
		
        /// <summary>
        /// Status bar containing display of some status messages.
        /// </summary>
        private System.Windows.Forms.StatusBar statusBar1;
		
        /// <summary>
        /// Seperator between source document and line details.
        /// </summary>
        private System.Windows.Forms.Splitter splitter1;
		
        /// <summary>
        /// Panel containing source document number. F.x. WHSE.SHIPMENT
        /// </summary>
        private System.Windows.Forms.Panel pnlSourceDoc;

        /// <summary>
        /// Header label -- "Meaning of warehouse shipment button".
        /// </summary>
        private System.Windows.Forms.Label lblSourceDocKey;

        /// <summary>
        /// Header label -- "Number of warehouse shipment button".
        /// </summary>
        private System.Windows.Forms.Label lblSourceDoc;

        /// <summary>
        /// Grid containing document lines for the shipping screen.
        /// </summary>
        private System.Windows.Forms.DataGrid dgShipLines;

        /// <summary>
        /// Component containing line details to the shippmen operation.
        /// </summary>
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl dynamicLineDetailsControl1;

        /// <summary>
        /// Remaining quantity control.
        /// </summary>
        private SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl remainingQuantityControl1;

        /// <summary>
        /// Dynamic header details control.
        /// </summary>
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl dynamicHeaderControl1;

        /// <summary>
        /// Binding Source for DataGrid
        /// </summary>
        private BindingSource bindingSource1;

        #endregion
		

        /// <summary>
        /// Constructor only for the designer (since 6.1)
        /// </summary>
        protected WarehouseShipmentForm()
            : base()
        {
            // The public constructor chains here, so the controls exist before the grid and labels
            // are handed to the base form.
            InitializeComponent();
        }

        /// <summary>
        /// Default shipment constructor
        /// </summary>
        public WarehouseShipmentForm(ShipmentBarcode bcShipment)
            : this()
        {
            // The grid must be set before InitSalesBaseForm and InitForm, because the shared
            // handlers and the controller use DocumentDataGrid.
            DocumentDataGrid = dgShipLines;

            // The form's own source document labels are passed in so the base class can write the
            // caption and number to them.
            InitSalesBaseForm(dynamicLineDetailsControl1, dynamicHeaderControl1,
                              remainingQuantityControl1, statusBar1,
                              lblSourceDocKey, lblSourceDoc,
                              bindingSource1);
            
            // In the designer the form stops once the controls are wired, so nothing is loaded.
            if (IsDesignTime)
            {
                return;
            }
           
            // The wait cursor shows while the controller loads the scanned shipment.
            CommonFunctions.ShowWaitCursor();

            Controller.InitForm(bcShipment);
               
            CommonFunctions.ShowDefaultCursor();
        }

        /// <summary>
        ///  Change quantity on selected line.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeQty_Click(object sender, EventArgs e)
        {
            WarehouseShippingChangeQuantityHandler();
        }

        /// <summary>
        /// Update details part of display after shipping lines are changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgShipLines_CurrentCellChanged(object sender, System.EventArgs e)
        {
            // A cell change selects the whole row and refreshes the line details.
            WarehouseShippingCurrentCellChangedHandler();
        }

        /// <summary>
        /// Event for key enter. Triggers the ChangeQuantityOnSelectedLine() method on the controller.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void handleKeyDown(object sender, KeyEventArgs e)
        {
            // Both the grid's and the form's KeyDown events are wired here. The shared handler
            // skips events already marked as handled.
            WarehouseShippingHandleKeyDown(e);
        }
    }
}
