/*
 * Builds a stock reclassification journal by barcode scanning, in two modes: Take, which records
 * the bin and location items leave, and Place, which records where they go. OnBarcodeEntered
 * classifies each scan through BarcodeFactory and routes it to a bin, location, item, license
 * plate or document handler. Those handlers find, create or update journal lines through
 * WhseActivityDataManager, or set the take or place side of the selected line. The lines live in
 * DataSetFromNav.LineTable, which is bound to dgLines. After each change UpdateDisplay reselects a
 * line, and UpdateStatusBar prompts for the next scan in the current mode. The constructor reads
 * the configuration flags, loads the journal for the configured batch and starts in Take mode;
 * closing the form can register the movement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
    /// <summary>
    /// Reclass screen built on WMDMStandardFormBase: it points the base DocumentDataGrid at dgLines
    /// and overrides the display, status bar, barcode, quantity-default and menu hooks that the
    /// base calls.
    /// </summary>
    public class frmReclassAlt : WMDMStandardFormBase
    {
        /// <summary>
        /// Designer component container; Dispose releases it when the form is disposed.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private StatusBar statusBar1;
        private Panel pnlDetails;
        private Label lblDescription;
        private Splitter splitter1;
        /// <summary>
        /// Link label whose text shows the current mode; clicking it calls switchTakePlace.
        /// </summary>
        private LinkLabel llblTakePlace;
        /// <summary>
        /// Grid bound to DataSetFromNav.LineTable; the constructor also exposes it to the base as
        /// DocumentDataGrid, and every row lookup in this form goes through that property.
        /// </summary>
        private DataGrid dgLines;
        private Label lbWhiteSpaceBottom;
        private Label lbWhiteSpaceTop;
        private Panel pnlTop;

        // assign for english reclass batch as will be defaulted when going into
        // the form, should not be able to be changed after entering the form
        private string reclassBatch = "";

        /// <summary>
        /// Sends line creation, quantity and bin updates, license plate processing and movement
        /// registration to the server; the constructor creates it before any scan can arrive.
        /// </summary>
        private WhseActivityDataManager warehouseManager = null;

        /// <summary>
        /// From reclass_default_new_bin. When true, Take mode rejects bin and location scans, item
        /// scans no longer need a bin, findExistingTakeLine is bypassed, and createNewLine sends an
        /// empty bin and location along with this flag to the server.
        /// </summary>
        private bool shouldDefaultBinAfterScanItem = false;
        /// <summary>
        /// From reclass_default_qty; only passed through to createReclassLine, with no local
        /// effect.
        /// </summary>
        private bool shouldDefaultQuantity = false;
        /// <summary>
        /// From auto_switch_to_place. When true, the form flips to Place mode after a Take-mode
        /// item scan (if the journal has lines), a license plate scan, or a quantity change made in
        /// Take mode.
        /// </summary>
        private bool autoSwitchToPlace = false;

        public frmReclassAlt()
        {
            // The wait cursor covers the whole start-up, including the server fetch in
            // refreshData, and is reset at the end of the constructor.
            CommonFunctions.ShowWaitCursor();
            // Must run first, because dgLines and the other controls assigned below are created
            // here.
            InitializeComponent();

            MenuFormContext = MenuForm.Reclass;
            CurrentFormForQuantityBehavior = FormForScanQuantity.Reclass;
            // Base-class code and every helper in this form reach the grid through
            // DocumentDataGrid, so it must be set before the first refreshData.
            DocumentDataGrid = dgLines;
            LineDetailsControl = null;

            ConfigManager config = ConfigManager.Instance;
            // The batch and the flags must be read before refreshData, since reclassBatch is the
            // batch filter for the first fetch.
            ConfigureCommon(config);
            // Sent as the batch parameter with every fetch, document add, line update and license
            // plate call; it is not changed anywhere after this point.
            reclassBatch = config.GetValue("reclass_batch", "");
            shouldDefaultBinAfterScanItem = config.GetValueAsBool("reclass_default_new_bin", false);
            shouldDefaultQuantity = config.GetValueAsBool("reclass_default_qty", false);
            autoSwitchToPlace = config.GetValueAsBool("auto_switch_to_place", false);

            warehouseManager = new WhseActivityDataManager();
            InitializeStandardMenu();
            // Gives BinsAreRequired, the status bar and item matching a location from
            // configuration before anything is scanned.
            loadCurrentLocationFromConfiguration();
            refreshData();
            // takeMode starts false, so this toggle makes Take the starting mode, sets the link
            // label text and clears any current bin.
            switchTakePlace();
            UpdateStatusBar();
            CommonFunctions.ShowDefaultCursor();
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern: managed components are released only on an explicit
            // dispose, and the base form is always disposed.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReclassAlt));
            this.statusBar1 = new StatusBar();
            this.pnlDetails = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.llblTakePlace = new System.Windows.Forms.LinkLabel();
            this.dgLines = new System.Windows.Forms.DataGrid();
            this.lbWhiteSpaceBottom = new System.Windows.Forms.Label();
            this.lbWhiteSpaceTop = new System.Windows.Forms.Label();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.pnlDetails.SuspendLayout();
            this.pnlTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusBar1
            // 
            resources.ApplyResources(this.statusBar1, "statusBar1");
            this.statusBar1.Name = "statusBar1";
            // 
            // pnlDetails
            // 
            resources.ApplyResources(this.pnlDetails, "pnlDetails");
            this.pnlDetails.Controls.Add(this.lblDescription);
            this.pnlDetails.Name = "pnlDetails";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // llblTakePlace
            // 
            resources.ApplyResources(this.llblTakePlace, "llblTakePlace");
            this.llblTakePlace.Name = "llblTakePlace";
            this.llblTakePlace.Click += new System.EventHandler(this.llblTakePlace_Click);
            // 
            // dgLines
            // 
            resources.ApplyResources(this.dgLines, "dgLines");
            this.dgLines.BackgroundColor = System.Drawing.Color.White;
            this.dgLines.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgLines.Name = "dgLines";
            this.dgLines.RowHeadersVisible = false;
            this.dgLines.SelectionForeColor = System.Drawing.Color.White;
            this.dgLines.CurrentCellChanged += new System.EventHandler(this.dgLines_CurrentCellChanged);
            this.dgLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // lbWhiteSpaceBottom
            // 
            resources.ApplyResources(this.lbWhiteSpaceBottom, "lbWhiteSpaceBottom");
            this.lbWhiteSpaceBottom.Name = "lbWhiteSpaceBottom";
            // 
            // lbWhiteSpaceTop
            // 
            resources.ApplyResources(this.lbWhiteSpaceTop, "lbWhiteSpaceTop");
            this.lbWhiteSpaceTop.Name = "lbWhiteSpaceTop";
            // 
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Controls.Add(this.llblTakePlace);
            this.pnlTop.Controls.Add(this.lbWhiteSpaceTop);
            this.pnlTop.Controls.Add(this.lbWhiteSpaceBottom);
            this.pnlTop.Name = "pnlTop";
            // 
            // frmReclassAlt
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.dgLines);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlDetails);
            this.Controls.Add(this.statusBar1);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "frmReclassAlt";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmReclassAlt_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlDetails.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region toggle between Take and Place
        /// <summary>
        /// Starts false so that the constructor's single switchTakePlace call leaves the form in
        /// Take mode.
        /// </summary>
        private bool takeMode = false;
        /// <summary>
        /// True while scans describe where stock is taken from, false while they describe where it
        /// is placed. Some methods read the field directly, with the same result.
        /// </summary>
        private bool TakeMode
        {
            get
            {
                return takeMode;
            }
            set
            {
                takeMode = value;
            }
        }
        #endregion

        #region Loading Data
        /// <summary>
        /// Runs only when no location has been scanned yet, so it never replaces an existing one;
        /// when configuration returns no location, CurrentLocationBarcode stays null.
        /// </summary>
        private void loadCurrentLocationFromConfiguration()
        {
            if (CurrentLocationBarcode == null)
            {
                string location = ConfigManager.Instance.GetLocation();
                if (!string.IsNullOrEmpty(location))
                {
                    CurrentLocationBarcode = new LocationBarcode(string.Empty, location, true);
                }
            }
        }

        /// <summary>
        /// Reloads the whole journal for the configured batch. The document number is sent empty so
        /// that all lines of the batch come back, not only one document's lines.
        /// </summary>
        private void refreshData()
        {
            Hashtable parameters = new Hashtable();
            parameters["doc_num"] = "";
            parameters["batch"] = reclassBatch;

            // The flag sent to getDataSet is true only when the default behavior is NotRequired.
            ScanRequiredBehavior scanRequiredBehavior = GetDefaultScanRequiredBehavior(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            // The returned dataset replaces DataSetFromNav entirely; any unsaved row edits held
            // only in memory are dropped.
            refreshScreenWithData(MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMWhseActivityMgmt_getReclassJournal, parameters, (scanRequiredBehavior == ScanRequiredBehavior.NotRequired)));
        }

        /// <summary>
        /// Rebuilds the grid columns from the new line table before binding it, then calls
        /// UpdateDisplay(-1), which restores the previous selection when that line still exists.
        /// </summary>
        private void refreshScreenWithData(NavDataSet data)
        {
            DataSetFromNav = data;
            DataGridManager.CreateGridView(DataSetFromNav.LineTable, DocumentDataGrid);
            DocumentDataGrid.DataSource = DataSetFromNav.LineTable;
            UpdateDisplay(-1);
        }

        public override void UpdateDisplay(int iLineNumber)
        {
            // Cleared first so that a stale description does not stay on screen when no row ends
            // up selected.
            lblDescription.Text = "";

            if (iLineNumber < 0)
            {
                iLineNumber = LastSelectedLineNo;
            }

            // A line number that is not found falls back to the first row rather than leaving the
            // old selection in place.
            if (iLineNumber > 0)
            {
                DataRow row = GetRowByDocumentLineNumber(iLineNumber);
                if (row != null)
                {
                    DataGridManager.SelectRow(DocumentDataGrid, row);
                }
                else
                {
                    DataGridManager.SelectFirstRow(DocumentDataGrid);
                }
            }
            else
            {
                DataGridManager.SelectFirstRow(DocumentDataGrid);
            }

            OnRowSelect();
            SetEnabledStates();
            UpdateStatusBar();
        }
        #endregion

        #region Barcode Scanning
        /// <summary>
        /// Last Bin  - If blank, then it is invalid bin
        /// </summary>
        protected BinBarcode LastTakeBinBarcode
        {
            // Take-side bin from the last bin or location scan, or seeded from the selected row by
            // ensureLastTakeAndPlaceBarcodes; handleDocument sends it as bin_code.
            get; set;
        }

        /// <summary>
        /// Last Location - If blank, then it is an invalid location
        /// </summary>
        protected LocationBarcode LastTakeLocationBarcode
        {
            // Take-side location; handleDocument sends it as location.
            // ensureLastTakeAndPlaceBarcodes refills it when it is null or its code is empty.
            get; set;
        }

        /// <summary>
        /// Last Bin  - If blank, then it is invalid bin
        /// </summary>
        protected BinBarcode LastPlaceBinBarcode
        {
            // Place-side bin; handleDocument sends it as new_bin_code. updateBinOrLocation
            // replaces it on every Place-mode bin or location scan.
            get; set;
        }

        /// <summary>
        /// Last Location - If blank, then it is an invalid location
        /// </summary>
        protected LocationBarcode LastPlaceLocationBarcode
        {
            // Place-side location; handleDocument sends it as new_location. In Place mode it can
            // be derived from the row's take location when only a bin was scanned.
            get; set;
        }

        /// <summary>
        /// Once a location is known, that location's BinsMandatoryInLocation decides the result and
        /// the base value is ignored. The setter only stores the base value, so while a location is
        /// set, assigning it does not change what this getter returns. processLPScan and doCreateLP
        /// read base.BinsAreRequired directly and skip this override.
        /// </summary>
        public override bool BinsAreRequired
        {
            get
            {
                bool isRequired = base.BinsAreRequired;
                if (CurrentLocationBarcode != null)
                {
                    isRequired = CurrentLocationBarcode.BinsMandatoryInLocation;
                }
                return isRequired;
            }
            set
            {
                base.BinsAreRequired = value;
            }
        }


        /// <summary>
        /// Main function to handle best bariode type 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="barcode"></param>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            // The whole dispatch is wrapped so that any failure in a handler, including server
            // errors, is reported through the exception handler instead of escaping the scan
            // event.
            try
            {
                Loggy.Log.DebugFormat("Scanned barcode [{0}]", barcode);
                // Parse the barcode structure 
                Common.Barcode.Barcode bcBarcode = BarcodeFactory.getBarcodeWithContext(barcode, this);

                // Handle the output
                if (bcBarcode != null)
                {
                    // Scans that match no branch, including license plates while license plating
                    // is disabled or a null parse result, change nothing except the status bar
                    // refresh below.
                    if (bcBarcode is BinBarcode)
                    {
                        handleBinBarcode(bcBarcode);
                    }
                    else if (bcBarcode is LocationBarcode)
                    {
                        handleLocationBarcode(bcBarcode as LocationBarcode);
                    }
                    else if (bcBarcode is ItemBarcode)
                    {
                        handleItemBarcode(bcBarcode as ItemBarcode);
                    }
                    else if (bcBarcode is LPBarcode && SOLRIFEN.WMDM.Common.HelperFunctions.IsLicensePlatingEnabled())
                    {
                        // Only reached when license plating is enabled; processLPScan checks this
                        // again because doCreateLP calls it directly.
                        handleLicensePlateBarcode(bcBarcode as LPBarcode);
                    }
                    else if (bcBarcode is DocumentBarcode)
                    {
                        // A document barcode pulls that document's lines into the journal through
                        // handleDocument.
                        handleDocument((bcBarcode as DocumentBarcode).DocumentNumber);
                    }
                }
                // Refreshed after every scan so that the prompt follows changes of bin, location
                // or selection.
                UpdateStatusBar();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Adds a whole document to the journal. Along with the document number and batch it sends
        /// the last take and place bins and locations, then replaces the grid with the returned
        /// journal.
        /// </summary>
        protected void handleDocument(string documentNumber)
        {
            Hashtable parameters = new Hashtable();
            // Must run before the parameters are built, because the four Last* barcodes read below
            // may still be null.
            ensureLastTakeAndPlaceBarcodes();

            parameters["doc_num"] = documentNumber;
            parameters["batch"] = reclassBatch;
            parameters["bin_code"] = LastTakeBinBarcode.BinNumber;
            parameters["new_bin_code"] = LastPlaceBinBarcode.BinNumber;
            parameters["location"] = LastTakeLocationBarcode.LocationCode;
            parameters["new_location"] = LastPlaceLocationBarcode.LocationCode;

            try
            {
                // The progress dialog is always hidden in the finally block; a server error still
                // propagates to OnBarcodeEntered's handler.
                ProgressDialog.ShowProgress();
                ProgressDialog.SetLevelOneDetails("Adding items...");
                ScanRequiredBehavior scanRequiredBehavior = GetDefaultScanRequiredBehavior(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                refreshScreenWithData(MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMWhseActivityMgmt_addDocumentToReclassJournal, parameters, (scanRequiredBehavior == ScanRequiredBehavior.NotRequired)));
            }
            finally
            {
                ProgressDialog.HideProgress();
            }
        }

        /// <summary>
        /// Fills only the missing Last* barcodes from the selected row, or with empty codes when no
        /// row is selected. Locations count as missing when null or empty, bins only when null. The
        /// place location falls back to the row's take location when the row has no new location: a
        /// row with location L1 and an empty new location gives L1 for both sides.
        /// </summary>
        private void ensureLastTakeAndPlaceBarcodes()
        {
            DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
            // The null check is repeated inside the OR, so a location barcode with an empty code
            // is treated the same as no barcode at all.
            if (LastTakeLocationBarcode == null || (LastTakeLocationBarcode != null && String.IsNullOrEmpty(LastTakeLocationBarcode.LocationCode)))
            {
                if (row != null)
                {
                    string loc = NavTable.GetLocation(row);
                    LastTakeLocationBarcode = new LocationBarcode(loc, loc, false);
                }
                else
                {
                    LastTakeLocationBarcode = new LocationBarcode(string.Empty, string.Empty, false);
                }
            }

            if (LastPlaceLocationBarcode == null || (LastPlaceLocationBarcode != null && String.IsNullOrEmpty(LastPlaceLocationBarcode.LocationCode)))
            {
                if (row != null)
                {
                    string loc = NavTable.GetPlaceOrNewLocation(row);
                    if (string.IsNullOrEmpty(loc))
                    {
                        loc = NavTable.GetLocation(row);
                    }
                    LastPlaceLocationBarcode = new LocationBarcode(loc, loc, false);
                }
                else
                {
                    LastPlaceLocationBarcode = new LocationBarcode(string.Empty, string.Empty, false);
                }
            }

            // Bins are refilled only when null; a bin barcode with an empty number is kept, so an
            // empty bin scanned earlier stays empty.
            if (LastTakeBinBarcode == null)
            {
                if (row != null)
                {
                    string bn = NavTable.GetBin(row);
                    LastTakeBinBarcode = new BinBarcode(bn);
                }
                else
                {
                    LastTakeBinBarcode = new BinBarcode(string.Empty);
                }
            }

            if (LastPlaceBinBarcode == null)
            {
                if (row != null)
                {
                    string bn = NavTable.GetPlaceOrNewBin(row);
                    LastPlaceBinBarcode = new BinBarcode(bn);
                }
                else
                {
                    LastPlaceBinBarcode = new BinBarcode(string.Empty);
                }
            }
        }

        /// <summary>
        /// In Take mode an item scan either updates the matching line or creates a new one through
        /// the quantity popups. In Place mode it only selects the line to which the next bin or
        /// location scan will apply.
        /// </summary>
        private void handleItemBarcode(ItemBarcode itemBarcode)
        {
            // Blocks Take-mode item scans until a bin is scanned, but only when bins are required
            // here and the server is not defaulting bins; nothing changes when this error shows.
            if (BinsAreRequired && TakeMode && CurrentBinBarcode == null && !shouldDefaultBinAfterScanItem)
            {
                log.DebugFormat("Bins are required {0}, location {1}", BinsAreRequired, getLocationCode());
                HelperFunctions.ShowError(string.Format(Resources.resn.reclass_youmustscanbin_inlocation, getLocationCode()));
                return;
            }

            // When bins are defaulted, or no line matches, the scan goes to createLine, which asks
            // for a quantity and adds a new line.
            if (TakeMode)
            {
                // Besides returning whether a line matched, this selects that line in the grid,
                // and the GetSelectedRow call below depends on that selection.
                bool foundOrder = findExistingTakeLine(itemBarcode, getBinCode(), getLocationCode());

                // if found, Update with Change Quantity Form, else, create new line with Enter Quantity Form
                if (!shouldDefaultBinAfterScanItem && foundOrder)
                {
                    // Update existing line, with popup asking for quantity only
                    // Select DataGrid row
                    DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                    // These defaults matter only when no row is selected, in which case nothing is
                    // updated or created.
                    bool bPerformReclass = true;
                    string userSelectedUOM = string.Empty;
                    decimal userInputQuantity = 0;

                    if (row != null)
                    {
                        // Default also the to quantity based on currently stored PlaceQuantity
                        // get Quantity info for quantity control and check quantity for decimal enabled or not
                        decimal totalQuantity = 0;
                        bool bLotTracked = false, bSerialTracked = false;
                        ItemCheckColumnBehavior checkColumnBehavior = ItemCheckColumnBehavior.CheckValueIsNotEmpty;

                        // Item tracking base
                        ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(itemBarcode.ItemTrackingCode, checkColumnBehavior, new String[] { "Lot Transfer Tracking" }, out bLotTracked);
                        // The item's tracking code is checked for lot and serial transfer
                        // tracking; either of these, or warehouse lot or serial tracking on the
                        // barcode, routes the scan to the lot/serial popup.
                        ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(itemBarcode.ItemTrackingCode, checkColumnBehavior, new String[] { "SN Transfer Tracking" }, out bSerialTracked);

                        // Warehouse tracking base
                        if (bLotTracked || bSerialTracked || itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                        {
                            // Lot entry is enabled in the popup when lots are tracked by the
                            // tracking code or by the warehouse, and the same rule applies to
                            // serials.
                            bool allowLotChange = bLotTracked || itemBarcode.LotWarehouseTracked;
                            bool allowSerialChange = bSerialTracked || itemBarcode.SerialWarehouseTracked;

                            // On OK, totalQuantity is the line's current quantity plus the entered
                            // quantity (or only the entered quantity under LineQty behavior), and
                            // the popup writes the entered lot, serial and expiry back into
                            // itemBarcode.
                            bPerformReclass = showEnterLotSerialFormForScan(itemBarcode, row, out totalQuantity, out userInputQuantity, out userSelectedUOM, allowLotChange, allowSerialChange);
                        }
                        else
                        {
                            bPerformReclass = showInputQuantityFormForScan(itemBarcode, row, out totalQuantity, out userInputQuantity, out userSelectedUOM);
                        }

                        // A cancelled popup leaves the line untouched.
                        if (bPerformReclass)
                        {
                            // Add additional check on serial/lot number for existing line and should create new line instead of update existing lines upon scan
                            if (bLotTracked || bSerialTracked || itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                            {
                                // For tracked items with a lot or serial, the line is only
                                // increased when it already holds a reservation entry with the
                                // same lot or serial; otherwise a separate line is created for
                                // just the entered quantity in the chosen unit.
                                if (!String.IsNullOrEmpty(itemBarcode.SerialNumber) || !String.IsNullOrEmpty(itemBarcode.LotNumber))
                                {
                                    ReservationEntry reservationEntry = DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(NavTable.GetLineNo(row), itemBarcode.LotNumber, itemBarcode.SerialNumber);

                                    if (reservationEntry == null)
                                    {
                                        // Create a new row
                                        createNewLine(itemBarcode, userSelectedUOM, userInputQuantity);
                                    }
                                    else
                                    {                                        
                                        // found it, so update the existing line
                                        updateExistingLine(itemBarcode, row, totalQuantity);
                                    }
                                }
                                else
                                {
                                    // found it, so update the existing line
                                    updateExistingLine(itemBarcode, row, totalQuantity);
                                }
                            }
                            else
                            {
                                // Untracked items always add to the matched line, using the
                                // combined total computed by the popup.
                                updateExistingLine(itemBarcode, row, totalQuantity);
                            }
                        }
                    }
                }
                else
                {
                    // Create a new row, with pre-filled information, then displaying popup for quantity only
                    createLine(itemBarcode, CurrentBinBarcode, CurrentLocationBarcode);
                }
                // The switch happens even when the popup was cancelled, as long as the journal has
                // at least one line.
                if (autoSwitchToPlace && DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    switchTakePlace();
                }
            }
            else
            {
                // just select the item in one of the lines
                findNextPlaceLine(itemBarcode.ItemNumber, itemBarcode.VariantCode);
            }
        }

        /// <summary>
        /// The cast assumes OnBarcodeEntered only routes LPBarcode instances here.
        /// </summary>
        private void handleLicensePlateBarcode(Common.Barcode.Barcode oBarcode)
        {
            processLPScan((LPBarcode)oBarcode);
        }

        /// <summary>
        /// A bin scan becomes the current bin and is then applied to the selected line's take or
        /// place side, depending on the mode.
        /// </summary>
        private void handleBinBarcode(Common.Barcode.Barcode oBarcode)
        {
            // While bins are defaulted by the server, Take-mode bin scans are refused so that the
            // defaulted bin cannot be overridden.
            if (TakeMode && shouldDefaultBinAfterScanItem)
            {
                // bin will be used, and cannot be overriden
                HelperFunctions.ShowError(Resources.resn.reclass_bins_defaulted);
                return;
            }
            CurrentBinBarcode = (BinBarcode)oBarcode;
            updateBinOrLocation(CurrentBinBarcode, null);
        }

        /// <summary>
        /// Same path as a bin scan, but the location is passed and the bin is left null for
        /// updateBinOrLocation.
        /// </summary>
        private void handleLocationBarcode(LocationBarcode locationBarcode)
        {
            if (TakeMode && shouldDefaultBinAfterScanItem)
            {
                // bin will be used, and cannot be overriden
                HelperFunctions.ShowError(Resources.resn.reclass_bins_defaulted);
                return;
            }
            CurrentLocationBarcode = locationBarcode;
            updateBinOrLocation(null, CurrentLocationBarcode);
        }

        /// <summary>
        /// An empty string, never null, when no bin has been scanned, so callers can lowercase and
        /// compare it directly.
        /// </summary>
        private string getBinCode()
        {
            if (CurrentBinBarcode != null)
            {
                return CurrentBinBarcode.BinNumber;
            }
            else
            {
                return "";
            }
        }

        private string getLocationCode()
        {
            return getLocationCode(CurrentLocationBarcode);
        }

        /// <summary>
        /// With no scanned location this returns the configured location, so line matching and the
        /// status bar use the configured one until a location is scanned.
        /// </summary>
        private string getLocationCode(LocationBarcode locationBarcode)
        {
            if (locationBarcode != null)
            {
                return locationBarcode.LocationCode;
            }
            else
            {
                return ConfigManager.Instance.GetLocation();
            }
        }

        /// <summary>
        /// Finds and selects the Take line for a scan in two passes; rows carrying a license plate
        /// never match. Pass one matches item, variant, bin and location case-insensitively. For
        /// tracked items it also requires an equal lot and serial when the barcode carries either,
        /// or a row with neither when the barcode carries none. Pass two drops the lot/serial test.
        /// For example, a barcode with lot A and a single row with lot B fails pass one and is
        /// matched in pass two.
        /// </summary>
        private bool findExistingTakeLine(ItemBarcode itemBarcode, string binCode, string locationCode)
        {
            String item = "";
            String variant = "";
            String bin = "";
            String location = "";
            String lot = "";
            String serialNumber = "";
            // Uppercase problem. Make everything in the barcode
            // lowercase to avoid changing the code 
            string itemNumber = itemBarcode.ItemNumber.ToLower();
            string variantCode = itemBarcode.VariantCode.ToLower();
            string lotNumber = itemBarcode.LotNumber.ToLower();
            string serialNo = itemBarcode.SerialNumber.ToLower();
            binCode = binCode.ToLower();
            locationCode = locationCode.ToLower();
            bool bFound = false;

            foreach (DataRow row in DataSetFromNav.LineTable.Rows)
            {
                item = NavTable.GetItem(row).ToLower();
                variant = NavTable.GetVariant(row).ToLower();
                bin = NavTable.GetBin(row).ToLower();
                location = NavTable.GetLocation(row).ToLower();
                lot = NavTable.GetLot(row).ToLower();
                serialNumber = NavTable.GetSerial(row).ToLower();

                // All four keys must agree; an empty bin on the barcode side only matches rows
                // whose bin is also empty.
                if (itemNumber.Equals(item, StringComparison.OrdinalIgnoreCase) &&
                    variantCode.Equals(variant, StringComparison.OrdinalIgnoreCase) &&
                    binCode.Equals(bin, StringComparison.OrdinalIgnoreCase) &&
                    locationCode.Equals(location, StringComparison.OrdinalIgnoreCase))
                {
                    bool bLotTracked = false, bSerialTracked = false;
                    ItemCheckColumnBehavior checkColumnBehavior = ItemCheckColumnBehavior.CheckValueIsNotEmpty;

                    // Item tracking base
                    ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(itemBarcode.ItemTrackingCode, checkColumnBehavior, new String[] { "Lot Transfer Tracking" }, out bLotTracked);
                    ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(itemBarcode.ItemTrackingCode, checkColumnBehavior, new String[] { "SN Transfer Tracking" }, out bSerialTracked);

                    // Warehouse tracking base
                    if (bLotTracked || bSerialTracked || itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                    {
                        if (!String.IsNullOrEmpty(lotNumber) || !String.IsNullOrEmpty(serialNo))
                        {
                            if (lotNumber.Equals(lot, StringComparison.OrdinalIgnoreCase) && serialNo.Equals(serialNumber, StringComparison.OrdinalIgnoreCase))
                            {
                                bFound = true;
                            }
                        }
                        else if (String.IsNullOrEmpty(lot) && String.IsNullOrEmpty(serialNumber))
                        {
                            bFound = true;
                        }
                    }
                    else
                    {
                        // Untracked items match on the four keys alone.
                        bFound = true;
                    }

                    if (bFound)
                    {
                        // A matching row that carries a license plate is skipped; its quantity
                        // belongs to the plate and is changed through the plate, not by item
                        // scans.
                        string licencePlate = NavTable.GetLicencePlate(row);
                        if (String.IsNullOrEmpty(licencePlate))
                        {
                            DataGridManager.SelectRow(this.DocumentDataGrid, row);
                            OnRowSelect();
                            break;
                        }
                        else
                        {
                            // Reset so that the loop keeps looking for a row without a license
                            // plate.
                            bFound = false;
                        }
                    }
                }
            }

            // The fallback pass runs only when pass one selected nothing, and it stops at the
            // first row without a license plate.
            if (!bFound)
            {
                foreach (DataRow row in DataSetFromNav.LineTable.Rows)
                {
                    item = NavTable.GetItem(row).ToLower();
                    variant = NavTable.GetVariant(row).ToLower();
                    bin = NavTable.GetBin(row).ToLower();
                    location = NavTable.GetLocation(row).ToLower();
                    lot = NavTable.GetLot(row).ToLower();
                    serialNumber = NavTable.GetSerial(row).ToLower();

                    if (itemNumber.Equals(item, StringComparison.OrdinalIgnoreCase) &&
                        variantCode.Equals(variant, StringComparison.OrdinalIgnoreCase) &&
                        binCode.Equals(bin, StringComparison.OrdinalIgnoreCase) &&
                        locationCode.Equals(location, StringComparison.OrdinalIgnoreCase))
                    {
                        string licencePlate = NavTable.GetLicencePlate(row);
                        if (String.IsNullOrEmpty(licencePlate))
                        {
                            DataGridManager.SelectRow(this.DocumentDataGrid, row);
                            OnRowSelect();
                            bFound = true;
                            break;
                        }
                    }
                }
            }

            return bFound;
        }

        /// <summary>
        /// Selects each row with the scanned item and variant in turn and stops at the first one
        /// whose new bin is still empty. If every match already has a new bin, the last match stays
        /// selected; if nothing matches, the selection is unchanged. For example, with matching
        /// rows one (new bin B2) and two (empty), row two ends up selected.
        /// </summary>
        private void findNextPlaceLine(string itemNumber, string variantCode)
        {
            String item = "";
            String variant = "";
            String newBin = "";

            // Uppercase problem. Make everything in the barcode
            // lowercase to avoid changing the code 
            itemNumber = itemNumber.ToLower();
            variantCode = variantCode.ToLower();

            foreach (DataRow row in DataSetFromNav.LineTable.Rows)
            {
                item = NavTable.GetItem(row);
                variant = NavTable.GetVariant(row);
                newBin = NavTable.GetPlaceOrNewBin(row);
                if (item.Equals(itemNumber, StringComparison.OrdinalIgnoreCase) &&
                    variant.Equals(variantCode, StringComparison.OrdinalIgnoreCase))
                {
                    DataGridManager.SelectRow(this.DocumentDataGrid, row);
                    OnRowSelect();
                    if (String.IsNullOrEmpty(newBin))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Attached to both the form and the grid, and KeyPreview is on, so Escape closes the form
        /// from either. Closing triggers frmReclassAlt_Closing and its optional registration.
        /// </summary>
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (!e.Handled)
            {
                if (!e.Handled)
                {
                    DataRow dataRow = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                    if (e.KeyCode == Keys.Escape)
                    {
                        this.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Shows the selected line's description, or nothing when no row is selected.
        /// </summary>
        public override void UpdateDetailView()
        {
            lblDescription.Text = "";

            DataRow data = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
            if (data != null)
            {
                lblDescription.Text = NavTable.GetDescription(data);
            }
        }

        #region change qty popups
        /// <summary>
        /// Sets a new absolute quantity on a line from the menu. Lines with a license plate are
        /// refused. The item is reloaded from its number so that its tracking settings choose
        /// between the lot/serial popup and the plain quantity popup. The maximum is the line's
        /// required quantity when positive. Under FillMaximumValue no popup is shown and the
        /// quantity becomes 1.
        /// </summary>
        public override void changeQty(DataRow row)
        {
            if (!String.IsNullOrEmpty(NavTable.GetLicencePlate(row)))
            {
                HelperFunctions.ShowError(Resources.resn.reclass_No_Change_Qty_While_LP_Assigned);
                return;
            }

            // Change the quantity on the selected row
            string itemNumber = NavTable.GetItem(row);
            Boolean bLotTracked = NavTable.GetIsAnyLotTracking(row);
            Boolean bSerialTracked = NavTable.GetIsAnySerialTracking(row);

            string description = NavTable.GetDescription(row);

            ItemBarcode ib = new ItemBarcode(itemNumber);

            // Loads the item's details into the new barcode before its tracking code and warehouse
            // tracking flags are read below.
            MiscDataManager.getInstance().UpdateItemDetails(ib);

            bool bPerformReclass = true;
            ManualQuantityBehavior manualQuantityBehavior = ManualQuantityBehavior.AlwaysUserDefaultQuantityValue;
            QuantityFormDefaultValues quantityFormDefaultValue = GetDefaultFormBehavior(ib);

            manualQuantityBehavior = quantityFormDefaultValue.ManualQuantityBehavior;
            string defaultUOM = GetDefaultUOM(quantityFormDefaultValue, ib, row);

            decimal defaultQuantity = GetDefaultQuantityForManual(quantityFormDefaultValue, row, defaultUOM);

            // Stays -1 when the line has no positive required quantity, and is handed on unchanged
            // as the popup's maximum.
            decimal maxQuantity = -1;

            // Makes less confusion asking for the quantity with a default value which won't change anything 
            decimal newQuantity = defaultQuantity;

            decimal rowQuantity = NavTable.GetQuantity(row);
            decimal quantityRequired = NavTable.GetQuantityRequired(row);

            // For example, a required quantity of 12 caps the entry at 12, whatever the line
            // currently holds.
            if (quantityRequired > 0) { maxQuantity = quantityRequired; }

            if (manualQuantityBehavior != ManualQuantityBehavior.FillMaximumValue)
            {
                bool bLotTrackWarehouse = false;
                bool bSerialTrackWarehouse = false;

                // get Quantity info for quantity control and check quantity for decimal enabled or not
                ItemCheckColumnBehavior checkColumnBehavior = ItemCheckColumnBehavior.CheckValueIsNotEmpty;

                // Item tracking base
                ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(ib.ItemTrackingCode, checkColumnBehavior, new String[] { "Lot Transfer Tracking" }, out bLotTrackWarehouse);
                ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(ib.ItemTrackingCode, checkColumnBehavior, new String[] { "SN Transfer Tracking" }, out bSerialTrackWarehouse);

                // Warehouse tracking base
                if (bLotTrackWarehouse || bSerialTrackWarehouse || ib.LotWarehouseTracked || ib.SerialWarehouseTracked)
                {
                    bool allowLotChange = bLotTrackWarehouse || ib.LotWarehouseTracked;
                    bool allowSerialChange = bSerialTrackWarehouse || ib.SerialWarehouseTracked;

                    // The change-quantity variant fills in the line's first lot and serial and
                    // does not let the user change them.
                    bPerformReclass = showEnterLotSerialFormForChangeQty(ib, row, out newQuantity, maxQuantity, defaultQuantity, defaultUOM, allowLotChange, allowSerialChange);
                }
                else
                {
                    bPerformReclass = showInputQuantityFormForChangeQty(ib, row, out newQuantity, maxQuantity, defaultQuantity, defaultUOM);
                }
            }
            else
            {
                newQuantity = 1;
            }

            if (bPerformReclass)
            {
                try
                {
                    // newQuantity replaces the line's quantity rather than adding to it.
                    updateExistingLine(ib, row, newQuantity);

                    // Switch takePlace only when in TakeMode                    
                    if (autoSwitchToPlace && TakeMode)
                    {
                        switchTakePlace();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }
        }
        #endregion

        /// <summary>
        /// The total is the required quantity when positive, otherwise the line's quantity. Nothing
        /// counts as already processed, so the quantity to process equals the total: a line with
        /// required 0 and quantity 5 gives 5 and 5.
        /// </summary>
        public override void getQuantitiesFromRow(DataRow row, out decimal totalQuantity, out decimal quantityToProcess, out decimal quantityAlreadyProcessed)
        {
            decimal quantityRequired = NavTable.GetQuantityRequired(row);
            decimal quantity = NavTable.GetQuantity(row);

            totalQuantity = quantityRequired > 0 ? quantityRequired : quantity;

            quantityAlreadyProcessed = 0;
            quantityToProcess = totalQuantity - quantityAlreadyProcessed;
        }

        /// <summary>
        /// Chooses the prompt for the next scan. In Take mode it asks for an item (bins defaulted),
        /// a bin within the location (bins required, no bin), a bin or location (neither known), or
        /// an item from the current bin or location. In Place mode it asks about the selected
        /// line's destination; with no selected row the text stays empty.
        /// </summary>
        public override void UpdateStatusBar()
        {
            try
            {
                statusBar1.Text = "";
                string binCode = getBinCode();
                string locationCode = getLocationCode();

                if (TakeMode)
                {
                    if (shouldDefaultBinAfterScanItem)
                    {
                        statusBar1.Text = Resources.resn.reclass_scanitem_toMove;
                    }
                    else
                    {
                        if (BinsAreRequired && string.IsNullOrEmpty(binCode))
                        {
                            statusBar1.Text = String.Format(Resources.resn.reclass_scanbin_inloc_movefrom, locationCode);
                        }
                        else if (!BinsAreRequired && string.IsNullOrEmpty(binCode) && string.IsNullOrEmpty(locationCode))
                        {
                            statusBar1.Text = Resources.resn.reclass_scanbinorlocation;
                        }
                        else
                        {
                            // The current bin is shown when there is one, otherwise the location.
                            statusBar1.Text = String.Format(Resources.resn.reclass_scanitem_fromGeneric, string.IsNullOrEmpty(binCode) ? locationCode : binCode);
                        }
                    }
                }
                else
                {
                    DataRow drow = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                    if (drow != null)
                    {
                        string newBin = NavTable.GetPlaceOrNewBin(drow);
                        string newLocation = NavTable.GetPlaceOrNewLocation(drow);
                        if (BinsAreRequired && String.IsNullOrEmpty(newBin))
                        {
                            statusBar1.Text = String.Format(Resources.resn.reclass_scanbin_inloc_moveto, locationCode);
                        }
                        else if (!BinsAreRequired && String.IsNullOrEmpty(newBin) && String.IsNullOrEmpty(newLocation))
                        {
                            statusBar1.Text = Resources.resn.reclass_moveto_scanbinorlocation;
                        }
                        else
                        {
                            statusBar1.Text = String.Format(Resources.resn.reclass_scanbin_inloc_moveto, locationCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failed prompt never interrupts the scan that
                // triggered it.
                Loggy.Log.Error(ex);
            }
        }

        /// <summary>
        /// Applies a scanned bin or location (the other argument is null) to the selected line.
        /// Take mode sets the line's source, and Place mode sets its destination, under the
        /// configured ScanBinBehavior when the line already has a value. It then records the scan
        /// as the last take or place barcode, even when no row is selected, and refreshes the
        /// prompt.
        /// </summary>
        private void updateBinOrLocation(BinBarcode bin, LocationBarcode location)
        {
            try
            {
                // Missing values become empty strings, which the update methods read as "keep the
                // line's current value".
                string bincode = (bin == null) ? String.Empty : bin.BinNumber;
                string locationCode = (location == null) ? String.Empty : location.LocationCode;

                ScanBinBehavior scanBehavior = SOLRIFEN.WMDM.Common.ConfigManager.Instance.GetReclassScanBinBehavior();

                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                if (row != null)
                {
                    int lineNo = NavTable.GetLineNo(row);
                    string docNo = NavTable.GetDocument(row);
                    if (TakeMode)
                    {
                        // estaclish the current bin value on the Bin Content Line
                        string oldBin = NavTable.GetBin(row);
                        // A line with no take bin yet is always updated, whatever the configured
                        // behavior.
                        if (String.IsNullOrEmpty(oldBin))
                        {
                            updateTakeBinOrLocation(bincode, locationCode, row, lineNo);
                        }
                        else
                        {
                            switch (scanBehavior)
                            {
                                // Always overwrites the existing take bin, after the confirmation
                                // inside updateTakeBinOrLocation.
                                case ScanBinBehavior.NewAlwaysUpdate:
                                    updateTakeBinOrLocation(bincode, locationCode, row, lineNo);
                                    break;
                                case ScanBinBehavior.NewUpdateIfDifferent:
                                    if (!string.IsNullOrEmpty(docNo))
                                    {
                                        updateTakeBinOrLocation(bincode, locationCode, row, lineNo);
                                    }
                                    break;
                                // Any other behavior leaves a line that already has a bin
                                // unchanged, while the Last* barcodes are still recorded below.
                                default :
                                    // nothing special
                                    break;
                            }
                        }

                        LastTakeBinBarcode = new BinBarcode(bincode);
                        LastTakeLocationBarcode = new LocationBarcode(locationCode, locationCode, false);
                    }
                    else
                    {
                        // estaclish the current bin value on the Bin Content Line
                        string oldNewLocation = NavTable.GetPlaceOrNewLocation(row);
                        // When only a bin is scanned and the line has no destination location, the
                        // destination defaults to the source: scanning bin B7 on a row in location
                        // L1 places into B7 within L1.
                        if (String.IsNullOrEmpty(oldNewLocation) && String.IsNullOrEmpty(locationCode) && !String.IsNullOrEmpty(bincode))
                        {
                            locationCode = NavTable.GetLocation(row);
                        }
                        LastPlaceBinBarcode = new BinBarcode(bincode);
                        LastPlaceLocationBarcode = new LocationBarcode(locationCode, locationCode, false);

                        string oldNewBin = NavTable.GetPlaceOrNewBin(row);
                        // As on the take side, an empty destination bin is always filled, and an
                        // existing one is subject to the configured behavior.
                        if (String.IsNullOrEmpty(oldNewBin))
                        {
                            updatePlaceBinOrLocation(bincode, locationCode, row, lineNo);
                        }
                        else
                        {
                            switch (scanBehavior)
                            {
                                case ScanBinBehavior.NewAlwaysUpdate:
                                    updatePlaceBinOrLocation(bincode, locationCode, row, lineNo);
                                    break;
                                case ScanBinBehavior.NewUpdateIfDifferent:
                                    if (!string.IsNullOrEmpty(docNo))
                                    {
                                        updatePlaceBinOrLocation(bincode, locationCode, row, lineNo);
                                    }
                                    break;
                                default:
                                    // nothing special
                                    break;
                            }
                        }

                    }
                }

                // Records the scan again outside the row block, so the last take or place barcode
                // is also set when no row is selected; in Place mode it keeps any location derived
                // above.
                if (takeMode)
                {
                    LastTakeBinBarcode = new BinBarcode(bincode);
                    LastTakeLocationBarcode = new LocationBarcode(locationCode, locationCode, false);
                }
                else
                {
                    LastPlaceBinBarcode = new BinBarcode(bincode);
                    LastPlaceLocationBarcode = new LocationBarcode(locationCode, locationCode, false);
                }

                UpdateStatusBar();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Sets a line's destination. When the line already has a different bin (case-insensitive),
        /// the user must confirm first. The server receives the line's unchanged source with the
        /// new destination, where an empty scan keeps the existing value. Only the scanned values
        /// are then copied into the row, and lines with a license plate trigger a full reload.
        /// </summary>
        private void updatePlaceBinOrLocation(string scannedBin, string scannedLocation, DataRow row, int lineNo)
        {
            bool bUpdate = true;
            string placeOrNewBin = NavTable.GetPlaceOrNewBin(row);
            string placeOrNewLocation = NavTable.GetPlaceOrNewLocation(row);
            // The confirm prompt appears only when both the scanned and the existing bin are
            // filled and differ: existing B1 with a scan of b1 gives no prompt, B2 does. Answering
            // anything but Yes leaves the line unchanged.
            if (!string.IsNullOrEmpty(scannedBin) && !string.IsNullOrEmpty(placeOrNewBin)  && !scannedBin.Equals(placeOrNewBin, StringComparison.OrdinalIgnoreCase))
            {
                // Confirm new bin change
                if ((int)(HelperFunctions.ShowConfirm(String.Format(Resources.resn.reclass_confirm_changeNewBinTo, string.IsNullOrEmpty(scannedBin) ? placeOrNewBin : scannedBin))) != (int)DialogResult.Yes)
                {
                    bUpdate = false;
                }
            }
            if (bUpdate)
            {
                CommonFunctions.ShowWaitCursor();
                // The row's current take bin and location are sent back unchanged, so only the
                // place side changes on the server.
                warehouseManager.updateReclassBin(this.DataSetFromNav, reclassBatch, lineNo,
                    NavTable.GetBin(row), string.IsNullOrEmpty(scannedBin) ? placeOrNewBin : scannedBin, 
                    NavTable.GetLocation(row), string.IsNullOrEmpty(scannedLocation) ? placeOrNewLocation : scannedLocation);
                CommonFunctions.ShowDefaultCursor();

                // The row is updated locally so that the grid shows the change without a reload;
                // empty scanned values do not blank the existing ones.
                if (!string.IsNullOrEmpty(scannedBin))
                {
                    NavTable.SetPlaceOrNewBin(row, scannedBin);
                }
                if (!string.IsNullOrEmpty(scannedLocation))
                {
                    NavTable.SetPlaceOrNewLocation(row, scannedLocation);
                }

                // refresh data with licence plate
                if (!String.IsNullOrEmpty(NavTable.GetLicencePlate(row)))
                {
                    refreshData();
                }
                else
                {
                    // Without a license plate, reselecting the line is enough, because the row was
                    // already updated locally.
                    UpdateDisplay(lineNo);
                }
            }
        }

        /// <summary>
        /// Sets a line's source bin and location. Lines with a license plate are refused. Replacing
        /// a different existing bin needs confirmation. The server receives the new source with the
        /// line's unchanged destination, and the scanned values are copied into the row.
        /// </summary>
        private void updateTakeBinOrLocation(string scannedBin, string scannedLocation, DataRow row, int lineNo)
        {
            string bin = NavTable.GetBin(row);
            string location = NavTable.GetLocation(row);
            bool bUpdate = true;

            if (!String.IsNullOrEmpty(NavTable.GetLicencePlate(row)))
            {
                HelperFunctions.ShowError(Resources.resn.reclass_no_change_bin_assigned_lp);
                return;
            }

            // The comparison ignores case, so rescanning the same bin in other letters does not
            // prompt.
            if(!String.IsNullOrEmpty(bin) && !scannedBin.Equals(bin, StringComparison.OrdinalIgnoreCase))            
            {
                // Confirm new bin change
                if ((int)(HelperFunctions.ShowConfirm(String.Format(Resources.resn.reclass_confirm_changeTakeBin, scannedBin))) != (int)DialogResult.Yes)
                {
                    bUpdate = false;
                }
            }

            if (bUpdate)
            {
                CommonFunctions.ShowWaitCursor();
                // An empty scanned value keeps the row's current bin or location, and the place
                // side is sent unchanged.
                warehouseManager.updateReclassBin(this.DataSetFromNav, reclassBatch, lineNo,
                    string.IsNullOrEmpty(scannedBin) ? bin : scannedBin, NavTable.GetPlaceOrNewBin(row),
                    string.IsNullOrEmpty(scannedLocation) ? location : scannedLocation, NavTable.GetPlaceOrNewLocation(row));
                CommonFunctions.ShowDefaultCursor();

                if (!string.IsNullOrEmpty(scannedBin))
                {
                    NavTable.SetBin(row, scannedBin);
                }

                if (!string.IsNullOrEmpty(scannedLocation))
                {
                    NavTable.SetLocation(row, scannedLocation);
                }
            }
            // Runs even when the update was declined, so the selection and the prompt are
            // refreshed either way.
            UpdateDisplay(lineNo);
        }

        /// <summary>
        /// Asks for a quantity without a line (row null), using the lot/serial popup for tracked
        /// items, then adds a new line with the entered unit and quantity. Failures are handled
        /// here, so handleItemBarcode still reaches its auto-switch check.
        /// </summary>
        private void createLine(ItemBarcode itemBarcode, BinBarcode binBarcode, LocationBarcode locationBarcode)
        {
            try
            {
                decimal tempQuantity = 0;
                decimal tempUserInputQty = 0;
                string tempUserSelectedUOM = string.Empty;
                bool bPerformReclass = true;
                bool bLotTracked = false, bSerialTracked = false;
                ItemCheckColumnBehavior checkColumnBehaviour = ItemCheckColumnBehavior.CheckValueIsNotEmpty;

                // Item tracking base
                ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(itemBarcode.ItemTrackingCode, checkColumnBehaviour, new String[] { "Lot Transfer Tracking" }, out bLotTracked);
                ItemTrackingCodeManagement.Instance.GetCachedTrackingValue(itemBarcode.ItemTrackingCode, checkColumnBehaviour, new String[] { "SN Transfer Tracking" }, out bSerialTracked);

                // Warehouse tracking base
                if (bLotTracked || bSerialTracked || itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                {
                    bool allowLotChange = bLotTracked || itemBarcode.LotWarehouseTracked;
                    bool allowSerialChange = bSerialTracked || itemBarcode.SerialWarehouseTracked;

                    bPerformReclass = showEnterLotSerialFormForScan(itemBarcode, null, out tempQuantity, out tempUserInputQty, out tempUserSelectedUOM, allowLotChange, allowSerialChange);
                }
                else
                {
                    bPerformReclass = showInputQuantityFormForScan(itemBarcode, null, out tempQuantity, out tempUserInputQty, out tempUserSelectedUOM);
                }

                if (bPerformReclass)
                {
                    // The entered quantity in the user's unit is passed, not the combined total,
                    // because a new line has no earlier quantity.
                    createNewLine(itemBarcode, tempUserSelectedUOM, tempUserInputQty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }
        #region Event Handling

        /// <summary>
        /// Flips the mode and clears the current bin, so a bin scanned for one side is never reused
        /// for the other; the current location is kept. The link label text and the prompt follow
        /// the new mode.
        /// </summary>
        private void switchTakePlace()
        {
            TakeMode = !TakeMode;
            CurrentBinBarcode = null;
            if (TakeMode)
            {
                llblTakePlace.Text = Resources.resn.reclass_10;
            }
            else
            {
                llblTakePlace.Text = Resources.resn.reclass_11;
            }
            UpdateStatusBar();
        }

        private void llblTakePlace_Click(object sender, System.EventArgs e)
        {
            switchTakePlace();
        }
        #endregion

        #region LicencePlate Associations
        /// <summary>
        /// Adds a license plate's contents to the journal; this is allowed only in Take mode and
        /// only while license plating is enabled. The plate document is loaded first. Bin rules use
        /// the base BinsAreRequired, not the location override. After an optional selection form,
        /// the server processes the plate against the current bin and selected line, and the
        /// journal is reloaded.
        /// </summary>
        private void processLPScan(LPBarcode bcLicensePlate)
        {
            LPDocument doc = null;
            try
            {
                if (!SOLRIFEN.WMDM.Common.HelperFunctions.IsLicensePlatingEnabled()) { return; }

                //can only scan licence plates only in Take Mode
                if (!takeMode)
                {
                    HelperFunctions.ShowError(SOLRIFEN.WMDM.Resources.resn.reclass_18);
                    return;
                }
                else
                {
                    //get the document and the remaining quantity.

                    doc = LPDataManager.getInstance().GetDocument(bcLicensePlate.LicenseNumber);
                }

                // If the plate sits in a different, exempt bin, that bin is adopted as the current
                // bin instead of asking for a bin scan.
                if (base.BinsAreRequired)
                {
                    if (doc.BinCode != GetCurrentBinCode() && isExempt(doc.BinCode))
                    {
                        //found a license plate already starting in the correct bin for the exempt bin location
                        //lets assume it is the correct one.
                        CurrentBinBarcode = new BinBarcode(doc.BinCode);
                        UpdateStatusBar();
                    }
                    else if (CurrentBinBarcode == null)
                    {
                        // Licence Plate is enabled and it requires to scan a bin first
                        HelperFunctions.ShowError(Resources.resn.common_bin_scan);
                        return;
                    }
                }

                // Stays -1 when no line is selected; it is passed on as the line number to
                // processReclassLPScan.
                int lineNo = -1;
                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                if (row != null)
                {
                    lineNo = NavTable.GetLineNo(row);
                }

                // When the selection form is not needed, the plate is processed as a whole.
                bool showLPSelectForm = NeedToShowLPSelectForm();

                bool bLPSelectFormSuccess = true;
                if (showLPSelectForm)
                {
                    bLPSelectFormSuccess = LPDataManager.getInstance().showLPSelectForm(doc, null, true, this);
                }

                if (bLPSelectFormSuccess)
                {
                    CommonFunctions.ShowWaitCursor();
                    // OverrideBin comes from the base form and is passed through with the current
                    // bin and mode.
                    warehouseManager.processReclassLPScan( DataSetFromNav, reclassBatch, GetCurrentBinCode(), doc, TakeMode, lineNo, OverrideBin);

                    // Refresh the document to reload Place and Take Quantity and Quantity Required
                    refreshData();
                    CommonFunctions.ShowDefaultCursor();

                    // TakeMode is always true here, since Place mode returned earlier; the check
                    // only matters together with autoSwitchToPlace.
                    if (autoSwitchToPlace && TakeMode)
                    {
                        switchTakePlace();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }
        #endregion


        #region Event Handling
        /// <summary>
        /// Clicking any cell selects the whole row and runs the row-select logic, so line selection
        /// follows the grid cursor.
        /// </summary>
        private void dgLines_CurrentCellChanged(object sender, System.EventArgs e)
        {
            DocumentDataGrid.Select(dgLines.CurrentRowIndex);
            OnRowSelect();
        }
        #endregion

        #region Menu Event Handling
        /// <summary>
        /// After a successful posting the form resets to a fresh state: Take mode, no bin, the
        /// configured location and emptied data. Every other successful menu refresh only reloads.
        /// refreshData always runs afterwards and rebinds the grid to the reloaded line table.
        /// </summary>
        public override void OnMenuRefreshSuccess(WMDMMenuItem mi)
        {
            // if the mi is null, then the refresh failed, don't clear the data
            if(mi != null)
            {
                // Only the posting event clears the local state; other menu events keep the
                // current mode, bin and location.
                if(mi.EventGenId == NavGenEventID.WMDMWhseActivityMgmt_postReclassJournal)
                {
                    TakeMode = true;
                    CurrentBinBarcode = null;
                    CurrentLocationBarcode = null;
                    loadCurrentLocationFromConfiguration();
                    DataSetFromNav.Clear();
                    // Binds the grid to the emptied dataset until refreshData replaces it a moment
                    // later.
                    DocumentDataGrid.DataSource = DataSetFromNav;
                }
            }
            refreshData();         
        }

        public override void OnMenuChangeQuantity(WMDMMenuItem mi, DataRow drLine)
        {
            // The menu's selected line goes straight to changeQty, which refuses lines with a
            // license plate.
            changeQty(drLine);
        }

        public override void OnMenuCreateLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            // Creating a plate also adds it to the journal, through the same path as scanning it.
            doCreateLP();
        }

        public override void OnMenuShowLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            doShowUsedLP();
        }

        /// <summary>
        /// Shows the license plate usage for this batch, then reloads the journal after the dialog
        /// closes so the grid shows the server's current lines.
        /// </summary>
        private void doShowUsedLP()
        {
            if (!SOLRIFEN.WMDM.Common.HelperFunctions.IsLicensePlatingEnabled()) return;
            if (DataSetFromNav == null) return;
            try
            {
                frmLPUsage usageList = new frmLPUsage(LPDocument.SourceDocument.Reclass, reclassBatch);
                usageList.ShowEnvironmentAwareDialog(this);
                refreshData();
                usageList.Dispose();
                usageList = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex); 
            }
        }

        /// <summary>
        /// Creates a license plate in the current bin and, if one is returned, processes it as if
        /// it had been scanned, so processLPScan's Take-mode and bin checks still apply.
        /// </summary>
        private void doCreateLP()
        {
            if (!SOLRIFEN.WMDM.Common.HelperFunctions.IsLicensePlatingEnabled()) { return; }
            // Uses the base BinsAreRequired, so a location that makes bins optional does not lift
            // this check.
            if (CurrentBinBarcode == null && base.BinsAreRequired)
            {
                // Licence Plate is enabled and it requires to scan a bin first
                HelperFunctions.ShowError(Resources.resn.common_bin_scan);
                return;
            }

            try
            {
                frmLicensePlateDoc lpDocument = new frmLicensePlateDoc(null, true, GetCurrentBinCode());
                lpDocument.ShowEnvironmentAwareDialog(this);

                LPDocument license = lpDocument.getLicenseDocument();
                if (license != null)
                {
                    processLPScan(new LPBarcode(license.LicenseNumber));
                }
                lpDocument.Dispose();
                lpDocument = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        #endregion

        /// <summary>
        /// When auto_reg_move is set, closing registers the movement first. Errors are only
        /// reported, and the close is never cancelled.
        /// </summary>
        private void frmReclassAlt_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                bool autoReg = SOLRIFEN.WMDM.Common.ConfigManager.Instance.GetValueAsBool("auto_reg_move", false);
                if (autoReg)
                {
                    registerDocument();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Registration is skipped when the journal holds no lines.
        /// </summary>
        private void registerDocument()
        {
            try
            {
                if ((DataSetFromNav != null) && (DataSetFromNav.LineTable != null) && (DataSetFromNav.LineTable.Rows.Count > 0))
                {
                    CommonFunctions.ShowWaitCursor();
                    warehouseManager.registerMovement();
                    CommonFunctions.ShowDefaultCursor();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Returns the line's current quantity, or 0 without a row; used for the LineQty scan
        /// default.
        /// </summary>
        public decimal getReclassLineQty(DataRow row)
        {
            decimal qty = 0;

            if (row != null)
            {
                qty = NavTable.GetQuantity(row);
            }
            return qty;
        }

        /// <summary>
        /// Maps the configured scan behavior to the popup's starting quantity. No defaults means
        /// the Quantity behavior, which gives 1. Bin-based behaviors look at the current bin only,
        /// which is empty before a bin scan. For example, RemainQuantityMinTakeQty on a line with
        /// required 10 and quantity 4 starts at 6.
        /// </summary>
        public override decimal GetDefaultQuantityForScan(QuantityFormDefaultValues quantityFormDefaultValue, ItemBarcode itemBarcode, DataRow row, string defaultUOM)
        {
            decimal defaultQuantity = 0;
            string itemNumber = string.Empty;
            string itemVariant = string.Empty;
            string lot = string.Empty;
            string serial = string.Empty;

            if (itemBarcode != null)
            {
                itemNumber = itemBarcode.ItemNumber;
                itemVariant = itemBarcode.VariantCode;
                lot = itemBarcode.LotNumber;
                serial = itemBarcode.SerialNumber;
            }            

            string binCode = string.Empty;

            if (CurrentBinBarcode != null)
            {
                binCode = CurrentBinBarcode.BinNumber;
            }

            // Set default quantity
            ScanQuantityBehavior behavior = ScanQuantityBehavior.Quantity;
            // A missing defaults object behaves like the Quantity behavior.
            if (quantityFormDefaultValue == null)
            {
                behavior = ScanQuantityBehavior.Quantity;
            }
            else
            {
                behavior = quantityFormDefaultValue.ScanQuantityBehavior;
            }
            switch (behavior)
            {
                case ScanQuantityBehavior.NoDefault:
                    defaultQuantity = 0;
                    break;
                case ScanQuantityBehavior.Quantity:
                    defaultQuantity = 1;
                    break;
                // Without a row this gives 0.
                case ScanQuantityBehavior.RemainQuantityMinTakeQty:
                    defaultQuantity = getReclassRemainingQuantity(row);
                    break;
                case ScanQuantityBehavior.BarcodeQuantity:
                    defaultQuantity = getBarcodeQuantity(itemBarcode);
                    break;
                case ScanQuantityBehavior.BinContentQuantity:
                    defaultQuantity = GetItemBinQtyByUOM(itemNumber, itemVariant, binCode, defaultUOM);
                    break;
                case ScanQuantityBehavior.DefaultValueIsOne:
                    defaultQuantity = 1;
                    break;
                case ScanQuantityBehavior.LotSerialQuantityBinContent:
                    defaultQuantity = GetLotSerialQtyByUOM(itemNumber, serial, lot, itemVariant, binCode, defaultUOM);
                    break;
                // Starts from the line's current quantity, which the popup callers then use as the
                // new absolute quantity instead of adding to it.
                case ScanQuantityBehavior.LineQty:
                    defaultQuantity = getReclassLineQty(row);
                    break;
                default:
                    defaultQuantity = 0;
                    break;
            }
            return defaultQuantity;
        }

        /// <summary>
        /// Gets the remain est. take qty for reclass line scanning.  This returns Qty to Receive (qty required) - Place Qty
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private decimal getReclassRemainingQuantity(DataRow row)
        {
            decimal quantity = 0;

            if (row != null)
            {
                // Required minus current, with no lower bound: required 10 and quantity 4 give 6,
                // while required 0 and quantity 3 give -3.
                quantity = NavTable.GetQuantityRequired(row) - NavTable.GetQuantity(row);
            }
            return quantity;
        }

        public override void OnFirstLoad()
        {
            // Scales the top panel's designer height to the current screen.
            pnlTop.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(pnlTop.Height);
        }

        #endregion Barcode Scanning

        #region Quantity Behavior

        #region Use Quantity Popup
        /// <summary>
        /// Lot/serial popup for a scan. A serial number already entered on the line is refused
        /// before the popup opens. Under DefaultValueIsOne the popup is skipped and 1 is used. The
        /// result is the entered quantity plus the line's current quantity, or only the entered one
        /// under LineQty: line quantity 3 and entry 2 give 5, or 2 under LineQty. Any exception
        /// counts as a cancel.
        /// </summary>
        private bool showEnterLotSerialFormForScan(ItemBarcode bcItem, DataRow row, out decimal newQuantity, out decimal userInputQty, out string userSelectedUOM, bool bLotTracked, bool bSerialTracked)
        {

            bool bPerformReclass = true;
            newQuantity = 0;
            userSelectedUOM = string.Empty;
            userInputQty = 0;

            int tmpLineNo = NavTable.GetLineNo(row);
            // Only checked when serials are tracked; a duplicate serial returns false with both
            // outputs left at zero.
            if (bSerialTracked && DataSetFromNav.LineTable.isSerialNumberEntered(tmpLineNo, bcItem.SerialNumber))
            {
                HelperFunctions.ShowError(String.Format(Resources.resn.reclass_9, bcItem.SerialNumber));
                return false;
            }

            try
            {
                decimal oldQty = 0;
                decimal defaultQty = 1;
                decimal maxQuantity = -1;
                decimal tempUserInputQty;
                ScanQuantityBehavior quantityBehavior;
                QuantityFormDefaultValues quantityFormDefaultValue;
                string defaultUOM;

                getDefaultValuesForScan(bcItem, row, out oldQty, out defaultQty, out maxQuantity, out tempUserInputQty, out quantityBehavior, out quantityFormDefaultValue, out defaultUOM);

                // The popup shows tempUserInputQty (the behavior's default) and writes the
                // confirmed quantity into defaultQty.
                if (quantityBehavior != ScanQuantityBehavior.DefaultValueIsOne)
                {
                    bPerformReclass = showEnterLotSerialForm(bcItem, row, ref defaultQty, ref userInputQty,
                        ref userSelectedUOM, maxQuantity, tempUserInputQty, defaultUOM, bLotTracked, bSerialTracked, bLotTracked, bSerialTracked);
                }
                else
                {
                    defaultQty = 1;
                    userInputQty = 1;
                }

                if (bPerformReclass)
                {
                    // oldQty is 0 when no row was given, so for a new line the result is just the
                    // entered quantity.
                    newQuantity = defaultQty + oldQty;
                    // Change update behavior (override default) on this form and all other forms
                    if (quantityFormDefaultValue != null &&
                        quantityFormDefaultValue.ScanQuantityBehavior == ScanQuantityBehavior.LineQty)
                    {
                        newQuantity = defaultQty;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                bPerformReclass = false;
            }

            return bPerformReclass;
        }

        /// <summary>
        /// Creates the tracking-quantity form through the extensibility manager and configures its
        /// limits, tracking permissions, validation and unit. On OK it copies the entered serial,
        /// lot and expiry into bcItem, so the caller's barcode carries them afterwards, and returns
        /// the quantity. The unit and the raw entered quantity are returned only when the form
        /// supports units. Cancel returns false.
        /// </summary>
        private bool showEnterLotSerialForm(ItemBarcode bcItem, DataRow row, ref decimal dQtyToHandle, ref decimal userInputQty, ref string userSelectedUOM,
            decimal maxQuantity, decimal defaultQuantity, string defaultUOM, bool allowLotChange, bool allowSerialChange, bool bLotTracked, bool bSerialTracked)
        {
            bool bPerformReclass = true;

            IWMDMItemTrackingQuantityForm enterQuantity = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true, bLotTracked, bSerialTracked, row, FormContext, bcItem);
            enterQuantity.AllowQtyChange = true;

            enterQuantity.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
            // A maximum of -1 is passed on as is when the line has no positive required quantity.
            enterQuantity.MaxValue = maxQuantity;
            enterQuantity.Quantity = defaultQuantity;    // Set default value

            enterQuantity.AllowSerialChange = allowSerialChange;
            enterQuantity.AllowLotChange = allowLotChange;

            // Need to re-validate the quantity for allowed tracking
            if (enterQuantity is IWMDMQuantityValidation)
            {
                // Lets the base form attach its quantity checks when the form supports them.
                SetupQuantityValidationBehavior(this, ((IWMDMQuantityValidation)(enterQuantity)));
            }

            // Setting UOM behavior
            if (enterQuantity is IWMDMUnitOfMeasureSupport)
            {
                ((IWMDMUnitOfMeasureSupport)(enterQuantity)).UnitOfMeasureBehavior = UnitOfMeasureBehavior.AlwaysUseUOMFromFormDefault;
                ((IWMDMUnitOfMeasureSupport)(enterQuantity)).UserUnitOfMeasure = defaultUOM;
            }

            if (enterQuantity.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                // These writes change the caller's ItemBarcode, which later line updates and
                // reservation lookups read.
                bcItem.SerialNumber = enterQuantity.SerialNumber;
                bcItem.LotNumber = enterQuantity.LotNumber;
                bcItem.ExpirationDate = enterQuantity.ExpirationDate;
                dQtyToHandle = enterQuantity.Quantity;

                if (enterQuantity is IWMDMUnitOfMeasureSupport)
                {
                    userSelectedUOM = (enterQuantity as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    userInputQty = (enterQuantity as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }
            else
            {
                bPerformReclass = false;
            }

            // Only forms derived from EnvironmentAwareForm are disposed here.
            if (enterQuantity is EnvironmentAwareForm) { (enterQuantity as EnvironmentAwareForm).Dispose(); }

            return bPerformReclass;
        }

        /// <summary>
        /// Same flow as the lot/serial scan popup, with no lot or serial entry and no
        /// duplicate-serial check; the result is again the line's current quantity plus the entry,
        /// except under LineQty.
        /// </summary>
        private bool showInputQuantityFormForScan(ItemBarcode bcItem, DataRow row, out decimal newQuantity, out decimal userInputQty,  out string userSelectedUOM)
        {
            newQuantity = 0;
            bool bPerformReclass = true;
            userSelectedUOM = string.Empty;
            userInputQty = 0;

            // - when created, default the RemainingEstTakeQty to the quantity required, 
            // - otherwise if filled, leave as quantity required - quantity taken (could be changed)
            // when the RemainingEstTakeQty goes to 0, then don't show the quanitty popup
            try
            {
                decimal oldQty = 0;
                decimal defaultQty = 1;
                decimal maxQuantity = -1;
                decimal tempUserInputQty;
                ScanQuantityBehavior quantityBehavior;
                QuantityFormDefaultValues quantityFormDefaultValue;
                string defaultUOM;

                getDefaultValuesForScan(bcItem, row, out oldQty, out defaultQty, out maxQuantity, out tempUserInputQty, out quantityBehavior, out quantityFormDefaultValue, out defaultUOM);

                if (quantityBehavior != ScanQuantityBehavior.DefaultValueIsOne)
                {
                    bPerformReclass = showInputQuantityForm(bcItem, row, ref defaultQty, ref userInputQty, ref userSelectedUOM, maxQuantity, tempUserInputQty, defaultUOM);
                }
                else
                {
                    defaultQty = 1;
                    userInputQty = 1;
                }

                if (bPerformReclass)
                {
                    newQuantity = defaultQty + oldQty;
                    // Change update behavior (override default) on this form and all other forms
                    if (quantityFormDefaultValue != null &&
                        quantityFormDefaultValue.ScanQuantityBehavior == ScanQuantityBehavior.LineQty)
                    {
                        newQuantity = defaultQty;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                bPerformReclass = false;
            }

            return bPerformReclass;
        }

        /// <summary>
        /// Plain quantity popup for one item, created through the extensibility manager; its title
        /// text joins both description fields. It allows quantities from 0 up to maxQuantity. On OK
        /// it returns the quantity, plus the unit and raw entry when supported; cancel returns
        /// false.
        /// </summary>
        private bool showInputQuantityForm(ItemBarcode bcItem, DataRow row, ref decimal dQtyToHandle, ref decimal userInputQty, ref string selectedUOM, decimal maxQuantity, decimal defaultQuantity, string defaultUOM)
        {
            bool bPerformReclass = true;
            IWMDMEnterQuantityForm enterQuantity = ExtensibilityManager.Instance.GetEnterQuantityDialog(bcItem.ItemNumber, bcItem.Description + bcItem.Description2, ConfigManager.Instance.GetAllowDecimals(), row, FormContext, bcItem);
            
            enterQuantity.Quantity = defaultQuantity;
            enterQuantity.MinValue = 0;
            enterQuantity.MaxValue = maxQuantity;

            // Need to re-validate the quantity for allowed tracking
            if (enterQuantity is IWMDMQuantityValidation)
            {
                SetupQuantityValidationBehavior(this, ((IWMDMQuantityValidation)(enterQuantity)));
            }

            // Setting UOM behavior
            if (enterQuantity is IWMDMUnitOfMeasureSupport)
            {
                ((IWMDMUnitOfMeasureSupport)(enterQuantity)).UnitOfMeasureBehavior = UnitOfMeasureBehavior.AlwaysUseUOMFromFormDefault;
                ((IWMDMUnitOfMeasureSupport)(enterQuantity)).UserUnitOfMeasure = defaultUOM;
            }

            if (enterQuantity.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                dQtyToHandle = enterQuantity.Quantity;
                if (enterQuantity is IWMDMUnitOfMeasureSupport)
                {
                    selectedUOM = (enterQuantity as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    userInputQty = (enterQuantity as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }
            else
            {
                bPerformReclass = false;
            }

            if (enterQuantity is EnvironmentAwareForm) { (enterQuantity as EnvironmentAwareForm).Dispose(); }

            return (bPerformReclass);
        }

        /// <summary>
        /// Collects the defaults for a scan popup. dQty is the line's current quantity (0 without a
        /// row) and dQtyToHandle starts at 1. maxQuantity is required minus current when required
        /// is positive, otherwise -1. The behavior, unit and starting quantity come from the form
        /// defaults. Under LineQty and remaining-quantity behaviors the maximum is converted from
        /// the line's unit to the default unit: required 10 and quantity 4 give a maximum of 6
        /// before conversion.
        /// </summary>
        private void getDefaultValuesForScan(ItemBarcode bcItem, DataRow row, out decimal dQty, out decimal dQtyToHandle, out decimal maxQuantity, out decimal defaultQuantity, out ScanQuantityBehavior quantityBehavior, out QuantityFormDefaultValues quantityFormDefaultValue, out string defaultUOM)
        {
            if (row != null)
            {
                dQty = NavTable.GetQuantity(row);
            }
            else
            {
                dQty = 0;
            }

            dQtyToHandle = 1;
            maxQuantity = -1;

            decimal quantityRequired = NavTable.GetQuantityRequired(row);
            if (quantityRequired > 0)
            {
                maxQuantity = quantityRequired - dQty;
            }
            
            defaultQuantity = 0;

            quantityBehavior = ScanQuantityBehavior.RemainQuantityMinTakeQty;
            quantityFormDefaultValue = GetDefaultFormBehavior(bcItem);
            // The form defaults decide the behavior, replacing the initial value set just above.
            quantityBehavior = quantityFormDefaultValue.ScanQuantityBehavior;
            defaultUOM = GetDefaultUOM(quantityFormDefaultValue, bcItem, row);

            defaultQuantity = GetDefaultQuantityForScan(quantityFormDefaultValue, bcItem, row, defaultUOM);

            if (quantityBehavior == ScanQuantityBehavior.LineQty || quantityBehavior == ScanQuantityBehavior.RemainQuantityMinTakeQty)
            {
                maxQuantity = GetConvertedQuantity(bcItem.ItemNumber, maxQuantity, NavTable.GetUOM(row), defaultUOM);
            }
        }
        #endregion Use Quantity Popup

        #region Change Quantity Popup
        /// <summary>
        /// Change-quantity version of the lot/serial popup. It prefills the barcode with the line's
        /// first reservation entry, then opens the popup with lot and serial changes disabled, so
        /// only the quantity can change. The entered quantity becomes the line's new absolute
        /// quantity.
        /// </summary>
        private bool showEnterLotSerialFormForChangeQty(ItemBarcode itemBarcode, DataRow row, out decimal newQuantity, decimal maxQuantity, decimal defaultQuantity, string defaultUOM, bool bLotTracked, bool bSerialTracked)
        {
            bool bPerformReclass = true;

            decimal tempQuantity = 0;
            int lineNo = NavTable.GetLineNo(row);
            string tempUserSelectedUOM = string.Empty;
            decimal tempUserInputQty = 0;
            // With no reservation entries, the barcode keeps whatever lot and serial the caller
            // loaded.
            List<Common.ReservationEntry> reservationEntries = DataSetFromNav.LineTable.getReservationEntries(lineNo);

            if(reservationEntries != null && reservationEntries.Count > 0)
            {
                ReservationEntry firstOne = reservationEntries[0];
                itemBarcode.LotNumber = firstOne.LotNumber;
                itemBarcode.SerialNumber = firstOne.SerialNumber;
                itemBarcode.ExpirationDate = firstOne.ExpirationDate;
            }

            bPerformReclass = showEnterLotSerialForm(itemBarcode, row, ref tempQuantity, ref tempUserInputQty,  ref tempUserSelectedUOM, maxQuantity, defaultQuantity, defaultUOM, false, false, bLotTracked, bSerialTracked);
            newQuantity = tempQuantity;

            return (bPerformReclass);
        }

        /// <summary>
        /// Plain-quantity version for changeQty; the entered quantity is returned as the new
        /// absolute line quantity, and the unit and raw entry are discarded.
        /// </summary>
        private bool showInputQuantityFormForChangeQty(ItemBarcode itemBarcode, DataRow row, out decimal newQuantity, decimal maxQuantity, decimal defaultQuantity, string defaultUOM)
        {
            bool bPerformReclass = true;

            decimal tempQuantity = 0;
            string tempUserSelectedUOM = string.Empty;
            decimal tempUserInputQty = 0;

            bPerformReclass = showInputQuantityForm(itemBarcode, row, ref tempQuantity, ref tempUserInputQty, ref tempUserSelectedUOM, maxQuantity, defaultQuantity, defaultUOM);
            newQuantity = tempQuantity;

            return (bPerformReclass);
        }

        #endregion Change Quantity Popup

        #region Create and Update Lines
        /// <summary>
        /// Adds a line through the server. The current bin and location are used unless bins are
        /// defaulted; then both are sent empty, together with the flag, so the server picks them.
        /// Afterwards the last row of the table is selected by its line number; if the table is
        /// still empty, -1 falls back to the last selected line.
        /// </summary>
        private void createNewLine(ItemBarcode itemBarcode, string userSelectedUOM, decimal userInputQty)
        {
            CommonFunctions.ShowWaitCursor();
            string binCode = string.Empty;
            string locationCode = string.Empty;
            // With bins defaulted, a scanned bin or location is deliberately left out so it cannot
            // override the server's default.
            if (CurrentBinBarcode != null && !shouldDefaultBinAfterScanItem) { binCode = CurrentBinBarcode.BinNumber; }
            if (CurrentLocationBarcode != null && !shouldDefaultBinAfterScanItem) { locationCode = CurrentLocationBarcode.LocationCode; }
            // Under Mono a grid whose bound table gets its first row can never move its current row again (DataGrid.Select
            // fails in InvalidateRowHeader), so the first line comes in while the grid is unbound.
            if (DataSetFromNav.LineTable.Rows.Count == 0) { DocumentDataGrid.DataSource = null; }

            warehouseManager.createReclassLine(DataSetFromNav, reclassBatch, itemBarcode.ItemNumber, 
                binCode, itemBarcode.SerialNumber, itemBarcode.LotNumber, userInputQty, "", 
                itemBarcode.VariantCode, shouldDefaultBinAfterScanItem, shouldDefaultQuantity, 
                locationCode, userSelectedUOM, itemBarcode.ExpirationDate, FormContext);
            // Rebinds only when the grid was unbound above; in every other case the existing
            // binding already shows the new row.
            if (DocumentDataGrid.DataSource == null) { DocumentDataGrid.DataSource = DataSetFromNav.LineTable; }
            CommonFunctions.ShowDefaultCursor();

            int lineNo = -1;
            if (DataSetFromNav.LineTable.Rows.Count > 0)
            {
                DataRow row = DataSetFromNav.LineTable.Rows[DataSetFromNav.LineTable.Rows.Count - 1];
                if (row != null)
                {
                    lineNo = NavTable.GetLineNo(row);
                }
            }
            UpdateDisplay(lineNo);
        }

        /// <summary>
        /// Sends the new absolute quantity with the barcode's serial, lot and expiry to the server.
        /// It then writes the quantity into the local row, so the grid shows it without a reload,
        /// and reselects that line.
        /// </summary>
        private void updateExistingLine(ItemBarcode itemBarcode, DataRow row, decimal newQuantity)
        {
            CommonFunctions.ShowWaitCursor();
            int lineNo = NavTable.GetLineNo(row);
            warehouseManager.updateReclassLine(DataSetFromNav, reclassBatch, lineNo, newQuantity, itemBarcode.SerialNumber, itemBarcode.LotNumber, itemBarcode.ExpirationDate, FormContext);
            CommonFunctions.ShowDefaultCursor();

            NavTable.SetQuantity(row, newQuantity);
            UpdateDisplay(lineNo);
        }
        #endregion Create and Update Lines
        #endregion Quantity Behavior

    }
}
