/*
 * Runs one inventory count sheet on a handheld form: it loads a page of count lines through
 * InventoryCountDataManager into a DataGrid, lets the user page through them, and turns scans and
 * menu actions into server calls. changePage, isOnCountSheet and handleLicenseBarcode each replace
 * DataSetFromNav. updateHeaderDetails then reads page number, page count and found tag from the
 * header row. UpdateDisplay rebinds the grid, selects the first row and goes through OnRowSelect
 * to UpdateDetailView and SetEnabledStates. Bin and tag scans store a location context in
 * CurrentBinBarcode and m_bcCurrentTag, which item and license plate scans use. That context is
 * cleared after a count when the clear_bin setting is on. The constructor only prepares state;
 * OnFirstLoad fetches the first page.
 */
namespace SOLRIFEN.WMDM.PhysicalInventory
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using SOLRIFEN.WMDM.Common;

    using SOLRIFEN.WMDM.LicensePlating;
    using SOLRIFEN.WMDM.Common.ItemControl;
    using SOLRIFEN.WMDM.Common.Barcode;
    using SOLRIFEN.WMDM.Common.Extensibility;
    using SOLRIFEN.WMDM.Common.MenuManagement;
    

    /// <summary>
    /// The barcode input form.
    /// </summary>
    public class InventoryCountSheetForm : WMDMStandardFormBase
    {

        #region Member fields
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlSheetName;
        private System.Windows.Forms.Label lblSheetNameKey;
        private System.Windows.Forms.Splitter splitTopBottom;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Panel pnlSerialNumber;
        private System.Windows.Forms.Label lblSerialLotNumber;
        private System.Windows.Forms.Button btnUpdateSerialLotNo;
        private System.Windows.Forms.Label lblSerialLotNumberKey;
        private System.Windows.Forms.Panel pnlQtyCounted;
        private System.Windows.Forms.Label lblCountedQty;
        private System.Windows.Forms.Button btnUpdateCountedQty;
        private System.Windows.Forms.Label lblCountedQtyKey;
        private System.Windows.Forms.Panel pnlList;
        private System.Windows.Forms.Panel pnlNavigation;
        private System.Windows.Forms.Button btnLast;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.Button btnFirst;
        /// <summary>
        /// Page box: pressing Enter in it or leaving it runs edtPageNumber_LostFocus, which jumps
        /// to the typed page. UpdateDisplay writes the header page number back into it.
        /// </summary>
        private System.Windows.Forms.TextBox edtPageNumber;
        private System.Windows.Forms.Label lblSheetName;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miClose;
        private System.Windows.Forms.MenuItem miMenu;
        private System.Windows.Forms.MenuItem miPost;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem miShowLicensePlates;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem miRefresh;
        private System.Windows.Forms.MenuItem miComment;
        private System.Windows.Forms.MenuItem menuItem2;
        /// <summary>
        /// Count line grid. It is also registered as DocumentDataGrid, so the base form and this
        /// class work on the same control, and it is rebound whenever the line table is replaced.
        /// </summary>
        private System.Windows.Forms.DataGrid dgCountLines;
        /// <summary>
        /// Clicking this picture toggles the serial/lot panel, and the description label follows
        /// its visibility.
        /// </summary>
        private System.Windows.Forms.PictureBox hideCollapseButton;
        private System.Windows.Forms.MenuItem miDeleteLine;
        private System.Windows.Forms.MenuItem menuItem4;
        /// <summary>
        /// Enabled only when the loaded line table has rows and contains the expected quantity
        /// columns; see SetEnabledStates.
        /// </summary>
        private System.Windows.Forms.MenuItem miShowHideExpected;

        /// <summary>
        /// Gateway for every server operation on the sheet: page fetches, line lookups, quantity
        /// and comment updates, license plate scans, deletes and posting. Each call is given
        /// m_sSheetName.
        /// </summary>
        private InventoryCountDataManager m_DataManager;
        /// <summary>
        /// Last scanned tag. Its bin and shelf take precedence over CurrentBinBarcode for item
        /// scans. A valid bin scan sets it to null, and it is also cleared after a count when
        /// m_bClearBinOnScan is set.
        /// </summary>
        private TagBarcode m_bcCurrentTag;

        /// <summary>
        /// Read from the "clear_bin" setting, default true. When true, the bin and tag context is
        /// dropped after each count, so with bins required every item scan must be preceded by a
        /// fresh bin or tag scan.
        /// </summary>
        private bool m_bClearBinOnScan = true;
        /// <summary>
        /// Sheet number sent with every data manager call. It is set from the constructor's barcode
        /// and replaced whenever another count sheet barcode is scanned.
        /// </summary>
        private string m_sSheetName = "";
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit dispose, not from a
            // finalizer, and only if one was created.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies their localized text and layout from the form's
        /// resources. The form, the grid, the page box and the action and navigation buttons all
        /// send KeyDown to handleKeyDown, so Enter and Escape act the same wherever focus is.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InventoryCountSheetForm));
            this.pnlSheetName = new System.Windows.Forms.Panel();
            this.lblSheetName = new System.Windows.Forms.Label();
            this.lblSheetNameKey = new System.Windows.Forms.Label();
            this.splitTopBottom = new System.Windows.Forms.Splitter();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pnlSerialNumber = new System.Windows.Forms.Panel();
            this.lblSerialLotNumber = new System.Windows.Forms.Label();
            this.btnUpdateSerialLotNo = new System.Windows.Forms.Button();
            this.lblSerialLotNumberKey = new System.Windows.Forms.Label();
            this.pnlQtyCounted = new System.Windows.Forms.Panel();
            this.lblCountedQty = new System.Windows.Forms.Label();
            this.btnUpdateCountedQty = new System.Windows.Forms.Button();
            this.lblCountedQtyKey = new System.Windows.Forms.Label();
            this.hideCollapseButton = new System.Windows.Forms.PictureBox();
            this.pnlList = new System.Windows.Forms.Panel();
            this.dgCountLines = new System.Windows.Forms.DataGrid();
            this.pnlNavigation = new System.Windows.Forms.Panel();
            this.edtPageNumber = new System.Windows.Forms.TextBox();
            this.btnLast = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnFirst = new System.Windows.Forms.Button();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miRefresh = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miShowLicensePlates = new System.Windows.Forms.MenuItem();
            this.miShowHideExpected = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miComment = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miDeleteLine = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.miPost = new System.Windows.Forms.MenuItem();
            this.pnlSheetName.SuspendLayout();
            this.pnlSerialNumber.SuspendLayout();
            this.pnlQtyCounted.SuspendLayout();
            this.pnlList.SuspendLayout();
            this.pnlNavigation.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSheetName
            // 
            this.pnlSheetName.Controls.Add(this.lblSheetName);
            this.pnlSheetName.Controls.Add(this.lblSheetNameKey);
            resources.ApplyResources(this.pnlSheetName, "pnlSheetName");
            this.pnlSheetName.Name = "pnlSheetName";
            // 
            // lblSheetName
            // 
            resources.ApplyResources(this.lblSheetName, "lblSheetName");
            this.lblSheetName.Name = "lblSheetName";
            // 
            // lblSheetNameKey
            // 
            resources.ApplyResources(this.lblSheetNameKey, "lblSheetNameKey");
            this.lblSheetNameKey.Name = "lblSheetNameKey";
            // 
            // splitTopBottom
            // 
            resources.ApplyResources(this.splitTopBottom, "splitTopBottom");
            this.splitTopBottom.Name = "splitTopBottom";
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // pnlSerialNumber
            // 
            this.pnlSerialNumber.Controls.Add(this.lblSerialLotNumber);
            this.pnlSerialNumber.Controls.Add(this.btnUpdateSerialLotNo);
            this.pnlSerialNumber.Controls.Add(this.lblSerialLotNumberKey);
            resources.ApplyResources(this.pnlSerialNumber, "pnlSerialNumber");
            this.pnlSerialNumber.Name = "pnlSerialNumber";
            // 
            // lblSerialLotNumber
            // 
            resources.ApplyResources(this.lblSerialLotNumber, "lblSerialLotNumber");
            this.lblSerialLotNumber.Name = "lblSerialLotNumber";
            // 
            // btnUpdateSerialLotNo
            // 
            resources.ApplyResources(this.btnUpdateSerialLotNo, "btnUpdateSerialLotNo");
            this.btnUpdateSerialLotNo.Name = "btnUpdateSerialLotNo";
            this.btnUpdateSerialLotNo.Click += new System.EventHandler(this.btnUpdateSerialNo_Click);
            this.btnUpdateSerialLotNo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // lblSerialLotNumberKey
            // 
            resources.ApplyResources(this.lblSerialLotNumberKey, "lblSerialLotNumberKey");
            this.lblSerialLotNumberKey.Name = "lblSerialLotNumberKey";
            // 
            // pnlQtyCounted
            // 
            this.pnlQtyCounted.Controls.Add(this.lblCountedQty);
            this.pnlQtyCounted.Controls.Add(this.btnUpdateCountedQty);
            this.pnlQtyCounted.Controls.Add(this.lblCountedQtyKey);
            this.pnlQtyCounted.Controls.Add(this.hideCollapseButton);
            resources.ApplyResources(this.pnlQtyCounted, "pnlQtyCounted");
            this.pnlQtyCounted.Name = "pnlQtyCounted";
            // 
            // lblCountedQty
            // 
            resources.ApplyResources(this.lblCountedQty, "lblCountedQty");
            this.lblCountedQty.Name = "lblCountedQty";
            // 
            // btnUpdateCountedQty
            // 
            resources.ApplyResources(this.btnUpdateCountedQty, "btnUpdateCountedQty");
            this.btnUpdateCountedQty.Name = "btnUpdateCountedQty";
            this.btnUpdateCountedQty.Click += new System.EventHandler(this.btnUpdateCountedQty_Click);
            this.btnUpdateCountedQty.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // lblCountedQtyKey
            // 
            resources.ApplyResources(this.lblCountedQtyKey, "lblCountedQtyKey");
            this.lblCountedQtyKey.Name = "lblCountedQtyKey";
            // 
            // hideCollapseButton
            // 
            resources.ApplyResources(this.hideCollapseButton, "hideCollapseButton");
            this.hideCollapseButton.Name = "hideCollapseButton";
            this.hideCollapseButton.Click += new System.EventHandler(this.hideCollapseButton_Click);
            // 
            // pnlList
            // 
            this.pnlList.Controls.Add(this.dgCountLines);
            this.pnlList.Controls.Add(this.pnlNavigation);
            resources.ApplyResources(this.pnlList, "pnlList");
            this.pnlList.Name = "pnlList";
            // 
            // dgCountLines
            // 
            this.dgCountLines.BackgroundColor = System.Drawing.Color.White;
            resources.ApplyResources(this.dgCountLines, "dgCountLines");
            this.dgCountLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgCountLines.Name = "dgCountLines";
            this.dgCountLines.RowHeadersVisible = false;
            this.dgCountLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgCountLines.CurrentCellChanged += new System.EventHandler(this.dgCountLines_CurrentCellChanged);
            this.dgCountLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // pnlNavigation
            // 
            this.pnlNavigation.Controls.Add(this.edtPageNumber);
            this.pnlNavigation.Controls.Add(this.btnLast);
            this.pnlNavigation.Controls.Add(this.btnNext);
            this.pnlNavigation.Controls.Add(this.btnPrev);
            this.pnlNavigation.Controls.Add(this.btnFirst);
            resources.ApplyResources(this.pnlNavigation, "pnlNavigation");
            this.pnlNavigation.Name = "pnlNavigation";
            // 
            // edtPageNumber
            // 
            resources.ApplyResources(this.edtPageNumber, "edtPageNumber");
            this.edtPageNumber.Name = "edtPageNumber";
            this.edtPageNumber.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.edtPageNumber.LostFocus += new System.EventHandler(this.edtPageNumber_LostFocus);
            // 
            // btnLast
            // 
            resources.ApplyResources(this.btnLast, "btnLast");
            this.btnLast.Name = "btnLast";
            this.btnLast.Click += new System.EventHandler(this.btnLast_Click);
            this.btnLast.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.Name = "btnNext";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.btnNext.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // btnPrev
            // 
            resources.ApplyResources(this.btnPrev, "btnPrev");
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            this.btnPrev.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // btnFirst
            // 
            resources.ApplyResources(this.btnFirst, "btnFirst");
            this.btnFirst.Name = "btnFirst";
            this.btnFirst.Click += new System.EventHandler(this.btnFirst_Click);
            this.btnFirst.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            this.mainMenu1.MenuItems.Add(this.miMenu);
            // 
            // miClose
            // 
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // miMenu
            // 
            this.miMenu.MenuItems.Add(this.miRefresh);
            this.miMenu.MenuItems.Add(this.menuItem3);
            this.miMenu.MenuItems.Add(this.miShowLicensePlates);
            this.miMenu.MenuItems.Add(this.miShowHideExpected);
            this.miMenu.MenuItems.Add(this.menuItem2);
            this.miMenu.MenuItems.Add(this.miComment);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.miDeleteLine);
            this.miMenu.MenuItems.Add(this.menuItem4);
            this.miMenu.MenuItems.Add(this.miPost);
            resources.ApplyResources(this.miMenu, "miMenu");
            // 
            // miRefresh
            // 
            resources.ApplyResources(this.miRefresh, "miRefresh");
            this.miRefresh.Click += new System.EventHandler(this.miRefresh_Click);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // miShowLicensePlates
            // 
            resources.ApplyResources(this.miShowLicensePlates, "miShowLicensePlates");
            this.miShowLicensePlates.Click += new System.EventHandler(this.miShowLicensePlates_Click);
            // 
            // miShowHideExpected
            // 
            resources.ApplyResources(this.miShowHideExpected, "miShowHideExpected");
            this.miShowHideExpected.Click += new System.EventHandler(this.miShowHideExpected_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // miComment
            // 
            resources.ApplyResources(this.miComment, "miComment");
            this.miComment.Click += new System.EventHandler(this.miComment_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miDeleteLine
            // 
            resources.ApplyResources(this.miDeleteLine, "miDeleteLine");
            this.miDeleteLine.Click += new System.EventHandler(this.miDeleteLine_Click);
            // 
            // menuItem4
            // 
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // miPost
            // 
            resources.ApplyResources(this.miPost, "miPost");
            this.miPost.Click += new System.EventHandler(this.miPost_Click);
            // 
            // InventoryCountSheetForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.pnlList);
            this.Controls.Add(this.pnlQtyCounted);
            this.Controls.Add(this.pnlSerialNumber);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.splitTopBottom);
            this.Controls.Add(this.pnlSheetName);
            this.Menu = this.mainMenu1;
            this.Name = "InventoryCountSheetForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlSheetName.ResumeLayout(false);
            this.pnlSerialNumber.ResumeLayout(false);
            this.pnlQtyCounted.ResumeLayout(false);
            this.pnlList.ResumeLayout(false);
            this.pnlNavigation.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Barcode the form was opened with; OnFirstLoad loads from it. Count sheet barcodes
        /// scanned later go straight to getCountSheetData and do not update this property.
        /// </summary>
        public CountBarcode CountBarcode
        {
            get;set;
        }

        /// <summary>
        /// One-based page shown, taken from the header's "Page Number" by updateHeaderDetails. It
        /// drives the navigation buttons, the page box check and Refresh.
        /// </summary>
        public int CurrentPage
        {
            get;set;
        }

        /// <summary>
        /// Total pages from the header's "Page Count". updateHeaderDetails raises it to at least
        /// CurrentPage.
        /// </summary>
        public int PageCount
        {
            get;set;
        }

        /// <summary>
        /// Row most recently matched by isInList or isInListByTagNo. SetEnabledStates uses it when
        /// the grid reports no selection, and deleteLine sets it to null when that row is deleted.
        /// </summary>
        public DataRow LastFoundRow
        {
            get;set;
        }

        /// <summary>
        /// Tag number from the header's "Found Tag", with values at or below zero stored as 0. A
        /// positive value makes isOnCountSheet select that tag's line before trying any attribute
        /// match.
        /// </summary>
        public int LastFoundTagNo
        {
            get;set;
        }



        #endregion

        #region public interface

        /// <summary>
        /// InventoryCountSheetForm constructor
        /// </summary>
        /// <param name="countBarcode">the barcode of the count sheet to open</param>
        public InventoryCountSheetForm(CountBarcode countBarcode)
        {
            // Stored before the controls exist; OnFirstLoad reads it back to fetch the first page.
            this.CountBarcode = countBarcode;

            // put up busy cursor
            CommonFunctions.ShowWaitCursor();

            // Create the display components
            InitializeComponent();

            // Set members for WMDMStandardForm
            this.MenuFormContext = MenuForm.InventoryCount;
            // Hands the grid, the quantity and description controls and the status bar to the base
            // form, so its shared behaviour works on this screen's controls.
            this.DocumentDataGrid = this.dgCountLines;
            this.LineDetailsControl = new OldScreensLineDetails(this.lblCountedQtyKey, this.lblCountedQty, this.btnUpdateCountedQty, this.lblDescription);
            this.StatusBar = this.statusBar1;

            // Configure the form
            ConfigManager config = ConfigManager.Instance;
            // Common settings are applied first; the keys read below only concern this screen.
            base.ConfigureCommon(config);

            // configure our page
            this.m_bClearBinOnScan = config.GetValueAsBool("clear_bin", true);

            // Posting is disabled unless "allow_post_inv_count" is set to true. SetEnabledStates
            // does not touch this item.
            this.miPost.Enabled = config.GetValueAsBool("allow_post_inv_count", false);

            // Initialize the menu
            try
            {
                // A failed menu setup is logged and swallowed, so the count sheet still opens.
                InitializeStandardMenu(string.Empty, false); 
            }
            catch (Exception ex)
            {
                Loggy.Log.Error("Could not automatically configure a menu in inventory count. ");
                Loggy.Log.Error(ex); 
            }

            // No server call happens here; the first page is fetched in OnFirstLoad. The wait
            // cursor shown above stays until OnFirstLoad's finally block resets it.
            this.m_DataManager = new InventoryCountDataManager();
            this.m_sSheetName = countBarcode.SheetNumber;

        }




        /// <summary>
        /// Loads page 1 of the sheet once the form is first shown. The finally block resets the
        /// cursor, hides any progress dialog and re-enables the controls even if loading throws.
        /// </summary>
        public override void OnFirstLoad()
        {
            base.OnFirstLoad();

            try
            {
                // show something on screen
                this.getCountSheetData(CountBarcode);
            }
            finally
            {
                CommonFunctions.ShowDefaultCursor();
                ProgressDialog.HideProgress();
                SetAllControlStates(true);
            }

        }

        /// <summary>
        /// Get items and show them in the ListView
        /// </summary>
        /// <param name="oBarcode"></param>
        private void getCountSheetData(CountBarcode oBarcode)
        {
            // Scanning a new count barcode uses this same path. The labels are reset and page 1 of
            // the new sheet is loaded, but the current bin and tag context is kept.
            this.m_sSheetName = oBarcode.SheetNumber;
            this.initializeDisplay();

            changePage(1);
        }

        /// <summary>
        /// Blanks the header and detail labels before new data arrives. On the first load
        /// DataSetFromNav is still null, so SetEnabledStates leaves the navigation buttons
        /// disabled.
        /// </summary>
        private void initializeDisplay()
        {
            // clear labels
            this.lblSheetName.Text = "";
            this.lblCountedQty.Text = "";
            this.lblSerialLotNumber.Text = "";
            this.lblDescription.Text = "";
            this.SetEnabledStates();
            this.UpdateStatusBar();
        }

        /// <summary>
        /// Shows the current bin, or, when a tag is held, the tag's bin and shelf instead; the tag
        /// text is assigned second and so wins. A tag scan sets both fields, so the tag line is
        /// what appears.
        /// </summary>
        public override void UpdateStatusBar()
        {
            this.statusBar1.Text = "";

            if (this.CurrentBinBarcode != null)
            {
                this.statusBar1.Text = string.Format(Resources.resn.common_current_bin, this.CurrentBinBarcode.BinNumber);
            }

            if (m_bcCurrentTag != null)
            {
                this.statusBar1.Text =
                    string.Format(Resources.resn.inv_count_currentBinShelf
                    , m_bcCurrentTag.BinCode
                    , m_bcCurrentTag.ShelfNumber
                    );
            }
        }
        
        /// <summary>
        /// Set the visibility of the buttons
        /// </summary>
        protected override void SetEnabledStates()
        {
            // get the selected row and set the enabled states of the buttons.
            DataRow row = DataGridManager.GetSelectedRow(this.dgCountLines);

            // Falls back to the last matched row when the grid has no selection. Rows marked
            // deleted or detached from their table are skipped, because reading their columns
            // would fail.
            if (row == null && LastFoundRow != null && LastFoundRow.RowState != DataRowState.Deleted && LastFoundRow.RowState != DataRowState.Detached)
            {
                row = LastFoundRow;
            }

            //
            // Page Buttons
            this.btnUpdateSerialLotNo.Enabled = false;
            // Everything starts disabled and is re-enabled only where the row and the page data
            // allow it.
            this.btnUpdateCountedQty.Enabled = false;
            this.btnFirst.Enabled = false;
            this.btnPrev.Enabled = false;
            this.btnNext.Enabled = false;
            this.btnLast.Enabled = false;

            if (row != null)
            {
                // The serial/lot button needs an item tracked by lot or serial number.
                this.btnUpdateSerialLotNo.Enabled = this.requirelotNumbers(row) || this.requiresSerialNumbers(row);
                // Lines that came from a license plate carry a "License Plate No." and are
                // read-only here. Quantity edits and deletes, which follow this state, are allowed
                // only for lines without one.
                this.btnUpdateCountedQty.Enabled = String.IsNullOrEmpty(Convert.ToString(row["License Plate No."]));
            }

            this.miDeleteLine.Enabled = this.btnUpdateCountedQty.Enabled;

            // With CurrentPage 1 and PageCount 3, First and Prev stay off and Next and Last are
            // on. On page 3 it is the other way round, and with a single page all four stay off.
            if (this.DataSetFromNav != null && this.DataSetFromNav.Tables.Count > 0)
            {
                if (this.CurrentPage != 1)
                {
                    this.btnFirst.Enabled = true;
                    this.btnPrev.Enabled = true;
                }

                if (this.CurrentPage != this.PageCount)
                {
                    this.btnNext.Enabled = true;
                    this.btnLast.Enabled = true;
                }
            }
            //
            // Menu
            this.miShowHideExpected.Enabled = false;
            // Any exception from the column check is swallowed and leaves the item disabled.
            try
            {
                if (this.DataSetFromNav != null
                        && this.DataSetFromNav.LineTable != null
                        && this.DataSetFromNav.LineTable.Rows.Count > 0
                        && NavTable.ContainsColumn(this.DataSetFromNav.LineTable, NavTable.ExpectedQuantityColumns)
                    )
                {
                    this.miShowHideExpected.Enabled = true;
                }
            }
            catch
            {
            }


        }


        #endregion

        #region Private methods

        /// <summary>
        /// Get refresh the lines from the server
        /// </summary>
        /// <param name="iNewPageNumber"></param>
        private void changePage(int iNewPageNumber)
        {
            // set cursor
            CommonFunctions.ShowWaitCursor();

            // The old data set is dropped before the fetch. If the fetch throws, DataSetFromNav
            // stays null, so UpdateDisplay returns at once and SetEnabledStates disables paging.
            try
            {
                // set new data set - release old one first
                DataSetFromNav = null;
                // The page number is one-based and goes to the server as given. Range checks are
                // done by the callers (the navigation buttons and the page box).
                DataSetFromNav = this.m_DataManager.getPageEntries(this.m_sSheetName, iNewPageNumber);

                // The header is read before the grid is bound, so CurrentPage and PageCount match
                // the page being displayed.
                this.updateHeaderDetails();

                NavTable oLinesTable = this.DataSetFromNav.LineTable;

                // set up display
                DataGridManager.CreateGridView(oLinesTable, this.DocumentDataGrid);

                // set up datasource
                this.DocumentDataGrid.DataSource = oLinesTable;
            }
            catch (Exception ex)
            {
                // The error is reported and execution continues, so the cursor is still reset
                // below.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

            // UpdateDisplay binds the grid again and selects the first row. This override does not
            // use the line number argument.
            this.UpdateDisplay(-1);

            this.SetEnabledStates();
            CommonFunctions.ShowDefaultCursor();
        
        }

        /// <summary>
        /// Take the data from the dataset and apply our current 
        /// page attributes ... page number and such
        /// </summary>
        private void updateHeaderDetails()
        {
            // Without a header row, the page and tag properties keep their previous values.
            DataRow oHeaderRow = this.DataSetFromNav.GetHeaderRow();

            if (oHeaderRow != null)
            {
                // Example: a header with Page Number 5 and Page Count 3 leaves PageCount at 5, so
                // Next and Last are disabled instead of offering a page past the count.
                this.CurrentPage = NavTable.GetIntValue(oHeaderRow, "Page Number");

                this.PageCount = NavTable.GetIntValue(oHeaderRow, "Page Count");

                // protect us from numskulls
                if (this.CurrentPage > this.PageCount) this.PageCount = this.CurrentPage;

                this.LastFoundTagNo = NavTable.GetIntValue(oHeaderRow, "Found Tag");

                // A tag of -1 or 0 is stored as 0, which isOnCountSheet treats as "no tag to
                // honour".
                if (this.LastFoundTagNo <= 0)
                {
                    this.LastFoundTagNo = 0;
                }
            }
        }

        /// <summary>
        /// Update the display
        /// </summary>
        public override void UpdateDisplay(int iLineNumber)
        {
            // Returns early when no data is loaded (for example after a failed fetch), so the
            // header value below is never read from null.
            if (this.DataSetFromNav == null) return;


            try
            {

                if (this.DataSetFromNav != null && this.DataSetFromNav.Tables.Count > 0)
                {
                    NavTable oLinesTable = this.DataSetFromNav.LineTable;

                    if (oLinesTable != null)
                    {
                        // set up display
                        DataGridManager.CreateGridView(oLinesTable, this.DocumentDataGrid);

                        // set up datasource
                        this.DocumentDataGrid.DataSource = oLinesTable;
                    }
                }

                this.SetEnabledStates();

            }
            catch (Exception ex)
            {
                // Errors while binding are logged only; the labels and selection below are still
                // refreshed.
                Loggy.Log.Error(ex);
            }

            
            this.lblSheetName.Text = m_sSheetName;
            // The page box shows the header's own text rather than CurrentPage, so whatever the
            // server returns is displayed.
            this.edtPageNumber.Text = this.DataSetFromNav.getHeaderValue("Page Number");
            // data is populated, let's select the first line by default.
            DataGridManager.SelectFirstRow(this.DocumentDataGrid);
            // Refreshes the detail labels for the first row. Callers that search afterwards, such
            // as isOnCountSheet, then move the selection to the matched line.
            this.OnRowSelect();
            this.UpdateStatusBar();
        }

        private void setRowColor(DataRow row, bool bCounted)
        {
        }

        /// <summary>
        /// Fills the detail labels from the selected row. The serial/lot caption depends on
        /// tracking: with serial "S1" and lot "L7" both required the value reads "S1 / L7", lot
        /// only shows the lot, serial only shows the serial, and untracked items get an empty
        /// value. With no selection the labels are cleared.
        /// </summary>
        public override void UpdateDetailView()
        {
            // get the information about the selected line to update the controls of the line being selected
            DataRow Row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
            if (Row != null)
            {
                this.lblCountedQty.Text = Row["Quantity"].ToString();
                this.lblDescription.Text = NavTable.GetDescription(Row);
                bool serial = requiresSerialNumbers(Row);
                bool lot = requirelotNumbers(Row);

                if (serial && lot != false)
                {
                    this.lblSerialLotNumberKey.Text = Resources.resn.inv_count_3;
                    this.lblSerialLotNumber.Text = string.Format("{0} / {1}", NavTable.GetSerial(Row), NavTable.GetLot(Row));
                }
                else if (lot)
                {
                    this.lblSerialLotNumberKey.Text = Resources.resn.inv_count_4;
                    this.lblSerialLotNumber.Text = NavTable.GetLot(Row);
                }
                else if (serial)
                {
                    this.lblSerialLotNumberKey.Text = Resources.resn.inv_count_5;
                    this.lblSerialLotNumber.Text = NavTable.GetSerial(Row);
                }
                else
                {
                    this.lblSerialLotNumberKey.Text = Resources.resn.inv_count_3;
                    this.lblSerialLotNumber.Text = "";
                }
            }
            else
            {
                this.lblCountedQty.Text = "";
                this.lblSerialLotNumber.Text = "";
                this.lblDescription.Text = "";
                this.lblSerialLotNumberKey.Text = Resources.resn.inv_count_3;
            }
            // Re-evaluates the buttons for the row now selected.
            this.SetEnabledStates();
        }

       
        /// <summary>
        /// Refreshes only the counted quantity label, reading the quantity back from the row after
        /// a server update or comment change.
        /// </summary>
        private void updateLineDisplay(DataRow row)
        {
            // edit the entry for the quantity in the list view
            this.lblCountedQty.Text = NavTable.GetQuantity(row).ToString();
        }

        #endregion

        /// <summary>
        /// Handle keystrokes
        /// </summary>
        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Handlers earlier in the chain can claim the key first. Enter in the page box
                // jumps pages, and Enter anywhere else edits the selected line's quantity.
                if (!e.Handled)
                {
                    if (e.KeyCode == Keys.Enter)
                    {
                        // If e.Handled is set to true, then the KeyPress event is not raised. 

                        if (sender == this.edtPageNumber)
                        {
                            this.edtPageNumber_LostFocus(sender, e);
                        }
                        else
                        {
                            this.changeCountedQuantity(DataGridManager.GetSelectedRow(this.DocumentDataGrid));
                        }

                        // Marks Enter as consumed so it is not processed again after the page
                        // change or quantity prompt.
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Escape)
                    {
                        // Escape closes the form without setting DialogResult, unlike the Close
                        // menu item, which sets OK.
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Handle bin navigation buttons
        /// </summary>
        private void btnFirst_Click(object sender, EventArgs e)
        {
            this.changePage(1);
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            // The guard matches the button states in SetEnabledStates, so a stray click on page 1
            // does nothing.
            if (this.CurrentPage != 1)
            {
                this.changePage(this.CurrentPage - 1);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next stops at the last page; PageCount is at least CurrentPage once a header has
            // been read.
            if (this.CurrentPage != this.PageCount)
            {
                this.changePage(this.CurrentPage + 1);
            }
        }

        private void btnLast_Click(object sender, EventArgs e)
        {
            // Jumps straight to the last page unless it is already shown.
            if (this.CurrentPage != this.PageCount)
            {
                this.changePage(this.PageCount);
            }
        }

        /// <summary>
        /// An empty box is ignored, text that is not a number resets to page 1, and out-of-range
        /// numbers are clamped with a message. Example with PageCount 4: typing 9 reports the
        /// maximum of 4 and loads page 4; typing 0 shows a message and loads page 1.
        /// </summary>
        private void edtPageNumber_LostFocus(object sender, EventArgs e)
        {
            try
            {
                string sNumber = this.edtPageNumber.Text;

                if (string.IsNullOrEmpty(sNumber)) return;

                // if the number isn't different to what we've got, no need to do anything
                int iPageNumber = 0;
                try
                {
                    // A number too large for an int raises OverflowException. It is not caught
                    // here but by the outer handler, so no page change happens.
                    iPageNumber = Convert.ToInt32(sNumber);
                }
                catch (FormatException)
                {
                    Loggy.LogErrorFormat("page number [{0}] is not a number", sNumber);

                    iPageNumber = 1;
                    this.edtPageNumber.Text = "1";
                }

                // Nothing is loaded when the typed page is already shown, or when no page count is
                // known yet.
                if (iPageNumber != this.CurrentPage && this.PageCount > 0)
                {
                    // check that page number is within limits.
                    if (iPageNumber > this.PageCount)
                    {

                        HelperFunctions.ShowError(String.Format("{0} {1}."
                            , Resources.resn.inv_count_maxpagenumberis, this.PageCount));

                        iPageNumber = this.PageCount;
                    }
                    else if (iPageNumber < 1)
                    {
                        HelperFunctions.ShowError(Resources.resn.inv_count_7);
                        iPageNumber = 1;
                    }

                    // if we get here, we need to change the page ...
                    this.changePage(iPageNumber);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }


        #region Barcode input
        /// <summary>
        /// Process a scanned barcode input
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="barcode"></param>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                // The factory decides the barcode type from the scanned text and this form's
                // context; a null result means nothing recognisable and the scan is ignored.
                SOLRIFEN.WMDM.Common.Barcode.Barcode bcInput = BarcodeFactory.getBarcodeWithContext(barcode, this);

                if (bcInput != null)
                {
                    Loggy.LogBarcode(bcInput);

                    // A count sheet barcode is accepted even before any data is loaded. Every
                    // other type needs a loaded sheet.
                    if (bcInput is CountBarcode)
                    {
                        this.getCountSheetData((CountBarcode)bcInput);
                    }
                    else if (this.DataSetFromNav != null)
                    {
                        if (bcInput is BinBarcode)
                        {
                            try
                            {
                                // An invalid bin leaves the current context untouched. A valid bin
                                // replaces it and drops any tag, so the next item scan is placed
                                // in this bin on a blank shelf.
                                if (MiscDataManager.getInstance().isBinValid(((BinBarcode)bcInput).BinNumber) == false)
                                {
                                    HelperFunctions.ShowError(Resources.resn.inv_count_8);
                                }
                                else
                                {
                                    this.CurrentBinBarcode = (BinBarcode)bcInput;
                                    this.m_bcCurrentTag = null;

                                    this.UpdateStatusBar();
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                            }
                        }
                        else if (bcInput is TagBarcode)
                        {
                            try
                            {
                                TagBarcode oTag = bcInput as TagBarcode;

                                // A tag without its own bin inherits the current bin, so
                                // bin-then-tag scanning places the tag in that bin.
                                if (string.IsNullOrEmpty(oTag.BinCode) && this.CurrentBinBarcode != null && string.IsNullOrEmpty(this.CurrentBinBarcode.BinNumber) == false)
                                {
                                    oTag.BinCode = this.CurrentBinBarcode.BinNumber;
                                }

                                this.m_bcCurrentTag = (TagBarcode)bcInput;
                                // CurrentBinBarcode is replaced with the tag's bin in both
                                // branches, unless that bin is empty and not valid; only in that
                                // case is the previous bin kept.
                                if (MiscDataManager.getInstance().isBinValid(oTag.BinCode) == false)
                                {
                                    if (string.IsNullOrEmpty(oTag.BinCode) == false)
                                    {
                                        this.CurrentBinBarcode = new BinBarcode(oTag.BinCode);
                                    }
                                }
                                else
                                {
                                    this.CurrentBinBarcode = new BinBarcode(this.m_bcCurrentTag.BinCode);
                                }

                                this.UpdateStatusBar();
                            }
                            catch (Exception ex)
                            {
                                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                            }
                        }
                        else if (bcInput is ItemBarcode)
                        {
                            this.handleItemBarcode(bcInput);
                        }

                        // A separate check rather than else-if. License plate barcodes are
                        // processed only when license plating is enabled in the configuration.
                        if (bcInput is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
                        {
                            this.handleLicenseBarcode(bcInput);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        private void handleItemBarcode(SOLRIFEN.WMDM.Common.Barcode.Barcode oBarcode)
        {
            bool continueOn = true;

            // When bins are required, an item can only be counted after a bin or tag scan. The
            // scan is dropped with an informational message.
            if (this.CurrentBinBarcode == null && m_bcCurrentTag == null && BinsAreRequired)
            {
                HelperFunctions.ShowInfo(Resources.resn.inv_count_9);
                return;
            }

            ItemBarcode bc = (ItemBarcode)oBarcode;
            // Show the picture if it is available
            this.ShowPictureIfAvailableAsync(bc);

            // A missing lot or serial number on a tracked item is asked for. Cancelling the dialog
            // abandons the whole scan.
            if ((bc.IsAnyLotTracked && string.IsNullOrEmpty(bc.LotNumber)) || (bc.IsAnySerialTracked && string.IsNullOrEmpty(bc.SerialNumber)))
            {
                EnterLotSerialForm lotSerialForm = new EnterLotSerialForm(bc, bc.IsAnyLotTracked, bc.IsAnySerialTracked);

                if (lotSerialForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                    // Update the item barcode with the lot and serial numbers
                    bc.SerialNumber = lotSerialForm.SerialNumber;
                    bc.LotNumber = lotSerialForm.LotNumber;
                    bc.ExpirationDate = lotSerialForm.ExpirationDate;
                }
                else
                {
                    continueOn = false;
                }

                // The lot/serial form is disposed on both OK and cancel.
                lotSerialForm.Dispose();
                lotSerialForm = null;
            }

            if (continueOn)
            {
                // The location starts from the current bin with a blank shelf. A held tag then
                // overrides both: bin "A1" with tag bin "B2" shelf "3" gives B2 / 3.
                string sBin = "";
                string sShelf = "";

                if (this.CurrentBinBarcode != null)
                {
                    // use the current bin
                    sBin = this.CurrentBinBarcode.BinNumber;
                    sShelf = "";
                }

                // if there is a tag, its bin and shelf take precedence
                if (this.m_bcCurrentTag != null)
                {
                    sBin = this.m_bcCurrentTag.BinCode;
                    sShelf = this.m_bcCurrentTag.ShelfNumber;
                }
                
                // get behaviour
                InventoryScanItemBehavior behavior = ConfigManager.Instance.getInventoryScanItemBehavior();
                bool bFoundUnScannedMatchingRow = false;

                // With AlwaysCreateNew the page is not searched, so the server lookup below always
                // runs.
                if (behavior == InventoryScanItemBehavior.AlwaysCreateNew)
                {
                    // skip the search for a row and proceed directly to create of not found ...
                    bFoundUnScannedMatchingRow = false;
                }
                else
                {
                    // look for an unscanned row to match the item
                    bFoundUnScannedMatchingRow = this.isInList(sBin, sShelf, bc.ItemNumber, bc.SerialNumber, bc.LotNumber, bc.VariantCode);
                    // isInList may have changed the selection, so the buttons are updated to
                    // match.
                    this.SetEnabledStates();
                }

                // The server lookup shows its own error when nothing is found, so the scan just
                // ends here.
                if (bFoundUnScannedMatchingRow == false)
                {
                    // no unscanned row - need to find the record ...
                    if (this.isOnCountSheet(sBin, sShelf, bc.ItemNumber, bc.SerialNumber, bc.LotNumber, true, bc.VariantCode, bc.ExpirationDate) == false)
                    {
                        return;
                    }
                }

                // we now have a selected row - lets increment the quantity by one and update it on the server
                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                // The scanned expiration date is copied into the row. A failure is logged and does
                // not stop the count.
                try
                {
                    if (!String.IsNullOrEmpty(bc.ExpirationDate))
                    {
                        row["Expiration Date"] = bc.ExpirationDate;
                    }
                }
                catch (Exception ex)
                {
                    Loggy.LogError(ex);
                }

                // Because isInList and isInListByTagNo already mark a matched row as scanned,
                // changeCountedQuantity sets a serial tracked line to 1 without a prompt. A serial
                // tracked line that already holds a quantity is left as it is.
                if (!bc.SerialTracked || NavTable.GetQuantity(row) == 0)
                {
                    this.changeCountedQuantity(row);
                }

                // The bin and tag context is cleared once the item has been handled, whether or
                // not a quantity was actually changed.
                if (this.m_bClearBinOnScan)
                {
                    this.CurrentBinBarcode = null;
                    m_bcCurrentTag = null;
                    this.UpdateStatusBar();
                }

                // changeCountedQuantity reads this flag to decide between prompting for a quantity
                // and setting a serial tracked line to one.
                NavTable.SetScanned(row, true);
            }
        }



        private void handleLicenseBarcode(SOLRIFEN.WMDM.Common.Barcode.Barcode oBarcode)
        {
            // Same rule as item scans: with bins required, a bin or tag must come first.
            if (this.CurrentBinBarcode == null && m_bcCurrentTag == null && BinsAreRequired)
            {
                HelperFunctions.ShowInfo(Resources.resn.inv_count_9);
                return;
            }

            LPBarcode bc = (LPBarcode)oBarcode;

            string sBin = "";
            string sShelf = "";

            // Unlike item scans, the current bin takes precedence here, and the tag's bin and
            // shelf are used only when no bin is held.
            if (this.CurrentBinBarcode != null)
            {
                // use the current bin
                sBin = this.CurrentBinBarcode.BinNumber;
                sShelf = "";
            }
            else if (this.m_bcCurrentTag != null)
            {
                // otherwise use the bin and shelf of the tag
                sBin = this.m_bcCurrentTag.BinCode;
                sShelf = this.m_bcCurrentTag.ShelfNumber;
            }

            // The license plate document is looked up first. A null result ends the scan silently.
            frmLicensePlateDoc frmLP = new frmLicensePlateDoc(bc, true, "");
            LPDocument lpDoc = frmLP.getLicenseDocument();
            
            if (lpDoc == null)
            {
                return;
            }

            // Cancelled or already used plates are refused with a message naming the plate and its
            // status.
            if (lpDoc.Status == LPDocument.LicensePLateStatus.Cancelled || lpDoc.Status == LPDocument.LicensePLateStatus.Used)
            {
                HelperFunctions.ShowError(string.Format(Resources.resn.lp_7, lpDoc.LicenseNumber, lpDoc.getStatusText()));
                return;
            }

            frmLP.ShowEnvironmentAwareDialog(this);

            // The document is read again after the dialog closes, and the reread document is what
            // goes to the server.
            lpDoc = frmLP.getLicenseDocument();

            try
            {
                // The server applies the plate contents to the sheet and returns a new data set.
                // If this throws, the previous data set stays and is redisplayed below.
                this.DataSetFromNav = this.m_DataManager.processLPScan(this.m_sSheetName, sBin, sShelf, lpDoc);
                this.updateHeaderDetails();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

            frmLP.Dispose(); frmLP = null;
            
            this.UpdateDisplay(-1);
        }

        /// <summary>
        /// Prefills the lot/serial dialog with an item barcode built from the selected row. On OK
        /// the line is resent with its current quantity and the new serial, lot and expiration
        /// date, and the serial/lot label is rebuilt from the row.
        /// </summary>
        private void btnUpdateSerialNo_Click(object sender, System.EventArgs e)
        {
            try
            {
                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                if (row != null)
                {
                    bool bItemHasSerialNo = this.requiresSerialNumbers(row);
                    bool bItemHasLotNo = this.requirelotNumbers(row);

                    if (bItemHasSerialNo || bItemHasLotNo)
                    {
                        ItemBarcode bc = new ItemBarcode(NavTable.GetItem(row));
                        bc.LotTracked = bItemHasLotNo;
                        bc.LotNumber = NavTable.GetLot(row);
                        bc.SerialTracked = bItemHasSerialNo;
                        bc.SerialNumber = NavTable.GetSerial(row);
                        bc.Description = NavTable.GetDescription(row);
                        bc.Description2 = "";
                        bc.VariantCode = NavTable.GetVariant(row);
                        bc.ExpirationDate = NavTable.GetExpirationDate(row);

                        EnterLotSerialForm lotSerialForm = new EnterLotSerialForm(bc, bItemHasLotNo, bItemHasSerialNo);

                        if (lotSerialForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                        {
                            // Make the change on the server
                            this.updateLineData(row, NavTable.GetQuantity(row), lotSerialForm.SerialNumber, lotSerialForm.LotNumber, NavTable.GetVariant(row), lotSerialForm.ExpirationDate);

                            // and update the display
                            if (bItemHasSerialNo && bItemHasLotNo != false)
                                this.lblSerialLotNumber.Text = string.Format("{0} / {1}", NavTable.GetSerial(row), NavTable.GetLot(row));
                            else if (bItemHasSerialNo)
                                this.lblSerialLotNumber.Text = NavTable.GetSerial(row);
                            else
                                this.lblSerialLotNumber.Text = NavTable.GetLot(row);

                            this.updateLineDisplay(row);
                        }

                        lotSerialForm.Dispose();
                        lotSerialForm = null;
                    }
                }
                // Focus returns to the grid, so Enter again edits the selected line.
                this.DocumentDataGrid.Focus();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        private void btnUpdateCountedQty_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.changeCountedQuantity(DataGridManager.GetSelectedRow(this.DocumentDataGrid));
                this.dgCountLines.Focus();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Change the number of pieces counted
        /// </summary>
        /// <param name="row"></param>
        private void changeCountedQuantity(DataRow row)
        {
            // Decides the new quantity and sends it to the server. Lines from a license plate are
            // skipped. A scanned serial tracked line gets 1 without a prompt. A scanned line of
            // any other item is prompted with no upper limit, and an unscanned line is prompted
            // with a maximum of 0.
            if (row != null)
            {
                bool bItemHasSerialNo = this.requiresSerialNumbers(row);
                bool bItemHasLotNo = this.requirelotNumbers(row);

                // ignore LP lines
                if (row["License Plate No."].ToString() != "")
                {
                    return;
                }

                // prompt for a new counted quantity
                // we don't know this so pass -1
                decimal dQuantity = -1;

                // a scanned serial tracked line always has a quantity of one
                if (NavTable.GetScanned(row))
                {
                    // The value -1 tells promptCountedQuantity to set no maximum on the dialog.
                    if (!bItemHasSerialNo)
                    {
                        dQuantity = this.promptCountedQuantity(row, -1);
                    }
                    else
                    {
                        // we have a scanned row, can't go more than 1
                        dQuantity = 1;
                    }
                }
                else
                {
                    // here the row is not scanned, so we need to get a quantity
                    dQuantity = this.promptCountedQuantity(row, 0);
                }

                //  if the new value is different to what we had, then we need to update x
                if (dQuantity >= 0 && updateLineData(row, dQuantity, NavTable.GetSerial(row), NavTable.GetLot(row),NavTable.GetVariant(row),NavTable.GetExpirationDate(row)))
                {
                    // Runs only when a quantity was chosen (a cancelled prompt returns -1) and the
                    // server update succeeded. The bin context is then cleared if so configured,
                    // and the quantity label is refreshed.
                    if (this.m_bClearBinOnScan)
                    {
                        this.CurrentBinBarcode = null;
                        m_bcCurrentTag = null;
                        this.UpdateStatusBar();
                    }
                    this.updateLineDisplay(row);
                }
            }
        }

        /// <summary>
        /// Prompt for new quantity
        /// </summary>
        /// <param name="row"></param>
        private decimal promptCountedQuantity(DataRow row, decimal dMaxValue)
        {
            // Returns -1 when the dialog is cancelled. The dialog comes from ExtensibilityManager
            // and is preset to the row's current quantity with a minimum of 0.
            decimal dCurrentQuantity = NavTable.GetQuantity(row);
            string sItem = NavTable.GetItem(row);
            string sDescription = NavTable.GetDescription(row);
            decimal dNewQuantity = -1;
            IWMDMEnterQuantityForm qtyDlg = ExtensibilityManager.Instance.GetEnterQuantityDialog(sItem, sDescription, true, row, this.FormContext, null);
            qtyDlg.Quantity = dCurrentQuantity;
            qtyDlg.MinValue = 0;
            // A maximum is set only when the caller passes something other than -1, so 0 caps the
            // entry at zero.
            if (dMaxValue != -1) qtyDlg.MaxValue = dMaxValue;
            
            if (qtyDlg.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                dNewQuantity = qtyDlg.Quantity;
            }

            // Disposed only when the returned dialog is an EnvironmentAwareForm.
            if (qtyDlg is EnvironmentAwareForm) ((EnvironmentAwareForm)qtyDlg).Dispose();

            return dNewQuantity;
        }


        /// <summary>
        /// Look for a matching line on the current page and select it
        /// </summary>
        /// <param name="sBin"></param>
        /// <param name="sShelf"></param>
        /// <param name="itemNumber"></param>
        /// <param name="serial"></param>
        /// <param name="lotNumber"></param>
        /// <returns></returns>
        private bool isInList(string sBin, string sShelf, string itemNumber, string serial, string lotNumber, string variant)
        {
            Loggy.Log.DebugFormat("Looking for [{0}] shelf [{1}] item [{2}] serial [{3}] lot [{4}] variant [{5}]", sBin, sShelf, itemNumber, serial, lotNumber, variant);

            // Only the current page is searched. All six fields must match ignoring case, so a
            // scan with lot "L1" does not match a row whose lot is empty. The first match wins,
            // whether or not that row was already flagged as scanned.
            bool bReturnValue = false;
            foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
            {
                if (NavTable.GetBin(row).Equals(sBin, StringComparison.OrdinalIgnoreCase)
                    && NavTable.GetShelf(row).Equals(sShelf, StringComparison.OrdinalIgnoreCase)
                    && NavTable.GetItem(row).Equals(itemNumber, StringComparison.OrdinalIgnoreCase)
                    && NavTable.GetSerial(row).Equals(serial, StringComparison.OrdinalIgnoreCase)
                    && NavTable.GetLot(row).Equals(lotNumber, StringComparison.OrdinalIgnoreCase)
                    && NavTable.GetVariant(row).Equals(variant, StringComparison.OrdinalIgnoreCase)
                    )
                {
                    // The match becomes LastFoundRow, is selected with its details shown, and is
                    // flagged as scanned for changeCountedQuantity.
                    this.LastFoundRow = row;
                    DataGridManager.SelectRow(this.DocumentDataGrid, row);
                    this.OnRowSelect();
                    
                    NavTable.SetScanned(row, true);

                    bReturnValue = true;
                    break;
                }
            }

            return bReturnValue;
        }

        /// <summary>
        /// Check if the item/bin/etc exist on the count server
        /// </summary>
        /// <param name="sItem">The item number</param>
        /// <returns></returns>
        private bool isOnCountSheet(string sBin, string sShelf, string itemNumber, string serial, string lotNumber, bool bSelectLine, string variant,string expirationDate)
        {
            // Asks the server for the sheet data that fits this bin, shelf, item, tracking and
            // variant, replaces the data set and redisplays it. The matching line is then looked
            // up on that page. Any exception is reported and the method returns false.
            bool bReturnValue = false;
            try
            {

                Loggy.Log.DebugFormat("isOnCountSheet Looking for bin [{0}] shelf [{1}] item [{2}] serial [{3}] lot [{4}] variant[{5}]", sBin, sShelf, itemNumber, serial, lotNumber, variant);

                // get the appropriate sheet, store in the datamanager first
                this.DataSetFromNav = this.m_DataManager.getRequiredSheet(this.m_sSheetName, sBin, sShelf, itemNumber, serial, lotNumber, variant, expirationDate);
                this.updateHeaderDetails();
                this.UpdateDisplay(-1);
                this.SetEnabledStates();

                // check to see if we have got a tag number and if that tag number is included on this page.
                // if we do have a tag number, then we have to honour that line, regardless of data
                if (this.LastFoundTagNo > 0)
                {
                    // we are saying that the tag number overwrites everything
                    bReturnValue = this.isInListByTagNo(this.LastFoundTagNo);

                    if (bReturnValue == false)
                    {
                        HelperFunctions.ShowError(string.Format("Expected tag {0}, but that is not available.", this.LastFoundTagNo));
                    }
                }

                // otherwise look for a line that matches our criteria
                if (bReturnValue == false)
                {
                    bReturnValue = this.isInList(sBin, sShelf, itemNumber, serial, lotNumber, variant);

                    if (bReturnValue == false)
                    {
                        HelperFunctions.ShowError(Resources.resn.inv_count_createEntry);
                    }
                }

                this.SetEnabledStates();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

            return bReturnValue;
        }

        /// <summary>
        /// Look for a tag number in the results
        /// </summary>
        /// <param name="tagToSearchFor"></param>
        /// <returns></returns>
        private bool isInListByTagNo(int tagToSearchFor)
        {
            // Checks only the current page and selects the first row whose tag equals the one
            // asked for, marking it as scanned.
            bool bReturnValue = false;

            int rowTag;
            foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
            {
                rowTag = NavTable.GetTag(row);

                if (rowTag == tagToSearchFor)
                {
                    this.LastFoundRow = row;
                    DataGridManager.SelectRow(this.DocumentDataGrid, row);
                    this.OnRowSelect();
                    NavTable.SetScanned(row, true);
                    bReturnValue = true;
                    break;
                }
            }

            return bReturnValue;
        }

        /// <summary>
        /// Update the count for a line
        /// </summary>
        /// <param name="row"></param>
        private bool updateLineData(DataRow row, decimal quantity, string serial, string lotNumber, string variant, string expirationDate)
        {
            // Returns true only when the data manager call completed without throwing. A null row
            // returns false with no server call.
            bool bReturnValue = false;
            if (row != null)
            {
                try
                {
                    // The bin comes from getBinCode: the row's own bin, else the current bin, else
                    // empty.
                    this.m_DataManager.updateLine(this.m_sSheetName, row, quantity, serial, lotNumber, getBinCode(row), variant, expirationDate);
                    bReturnValue = true;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
                
            }

            return bReturnValue;
        }

        /// <summary>
        /// Menu close clicked
        /// </summary>
        private void miClose_Click(object sender, System.EventArgs e)
        {
            try
            {
                // OK tells whoever opened the form that it was closed from the menu.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }

        /// <summary>
        /// Post clicked
        /// </summary>
        private void miPost_Click(object sender, System.EventArgs e)
        {
            this.doPost();

        }

        private void doPost()
        {
            // Without loaded data nothing is posted. The batch name comes from "count_batch",
            // defaulting to an empty string.
            if (this.DataSetFromNav != null)
            {
                try
                {
                    this.m_DataManager.postSheet(this.m_sSheetName, ConfigManager.Instance.GetValue("count_batch", ""));
                    // Page 1 is reloaded and confirmation shown only after a post that did not
                    // throw.
                    changePage(1);

                    HelperFunctions.ShowInfo(Resources.resn.inv_count_postingComplete);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }
        }

        /// <summary>
        /// Menu refresh clicked
        /// </summary>
        private void miRefresh_Click(object sender, System.EventArgs e)
        {
            // Reloads the current page from the server, rebuilding the grid and selecting its
            // first row.
            this.changePage(this.CurrentPage);
        }

        /// <summary>
        /// Check if the item requires serial number to be scanned
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>

        public override bool requiresSerialNumbers(DataRow row)
        {
            // True when any of the five serial number tracking flags is set for the row's item.
            bool bSerialNoRequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Specific Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Pos. Adjmt. Inb. Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Pos. Adjmt. Outb. Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Neg. Adjmt. Inb. Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Neg. Adjmt. Outb. Tracking");

            return bSerialNoRequired;
        }


        /// <summary>
        /// Check if the item requires lot numbers to be entered
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requirelotNumbers(DataRow row)
        {
            // Lot-specific tracking is read from the row itself, while the four adjustment flags
            // come from the tracking code lookup. Any one of them makes lot entry required.
            bool blotTrackingRequired = NavTable.GetIsLotSpecificTracking(row)
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Pos. Adjmt. Inb. Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Pos. Adjmt. Outb. Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Neg. Adjmt. Inb. Tracking")
                || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Neg. Adjmt. Outb. Tracking");

            return blotTrackingRequired;
        }


        /// <summary>
        /// Get the bin code required for the transaction.
        /// If there is no line, then we use the header
        /// If there is a line, use it.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string getBinCode(DataRow row)
        {
            // Returns an empty string whenever bins are not required. Otherwise the row's bin
            // wins, then the current bin: a row with no bin while bin "A-01" is current yields
            // "A-01", and with no current bin the result is empty.
            string sReturn = "";

            if (this.BinsAreRequired)
            {
                if (row == null)
                {
                    sReturn = (this.CurrentBinBarcode == null ? "" : this.CurrentBinBarcode.BinNumber);
                }
                else
                {
                    // get the bin code from the row
                    string sBinFromRow = NavTable.GetBin(row);

                    // if the record was retrieved from NAV then it might have a bin code
                    if (string.IsNullOrEmpty(sBinFromRow))
                    {
                        sReturn = (this.CurrentBinBarcode == null ? "" : this.CurrentBinBarcode.BinNumber);
                    }
                    else
                    {
                        sReturn = sBinFromRow;
                    }
                }
            }

            return sReturn;
        }

        /// <summary>
        /// used license plate clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miShowLicensePlates_Click(object sender, System.EventArgs e)
        {
            this.doShowUsedLP();

        }

        private void doShowUsedLP()
        {
            // Shows the license plates used on this sheet, then reloads page 1 because that dialog
            // may have changed the lines.
            if (this.DataSetFromNav != null)
            {
                try
                {
                    frmLPUsage lpUsage = new frmLPUsage(LPDocument.SourceDocument.WarehouseCount, this.m_sSheetName);
                    lpUsage.ShowEnvironmentAwareDialog(this);

                    lpUsage.Dispose();
                    lpUsage = null;

                    this.changePage(1);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }
        }

        private void miComment_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Edits the selected line's comment, prefilled and limited to 30 characters. On OK
                // it is sent to the server. updateLineDisplay then refreshes only the quantity
                // label.
                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                if (row != null)
                {
                    InputTextForm commentForm = new InputTextForm();
                    commentForm.MaxLength = 30;
                    commentForm.Title = Resources.resn.common_comment_title;
                    commentForm.Prompt = Resources.resn.common_comment_prompt;
                    commentForm.Value = row["Comment"].ToString();

                    if (commentForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                    {
                        this.m_DataManager.changeComment(this.m_sSheetName, row, commentForm.Value);
                        this.updateLineDisplay(row);
                    }

                    commentForm.Dispose();
                    commentForm = null;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        private void dgCountLines_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // Selects the whole row of the focused cell and refreshes the details, so tapping
                // any cell acts as picking that line.
                this.dgCountLines.Select(this.dgCountLines.CurrentRowIndex);
                this.OnRowSelect();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// The shared path from a selection change to the detail labels and button states.
        /// </summary>
        protected override void OnRowSelect()
        {
            this.UpdateDetailView();
        }

        private void hideCollapseButton_Click(object sender, EventArgs e)
        {
            // The description label is shown or hidden together with the serial/lot panel.
            this.pnlSerialNumber.Visible = !this.pnlSerialNumber.Visible;
            this.lblDescription.Visible = this.pnlSerialNumber.Visible;
        }

        private bool deleteLine(DataRow row)
        {
            bool bReturnValue = false;
            // Nothing is deleted unless the user confirms. The server delete runs first, and the
            // local row is deleted only if it succeeds, so a server error leaves the grid
            // unchanged.
            if (row != null && HelperFunctions.ShowConfirm(Resources.resn.lp_20) == DialogResult.Yes)
            {
                try
                {
                    this.m_DataManager.deleteLine(this.m_sSheetName, row);
                    row.Delete();

                    // Clear last found row if it was this one
                    if (row == this.LastFoundRow) this.LastFoundRow = null;
                    
                    bReturnValue = true;
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }
            return bReturnValue;
        }

        private void miDeleteLine_Click(object sender, EventArgs e)
        {
            try
            {
                // get row
                DataRow row = DataGridManager.GetSelectedRow(this.dgCountLines);

                // The result of the delete is not checked; the current page is reloaded even when
                // the user declined, so the grid always reflects the server.
                this.deleteLine(row);
                this.SetEnabledStates();
                this.changePage(this.CurrentPage);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void miShowHideExpected_Click(object sender, EventArgs e)
        {
            try
            {
                // The selection is remembered so it can be restored after the grid is rebuilt with
                // the expected quantity columns shown or hidden.
                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);

                NavTable oTable = this.DataSetFromNav.LineTable;
                bool bCurrentVisibility = NavTable.GetColumnVisibility(oTable, NavTable.ExpectedQuantityColumns);
                NavTable.ChangeColumnVisibility(oTable, NavTable.ExpectedQuantityColumns, !bCurrentVisibility, 80);

                DataGridManager.CreateGridView(oTable, this.DocumentDataGrid);
                this.DocumentDataGrid.DataSource = oTable;

                DataGridManager.SelectRow(this.DocumentDataGrid, row);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }
        #endregion
    }
}
