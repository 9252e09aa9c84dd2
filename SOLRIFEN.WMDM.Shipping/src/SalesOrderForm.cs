/*
 * Sales order shipping screen: a designer-built layout of a line grid, header, line details,
 * remaining-quantity panel and status bar, handed to the sales base form, whose methods supply the
 * behaviour. The public constructor builds the controls, registers the grid and panels with the
 * base form, then, outside design time, has the controller load the scanned order under a wait
 * cursor. Grid cell changes and key presses are forwarded to base-class handlers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;

namespace SOLRIFEN.WMDM.Shipping
{
	/// <summary>
	/// Sales order shipping screen.
	/// </summary>
	public class SalesOrderForm : SalesOrderBaseForm
	{
		#region Designer
		
		private System.ComponentModel.IContainer components;
		protected System.Windows.Forms.StatusBar statusBar1;
		protected System.Windows.Forms.Splitter splitter1;
		protected System.Windows.Forms.DataGrid dgSaleLines;
		private SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl dynamicLineDetailsControl1;
		private SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl dynamicHeaderControl1;
		private SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl remainingQuantityControl1;
		private System.Windows.Forms.BindingSource bindingSource1;
		
		// Handle "Dispose" properly.
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SalesOrderForm));
			this.dynamicHeaderControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicHeaderControl();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.dgSaleLines = new System.Windows.Forms.DataGrid();
			this.dynamicLineDetailsControl1 = new SOLRIFEN.WMDM.Common.Extensibility.DynamicLineDetailsControl();
            this.remainingQuantityControl1 = new SOLRIFEN.WMDM.Common.Extensibility.RemainingQuantityControl();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
			this.SuspendLayout();
			// 
			// dynamicHeaderControl1
			// 
			resources.ApplyResources(this.dynamicHeaderControl1, "dynamicHeaderControl1");
			this.dynamicHeaderControl1.Name = "dynamicHeaderControl1";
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
			// dgSaleLines
			// 
			resources.ApplyResources(this.dgSaleLines, "dgSaleLines");
			this.dgSaleLines.BackgroundColor = System.Drawing.Color.White;
			this.dgSaleLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
			this.dgSaleLines.Name = "dgSaleLines";
			this.dgSaleLines.RowHeadersVisible = false;
			this.dgSaleLines.SelectionForeColor = System.Drawing.Color.White;
			this.dgSaleLines.CurrentCellChanged += new System.EventHandler(this.dgSaleLines_CurrentCellChanged);
			this.dgSaleLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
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
            // SalesOrderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.dgSaleLines);
            this.Controls.Add(this.remainingQuantityControl1);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.dynamicHeaderControl1);
			this.Controls.Add(this.dynamicLineDetailsControl1);
			this.Controls.Add(this.statusBar1);
			this.MinimizeBox = false;
			this.Name = "SalesOrderForm";
			this.Closed += new System.EventHandler(this.frmSalesOrder_Closed);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
			((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#endregion Designer
		#region Methods

		#region Designer Required method
		/// <summary>
		/// Builds the layout with no order and no controller call, for designer use.
		/// </summary>
		protected SalesOrderForm() 
		{
			InitializeComponent();
		}
		#endregion Designer Required method
		
		#region Constructor
		/// <summary>
		/// Creates the form for the scanned sales order.
		/// </summary>
		/// <param name="bcSales">A reference to the barcode that caused the form to come into existence. 
		/// From this barcode the form can get the document number.</param>		
		public SalesOrderForm(SalesBarcode bcSales)
		{
			InitializeComponent();

            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            DocumentDataGrid = this.dgSaleLines;

			InitSalesBaseForm(this.dynamicLineDetailsControl1, this.dynamicHeaderControl1, this.remainingQuantityControl1,
				this.statusBar1, this.bindingSource1);

			// At design time stop after the layout, so no order data is fetched.
			if (IsDesignTime)
				return;

			CommonFunctions.ShowWaitCursor();

			// The barcode passed here carries the document number the controller loads.
			Controller.InitForm(bcSales);

			CommonFunctions.ShowDefaultCursor();
		}
		#endregion Constructor


		#region Event Handlers

		public void btnChangeQty_Click(object sender, System.EventArgs e)
		{
			SalesShippingChangeQuantityHandler();
		}

		public void frmSalesOrder_Closed(object sender, System.EventArgs e)
		{
		}

		public void dgSaleLines_CurrentCellChanged(object sender, System.EventArgs e)
		{
			SalesShippingCurrentCellChangedHandler();
		}

		/// <summary>
		/// Wired to both the grid and the form, so keys reach one base handler whichever has focus.
		/// </summary>
		public void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			SalesShippingHandleKeyDown(e);
		}

		#endregion Event Handlers

		#endregion Methods
	}
}
