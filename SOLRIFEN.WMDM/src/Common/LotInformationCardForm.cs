/*
 * Shows one record as a two-column Field/Value grid and lets the user edit chosen values through
 * editor controls laid over the grid's value cells. SetDataTable must run before the form loads:
 * it turns the source table into one row per visible column, maps each new row to its source
 * column and caches the loaded value of editable rows. OnFirstLoad binds that table, builds the
 * column styles, creates the checkboxes and moves to the first editable row. Arrow keys, Enter,
 * Tab or a tap move the current cell, and lotInforDataGrid_CurrentCellChanged then swaps the text
 * or combo editor, whose LostFocus writes its text back into the table. Save writes the checkbox
 * states into the rows, collects the editable rows and the key-column rows, and passes them to
 * LotInformationDataManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using SOLRIFEN.WMDM.Common;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;
using System.Drawing;
using System.Data.Common;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// OnFirstLoad binds whatever DataToInspect holds and does nothing when it is null, so
    /// SetDataTable has to be called before the form is shown.
    /// </summary>
    public class LotInformationCardForm : WMDMStandardFormBase
    {

        #region Member Variables
        /// <summary>
        /// The cell the user last moved to. It is compared with the grid's current cell to decide
        /// whether an open editor must be removed, and it supplies the row and column for a new
        /// editor.
        /// </summary>
        DataGridCell editCell;
        private MainMenu mainMenu1;
        private MenuItem miClose;
        private DataGrid lotInforDataGrid;
        private Panel pnlDataGrid;
        public MenuItem miSave;
        /// <summary>
        /// The flipped Field/Value table. Column 0 holds the field caption and column 1 the value.
        /// The grid binds it directly, so a row index here is the same as the grid's row index.
        /// </summary>
        private DataTable dataToInspect;
        private List<String> readOnlyColummns;
        /// <summary>
        /// Save the FlippedRow that are editable and it's assocaited Editor Control
        /// </summary>
        Dictionary<DataRow, DataColumn> controlOnTheRow = new Dictionary<DataRow, DataColumn>();
        /// <summary>
        /// Maps each live editor control to the cell it covers, with X as the row index and Y as
        /// the column index. StoreCurrentTextbox and updateCheckBoxValueToTheRow use that point to
        /// write values back.
        /// </summary>
        Dictionary<Control, Point> editorControlsMap = new Dictionary<Control, Point>();
        /// <summary>
        /// Holds the text of column 1 as it was when each row was built, but only for rows whose
        /// column has an editor type. Change flagging compares against it, and the checkbox states
        /// are read from it.
        /// </summary>
        private Dictionary<DataRow, String> originalDataOnTheRow = new Dictionary<DataRow, string>();

        /// <summary>
        /// Set whenever an editor is created. It is cleared after the text and combo editors are
        /// removed on leaving a cell.
        /// </summary>
        private bool inEditMode = false;
        /// <summary>
        /// Guards lotInforDataGrid_CurrentCellChanged against re-entry while it reassigns
        /// CurrentCell itself.
        /// </summary>
        private bool inUpdateMode = false;
        private System.ComponentModel.IContainer components = null;
        #endregion Member Variables


        #region Attributes

        /// <summary>
        /// Every row in this table is expected to have an entry in controlOnTheRow, as SetDataTable
        /// gives each row it adds; the save, the focus and the checkbox code index that map
        /// directly.
        /// </summary>
        public DataTable DataToInspect
        {
            set
            {
                dataToInspect = value;
            }
            get
            {
                return dataToInspect;
            }
        }

        /// <summary>
        /// Field names whose value cell gets no editor. lotInforDataGrid_CurrentCellChanged matches
        /// them against the row's Field text, ignoring case.
        /// </summary>
        public List<String> ReadOnlyColummns
        {
            set
            {
                readOnlyColummns = value;
            }
            get
            {
                return readOnlyColummns;
            }
        }

        #endregion Attributes

        public LotInformationCardForm()
        {
            // Lock Info Card to Lock Editing
            ReadOnlyColummns = new List<string>();

            // Uses the same four key-column lists that miSave_Click adds back to the saved table.
            // The list is filled before InitializeComponent wires the grid handlers that read it.
            ReadOnlyColummns.AddRange(NavTable.ItemColumns);

            ReadOnlyColummns.AddRange(NavTable.variantColumns);

            ReadOnlyColummns.AddRange(NavTable.lotColumns);

            ReadOnlyColummns.AddRange(NavTable.serialColumns);

            InitializeComponent();

        }

        /// <summary>
        /// Here we set the inspect table to data grid and add event listener
        /// </summary>
        public override void OnFirstLoad()
        {
            base.OnFirstLoad();
            // The row height is scaled to the screen because the overlay editors take their size
            // from the cell bounds.
            lotInforDataGrid.PreferredRowHeight = ScreenScalingHelpers.GetScreenAdjustedHeight(20);
            try
            {
                // With no table set, the form shows an empty grid with no editors and nothing gets
                // focus.
                if (null != DataToInspect)
                {
                    lotInforDataGrid.DataSource = DataToInspect;

                    if (DataToInspect != null)
                    {
                        // Existing styles are dropped so that only the style built here applies.
                        lotInforDataGrid.TableStyles.Clear();
                        DataGridTableStyle tableStyle = new DataGridTableStyle();
                        DataTable table = DataToInspect;
                        int columnIndex = 0;

                        foreach (DataColumn column in table.Columns)
                        {
                            FormatableDataGridColumnStyle tbCol = new FormatableDataGridColumnStyle(columnIndex);
                            tbCol.MappingName = column.ColumnName;

                            // Each column takes half the width. On Windows CE that is half the
                            // screen's working area less 2 pixels; elsewhere it is half the form
                            // width less 10, so a 480-pixel form gives 230-pixel columns.
                            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                            {
                                tbCol.Width = Screen.PrimaryScreen.WorkingArea.Width / 2 - 2;
                            }
                            else
                            {
                                tbCol.Width = this.Width / 2 - 10; ;
                            }

                            // We only allow editing the right column of the data grid
                            if (columnIndex >= 1)
                            {
                                // tbCol_CheckCellContains answers for each cell of these columns
                                // with a change state.
                                tbCol.CheckCellContains += new CheckCellEventHandler(tbCol_CheckCellContains);
                            }

                            tableStyle.GridColumnStyles.Add(tbCol);
                            columnIndex++;
                        }

                        // The style's MappingName has to equal the bound table's name for the grid
                        // to apply it.
                        tableStyle.MappingName = table.TableName;
                        lotInforDataGrid.TableStyles.Add(tableStyle);
                    }


                    // controlOnTheRow is filled only by SetDataTable, so this part is skipped when
                    // no visible field was added.
                    if (this.controlOnTheRow.Count > 0)
                    {  
                        // Create checkbox outside the grid due to the fact that the checkbox do not have OnLostFocus and OnLeave events                
                        createCheckBoxOnTheRow();

                        // Ignore the first Value, it should not be editable
                        int storedIndex = 0;
                        // GetNextEditableRow searches from row 1 and wraps back to row 0, so
                        // storedIndex stays 0 when no later row is editable. For example, if row 3
                        // is the first editable row after row 0, it returns 3 and the value cell
                        // of row 3 becomes current.
                        storedIndex = GetNextEditableRow(storedIndex);

                        if (storedIndex != 0)
                        {
                            lotInforDataGrid.CurrentRowIndex = storedIndex;

                            // DataGridCell is a value type, so the column change only takes effect
                            // once the copy is assigned back to CurrentCell.
                            editCell = lotInforDataGrid.CurrentCell;
                            editCell.ColumnNumber = 1;
                            lotInforDataGrid.CurrentCell = editCell;
                        }
                    }

                    // Gives focus to a text editor if one exists by this point.
                    focusOnTextBox();
                }
            }
            catch (Exception exc)
            {
                // A failure while binding is reported through the shared handler. The form stays
                // open with whatever was set up before the failure.
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }
        }

        /// <summary>
        /// Focuses the first TextBox the editor map yields, skipping disposed ones, and selects its
        /// text so a typed or scanned value replaces it. Combo boxes and checkboxes are passed
        /// over, and nothing happens when no TextBox editor exists.
        /// </summary>
        private void focusOnTextBox()
        {
            if (this.editorControlsMap != null && editorControlsMap.Keys.Count > 0)
            {
                foreach (Control control in editorControlsMap.Keys)
                {
                    if (control.IsDisposed)
                        continue;

                    if (control is TextBox)
                    {
                        (control as TextBox).Focus();
                        (control as TextBox).SelectAll();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Decides a cell's change state from the control type of the row's source column. A
        /// TextBox row in column 1, or a ComboBox row, is changeable. It is marked as changed when
        /// column 1 differs from the cached original: a value loaded as 5 and still 5 stays
        /// CanBeChanged, while 6 gives HasAvailableChange. A row missing from controlOnTheRow
        /// throws and goes to the exception handler.
        /// </summary>
        void tbCol_CheckCellContains(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                DataRow flippledRow = dataToInspect.Rows[e.Row];

                DataColumn column = this.controlOnTheRow[flippledRow];

                EditorControlType type = NavTable.GetControlType(column);
                if ((e.Column == 1 && type == EditorControlType.TextBox)
                    || type == EditorControlType.ComboBox
                    )
                {
                    e.ChangeType = ChangeType.CanBeChanged;
                    String value = Convert.ToString(flippledRow[1]);
                    if (this.originalDataOnTheRow.ContainsKey(flippledRow))
                    {
                        // string.Compare here is case-sensitive, so a change of case alone counts
                        // as a change.
                        if (0 != string.Compare(value, this.originalDataOnTheRow[flippledRow]))
                        {
                            e.ChangeType = ChangeType.HasAvailableChange;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception);
            }
        }

        /// <summary>
        /// Closes with Cancel and saves nothing. Edits already written into DataToInspect stay in
        /// that table.
        /// </summary>
        private void miClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Turns the given table into a Field/Value NavTable with one row per visible column of
        /// each source row. Columns without a visible extended property and the Scanned column are
        /// skipped. With several source rows, their fields are appended one after another into the
        /// same table.
        /// </summary>
        public void SetDataTable(DataTable dataTable)
        {
            if (null != dataTable)
            {
                NavTable reBuildtable = new NavTable();
                DataColumn fieldColumn = new DataColumn("Field", typeof(String));
                DataColumn valueColumn = new DataColumn("Value");
                // Old styles are cleared; OnFirstLoad builds new ones for the new table.
                lotInforDataGrid.TableStyles.Clear(); 
                reBuildtable.Columns.Add(fieldColumn);
                reBuildtable.Columns.Add(valueColumn);

                foreach (DataRow row in dataTable.Rows)
                {
                    foreach (DataColumn column in row.Table.Columns)
                    {
                        if (column.ExtendedProperties.ContainsKey("visible"))
                        {
                            Boolean visible = Convert.ToBoolean(column.ExtendedProperties["visible"]);
                            if (visible)
                            {
                                if (column.ColumnName != "Scanned")
                                {
                                    DataRow newRow = reBuildtable.NewRow();
                                    newRow[fieldColumn] = column.Caption;
                                    try
                                    {
                                        EditorControlType type = NavTable.GetControlType(column);
                                        // Combo box columns store an index into a comma-separated
                                        // option list, and the row shows the option text: with
                                        // options A,B,C and a stored 1, the row shows B.
                                        if (type == EditorControlType.ComboBox)
                                        {
                                            String optionString = NavTable.GetOptionString(column);
                                            String[] optionList = optionString.Split(',');
                                            newRow[valueColumn] = optionList[Convert.ToInt32(row[column])];
                                        }
                                        else
                                        {
                                            newRow[valueColumn] = row[column];
                                            // Columns with no editor are formatted by their
                                            // fieldtype property. "b" shows the yes or no resource
                                            // text, "o" maps the stored index through the option
                                            // list, and any other type keeps the raw value.
                                            if (type == EditorControlType.None)
                                            {
                                                if (column.ExtendedProperties.ContainsKey("fieldtype"))
                                                {
                                                    String fieldtype = Convert.ToString(column.ExtendedProperties["fieldtype"]);
                                                    switch (fieldtype)
                                                    {
                                                        case "b":
                                                            newRow[valueColumn] = CommonFunctions.ConvertToBool(Convert.ToString(row[column])) ? Resources.resn.string_yes : Resources.resn.string_no;
                                                            break;
                                                        case "o":
                                                            String optionString = NavTable.GetOptionString(column);
                                                            String[] optionList = optionString.Split(',');
                                                            newRow[valueColumn] = optionList[Convert.ToInt32(row[column])];
                                                            break;
                                                        default:
                                                            break;
                                                    }
                                                }
                                            }                                            
                                        }
                                        // Every added row is mapped to its source column,
                                        // including rows with no editor. The save, the read-only
                                        // check and editor creation all look rows up here.
                                        this.controlOnTheRow[newRow] = column;
                                        // The original is cached before a checkbox row is blanked,
                                        // so createCheckBoxOnTheRow can still read the true state
                                        // from the cache.
                                        this.cacheOriginalValueOnRow(newRow);
                                        if (type == EditorControlType.CheckBox)
                                        {
                                            // Set it blank in order not to display on the datagrid
                                            newRow[valueColumn] = string.Empty;
                                        }

                                        reBuildtable.Rows.Add(newRow);

                                    }
                                    catch (Exception exc)
                                    {
                                        // If a conversion fails, this field is left out of the
                                        // table, because Rows.Add is reached only when every step
                                        // above succeeds.
                                        newRow[valueColumn] = exc.Message;
                                    }
                                }
                            }
                        }
                    }
                }

                // Replacing DataToInspect does not rebind the grid; OnFirstLoad does the binding.
                DataToInspect = reBuildtable;
            }
        }

        /// <summary>
        /// Stores the text of column 1 for rows whose source column has an editor type. Rows
        /// without a mapping, or with type None, get no entry, so only editable rows can later be
        /// flagged as changed.
        /// </summary>
        private void cacheOriginalValueOnRow(DataRow flippedRow)
        {
            if (this.controlOnTheRow.ContainsKey(flippedRow))
            {
                DataColumn dataColumn = this.controlOnTheRow[flippedRow];
                EditorControlType controlType = NavTable.GetControlType(dataColumn);
                if (controlType != EditorControlType.None)
                {
                    this.originalDataOnTheRow[flippedRow] = Convert.ToString(flippedRow[1]);
                }
            }
        }

        /// <summary>
        /// Builds the table to save from two groups of rows. First come all rows whose source
        /// column has an editor type, copied as they stand with the caption as Field. Then comes
        /// one new row per key column, with the column name as Field and the current value. A row
        /// that is both editable and a key column appears in both groups. A failure is reported and
        /// the form stays open.
        /// </summary>
        private void miSave_Click(object sender, EventArgs e)
        {
            try
            {
                LotInformationDataManager dataManager = new LotInformationDataManager();
                // Removing the editors first writes each checkbox state into its row as 1 or 0.
                // This way the copies below carry the checkbox values rather than the blank the
                // grid shows.
                removeAllEditorControlOnTheRow();
                //  Create a table to store all flitter information
                DataTable flitterDataTable = this.DataToInspect.Clone();

                List<String> itemColumnsList = new List<string>();
                List<String> variantColumList = new List<string>();
                List<String> lotColumnList = new List<string>();
                List<String> serialColumnList = new List<string>();

                itemColumnsList.AddRange(NavTable.ItemColumns);
                variantColumList.AddRange(NavTable.variantColumns);
                lotColumnList.AddRange(NavTable.lotColumns);
                serialColumnList.AddRange(NavTable.serialColumns);

                foreach (DataRow row in dataToInspect.Rows)
                {
                    if (controlOnTheRow.ContainsKey(row))
                    {
                        DataColumn column = controlOnTheRow[row];
                        EditorControlType type = NavTable.GetControlType(column);

                        if (type != EditorControlType.None)
                        {
                            // ImportRow copies the row and its values into the cloned schema and
                            // leaves the shown table unchanged.
                            flitterDataTable.ImportRow(row);
                        }
                    }
                }

                // Add non-editable data 
                DataTable tempDataTable = this.DataToInspect.Clone();
                foreach (DataRow row in this.DataToInspect.Rows)
                {
                    // The dictionary indexer throws KeyNotFoundException for a row that
                    // SetDataTable did not map, which ends the save through the catch below.
                    DataColumn column = controlOnTheRow[row];

                    if (itemColumnsList.Contains(column.ColumnName)
                        || variantColumList.Contains(column.ColumnName)
                        || lotColumnList.Contains(column.ColumnName)
                        || serialColumnList.Contains(column.ColumnName)
                    )
                    {
                        DataRow newRow = tempDataTable.NewRow();
                        // The Field cell gets the source column name here, not the caption the
                        // grid shows.
                        newRow[0] = column.ColumnName;
                        newRow[1] = row[1];
                        tempDataTable.Rows.Add(newRow);
                    }
                }

                foreach (DataRow row in tempDataTable.Rows)
                {
                    flitterDataTable.ImportRow(row);
                }

                dataManager.SaveLotInformation(flitterDataTable);
                // DialogResult is set to OK only when SaveLotInformation returns without throwing.
                DialogResult = DialogResult.OK;
                this.Close();

            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }
        }


        /// <summary>
        /// Runs each time the current cell moves. If an editor is open and the new cell differs
        /// from editCell, the text and combo editors are removed. The cell is then reassigned with
        /// inUpdateMode set, so this handler ignores the nested change. Afterwards it records the
        /// new cell and builds an editor for it, unless the cell is in column 0 or its row's Field
        /// text is a read-only name.
        /// </summary>
        private void lotInforDataGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                Boolean isReadonly = false;

                if (!inUpdateMode)
                {
                    DataGridCell tempCell;

                    if (inEditMode && !lotInforDataGrid.CurrentCell.Equals(editCell))
                    {
                        removeEditorControlOnTheRow();
                        inUpdateMode = true;
                        tempCell = lotInforDataGrid.CurrentCell;

                        lotInforDataGrid.CurrentCell = tempCell;
                        inUpdateMode = false;
                        inEditMode = false;
                    }

                    editCell = lotInforDataGrid.CurrentCell;

                    if (editCell.ColumnNumber > 0 && editCell.RowNumber >= 0)
                    {
                        // Column 0 holds the caption that SetDataTable wrote, so a read-only name
                        // blocks editing only when it equals that caption, ignoring case.
                        String cellHeader = Convert.ToString(DataToInspect.Rows[editCell.RowNumber][0]);

                        foreach (String readonlyCol in readOnlyColummns)
                        {
                            if (0 == String.Compare(readonlyCol, cellHeader, true))
                            {
                                isReadonly = true;
                                break;
                            }
                        }
                    }


                    if (!isReadonly && editCell.ColumnNumber != 0)
                    {
                        createAndFocusNewTextEditor();
                    }
                }

                // Runs even in update mode, so after any cell change the focus moves to a text
                // editor if one exists.
                focusOnTextBox();
            }
            catch (Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception);
            }
        }

        /// <summary>
        /// Removes every editor, checkboxes included, after first copying the checkbox states into
        /// the table. Only miSave_Click calls it, just before the rows are copied.
        /// </summary>
        private void removeAllEditorControlOnTheRow()
        {
            updateCheckBoxValueToTheRow();

            foreach (Control control in editorControlsMap.Keys)
            {
                if (this.lotInforDataGrid.Controls.Contains(control))
                {
                    this.lotInforDataGrid.Controls.Remove(control);
                }

            }
            // Only on Windows CE are the editors the grid's only children; the desktop grid keeps its
            // scroll bars and column editors there too, and Mono's puts its scroll bar back at once.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                this.lotInforDataGrid.Controls.Clear();
            editorControlsMap.Clear();
        }

        /// <summary>
        /// Removes the text and combo editors when the user leaves a cell, but keeps the
        /// checkboxes, which are built once at load. The controls are collected in a list and taken
        /// out of the map afterwards, because removing keys from a Dictionary while enumerating it
        /// throws InvalidOperationException.
        /// </summary>
        private void removeEditorControlOnTheRow()
        {
            //  temp store we do not save CheckBox Status
            List<Control> tempControlList = new List<Control>();

            foreach (Control control in editorControlsMap.Keys)
            {
                if (this.lotInforDataGrid.Controls.Contains(control))
                {
                    if (!(control is CheckBox))
                    {
                        tempControlList.Add(control);
                        this.lotInforDataGrid.Controls.Remove(control);
                    }
                }

            }

            foreach (Control control in tempControlList)
            {
                editorControlsMap.Remove(control);
            }
        }

        /// <summary>
        /// Lays an editor over the current cell according to the type of the row's source column,
        /// and focuses it; a row without a mapping gets nothing. The name is built by string
        /// concatenation, so row 12 column 1 gives txt121. The control is placed one pixel in from
        /// the cell's left edge and is one pixel narrower and shorter than the cell.
        /// </summary>
        private void createAndFocusNewTextEditor()
        {
            DataRow selectedRow = DataGridManager.GetSelectedRow(lotInforDataGrid);

            if (controlOnTheRow.ContainsKey(selectedRow))
            {
                DataColumn column = controlOnTheRow[selectedRow];

                EditorControlType type = NavTable.GetControlType(column);

                String value = Convert.ToString(lotInforDataGrid[editCell.RowNumber, editCell.ColumnNumber]);

                String name = "txt" + editCell.RowNumber + editCell.ColumnNumber;

                Rectangle cellBounds = lotInforDataGrid.GetCellBounds(editCell.RowNumber, editCell.ColumnNumber);

                switch (type)
                {
                    case EditorControlType.TextBox:
                        TextBox txtInput = new TextBox();
                        // The map records the cell as row X and column Y. StoreCurrentTextbox
                        // writes the text back there when the box loses focus.
                        this.editorControlsMap[txtInput] = new Point(editCell.RowNumber, editCell.ColumnNumber);
                        txtInput.Name = name;
                        txtInput.Text = value;
                        txtInput.Left = cellBounds.Left + 1;
                        txtInput.Top = cellBounds.Top;
                        txtInput.Width = cellBounds.Width - 1;
                        txtInput.TabIndex = editCell.RowNumber;
                        txtInput.Height = cellBounds.Height - 1;
                        txtInput.Visible = true; inEditMode = true;
                        txtInput.AcceptsTab = true;
                        txtInput.LostFocus += new EventHandler(txtEdit_LostFocus);
                        // Arrow and Enter keys in the box go to the navigation handler. Adding the
                        // box to the grid's Controls draws it over the cell.
                        txtInput.KeyDown += new KeyEventHandler(LotInformationCardForm_KeyDown);
                        this.lotInforDataGrid.Controls.Add(txtInput);


                        txtInput.KeyPress += new KeyPressEventHandler(AnyControlKeyPress);
                        txtInput.Focus();
                        txtInput.SelectAll();
                        txtInput.BringToFront();
                        break;

                    case EditorControlType.ComboBox:
                        ComboBox cmbInput = new ComboBox();
                        cmbInput.TabIndex = editCell.RowNumber;
                        this.editorControlsMap[cmbInput] = new Point(editCell.RowNumber, editCell.ColumnNumber);
                        cmbInput.Name = name;
                        // The combo lists the same comma-separated options that SetDataTable used.
                        // A value matching an option is selected by text; any other value is read
                        // as an index, so 2 selects the third option. A value that is neither
                        // throws FormatException, which the calling CurrentCellChanged handler
                        // reports.
                        String optionString = NavTable.GetOptionString(column);
                        String[] optionList = optionString.Split(',');
                        foreach (String option in optionList)
                        {
                            cmbInput.Items.Add(option);
                        }

                        if (optionList.Contains(value))
                        {
                            cmbInput.Text = value;
                        }
                        else
                        {
                            cmbInput.SelectedIndex = Convert.ToInt32(value);
                        }
                        cmbInput.Left = cellBounds.Left + 1;
                        cmbInput.Top = cellBounds.Top;
                        cmbInput.Width = cellBounds.Width - 1;
                        cmbInput.Height = cellBounds.Height - 1;
                        cmbInput.Visible = true; inEditMode = true;
                        cmbInput.LostFocus += new EventHandler(txtEdit_LostFocus);
                        cmbInput.KeyDown += new KeyEventHandler(LotInformationCardForm_KeyDown);
                        this.lotInforDataGrid.Controls.Add(cmbInput);
                        cmbInput.Focus();
                        cmbInput.SelectAll();
                        break;

                    case EditorControlType.CheckBox:
                        
                        // Checkboxes already exist from load time, so this only focuses the one
                        // whose map point matches the current cell.
                        foreach (Control control in this.editorControlsMap.Keys)
                        {
                            Point cellLocation = this.editorControlsMap[control];
                            if (cellLocation.X == editCell.RowNumber
                                && cellLocation.Y == editCell.ColumnNumber)
                            {
                                control.Focus();
                                break;
                            }
                        }
                        break;
                    default:
                        // Rows with no editor type keep the focus on the grid itself.
                        this.lotInforDataGrid.Focus();
                        break;
                }
            }
        }

        void txtEdit_LostFocus(object sender, EventArgs e)
        {
            // This LostFocus handler is shared by every editor kind. StoreCurrentTextbox ignores
            // checkboxes, whose states are written only by updateCheckBoxValueToTheRow.
            StoreCurrentTextbox(sender);
        }

        /// <summary>
        /// Copies a TextBox's or ComboBox's Text into the table cell named by its map point, so a
        /// combo stores the option text rather than an index. Controls that are no longer in the
        /// map write nothing.
        /// </summary>
        void StoreCurrentTextbox(object sender)
        {
            //  Either Combox or TextBox
            if (sender is TextBox)
            {
                TextBox tempInputTextBox = sender as TextBox;
                if (this.editorControlsMap.ContainsKey(tempInputTextBox))
                {
                    Point point = this.editorControlsMap[tempInputTextBox];
                    DataToInspect.Rows[point.X][point.Y] = tempInputTextBox.Text;
                }
            }
            else
            {

                if (sender is ComboBox)
                {
                    ComboBox tempCmb = sender as ComboBox;
                    if (this.editorControlsMap.ContainsKey(tempCmb))
                    {
                        Point point = this.editorControlsMap[tempCmb];
                        DataToInspect.Rows[point.X][point.Y] = tempCmb.Text;
                    }
                }
            }
        }

        /// <summary>
        /// A scanned barcode replaces the text of the focused TextBox editor and is selected, so
        /// the next scan overwrites it. The table gets the value only when the box loses focus. A
        /// focused combo box or checkbox, or a form with no editors, ignores the scan.
        /// </summary>
        public override void OnBarcodeEntered(Object sender, String barcode)
        {
            if (this.editorControlsMap != null && editorControlsMap.Keys.Count > 0)
            {
                foreach (Control control in editorControlsMap.Keys)
                {
                    if (control.Focused)
                    {
                        if (control.IsDisposed)
                            continue;

                        if (control is TextBox)
                        {
                            EnvironmentAwareForm.SetControlPropertyThreadSafe(control, "Text", barcode);
                            (control as TextBox).SelectAll();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Arrow keys move between the cells; Enter edits the current cell or moves to the next editable one
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void LotInformationCardForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down act only when an editor sent the key, and Left and Right only when a
            // TextBox did. The row is clamped to the table's rows and the column to its columns,
            // so Down on the last of 6 rows stays on row 5. When the grid or the form sends the
            // key, only Enter acts here.
            try
            {

                // DataGridCell is a value type. The changes below affect this copy and reach the
                // grid only when it is assigned to CurrentCell.
                DataGridCell currentCell = lotInforDataGrid.CurrentCell;

                // Up
                if (e.KeyCode == Keys.Up)
                {
                    if (sender is TextBox
                        || sender is ComboBox
                        || sender is CheckBox
                        )
                    {
                        currentCell.RowNumber = currentCell.RowNumber - 1;
                        if (currentCell.RowNumber < 0)
                        {
                            currentCell.RowNumber = 0;
                        }
                        lotInforDataGrid.CurrentCell = currentCell;
                    }
                }

                // Down
                if (e.KeyCode == Keys.Down)
                {
                    if (sender is TextBox
                        || sender is ComboBox
                        || sender is CheckBox)
                    {
                        currentCell.RowNumber = currentCell.RowNumber + 1;

                        if (currentCell.RowNumber >= dataToInspect.Rows.Count)
                        {
                            currentCell.RowNumber = dataToInspect.Rows.Count - 1;
                        }
                        lotInforDataGrid.CurrentCell = currentCell;
                    }
                }

                // Left
                if (e.KeyCode == Keys.Left)
                {
                    if (sender is TextBox)
                    {
                        currentCell.ColumnNumber = currentCell.ColumnNumber - 1;
                        if (currentCell.ColumnNumber < 0)
                        {
                            currentCell.ColumnNumber = 0;
                        }
                        lotInforDataGrid.CurrentCell = currentCell;
                    }
                }

                // Right
                if (e.KeyCode == Keys.Right)
                {
                    if (sender is TextBox
                        )
                    {
                        currentCell.ColumnNumber = currentCell.ColumnNumber + 1;

                        if (currentCell.ColumnNumber >= dataToInspect.Columns.Count)
                        {
                            currentCell.ColumnNumber = dataToInspect.Columns.Count - 1;
                        }
                        lotInforDataGrid.CurrentCell = currentCell;
                    }
                }

                if (e.KeyCode == Keys.Enter)
                {
                    // Enter on a combo box or checkbox does nothing here and is left to the
                    // control.
                    if (sender is ComboBox || sender is CheckBox)
                    {
                        return;
                    }

                    this.editCurrentCellOrMoveToNextEditableCell(currentCell);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exception);
            }
        }

        /// <summary>
        /// Enter and Tab first move focus into the current row's value editor if it is not already
        /// focused. A second press, or a row with no editor, jumps to the value cell of the next
        /// editable row, wrapping to the top. For example, with row 2's editor focused and rows 1
        /// and 5 editable, the cell moves to row 5.
        /// </summary>
        private void editCurrentCellOrMoveToNextEditableCell(DataGridCell currentCell)
        {
            // Only editors in column 1 of the current row count.
            List<KeyValuePair<Control, Point>> controlList = new List<KeyValuePair<Control,Point>>(this.editorControlsMap.Where(x => x.Value.Y == 1 && x.Value.X == currentCell.RowNumber));

            Control controlOnTheCell = controlList.Count == 0 ? null : controlList.First().Key;

            if (controlOnTheCell != null && !controlOnTheCell.Focused)
            {
                controlOnTheCell.Focus();
            }
            else
            {
                currentCell.RowNumber = this.GetNextEditableRow(currentCell.RowNumber);
                currentCell.ColumnNumber = 1;
                this.lotInforDataGrid.CurrentCell = currentCell;
            }
        }

        void lotInforDataGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            DataGridCell currentCell = lotInforDataGrid.CurrentCell;

            // Tab typed in the grid or on a checkbox takes the same path as Enter.
            if (e.KeyChar == (char)Keys.Tab)
            {
                this.editCurrentCellOrMoveToNextEditableCell(currentCell);
            }
        }

        /// <summary>
        /// Each Editable cell can be regarded as an entry point.
        /// </summary>
        /// <param name="currentRowIndex"></param>
        /// <returns></returns>
        /// NOTE: Do not change this behavior, at the point we open this form we need call it if no flipped row is
        /// editable we need find the 0 index as first editable row; else return the index as editable row
        public int GetNextEditableRow(int currentRowIndex)
        {
            // Searches forward from the row after currentRowIndex for a row whose column has an
            // editor. If none is found, it searches again from row 0 through currentRowIndex; if
            // that also fails, the index passed in is returned. With 5 rows and rows 1 and 4
            // editable, a start at 3 returns 4 and a start at 4 wraps to 1.
            int returnValue = currentRowIndex;
            int index = currentRowIndex + 1;

            for (; index < dataToInspect.Rows.Count; index++)
            {
                DataRow flippedRow = dataToInspect.Rows[index];
                EditorControlType controlType = GetEditorControl(flippedRow);
                if (controlType != EditorControlType.None)
                {
                    returnValue = index; 
                    break;
                }
            }

            if (returnValue == currentRowIndex || returnValue > DataToInspect.Rows.Count)
            {
                index = 0;
                // This loop reads rows up to and including currentRowIndex, so the index passed in
                // must be a valid row.
                for (; index <= currentRowIndex; index++)
                {
                    DataRow flippedRow = dataToInspect.Rows[index];
                    EditorControlType controlType = GetEditorControl(flippedRow);
                    if (controlType != EditorControlType.None)
                    {
                        returnValue = index; 
                        break;
                    }
                }
            }

            // Assert: regardless of anything, we should not make returnValue >= dataToInspect.Rows.Count
            if (returnValue >= dataToInspect.Rows.Count)
            {
                returnValue = dataToInspect.Rows.Count - 1;
            }

            return returnValue;
        }

        /// <summary>
        /// Treats a row as editable only when its source column carries an editor extended
        /// property, and then asks NavTable for the type. A row missing from controlOnTheRow makes
        /// the dictionary indexer throw.
        /// </summary>
        private EditorControlType GetEditorControl(DataRow flippedRow)
        {
            EditorControlType controlType = EditorControlType.None;

            if (controlOnTheRow[flippedRow].ExtendedProperties.ContainsKey("editor"))
            {
                DataColumn column = controlOnTheRow[flippedRow];
                controlType = NavTable.GetControlType(column);

            }

            return controlType;
        }

        /// <summary>
        /// The text box may be located on the same cell as the grid
        /// So we need to call the textbox focus and cell lost focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lotInforDataGrid_GotFocus(object sender, EventArgs e)
        {
            // Hands focus from the grid to the editor covering the current cell when the row's
            // column has an editor property. TabStop is turned off so that tabbing skips the grid.
            DataRow selectedRow = DataGridManager.GetSelectedRow(lotInforDataGrid);
            DataGridCell selectedCell = lotInforDataGrid.CurrentCell;
            this.lotInforDataGrid.TabStop = false;
            if (null != selectedRow)
            {
                if (this.controlOnTheRow[selectedRow].ExtendedProperties.ContainsKey("editor"))
                {
                    {
                        foreach (Control control in this.editorControlsMap.Keys)
                        {
                            Point cellLocation = this.editorControlsMap[control];
                            if (cellLocation.X == selectedCell.RowNumber
                                && cellLocation.Y == selectedCell.ColumnNumber)
                            {
                                if (control is TextBox)
                                {
                                    (control as TextBox).Focus();
                                    (control as TextBox).SelectAll();
                                    break;
                                }

                                if (control is ComboBox)
                                {
                                    (control as ComboBox).Focus();
                                    (control as ComboBox).SelectAll();
                                    break;
                                }

                                if (control is CheckBox)
                                {
                                    (control as CheckBox).Focus();
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs from OnFirstLoad and places a CheckBox over the value cell of each checkbox row
        /// that has a cached original, checked or not according to that text through ConvertToBool.
        /// These boxes survive cell changes and are removed only on save. The name is built by
        /// concatenation, so row 3 gives txt31.
        /// </summary>
        private void createCheckBoxOnTheRow()
        {
            for (int index = 0; index < DataToInspect.Rows.Count; index++)
            {
                DataRow flippedRow = DataToInspect.Rows[index];

                EditorControlType controlType = this.GetEditorControl(flippedRow);

                String value = String.Empty;

                String name = "txt" + index + 1;

                Rectangle cellBounds = lotInforDataGrid.GetCellBounds(index, 1);

                if (controlType == EditorControlType.CheckBox)
                {
                    if (originalDataOnTheRow.ContainsKey(flippedRow))
                    {
                        value = originalDataOnTheRow[flippedRow];

                        CheckBox cbInput = new CheckBox();
                        this.editorControlsMap[cbInput] = new Point(index, 1);
                        cbInput.Name = name;
                        cbInput.Checked = CommonFunctions.ConvertToBool(value);
                        cbInput.Left = cellBounds.Left + 1;
                        cbInput.Top = cellBounds.Top;
                        cbInput.Width = cellBounds.Width - 1;
                        cbInput.Height = cellBounds.Height - 1;
                        cbInput.Visible = true; inEditMode = true;
                        cbInput.TabIndex = editCell.RowNumber;

                        cbInput.LostFocus += new EventHandler(txtEdit_LostFocus);
                        // Tab and arrow keys on a checkbox go to the same navigation handlers as
                        // the grid.
                        cbInput.KeyPress += new KeyPressEventHandler(this.lotInforDataGrid_KeyPress);
                        cbInput.KeyDown += new KeyEventHandler(this.LotInformationCardForm_KeyDown);
                        this.lotInforDataGrid.Controls.Add(cbInput);
                    }
                }
            }

        }

        /// <summary>
        /// Writes each checkbox on the grid into its map cell as 1 or 0, replacing the blank that
        /// SetDataTable put there.
        /// </summary>
        private void updateCheckBoxValueToTheRow()
        {
            foreach (Control control in editorControlsMap.Keys)
            {
                if (this.lotInforDataGrid.Controls.Contains(control))
                {
                    if (control is CheckBox)
                    {
                        this.DataToInspect.Rows[editorControlsMap[control].X][editorControlsMap[control].Y] = ((CheckBox)control).Checked ? 1 : 0;
                    }
                }
            }

        }

        /// <summary>
        /// A tap on any cell, including the Field column, selects the value cell of that row, so
        /// tapping a field name opens its editor. Taps on other parts of the grid are ignored. The
        /// position comes from Control.MousePosition, converted to grid coordinates.
        /// </summary>
        void lotInforDataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is DataGrid)
            {
                DataGrid grid = (DataGrid)sender;

                Point point = grid.PointToClient(Control.MousePosition);

                DataGrid.HitTestInfo info = grid.HitTest(point.X, point.Y);

                if (info.Type == DataGrid.HitTestType.Cell)
                {
                    DataGridCell currentCell = this.lotInforDataGrid.CurrentCell;

                    currentCell.RowNumber = info.Row;

                    currentCell.ColumnNumber = 1;

                    this.lotInforDataGrid.CurrentCell = currentCell;
                }
            }
        }

        private void lotInforDataGrid_MouseUp(object sender, MouseEventArgs e)
        {
            // Puts focus back on a text editor after each tap.
            focusOnTextBox();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when disposing; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a menu with Close and Save, places a grid without headers inside a panel, and
        /// wires the grid's mouse, key, focus and cell-change events. The form's own KeyDown also
        /// goes to LotInformationCardForm_KeyDown, where only Enter acts because the sender is the
        /// form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LotInformationCardForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miSave = new System.Windows.Forms.MenuItem();
            this.lotInforDataGrid = new System.Windows.Forms.DataGrid();
            this.pnlDataGrid = new System.Windows.Forms.Panel();
            this.pnlDataGrid.SuspendLayout();
            this.SuspendLayout();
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
            // miSave
            // 
            resources.ApplyResources(this.miSave, "miSave");
            this.miSave.Click += new System.EventHandler(this.miSave_Click);
            // 
            // lotInforDataGrid
            // 
            this.lotInforDataGrid.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.lotInforDataGrid.ColumnHeadersVisible = false;
            resources.ApplyResources(this.lotInforDataGrid, "lotInforDataGrid");
            this.lotInforDataGrid.Name = "lotInforDataGrid";
            this.lotInforDataGrid.RowHeadersVisible = false;
            this.lotInforDataGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lotInforDataGrid_MouseUp);
            this.lotInforDataGrid.CurrentCellChanged += new System.EventHandler(this.lotInforDataGrid_CurrentCellChanged);
            this.lotInforDataGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lotInforDataGrid_MouseDown);
            this.lotInforDataGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lotInforDataGrid_KeyPress);
            this.lotInforDataGrid.GotFocus += new System.EventHandler(this.lotInforDataGrid_GotFocus);
            this.lotInforDataGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LotInformationCardForm_KeyDown);
            // 
            // pnlDataGrid
            // 
            this.pnlDataGrid.Controls.Add(this.lotInforDataGrid);
            resources.ApplyResources(this.pnlDataGrid, "pnlDataGrid");
            this.pnlDataGrid.Name = "pnlDataGrid";
            // 
            // LotInformationCardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlDataGrid);
            this.Menu = this.mainMenu1;
            this.Name = "LotInformationCardForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LotInformationCardForm_KeyDown);
            this.pnlDataGrid.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
