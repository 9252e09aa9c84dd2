/*
 * Designer half of the activity form. It declares the controls, and InitializeComponent creates
 * them, takes their layout and text from the form's resources, and wires the grid and link-label
 * events to handlers in the other half. Dispose releases the component container, which owns the
 * binding source.
 */
using System.Windows.Forms;
using Cod = SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
    partial class WarehouseActivityForm
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlToggleTakePlace;
        private System.Windows.Forms.Splitter splitTopBottom;
        private System.Windows.Forms.Label lblViewState;
        private System.Windows.Forms.LinkLabel llblChangeView;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Panel pnlSourceLineDetails;
        private System.Windows.Forms.Label lblSourceDocument;
        private System.Windows.Forms.Label lblSourceDocKey;
        private System.Windows.Forms.DataGrid dgActivityLines;
        private System.Windows.Forms.BindingSource bindingSource1;
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl dynamicLineDetailsControl1;
        private SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl dynamicHeaderControl1;
        private SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl remainingQuantityControl1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the container is disposed here; the base Form disposes the child controls in
            // its Controls collection.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are built and resumed at the end, so the
        /// resource-based positions apply in one pass; KeyDown is hooked on both the grid and the
        /// form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseActivityForm));
            this.pnlToggleTakePlace = new System.Windows.Forms.Panel();
            this.lblViewState = new System.Windows.Forms.Label();
            this.llblChangeView = new System.Windows.Forms.LinkLabel();
            this.dgActivityLines = new System.Windows.Forms.DataGrid();
            this.splitTopBottom = new System.Windows.Forms.Splitter();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.pnlSourceLineDetails = new System.Windows.Forms.Panel();
            this.lblSourceDocument = new System.Windows.Forms.Label();
            this.lblSourceDocKey = new System.Windows.Forms.Label();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.pnlToggleTakePlace.SuspendLayout();
            this.pnlSourceLineDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlToggleTakePlace
            // 
            this.pnlToggleTakePlace.Controls.Add(this.lblViewState);
            this.pnlToggleTakePlace.Controls.Add(this.llblChangeView);
            resources.ApplyResources(this.pnlToggleTakePlace, "pnlToggleTakePlace");
            this.pnlToggleTakePlace.Name = "pnlToggleTakePlace";
            // 
            // lblViewState
            // 
            resources.ApplyResources(this.lblViewState, "lblViewState");
            this.lblViewState.Name = "lblViewState";
            // 
            // llblChangeView
            // 
            resources.ApplyResources(this.llblChangeView, "llblChangeView");
            this.llblChangeView.Name = "llblChangeView";
            this.llblChangeView.Click += new System.EventHandler(this.llblChangeView_Click);
            this.llblChangeView.GotFocus += new System.EventHandler(this.llblChangeView_GotFocus);
            // 
            // dgActivityLines
            // 
            this.dgActivityLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgActivityLines, "dgActivityLines");
            this.dgActivityLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgActivityLines.Name = "dgActivityLines";
            this.dgActivityLines.RowHeadersVisible = false;
            this.dgActivityLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgActivityLines.CurrentCellChanged += new System.EventHandler(this.dataGrid1_CurrentCellChanged);
            this.dgActivityLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // splitTopBottom
            // 
            resources.ApplyResources(this.splitTopBottom, "splitTopBottom");
            this.splitTopBottom.Name = "splitTopBottom";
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
            // pnlSourceLineDetails
            // 
            this.pnlSourceLineDetails.Controls.Add(this.lblSourceDocument);
            this.pnlSourceLineDetails.Controls.Add(this.lblSourceDocKey);
            resources.ApplyResources(this.pnlSourceLineDetails, "pnlSourceLineDetails");
            this.pnlSourceLineDetails.Name = "pnlSourceLineDetails";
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
            // WarehouseActivityForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.dgActivityLines);
            this.Controls.Add(this.splitTopBottom);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.pnlSourceLineDetails);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.pnlToggleTakePlace);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.statusBar1);
            this.MinimizeBox = false;
            this.Name = "WarehouseActivityForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlToggleTakePlace.ResumeLayout(false);
            this.pnlSourceLineDetails.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
