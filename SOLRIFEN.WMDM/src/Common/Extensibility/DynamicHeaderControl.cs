using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using log4net;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Controls;


namespace SOLRIFEN.WMDM.Common.Extensibility
{	
	/// <summary>
	/// Shows the header values of the current document as a list of key/value lines.
	/// </summary>
	public class DynamicHeaderControl : System.Windows.Forms.UserControl, IHeaderDetailsControl
	{
		// Required designer variables.
		private System.Windows.Forms.Label lblDesignTime;
		private IContainer components = null;
		
		public DynamicHeaderControl()
		{
			// Both lists are created here because UpdateWithRow calls Contains and Count on them
			// without null checks. Setting either to null later would throw.
			AlwaysShowTheseColumns = new List<string>();
			LegacyColumns = new List<string>();

			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		//-------------------------------------------------------------------------
		// Interface Methods
		//-------------------------------------------------------------------------

		/// <summary>
		/// Rebuilds the display from the header row of the hosting form's data set.
		/// </summary>
		public void UpdateDisplay()
		{
			ClearDisplay();

			// We can request the 1st row of the doucment header from this dataset if it exists.
			if (this.TopLevelControl is WMDMStandardFormBase)
			{
				// If GetHeaderRow returns null, UpdateWithRow returns early. The control is then
				// left empty with its previous height and visibility.
				UpdateWithRow( (this.TopLevelControl as WMDMStandardFormBase).DataSetFromNav.GetHeaderRow(false) );
			}
		}

		/// <summary>
		/// Clear the display of all data when we need to refresh for new document content.  After this call ControlCount should be zero.
		/// </summary>
		public void ClearDisplay()
		{
			// This also removes lblDesignTime, which therefore only appears before the first
			// update.
			Control[] removed = new Control[this.Controls.Count];
			this.Controls.CopyTo(removed, 0);
			this.Controls.Clear();
			foreach (Control removedControl in removed)
			{
				removedControl.Dispose();
			}
		}

		//-------------------------------------------------------------------------
		// Member properties
		//-------------------------------------------------------------------------

		public List<string> AlwaysShowTheseColumns { get; set; }
		public List<string> LegacyColumns { get; set; }

		//-------------------------------------------------------------------------
		// Methods
		//-------------------------------------------------------------------------

		//////
		// Update the displayed header cell values from the given header row.
		public void UpdateWithRow(DataRow dataRow)
		{
			if (null == dataRow)
				return;

			// Clear out the current header lines.
			ClearDisplay();

			// Add all required header cells to the header control
			int nextHeight = 0;
			// Set when the table has any columns at all, whether or not any of them were shown.
			bool bFoundRow = false;
			foreach( DataColumn column in dataRow.Table.Columns)
			{
				AddHeaderDetail(dataRow, column, ref nextHeight, AlwaysShowTheseColumns.Contains(column.ColumnName));
				bFoundRow = true;
			} // end for.

			// Take a 2nd pass with a different set of columns.
			if (bFoundRow && this.Controls.Count <= 0)
			{
				// No details cells specified, show the document number in as our default setting.
				WMDMStandardFormBase winDown = WMDMStandardFormBase.GetStandardFormFromControl(this);
				// Fallback pass: runs only when the first pass added no lines.
				if (winDown != null)
				{
					// Try the legacy style first if anything was specified.
					if (LegacyColumns.Count > 0)
					{
						// Legacy columns are added in list order. Names missing from the table are
						// skipped without notice.
						foreach(string legacyColumn in LegacyColumns)
						{
							if (dataRow.Table.Columns.Contains(legacyColumn))
							{
								AddHeaderDetail(dataRow, dataRow.Table.Columns[legacyColumn], ref nextHeight, true);
							}
						}
					}
					else
					{
						// Use the more flexible style for non-standard environments.
						DataColumn c = NavTable.GetDocumentColumn(dataRow);
						if (c != null)
						{
							AddHeaderDetail(dataRow, c, ref nextHeight, true);
						}
					}
				} // end if.

				// Change the background to red if it doesn't look like a 1 cell at least should be shown.
				if (nextHeight < 4)
				{
					// Any added line would raise nextHeight above this, so a red background marks
					// a header that ended up with no lines.
					this.BackColor = Color.Red;
				}
			}

			// Hide the control when no cells are shown.
			if (nextHeight == 0)
			{
				// With no lines, the control is hidden and its height becomes 0.
				this.Visible = false;
			}
			else
			{
				this.Visible = true;
			}

			// Change the height of the control to be the sum of the lines we show and no more.
			this.Height = nextHeight;
		}

		//////////
		// Given a row and column, append a new dynamic line to this control's display area,
		// and increment our body height counter.
		public void AddHeaderDetail(DataRow row, DataColumn column, ref int nextHeight, bool forceVisible)
		{
			// Sanity.
			if ((row == null) || (null == column))
				return;

			// Set a default value
			int minWidth = 40;
			if (column.ExtendedProperties.ContainsKey("width"))
			{
				// A direct unbox: the property must hold a boxed int. Any other numeric type
				// throws InvalidCastException.
				minWidth = (int)column.ExtendedProperties["width"];
			}

			bool visible = false;
			if (column.ExtendedProperties.ContainsKey("visible"))
			{
				// Convert.ToBoolean accepts a bool or the strings "True"/"False". Any other string
				// throws FormatException.
				visible = Convert.ToBoolean(column.ExtendedProperties["visible"]);
			}

			// Scaling applies to the default width of 40 as well as to explicit widths.
			minWidth = ScreenScalingHelpers.GetScreenAdjustedColumnWidth(minWidth);

			// Add the text if appropriate.
			if (visible || forceVisible)
			{
				SimpleHeaderLabel aLabelRow = AddLabelRow(Convert.ToString(column.Caption), Convert.ToString(row[column]), minWidth, ref nextHeight);
			}
		} // end AddHeaderDetail.

		//////
		// Create a single header label packed with the content text given.
		// Additionally, increment the display height that contains the sum of all controls on our collection of lines.
		public SimpleHeaderLabel AddLabelRow(string key, string value, int width, ref int nextHeight)
		{
			SimpleHeaderLabel aHeaderRow = new SimpleHeaderLabel();
			// Lines are docked to the bottom. Because nextHeight sums their heights, the control's
			// height fits them exactly.
			aHeaderRow.Dock = DockStyle.Bottom;
			// A width of zero or less keeps the label's own default key width.
			if (width > 0)
			{
				aHeaderRow.PreferKeyWidth = width;
			}
			aHeaderRow.SetKeyValue(key, value);

			this.Controls.Add(aHeaderRow);

			// Increment the height to account for the line height that we just added on.
			nextHeight += aHeaderRow.Height;

			return aHeaderRow;
		} // end AddLabelRow.

		// Returns a label row if we have a recognizable document number row.  null otherwise.
		public SimpleHeaderLabel GetDocumentNoRow()
		{
			SimpleHeaderLabel aLabelRow = null;

			foreach(Control control in this.Controls)
			{
				if (control is SimpleHeaderLabel)
				{
					// See if this row should qualify as a document header key type.
					bool isDocRow = false;
					foreach(string docKeyText in NavTable.DocumentColumns)
					{
						// Key text is matched case-insensitively. The first matching line in
						// Controls order is returned.
						if ((control as SimpleHeaderLabel).KeyLabelValue.Equals(docKeyText, StringComparison.InvariantCultureIgnoreCase))
						{
							isDocRow = true;
							break;
						}
					} // end foreach.

					if (isDocRow)
					{
						aLabelRow = control as SimpleHeaderLabel;
						break;
					}
				} // end if is SimpleHeaderLabel
			} // end foreach.

			return aLabelRow;
		} // end GetDocumentNoRow.

		////////////////////////////
		// Designer generated code
		////////////////////////////

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblDesignTime = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lblDesignTime
			// 
			this.lblDesignTime.ForeColor = System.Drawing.Color.Red;
			this.lblDesignTime.Location = new System.Drawing.Point(21, 0);
			this.lblDesignTime.Name = "lblDesignTime";
			this.lblDesignTime.Size = new System.Drawing.Size(174, 39);
			this.lblDesignTime.Text = "*** This control will fill in with header values ***";
			// 
			// DynamicHeaderControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.lblDesignTime);
			this.Name = "DynamicHeaderControl";
			this.Size = new System.Drawing.Size(215, 39);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
