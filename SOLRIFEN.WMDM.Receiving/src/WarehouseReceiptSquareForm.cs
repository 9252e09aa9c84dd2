/*
 * Shows the lines of a warehouse receipt and lets the user receive against them. The public
 * constructor builds the designer controls and hands them to the base class's InitReceiveBaseForm.
 * Unless the form is hosted in the designer, it then asks the controller to load the document from
 * the scanned barcode. Key presses, grid cell changes and menu clicks are routed to base-class or
 * controller operations on the selected line.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common.Printing;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.Receiving
{
    public class WarehouseReceiptSquareForm : WarehouseReceiptBaseForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label lblSourceDocument;
        private System.Windows.Forms.Label lblSourceDocKey;
        private System.Windows.Forms.Panel pnlSourceDoc;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.DataGrid dgReceiptLines;
        private RemainingQuantityControl remainingQuantityControl1;
        private DynamicHeaderControl dynamicHeaderControl1;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private System.Windows.Forms.BindingSource bindingSource1;

        #region "Windows Form Designer generated code"

        /// <summary>
        /// The parameterless constructor only builds the controls, so the designer can create the
        /// form without a barcode.
        /// </summary>
        protected WarehouseReceiptSquareForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public WarehouseReceiptSquareForm(DocumentBarcode barcode)
            : this()
        {
            // The grid is assigned before InitReceiveBaseForm receives the other controls.
            DocumentDataGrid = dgReceiptLines;
            InitReceiveBaseForm(dynamicLineDetailsControl1, lblSourceDocument, remainingQuantityControl1, dynamicHeaderControl1, 
                lblSourceDocKey, statusBar1, bindingSource1);;

            // In the designer, the form stops here, so the controller is never asked to load a
            // document.
            if (this.IsDesignTime)
                return;

            CommonFunctions.ShowWaitCursor();
            Controller.InitForm(barcode);
            CommonFunctions.ShowDefaultCursor();
        }

        #endregion

        /// <summary>
        /// Enter edits the selected line's quantity and Escape closes the form. Events that are
        /// already handled, and all other keys, are ignored.
        /// </summary>
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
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

        private void btnChangeQty_Click(object sender, System.EventArgs e)
        {
            // Focus returns to the grid afterwards, so the next key press reaches handleKeyDown.
            ChangeQuantityOnSelectedLine();
            dgReceiptLines.Focus();
        }

        public void onMenuClick(object sender, System.EventArgs e)
        {
            // The cast throws if the sender is not a WMDMMenuItem. Items belonging to any app
            // other than Receiving are ignored.
            WMDMMenuItem mi = (WMDMMenuItem)sender;
            if (mi.MenuApp == MenuForm.Receiving)
            {
                DataRow selectedLine = DataGridManager.GetSelectedRow(dgReceiptLines);
                ProcessMenuClick(mi, selectedLine);
            }
        }

        private void dgReceiptLines_CurrentCellChanged(object sender, EventArgs e)
        {
            // Selecting the whole current row highlights the line before the base class refreshes
            // the details for it.
            dgReceiptLines.Select(dgReceiptLines.CurrentRowIndex);
            OnRowSelect();
        }

        public override void OnMenuChangeQuantity(WMDMMenuItem mi, DataRow drLine)
        {
            // The quantity change is handed to the controller for the row passed with the menu
            // item, not for the grid's current row.
            Controller.ChangeQuantityOnRow(drLine);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Disposing the components container also disposes bindingSource1, which was created
            // with it.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseReceiptSquareForm));
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lblSourceDocument = new System.Windows.Forms.Label();
            this.lblSourceDocKey = new System.Windows.Forms.Label();
            this.pnlSourceDoc = new System.Windows.Forms.Panel();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.dgReceiptLines = new System.Windows.Forms.DataGrid();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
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
            // lblSourceDocument
            // 
            resources.ApplyResources(this.lblSourceDocument, "lblSourceDocument");
            this.lblSourceDocument.Name = "lblSourceDocument";
            // 
            // lblSourceDocKey
            // 
            resources.ApplyResources(this.lblSourceDocKey, "lblSourceDocKey");
            this.lblSourceDocKey.Name = "lblSourceDocKey";
            // 
            // pnlSourceDoc
            // 
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocument);
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocKey);
            resources.ApplyResources(this.pnlSourceDoc, "pnlSourceDoc");
            this.pnlSourceDoc.Name = "pnlSourceDoc";
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // dgReceiptLines
            // 
            this.dgReceiptLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgReceiptLines, "dgReceiptLines");
            this.dgReceiptLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgReceiptLines.Name = "dgReceiptLines";
            this.dgReceiptLines.RowHeadersVisible = false;
            this.dgReceiptLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgReceiptLines.CurrentCellChanged += new System.EventHandler(this.dgReceiptLines_CurrentCellChanged);
            this.dgReceiptLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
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
            // WarehouseReceiptSquareForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgReceiptLines);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlSourceDoc);
            this.Controls.Add(this.statusBar1);
            this.Name = "WarehouseReceiptSquareForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlSourceDoc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

    }//end of class WarehouseReceiptSquareForm
}
