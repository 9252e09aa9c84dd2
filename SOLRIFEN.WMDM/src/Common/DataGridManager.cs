/*
 * Builds DataGrid table styles from the column metadata of a NavTable, binds line tables through a
 * BindingSource, and adds zoom and item, bin and lot inquiry items to the context menu of a grid
 * or list view. One static map, menuItemToControl, is shared by every grid and list view: each
 * added menu item is recorded against its control so the click handlers can find which control to
 * read. Row helpers find, count and select rows either through the BindingSource view or by
 * position in the underlying NavTable. DisposeGridView undoes the setup, removing the grid's
 * entries from the shared map before disposing the grid.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using SOLRIFEN.WMDM.Resources;
using static SOLRIFEN.WMDM.Common.Loggy;
using SOLRIFEN.WMDM.Common.Controls;
using System.Reflection;
using SOLRIFEN.WMDM.Common.MenuManagement;
using System.ComponentModel;

namespace SOLRIFEN.WMDM.Common
{
    public static class DataGridManager
    {
        /// <summary>
        /// Shared by all grids and list views for the life of the process; each key is a menu item
        /// added by AddSpecialContextMenuItems and each value is the control it acts on. Only
        /// DisposeGridView removes entries, and only those that belong to the grid it is given. A
        /// click on an item missing from the map throws in the indexer and the handler's catch logs
        /// it.
        /// </summary>
        private static Dictionary<MenuItem, Control> menuItemToControl=new Dictionary<MenuItem, Control>();

        public const string NAV_ITEMNO = "Item No.";
        public const string NAV_FROM_BIN = "Transfer-from Bin Code";
        public const string NAV_VARIANT = "variant_code";

        /// <summary>
        /// The data set is stored on the form before the view is created, because
        /// CreateStandardLineGridView reads the line table back from DataSetFromNav and would do
        /// nothing otherwise. Binding through a new BindingSource means later lookups such as
        /// GetSelectedRow and GetDataGridRowCount take their BindingSource path.
        /// </summary>
        public static void CreateAndBindStandardLineGridView(NavDataSet ds, WMDMStandardFormBase commonFormBase)
        {
            commonFormBase.DataSetFromNav = ds;
            DataGridManager.CreateStandardLineGridView(commonFormBase);
            System.Windows.Forms.BindingSource bs = new System.Windows.Forms.BindingSource();
            bs.DataSource = ds.LineTable;
            commonFormBase.DocumentDataGrid.DataSource = bs;
        }

        public static void CreateStandardLineGridView(WMDMStandardFormBase commonFormBase)
        {
            DataGridManager.CreateStandardLineGridView(commonFormBase, commonFormBase.DocumentDataGrid);
        }

        /// <summary>
        /// A null form or a form without a data set returns at once, so the grid keeps whatever
        /// table styles it already had.
        /// </summary>
        public static void CreateStandardLineGridView(WMDMStandardFormBase commonFormBase,DataGrid grid)
        {
            if (null != commonFormBase && null != commonFormBase.DataSetFromNav)
            {
                DataGridManager.CreateGridView(commonFormBase.DataSetFromNav.LineTable, grid);
            }
        }

        /// <summary>
        /// A null data set or an unknown table name returns without touching the grid, so its
        /// existing styles stay.
        /// </summary>
        public static void CreateGridView(NavDataSet navData, String tableName, DataGrid grid)
        {
            if (null == navData) return;
            NavTable tbl = navData.getTableByName(tableName);
            if (null == tbl) return;
            CreateGridView(tbl, grid);
        }

        public static void CreateGridView(NavTable table, DataGrid grid)
        {
            // Styles are cleared before the null check, so a null table leaves the grid with no
            // table style at all.
            grid.TableStyles.Clear();
            if (null == table) return;
            DisableEditingOnNonCompactFramework(grid);
            // On the device an empty grid is inert. Mono's grid edits a row it lacks when its list takes new rows, leaves
            // the edit box of rows that went shown or focused, and moves by key to rows it lacks: so the list takes no new
            // rows, a grid left without rows hides its edit boxes and takes the focus from them, and keys on a grid
            // without rows are left to the form.
            table.DefaultView.AllowNew = false;
            // Each of the three handlers is removed before it is added, so calling CreateGridView
            // again on the same grid keeps one subscription of each, not two.
            grid.PreviewKeyDown -= new PreviewKeyDownEventHandler(EmptyGrid_PreviewKeyDown);
            grid.PreviewKeyDown += new PreviewKeyDownEventHandler(EmptyGrid_PreviewKeyDown);
            grid.ControlAdded -= new ControlEventHandler(EditBox_Added);
            grid.ControlAdded += new ControlEventHandler(EditBox_Added);
            grid.DataSourceChanged -= new EventHandler(EmptyGrid_TakeFocus);
            grid.DataSourceChanged += new EventHandler(EmptyGrid_TakeFocus);

            DataGridTableStyle tableStyle = new DataGridTableStyle();
            // Widths are collected first so the total of the visible widths is known before any
            // column is scaled.
            Dictionary<DataGridTextBoxColumn, int> gridStyleList = new Dictionary<DataGridTextBoxColumn, int>();
            int totalWidthOfWidthVisibleColumns = 0;

            foreach (System.Data.DataColumn col in table.Columns)
            {
                DataGridTextBoxColumn textCol = new DataGridTextBoxColumn();
                textCol.MappingName = col.ColumnName;
                textCol.HeaderText = col.Caption;
                bool visible = true;
                // A column with no width property, or one whose value is not a boxed int, keeps
                // the default of 80; the failed cast is swallowed.
                int columnWidth = 80;
                try
                {
                    if (col.ExtendedProperties.ContainsKey("width"))
                    {
                        columnWidth = (int)col.ExtendedProperties["width"];
                    }
                }
                catch
                {
                }

                try
                {
                    if (col.ExtendedProperties.ContainsKey("visible"))
                    {
                        visible = Convert.ToBoolean(col.ExtendedProperties["visible"]);
                        if (!visible)
                        {
                            // A hidden column gets width 0 on the desktop and -1 on Windows CE;
                            // both fail the positive test below, so hidden columns are left out of
                            // the total and get no column style.
                            if (Environment.OSVersion.Platform != PlatformID.WinCE)
                            {
                                columnWidth = 0;
                            }
                            else
                            {
                                columnWidth = -1;  // CF Exception 
                            }
                        }
                    }
                }
                catch 
                {
                }
                // Example: columns of width 80 and 120 plus one hidden column give a total of 200,
                // and each visible width is later scaled against 200.
                if(columnWidth>0)
                    totalWidthOfWidthVisibleColumns += columnWidth;
                gridStyleList[textCol] = columnWidth;
            }
            foreach (DataGridTextBoxColumn textCol in gridStyleList.Keys)
            {
                int columnWidth = gridStyleList[textCol];
                if (columnWidth > 0 )
                {
                    // The raw width and the visible total go to ScreenScalingHelpers; only columns
                    // with a positive width are added, so a hidden column is absent from the grid
                    // rather than shown at zero width.
                    textCol.Width = ScreenScalingHelpers.GetAdjustedColumnWidth(columnWidth, totalWidthOfWidthVisibleColumns);
                    tableStyle.GridColumnStyles.Add(textCol);
                }
            }
            // The grid applies this style only to a bound list whose table name matches
            // MappingName.
            tableStyle.MappingName = table.TableName;
            grid.TableStyles.Add(tableStyle);
            // A failure while building the menu is logged so it never stops the grid from getting
            // its style.
            try
            {
                AddSpecialContextMenuItems(grid);
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// A count of 0 or less also covers the -1 that GetDataGridRowCount gives for a null grid
        /// or a source it does not recognise.
        /// </summary>
        static void EmptyGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (GetDataGridRowCount(sender as DataGrid) <= 0)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// The handler goes onto every control added to the grid; EmptyGrid_TakeFocus itself finds
        /// the grid and hides only DataGridTextBox children.
        /// </summary>
        static void EditBox_Added(object sender, ControlEventArgs e)
        {
            e.Control.VisibleChanged += new EventHandler(EmptyGrid_TakeFocus);
        }

        /// <summary>
        /// Serves two events: DataSourceChanged, where the sender is the grid, and a child's
        /// VisibleChanged, where the sender is the child and the grid is its parent. A grid that
        /// has rows is left as it is.
        /// </summary>
        static void EmptyGrid_TakeFocus(object sender, EventArgs e)
        {
            DataGrid grid = (sender as DataGrid) ?? ((sender as Control).Parent as DataGrid);
            if (null == grid || GetDataGridRowCount(grid) > 0) return;
            foreach (Control editBox in grid.Controls)
            {
                if (editBox is DataGridTextBox) editBox.Hide();
            }
            // Focus is moved back to the grid only when the active control is one of this grid's
            // own edit boxes, so focus on other controls of the form is left alone.
            ContainerControl container = grid.GetContainerControl() as ContainerControl;
            if (null != container && container.ActiveControl is DataGridTextBox && container.ActiveControl.Parent == grid)
            {
                container.ActiveControl = grid;
            }
        }

        /// <summary>
        /// ReadOnly is set through reflection, so a grid type without that property is left
        /// unchanged; on Windows CE nothing is set, and any error is logged rather than thrown.
        /// </summary>
        public static void DisableEditingOnNonCompactFramework(DataGrid grid)
        {
            try
            {
                if (null != grid)
                {
                    if (Environment.OSVersion.Platform != PlatformID.WinCE)
                    {
                        // block editing on DataGrid
                        PropertyInfo readOnlyProp = grid.GetType().GetProperty("ReadOnly");
                        if (null != readOnlyProp)
                        {
                            readOnlyProp.SetValue(grid, true, null);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Loggy.Log.Error(e);
            }
        }

        /// <summary>
        /// The texts of the existing items are checked first, so calling this again on the same
        /// control adds no duplicate items. The Popup handler is attached only when this method
        /// creates the menu itself; a menu that was already there keeps only the handlers it had.
        /// </summary>
        public static void AddSpecialContextMenuItems(Control gridOrListView)
        {
            bool containsZoom = false;
            bool containsColumnChooser = false;
            bool containsItemInq = false;
            bool containsBinInq = false;
            bool containsLotInq = false;
            if (null == gridOrListView.ContextMenu)
            {
                gridOrListView.ContextMenu = new ContextMenu();
                gridOrListView.ContextMenu.Popup += new EventHandler(ContextMenu_Popup);
            }

            WMDMStandardFormBase standardForm = WMDMStandardFormBase.GetStandardFormFromControl(gridOrListView);
            EnvironmentAwareForm envAwareForm = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(gridOrListView);
            // The inquiry items need the control to sit on a standard form or an environment-aware
            // form; zoom does not.
            bool capableOfContext = null != standardForm || null != envAwareForm;

            foreach (MenuItem m in gridOrListView.ContextMenu.MenuItems)
            {
                if (resn.grid_zoom == m.Text)
                {
                    containsZoom = true;
                }
                else if (resn.grid_chooseColumns == m.Text)
                {
                    containsColumnChooser = true;
                }
                else if (resn.grid_binInquiry == m.Text)
                {
                    containsBinInq = true;
                }
                else if (resn.grid_itemInquiry == m.Text)
                {
                    containsItemInq = true;
                }
                else if (resn.grid_lot_serial_information == m.Text)
                {
                    containsLotInq = true;
                }
            }

            if (!containsZoom)
            {
                // Zoom is on unless the allow_zoom setting turns it off, since the default passed
                // is true.
                if (ConfigManager.Instance.GetValueAsBool("allow_zoom", true))
                {
                    WMDMMenuItem zoomMenuItem = new WMDMMenuItem() { Text = resn.grid_zoom, Enabled = true };
                    gridOrListView.ContextMenu.MenuItems.Add(zoomMenuItem);
                    zoomMenuItem.Click += new EventHandler(zoomInspect_Click);
                    // Recording the item in the shared map is what lets zoomInspect_Click find
                    // this control later.
                    menuItemToControl[zoomMenuItem] = gridOrListView;
                }
            }

            // Added enabled; ContextMenu_Popup switches it on or off each time the menu opens.
            if (!containsItemInq && capableOfContext)
            {
                WMDMMenuItem itemInqMenu = new WMDMMenuItem() { Text = resn.grid_itemInquiry, Enabled = true };
                gridOrListView.ContextMenu.MenuItems.Add(itemInqMenu);
                itemInqMenu.Click += new EventHandler(itemInquiry_Click);
                menuItemToControl[itemInqMenu] = gridOrListView;
            }

            if (!containsBinInq && capableOfContext)
            {
                WMDMMenuItem binInqMenu = new WMDMMenuItem() {Text = resn.grid_binInquiry, Enabled = true };
                gridOrListView.ContextMenu.MenuItems.Add(binInqMenu);
                binInqMenu.Click += new EventHandler(binInquiry_Click);
                menuItemToControl[binInqMenu] = gridOrListView;
            }

            if (!containsLotInq && capableOfContext)
            {
                WMDMMenuItem lotInfoMenu = new WMDMMenuItem() { Text = resn.grid_lot_serial_information, Enabled = true };
                gridOrListView.ContextMenu.MenuItems.Add(lotInfoMenu);
                lotInfoMenu.Click += new EventHandler(lotInformation_Click);
                menuItemToControl[lotInfoMenu] = gridOrListView;
            }

            if (!containsColumnChooser &&  capableOfContext)
            {
                MenuItem chooseColumnsMenu = new MenuItem() { Text = resn.grid_chooseColumns, Enabled = true };
                chooseColumnsMenu.Click += new EventHandler(chooseColumns_Click);
                menuItemToControl[chooseColumnsMenu] = gridOrListView;
            }
        }

        // sample this when the context pops up and reconfigure menu
        static void ContextMenu_Popup(object sender, EventArgs e)
        {
            // Runs each time the menu opens and sets the inquiry items from the source control:
            // for a grid, from the columns found by the NavTable helpers; for a list view, from
            // its form's GetHasStandardDetails. Any other source leaves every flag false, so the
            // three inquiry items are disabled while zoom is not touched.
            try
            {
                ContextMenu menu = null;
                DataGrid grid = null;
                ListView list = null;
                if (sender is ContextMenu)
                {
                    menu = sender as ContextMenu;
                    if (null != menu && null != menu.SourceControl)
                    {
                        if (menu.SourceControl is System.Windows.Forms.DataGrid)
                        {
                            grid = menu.SourceControl as System.Windows.Forms.DataGrid;
                        }
                        else if (menu.SourceControl is System.Windows.Forms.ListView)
                        {
                            list = menu.SourceControl as System.Windows.Forms.ListView;
                        }
                    }
                }

                bool hasItem = false;
                bool hasBin = false;
                bool hasLot = false;
                bool hasSerial = false;
                if (null != grid && null != menu)
                {
                    hasItem = NavTable.ContainsItemColumn(grid);
                    hasBin = NavTable.ContainsBinColumn(grid);
                    hasLot = NavTable.ContainsLotColumn(grid);
                    hasSerial = NavTable.ContainsSerialColumn(grid);

                    // A transfer bin column counts as a bin column when the grid has no plain bin
                    // column.
                    if (!hasBin) hasBin = NavTable.ContainsAnyTransferBinColumn(grid);
                }
                if (null != list && null != menu)
                {
                    EnvironmentAwareForm envAwareForm = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(list);
                    if (null != envAwareForm)
                    {
                        // For a list view hasSerial stays false, so the lot item depends only on
                        // hasLot.
                        envAwareForm.GetHasStandardDetails(out hasItem, out hasBin, out hasLot);
                    }
                }
                if (null != menu)
                {
                    foreach (MenuItem m in menu.MenuItems)
                    {
                        // Items are matched by text ignoring case, against the same resource
                        // strings used when they were added.
                        if (m.Text.Equals(resn.grid_itemInquiry, StringComparison.CurrentCultureIgnoreCase))
                        {
                            m.Enabled = hasItem;
                        }
                        else if (m.Text.Equals(resn.grid_binInquiry, StringComparison.CurrentCultureIgnoreCase))
                        {
                            m.Enabled = hasBin;
                        }
                        else if(m.Text.Equals(resn.grid_lot_serial_information, StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Serial can be entered from "Lot or Serial Information"
                            m.Enabled =  hasLot || hasSerial;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        static void chooseColumns_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    // The indexer throws for an item that is not in the map, for example after
                    // DisposeGridView removed it; the catch below logs it.
                    object control = menuItemToControl[sender as MenuItem];
                    if (sender is MenuItem && control is DataGrid)
                    {
                        DataGrid grid = control as DataGrid;
                        if (null != grid)
                        {
                            DataRow row = GetSelectedRow(grid);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// For a grid, the selected row, which may be null, is handed to the zoom form; for a list
        /// view, the selected item's Tag is first turned into a one-row table. In both cases the
        /// form is shown as a dialog over the last known active form and disposed right after.
        /// </summary>
        static void zoomInspect_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    object control = menuItemToControl[sender as MenuItem];
                    if (sender is MenuItem && control is DataGrid)
                    {
                        DataGrid grid = control as DataGrid;
                        if (null != grid)
                        {
                            DataRow row = GetSelectedRow(grid);
                            Log.DebugFormat("grid row is {0}", row);
                            ZoomInspectForm form = new ZoomInspectForm();
                            form.SetDataRow(row);
                            form.ShowEnvironmentAwareDialog(EnvironmentAwareForm.LastKnownActiveForm);
                            form.Dispose();
                            form = null;
                        }
                    }
                    if (sender is MenuItem && control is ListView)
                    {
                        ListView listView = control as ListView;
                        if (null != listView)
                        {
                            System.Windows.Forms.ListViewItem item = ListViewHelpers.GetSelectedItem(listView);
                            // A list view with nothing selected opens no form.
                            if (null != item)
                            {
                                ZoomInspectForm form = new ZoomInspectForm();
                                System.Data.DataRow dummyRow = CreateDummyRowFromObject(item.Tag);
                                form.SetDataRow(dummyRow);
                                form.ShowEnvironmentAwareDialog(EnvironmentAwareForm.LastKnownActiveForm);
                                form.Dispose();
                                form = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Builds a new NavTable with one column per public instance property, named after the
        /// property and of the default string type, plus a single row holding the property values.
        /// A getter that throws stores "???" in its cell and the error is logged. A null object
        /// gives null.
        /// </summary>
        public static System.Data.DataRow CreateDummyRowFromObject(object anyObject)
        {
            if (null != anyObject)
            {
                NavTable tbl = new NavTable();
                Type type = anyObject.GetType();
                System.Data.DataRow row = tbl.NewRow();
                // The row is added before the columns; each new column starts empty in it and is
                // filled just after.
                tbl.Rows.Add(row);
                PropertyInfo[] properties = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                foreach (PropertyInfo p in properties)
                {
                    if (!(p.GetType() is ICollection))
                    {
                        DataColumn col = tbl.Columns.Add(p.Name);
                        try
                        {
                            row[col] = p.GetValue(anyObject, null);
                        }
                        catch (Exception e)
                        {
                            row[col] = "???";
                            Loggy.Log.Error(e);
                        }
                    }
                }
                // The only row in the table, the one added at the start.
                return tbl.Rows[0];
            }
            return null;
        }

        /// <summary>
        /// For a grid, the selected row, which may be null, goes to the form's HandleItemInquiry.
        /// For a list view, the selected item's Tag is passed when it is a DataRow and null is
        /// passed otherwise. A list view with no selected item makes item.Tag throw, and the catch
        /// logs it.
        /// </summary>
        static void itemInquiry_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    object control = menuItemToControl[sender as MenuItem];
                    if (sender is MenuItem && control is DataGrid)
                    {
                        DataGrid grid = control as DataGrid;
                        if (null != grid)
                        {
                            DataRow row = GetSelectedRow(grid);
                            EnvironmentAwareForm form = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(grid);
                            if (null != form)
                            {
                                form.HandleItemInquiry(row);
                            }
                        }
                    }
                    if (sender is MenuItem && control is System.Windows.Forms.ListView)
                    {
                        System.Windows.Forms.ListView list = control as System.Windows.Forms.ListView;
                        if (null != list)
                        {
                            System.Windows.Forms.ListViewItem item = ListViewHelpers.GetSelectedItem(list);
                            EnvironmentAwareForm form = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(list);
                            if (null != form)
                            {
                                DataRow row = null != item.Tag && item.Tag is DataRow ? item.Tag as DataRow : null;
                                form.HandleItemInquiry(null == row ? null : row);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Same routing as itemInquiry_Click, ending in the form's HandleBinInquiry.
        /// </summary>
        static void binInquiry_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    object control = menuItemToControl[sender as MenuItem];
                    if (sender is MenuItem && control is DataGrid)
                    {
                        DataGrid grid = control as DataGrid;
                        if (null != grid)
                        {
                            DataRow row = GetSelectedRow(grid);
                            EnvironmentAwareForm form = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(grid);
                            if (null != form)
                            {
                                form.HandleBinInquiry(row);
                            }
                        }
                    }
                    if (sender is MenuItem && control is System.Windows.Forms.ListView)
                    {
                        System.Windows.Forms.ListView list = control as System.Windows.Forms.ListView;
                        if (null != list)
                        {
                            System.Windows.Forms.ListViewItem item = ListViewHelpers.GetSelectedItem(list);
                            EnvironmentAwareForm form = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(list);
                            if (null != form)
                            {
                                DataRow row = null != item.Tag && item.Tag is DataRow ? item.Tag as DataRow : null;
                                form.HandleBinInquiry(null == row ? null : row);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Same routing as itemInquiry_Click, ending in the form's HandleLotSerialInformation.
        /// </summary>
        static void lotInformation_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is MenuItem)
                {
                    object control = menuItemToControl[sender as MenuItem];
                    if (sender is MenuItem && control is DataGrid)
                    {
                        DataGrid grid = control as DataGrid;
                        if (null != grid)
                        {
                            DataRow row = GetSelectedRow(grid);
                            EnvironmentAwareForm form = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(grid);
                            if (null != form)
                            {
                                form.HandleLotSerialInformation(row);
                            }
                        }
                    }
                    if (sender is MenuItem && control is System.Windows.Forms.ListView)
                    {
                        System.Windows.Forms.ListView list = control as System.Windows.Forms.ListView;
                        if (null != list)
                        {
                            System.Windows.Forms.ListViewItem item = ListViewHelpers.GetSelectedItem(list);
                            EnvironmentAwareForm form = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(list);
                            if (null != form)
                            {
                                DataRow row = null != item.Tag && item.Tag is DataRow ? item.Tag as DataRow : null;
                                form.HandleLotSerialInformation(null == row ? null : row);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Accepts a grid bound straight to a NavTable or to a BindingSource over one. A
        /// BindingSource over anything else, including a null source, throws ArgumentException,
        /// while any other DataSource type, or none, gives null.
        /// </summary>
        public static NavTable GetNavTable(DataGrid grid)
        {
            NavTable table = null;
            if (grid.DataSource is NavTable) table = grid.DataSource as NavTable;
            if (null == table && grid.DataSource is System.Windows.Forms.BindingSource)
            {
                System.Windows.Forms.BindingSource bindSource = grid.DataSource as System.Windows.Forms.BindingSource;
                if (null != bindSource)
                {
                    if (bindSource.DataSource is NavTable)
                    {
                        table = bindSource.DataSource as NavTable;
                    }
                    else
                    {
                        if (null == bindSource.DataSource)
                        {
                            throw new ArgumentException("Datasource is null, not a NavTable or BindingSource");
                        }
                        else
                        {
                            throw new ArgumentException(String.Format("Datasource is {0}, not a NavTable or BindingSource", bindSource.DataSource.GetType()));
                        }
                    }
                }
            }
            
            return table;
        }

        /// <summary>
        /// BindingSource.Current is tried first because it follows the view's sorting and
        /// filtering. Only when it yields no DataRowView is CurrentRowIndex used as a position in
        /// table.Rows. The result is null for a null grid, no current row or an index outside the
        /// table.
        /// </summary>
        public static DataRow GetSelectedRow(DataGrid grid)
        {
            DataRow row = null;
            if (null != grid)
            {
                if (grid.DataSource is System.Windows.Forms.BindingSource)
                {
                    System.Windows.Forms.BindingSource bindingSource = grid.DataSource as System.Windows.Forms.BindingSource;
                    if (null != bindingSource.Current && bindingSource.Current is DataRowView)
                    {
                        row = (bindingSource.Current as DataRowView).Row;
                    }
                }
                if (null == row)
                {
                    NavTable table = GetNavTable(grid);
                    if (null != table && grid.CurrentRowIndex >= 0 && grid.CurrentRowIndex < table.Rows.Count)
                    {
                        if (null != grid.DataSource)
                        {
                            row = table.Rows[grid.CurrentRowIndex];
                        }
                    }
                }
            }
            return row;
        }

        public static void SelectFirstRow(DataGrid grid)
        {
            // An empty table does nothing, as index 0 fails the range check in SelectRow.
            SelectRow(grid, 0);
        }

        /// <summary>
        /// The index is checked against the NavTable's full row count. A null table from
        /// GetNavTable makes table.Rows throw, and the outer catch logs it.
        /// </summary>
        public static void SelectRow(DataGrid grid, int gridIndex)
        {
            if (null == grid) return;
            if (null == grid.DataSource) return;  /// nothing can possibly be done if datasource is null
            try
            {
                NavTable table = GetNavTable(grid);
                if (gridIndex >= 0 && gridIndex < table.Rows.Count)
                {
                    // enter tries to go into the first data cell.  There are various ways to steer it to the 
                    // proper row :

                    // 1.  Unselect the cells, before going to the proper location
                    try
                    {
                        // Unselecting can throw, for example when there is no valid current row;
                        // that is ignored so selection goes on.
                        grid.UnSelect(grid.CurrentRowIndex);
                    }
                    catch { }

                    // 2.  Select a nice index and set the current row index to that proper location

                    try
                    {
                        // I do not know exactly where this is needed.  I believe that 
                        // something may override the current row index when t-codes are handled.
                        // but anyway, if the row is too far down, it will end up on the second row of the grid instead.
                        setAboveExpectedRowIndex(grid, gridIndex, table);
                    }
                    catch (Exception e)
                    {
                        Loggy.Log.Error(e);
                    }
                    // Set after the move further down, so the grid has already scrolled rows below
                    // the target into view and coming back up to gridIndex leaves them on screen.
                    grid.CurrentRowIndex = gridIndex;

                    // 3.  Select the correct row
                    grid.Select(gridIndex);

                    // 4.  Finally, force the focus to the grid
                    EnvironmentAwareForm.SetControlMethodThreadSafe(grid, "Focus");
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Moves the current row about half a screen below the target and unselects it. Example:
        /// gridIndex 10 with 8 visible rows gives 10 + 4 - 1 = 13; with 12 rows in the table it is
        /// clamped to 11. A result of 0 or less, for example gridIndex 0 with 2 visible rows giving
        /// 0, does nothing.
        /// </summary>
        private static void setAboveExpectedRowIndex(DataGrid grid, int gridIndex, NavTable tbl)
        {
            int rowIndexAboveExpected = gridIndex + (grid.VisibleRowCount / 2) - 1;
            if (rowIndexAboveExpected >= tbl.Rows.Count)
            {
                rowIndexAboveExpected = tbl.Rows.Count - 1;
            }
            if (rowIndexAboveExpected < tbl.Rows.Count && rowIndexAboveExpected > 0)
            {
                grid.CurrentRowIndex = rowIndexAboveExpected;
                grid.UnSelect(grid.CurrentRowIndex);
            }
        }

        /// <summary>
        /// With a BindingSource, the row counts as in the view when a row with the same line number
        /// is found there, and Find gives -1 when none is. Otherwise the row is looked up by
        /// reference in the table's rows.
        /// </summary>
        public static bool GetIsRowInFilteredView(DataGrid grid, DataRow row)
        {
            NavTable table = GetNavTable(grid);
            int index = 0;
            if(grid.DataSource is System.Windows.Forms.BindingSource)
            {
                int lineNoOnRow = NavTable.GetLineNo(row);
                index = GetIndexByLineNumber(grid.DataSource as System.Windows.Forms.BindingSource, lineNoOnRow);
            }
            else
            {
                index = table.Rows.IndexOf(row);
            }
            return index >= 0;
        }

        /// <summary>
        /// Turns the row into a position and reuses SelectRow by index. With a BindingSource the
        /// position comes from a line-number lookup in the view; when GetLineNo gives a negative
        /// number the position in table.Rows is used instead. A row that is not found selects
        /// nothing, and errors are logged.
        /// </summary>
        public static void SelectRow(DataGrid grid,DataRow row)
        {
            try
            {
                NavTable table = GetNavTable(grid);
                int index = 0;
                if(grid.DataSource is System.Windows.Forms.BindingSource)
                {
                    int lineNoOnRow = NavTable.GetLineNo(row);
                    if (lineNoOnRow < 0)
                    {
                        index = table.Rows.IndexOf(row);
                    }
                    else
                    {
                        index = GetIndexByLineNumber(grid.DataSource as System.Windows.Forms.BindingSource, lineNoOnRow);
                    }
                }
                else
                {
                    index = table.Rows.IndexOf(row);
                }
                if (index >= 0)
                {
                    SelectRow(grid, index);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
        }

        /// <summary>
        /// Searches depth first. The first DataGrid among one control's children ends the search at
        /// that level: if it is hidden, that level gives null and its later children are not
        /// examined, though the caller goes on with its own next child.
        /// </summary>
        public static DataGrid FindVisibleGrid(Control control)
        {
            DataGrid gridFound=null;
            if (null != control)
            {
                foreach (Control c in control.Controls)
                {
                    if (c is DataGrid)
                    {
                        gridFound = c as DataGrid;
                        if (!gridFound.Visible)
                        {
                            gridFound = null;
                        }
                        break;
                    }
                    else
                    {
                        gridFound = FindVisibleGrid(c);
                        if (null != gridFound) break;
                    }
                }
            }
            return gridFound;
        }

        /// <summary>
        /// The line number is read from the row and then looked up by value in the view.
        /// </summary>
        public static int GetIndexByLineNumber(System.Windows.Forms.BindingSource bindingSource, DataRow row)
        {
            int LineNo = NavTable.GetLineNo(row);
            return GetIndexByLineNumber(bindingSource, LineNo);
        }

        /// <summary>
        /// Uses the first property that matches a name in LineNoColumns, in that list's order and
        /// ignoring case. The result is the position in the BindingSource's list, or -1 when no row
        /// has that value.
        /// </summary>
        public static int GetIndexByLineNumber(System.Windows.Forms.BindingSource bindingSource, int lineNoOnRow)
        {
            PropertyDescriptor propDesc = FindNamedColumnProperty(bindingSource, NavTable.LineNoColumns.ToArray());
            return bindingSource.Find(propDesc, lineNoOnRow);
        }

        /// <summary>
        /// Names are tried in the order given, and the first name that matches any property wins,
        /// so earlier names take precedence. GetItemProperties(null) lists the properties of the
        /// bound items, which for a data view are its columns. null is returned when nothing
        /// matches.
        /// </summary>
        public static PropertyDescriptor FindNamedColumnProperty(System.Windows.Forms.BindingSource bindingSource,params string[] expectedColumnNames)
        {
            PropertyDescriptorCollection props = bindingSource.GetItemProperties(null);
            PropertyDescriptor propDesc = null;
            foreach(string expectedColumnName in expectedColumnNames)
            {
                foreach (PropertyDescriptor d in props)
                {
                    if (d.Name.Equals(expectedColumnName, StringComparison.CurrentCultureIgnoreCase))
                    {
                        propDesc = d;
                        break;
                    }
                }
                if (null != propDesc) break;
            }
            return propDesc;
        }

        /// <summary>
        /// Gives -1 for a null grid or when neither a BindingSource nor a NavTable is found. A
        /// BindingSource counts the rows in its own list, so rows hidden by a filter are left out;
        /// a grid bound straight to a NavTable counts every row of the table.
        /// </summary>
        public static int GetDataGridRowCount(DataGrid grid)
        {
            int count = -1;
            if (null != grid)
            {
                if (grid.DataSource is System.Windows.Forms.BindingSource)
                {
                    System.Windows.Forms.BindingSource bindingSource = grid.DataSource as System.Windows.Forms.BindingSource;
                    count = bindingSource.Count;
                }
                if (count == -1)
                {
                    NavTable tbl = GetNavTable(grid);
                    if (null != tbl)
                    {
                        count = tbl.Rows.Count;
                    }
                }
            }
            return count;
        }


        /// <summary>
        /// A null or already disposed grid is ignored. Otherwise the grid's menu items, context
        /// menu, table styles and binding are released in turn before the grid itself is disposed.
        /// </summary>
        public static void DisposeGridView(System.Windows.Forms.DataGrid grid)
        {
            if (null != grid && !grid.IsDisposed)
            {
                if (null != menuItemToControl && menuItemToControl.Count > 0)
                {
                    // Keys are gathered first, because the dictionary cannot be changed while it
                    // is being enumerated.
                    List<MenuItem> itemsToRemove = new List<MenuItem>();

                    foreach (MenuItem item in menuItemToControl.Keys)
                    {
                        if (menuItemToControl[item] == grid)
                        {
                            itemsToRemove.Add(item);
                        }
                    }
                    foreach (MenuItem item in itemsToRemove)
                    {
                        menuItemToControl.Remove(item);
                        item.Dispose();
                    }
                }

                if (null != grid.ContextMenu)
                {
                    // The Popup handler is detached before the menu is disposed, and the menu is
                    // then cleared from the grid.
                    grid.ContextMenu.Popup -= new EventHandler(ContextMenu_Popup);
                    grid.ContextMenu.Dispose();
                    grid.ContextMenu = null;
                }
                if (null != grid.TableStyles && grid.TableStyles.Count > 0)
                {
                    foreach (DataGridTableStyle dstyle in grid.TableStyles)
                    {
                        // Each style loses its mapping and columns before being disposed, and the
                        // collection is cleared afterwards.
                        dstyle.MappingName = null;
                        dstyle.GridColumnStyles.Clear();
                        dstyle.Dispose();
                    }
                    grid.TableStyles.Clear();
                }
                // Taken off its parent first, a focused grid gives up the focus while it still has
                // its data source: its Leave handling needs the binding, so a grid never bound gets an empty one.
                if (null != grid.Parent)
                {
                    if (null == grid.DataSource) grid.DataSource = new DataTable();
                    grid.Parent.Controls.Remove(grid);
                }
                // The binding is cleared only after the grid has left its parent, so the Leave
                // handling above still finds its source.
                grid.DataSource = null;
                grid.Dispose();
            }
        }

        /// <summary>
        /// Builds an EditableDataGrid for the form over the data set's table named "line"; the new
        /// object is not kept here. A null data set does nothing.
        /// </summary>
        public static void CreateEditableGridView(NavDataSet navData,
            string tableName, 
            WMDMStandardFormBase form,
            string directionOption,
            string saveEventGen)
        {
            if (null == navData) return;
            EditableDataGrid tbl = new EditableDataGrid(form,navData.Tables["line"] , directionOption, saveEventGen);
        }

        /// <summary>
        /// Finds the row by its first column: that column's value, converted to a string, is
        /// searched for in the BindingSource property with the same name. The position of the first
        /// match is returned, so duplicate values give the earliest one, and -1 means no match.
        /// </summary>
        public static int GetIndexByDataRow(System.Windows.Forms.BindingSource bindingSource, DataRow row)
        {
            string columnName = row.Table.Columns[0].ColumnName;
            string value = Convert.ToString(row[0]);
            PropertyDescriptor propDesc = FindNamedColumnProperty(bindingSource, columnName);
            return bindingSource.Find(propDesc, value);
        }

    }
}
