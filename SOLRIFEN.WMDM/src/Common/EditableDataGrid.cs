using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using SOLRIFEN.WMDM.Resources;
using static SOLRIFEN.WMDM.Common.Loggy;
using SOLRIFEN.WMDM.Common.Controls;
using System.Drawing;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common
{


    /// <summary>
    /// EditableDataGrid is a helper class which aid to enable data editing inside a datagrid. 
    /// The default setting of Datagrid on CF is not editable and developer has to create other
    /// editing option such as textbox, dropdown, etc.
    /// When the cell is selected, according to the option on edit control XML, the other control will
    /// be generate and place on top of the datagrid. 
    /// </summary>
    internal class EditableDataGrid
    {
        /// <summary>
        /// Set once an editor control is created, so the next cell change removes the text and
        /// combo editors.
        /// </summary>
        private bool inEditMode = false;
        /// <summary>
        /// Set while this class itself assigns grid.CurrentCell, so the resulting
        /// CurrentCellChanged is ignored.
        /// </summary>
        private bool inUpdateMode = false;
        private DataGridCell editCell;
        /// <summary>
        /// Maps each flipped row to the source column it was built from. GetEditorControl and
        /// grid_GotFocus index this directly, so every row shown in the grid needs an entry.
        /// </summary>
        private Dictionary<DataRow, DataColumn> controlOnTheRow = new Dictionary<DataRow, DataColumn>();
        /// <summary>
        /// Maps each editor control to its cell, with X the row number and Y the column number.
        /// Checkboxes stay here for the life of the screen; text boxes and combo boxes are removed
        /// when the cell changes.
        /// </summary>
        private Dictionary<Control, Point> editorControlsMap = new Dictionary<Control, Point>();
        /// <summary>
        /// Holds the value-column text as it was when the table was flipped, kept only for rows
        /// with an editor. It is used to colour changed cells and to set the initial checkbox
        /// states.
        /// </summary>
        private Dictionary<DataRow, string> originalDataOnTheRow = new Dictionary<DataRow, string>();

        private MiscDataManager.FieldsToUpdate fields = new MiscDataManager.FieldsToUpdate();
        private bool isChanged = false;

        public Form form;
        public DataGrid grid;
        public DataTable DataToInspect { get; set; }

        /// <summary>
        /// These counts come from the table passed to the constructor, taken before the flip.
        /// MultiColTable relies on them, so its table needs at least that many columns and rows.
        /// </summary>
        private int fieldCount;
        private int itemCount;
        private int RecordsCount;
        private String saveEventGen;

         
        /// <summary>
        /// Constructor of DatagridEditor. This Class solely focus on editing the data in a grid.
        /// </summary>
        /// <param name="form">Form the datagrid is on. Its document grid is the grid that will be displayed on the screen.</param>
        /// <param name="dataTable">Any grid on Compact Framework(Datagrid) use DataTable to store data. This is the DataTable
        /// that you want grid to show</param>
        /// <param name="directionOption">Indicate the grid type. "0" - Default (columns as in the table),
        /// "1" - Field Value style (one row per visible field)</param>
        /// <param name="saveEventGen">Number of the generic event that saves a changed record.</param>
        public EditableDataGrid(WMDMStandardFormBase form, DataTable dataTable, string directionOption, string saveEventGen)
        {
            this.grid = form.DocumentDataGrid;
            DataToInspect = dataTable;
            this.form = form;
            this.saveEventGen = saveEventGen;

            fieldCount = DataToInspect.Columns.Count;
            itemCount = DataToInspect.Rows.Count;
            foreach (DataColumn column in DataToInspect.Columns)
            {
                string caption = Convert.ToString(column.Caption);
                string columnName = Convert.ToString(column.ColumnName);
                if (!string.IsNullOrEmpty(caption))
                {
                    // Lets the flipped Field text be turned back into a column name when saving.
                    // Columns with an empty caption are not included, and with duplicate captions
                    // the last column wins.
                    fields[caption] = columnName;
                }
            }

            // Any other option leaves the grid unbound.
            if (directionOption == "0")
            {
                form.DocumentDataGrid.DataSource = DataToInspect;
                CreateGridView(DataToInspect);
            }
            else if (directionOption == "1")
            {
                DisableEditingOnNonCompactFramework(grid);
                // Row 0, column 1 is the first value cell. A save reads editCell, so it must point
                // at a value column from the start.
                editCell = new DataGridCell { RowNumber = 0, ColumnNumber = 1 };//set start edit point at frist Row,2nd col
                // From here on DataToInspect is the flipped table, not dataTable.
                SetDataTable(DataToInspect);
                // This is where most of the initialization stuff go
                this.form.Load += (sender, e) => 
                {

                    // Binding must happen before the handlers below are attached, since they read
                    // the bound grid's cells.
                    OnFirstLoad();
                    createCheckBoxOnTheRow();
                    grid.GotFocus += new EventHandler(grid_GotFocus);//Enable shift Tab key
                    grid.CurrentCellChanged += new EventHandler(grid_CurrentCellChanged);

                    // Make header invible for user.
                    grid.BackgroundColor = Color.FromArgb(128, 128, 128);
                    grid.ColumnHeadersVisible = false;
                    grid.Name = "EditableDataGrid";
                    grid.RowHeadersVisible = false;
                    grid.MouseDown += new MouseEventHandler(grid_MouseDown);
                    grid.KeyPress += new KeyPressEventHandler(grid_KeyPress);
                    grid.KeyDown += new KeyEventHandler(LotInformationCardForm_KeyDown);
                };
            }
        }

        /// <summary> 
        /// Using this method for non-flipping data.
        /// </summary>
        /// <param name="table">Table to show in the grid</param>
        public void CreateGridView(DataTable table)
        {
            grid.TableStyles.Clear();
            if (null == table)
            {
                // The styles were cleared first, so a null table leaves the grid with no style.
                return; // this method can be called during updates, when no data is present
            }

            //let embeded devices scroll
            DisableEditingOnNonCompactFramework(grid);

            //create the new grid style
            DataGridTableStyle dataGridStyle = new DataGridTableStyle();
            Dictionary<DataGridColumnStyle, int> allColumns = new Dictionary<DataGridColumnStyle, int>();
            int totalVisibleWidth = 0;
            foreach (DataColumn col in table.Columns)
            {
                DataGridColumnStyle cStyle = new DataGridTextBoxColumn();
                cStyle.MappingName = col.ColumnName;
                cStyle.HeaderText = col.Caption;
                bool visible = true;
                int width = 80;
                try
                {
                    if (col.ExtendedProperties.ContainsKey("width"))
                    {
                        // The property must hold a boxed int. Any other type fails the cast, and
                        // the default of 80 is kept.
                        width = (int)col.ExtendedProperties["width"];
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
                        
                        //on non compact framework, the grid handles visibility wrong. Any column with width < 10 gets hidden
                        if (!visible)
                        {
                            // Hidden columns get a width of zero or below on both platforms, so
                            // the loop below leaves them out of the style and out of
                            // totalVisibleWidth.
                            if (Environment.OSVersion.Platform != PlatformID.WinCE)
                            {
                                width = 0;
                            }
                            else
                            {
                                width = -1;
                            }
                        }
                    }//if
                }
                catch
                {
                }
                if (width > 0)
                {
                    totalVisibleWidth += width;
                }

                allColumns[cStyle] = width;
            }

            // Only columns with positive width get a style, and with a table style the grid shows
            // only the columns listed in it.
            foreach (DataGridTextBoxColumn cStyle in allColumns.Keys)
            {
                int width = allColumns[cStyle];
                if (width > 0)
                {
                    cStyle.Width = ScreenScalingHelpers.GetAdjustedColumnWidth(width, totalVisibleWidth);
                    dataGridStyle.GridColumnStyles.Add(cStyle);
                }
            }

            // The style applies only while its MappingName equals the bound table's TableName.
            dataGridStyle.MappingName = table.TableName;
            grid.TableStyles.Add(dataGridStyle);
        }

        /// <summary>
        /// Disable the editing on Embeded device
        /// </summary>
        /// <param name="grid">Grid to disable editing</param>
        public static void DisableEditingOnNonCompactFramework(DataGrid grid)
        {
            try
            {
                // ReadOnly is set through reflection and only off Windows CE. If no such property
                // is found, nothing is set.
                if (grid != null && Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    //http://msdn.microsoft.com/en-us/library/system.windows.forms.datagrid.readonly(v=vs.85).aspx
                    PropertyInfo pi = grid.GetType().GetProperty("ReadOnly");
                    if (null != pi)
                    {
                        pi.SetValue(grid, true, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown.
                Log.Error(ex);
            }
        }

        /// <summary>
        /// Binds the flipped table to the grid and builds the column styles once the form is loaded.
        /// </summary>
        public void OnFirstLoad()
        {
            // A base row height of 20 pixels is scaled to the screen.
            grid.PreferredRowHeight = ScreenScalingHelpers.GetScreenAdjustedHeight(20);
            try
            {
                if (null != DataToInspect)
                {
                    grid.DataSource = DataToInspect;
                    if (DataToInspect != null)
                    {
                        grid.TableStyles.Clear();
                        DataGridTableStyle dataGridStyle = new DataGridTableStyle();
                        DataTable table = DataToInspect;
                        int columnIndex = 0;
                        foreach (DataColumn col in table.Columns)
                        {
                            FormatableDataGridColumnStyle cStyle = new FormatableDataGridColumnStyle(columnIndex);
                            cStyle.MappingName = col.ColumnName;
                            // Each column takes half the working width minus 2 pixels, so Field
                            // and Value fit side by side.
                            cStyle.Width = Screen.PrimaryScreen.WorkingArea.Width / 2 - 2;
                            // Column 0 holds captions, so only value columns ask
                            // tbCol_CheckCellContains for their cell state.
                            if (columnIndex >= 1)
                            {
                                cStyle.CheckCellContains += new CheckCellEventHandler(tbCol_CheckCellContains);
                            }
                            dataGridStyle.GridColumnStyles.Add(cStyle);
                            columnIndex++;
                        }
                        dataGridStyle.MappingName = table.TableName;
                        grid.TableStyles.Add(dataGridStyle);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void cacheOriginalValueOnRow(DataRow flippedRow)
        {
            if (controlOnTheRow.ContainsKey(flippedRow))
            {
                DataColumn editColumn = controlOnTheRow[flippedRow];
                EditorControlType editorControlTip = NavTable.GetControlType(editColumn);
                if (editorControlTip != EditorControlType.None)
                {
                    originalDataOnTheRow[flippedRow] = Convert.ToString(flippedRow[1]);
                }
            }
        }

        /// <summary>
        /// This function will be trigger everytime the cell is change
        /// </summary>
        /// <param name="sender">
        /// Included info about who trigger the event
        /// </param>
        /// <param name="e">
        /// Additional eventArgument will include in here
        /// </param>
        private void grid_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // Clears the full-row highlight the grid adds on a cell change.
                grid.UnSelect(grid.CurrentRowIndex);
                bool isEqual = false;


                if (!inUpdateMode)
                {
                    if (inEditMode && !grid.CurrentCell.Equals(editCell))
                    {
                        removeEditorControlOnTheRow();
                        // Assigning CurrentCell raises CurrentCellChanged again. inUpdateMode
                        // makes that nested call skip all work, and it must be cleared afterwards
                        // or every later cell change would be ignored.
                        inUpdateMode = true;
                        DataGridCell cell = grid.CurrentCell;
                        grid.CurrentCell = cell;
                        inUpdateMode = false;
                        inEditMode = false;
                    }
                    if (isChanged)
                    {
                        updateCheckBoxValueToTheRow();
                        // The whole record is sent, not just the edited field. Each flipped row's
                        // caption is mapped back to its column name through fields, and its value
                        // is taken from the column being edited. A "Modified Field" entry names
                        // the edited row.
                        Hashtable data = new Hashtable();
                        for (int i = 0; i < DataToInspect.Rows.Count; i++)
                        {
                            string caption = Convert.ToString(DataToInspect.Rows[i][0]);
                            string field = fields[caption];
                            string value = Convert.ToString(DataToInspect.Rows[i][editCell.ColumnNumber]);
                            data[field] = value;
                        }

                        string rowCaption = Convert.ToString(DataToInspect.Rows[editCell.RowNumber][0]);
                        data["Modified Field"] = fields[rowCaption];
                        // Cleared before GenericEvent runs, so if that call throws, the handler
                        // below catches it and the next move does not send this record again.
                        isChanged = false;

                        string result = MiscDataManager.getInstance().GenericEvent(Convert.ToInt32(saveEventGen), data);
                    }
                    // editCell is replaced only after the save above, so the save reads the row
                    // and column of the cell being left, not the one just entered.
                    editCell = this.grid.CurrentCell;
                    // Generate on spot text editor on select cell when those cell have "have to be edit". Option in sampleControl.xml
                    if (!isEqual && editCell.ColumnNumber != 0)
                    {
                        createAndFocusNewTextEditor();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void removeAllEditorControlOnTheRow()
        {
            // Checkbox states are copied into the table first, otherwise they would be lost when
            // the controls are removed.
            updateCheckBoxValueToTheRow();
            foreach (Control ctl in editorControlsMap.Keys)
            {
                if (this.grid.Controls.Contains(ctl))
                {
                    this.grid.Controls.Remove(ctl);
                }
            }
            // Clear also removes any child controls of the grid that are not in the map. Only on
            // Windows CE: the desktop grid keeps its scroll bars and column editors there too.
            if (Environment.OSVersion.Platform == PlatformID.WinCE)
                this.grid.Controls.Clear();
            editorControlsMap.Clear();
        }

        private void removeEditorControlOnTheRow()
        {
            // Controls are collected and removed after the loop, because a Dictionary cannot
            // change while it is being enumerated.
            List<Control> controlToBeRemove = new List<Control>();
            foreach (Control ctl in editorControlsMap.Keys)
            {
                if (this.grid.Controls.Contains(ctl))
                {
                    // Checkboxes stay, because they are created only once per row.
                    if (!(ctl is CheckBox))
                    {
                        controlToBeRemove.Add(ctl);
                        this.grid.Controls.Remove(ctl);
                    }
                }
            }
            foreach (Control ctl in controlToBeRemove)
            {
                editorControlsMap.Remove(ctl);
            }
        }

        /// <summary>
        /// Create editor another control on the grid for the editable column.
        /// </summary>
        private void createAndFocusNewTextEditor()
        {

            // grid.CurrentCell will never return row 0.  It will look for WHICH cell has been selected (status saying row=0, column=1)
            DataRow flippedRow = DataGridManager.GetSelectedRow(this.grid);
            // A row with no entry in controlOnTheRow gets no editor.
            if (controlOnTheRow.ContainsKey(flippedRow))
            {
                DataColumn editColumn = controlOnTheRow[flippedRow];
                EditorControlType editorControlTip = NavTable.GetControlType(editColumn);


                string CellValue = Convert.ToString(this.grid[editCell.RowNumber, editCell.ColumnNumber]);
                // Row and column are joined as text. For example, row 3, column 1 gives "txt31".
                string ctrlName = "txt" + editCell.RowNumber + editCell.ColumnNumber;
                Rectangle retCell = this.grid.GetCellBounds(editCell.RowNumber, editCell.ColumnNumber);
                switch (editorControlTip)
                {
                    case EditorControlType.TextBox:
                        TextBox txtBox = new TextBox();
                        // The map entry must exist before Focus, because LostFocus looks the
                        // control up in editorControlsMap to find its cell.
                        editorControlsMap[txtBox] = new Point(editCell.RowNumber, editCell.ColumnNumber);
                        txtBox.Name = ctrlName;
                        txtBox.Text = CellValue;
                        // The one-pixel offsets keep the cell's grid lines visible around the
                        // editor.
                        txtBox.Left = retCell.Left + 1;
                        txtBox.Top = retCell.Top;
                        txtBox.Width = retCell.Width - 1;
                        txtBox.TabIndex = editCell.RowNumber;
                        txtBox.Height = retCell.Height - 1;
                        txtBox.Visible = true;
                        inEditMode = true;
                        txtBox.AcceptsTab = true;
                        txtBox.LostFocus += new EventHandler(txtEdit_LostFocus);
                        txtBox.KeyDown += new KeyEventHandler(LotInformationCardForm_KeyDown);
                        this.grid.Controls.Add(txtBox);
                        txtBox.Focus();
                        txtBox.SelectAll();
                        break;

                    case EditorControlType.ComboBox:
                        ComboBox cmbBox = new ComboBox();

                        cmbBox.TabIndex = editCell.RowNumber;
                        editorControlsMap[cmbBox] = new Point(editCell.RowNumber, editCell.ColumnNumber);
                        cmbBox.Name = ctrlName;
                        // Populate selections into the control
                        string opts = NavTable.GetOptionString(editColumn);
                        string[] arr = opts.Split(',');
                        foreach (string str in arr)
                        {
                            cmbBox.Items.Add(str);
                        }
                        // The cell text must match an option exactly, spaces included: "A, B"
                        // splits into "A" and " B". Text matching no option is read as an option
                        // index. A non-numeric value throws, and the cell-change handler catches
                        // it.
                        if (arr.Contains(CellValue))
                        {
                            cmbBox.Text = CellValue;
                        }
                        else
                        {
                            cmbBox.SelectedIndex = Convert.ToInt32(CellValue);
                        }
                        cmbBox.Left = retCell.Left + 1;
                        cmbBox.Top = retCell.Top;
                        cmbBox.Width = retCell.Width - 1;
                        cmbBox.Height = retCell.Height - 1;
                        cmbBox.Visible = true;
                        inEditMode = true;
                        cmbBox.LostFocus += new EventHandler(txtEdit_LostFocus);
                        cmbBox.KeyDown += new KeyEventHandler(LotInformationCardForm_KeyDown);
                        this.grid.Controls.Add(cmbBox);
                        cmbBox.Focus();
                        cmbBox.SelectAll();
                        break;
                    case EditorControlType.CheckBox:
                        // Checkboxes are created once per row and kept, so here the existing one
                        // for this cell is only focused.
                        foreach (Control ctrl in editorControlsMap.Keys)
                        {
                            Point editPoint = editorControlsMap[ctrl];
                            if (editPoint.X == editCell.RowNumber && editPoint.Y == editCell.ColumnNumber)
                            {
                                ctrl.Focus();
                                break;
                            }
                        }
                        break;
                    default:
                        // Rows without an editor leave focus on the grid, so arrow keys move the
                        // grid's own selection.
                        this.grid.Focus();
                        break;
                }
            }
        }

        private void txtEdit_LostFocus(object sender, EventArgs e)
        {
            StoreCurrentTextbox(sender);
        }

        private void StoreCurrentTextbox(object sender)
        {
            // Checkboxes also route LostFocus here but are ignored. Their values reach the table
            // only through updateCheckBoxValueToTheRow.
            if (editCell.ColumnNumber > 0 && editCell.RowNumber >= 0 && (sender is TextBox || sender is ComboBox))
            {
                if (sender is TextBox)
                {
                    // Also need to check for not null to avoid expcetion.
                    TextBox txtBox = sender as TextBox;
                    if (editorControlsMap.ContainsKey(txtBox))
                    {
                        Point editPoint = editorControlsMap[txtBox];
                        // Writes to the cell recorded for this control rather than editCell,
                        // because LostFocus can fire after the grid has already moved to another
                        // cell.
                        object currentValue = DataToInspect.Rows[editPoint.X][editPoint.Y];

                        // only do this if the edit box has changed it's value
                        if (currentValue.ToString() != txtBox.Text.ToString())
                        {
                            DataToInspect.Rows[editPoint.X][editPoint.Y] = txtBox.Text ;
                            isChanged = true;
                        }
                    }
                }
                else if (sender is ComboBox)
                {
                    ComboBox cmbBox = sender as ComboBox;
                    if (editorControlsMap.ContainsKey(cmbBox))
                    {
                        Point editPoint = editorControlsMap[cmbBox];
                        object currentValue = DataToInspect.Rows[editPoint.X][editPoint.Y];
                        // only do this if the combo box has changed it's value
                        if (currentValue.ToString() != cmbBox.Text.ToString())
                        {
                            DataToInspect.Rows[editPoint.X][editPoint.Y] = cmbBox.Text;
                            isChanged = true;
                        }
                    }
                }
            }
        }
           
        /// <summary>
        /// This method keeps track of the arrow pushed and into which cell it will flip to.
        /// </summary>
        /// <param name="sender">All sender </param>
        /// <param name="e">All Event Args</param>
        private void LotInformationCardForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                DataGridCell ChngCell = this.grid.CurrentCell;  // Ask for current cell index

                //This is key UP
                if (e.KeyCode == Keys.Up)
                {
                    // Arrows are handled here only when an editor has focus; when the grid has
                    // focus it moves its own cell. Up and Down clamp to the first and last row.
                    if (sender is TextBox || sender is ComboBox || sender is CheckBox)
                    {
                        ChngCell.RowNumber -= 1;    // If we are pressing UP
                        if (ChngCell.RowNumber < 0)
                            ChngCell.RowNumber = 0;

                        // Assigning CurrentCell raises CurrentCellChanged, which saves the cell
                        // being left and builds the next editor.
                        this.grid.CurrentCell = ChngCell;   // Set the cell to move
                    }
                }

                //This is key DOWN
                if (e.KeyCode == Keys.Down)
                {
                    if (sender is TextBox || sender is ComboBox || sender is CheckBox)
                    {
                        ChngCell.RowNumber += 1;    //If we are pressing DOWN
                        if (ChngCell.RowNumber >= this.DataToInspect.Rows.Count)
                            ChngCell.RowNumber = this.DataToInspect.Rows.Count - 1;

                        this.grid.CurrentCell = ChngCell;  // Set the cell to move 
                    }
                }

                //This is key LEFT
                if (e.KeyCode == Keys.Left)
                {
                    // Left and Right move only from a text box, so a combo box keeps them for its
                    // own selection.
                    if (sender is TextBox)          //check for the original calling object
                    {
                        ChngCell.ColumnNumber -= 1; //Left arrow pressed
                        if (ChngCell.ColumnNumber < 0)
                            ChngCell.ColumnNumber = 0;

                        this.grid.CurrentCell = ChngCell;   // Set the cell to move
                    }
                }

                //This is key RIGHT
                if (e.KeyCode == Keys.Right)
                {
                    if (sender is TextBox)      // check for the original calling object
                    {
                        ChngCell.ColumnNumber += 1;    // right arrow pressed
                        if (ChngCell.ColumnNumber >= this.DataToInspect.Columns.Count)
                            ChngCell.ColumnNumber = this.DataToInspect.Columns.Count - 1;

                        this.grid.CurrentCell = ChngCell;  // Set the cell to move 
                    }
                }

                //This is key Enter
                if (e.KeyCode == Keys.Enter)
                {
                    //check for the original calling object
                    if (!(sender is ComboBox) && !(sender is CheckBox))
                    {
                        editCurrentCellOrMoveToNextEditableCell(ChngCell);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// If the current cell is not editable then move to next editable cell.
        /// </summary>
        /// <param name="currentCell">current grid cell</param>
        private void editCurrentCellOrMoveToNextEditableCell(DataGridCell currentCell)
        {
            // This code ensures that the cursor is where it should be after a TAB or Enter key is pressed on a textbox area
            List<KeyValuePair<Control, Point>> foundTextBoxes = new List<KeyValuePair<Control, Point>>(editorControlsMap.Where(x => x.Value.Y == 1 && x.Value.X == currentCell.RowNumber));
            Control currentCtrl = foundTextBoxes.Count == 0 ? null : foundTextBoxes.First().Key;
            if (currentCtrl != null && !currentCtrl.Focused)
            {
                    currentCtrl.Focus();
            }
            else
            {
                // Column 1 is always the value column in the flipped layout.
                currentCell.RowNumber = GetNextEditableRow(currentCell.RowNumber);
                currentCell.ColumnNumber = 1;
                this.grid.CurrentCell = currentCell;
            }
        }

        /// <summary>
        /// Handling TAB key event.
        /// Source : http://social.msdn.microsoft.com/Forums/en-US/netfx_sqlemb/thread/26ef48d5-3c16-4c19-af54-82308cafbd27
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            DataGridCell ChngCell = this.grid.CurrentCell;  // Ask for current cell index
            if (e.KeyChar == '\t')
            {
                editCurrentCellOrMoveToNextEditableCell(ChngCell);
            }
        }

        /// <summary>
        /// Method to determine where is the next editable row.
        /// </summary>
        /// <param name="currentRowIndex">Current grid row index.</param>
        public int GetNextEditableRow(int currentRowIndex)
        {
            // The result stays at currentRowIndex when no other row has an editor.
            int result = currentRowIndex;

            //Check whether we can find the next row from currentRowIndex, if found, return.
            for (int i = currentRowIndex + 1; i < DataToInspect.Rows.Count; i++)
            {
                DataRow flippedRow = DataToInspect.Rows[i];
                EditorControlType editorControlTip = GetEditorControl(flippedRow);
                if (editorControlTip != EditorControlType.None)
                {
                    result = i;
                    break;
                }
            }

            //We cannot find the puretext between currentRotIndex + 1 until the end of the row, this mean we need start search at the begining.
            if (result == currentRowIndex || result > DataToInspect.Rows.Count)
            {
                for (int i = 0; i <= currentRowIndex; i++)
                {
                    DataRow flippedRow = DataToInspect.Rows[i];
                    EditorControlType editorControlTip = GetEditorControl(flippedRow);
                    if (editorControlTip != EditorControlType.None)
                    {
                        result = i;
                        break;
                    }
                }
            }

            if (result >= DataToInspect.Rows.Count)
            {
                result = DataToInspect.Rows.Count - 1;
            }

            return result;
        }

        /// <summary>
        /// Get the editor control in flippedRow.
        /// </summary>
        /// <param name="flippedRow"></param>
        /// <returns></returns>
        private EditorControlType GetEditorControl(DataRow flippedRow)
        {
            EditorControlType result = EditorControlType.None;
            // Throws for a row that was not built by SetDataTable or MultiColTable.
            DataColumn editColumn = controlOnTheRow[flippedRow];
            // Only columns with an "editor" property are asked for a control type; all others
            // count as None.
            if (editColumn.ExtendedProperties.ContainsKey("editor"))
            {
                result = NavTable.GetControlType(editColumn);
            }

            return result;

        }

        /// <summary>
        /// Flips the table into a "NavTable" with one Field|Value row per visible column.
        /// </summary>
        /// <param name="dataTable"></param>
        public void SetDataTable(DataTable dataTable)
        {
            if (null != dataTable)
            {
                NavTable flippedTable = new NavTable();
                DataColumn FieldNameColumn = new DataColumn(@"Field", typeof(string));
                DataColumn ValueColumn = new DataColumn(@"Value");

                this.grid.TableStyles.Clear();

                //Create fliped two columns for the table
                flippedTable.Columns.Add(FieldNameColumn);
                flippedTable.Columns.Add(ValueColumn);

                //Create fliped table til reach the end of the table
                foreach (DataRow tableRow in dataTable.Rows)
                {
                    foreach (DataColumn tableColumn in tableRow.Table.Columns)
                    {
                        bool Visible = false;
                        if (tableColumn.ExtendedProperties.ContainsKey("visible"))
                        {
                            Visible = Convert.ToBoolean(tableColumn.ExtendedProperties["visible"]);
                        }
                        // Columns without a "visible" property are left out here, whereas
                        // CreateGridView shows them by default. "Scanned" is never shown.
                        if (Visible && tableColumn.ColumnName != "Scanned")
                        {
                            DataRow flippedRow = flippedTable.NewRow();
                            // This is specifically for the Hold Details Screen
                            flippedRow[FieldNameColumn] = tableColumn.Caption;
                            try
                            {
                                EditorControlType editorControlTip = NavTable.GetControlType(tableColumn);

                                // If dropdown, convert the underlying int code into its string counterpart
                                if (editorControlTip == EditorControlType.ComboBox)
                                {
                                    string opts = NavTable.GetOptionString(tableColumn);
                                    string[] arr = opts.Split(',');
                                    // The source holds an index into the comma-separated options.
                                    // For example, options "Low,Medium,High" with a stored value
                                    // of 2 show "High". A non-numeric or out-of-range value throws
                                    // and drops the field.
                                    flippedRow[ValueColumn] = arr[Convert.ToInt32(tableRow[tableColumn])];
                                }
                                else
                                {
                                    // Fill in the row with valid data, excluding whether it is to be edited or not.
                                    flippedRow[ValueColumn] = tableRow[tableColumn];

                                    //xample: HOLDOtherTestValue is boolean type, but server return string type value. So need assign the deail when create the grid.
                                    //For column NOt have option, but require assign reader reading base on value type. 
                                    if (editorControlTip == EditorControlType.None)
                                    {
                                        if (tableColumn.ExtendedProperties.ContainsKey("fieldtype"))
                                        {
                                            string fieldtype = Convert.ToString(tableColumn.ExtendedProperties["fieldtype"]);
                                            switch (fieldtype)
                                            {
                                                case "s":
                                                    break;
                                                case "b":
                                                    flippedRow[ValueColumn] = CommonFunctions.ConvertToBool(Convert.ToString(tableRow[tableColumn])) ? SOLRIFEN.WMDM.Resources.resn.string_yes : SOLRIFEN.WMDM.Resources.resn.string_no;
                                                    break;
                                                case "o":
                                                    string opts = NavTable.GetOptionString(tableColumn);
                                                    string[] arr = opts.Split(',');
                                                    flippedRow[ValueColumn] = arr[Convert.ToInt32(tableRow[tableColumn])];
                                                    break;
                                                default:
                                                    break;
                                            }
                                        }
                                    }
                                }

                                // The map and cache must be filled before a checkbox value is
                                // blanked below. createCheckBoxOnTheRow takes the initial checked
                                // state from this cache, not from the grid cell.
                                controlOnTheRow[flippedRow] = tableColumn;
                                cacheOriginalValueOnRow(flippedRow);

                                if (editorControlTip == EditorControlType.CheckBox)
                                {
                                    // The grid cell under a checkbox is left empty, so only the
                                    // overlaid control shows the state.
                                    flippedRow[ValueColumn] = string.Empty;
                                }

                                // Rows.Add is inside the try, so a field whose conversion throws
                                // is left out of the flipped table. The message written in the
                                // catch goes onto a row that is never added.
                                flippedTable.Rows.Add(flippedRow);
                            }
                            catch (Exception ex)
                            {
                                flippedRow[ValueColumn] = ex.Message;
                            }
                        }
                    }
                }
                DataToInspect = flippedTable;
            }
        }

        public void MultiColTable(DataTable dataTable)
        {
            if (null != dataTable)
            {
                NavTable flippedTable = new NavTable();
                DataColumn FieldNameColumn = new DataColumn(@"Field", typeof(string));

                this.grid.TableStyles.Clear();

                //Create fliped field column for the table
                flippedTable.Columns.Add(FieldNameColumn);

                // Create additional column for each values within the row        
                for (int j = 0; j < itemCount; j++)
                {
                    DataColumn ValueColumn = new DataColumn(@"Value" + j.ToString());
                    //Creat fliped  columns for the table
                    flippedTable.Columns.Add(ValueColumn);
                }

                // Builds one flipped row per source column, hidden ones included, and one value
                // column per source record. Values shift by one because column 0 holds the
                // caption.
                for (int i = 0; i < fieldCount; i++)
                {
                    DataRow flippedRow = flippedTable.NewRow();
                    flippedRow[0] = dataTable.Columns[i].Caption;

                    for (int j = 1; j <= itemCount; j++)
                    {
                        flippedRow[j] = dataTable.Rows[j - 1][i];
                    }
                    controlOnTheRow[flippedRow] = dataTable.Columns[i];
                    // Only column 1, the first record, is cached.
                    cacheOriginalValueOnRow(flippedRow);
                    flippedTable.Rows.Add(flippedRow);
                }
                DataToInspect = flippedTable;
            }
        }

        private void grid_GotFocus(object sender, EventArgs e)
        {
            // When the grid regains focus, focus is passed back to the editor over the current
            // cell, if one exists.
            DataRow flipRow = DataGridManager.GetSelectedRow(grid);
            DataGridCell currentCell = grid.CurrentCell;
            if (null != flipRow)
            {
                // Throws if the selected row has no entry in controlOnTheRow.
                DataColumn editColumn = controlOnTheRow[flipRow];
                if (editColumn.ExtendedProperties.ContainsKey("editor"))
                {
                    foreach (Control ctrl in editorControlsMap.Keys)
                    {
                        Point editPoint = editorControlsMap[ctrl];
                        if (editPoint.X == currentCell.RowNumber && editPoint.Y == currentCell.ColumnNumber)
                        {
                            if (ctrl is TextBox)
                            {
                                (ctrl as TextBox).Focus();
                                (ctrl as TextBox).SelectAll();
                            }
                            if (ctrl is ComboBox)
                            {
                                (ctrl as ComboBox).Focus();
                                (ctrl as ComboBox).SelectAll();
                            }
                            if (ctrl is CheckBox)
                            {
                                (ctrl as CheckBox).Focus();
                            }
                            break;
                        }
                    }
                }
            }
            grid.TabStop = false;  // - causes dropdowns to pick up incremental changes as the user types through them
        }

        private void createCheckBoxOnTheRow()
        {
            for (int j = 0; j < DataToInspect.Rows.Count; j++)
            {
                DataRow flippedRow = DataToInspect.Rows[j];
                EditorControlType editorControlTip = GetEditorControl(flippedRow);
                // "txt" + j + 1 joins text, so row 2 gives "txt21", matching the row-then-column
                // names used for column 1.
                string ctrlName = "txt" + j + 1;
                Rectangle retCell = this.grid.GetCellBounds(j, 1);
                if (editorControlTip == EditorControlType.CheckBox)
                {
                    if (originalDataOnTheRow.ContainsKey(flippedRow))
                    {
                        string CellValue = originalDataOnTheRow[flippedRow];
                        CheckBox chkBox = new CheckBox();
                        editorControlsMap[chkBox] = new Point(j, 1);
                        chkBox.Name = ctrlName;
                        // The initial state comes from the value cached before the cell was
                        // blanked, not from the grid.
                        chkBox.Checked = CommonFunctions.ConvertToBool(CellValue);
                        chkBox.Left = retCell.Left + 1;
                        chkBox.Top = retCell.Top;
                        chkBox.Width = retCell.Width - 1;
                        chkBox.Height = retCell.Height - 1;
                        chkBox.Visible = true;
                        inEditMode = true;
                        chkBox.TabIndex = editCell.RowNumber;
                        chkBox.LostFocus += new EventHandler(txtEdit_LostFocus);
                        chkBox.KeyPress += new KeyPressEventHandler(grid_KeyPress);
                        chkBox.KeyDown += new KeyEventHandler(LotInformationCardForm_KeyDown);
                        this.grid.Controls.Add(chkBox);
                    }
                }
            }
        }

        private void updateCheckBoxValueToTheRow()
        {
            foreach (Control ctrl in editorControlsMap.Keys)
            {
                if (this.grid.Controls.Contains(ctrl))
                {
                    if (ctrl is CheckBox)
                    {
                        // Stored in the value column as 1 or 0.
                        DataToInspect.Rows[editorControlsMap[ctrl].X][editorControlsMap[ctrl].Y] = (ctrl as CheckBox).Checked ? 1 : 0;
                    }
                }
            }
        }

        /// <summary>
        /// Replay user button + up + down + left + right
        /// </summary>
        /// <param name="sender">All sender form window</param>
        /// <param name="e">all mouse event argument</param>
        private void grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (sender is DataGrid)
            {
                DataGrid grid = (DataGrid)sender;
                // Uses the current pointer position. Taps outside a cell, such as on headers or
                // background, are ignored.
                Point ClickPoint = grid.PointToClient(Control.MousePosition);
                DataGrid.HitTestInfo info = grid.HitTest(ClickPoint.X, ClickPoint.Y);
                if (info.Type == DataGrid.HitTestType.Cell)
                {
                    DataGridCell ChngCell = this.grid.CurrentCell;  // Ask for current cell index
                    ChngCell.RowNumber = info.Row;
                    ChngCell.ColumnNumber = info.Column;
                    // Setting the cell raises CurrentCellChanged, which saves and creates the
                    // editor for the tapped cell.
                    this.grid.CurrentCell = ChngCell;   // Set the cell to move
                }
            }
        }

        /// <summary>
        /// Global override function to display warning indicater.
        /// </summary>
        /// <param name="sender">Column style asking for the cell state</param>
        /// <param name="e">Cell to check and its resulting change type</param>
        private void tbCol_CheckCellContains(object sender, DataGridEnableEventArgs e)
        {
            try
            {
                DataRow flippedRow = DataToInspect.Rows[e.Row];
                DataColumn editColumn = controlOnTheRow[flippedRow];
                EditorControlType editorControlTip = NavTable.GetControlType(editColumn);

                // Text boxes are marked only in column 1, while combo rows are marked in every
                // value column. Checkbox rows are never marked.
                if ((e.Column == 1 && editorControlTip == EditorControlType.TextBox) || editorControlTip == EditorControlType.ComboBox)
                {
                    e.ChangeType = ChangeType.CanBeChanged;
                    // Always compares column 1 with the cached original, whatever column is being
                    // painted.
                    string CellValue = Convert.ToString(flippedRow[1]);
                    if (originalDataOnTheRow.ContainsKey(flippedRow))
                    {
                        // Different from the original, show as changed and yellow
                        if (0 != string.Compare(CellValue, originalDataOnTheRow[flippedRow]))
                        {
                            e.ChangeType = ChangeType.HasAvailableChange;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Runs while cells are painted, so errors go to the handler instead of stopping
                // the paint.
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
    }
}
