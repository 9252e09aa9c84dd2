/*
 * Dialog with a data grid and Close and Save menu items whose handlers set DialogResult to Cancel
 * or OK, which ends a modal ShowDialog call and tells the caller which was chosen. DataToFlip and
 * DataToShow are set by the caller before the form loads, and the Load handler reads DataToFlip.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
	public class ConfigureColumnsForm : System.Windows.Forms.Form
	{
		#region WINDOWS_FORM_CODE
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
		private DataGrid configureColumnsDataGrid;
		private MenuItem miSave;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigureColumnsForm));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miClose = new System.Windows.Forms.MenuItem();
			this.configureColumnsDataGrid = new System.Windows.Forms.DataGrid();
			this.miSave = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// miSave
			// 
			resources.ApplyResources(this.miSave, "miSave");
			this.miSave.Click += new System.EventHandler(this.miSave_Click);
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miClose);
			this.mainMenu1.MenuItems.Add(this.miSave);
			// 
			// miClose
			// 
			resources.ApplyResources(this.miClose, "miClose");
			this.miClose.Click += new System.EventHandler(this.miClose_Click);
			// 
			// configureColumnsDataGrid
			// 
			resources.ApplyResources(this.configureColumnsDataGrid, "configureColumnsDataGrid");
			this.configureColumnsDataGrid.BackgroundColor = System.Drawing.Color.FromArgb(((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128)));
			this.configureColumnsDataGrid.Name = "configureColumnsDataGrid";
			// 
			// ConfigureColumnsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.configureColumnsDataGrid);
			this.Menu = this.mainMenu1;
			this.Name = "ConfigureColumnsForm";
			this.Load += new System.EventHandler(this.ConfigureColumnsForm_Load);
			this.ResumeLayout(false);

		}
		#endregion
		public DataTable DataToFlip { get; set; }
		public DataTable DataToShow { get; set; }

		public ConfigureColumnsForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void miClose_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void miSave_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Does nothing when DataToFlip is null; any exception while building the Name, Visible and
		/// width table is logged rather than raised, so the form still opens.
		/// </summary>
		private void ConfigureColumnsForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (null != this.DataToFlip)
				{
					var newTable = new NavTable();
					var colName = new DataColumn("Name", typeof(string));
					colName.ReadOnly = true;
					var colVisible = new DataColumn("Visible", typeof(bool));
					var colwidth = new DataColumn("width", typeof(int));
					newTable.Columns.Add(colName);
					newTable.Columns.Add(colVisible);
					newTable.Columns.Add(colwidth);
					foreach (DataColumn column in DataToFlip.Columns)
					{
					}
				}
			}
			catch (System.Exception ex)
			{
				Loggy.Log.Error(ex);
			}
		}

	}
}
