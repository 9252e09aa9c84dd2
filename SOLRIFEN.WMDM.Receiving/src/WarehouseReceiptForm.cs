/*
 * Shows warehouse receipt lines in a grid on screens that are not square, with a source document
 * panel above the line details. The WarehouseReceiptBaseForm constructor has already created the
 * WarehouseReceiptController. This form's constructor passes its own controls to
 * InitReceiveBaseForm and then has the controller load the barcode. The base form fills the source
 * document labels when a row is selected. Enter changes the selected line's quantity, Escape
 * closes the form, and warehouse receipt menu clicks are handled for the selected row.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Receiving
{
	/// <summary>
	/// Form for taking barcode input and performing a warehouse receipt process.
	/// </summary>
    public class WarehouseReceiptForm : WarehouseReceiptBaseForm
    {
        #region controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Splitter splitter1;
        /// <summary>
        /// Holds the two labels into which the base form writes the source document number and its
        /// caption.
        /// </summary>
        private System.Windows.Forms.Panel pnlSourceDoc;
        private System.Windows.Forms.Label lblSourceDocument;
        private System.Windows.Forms.Label lblSourceDocKey;
        private System.Windows.Forms.DataGrid dgReceiptLines;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private RemainingQuantityControl remainingQuantityControl1;
        private DynamicHeaderControl dynamicHeaderControl1;
        private BindingSource bindingSource1;
        #endregion

        #region constructorS
        /// <summary>
        /// Builds only the controls; the base constructor has already run and created the
        /// controller.
        /// </summary>
        protected WarehouseReceiptForm()
        {
            InitializeComponent();
        }

		/// <summary>
		/// Constructor of the WarehouseReceiptForm object.
		/// </summary>
		/// <param name="barcode">The inital barcode object.</param>
        public WarehouseReceiptForm(DocumentBarcode barcode)
            : this()
        {
			// set the common docuemnt grid
            base.DocumentDataGrid = this.dgReceiptLines;
            // Registers the controls and column names with the base form, which needs them before
            // the controller loads any data.
            InitReceiveBaseForm(dynamicLineDetailsControl1, lblSourceDocument, remainingQuantityControl1, dynamicHeaderControl1, lblSourceDocKey, statusBar1, bindingSource1);

            // In the designer the constructor stops here, so no barcode is loaded.
            if (base.IsDesignTime) return;

			// set the cursor
            CommonFunctions.ShowWaitCursor();

			// setup the inital controller settings
			base.Controller.InitForm(barcode);

			// restire the cursor
            CommonFunctions.ShowDefaultCursor();
        }
        #endregion

        #region event routines
        /// <summary>
        /// Handles the keydown of any control
        /// </summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        void handleKeyDown(object sender, KeyEventArgs e)
        {
            //if enter and datagrid, change quantity
            if (e.Handled)
            {
                // The handler is attached to both the grid and the form, so a key press already
                // handled once is not acted on again.
                return;
            }

            if (e.KeyCode == Keys.Enter)
            {
                ChangeQuantityOnSelectedLine();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Change the quantity on the selected line.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnChangeQty_Click(object sender, System.EventArgs e)
        {
            ChangeQuantityOnSelectedLine();
        }

        /// <summary>
        /// Handles a menu click event.
        /// </summary>
        /// <param name="sender">The menu item which was clicked</param>
        /// <param name="e">Arguments</param>
        public void onMenuClick(object sender, System.EventArgs e)
        {
            // Expects the sender to be a WMDMMenuItem; items that belong to other menu apps are
            // ignored.
            WMDMMenuItem mi = (WMDMMenuItem) sender;
            if (mi.MenuApp == MenuForm.WAREHOUSE_RECEIPT)
            {
                DataRow row = DataGridManager.GetSelectedRow(this.dgReceiptLines);
                // Passes the row selected in the grid when the click happened to ProcessMenuClick.
                this.ProcessMenuClick(mi, row);
            }
        }

        private void dgReceiptLines_CurrentCellChanged(object sender, EventArgs e)
        {
            // Selects the whole current row, then refreshes the detail and source document labels
            // through OnRowSelect.
            this.dgReceiptLines.Select(this.dgReceiptLines.CurrentRowIndex);
            OnRowSelect();
        }

        public override void OnMenuChangeQuantity(SOLRIFEN.WMDM.Common.MenuManagement.WMDMMenuItem mi, System.Data.DataRow drLine)
        {
            // Works on the row supplied with the menu call rather than looking up the selection
            // again.
            base.Controller.ChangeQuantityOnRow(drLine);
        }
        #endregion

        /// <summary>
        /// Cleanup any resources being used.
        /// </summary>
        /// <param name="disposing">Flag representing if the managed object should be destroyed or not</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (this.components != null) 
                {
                    this.components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseReceiptForm));
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.pnlSourceDoc = new System.Windows.Forms.Panel();
            this.lblSourceDocument = new System.Windows.Forms.Label();
            this.lblSourceDocKey = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.dgReceiptLines = new System.Windows.Forms.DataGrid();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.pnlSourceDoc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocument);
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocKey);
            resources.ApplyResources(this.pnlSourceDoc, "pnlSourceDoc");
            this.pnlSourceDoc.Name = "pnlSourceDoc";

            resources.ApplyResources(this.lblSourceDocument, "lblSourceDocument");
            this.lblSourceDocument.Name = "lblSourceDocument";

            resources.ApplyResources(this.lblSourceDocKey, "lblSourceDocKey");
            this.lblSourceDocKey.Name = "lblSourceDocKey";

            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";

            this.dgReceiptLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgReceiptLines, "dgReceiptLines");
            this.dgReceiptLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgReceiptLines.Name = "dgReceiptLines";
            this.dgReceiptLines.RowHeadersVisible = false;
            this.dgReceiptLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgReceiptLines.CurrentCellChanged += new System.EventHandler(this.dgReceiptLines_CurrentCellChanged);
            this.dgReceiptLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);

            resources.ApplyResources(this.dynamicLineDetailsControl1, "dynamicLineDetailsControl1");
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";

            resources.ApplyResources(this.remainingQuantityControl1, "remainingQuantityControl1");
            this.remainingQuantityControl1.Name = "remainingQuantityControl1";

            resources.ApplyResources(this.dynamicHeaderControl1, "dynamicHeaderControl1");
            this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.dgReceiptLines);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.pnlSourceDoc);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "WarehouseReceiptForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlSourceDoc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
