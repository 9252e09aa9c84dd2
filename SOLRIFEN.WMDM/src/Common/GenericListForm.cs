/*
 * A modal list picker: the static helpers fetch a data set from the host through MiscDataManager
 * for an event id and parameter table, build grid columns with DataGridManager and bind one table
 * through a BindingSource. They then select the first row and show the form as a dialog. The OK
 * menu, Enter, or a scanned barcode that matches a row's document or barcode value closes it with
 * OK, and Cancel or Escape closes it with Cancel. After the dialog returns, the helper reads the
 * selected row or one field, then disposes the grid view and the form. Data must be bound before
 * showing, because selection and barcode lookup both read the grid's bound table.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Drawing;
using System.Collections;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
    /// General purpose data grid that presents a list of data sent from the host
	/// </summary>
    public class GenericListForm : EnvironmentAwareForm
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private MenuItem okMenuItem;
		private MenuItem cancelMenuItem;
		private System.ComponentModel.IContainer components = null;

		public GenericListForm()
		{
            InitializeComponent();
            // Scans reported by the inherited key event manager go to OnBarcodeEntered, which
            // picks the matching row and accepts the dialog.
            this.KeyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(OnBarcodeEntered);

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
		/// Required method for Designer support - XBase specific
		/// the contents of this method may or may not have been modified
		/// ensure that any changes to variable/control names are updated
		/// in the designer code
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericListForm));
			this.dgList = new System.Windows.Forms.DataGrid();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.cancelMenuItem = new System.Windows.Forms.MenuItem();
			this.okMenuItem = new System.Windows.Forms.MenuItem();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.cancelMenuItem);
			this.mainMenu1.MenuItems.Add(this.okMenuItem);
			// 
            // cancelMenuItem
            // 
            resources.ApplyResources(this.cancelMenuItem, "cancelMenuItem");
            this.cancelMenuItem.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // okMenuItem
            // 
            resources.ApplyResources(this.okMenuItem, "okMenuItem");
            this.okMenuItem.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // dgList
            // 
            this.dgList.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgList, "dgList");
            this.dgList.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgList.Name = "dgList";
            this.dgList.RowHeadersVisible = false;
            this.dgList.SelectionForeColor = System.Drawing.Color.White;
            this.dgList.DoubleClick += new System.EventHandler(this.dgList_DoubleClick);
            this.dgList.CurrentCellChanged += new System.EventHandler(this.dgList_CurrentCellChanged);
            this.dgList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GenericListForm_KeyDown);
            // 
            // GenericListForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.dgList);
            this.Menu = this.mainMenu1;
            this.Name = "GenericListForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GenericListForm_KeyDown);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Assigned in InitializeComponent; every helper binds data to this grid and reads the
		/// selection back from it.
		/// </summary>
		private System.Windows.Forms.DataGrid dgList;

		#region Event handlers

		private void menuItem1_Click(object sender, EventArgs e)
		{
			doOK();
		}

		public void doOK()
		{
			// Setting DialogResult on a modal form closes it, and the static helpers read this
			// value once the dialog call returns.
			DialogResult = DialogResult.OK;
		}

		public void doCancel()
		{
			DialogResult = DialogResult.Cancel;
		}

		public string GetValueByField(string field)
		{
			// Returns an empty string when no row is selected; a DBNull cell also becomes empty
			// through Convert.ToString, while an unknown field name throws from the DataRow
			// indexer.
			DataRow drSelected = DataGridManager.GetSelectedRow(dgList);
			if (drSelected != null)
				return Convert.ToString(drSelected[field]);
			else
				return string.Empty;
		}

		public DataRow GetSelectedRow()
		{
			return DataGridManager.GetSelectedRow(dgList);
		}

		/// <summary>
		/// Configure for basic operation - i.e. so that if you double click on the 
		/// list, it counts as a double-OK press.
		/// </summary>
		public void ConfigureBasicMode()
		{
			// The handler is removed with a new delegate instance, which works because delegates
			// compare equal by target and method; after this call a double-click no longer accepts
			// the dialog.
			okMenuItem.Enabled = true;
			dgList.DoubleClick -= new System.EventHandler(this.dgList_DoubleClick);
        }


        /// <summary>
        /// Returns the selected row only when the dialog ends with OK or Yes; otherwise, or when
        /// any step throws, it returns null and passes the exception to the shared handler.
        /// </summary>
        public static DataRow GetSelectedRow(int iEvent, Hashtable parameters, string caption, EnvironmentAwareForm owner)
        {
            DataRow result = null;
            try
            {
                CommonFunctions.ShowWaitCursor();
                GenericListForm dlg = new GenericListForm();
                dlg.ConfigureBasicMode();
                dlg.Text = caption;

                // Get the list data from the host
                NavDataSet navList = MiscDataManager.getInstance().getDataSet(iEvent, parameters, true);
                NavTable navTable = null;
                try
                {
                    navTable = navList.LineTable;
                }
                catch (NavConfigurationException)
                {
                    // When reading LineTable raises NavConfigurationException, the table named
                    // "list" is used instead.
                    navTable = navList.getTableByName("list", true);
                }
                DataGridManager.CreateGridView(navTable, dlg.dgList);

                // Bind the data to the list and ETC.
                System.Windows.Forms.BindingSource bds = new System.Windows.Forms.BindingSource();
                bds.DataSource = navTable;

                dlg.dgList.DataSource = bds;
                DataGridManager.SelectFirstRow(dlg.dgList);

                // The default cursor is restored first, because the dialog call blocks until the
                // user closes the form.
                CommonFunctions.ShowDefaultCursor();
                DialogResult dr = dlg.ShowEnvironmentAwareDialog(owner);
                if (dr == System.Windows.Forms.DialogResult.Yes || dr == System.Windows.Forms.DialogResult.OK)
                {
                    result = dlg.GetSelectedRow();
                }

                // The grid view is released before the form itself is disposed.
                DataGridManager.DisposeGridView(dlg.dgList);
                dlg.Dispose();
                dlg = null;
            }
            catch (Exception exx)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exx);
            }
            return result;
        }

		/// <summary>
		/// Show a generic list, in basic mode
		/// </summary>
		public static void ConfigureBasicList(int egiEvent, Hashtable parameters, string caption)
		{
            // A view-only list: the dialog result is ignored, only the "list" table is read, and
            // there is no exception handling here, so host errors reach the caller.
            CommonFunctions.ShowWaitCursor();
            GenericListForm dlg = new GenericListForm();
			dlg.ConfigureBasicMode();
			dlg.Text = caption;
       
			// Get the list data from the host
			NavDataSet navList = MiscDataManager.getInstance().getDataSet(egiEvent, parameters, true);
			NavTable navTable = navList.getTableByName("list", true);

            DataGridManager.CreateGridView(navTable, dlg.dgList);

			// Bind the data to the list and ETC.
			System.Windows.Forms.BindingSource bds = new System.Windows.Forms.BindingSource();
			bds.DataSource = navTable;
			
			dlg.dgList.DataSource = bds;
			DataGridManager.SelectFirstRow(dlg.dgList);

            CommonFunctions.ShowDefaultCursor();
            dlg.ShowEnvironmentAwareDialog(null);

            DataGridManager.DisposeGridView(dlg.dgList);
            dlg.Dispose();
            dlg = null;

		}

        /// <summary>
        /// Uses the localized "please choose" text as the caption.
        /// </summary>
        public static string GetSelection(int eventId, Hashtable parameters, string fieldName)
        {
            return GetSelection(eventId, parameters, fieldName, resn.generic_please_choose);
        }

		public static string GetSelection(int eventId, Hashtable parameters, string fieldName, string chooseCaption)
		{
            CommonFunctions.ShowWaitCursor();
            GenericListForm dlg = new GenericListForm();
            // An empty caption keeps the title loaded from resources.
            if (!string.IsNullOrEmpty(chooseCaption))
            {
                dlg.Text = chooseCaption;
            }

			// Get the list data from the host
			NavDataSet list = MiscDataManager.getInstance().getDataSet(eventId, parameters, true);
            // The table is picked in the order "list", "lines", "line"; for example, a response
            // holding "lines" and "line" but no "list" binds "lines". If none is present, "list"
            // is kept.
            string tableName = "list";
            if (list != null && list.Tables.Contains("list"))
            {
                tableName = "list";
            }
            else if (list != null && list.Tables.Contains("lines"))
            {
                tableName = "lines";
            }
            else if (list != null && list.Tables.Contains("line"))
            {
                tableName = "line";
            }
            DataGridManager.CreateGridView(list, tableName, dlg.dgList);
			
			
			// Bind the data to the list and ETC.
			System.Windows.Forms.BindingSource bds = new System.Windows.Forms.BindingSource();
            bds.DataSource = list.getTableByName(tableName);
			
			dlg.dgList.DataSource = bds;
			DataGridManager.SelectFirstRow(dlg.dgList);

            CommonFunctions.ShowDefaultCursor();
            // Owned by the last known active form, so no owner has to be passed in.
            DialogResult dr = dlg.ShowEnvironmentAwareDialog(EnvironmentAwareForm.LastKnownActiveForm);
			string result = string.Empty;
            // Read before disposal so it can be logged.
            DataRow selected = dlg.GetSelectedRow();
			// Any result other than Cancel or No reads the field; with no selected row, the value
			// is an empty string.
			if (dr != DialogResult.Cancel && dr != DialogResult.No)
				result = dlg.GetValueByField(fieldName);

            Loggy.Log.DebugFormat("dialog [{0}] selection [{1}] field [{2}] row [{3}] table [{4}]", dr, result, fieldName, (selected == null) ? "none" : selected.ItemArray.ToString(), tableName);

            DataGridManager.DisposeGridView(dlg.dgList);
            dlg.Dispose();
            dlg = null;
			
			return result;
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			doCancel();
		}

		private void dgList_DoubleClick(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

        private void dgList_CurrentCellChanged(object sender, EventArgs e)
        {
            // cancel previous selection - iPaq only hihglight the cell, but we wish to grey the whole line
			dgList.Select(dgList.CurrentRowIndex);
		}

        public static string ShowGenericLookup(WMDMMenuItem mi, Hashtable parameters)
        {
            // Defaults the returned field to "barcode".
            return ShowGenericLookup(mi, parameters, "barcode");
        }
        public static string ShowGenericLookup(WMDMMenuItem mi, Hashtable parameters, string field)
        {
            string result = string.Empty;
            try
            {
                // These four keys are written into the caller's own hashtable, so they remain
                // after the call. Any failure is shown as an error message and an empty string is
                // returned.
                parameters["table_id"] = mi.LookupTable;
                parameters["table_filter"] = mi.LookupFilter;
                parameters["table_fields"] = mi.Custom1;
                parameters["lookupformat"] = mi.Custom2;
                result = GenericListForm.GetSelection(mi.EventGenId, parameters, field);
            }
            catch (Exception exmain)
            {
                HelperFunctions.ShowError(exmain.Message);
            }
            return result;
        }
		#endregion // event handlers

        /// <summary>
        /// Wired to both the grid and the form. The key event manager sees the key first, and only
        /// keys it leaves unhandled turn Enter into OK and Escape into Cancel.
        /// </summary>
        private void GenericListForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            this.KeyEventManager.KeyDownEvent(sender, e);
            if (!e.Handled)
            {
                switch (e.KeyCode)
                {
                    case System.Windows.Forms.Keys.Enter:
                        doOK();
                        break;
                    case System.Windows.Forms.Keys.Escape:
                        doCancel();
                        break;
                }
            }
        }

        private void OnBarcodeEntered(object sender, string sBarCode)
        {
            // Each known barcode type is reduced to its identifying value; other types fall back
            // to the raw scanned text. An unparsed barcode leaves an empty string, which never
            // matches a row.
            Barcode.Barcode bc = BarcodeFactory.getBarcode(sBarCode, false);
            string scanned_no = string.Empty;
            if (null != bc)
            {
                if (bc is LPBarcode)
                {
                    scanned_no = (bc as LPBarcode).LicenseNumber;
                }
                else if (bc is LPTemplateBarcode)
                {
                    scanned_no = (bc as LPTemplateBarcode).TemplateName;
                }
                else if (bc is DocumentBarcode)
                {
                    scanned_no = (bc as DocumentBarcode).DocumentNumber;
                }
                else if (bc is LocationBarcode)
                {
                    scanned_no = (bc as LocationBarcode).LocationCode;
                }
                else if (bc is BinBarcode)
                {
                    scanned_no = (bc as BinBarcode).BinNumber;
                }
                else
                {
                    scanned_no = bc.OriginalBarcode;
                }
            }
            handleScannedNo(scanned_no);
        }

        /// <summary>
        /// Compares the scan case-insensitively with each row's document and barcode values; for
        /// example, "ab12" matches a row whose document is "AB12". The first match is selected and
        /// accepted, and with no match the dialog stays open.
        /// </summary>
        private void handleScannedNo(string scannedNo)
        {
            bool selectedFound = false;
            NavTable ds = DataGridManager.GetNavTable(this.dgList);
            if (null != ds && ds.Rows.Count > 0)
            {
                foreach (DataRow row in ds.Rows)
                {
                    string docNo = NavTable.GetDocument(row);
                    string refNo = NavTable.GetBarcode(row);
                    if (!string.IsNullOrEmpty(scannedNo)  && (scannedNo.Equals(docNo,StringComparison.OrdinalIgnoreCase) || scannedNo.Equals(refNo,StringComparison.OrdinalIgnoreCase)))
                    {
                        // The index comes from the BindingSource, because the grid selects rows by
                        // their position in the bound list.
                        int index = DataGridManager.GetIndexByDataRow(this.dgList.DataSource as BindingSource, row);
                        DataGridManager.SelectRow(this.dgList, index);
                        selectedFound = true;
                        break;
                    }
                }
            }
            if (selectedFound)
            {
                doOK();
            }
        }

        public override void OnFirstLoad()
        {
            this.AddKeyPressEventRecursive(this);
        }

    }
}
