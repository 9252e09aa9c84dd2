/*
 * Read-only form that shows a DataTable in a grid with one 100-wide text column per table column.
 * SetDataRow and SetDataFromHashTable turn a row or a hashtable into a two-column Field and Value
 * table. They must be called before the form loads, because DataToInspect is bound only in the
 * Load handler.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// Summary description for ZoomInspectForm.
	/// </summary>
	public class ZoomInspectForm : EnvironmentAwareForm
	{
		private MainMenu mainMenu1;
		private MenuItem closeMenuItem;
		private DataGrid inspectionGrid;

        /// <summary>
        /// Read only in the Load handler, so setting it after the form has loaded changes nothing
        /// on screen.
        /// </summary>
        public DataTable DataToInspect { get; set; }

		private System.ComponentModel.IContainer components = null;

		public ZoomInspectForm()
		{
			InitializeComponent();
		}

		private void closeMenuItem_Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the form when it was shown with ShowDialog.
			DialogResult = DialogResult.Cancel;
		}

		private void ZoomInspectForm_Load(object sender, EventArgs e)
		{
			try
			{

				if (null != DataToInspect)
				{
					this.inspectionGrid.DataSource = this.DataToInspect;
					if (this.DataToInspect != null)
					{
						inspectionGrid.TableStyles.Clear();
						DataGridTableStyle dataGridTableStyle = new DataGridTableStyle();
						DataTable table = this.DataToInspect;

						foreach (DataColumn dataColumn in table.Columns)
						{
                            DataGridColumnStyle dataGridColumnStyle = new DataGridTextBoxColumn();
							dataGridColumnStyle.MappingName = dataColumn.ColumnName;
							dataGridColumnStyle.Width = 100;
							dataGridTableStyle.GridColumnStyles.Add(dataGridColumnStyle);
						}

						// The grid applies a table style only when its MappingName equals the
						// bound table's name.
						dataGridTableStyle.MappingName = table.TableName;
						inspectionGrid.TableStyles.Add(dataGridTableStyle);
					}

				}
			}	// try
			catch (Exception ex)
			{
				// Errors while binding are logged, and the form still opens.
				Loggy.Log.Error(ex);
			}

		}

		public void SetDataRow(DataRow row)
		{
			
			// A null row leaves DataToInspect unchanged.
			if ( null != row )
			{
				NavTable newTable = new NavTable();

				DataColumn keyCol = new DataColumn("Field", typeof( string ));
                // Untyped, so the column holds strings; if storing a value throws, the exception
                // message is shown as that field's value.
                DataColumn valueCol = new DataColumn("Value");
				newTable.Columns.Add(keyCol);
				newTable.Columns.Add(valueCol);


				foreach (DataColumn col in row.Table.Columns)
				{
					DataRow dr = newTable.NewRow();
					dr[keyCol] = col.ColumnName;
					try 
					{
                        dr[valueCol] = row[col];
					}
					catch( Exception ex )
					{
                        dr[valueCol] = ex.Message;
					}
					newTable.Rows.Add(dr);
				}
                this.DataToInspect = newTable;
			}
		}

		/// <summary>
		/// Each key must be a string or the foreach cast throws InvalidCastException; a null
		/// context throws on Keys.
		/// </summary>
		public void SetDataFromHashTable( Hashtable context )
		{
			NavTable newTable = new NavTable();

			DataColumn keyCol = new DataColumn("Field", typeof( string ));
            DataColumn valueCol = new DataColumn("Value");
			newTable.Columns.Add(keyCol);
			newTable.Columns.Add(valueCol);


			foreach (string key in context.Keys )
			{
				DataRow dr = newTable.NewRow();
				dr[keyCol] = key;
				try 
				{
                    dr[valueCol] = context[key];
				}
				catch( Exception ex )
				{
                    dr[valueCol] = ex.Message;
				}
				newTable.Rows.Add(dr);
			}

            this.DataToInspect = newTable;

		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.closeMenuItem = new System.Windows.Forms.MenuItem();
            this.inspectionGrid = new System.Windows.Forms.DataGrid();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.closeMenuItem);
            // 
            // closeMenuItem
            // 
            this.closeMenuItem.Text = "Close";
            this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
            // 
            // inspectionGrid
            // 
            this.inspectionGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.inspectionGrid.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.inspectionGrid.Location = new System.Drawing.Point(0, 0);
            this.inspectionGrid.Name = "inspectionGrid";
            this.inspectionGrid.Size = new System.Drawing.Size(240, 268);
            this.inspectionGrid.TabIndex = 0;
            // 
            // ZoomInspectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.inspectionGrid);
            this.Menu = this.mainMenu1;
            this.Name = "ZoomInspectForm";
            this.Text = "Zoom (read-only)";
            this.Load += new System.EventHandler(this.ZoomInspectForm_Load);
            this.ResumeLayout(false);

		}
		#endregion
	}
	
}
