/*
 * Shows one document line at a time as a card of field/value rows and lets the user step through
 * the lines, scan barcodes and switch between take and place lines. When a line is chosen,
 * SetDataTable is called: flipRow turns the row's visible columns into a two-column table,
 * createKeyValueCardDetails draws that table, updateGridViewForm keeps an optional grid form on
 * the same row, and updateControls refreshes buttons, labels, totals and focus. CurrentRow, from
 * the base class, is the shared cursor that navigation, quantity checks and barcode handling all
 * read. When the line table has an "Action Type" column, navigation, auto-advance and the
 * remaining total only consider lines whose action type matches the current row. In this code,
 * action type 1 is treated as take and 2 as place.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.MenuManagement;

using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Common
{
    public class WMDMCardViewLinesForm : WMDMStandardFormBase
    {
        private DynamicHeaderControl dynamicHeaderControl1;
        private RemainingQuantityControl remainingQuantityControl1;
        private System.Windows.Forms.StatusBar statusBar1;
        private Panel pnlNavigation;
        private Panel pnlDetails;
        private Button btnNext;
        private Button btnPrevious;
        private Splitter splitter1;
        private Splitter splitter2;
        private DynamicLineDetailsControl dynamicLineDetailsControl1;
        private Panel pnlRows;
        private LinkLabel lbTakePlace;
        /// <summary>
        /// Field/value table built by flipRow from the current row; it is read by
        /// createKeyValueCardDetails and tryCalculateKeyLabelWidth.
        /// </summary>
        private DataTable dataToInspect;
        /// <summary>
        /// Optional grid form kept in step with this card; every use checks it for null, so the
        /// card also works without it.
        /// </summary>
        private WMDMStandardFormBase gridViewForm;

        private IContainer components = null;
        /// <summary>
        /// Set once the line table is known to carry an "Action Type" column. While true,
        /// navigation and totals stay within the current row's action type.
        /// </summary>
        private bool showTakePlace = false;
        /// <summary>
        /// True for take mode and false for place mode. updateControls resets it from the displayed
        /// row's action type, where 1 means take and 2 means place.
        /// </summary>
        private bool take = true;
        /// <summary>
        /// Last bin scanned in take mode, and placeBinCode the last one scanned in place mode.
        /// lbTakePlace_Click restores the matching one when the mode is switched.
        /// </summary>
        private BinBarcode takeBincode = null;
        private BinBarcode placeBinCode = null;

        /// <summary>
        /// Disposes the designer component container before the base form's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from the form's resource file. The order of the Controls.Add calls
        /// sets the z-order, which decides how the docked panels, splitters and header stack.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WMDMCardViewLinesForm));
            this.dynamicHeaderControl1 = new DynamicHeaderControl();
            this.remainingQuantityControl1 = new RemainingQuantityControl();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.pnlNavigation = new Panel();
            this.btnNext = new Button();
            this.btnPrevious = new Button();
            this.pnlDetails = new Panel();
            this.pnlRows = new Panel();
            this.splitter1 = new Splitter();
            this.splitter2 = new Splitter();
            this.dynamicLineDetailsControl1 = new DynamicLineDetailsControl();
            this.lbTakePlace = new LinkLabel();
            this.pnlNavigation.SuspendLayout();
            this.pnlDetails.SuspendLayout();
            this.SuspendLayout();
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
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // pnlNavigation
            // 
            resources.ApplyResources(this.pnlNavigation, "pnlNavigation");
            this.pnlNavigation.Controls.Add(this.btnNext);
            this.pnlNavigation.Controls.Add(this.btnPrevious);
            this.pnlNavigation.Name = "pnlNavigation";
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // btnPrevious
            // 
            resources.ApplyResources(this.btnPrevious, "btnPrevious");
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Click += new EventHandler(this.btnPrevious_Click);
            // 
            // pnlDetails
            // 
            resources.ApplyResources(this.pnlDetails, "pnlDetails");
            this.pnlDetails.Controls.Add(this.pnlRows);
            this.pnlDetails.Controls.Add(this.pnlNavigation);
            this.pnlDetails.Name = "pnlDetails";
            // 
            // pnlRows
            // 
            resources.ApplyResources(this.pnlRows, "pnlRows");
            this.pnlRows.Name = "pnlRows";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            // 
            // dynamicLineDetailsControl1
            // 
            resources.ApplyResources(this.dynamicLineDetailsControl1, "dynamicLineDetailsControl1");
            this.dynamicLineDetailsControl1.Name = "dynamicLineDetailsControl1";
            // 
            // lbTakePlace
            // 
            resources.ApplyResources(this.lbTakePlace, "lbTakePlace");
            this.lbTakePlace.Name = "lbTakePlace";
            this.lbTakePlace.TabStop = false;
            this.lbTakePlace.Click += new EventHandler(this.lbTakePlace_Click);
            // 
            // WMDMCardViewLinesForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlDetails);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.remainingQuantityControl1);
            this.Controls.Add(this.lbTakePlace);
            this.Controls.Add(this.dynamicHeaderControl1);
            this.Controls.Add(this.splitter2);
            this.Controls.Add(this.dynamicLineDetailsControl1);
            this.Controls.Add(this.statusBar1);
            this.Name = "WMDMCardViewLinesForm";
            this.KeyDown += new KeyEventHandler(this.WMDMCardViewLinesForm_KeyDown);
            this.pnlNavigation.ResumeLayout(false);
            this.pnlDetails.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public WMDMCardViewLinesForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the base-class slots (data set, common fields, controls, controller) before
        /// anything reads them, then shows the first line. Controller must be set first, because
        /// tryToGetFirstRow calls Controller.GetDefaultTakePlackVlaue. GridViewForm is not set yet
        /// at this point, so the first display is not mirrored to a grid.
        /// </summary>
        public WMDMCardViewLinesForm(MenuForm menuFormContext, FormForScanQuantity formForScanQuantity, NavDataSet dataSetFromNav, CommonLineFields commonFields, WMDMStandardController controller)
        {
            InitializeComponent();

            this.DataSetFromNav = dataSetFromNav;
            this.CommonFields = commonFields;
            this.MenuFormContext = menuFormContext;
            this.CurrentFormForQuantityBehavior = formForScanQuantity;
            this.RemainingQuantityControl = this.remainingQuantityControl1;
            this.HeaderDetailsControl = this.dynamicHeaderControl1;
            this.StatusBar = this.statusBar1;
            this.LineDetailsControl = this.dynamicLineDetailsControl1;
            this.Controller = controller;

            InitializeStandardMenu();

            EnvironmentAwareForm.TouchAllControlsOnThisThread(this);

            ConfigManager cfg = ConfigManager.Instance;

            this.ConfigureCommon(cfg);

            // Copies the controller view's bin setting onto the form before the first row is
            // displayed.
            IgnoreBins = controller.View.IgnoreBins;

            this.tryToGetFirstRow();
        }

        /// <summary>
        /// Exposes the field/value table so that other code can read or replace what the card
        /// shows.
        /// </summary>
        public DataTable DataToInspect
        {
            get
            {
                return this.dataToInspect;
            }
            set
            {
                this.dataToInspect = value;
            }
        }

        public WMDMStandardFormBase GridViewForm
        {
            get
            {
                return this.gridViewForm;
            }
            set
            {
                this.gridViewForm = value;
            }
        }

        /// <summary>
        /// Central entry for showing a line. A null row falls back to the first take, place or
        /// plain line. When the fallback finds a row, tryToGetFirstRow has already called
        /// SetDataTable with it, so the card is built by that inner call and built again here. Grid
        /// syncing and updateControls run even when no row was found.
        /// </summary>
        public void SetDataTable(DataRow row)
        {
            DataRow theRow = row;

            if (row == null)
            {
                theRow = tryToGetFirstRow();
            }

            if (theRow != null)
            {
                flipRow(theRow);
                this.createKeyValueCardDetails();
            }

            updateGridViewForm(theRow);

            this.updateControls();
        }

        /// <summary>
        /// Mirrors the displayed row into the grid form: it selects the row in its data grid,
        /// remembers its line number and sets its CurrentRow. It does nothing when the row, the
        /// form or its grid is null.
        /// </summary>
        private void updateGridViewForm(DataRow row)
        {
            if (row != null && this.GridViewForm != null && this.GridViewForm.DocumentDataGrid != null)
            {
                DataGridManager.SelectRow(this.GridViewForm.DocumentDataGrid, row);
                this.GridViewForm.LastSelectedLineNo = NavTable.GetLineNo(row);
                this.GridViewForm.CurrentRow = row;
            }
        }

        /// <summary>
        /// Rebuilds the key/value rows from DataToInspect. Any failure goes to the shared exception
        /// handler instead of propagating.
        /// </summary>
        private void createKeyValueCardDetails()
        {
            try
            {
                // Disposing a child removes it from pnlRows, so the loop runs backwards to keep
                // the remaining indices valid. The Clear that follows empties anything left.
                for (int c = this.pnlRows.Controls.Count - 1; c >= 0; c--)
                    this.pnlRows.Controls[c].Dispose();
                this.pnlRows.Controls.Clear();

                // This control is never added. It only supplies the key label font used to measure
                // the widest key.
                KeyValueControl headerRow = new KeyValueControl();
                Font font = headerRow.KeyLabelFont;
                int longestWidth = this.tryCalculateKeyLabelWidth(font);

                if (this.DataToInspect != null)
                {
                    // Docked-top controls added later take the upper position, so adding the rows
                    // in reverse puts DataToInspect's first field at the top of the panel.
                    for (int i = this.DataToInspect.Rows.Count - 1; i >= 0; i--)
                    {
                        DataRow rw = this.DataToInspect.Rows[i];
                        KeyValueControl aRow = new KeyValueControl();
                        string rowKey = Convert.ToString(rw[0]);

                        // Every key is shown with a trailing colon. A key that already ends in
                        // one, such as "Bin:", is left as it is.
                        if (!rowKey.EndsWith(":"))
                            rowKey += ":";

                        aRow.SetKeyValue(rowKey, Convert.ToString(rw[1]));
                        // All rows share one key width so that the values line up in a column.
                        aRow.KeyLabelWidth = longestWidth;
                        aRow.Dock = DockStyle.Top;

                        this.pnlRows.Controls.Add(aRow);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Pivots the row: each column whose "visible" extended property is true becomes one
        /// Field/Value row, labelled with the column caption. Columns without that property, and
        /// the "Scanned" column, are skipped. It also makes the row the CurrentRow, which the
        /// navigation methods rely on.
        /// </summary>
        private void flipRow(DataRow row)
        {
            NavTable columnHeaderAndValue = new NavTable();
            DataColumn headerColumn = new DataColumn("Field", System.Type.GetType("System.String"));
            DataColumn valueColumn = new DataColumn("Value");

            columnHeaderAndValue.Columns.Add(headerColumn);
            columnHeaderAndValue.Columns.Add(valueColumn);

            DataColumn column;
            bool visible;
            EditorControlType controlType;
            DataRow newRow;

            foreach (DataColumn col in row.Table.Columns)
            {
                column = col;

                if (column.ExtendedProperties.ContainsKey("visible"))
                {
                    visible = Convert.ToBoolean(column.ExtendedProperties["visible"]);

                    if (visible)
                    {
                        if (column.ColumnName != "Scanned")
                        {
                            controlType = NavTable.GetControlType(column);

                            newRow = columnHeaderAndValue.NewRow();
                            newRow[headerColumn] = column.Caption;
                            newRow[valueColumn] = row[column];

                            // Only columns with no editor control type get their raw value
                            // translated. All other values are shown as stored.
                            if (controlType == EditorControlType.None)
                            {   // those tricky fields that need
                                // deciphering
                                if (column.ExtendedProperties.ContainsKey("fieldtype"))
                                {
                                    string fieldType = Convert.ToString(column.ExtendedProperties["fieldtype"]);

                                    switch (fieldType)
                                    {
                                        // Boolean fields are shown with the localized yes/no
                                        // strings in place of the stored value.
                                        case "b":

                                            newRow[valueColumn] = CommonFunctions.ConvertToBool(Convert.ToString(row[column])) ? resn.string_yes : resn.string_no;

                                            break;
                                        // Option fields store an index into the column's
                                        // comma-separated option string. For example, with options
                                        // "A,B,C" and a stored value 1, the card shows "B".
                                        case "o":

                                            string strOption = NavTable.GetOptionString(column);
                                            string[] options = strOption.Split(',');
                                            newRow[valueColumn] = options[Convert.ToInt32(row[column])];

                                            break;
                                    }
                                }
                            }

                            columnHeaderAndValue.Rows.Add(newRow);
                        }
                    }
                }
            }

            CurrentRow = row;
            this.DataToInspect = columnHeaderAndValue;
        }

        /// <summary>
        /// Returns the next line after CurrentRow in the line table. When take/place is active,
        /// only a line with the same action type counts. When nothing follows, it returns
        /// CurrentRow itself, which callers treat as "at the end". getCurrentRowPosition returns 0
        /// for a row it cannot find, so the search then starts at index 1.
        /// </summary>
        private DataRow getNextRow()
        {
            DataRow pointToThisRow = this.CurrentRow;
            int pos = 0;

            if (this.CurrentRow != null)
            {
                if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null && this.DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    pos = getCurrentRowPosition();

                    for (int i = pos + 1; i < this.DataSetFromNav.LineTable.Rows.Count; i++)
                    {
                        DataRow findThis = this.DataSetFromNav.LineTable.Rows[i];

                        if (showTakePlace && findThis.Table.Columns.Contains("Action Type"))
                        {
                            if (Convert.ToInt32(this.CurrentRow["Action Type"]) == Convert.ToInt32(findThis["Action Type"]))
                            {
                                pointToThisRow = findThis;
                                break;
                            }
                        }
                        else
                        {
                            pointToThisRow = findThis;
                            break;
                        }
                    }
                }
            }

            return pointToThisRow;
        }

        /// <summary>
        /// Mirror of getNextRow, searching backwards from the current position. It returns
        /// CurrentRow when no earlier matching line exists, which is always the case at index 0.
        /// </summary>
        private DataRow getPrevious()
        {
            DataRow pointToThisRow = this.CurrentRow;
            int pos = 0;

            if (this.CurrentRow != null)
            {
                if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null && this.DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    pos = getCurrentRowPosition();

                    for (int i = pos - 1; i >= 0; i--)
                    {
                        DataRow findThis = this.DataSetFromNav.LineTable.Rows[i];

                        if (showTakePlace && findThis.Table.Columns.Contains("Action Type"))
                        {
                            if (Convert.ToInt32(this.CurrentRow["Action Type"]) == Convert.ToInt32(findThis["Action Type"]))
                            {
                                pointToThisRow = findThis;
                                break;
                            }
                        }
                        else
                        {
                            pointToThisRow = findThis;
                            break;
                        }
                    }
                }
            }

            return pointToThisRow;
        }

        /// <summary>
        /// Moves to the previous line only when getPrevious found a different row, so pressing the
        /// button at the start does nothing.
        /// </summary>
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow previous = getPrevious();

                if (previous != null)
                {
                    if (previous != this.CurrentRow)
                    {
                        this.SetDataTable(previous);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Moves to the next line only when getNextRow found a different row. Errors go to the
        /// shared exception handler.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                DataRow next = getNextRow();

                if (next != null)
                {
                    if (next != this.CurrentRow)
                    {
                        this.SetDataTable(next);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// On first display it refreshes the header and remaining total, loads the first line if
        /// the constructor built no card, and then sets up the controls.
        /// </summary>
        public override void OnFirstLoad()
        {
            try
            {
                this.tryToCreateHeaderAndRemaining();

                if (this.DataToInspect == null)
                    this.tryToGetFirstRow();

                this.updateControls();
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Refreshes everything that depends on CurrentRow. A navigation button is disabled when
        /// its search returns CurrentRow itself. For example, at the last line of its action type,
        /// getNextRow returns the same row and Next is greyed out.
        /// </summary>
        private void updateControls()
        {
            try
            {
                this.btnPrevious.Enabled = true;
                this.btnNext.Enabled = true;

                // Each button takes half the navigation panel's width, so the two sit side by
                // side.
                this.btnPrevious.Width = this.pnlNavigation.Width / 2;
                this.btnNext.Width = this.pnlNavigation.Width / 2;

                DataRow row = getPrevious();

                if (CurrentRow == row)
                {
                    this.btnPrevious.Enabled = false;
                }

                row = getNextRow();

                if (CurrentRow == row)
                {
                    this.btnNext.Enabled = false;
                }

                if (this.CommonFields != null && this.LineDetailsControl != null)
                {
                    this.LineDetailsControl.QuantityCaptionLabel.Text = this.CommonFields.QuantityToProcessColumn;
                }

                if (this.CurrentRow != null && this.LineDetailsControl != null)
                {
                    LineDetailsControl.UpdateWithRow(CurrentRow);
                }

                // Once a row with an "Action Type" column is seen, take/place mode stays on,
                // because nothing here sets it back to false. Action type values other than 1 or 2
                // leave the mode unchanged.
                if (this.CurrentRow != null && this.CurrentRow.Table.Columns.Contains("Action Type"))
                {
                    this.showTakePlace = true;

                    int iActionType = Convert.ToInt32(this.CurrentRow["Action Type"]);

                    if (iActionType == 1)
                        take = true;
                    else if (iActionType == 2)
                        take = false;
                }

                this.lbTakePlace.Visible = this.showTakePlace;
                this.setTakePlaceLabel();

                this.tryToCreateHeaderAndRemaining();
                this.UpdateStatusBar();

                this.SetEnabledStates();

                // Focus goes to Next, then Previous, then the change-quantity button, so Enter or
                // a key press always lands on a usable control.
                if (btnNext.Enabled)
                {
                    btnNext.Focus();
                }
                else if (btnPrevious.Enabled)
                {
                    btnPrevious.Focus();
                }
                else
                {
                    Button change = this.LineDetailsControl.ChangeQuantityButton;
                    change.Focus();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Shows the take or place caption from resources. When take/place is off, the label text
        /// is left as it was.
        /// </summary>
        private void setTakePlaceLabel()
        {
            if (this.showTakePlace)
            {
                if (this.take)
                {
                    lbTakePlace.Text = resn.reclass_10;
                }
                else
                {
                    lbTakePlace.Text = resn.reclass_11;
                }
            }
        }

        /// <summary>
        /// Sets the window caption. A null or empty title keeps the current caption.
        /// </summary>
        public void SetFormTitle(string formTitle)
        {
            try
            {
                if (!string.IsNullOrEmpty(formTitle))
                {
                    this.Text = formTitle;
                }                
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Refreshes the header only when a header table and header control exist, then
        /// recalculates the remaining total.
        /// </summary>
        private void tryToCreateHeaderAndRemaining()
        {
            try
            {
                if (this.DataSetFromNav != null && this.DataSetFromNav.HeaderTable != null &&
                    this.HeaderDetailsControl != null)
                {
                    this.HeaderDetailsControl.UpdateDisplay();
                }

                if (this.RemainingQuantityControl != null)
                {
                    this.UpdateTotalQtyRemaining();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Picks the starting line. When the table has action types, the controller's default
        /// decides whether the first take (1) or first place (2) line is used; otherwise row 0 is
        /// used. The row is displayed before it is returned. It returns null for an empty table,
        /// when no line matches, or after a handled error.
        /// </summary>
        private DataRow tryToGetFirstRow()
        {
            DataRow row = null;

            try
            {
                if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null &&
                    this.DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    bool hasActionType;
                    bool enableTakePlace;
                    bool defaultToTake;
                    // The controller reports whether action types exist, whether the take/place
                    // link may be used, and which mode to start in.
                    this.Controller.GetDefaultTakePlackVlaue(out hasActionType, out enableTakePlace, out defaultToTake);

                    this.showTakePlace = hasActionType;
                    this.lbTakePlace.Visible = hasActionType;
                    this.lbTakePlace.Enabled = enableTakePlace;

                    if (hasActionType)
                    {
                        if (defaultToTake)
                        {
                            row = this.getFirstTakeLine();
                        }
                        else
                        {
                            row = this.getFirstPlaceLine();
                        }
                    }
                    else
                    {
                        row = this.DataSetFromNav.LineTable.Rows[0];
                    }

                    if (row != null)
                        this.SetDataTable(row);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }

            return row;
        }

        /// <summary>
        /// Finds the pixel width for the key column. Each time a key measures wider than the width
        /// stored so far, the stored width becomes that measurement plus 8. For example, keys
        /// measuring 50 and 55 give 58, because 55 is not wider than 58. An empty table falls back
        /// to 80.
        /// </summary>
        private int tryCalculateKeyLabelWidth(Font font)
        {
            int longestWidth = 0;

            if (this.DataToInspect != null)
            {
                foreach (DataRow rw in this.DataToInspect.Rows)
                {
                    SizeF size = ScreenScalingHelpers.MeasureText(this, Convert.ToString(rw[0]), font);

                    if (longestWidth < size.Width)
                    {
                        longestWidth = (int)size.Width + 8;
                    }
                }
            }

            if (longestWidth == 0)
                longestWidth = 80;

            return longestWidth;
        }

        /// <summary>
        /// Handles a scanned barcode. The controller first receives the current mode and row, then
        /// may stop further handling by returning false from HandleBarcodeWorkflow. Text that
        /// BarcodeFactory cannot turn into a barcode is ignored without refreshing the form.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                bool keepProcessing = true;

                Controller.SetCurrentValuesToForm(take, CurrentRow);

                Barcode.Barcode barcode1 = BarcodeFactory.getBarcodeWithContext(barcode, this, false);

                if (null != barcode1)
                {
                    if (this.Controller != null)
                    {
                        keepProcessing = this.Controller.HandleBarcodeWorkflow(barcode1);
                    }

                    if (barcode1 is BinBarcode && keepProcessing)
                    {
                        BinBarcode bin = barcode1 as BinBarcode;

                        // A bin scan is remembered separately for take and place, so each mode
                        // keeps its own bin when the user switches.
                        if (showTakePlace)
                        {
                            if (take)
                            {
                                takeBincode = bin;
                            }
                            else
                            {
                                placeBinCode = bin;
                            }
                        }

                        this.CurrentBinBarcode = bin;
                        this.UpdateStatusBar();
                    }

                    // An item scan refreshes the card and, depending on configuration, may advance
                    // to the next open line.
                    if (barcode1 is ItemBarcode && keepProcessing)
                    {
                        this.UpdateRowToDisplay();
                    }

                    this.updateControls();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Reads "card_view_scan_behavior" (default 0). In AutoAdvance mode it moves to the next
        /// line that still has open quantity; otherwise it redisplays the current row, for example
        /// to show the updated quantities.
        /// </summary>
        public void UpdateRowToDisplay()
        {
            CardViewScanBehavior scanCorrect = (CardViewScanBehavior)ConfigManager.Instance.GetValueAsInt("card_view_scan_behavior", 0);
                
            DataRow row = this.CurrentRow;

            if (scanCorrect == CardViewScanBehavior.AutoAdvance)
            {
                if (row != null)
                {
                    row = this.autoFindNextRow(row);
                }
            }

            this.SetDataTable(row);
        }

        /// <summary>
        /// Searches from the current position, the current row included, to the end of the table,
        /// then wraps to the start. It returns the first line with open quantity and, in take/place
        /// mode, the same action type. If none is found, the source row is kept. Because the search
        /// starts at the current row, a row that is still open stays selected.
        /// </summary>
        private DataRow autoFindNextRow(DataRow sourceRow)
        {
            DataRow returnRow = sourceRow;
            bool foundPoint = false;
            int pos = 0;

            if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null &&
                this.DataSetFromNav.LineTable.Rows.Count > 0)
            {
                pos = getCurrentRowPosition();

                for (int i = pos; i < this.DataSetFromNav.LineTable.Rows.Count; i++)
                {
                    DataRow trgetRow = this.DataSetFromNav.LineTable.Rows[i];

                    if (checkRemainingQuantityAndActionType(returnRow, trgetRow))
                    {
                        returnRow = trgetRow;
                        foundPoint = true;

                        break;
                    }
                }

                if (!foundPoint)
                {
                    for (int i = 0; i < pos; i++)
                    {
                        DataRow trgetRow = this.DataSetFromNav.LineTable.Rows[i];

                        if (checkRemainingQuantityAndActionType(returnRow, trgetRow))
                        {
                            returnRow = trgetRow;
                            break;
                        }
                    }
                }
            }

            return returnRow;
        }

        /// <summary>
        /// Returns the index of CurrentRow in the line table, compared by reference. It returns 0
        /// when the row is not in the table.
        /// </summary>
        private int getCurrentRowPosition()
        {
            int pos = 0;

            for (int i = 0; i < this.DataSetFromNav.LineTable.Rows.Count; i++)
            {
                if (this.CurrentRow == this.DataSetFromNav.LineTable.Rows[i])
                {
                    pos = i;
                    break;
                }
            }

            return pos;
        }

        /// <summary>
        /// A line counts as open when quantity exceeds remaining plus to-handle. For example, 10
        /// &gt; 4 + 5 is open, while 10 &gt; 4 + 6 is not. In take/place mode, a line with a
        /// different action type is rejected even when it is open.
        /// </summary>
        private bool checkRemainingQuantityAndActionType(DataRow sourceRow, DataRow targetRow)
        {
            bool returnVal = false;

            decimal quantity = 0;
            decimal quantityRemaining = 0;
            decimal quantityToHandle = 0;

            this.getQuantitiesFromRow(targetRow, out quantity, out quantityRemaining, out quantityToHandle);

            if (quantity > (quantityRemaining + quantityToHandle))
            {
                returnVal = true;
            }

            if (showTakePlace)
            {
                if (Convert.ToInt32(sourceRow["Action Type"]) != Convert.ToInt32(targetRow["Action Type"]))
                {
                    returnVal = false;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Changes quantity through the grid form's controller, or the grid form itself if there is
        /// none, and then redisplays the grid's current row. It does nothing without a grid form.
        /// </summary>
        public override void ChangeQuantityOnSelectedLine()
        {
            if (this.GridViewForm != null)
            {
                if (this.GridViewForm.Controller != null)
                {
                    this.GridViewForm.Controller.ChangeQuantityOnSelectedLine();
                }
                else
                {
                    this.GridViewForm.ChangeQuantityOnSelectedLine();
                }

                this.SetDataTable(this.GridViewForm.CurrentRow);
            }
        }

        /// <summary>
        /// Enter changes the quantity through this form's controller, or through the grid form when
        /// there is no controller; Escape closes the card. Keys already marked handled are ignored.
        /// </summary>
        private void WMDMCardViewLinesForm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (!e.Handled)
                {
                    if (e.KeyCode == System.Windows.Forms.Keys.Enter)
                    {
                        if (this.Controller != null)
                        {
                            this.Controller.ChangeQuantityOnSelectedLine();
                        }
                        else
                        {
                            if (this.GridViewForm != null)
                            {
                                this.GridViewForm.ChangeQuantityOnSelectedLine();
                            }
                        }
                    }
                    else
                    {
                        if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                        {
                            this.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Chooses the row to show in order: the row with that document line number, then the
        /// grid's current row, then the grid's selected row. It does nothing if all three are null.
        /// </summary>
        public override void UpdateDisplay(int iLineNumber)
        {
            DataRow rowByDocumentLineNumber = this.GetRowByDocumentLineNumber(iLineNumber);
            if (rowByDocumentLineNumber == null && this.GridViewForm != null && this.GridViewForm.CurrentRow != null)
            {
                rowByDocumentLineNumber = this.GridViewForm.CurrentRow;
            }
            if (rowByDocumentLineNumber == null && this.GridViewForm != null && this.GridViewForm.DocumentDataGrid != null)
            {
                rowByDocumentLineNumber = DataGridManager.GetSelectedRow(this.GridViewForm.DocumentDataGrid);
            }
            if (rowByDocumentLineNumber != null)
            {
                this.SetDataTable(rowByDocumentLineNumber);
            }
        }

        /// <summary>
        /// Switches between take and place. It picks the new mode, finds the matching line for the
        /// same item in another bin, and displays it. It then restores the bin scanned earlier for
        /// that mode. SetDataTable runs updateControls, which resets take from the displayed row's
        /// action type, so the mode follows whichever row is actually shown.
        /// </summary>
        private void lbTakePlace_Click(object sender, EventArgs e)
        {
            try
            {
                this.take = this.getTakePlaceMode();
                this.setTakePlaceLabel();

                DataRow row = this.findTakeOrPlaceRow();

                this.SetDataTable(row);
                
                if (this.showTakePlace)
                {
                    if (this.take)
                    {
                        this.CurrentBinBarcode = this.takeBincode;
                    }
                    else
                    {
                        this.CurrentBinBarcode = this.placeBinCode;
                    }
                }

                this.updateGridViewForm(row);
                this.UpdateStatusBar();
            }
            catch (Exception ex)
            {
                ExceptionHandler handler = ExceptionHandler.GetExceptionHandler();
                handler.HandleException(ex);
            }
        }

        /// <summary>
        /// Flips the current mode, but forces place when the table has place lines and no take
        /// lines. For example, with take=false and only place lines, the result stays false.
        /// </summary>
        private bool getTakePlaceMode()
        {
            bool taking = !this.take;
            bool foundTake = false;
            bool foundPlace = false;

            if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null && this.DataSetFromNav.LineTable.Rows.Count > 0)
            {
                for (int i = 0; i < this.DataSetFromNav.LineTable.Rows.Count; i++)
                {
                    DataRow row = this.DataSetFromNav.LineTable.Rows[i];

                    if (row.Table.Columns.Contains("Action Type"))
                    {
                        int iActionType = Convert.ToInt32(row["Action Type"]);

                        if (iActionType == 1)
                            foundTake = true;
                        else if (iActionType == 2)
                            foundPlace = true;
                    }
                }
            }

            if (!foundTake && foundPlace)
            {
                taking = false;
            }

            return taking;
        }

        /// <summary>
        /// Looks for a line with the same item (ignoring case), a different bin and a different
        /// action type from the current row. It returns the first match, or the current row when
        /// there is none.
        /// </summary>
        private DataRow findTakeOrPlaceRow()
        {
            DataRow foundRow = this.CurrentRow;

            string item = NavTable.GetItem(this.CurrentRow);
            string bin = NavTable.GetBin(this.CurrentRow);

            if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null && this.DataSetFromNav.LineTable.Rows.Count > 0)
            {
                for (int i = 0; i < this.DataSetFromNav.LineTable.Rows.Count; i++)
                {
                    DataRow row = this.DataSetFromNav.LineTable.Rows[i];

                    string rowItem = NavTable.GetItem(row);
                    string rowBin = NavTable.GetBin(row);

                    if (rowItem.Equals(item, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (!bin.Equals(rowBin, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (Convert.ToInt32(foundRow["Action Type"]) != Convert.ToInt32(row["Action Type"]))
                            {
                                foundRow = row;
                                break;
                            }
                        }
                    }
                }
            }

            return foundRow;
        }

        /// <summary>
        /// Adds up quantity minus (remaining + to-handle) over all lines, or only over lines with
        /// the current row's action type in take/place mode. The sum is formatted into the
        /// remaining-quantity message. For example, two lines giving 3 and 2 show a total of 5.
        /// </summary>
        public override void UpdateTotalQtyRemaining()
        {
            if (this.RemainingQuantityControl != null)
            {
                decimal totalQtyRemaining = 0;
                decimal quantity;
                decimal quantityRemaining;
                decimal quantityToHandle;

                if (this.DataSetFromNav != null)
                {
                    foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
                    {
                        if (this.showTakePlace && row.Table.Columns.Contains("Action Type") &&
                            Convert.ToInt32(this.CurrentRow["Action Type"]) != Convert.ToInt32(row["Action Type"]))
                        {
                            continue;
                        }

                        this.getQuantitiesFromRow(row, out quantity, out quantityRemaining, out quantityToHandle);
                        totalQtyRemaining += quantity - (quantityRemaining + quantityToHandle);
                    }
                }

                this.RemainingQuantityControl.SetMessage(string.Format(this.totalRemainingMessage, totalQtyRemaining));
            }
        }

        /// <summary>
        /// First line whose action type text is "2", treated as a place line.
        /// </summary>
        private DataRow getFirstPlaceLine()
        {
            return this.getFirstSpecifiedLine("2");
        }

        /// <summary>
        /// First line whose action type text is "1", treated as a take line.
        /// </summary>
        private DataRow getFirstTakeLine()
        {
            return this.getFirstSpecifiedLine("1");
        }

        /// <summary>
        /// Compares the action type as text against the given value and returns the first matching
        /// row. It returns null when the table is empty, has no "Action Type" column, or has no
        /// matching row.
        /// </summary>
        private DataRow getFirstSpecifiedLine(string actionType)
        {
            DataRow desiredLine = null;

            if (this.DataSetFromNav != null && this.DataSetFromNav.LineTable != null &&
                this.DataSetFromNav.LineTable.Rows != null && this.DataSetFromNav.LineTable.Rows.Count > 0)
            {
                if (this.DataSetFromNav.LineTable.Columns.Contains("Action Type"))
                {
                    foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
                    {
                        if (Convert.ToString(row["Action Type"]).Equals(actionType, StringComparison.InvariantCultureIgnoreCase))
                        {
                            desiredLine = row;
                            break;
                        }
                    }
                }
            }

            return desiredLine;
        }
   }
}
