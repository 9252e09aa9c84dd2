/*
 * Lays out the concrete activity screen: a line grid, header and line-detail controls, a
 * take/place panel with a remaining-quantity display, and a status bar. The public constructor
 * hands these controls to InitWarehouseActivityForm and then lets the controller load the document
 * for the given barcode. Key and grid events are routed to the base handlers, and the change-view
 * link flips ShowTakes and redraws.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Data;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// Summary description for WarehouseActivitySquareForm.
	/// </summary>
    public class WarehouseActivitySquareForm : WarehouseActivityBaseForm
	{
        private IContainer components;
        private Panel pnlSourceDoc;
        private Label lblSourceDocument;
        private Label lblSourceDocKey;
		private StatusBar statusBar1;
        private Splitter splitTopBottom;
        private BindingSource bindingSource1;
		private DataGrid dgActivityLines;
        private Label lblViewState;
        private LinkLabel llblChangeView;
        private Panel pnlTakeAndPlace;
        private DynamicHeaderControl dynamicHeaderControl1;
        private RemainingQuantityControl remainingQuantityControl1;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;

        /// <summary>
        /// Only builds the controls; InitWarehouseActivityForm is not called, so the base form's
        /// label and binding fields stay unset.
        /// </summary>
        protected WarehouseActivitySquareForm()
		{
			InitializeComponent();
		}

        public WarehouseActivitySquareForm(Barcode sourceBarcode)
		{	
			CommonFunctions.ShowWaitCursor();
			InitializeComponent();

			// DocumentDataGrid and the controls are handed over before InitForm, so that loading
			// the document has the grid and labels to fill.
			this.DocumentDataGrid = dgActivityLines;
			InitWarehouseActivityForm(dynamicLineDetailsControl1, dynamicHeaderControl1, statusBar1,
				lblSourceDocKey, lblSourceDocument, lblViewState, llblChangeView, bindingSource1, remainingQuantityControl1);

			if (IsDesignTime)
			{
				return;
			}

			CommonFunctions.ShowWaitCursor();	
			this.Controller.InitForm(sourceBarcode);
			CommonFunctions.ShowDefaultCursor();
		}

		private void handleKeyDown(object sender, KeyEventArgs e)
		{
			WarehouseActivityHandleKeyDown(e);
		}

		/// <summary>
		/// Sends focus back to the grid so that key presses keep reaching handleKeyDown.
		/// </summary>
		private void llblChangeView_GotFocus(object sender, EventArgs e)
		{
			dgActivityLines.Focus();
		}

		private void llblChangeView_Click(object sender, EventArgs e)
		{
            // Flips between the take and place views, then redraws and keeps the last selected
            // line when the new view still shows it.
            this.ConfigurationMode.ShowTakes = !this.ConfigurationMode.ShowTakes;
			UpdateDisplay(-1);
		}

		private void btnUpdatePickedQty_Click(object sender, EventArgs e)
		{
			WarehouseActivityChangeQuantityHandler();
		}

		private void pbPost_GotFocus(object sender, EventArgs e)
		{
			this.dgActivityLines.Focus();
		}

		private void dataGrid1_CurrentCellChanged(object sender, EventArgs e)
		{
			WarehouseActivityCurrentCellChangedHandler();
		}


		private void hideCollapseButton_Click(object sender, EventArgs e)
		{
			this.pnlSourceDoc.Visible = !this.pnlSourceDoc.Visible;
		}

		public override bool ProcessMenuClick(WMDMMenuItem mi, DataRow drLine)
		{
			bool processed = true;

			// Marks the posting as manual before the base class handles the register command.
			if (mi.EventGenId == NavGenEventID.WMDMWhseActivityMgmt_registerActivityDocument)
			{
				ConfigurationMode.PostedManually = true;
			}

			processed = base.ProcessMenuClick(mi, drLine);
			return processed;
		}
	
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WarehouseActivitySquareForm));
            this.pnlSourceDoc = new System.Windows.Forms.Panel();
            this.lblSourceDocument = new System.Windows.Forms.Label();
            this.lblSourceDocKey = new System.Windows.Forms.Label();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.splitTopBottom = new System.Windows.Forms.Splitter();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.dgActivityLines = new System.Windows.Forms.DataGrid();
            this.lblViewState = new System.Windows.Forms.Label();
            this.llblChangeView = new System.Windows.Forms.LinkLabel();
            this.pnlTakeAndPlace = new System.Windows.Forms.Panel();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
            this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.pnlSourceDoc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.pnlTakeAndPlace.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSourceDoc
            // 
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocument);
            this.pnlSourceDoc.Controls.Add(this.lblSourceDocKey);
            resources.ApplyResources(this.pnlSourceDoc, "pnlSourceDoc");
            this.pnlSourceDoc.Name = "pnlSourceDoc";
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
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // splitTopBottom
            // 
            resources.ApplyResources(this.splitTopBottom, "splitTopBottom");
            this.splitTopBottom.Name = "splitTopBottom";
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
            // pnlTakeAndPlace
            // 
            this.pnlTakeAndPlace.Controls.Add(this.remainingQuantityControl1);
            this.pnlTakeAndPlace.Controls.Add(this.llblChangeView);
            this.pnlTakeAndPlace.Controls.Add(this.lblViewState);
            resources.ApplyResources(this.pnlTakeAndPlace, "pnlTakeAndPlace");
            this.pnlTakeAndPlace.Name = "pnlTakeAndPlace";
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
            // WarehouseActivitySquareForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.dgActivityLines);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.splitTopBottom);
            this.Controls.Add(this.pnlSourceDoc);
            this.Controls.Add(this.pnlTakeAndPlace);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.statusBar1);
            this.Name = "WarehouseActivitySquareForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlSourceDoc.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.pnlTakeAndPlace.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
	}
}
