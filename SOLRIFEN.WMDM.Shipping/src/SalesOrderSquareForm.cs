using System;
using System.Drawing;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;




namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Sales order shipping form for square screens.
    /// </summary>
    public class SalesOrderSquareForm : SalesOrderBaseForm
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
                    components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SalesOrderSquareForm));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.dgSaleLines = new System.Windows.Forms.DataGrid();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.pnlOrderInfo = new System.Windows.Forms.Panel();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.pnlMain.SuspendLayout();
            this.pnlOrderInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.Controls.Add(this.dgSaleLines);
            resources.ApplyResources(this.pnlMain, "pnlMain");
            this.pnlMain.Name = "pnlMain";
            // 
            // dgSaleLines
            // 
            this.dgSaleLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgSaleLines, "dgSaleLines");
            this.dgSaleLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgSaleLines.Name = "dgSaleLines";
            this.dgSaleLines.RowHeadersVisible = false;
            this.dgSaleLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgSaleLines.CurrentCellChanged += new System.EventHandler(this.dgSaleLines_CurrentCellChanged);
            this.dgSaleLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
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
            // pnlOrderInfo
            // 
            this.pnlOrderInfo.Controls.Add(this.dynamicHeaderControl1);
            this.pnlOrderInfo.Controls.Add(this.remainingQuantityControl1);
            resources.ApplyResources(this.pnlOrderInfo, "pnlOrderInfo");
            this.pnlOrderInfo.Name = "pnlOrderInfo";
            // 
            // SalesOrderSquareForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlOrderInfo);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "SalesOrderSquareForm";
            this.Closed += new System.EventHandler(this.frmSalesOrder_Closed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(handleKeyDown);
            this.pnlMain.ResumeLayout(false);
            this.pnlOrderInfo.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #endregion

        #region Designer created fields

        /// <summary>
        /// Container of the any designer created components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Main panel containing the data grid of lines.
        /// </summary>
        protected System.Windows.Forms.Panel pnlMain;

        /// <summary>
        /// Data grid containing all lines.
        /// </summary>
        protected System.Windows.Forms.DataGrid dgSaleLines;

        /// <summary>
        /// Separator of the the order lines and any line details.
        /// </summary>
        protected System.Windows.Forms.Splitter splitter1;

        /// <summary>
        /// Status bar containing any status messages.
        /// </summary>
        protected System.Windows.Forms.StatusBar statusBar1;

        /// <summary>
        /// Control showing details of the order lines.
        /// </summary>
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl dynamicLineDetailsControl1;

        /// <summary>
        /// Control showing all quantities.
        /// </summary>
        private SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl remainingQuantityControl1;

        /// <summary>
        /// Dynamic header control.
        /// </summary>
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl dynamicHeaderControl1;

        /// <summary>
        /// Panel containing all the header information.
        /// </summary>
        protected System.Windows.Forms.Panel pnlOrderInfo;

        /// <summary>
        /// Binding Source for DataGrid
        /// </summary>
        private BindingSource bindingSource1;
        #endregion

        /// <summary>
        /// Constructor only for designer (from 6.1)
        /// </summary>
        protected SalesOrderSquareForm()
            : base()
        {
            // This is for the designer only: it builds the controls but binds no grid and loads no
            // data.
            InitializeComponent();
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public SalesOrderSquareForm(SalesBarcode salesBarcode)
            : base()
        {
            InitializeComponent();

            // The grid must be set before InitSalesBaseForm and InitForm, because the shared
            // handlers and the controller use DocumentDataGrid.
            DocumentDataGrid = dgSaleLines;

            InitSalesBaseForm(dynamicLineDetailsControl1, dynamicHeaderControl1, remainingQuantityControl1,
                            statusBar1, bindingSource1);
            
            // In the designer the form stops once the controls are wired, so nothing is loaded.
            if (IsDesignTime)
            {
                return;
            }
           
            // The wait cursor shows while the controller loads the order for the scanned barcode.
            CommonFunctions.ShowWaitCursor();

            Controller.InitForm(salesBarcode);
               
            CommonFunctions.ShowDefaultCursor();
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
            SalesShippingHandleKeyDown(e);
        }

        /// <summary>
        ///  Change quantity on selected line.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnChangeQty_Click(object sender, EventArgs e)
        {
            SalesShippingChangeQuantityHandler();
        }

        /// <summary>
        /// Handler for form close.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void frmSalesOrder_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Update display data before onlines is shown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void dgSaleLines_CurrentCellChanged(object sender, System.EventArgs e)
        {
            // A cell change selects the whole row and refreshes the line details.
            SalesShippingCurrentCellChangedHandler();
        }

        #region Override handling
        /// <summary>
        /// Method is called before form.ShowDialog() is called.
        /// </summary>
        public override void OnFirstLoad()
        {
            // The header is sized only after the base first load has run. A failure while sizing
            // is reported but does not stop the form opening.
            base.OnFirstLoad();

            try
            {
                resizeHeader();
            }
            catch (Exception ex)
            {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void resizeHeader()
        {
            // The panel height is the sum of the SimpleHeaderLabel heights. For example, three
            // labels of 20 pixels give a 60 pixel panel.
            int    someHeight = 0;
            
            if (dynamicHeaderControl1 != null)
            {
                foreach (Control ctrl in dynamicHeaderControl1.Controls)
                {
                    if (ctrl is SOLRIFEN.WMDM.Common.Extensibility.SimpleHeaderLabel)
                    {
                        someHeight += ctrl.Height;
                    }
                }
            }

            // When there are no such labels, the panel keeps its designed height instead of
            // collapsing to zero.
            if (someHeight > 0)
            {
                this.pnlOrderInfo.Height = someHeight;
            }

        }
        #endregion
    }
}
