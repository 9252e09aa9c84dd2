using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Microsoft.WindowsCE.Forms;
using Microsoft.WindowsMobile.Forms;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Controls;
using log4net;
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// WMDMStandardFormBaseclass.
    /// This is the basic standard form and contains lots of auguemented functionality.
    /// </summary>
    public class WMDMStandardFormBase : EnvironmentAwareForm
    {
        private CommonLineFields commonFields;

        // ---- bin must updated
        private bool addedSpecifalLineNoColumn = false;
        private LPDocument appliedToLicenseNumber = null;
        private List<string> exemptBins = null;
        private CommonDataManager dataManager;
        private DataGrid documentDataGrid;
        private WMDMStandardController controller;
        private NavDataSet dataSetFromNav;
        private MenuForm menuFormContext;
        private FormForScanQuantity currentFormForQuantityBehavior;

        protected string totalRemainingMessage = resn.common_total_remaining;
        protected string blankExternalDocumentNo = resn.common_click_here_to_set;

        private bool binsAreRequired, overrideBin, ignoreBins, hideCompleted = false;
        protected bool _hasStandardMenuInitialized = false;
        private ILog logInstance = null;

        private ILineDetailsControl lineDetailsControl = null;
        private IHeaderDetailsControl headerDetailsControl = null;

        private StatusBar statusBar = null;
        private RemainingQuantityControl remainingQuantityControl;
        private MenuManager menuManager = null;
        private int lastSelectedLineNo = -1;
        private BindingSource bindingSource = null;
        private DataRow currentRow;
        private WMDMStandardFormBase hostFormToCard;
        private DisplayMode displayMode;
        private QuantityFormDefaultValues currentFormDefaultBehavior;

        /// <summary>
        /// Determines if the document has a license plate set. If set, then it will automatically add
        /// all item scanned on this document to that license plate.  This is setuped up on startup.
        /// </summary>
        public LPDocument LicensePlateAddTo
        {
            get { return appliedToLicenseNumber; }
            set { appliedToLicenseNumber = value; }
        }

        /// <summary>
        /// exempt bins.  
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public List<string> ExemptBins
        {
            get { return exemptBins; }
            set { exemptBins = value; }
        }

        /// <summary>
        /// data manager
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public CommonDataManager DataManager
        {
            get { return dataManager; }
            set { dataManager = value; }
        }

        /// <summary>
        /// gets access to the datagrid.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public DataGrid DocumentDataGrid
        {
            get { return documentDataGrid; }
            set { documentDataGrid = value; }
        }

        /// <summary>
        /// gets or sets the current controller.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public WMDMStandardController Controller
        {
            get { return controller; }
            set { controller = value; }
        }

        /// <summary>
        /// gets or sets the entire nav data set.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public NavDataSet DataSetFromNav
        {
            get { return dataSetFromNav; }
            set { dataSetFromNav = value; }
        }

        /// <summary>
        /// specifies standard menu we should work on.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public MenuForm MenuFormContext
        {
            get { return menuFormContext; }
            set { menuFormContext = value; }
        }

        /// <summary>
        /// override for the behavior specific to this form, use an existing selection or override?
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public FormForScanQuantity CurrentFormForQuantityBehavior
        {
            get { return currentFormForQuantityBehavior; }
            set { currentFormForQuantityBehavior = value; }
        }

        /// <summary>
        /// binsAreRequired - specifies bins must be scanned before you can scan an item
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual bool BinsAreRequired
        {
            get { return binsAreRequired; }
            set { binsAreRequired = value; }
        }

        /// <summary>
        /// overrideBin - if they do not scan a valid bin and binsrequired, then scanning another 
        /// bin will override the required bin for the next item scanned.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual bool OverrideBin
        {
            get { return overrideBin; }
            set { overrideBin = value; }
        }

        /// <summary>
        /// if the document is for a function like inventory counting, related to BinsAreRequired, but
        /// we would like to circumvent bins
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual bool IgnoreBins
        {
            get { return ignoreBins; }
            set { ignoreBins = value; }
        }

        /// <summary>
        /// sets if the document completely remaining items should automatically be not visible.
        /// Certain documents and menu instances should hide these.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual bool HideCompleted
        {
            get { return hideCompleted; }
            set { hideCompleted = value; }
        }

        /// <summary>
        /// log available for logging.
        /// </summary>
        protected ILog log
        {
            get { return logInstance; }
            set { logInstance = value; }
        }

        /// <summary>
        /// the line details control, if available.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public ILineDetailsControl LineDetailsControl
        {
            get { return lineDetailsControl; }
            set { lineDetailsControl = value; }
        }
        
        /// <summary>
        /// the header details control, if available.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public IHeaderDetailsControl HeaderDetailsControl
        {
            get { return headerDetailsControl; }
            set { headerDetailsControl = value; }
        }

        /// <summary>
        /// statusbar of this form, if available
        /// </summary>
        public StatusBar StatusBar
        {
            get { return statusBar; }
            set { statusBar = value; }
        }

        /// <summary>
        /// gets access to all common fields to work with wtihout having to figure out
        /// the correct specific header or line fields.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public CommonLineFields CommonFields
        {
            get
            {
                return commonFields;
            }
            set
            {
                commonFields = value;
                // NavTable.LineNoColumns is reached through the type, so it is one list shared by
                // every form. The form's own line-number column is added only if it is missing,
                // and the flag records that this form added it. OnClosing then removes only what
                // this form put in. When LineNoColumns exists, value must not be null, because
                // value.LineNumberColumn is read.
                if(NavTable.LineNoColumns != null)
                {
                    if (!string.IsNullOrEmpty(value.LineNumberColumn)) //assign this as the standard
                    {
                        if (!NavTable.LineNoColumns.Contains(value.LineNumberColumn))
                        {
                            NavTable.LineNoColumns.Add(value.LineNumberColumn);
                            // This flag is the only record that the column came from this form.
                            // Without it, OnClosing could not tell this column apart from one
                            // another form had already registered, and would remove a column that
                            // form still relies on.
                            addedSpecifalLineNoColumn = true;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// returns the remaining quantity control
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public RemainingQuantityControl RemainingQuantityControl
        {
            get { return remainingQuantityControl; }
            set { remainingQuantityControl = value; }
        }

        /// <summary>
        /// gets the form menu manager instance.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public MenuManager FormMenuManager
        {
            get { return menuManager; }
            set { menuManager = value; }
        }

        /// <summary>
        /// gets or sets the last selected line number.
        /// </summary>
        public int LastSelectedLineNo
        {
            get { return lastSelectedLineNo; }
            set { lastSelectedLineNo = value; }
        }

        /// <summary>
        /// Binding source to used for the grid.
        /// </summary>
        public BindingSource BindingSource
        {
            get { return bindingSource; }
            set { bindingSource = value; }
        }

        /// <summary>
        /// The current row in card view.
        /// </summary>
        public DataRow CurrentRow
        {
            get { return currentRow; }
            set { currentRow = value; }
        }

        /// <summary>
        /// A card view form can point to another form
        /// </summary>
        public WMDMStandardFormBase CardViewForm
        {
            get { return hostFormToCard; }
            set { hostFormToCard = value; }
        }

        /// <summary>
        /// gets or sets the display mode
        /// </summary>
        public DisplayMode DisplayMode
        {
            get { return displayMode; }
            set { displayMode = value; }
        }

        /// <summary>
        /// default behavior form a form
        /// </summary>
        public QuantityFormDefaultValues CurrentFormDefaultBehavior
        {
            get { return currentFormDefaultBehavior; }
            set { currentFormDefaultBehavior = value; }
        }

        /// <summary>
        /// gets the standard document number of the document shown on this form.
        /// </summary>
        /// <returns>the document number, or an empty string</returns>
        public virtual string GetStandardDocumentNumber()
        {
            return GetStandardDocumentNumber(null);
        }

        /// <summary>
        /// gets the standard document number from the header row, or from the line when there is no header.
        /// </summary>
        /// <param name="optionalSelectedLine">line to use if no header row is available</param>
        /// <returns>the document number, or an empty string</returns>
        public virtual string GetStandardDocumentNumber(DataRow optionalSelectedLine)
        {
            // The "No." column is read from the first header row, or from the given line when
            // there is no header. Without either, the result is an empty string.
            string documentNumber = string.Empty;
            DataRow headerRow = null;

            if (null != DataSetFromNav)
            {
                NavTable headerTable = DataSetFromNav.GetHeaderTable(false);
                if (null != headerTable)
                {
                    if (headerTable.Rows.Count > 0)
                    {
                        headerRow = headerTable.Rows[0];
                    }
                }

                if (null == headerRow && null != optionalSelectedLine)
                {
                    headerRow = optionalSelectedLine;
                }

                if (null != headerRow)
                {
                    documentNumber = NavTable.GetDocument(headerRow, "No.");
                }
            }

            return documentNumber;
        }

        /// <summary>
        /// Construct a WMDMStandardFormBase class.
        /// </summary>
        public WMDMStandardFormBase()
        {
            // Designer instances stop here, so they get no menu manager, no data set and no
            // barcode subscription.
            if (IsDesignTime)
            {
                return;
            }

            if (null == FormContext)
            {
                FormContext = new Hashtable();
            }
            IgnoreBins = false;
            MenuFormContext = MenuForm.Undefined;
            FormMenuManager = new MenuManager();
            log = LogManager.GetLogger("forms");
            BinsAreRequired = false;
            ExemptBins = new List<string>();
            DataSetFromNav = new NavDataSet();
            HideCompleted = false;

            // handle barcodes entered
            KeyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(OnBarcodeEntered);
            // -1 means no line has been selected yet, and UpdateDisplay then falls back to the
            // first row.
            LastSelectedLineNo = -1;
            PictureManager = new ItemPictureManager();
            DisplayMode = Common.DisplayMode.GridView;
            CurrentShelfNumber = string.Empty;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (IsDesignTime)
            {
                return;
            }

            // add hot keys for this form.
            AddKeyPressEventRecursive(this);
        }

        /// <summary>
        /// called by the barcode manager anytime a barcode is returned. Implement barcode processing here.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="barcode"></param>
        public virtual void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                // Without a controller the scan is logged only, and no menu workflows run.
                if (null == Controller)
                {
                    Loggy.LogErrorFormat("Barcode entered {0}, but not handled.", barcode);
                    return;
                }

                Barcode.Barcode bc = BarcodeFactory.getBarcodeWithContext(barcode, this, Controller.GetShowErrorOnUnknownBarcode());
                // A null result means the factory did not produce a barcode. Nothing is logged or
                // processed.
                if (null == bc)
                {
                    return;
                }

                // log the barcode scans.  note that any extra logging post processing for the barcodes will
                // not be covered in this log.
                Loggy.LogBarcode(bc);

                // handle normal baseline barcode scanning, if implemented a full handler
                Controller.HandleBarcodeWorkflow(bc);

                // now we look at workflows, or "super menu tasks that automatically execute after a barcode scan event"
                HandleMenuWorkflowAfterBarcodeScans(bc);
            }
            catch (Exception ex)
            {
                // The exception handler catches the error, so a failing scan is reported and does
                // not take down the form.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Menu Management baseline for custom trigger or additional handling after a barcode has been processed. The first process will be the barcode
        /// processing itself.  The way the menu items allow workflows is that you can specify items that process after
        /// a certain workflow methodology.  Barcodes are the first. Override this to handle it yourself, or call this
        /// to get a default behavior.
        /// </summary>
        /// <param name="barcode">the barcode that started this method, never use null.</param>
        public virtual void HandleMenuWorkflowAfterBarcodeScans(Barcode.Barcode barcode)
        {
            // no grid, no behavior on items
            if (this.DisplayMode == Common.DisplayMode.GridView && null == DocumentDataGrid)
            {
                // In grid mode, workflow items need a grid to read the selected row from.
                return;
            }

            try
            {
                // A workflow item's exception ends the loop, and the remaining items do not run.
                List<WMDMMenuItem> menusToProcess = getWorkflowMenuItems(barcode);
                foreach (WMDMMenuItem menuItem in menusToProcess)
                {
                    // The row is read again for each menu item, because an earlier item may have
                    // changed the selection or the data.
                    DataRow row = null;
                    if (this.DisplayMode == Common.DisplayMode.GridView)
                    {
                        row = DataGridManager.GetSelectedRow(DocumentDataGrid);
                    }
                    else if (this.DisplayMode == Common.DisplayMode.CardView)
                    {
                        row = CurrentRow;
                    }

                    // process the item.
                    ProcessMenuClick(menuItem, row);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// gets the workflow menu items that we should process.
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns>list of menu items to process</returns>
        private List<WMDMMenuItem> getWorkflowMenuItems(Barcode.Barcode barcode)
        {
            // Only item, bin and document barcodes have workflows of their own. Every other
            // barcode type runs the unknown-barcode workflow.
            MenuWorkflow found = MenuWorkflow.None;

            // determine the user event performed
            if (barcode is ItemBarcode)
            {
                found = MenuWorkflow.AfterItemBarcodeHandled;
            }
            else if (barcode is BinBarcode)
            {
                found = MenuWorkflow.AfterBinBarcodeHandled;
            }
            else if(barcode is DocumentBarcode)
            {
                found = MenuWorkflow.AfterDocumentBarcodeHandled;
            }
            else
            {
                found = MenuWorkflow.AfterUnknownBarcodeHandled;
            }

            // now go back and find the menu items that should be executed
            List<WMDMMenuItem> list = new List<WMDMMenuItem>();
            if (null != Menu)
            {
                // Top-level entries that are not WMDMMenuItem are skipped. With no menu the result
                // is empty.
                List<WMDMMenuItem> menuItems = new List<WMDMMenuItem>(Menu.MenuItems.OfType<WMDMMenuItem>());
                foreach (WMDMMenuItem mi in menuItems)
                {
                    recurseGetWorkflowItems(ref list, mi, found);
                }
            }

            return list;
        }

        /// <summary>
        /// gets sub menu items from a nested menu for workflow items
        /// </summary>
        /// <param name="listToAddTo">your list to add to</param>
        /// <param name="mi">your menu item</param>
        /// <param name="workflowType">type to search for.</param>
        private void recurseGetWorkflowItems(ref List<WMDMMenuItem> listToAddTo, WMDMMenuItem mi, MenuWorkflow workflowType)
        {
            if (null == mi)
            {
                return;
            }

            // Items are collected depth-first, with each parent before its children, and they run
            // in that order.
            if (mi.Workflow == workflowType)
            {
                listToAddTo.Add(mi);
            }

            if (null == mi.MenuItems)
            {
                return;
            }

            if (mi.MenuItems.Count > 0)
            {
                foreach (WMDMMenuItem mis in mi.MenuItems)
                {
                    recurseGetWorkflowItems(ref listToAddTo, mis, workflowType);
                }
            }
        }

        /// <summary>
        /// gets the input quantity (create doc like) quantity, quantity remaining to process, quantity processed.
        /// </summary>
        /// <param name="row">the row to query</param>
        /// <param name="totalQuantity">gets the total quantity</param>
        /// <param name="quantityToProcess">gets the remaining quantity to process</param>
        /// <param name="quantityAlreadyProcessed">gets the quantity already processed (reserved, moved, posted)</param>
        public virtual void getQuantitiesFromRow(DataRow row, out decimal totalQuantity, out decimal quantityToProcess, out decimal quantityAlreadyProcessed)
        {
            // Without CommonFields every row reports total 1, to-process 1 and processed 0. Every
            // open-quantity test in this class then evaluates to false.
            if (null == CommonFields)
            {
                totalQuantity = 1;
                quantityToProcess = 1;
                quantityAlreadyProcessed = 0;
            }
            else
            {
                // Both columns must exist on the row, or the DataRow indexer throws. Values are
                // parsed as decimals that may use the user's language format.
                totalQuantity = CommonFunctions.GetMultiLanguageDecimal(Convert.ToString(row[CommonFields.TotalQuantityColumn]));
                quantityToProcess = CommonFunctions.GetMultiLanguageDecimal(Convert.ToString(row[CommonFields.QuantityToProcessColumn]));

                // Tables without an already-processed column count it as 0.
                if (!string.IsNullOrEmpty(CommonFields.QuantityAllReadyProcessedColumn))
                {
                    quantityAlreadyProcessed = CommonFunctions.GetMultiLanguageDecimal(Convert.ToString(row[CommonFields.QuantityAllReadyProcessedColumn]));
                }
                else
                {
                    quantityAlreadyProcessed = 0;
                }
            }
        }

        /// <summary>
        /// clear the display
        /// </summary>
        public virtual void ClearDisplay()
        {
            if (null != LineDetailsControl)
            {
                LineDetailsControl.ClearDisplay();
            }

            if (null != HeaderDetailsControl)
            {
                HeaderDetailsControl.ClearDisplay();
            }

            if (null != StatusBar)
            {
                StatusBar.Text = string.Empty;
            }

            if (null != RemainingQuantityControl)
            {
                // The remaining total is reset to show 0, not blank.
                RemainingQuantityControl.SetMessage(string.Format(totalRemainingMessage, 0));
            }
        }

        /// <summary>
        /// updates the status (pleasescan or bin) accordingly to the document context or latest barcode 
        /// information.  If you override the form context, you can override this as well if you need to.
        /// </summary>
        public virtual void UpdateStatusBar()
        {
            if (null != StatusBar)
            {
                // A license plate being filled takes priority over the bin prompt. The bin text
                // appears only when bins are required and not ignored.
                StatusBar.Text = resn.common_pleaseScan_part;

                // are we going to try and add to a license plate?
                if (null != LicensePlateAddTo)
                {
                    StatusBar.Text = string.Format(resn.lp_1, LicensePlateAddTo.LicenseNumber);
                }
                else if (BinsAreRequired && false == IgnoreBins)
                {
                    // use the bin scan text
                    if (CurrentBinBarcode != null)
                    {
                        StatusBar.Text = string.Format(resn.common_current_bin, CurrentBinBarcode.BinNumber);
                    }
                    else
                    {
                        StatusBar.Text = resn.common_bin_scan;
                    }
                }
            }
        }

        /// <summary>
        /// Baseline method for rows that must have item, bin, lot, serial numbers, and those who must plan the
        /// exact row and bin on the row to eliminate attempting to guess which row to put this up on especially
        /// when there are bin lot serial item combinations scanned twice.
        /// </summary>
        /// <param name="grid">the grid that you want to search on</param>
        /// <param name="itemBarcode">item that you want to search for</param>
        /// <param name="selectRowOnMatch">should the grid pickup the row you're looking for</param>
        /// <param name="onlyCheckSelectedRow">recommended, because it will not make any actions such as highlighting another row, etc</param>
        /// <param name="forceCheckLotSerial">forcing it to check lot serial or not.</param>
        /// <returns>the datarow that is found.</returns>
        public DataRow FindItemBinCombo(DataGrid grid, ItemBarcode itemBarcode, bool selectRowOnMatch, bool onlyCheckSelectedRow, bool forceCheckLotSerial, bool checkShelf)
        {
            string binToFind = string.Empty;
            // In card view the bin comes from the card form's scanned bin, not from this form's
            // own bin barcode. An empty string means no bin was scanned, and it matches only rows
            // whose bin is blank, exempt or ignored.
            if (this.DisplayMode == Common.DisplayMode.CardView)
            {
                if (CardViewForm.CurrentBinBarcode != null)
                {
                    binToFind = CardViewForm.CurrentBinBarcode.BinNumber;
                }
            }
            else
            {
                binToFind = null == CurrentBinBarcode ? "" : CurrentBinBarcode.BinNumber;
            }

            // By default only warehouse tracking counts. forceCheckLotSerial widens the check to
            // any lot or serial tracking on the item.
            bool checkSerials = itemBarcode.SerialWarehouseTracked;
            bool checkLots = itemBarcode.LotWarehouseTracked;

            if (forceCheckLotSerial)
            {
                checkSerials = itemBarcode.IsAnySerialTracked;
                checkLots = itemBarcode.IsAnyLotTracked;
            }

            return FindItemBinCombo(grid, itemBarcode.ItemNumber, itemBarcode.VariantCode, binToFind, itemBarcode.SerialNumber, itemBarcode.LotNumber, checkSerials, checkLots, selectRowOnMatch, onlyCheckSelectedRow, checkShelf);
        }

        /// <summary>
        /// method for finding the best row on a datagrid for an item/bin/lot/serial to
        /// select.  This method does magic, so you don't have to search either.
        /// </summary>
        /// <param name="grid">grid you want to search</param>
        /// <param name="itemToFind">item to find, an item number</param>
        /// <param name="variantToFind">variant code to find</param>
        /// <param name="binToFind">whatever bin you'd like to try to find, uses best match</param>
        /// <param name="serialNumber">serial number for this the row</param>
        /// <param name="lotNumber">lot number to find on</param>
        /// <param name="checkForSerialNumber">should we check for serial number in this lookup</param>
        /// <param name="checkForLotNo">should we check for lot nos</param>
        /// <param name="selectRowOnMatch">should it actually select the row on the grid, default true</param>
        /// <param name="onlyCheckSelectedRow">don't worry, i won't make any matches, recommend this method</param>
        /// <returns>found candidate, if we find one.</returns>
        public DataRow FindItemBinCombo(DataGrid grid, string itemToFind, string variantToFind, string binToFind,
            string serialNumber, string lotNumber, bool checkForSerialNumber, bool checkForLotNo,
            bool selectRowOnMatch, bool onlyCheckSelectedRow, bool checkShelf)
        {
            bool foundMatchingRow = false;
            DataRow foundRow = null;

            try
            {
                // A null variant becomes "", so the case-insensitive Equals calls further down
                // never run on a null variant.
                variantToFind = string.IsNullOrEmpty(variantToFind) ? "" : variantToFind;

                // empty variants are ok too, this will catch both null strings and actual empty strings on this side of
                // the event.
                foundRow = checkExistingSelectedLine(grid, itemToFind, variantToFind, binToFind,
                    serialNumber, lotNumber, checkForSerialNumber, checkForLotNo, ref foundMatchingRow,
                    onlyCheckSelectedRow, checkShelf);

                // we found an exact match, go with this
                if (foundMatchingRow)
                {
                    // The selected row matched exactly, so no other row is searched and the
                    // selection is not changed.
                    return foundRow;
                }

                // if we checked selected row, don't start checking other rows for now ...
                if (onlyCheckSelectedRow)
                {
                    // ignore lots and serials if they are blanked out and we checked including lots and serials first ...
                    if (checkForSerialNumber && string.IsNullOrEmpty(serialNumber))
                    {
                        // The first selected-row check may have required a lot or serial that the
                        // scan did not carry. Dropping a check for a blank value lets the selected
                        // row match on item, variant and bin alone.
                        checkForSerialNumber = false;
                    }

                    if (checkForLotNo && string.IsNullOrEmpty(lotNumber))
                    {
                        checkForLotNo = false;
                    }

                    // recheck again with more options for empty serials and lots.
                    foundRow = checkExistingSelectedLine(grid, itemToFind, variantToFind, binToFind,
                        serialNumber, lotNumber, checkForSerialNumber, checkForLotNo, ref foundMatchingRow,
                        onlyCheckSelectedRow, checkShelf);
                    // With onlyCheckSelectedRow, the search never looks at other rows and never
                    // moves the selection. The result may be null.
                    return foundRow;
                }

                // Maps each fallback row to its weight. It is filled by checkIfRowIsCandidate and
                // read only when no row matched exactly.
                var otherCandidates = new Dictionary<DataRow, int>();

                // check to see if this row will be it, also, if there is another row that further matches
                // this row.
                foundMatchingRow = tryFindCandiates(grid, itemToFind, variantToFind, binToFind,
                    serialNumber, lotNumber, checkForSerialNumber, checkForLotNo,
                    ref foundRow, otherCandidates, checkShelf);

                // still no match, use first one, code set this weight priority
                if (!foundMatchingRow && otherCandidates.Count > 0)
                {
                    // When no row matched exactly, the candidate with the highest weight wins. The
                    // sort is stable, so equal weights keep the dictionary's enumeration order.
                    // For example, candidates weighted {2, 4, 3} give the row with weight 4.
                    var items =
                        otherCandidates.OrderByDescending(c => c.Value).ToList();

                    var result = items[0];
                    foundRow = result.Key;
                    Loggy.LogDebugFormat("FindItemBinCombo GuessFrom Candidates [{0}] ",otherCandidates.Count());
                    // A guessed candidate counts as a match, so it is selected on the grid just
                    // like an exact match.
                    foundMatchingRow = true;
                }

                // do not select the datagrid row ... 
                if (foundMatchingRow)
                {
                    if (selectRowOnMatch)
                    {
                        DataGridManager.SelectRow(grid, foundRow);
                    }
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
                // The exception is logged and then rethrown, so callers still see the failure.
                throw;
            }

            return foundRow;
        }

        /// <summary>
        /// helper method to search used by FindItemBinCombo.
        /// </summary>
        /// <param name="grid">grid you want to search</param>
        /// <param name="itemToFind">item to find, an item number</param>
        /// <param name="variantToFind">variant code to find</param>
        /// <param name="binToFind">whatever bin you'd like to try to find, uses best match</param>
        /// <param name="serialNumber">serial number for this the row</param>
        /// <param name="lotNumber">lot number to find on</param>
        /// <param name="checkForSerialNumber">should we check for serial number in this lookup</param>
        /// <param name="checkForLotNo">should we check for lot nos</param>
        /// <param name="foundRow">the ideal row to use, unless there is an exact match</param>
        /// <param name="otherCandidates">other candidates to consider, a map between the row and a weight, higher weight should override lower preferences,
        /// it is up to the caller to determine what weight they want to use.</param>
        /// <returns>true if we found a match for item/bin and all other preferences exact, and we should stop searching</returns>
        private bool tryFindCandiates(DataGrid grid, string itemToFind, string variantToFind, string binToFind,
            string serialNumber, string lotNumber, bool checkForSerialNumber, bool checkForLotNo,
            ref DataRow foundRow, Dictionary<DataRow, int> otherCandidates, bool checkShelf)
        {
            bool foundMatchingRow = false;

            foreach (DataRow row in DataSetFromNav.LineTable.Rows)
            {
                foundMatchingRow = checkIfRowIsCandidate(grid, itemToFind, variantToFind, binToFind,
                     serialNumber, lotNumber, checkForSerialNumber, checkForLotNo, otherCandidates, row, checkShelf);

                if (foundMatchingRow)
                {
                    foundRow = row;
                    break;
                }
            }

            return foundMatchingRow;
        }

        /// <summary>
        /// checks to see if this row is a right candidate to be used to set quantities on document.
        /// </summary>
        /// <param name="grid">currently visible grid, to be used when rows are collapsed</param>
        /// <param name="itemToFind">item to find, an item number</param>
        /// <param name="variantToFind">variant code to find</param>
        /// <param name="binToFind">whatever bin you'd like to try to find, uses best match</param>
        /// <param name="serialNumber">serial number for this the row</param>
        /// <param name="lotNumber">lot number to find on</param>
        /// <param name="checkForSerialNumber">should we check for serial number in this lookup</param>
        /// <param name="checkForLotNo">should we check for lot nos</param>
        /// <param name="otherCandidates">recipt to store candidates.</param>
        /// <param name="row">row to check</param>
        /// <param name="checkShelf">falg indicate to check if shelf is match</param>
        /// <returns>
        /// must store candidate, and return true, if you and only you are the match.
        /// </returns>
        private bool checkIfRowIsCandidate(DataGrid grid, string itemToFind, string variantToFind, string binToFind,
            string serialNumber, string lotNumber, bool checkForSerialNumber, bool checkForLotNo,
            Dictionary<DataRow, int> otherCandidates, DataRow row, bool checkShelf)
        {
            bool foundMatchingRow = false;
            int weight = 0;

            decimal totalQtyOnRow = 0;
            decimal quantityToProcessOnRow = 0;
            decimal quantityNotVisibleYet = 0;

            string variantOnRow = NavTable.GetVariant(row);
            string itemOnRow = NavTable.GetItem(row);
            getQuantitiesFromRow(row, out totalQtyOnRow, out quantityToProcessOnRow, out quantityNotVisibleYet);
            // A line has quantity left when to-process plus already-processed is still below the
            // total. For example, total 10, to-process 4 and processed 3 leaves 3 open, so this is
            // true; at to-process 7 it is false.
            bool hasRemainingQuantity = quantityToProcessOnRow + quantityNotVisibleYet < totalQtyOnRow;

            // Item and variant are both compared without regard to case. A blank variant on the
            // barcode only matches a line with a blank variant, because FindItemBinCombo has
            // already turned a null variant into "".
            bool bestMatch = itemToFind.Equals(itemOnRow, StringComparison.CurrentCultureIgnoreCase);
            bool variantMatches = variantOnRow.Equals(variantToFind, StringComparison.CurrentCultureIgnoreCase);
            string shelfOnRow = NavTable.GetShelf(row);

            // to qualify for further qualification
            if (bestMatch && variantMatches)
            {
                string currentBin = NavTable.GetBin(row);
                // Weight 1 marks item and variant matching but not the bin; weight 2 adds a
                // matching bin. These weights are used only in the branch for rows without lots or
                // serials. The lot and serial helpers pass their own weights of 2 to 4.
                weight = 1; // at least one match
                // first check ... is it the same bin ....

                bool isBinBestMatch = isBinMatch(binToFind, currentBin, shelfOnRow, checkShelf);
                // isBinMatch also returns true when bins are ignored or the row's bin is exempt.
                // Such rows therefore also get weight 2.
                if (isBinBestMatch)
                {
                    weight = 2; // (item, variant, and bin match)
                }

                // match next best candidate ...
                // does this line match try find adjunct criteria for binning, we also allow anything
                // that is an exempt bin for this particular form to go through.
                if (IgnoreBins || isBinBestMatch || isExempt(currentBin) || string.IsNullOrEmpty(currentBin))
                {
                    // final check, all items are found .. is the row visible on the grid, or just stuffed away
                    // somewhere?
                    bool rowIsVisible = DataGridManager.GetIsRowInFilteredView(grid, row);

                    // we need at least something visible.
                    if (rowIsVisible)
                    {
                        // now check for lot, serial and qty bins.

                        // is alot part of this document, only check it this way ...
                        if (checkForLotNo)
                        {
                            foundMatchingRow = checkForLotMatchConditions(lotNumber, otherCandidates,
                                row, hasRemainingQuantity);
                        }
                        else if (checkForSerialNumber)
                        {
                            foundMatchingRow = checkForSerialMatchingConditions(serialNumber, otherCandidates,
                                row, hasRemainingQuantity);
                        }
                        else
                        {
                            // serials and lots not part of this doc, check remaining quantity only at this point.
                            if (hasRemainingQuantity)
                            {
                                // This is an exact match: it is returned at once and stops the
                                // scan in tryFindCandiates.
                                foundMatchingRow = true;
                            }
                            else
                            {
                                // A fully processed row is kept only as a fallback. Each row is
                                // checked once per search, so Dictionary.Add never sees the same
                                // row twice.
                                otherCandidates.Add(row, weight);
                            }
                        }
                    }
                }
            }
            return foundMatchingRow;
        }

        /// <summary>
        /// this method is called by a framework for find item/bin combo. This is one of the conditions that must be
        /// matched before we use it, the user selected the bin, and we return the row if it matches.  we'll
        /// still use this to find other items if this row is described as false.
        /// </summary>
        /// <param name="grid">the grid used</param>
        /// <param name="itemToFind">item to find, an item number</param>
        /// <param name="variantToFind">variant code to find</param>
        /// <param name="binToFind">whatever bin you'd like to try to find, uses best match</param>
        /// <param name="serialNumber">serial number for this row</param>
        /// <param name="lotNumber">lot number to try to match</param>
        /// <param name="checkForSerialNumber">should we check for serial number in this lookup</param>
        /// <param name="checkForLotNo">should we check for lot nos</param>
        /// <param name="found">the return the row, only set to true if we found the exact match we are looking for</param>
        /// <param name="onlyCheckSelectedRow">only an instruction to wrap up the process quickly</param>
        /// <returns>found data row</returns>
        private DataRow checkExistingSelectedLine(DataGrid grid, string itemToFind, string variantToFind, string binToFind, string serialNumber, string lotNumber, bool checkForSerialNumber, bool checkForLotNo, ref bool found, bool onlyCheckSelectedRow, bool checkShelf)
        {
            DataRow foundRow = null;

            // use the default quantities to gauge row size.
            decimal totalQtyOnRow = 0;
            decimal quantityToProcessOnRow = 0;
            decimal quantityNotVisibleYet = 0;

            DataRow drSelected = null;

            // Card view reads the row from CardViewForm, which must be set in that mode, or this
            // throws.
            if (this.DisplayMode == Common.DisplayMode.CardView)
            {
                drSelected = CardViewForm.CurrentRow;
            }
            else
            {
                drSelected = DataGridManager.GetSelectedRow(grid);
            }

            if (null != drSelected)
            {
                // Note the out order: quantityNotVisibleYet receives the total, and totalQtyOnRow
                // receives the already-processed amount. The test below therefore reads processed
                // + to-process < total, which is the same open-quantity test as elsewhere.
                getQuantitiesFromRow(drSelected, out quantityNotVisibleYet, out quantityToProcessOnRow, out totalQtyOnRow);

                string variantOnRow = NavTable.GetVariant(drSelected);
                string binOnRow = NavTable.GetBin(drSelected);
                string itemOnRow = NavTable.GetItem(drSelected);
                string shelfOnRow = NavTable.GetShelf(drSelected);

                Loggy.LogDebugFormat("FindItemBinCombo SelRow item[{0}] vinrow[{1}] supplied variant [{2}]", itemToFind, variantOnRow, variantToFind);

                // When only the selected row is checked, the open-quantity test is bypassed. The
                // row can then be accepted even if it is fully processed, as long as item, variant
                // and bin match.
                bool isBinMatch = this.isBinMatch(binToFind, binOnRow, shelfOnRow, checkShelf);
                // has remaining quantity, item matches the selected line, and the bin matches
                if ((totalQtyOnRow + quantityToProcessOnRow < quantityNotVisibleYet || onlyCheckSelectedRow)
                    && (itemToFind.Equals(itemOnRow, StringComparison.CurrentCultureIgnoreCase) &&
                        variantToFind.Equals(variantOnRow, StringComparison.CurrentCultureIgnoreCase)) && isBinMatch)
                {
                    // if we do not care about serial numbers, or lots
                    if (checkForLotNo)
                    {
                        string lotOnRow = NavTable.GetLot(drSelected);
                        // A row with a blank lot accepts any scanned lot. lotNumber must not be
                        // null when lots are checked.
                        if (lotNumber.Equals(lotOnRow, StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrEmpty(lotOnRow))
                        {
                            found = true;
                            foundRow = drSelected;
                        }
                    }
                    else if (checkForSerialNumber)
                    {
                        checkSerialNoMatch(serialNumber, ref found, ref foundRow, drSelected);
                    }
                    else
                    {
                        found = true;
                        foundRow = drSelected;
                    }
                }
            }
            return foundRow;
        }

        /// <summary>
        /// helper method provided by find item/bin combo.
        /// </summary>
        /// <param name="serialNumber">serial number to try and match</param>
        /// <param name="found">set if found</param>
        /// <param name="foundRow">the found row</param>
        /// <param name="drSelected">the row selected in the document</param>
        private void checkSerialNoMatch(string serialNumber, ref bool found, ref DataRow foundRow, DataRow drSelected)
        {
            string serialOnRow = NavTable.GetSerial(drSelected);
            // The selected row is accepted when its serial equals the scanned one, or when the row
            // has no serial yet. In the second case, if the scanned serial is already reserved on
            // some line, that line is returned instead, and it may not be the selected row.
            if (serialNumber.Equals(serialOnRow, StringComparison.InvariantCultureIgnoreCase) || string.IsNullOrEmpty(serialOnRow))
            {
                // allow any serial entry on the line potentially, if one was not provide
                // this is to allow a discovery/assignment round trip.
                if (string.IsNullOrEmpty(serialOnRow) && !string.IsNullOrEmpty(serialNumber))
                {
                    // reservation entries by line
                    // search through all lines, all serials for a match ...
                    if (null != DataSetFromNav && null != DataSetFromNav.LineTable)
                    {
                        // When no reservation map exists, found stays false and the selected row
                        // is not accepted.
                        if (null != DataSetFromNav.LineTable.ReservationEntriesByLine)
                        {
                            List<ReservationEntry> reservationLines = null;
                            bool foundOuter = false;
                            // The search stops at the first line whose reservation entries contain
                            // the serial, comparing without regard to case.
                            foreach (List<ReservationEntry> entries in DataSetFromNav.LineTable.ReservationEntriesByLine.Values)
                            {
                                foreach (ReservationEntry r in entries)
                                {
                                    if (serialNumber.Equals(r.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        foundOuter = true;
                                        break;
                                    }
                                }

                                // filter down to the resevation lines, which will be used
                                // for match
                                if (foundOuter)
                                {
                                    reservationLines = entries;
                                    break;
                                }
                            }

                            // we found something, it had the serial number, let's eliminate this line.
                            if (foundOuter)
                            {
                                int lineNo = 0;
                                // The line is found again by comparing list references, so the key
                                // whose value is that same list instance is the line that holds
                                // the serial.
                                foreach (int line in DataSetFromNav.LineTable.ReservationEntriesByLine.Keys)
                                {
                                    // store line
                                    if (DataSetFromNav.LineTable.ReservationEntriesByLine[line] == reservationLines)
                                    {
                                        lineNo = line;
                                        break;
                                    }
                                }

                                // Line numbers are expected to be positive. A key of 0 or below
                                // leaves found false.
                                if (lineNo > 0)
                                {
                                    found = true;
                                    foundRow = DataSetFromNav.LineTable.getRowByDocumentLineNo(lineNo);
                                }
                            }
                            else
                            {
                                // all is fine, we can continue as preferred ..
                                // otherwise, we are defaulted to not match. This is the unique path here, empty serials.
                                found = true;
                                // The serial is not reserved on any line, so the blank-serial
                                // selected row can take it.
                                foundRow = drSelected;
                            }
                        }
                    }
                }
                else
                {
                    // all is fine, we can continue as preferred ..
                    // otherwise, we are defaulted to not match. This is the unique path here, serials match.
                    found = true;
                    foundRow = drSelected;
                }
            }
        }

        /// <summary>
        /// logic used to match rows containing serial numbers.  Find item/bin combo helper method.
        /// </summary>
        /// <param name="serialNumber">serial number to try and match</param>
        /// <param name="otherCandidates">other candidates to add intermediate possibiltiies to, this is how we handle
        /// split rows</param>
        /// <param name="row">row to check</param>
        /// <param name="hasRemainingQuantity">used to add bias on find item bin combo, so we tend to find the right thing</param>
        /// <returns></returns>
        private static bool checkForSerialMatchingConditions(string serialNumber, Dictionary<DataRow, int> otherCandidates, DataRow row, bool hasRemainingQuantity)
        {
            bool foundMatchingRow = false;
            int weight = 2; // (both item bins match)

            // is this our serial also, match the other two items for a common discriminator
            string serialOnRow = NavTable.GetSerial(row);
            // Serial ranking follows the same rules as lots. An exact serial with quantity left
            // matches at once, an exact but complete one weighs 3, and a blank serial on either
            // side weighs 4 with quantity left or 2 without. serialNumber must not be null here.
            if (serialNumber.Equals(serialOnRow, StringComparison.InvariantCultureIgnoreCase))
            {
                weight = 3; // all three match item, bin, serial

                // better match, while maintaining candidate weight
                if (!hasRemainingQuantity)
                {
                    otherCandidates.Add(row, weight);
                }
                else
                {
                    foundMatchingRow = true;
                }
            }
            else if (string.IsNullOrEmpty(serialNumber) || string.IsNullOrEmpty(serialOnRow))
            {
                if (hasRemainingQuantity)
                {
                    weight = 4; // split serials and lots
                }

                otherCandidates.Add(row, weight);
            }
            return foundMatchingRow;
        }

        /// <summary>
        /// logic used to match rows containing lot numbers.  Find item/bin combo helper method.
        /// </summary>
        /// <param name="lotNumber">lot number to find item bin match</param>
        /// <param name="otherCandidates">later candidate rows to add</param>
        /// <param name="row">the row to check if there is a match</param>
        /// <param name="hasRemainingQuantity">remaining quantity for bias</param>
        /// <returns>true if found the row, else, store row as candidate</returns>
        private static bool checkForLotMatchConditions(string lotNumber, Dictionary<DataRow, int> otherCandidates, DataRow row, bool hasRemainingQuantity)
        {
            bool foundMatchingRow = false;
            int weight = 2; // (item, bin match)

            string lotOnRow = NavTable.GetLot(row);
            // An exact lot with quantity left is an immediate match. An exact lot without quantity
            // left weighs 3. A blank lot on either side weighs 4 with quantity left and 2 without.
            // So a blank-lot line with quantity left ranks above an exact-lot line that is already
            // complete. Lots that differ and are both non-blank are never candidates. lotNumber
            // must not be null here.
            if (lotNumber.Equals(lotOnRow, StringComparison.InvariantCultureIgnoreCase))
            {
                weight = 3; // (three match - item, bin, lot)

                // break out, we found the best row match, and it has quantity.
                if (!hasRemainingQuantity)
                {
                    // This row is complete, so it is kept with weight 3 and the scan continues in
                    // case a row with quantity left turns up.
                    otherCandidates.Add(row, weight);
                }
                else
                {
                    foundMatchingRow = true;
                }
            }
            else if (string.IsNullOrEmpty(lotNumber) || string.IsNullOrEmpty(lotOnRow))
            {
                if (hasRemainingQuantity)
                {
                    // A blank lot on the row can still take the scanned lot when the line is
                    // split. With quantity left this is the highest fallback weight.
                    weight = 4; // (item, lot, bin) - is another good combination
                }

                otherCandidates.Add(row, weight);
            }

            return foundMatchingRow;
        }

        /// <summary>
        /// is the bin being used on a row a bin that should always be exempt ....
        /// </summary>
        /// <param name="row">the row you'd like to check</param>
        /// <returns>true if so</returns>
        public bool isBinExceptOnRow(DataRow row)
        {
            return isExempt(NavTable.GetBin(row).ToLower());
        }

        /// <summary>
        /// check to see if this bin exists in the exempt bin collection
        /// </summary>
        /// <param name="binCode">bin code you're checking for is exempt</param>
        /// <returns>if it is</returns>
        public bool isExempt(string binCode)
        {
            // Exempt codes are stored in lower case, so lower-casing the input makes the lookup
            // case-insensitive. binCode must not be null.
            return (ExemptBins.Contains(binCode.ToLower()));
        }

        /// <summary>
        /// call in constructor after the file configuration is loaded. This call will configure common
        /// configuration items inside of the standard form, especially items that are not likely to change
        /// on the form laoding process.
        /// </summary>
        /// <param name="config">implements the common configuration items</param>
        public void ConfigureCommon(ConfigManager config)
        {
            if (IsDesignTime)
            {
                return;
            }

            // Bins are optional unless "req_bins" is set in the configuration.
            BinsAreRequired = config.GetValueAsBool("req_bins", false);

            string ebins = config.GetValue("exempt_bins");
            if( !string.IsNullOrEmpty( ebins ))
            {
                // The value is a comma list. Entries are trimmed and lower-cased, and blanks are
                // dropped, so " A1 , ,b2" gives a1 and b2. Entries are added to the existing list.
                string[] parts = ebins.Split(',');
                foreach (string p in parts)
                {
                    string cleaned = p.Trim().ToLower();
                    if( !string.IsNullOrEmpty( cleaned ))
                    {
                        ExemptBins.Add(cleaned);
                    }
                }
            }
        }

        /// <summary>
        /// gets the bin code scanned .. in some contexts, if currentbinbarcode is null then you must use
        /// this call.
        /// </summary>
        /// <returns></returns>
        public string GetCurrentBinCode()
        {
            return ( CurrentBinBarcode == null ? "" : CurrentBinBarcode.BinNumber );
        }

        /// <summary>
        /// Determines if the current bin scanned and is active is the bin that is online, and
        /// that the overrideBin behavior is setuped for this document.
        /// </summary>
        /// <param name="binCodeOnline">bin code in the</param>
        /// <param name="showError">should is show for you</param>
        /// <returns>true if it is the bin in effect, and false if not.</returns>
        public bool IsScannedBinValid(string binCodeOnline, bool showError)
        {
            // The order matters. When bins are not required or are ignored, everything passes.
            // Exempt bins pass even before any bin was scanned. Otherwise a bin must have been
            // scanned and must equal the line's bin, ignoring case. A line with a blank bin passes
            // only when OverrideBin is set. For example, scanned A1 against line A2 fails, and
            // scanned A1 against a blank line passes only with OverrideBin. binCodeOnline must not
            // be null.
            if (false == BinsAreRequired)
            {
                return true;
            }

            // when checking this behavior you have to check the ignore bin as well, and you might want
            // to check for an empty bin code as well.
            if (true == IgnoreBins)
            {
                return true;
            }

            // exempt bins are always valid
            if (isExempt(binCodeOnline))
            {
                return true;
            }

            // bin hasn't been set, error if showerror true
            if (null == CurrentBinBarcode)
            {
                if (showError)
                    HelperFunctions.ShowError(resn.common_bin_scan);
                return false;
            }

            // bins match up, same as last scanned,
            if (null != CurrentBinBarcode && CurrentBinBarcode.BinNumber.Equals(binCodeOnline, StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }

            // bins dont' match
            if (binCodeOnline != "")
            {
                if (showError)
                {
                    HelperFunctions.ShowError(
                        string.Format(resn.common_bin_not_same,
                                      binCodeOnline,
                                      CurrentBinBarcode == null ? "" : CurrentBinBarcode.BinNumber));
                }

                return false;
            }

            // bins don't match and we can't use already scanned bin code
            if (false == OverrideBin)
            {
                if (showError)
                    HelperFunctions.ShowError(resn.common_no_overide_blank);
                return false;
            }

            // this will be the override bin ... and a status update will occur.
            return true;
        }

        /// <summary>
        /// Pure helper method because the methods top touch lot and serial numbers had to
        /// have specific languages applied to it.
        /// </summary>
        /// <returns></returns>
        public virtual string getYouHaveAlreadyProcessedLotSerialNumbers()
        {
            return resn.whse_act_28;
        }

        /// <summary>
        /// baseline method for displaying a not found bin or variant combination error.
        /// Some workflows require a different format, because they cannot use the existings
        /// variant if they did not use the exact variant.
        /// </summary>
        /// <param name="itemBarcode">the item to show</param>
        public void ShowBinNotRegistered(ItemBarcode itemBarcode)
        {
            if (string.IsNullOrEmpty(itemBarcode.VariantCode))
            {
                HelperFunctions.ShowError(string.Format(resn.common_bin_not_registered, itemBarcode.ItemNumber, CurrentBinBarcode == null ? "" : CurrentBinBarcode.BinNumber));
            }
            else
            {
                HelperFunctions.ShowError(string.Format(resn.common_bin_variant_not_registered, itemBarcode.ItemNumber, CurrentBinBarcode == null ? "" : CurrentBinBarcode.BinNumber, itemBarcode.VariantCode));
            }
        }

        /// <summary>
        /// baseline method to update the display for document lines.
        /// </summary>
        /// <param name="iLineNumber">the current line number being used by the document.</param>
        public virtual void UpdateDisplay(int iLineNumber)
        {
            // In card view the card form owns the display, so the whole refresh is handed over to
            // it, and nothing on this form is cleared or selected.
            if (this.DisplayMode == Common.DisplayMode.CardView && null != CardViewForm)
            {
                CardViewForm.UpdateDisplay(iLineNumber);
                return;
            }

            ClearDisplay();

            string filter = GetFilterForHideOption();

            // for some reason the bindingsource doesn't update; so clearly this must be used.
            DocumentDataGrid.DataSource = null;
            // The grid is detached before the filter changes and reattached after, so it rebinds
            // to the filtered view. BindingSource must already be set: only the HideCompleted
            // branch checks it for null, and the else branch uses it directly. In grid mode
            // DocumentDataGrid must be set too.
            if (HideCompleted && null != BindingSource)
            {
                BindingSource.Filter = filter;
            }
            else
            {
                BindingSource.Filter = string.Empty;
            }
            // Reattaching after the filter is set makes the grid rebuild its rows from the
            // filtered view in a single pass.
            DocumentDataGrid.DataSource = BindingSource;

            if (null == DataSetFromNav)
            {
                return;
            }

            if (null != HeaderDetailsControl)
            {
                HeaderDetailsControl.UpdateDisplay();
            }

            // go to the default, most recent line update as necessary
            if (iLineNumber < 0)
            {
                // A negative line number means "no preference", so the last line the user selected
                // is used. LastSelectedLineNo is -1 when nothing was selected, and then the first
                // row is taken.
                iLineNumber = LastSelectedLineNo;
            }

            // if we found a line number to select, then do it .. scroll to that row as indicated.
            if (iLineNumber > 0)
            {
                // Line numbers are document line numbers, not grid indexes. A line that no longer
                // exists, for example after a delete or a reload, falls back to the first row.
                DataRow row = GetRowByDocumentLineNumber(iLineNumber);

                if (null != row)
                {
                    DataGridManager.SelectRow(DocumentDataGrid, row);
                }
                else
                {
                    // first row if we can't find this row (if deleted for example).
                    DataGridManager.SelectFirstRow(DocumentDataGrid);
                }
            }
            else
            {
                // first row
                DataGridManager.SelectFirstRow(DocumentDataGrid);
            }

            // the magic methods now occur ...
            OnRowSelect();
            // OnRowSelect above has already set CurrentRow and LastSelectedLineNo from the new
            // selection. These calls therefore see the row that is selected now, not the one from
            // before the refresh.
            SetEnabledStates();
            UpdateStatusBar();
            UpdateTotalQtyRemaining();
        }

        /// <summary>
        /// When mutiple hiding conditions are available, this is the standard method on the base framework
        /// that will be updated for what is currently hidden, and what it is hiding on filtereing.
        /// </summary>
        /// <returns>a sql where condition to use for filtering the results in view for display.</returns>
        public virtual string GetFilterForHideOption()
        {
            // The value is a DataView row filter expression. An empty string shows every line.
            return string.Empty;
        }

        /// <summary>
        /// checks the data row to determine if it requires serial numbers
        /// </summary>
        /// <param name="row">the row to check for serial data</param>
        /// <returns>if it requires serial numbers</returns>
        public virtual bool requiresSerialNumbers(System.Data.DataRow row)
        {
            // baseline behavior
            return NavTable.GetIsAnySerialTracking( row );
        }

        /// <summary>
        /// checks the data row to determine if it requires lot numbers
        /// </summary>
        /// <param name="row">the row to use to search for lotdata</param>
        /// <returns>returns true if it requires it</returns>
        public virtual bool requirelotNumbers(System.Data.DataRow row)
        {
            // baseline behavior
            return NavTable.GetIsAnyLotTracking(row);
        }

        /// <summary>
        /// get row by document line number. 
        /// Line no is the key used across the app to basically find the correct document line
        /// </summary>
        /// <param name="iLineNumber">the standard line number</param>
        /// <returns></returns>
        protected DataRow GetRowByDocumentLineNumber(int iLineNumber)
        {
            DataRow row = null;

            if (null != DataSetFromNav && DataSetFromNav.HasLineTable && null != DataSetFromNav.LineTable)
            {
                row = DataSetFromNav.LineTable.getRowByDocumentLineNo(iLineNumber);
            }

            return row;
        }

        /// <summary>
        /// implementation override warnning, class.
        /// </summary>
        public virtual new MainMenu Menu
        {
            // This hides Form.Menu so subclasses can override it. Code that reaches the menu
            // through a base-class reference bypasses any override.
            get
            {
                return base.Menu;
            }
            set
            {
                base.Menu = value;
            }
        }

        /// <summary>
        /// standard menu implementation, can be overriden if you
        /// want to touch the "raw" route
        /// </summary>
        public virtual void InitializeStandardMenu()
        {
            InitializeStandardMenu(string.Empty);
        }

        /// <summary>
        /// standard menu implementation, can be overridden if you want to
        /// touch the raw version, or if you want to extend the default functionality
        /// </summary>
        /// <param name="specificWorkflow">workflow id you'd like to use for this menu pulled from standard menu config</param>
        public virtual void InitializeStandardMenu(string specificWorkflow)
        {
            InitializeStandardMenu(specificWorkflow, true);
        }

        /// <summary>
        /// standard menu implementation, can be overridden if you want to
        /// touch the raw version, or if you want to extend the default functionality
        /// </summary>
        /// <param name="specificWorkflow">workflow id you'd like to use for this menu pulled from standard menu config</param>
        /// <param name="replaceExisting">true if replace the existing menu, false if existing menu should be cleared and a new blank menu
        /// should be added.
        /// </param>
        public virtual void InitializeStandardMenu(string specificWorkflow, bool replaceExisting)
        {
            MenuManager mm = FormMenuManager;
            MainMenu updatedMenu = null;

            // A fresh menu is built unless the caller asked to merge into an existing menu.
            if (replaceExisting || null == Menu)
            {
                updatedMenu = mm.GetMenu(MenuFormContext, specificWorkflow);
            }
            else
            {
                updatedMenu = mm.GetMenu(MenuFormContext, specificWorkflow, Menu);
            }

            // update the menu, with at least one item
            if ( null != updatedMenu && updatedMenu.MenuItems.Count > 0)
            {
                // release reference to existing menu
                if (null != Menu && Menu != updatedMenu)
                {
                    // The merge path can return the current menu itself, and disposing it would
                    // destroy the menu being kept. An empty or null result leaves the old menu in
                    // place.
                    Menu.Dispose();
                }
                Menu = updatedMenu;
            }

            // Each call adds one more handler. A second call without UnattachStandardMenu makes
            // every menu click run twice.
            mm.MenuClickEvent += new MenuClickEventHandler(DefaultOnMenuClick);
            _hasStandardMenuInitialized = true;
        }

        /// <summary>
        /// standard menu unhooking, for supporting memory managment and not having duplicate events hooked, especially
        /// in menu hopping situations.
        /// </summary>
        public virtual void UnattachStandardMenu()
        {
            try
            {
                if (IsDesignTime)
                {
                    return;
                }

                if (_hasStandardMenuInitialized)
                {
                    if (null != FormMenuManager)
                    {
                        // This removes the single handler added by InitializeStandardMenu, and the
                        // flag prevents a second removal. Errors while unhooking are ignored.
                        FormMenuManager.MenuClickEvent -= new MenuClickEventHandler(DefaultOnMenuClick);
                        _hasStandardMenuInitialized = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// standard menu item click.
        /// </summary>
        /// <param name="sender">menu item clicked</param>
        /// <param name="e">event args</param>
        public virtual void DefaultOnMenuClick(object sender, EventArgs e)
        {
            if (IsDesignTime)
            {
                return;
            }

            if (null == sender)
            {
                return;
            }

            if (!(sender is WMDMMenuItem))
            {
                return;
            }

            try
            {
                WMDMMenuItem mi = (WMDMMenuItem)sender;

                // we are only listening to our specific menu appmenuform context, not other same
                // event id'd forms
                if (mi.MenuApp != MenuFormContext)
                {
                    return;
                }

                DataRow dataSelectedDataGridRow = null;


                if (this.DisplayMode == DisplayMode.GridView)
                {
                    dataSelectedDataGridRow = DataGridManager.GetSelectedRow(DocumentDataGrid);
                }
                else if (this.DisplayMode == DisplayMode.CardView)
                {
                    dataSelectedDataGridRow = CurrentRow;
                }

                ProcessMenuClick(mi, dataSelectedDataGridRow);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// ProcessMenuClick - called with a standard menu item to take an appropriate action.
        /// 
        /// </summary>
        /// <param name="mi">the menu item to process</param>
        /// <param name="drLine">line requested</param>
        /// <returns>true of false</returns>
        public virtual bool ProcessMenuClick(WMDMMenuItem mi, DataRow drLine)
        {
            bool success = true;
            int standardEventGenId = mi.EventGenId;

            try
            {
                // baseline behavior reset when menus processed to remove last barcode --- this may and probably should change, but
                // its not clearly defined and downstream logic relies on existing barcode processing working this way ...
                if (Controller != null)
                {
                    // The controller drops its current event state, including the last barcode,
                    // before any menu action runs. Barcode replays from the lookup and prompt
                    // actions below therefore start from a clean state.
                    Controller.ResetFormCurrentEventBehavior();
                }

                // FormContext is copied into a new case-insensitive table, so row values and menu
                // parameters written below never change FormContext itself.
                CaseICHashTable extParams = new CaseICHashTable();

                // for nifty things like doc num, etc.
                foreach (object key in FormContext.Keys)
                {
                    extParams[key] = FormContext[key];
                }

                DataRow headerRow = null;

                if (null != DataSetFromNav)
                {
                    if (null != DataSetFromNav)
                    {
                        headerRow = DataSetFromNav.GetHeaderRow(false);
                    }

                    // we may have no header row in some circumstances ....
                    if (null == headerRow && null != drLine)
                    {
                        // are we out, are we allowing no headerless menu items?
                        headerRow = drLine;
                    }
                }

                if (null != headerRow)
                {
                    // resolve the document number form the line record, in case we work with a different table for the line record (journals for example)
                    string docNumFromLine = GetStandardDocumentNumber(drLine);
                    // An existing "doc_num" in FormContext wins. The number from the header or the
                    // line is used only when none was set, or when the one set is empty.
                    string existingDocNum = extParams.ContainsKey("doc_num") ? Convert.ToString(extParams["doc_num"]) : string.Empty;

                    // set standard document number if needed
                    if (!string.IsNullOrEmpty(docNumFromLine) && string.IsNullOrEmpty(existingDocNum))
                    {
                        extParams["doc_num"] = docNumFromLine;
                    }
                }

                // for nifty things like bin code, qty scanned, etc set as additional context for the
                // document and line we are trying to work with ..
                copyApplicableRowsToParameters(mi, extParams, headerRow, drLine);
                // These two keys are written after the row copy, so they overwrite any row column
                // of the same name.
                extParams["Custom 1"] = mi.Custom1;
                extParams["Custom 2"] = mi.Custom2;

                if (mi.StdAction == StandardMenuAction.CustomQuantity)
                {
                    // With no header row and no line, neither the quantity nor the text dialog
                    // opens, and success stays true. The generic event then still fires.
                    if (null != DataSetFromNav && null != headerRow)
                    {
                        if (!MenuManager.QuantityDialog(this, mi, headerRow, drLine, extParams))
                        {
                            success = false;
                        }
                    }
                }
                else if (mi.StdAction == StandardMenuAction.CustomText)
                {
                    if (null != DataSetFromNav && null != headerRow)
                    {
                        if (!MenuManager.TextDialog(this, mi, headerRow, drLine, extParams))
                        {
                            success = false;
                        }
                    }
                }
                else if (mi.StdAction == StandardMenuAction.LicensePlateCreate)
                {
                    // start a license plate ...
                    OnMenuCreateLicensePlate(mi, drLine);
                }
                else if (mi.StdAction == StandardMenuAction.LicensePlateShow)
                {
                    // show a license plate.
                    OnMenuShowLicensePlate(mi, drLine);
                }
                else if (mi.StdAction == StandardMenuAction.ChangeQuantity)
                {
                    OnMenuChangeQuantity(mi, drLine);
                }
                else if (StandardMenuAction.LookupToBarcode == mi.StdAction)
                {
                    string barcode = GenericListForm.ShowGenericLookup(mi, extParams);
                    if (!string.IsNullOrEmpty(barcode))
                    {
                        OnBarcodeEntered(this, barcode);
                    }
                }
                else if (StandardMenuAction.PromptToBarcode == mi.StdAction)
                {
                    string barcode = InputTextForm.ShowPromptToBarcode(this, mi, extParams, drLine, ((null != headerRow) ? headerRow : drLine));
                    if (!string.IsNullOrEmpty(barcode))
                    {
                        OnBarcodeEntered(this, barcode);
                    }
                }
                else if (StandardMenuAction.BinInquiry == mi.StdAction)
                {
                    Loggy.Log.DebugFormat("bin inquiry");
                    HandleBinInquiry(drLine);
                }
                else if (StandardMenuAction.ItemInquiry == mi.StdAction)
                {
                    Loggy.Log.DebugFormat("item inquiry");
                    HandleItemInquiry(drLine);
                }
                else if (StandardMenuAction.ItemPicture == mi.StdAction)
                {
                    Loggy.Log.DebugFormat("item picture");
                    HandleItemPicture(drLine);
                }
                else if (StandardMenuAction.CustomForm == mi.StdAction)
                {
                    ExtensibilityManager.Instance.StartCustomForm(this, mi, extParams, drLine, ((null != headerRow) ? headerRow : drLine));
                }
                else if (StandardMenuAction.LookupList == mi.StdAction)
                {
                    string lookupTable = mi.Custom1;
                    string returnValue = GenericListForm.ShowGenericLookup(mi, extParams, lookupTable);
                    if (!string.IsNullOrEmpty(returnValue))
                    {
                        // This swaps in the event id taken from Custom2 for this click only; the
                        // finally block puts the original back. Custom2 must hold an integer, or
                        // Convert.ToInt32 throws and the exception handler below takes over. The
                        // chosen value is trimmed and sent to that event as "action_result".
                        mi.EventGenId = Convert.ToInt32(mi.Custom2);
                        extParams["action_result"] = returnValue.Trim();
                    }
                    else
                    {
                        success = false;
                    }
                }
                else if (StandardMenuAction.HideCompleted == mi.StdAction)
                {
                    // This reads the check state before the Checkable toggle further down flips
                    // it. If the item is unchecked, lines get hidden and the toggle then checks
                    // it, so the menu tick matches the grid. LastSelectedLineNo is reset so
                    // UpdateDisplay(-1) falls back to the first visible row instead of a line that
                    // may now be filtered out.
                    HideCompleted = !mi.Checked;
                    LastSelectedLineNo = -1;
                    UpdateDisplay(-1);
                }
                else if (StandardMenuAction.TakePicture == mi.StdAction)
                {
                    success = TakePicture(extParams, mi);
                }
                else if (StandardMenuAction.ChoosePicture == mi.StdAction)
                {
                    success = ChoosePicture(extParams, mi);
                }
                else if (StandardMenuAction.StartModule == mi.StdAction)
                {
                    // Pending window messages are pumped before the module starts and again after
                    // it returns, so the menu and this form can repaint around the module switch.
                    Application.DoEvents();
                    Barcode.Barcode optionalBarcode = getOptionalStartingBarcode(extParams);
                    success = ModuleManagement.StartModule(mi.Custom1, mi.Custom2, this, extParams, optionalBarcode);
                    Application.DoEvents();
                }
                else if (StandardMenuAction.CustomEvent == mi.StdAction)
                {
                    // context of reacting to the workflow item handler will make the choice for us
                    // we only arrive here if we scanned a bin first, and the bin workflow item is active
                    WorkflowInterpreter flow = GetConfigurableWorkflow();
                    // The base form returns no workflow, so CustomEvent does nothing here and
                    // success stays true. Only forms that override GetConfigurableWorkflow run the
                    // custom event.
                    if (null != flow)
                    {
                        success = flow.StartCustomEvent(mi.Custom1, extParams);
                    }
                }

                // use this to determine if a user wants to confirm an operation after its success or not
                if (success)
                {
                    // The confirmation is asked after the action itself has already run. Answering
                    // anything but Yes only skips the generic event, the check toggle, the refresh
                    // and the close below. It does not undo a dialog result, a started module or a
                    // picture that was already captured.
                    if (mi.RequireConfirm)
                    {
                        // if the user clicks confirm, then go sequence back to spec. event to handle typical behavior
                        if (HelperFunctions.ShowConfirm(mi.ConfirmMessage, mi.ConfirmTitle) != DialogResult.Yes)
                        {
                            success = false;
                        }
                    }
                }

                if (success)
                {
                    // The generic server event fires only for a positive EventGenId. It is skipped
                    // for LookupToBarcode and PromptToBarcode, because those already replayed
                    // their result through OnBarcodeEntered. For StartModule, CustomEvent and the
                    // picture actions it fires after the action has run, so the blob and image
                    // name set by the picture handlers reach the server through extParams.
                    if (mi.EventGenId > 0 && StandardMenuAction.LookupToBarcode != mi.StdAction && StandardMenuAction.PromptToBarcode != mi.StdAction)
                    {
                        CommonFunctions.ShowWaitCursor();
                        MiscDataManager manager = MiscDataManager.getInstance();
                        manager.GenericEvent(mi.EventGenId, extParams);

                        // prevent blob content from going back up (probably doesn't matter)
                        clearBlobParameters(extParams);
                        CommonFunctions.ShowDefaultCursor();
                    }

                    // allow this menu to have check behavior,or default checkboxes, for now making it server controlled.
                    if( mi.Checkable )
                        mi.Checked = !mi.Checked;

                    if (mi.RefreshOnSuccess)
                    {
                        OnMenuRefreshSuccess(mi);
                    }

                    if (mi.StdAction == StandardMenuAction.Close)
                    {
                        // Close runs last, so the generic event, the check toggle and the refresh
                        // all happen before the form goes away.
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            finally
            {
                // The LookupList branch overwrites mi.EventGenId with the id from Custom2 so that
                // the generic event below fires for the chosen list entry. Restoring the original
                // id here, even when an exception was thrown, keeps that swap to a single click.
                // Without it, the menu item would fire the Custom2 event on every later click.
                mi.EventGenId = standardEventGenId;
            }

            return success;
        }

        /// <summary>
        /// gets the barcode entered optionally for the transition into the module, module controller
        /// and workflow may choose to handle this so there is no user input required.
        /// </summary>
        /// <param name="context">context for the form</param>
        /// <returns>the optional barcode we would like to use for a module entry point.</returns>
        private Barcode.Barcode getOptionalStartingBarcode(Hashtable context)
        {
            Barcode.Barcode barcode = null;

            // The key may come from FormContext or from a copied row column. A parse failure is
            // only logged and gives null, so the module starts without a barcode.
            if (context.ContainsKey("barcode"))
            {
                try
                {
                    string barcodeText = Convert.ToString(context["barcode"]);
                    if (!string.IsNullOrEmpty(barcodeText))
                    {
                        // false suppresses the unknown-barcode error, so a value that does not
                        // parse does not stop the module from starting.
                        barcode = Barcode.BarcodeFactory.getBarcodeWithContext(barcodeText, this, false);
                    }
                }
                catch (Exception ex)
                {
                    Loggy.LogError(ex);
                }
            }

            return barcode;
        }

        /// <summary>
        /// gets a configurable workflow instance for the current form context.
        /// Baseline behavior returns a null for this, workflow forms can override this.
        /// </summary>
        /// <returns>null, or return a configurable workflow instance</returns>
        public virtual WorkflowInterpreter GetConfigurableWorkflow()
        {
            return null;
        }

        /// <summary>
        /// baseline method for taking a picture from a camera.  this can be overriden if the form also
        /// supports taking a picture with the camera. Some forms we might want to not allow choose from
        /// a folder, or having this control exposed.
        /// </summary>
        /// <param name="htParams">hashtable that contains application context</param>
        /// <param name="mi">the menu item that initiated the button press</param>
        /// <returns>true if it handled the behavior, actually a response from another method.</returns>
        public bool TakePicture(Hashtable htParams, WMDMMenuItem mi)
        {
            bool result = false;
            try
            {
                DialogResult showResult = DialogResult.Cancel;
                // The default name has a resolution of one second. Two pictures taken within the
                // same second get the same default name.
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

                // on desktop, do another action if there is a desktop take image manager.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    genericThickClientChooseImageDialog(ref showResult, ref fileName);
                }
                else
                {
                    using (CameraCaptureDialog dlg = new CameraCaptureDialog())
                    {
                        dlg.Mode = CameraCaptureMode.Still;
                        // The capture resolution follows the form's client area.
                        dlg.Resolution = this.ClientSize;
                        dlg.Title = string.IsNullOrEmpty(mi.ConfirmTitle) ? mi.TextTitle : mi.ConfirmTitle;
                        dlg.DefaultFileName = fileName;
                        dlg.InitialDirectory = ConfigManager.Instance.GetItemPictureFolder();
                        showResult = dlg.ShowDialog();
                        fileName = dlg.FileName;
                    }
                }

                // Yes is accepted as well as OK, because the desktop chooser and the device
                // dialogs may return either one.
                if (showResult == DialogResult.OK || showResult == DialogResult.Yes)
                {
                    result = handleTakenPicture(htParams, fileName);
                }
            }
            catch (Exception ex)
            {
                // A picture that cannot be read throws in handleTakenPicture and lands here, so
                // false is returned and the generic event is skipped.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            return result;
        }

        /// <summary>
        /// base behavior to choose a picture from storage if allowed instead of choosing it from the camera.
        /// this can be overriden, or you can prevent the function from even using it, by specifying that
        /// this method cannot be used in a controller
        /// </summary>
        /// <param name="htParams">hastable that contains application context</param>
        /// <param name="mi">the menu item that initiated the button press</param>
        /// <returns>true if it handled the behavior requested, false if not</returns>
        public bool ChoosePicture(Hashtable htParams, WMDMMenuItem mi)
        {
            bool result = false;
            try
            {
                DialogResult showResult = DialogResult.Cancel;
                string fileName = string.Empty;

                // use client behavior instead.
                if (Environment.OSVersion.Platform != PlatformID.WinCE)
                {
                    genericThickClientChooseImageDialog(ref showResult, ref fileName);
                }
                else
                {
                    using (SelectPictureDialog dlg = new SelectPictureDialog())
                    {
                        // Camera access is enabled, so the user can still shoot a new picture from
                        // inside the chooser.
                        dlg.CameraAccess = true;
                        dlg.Title = string.IsNullOrEmpty(mi.ConfirmTitle) ? mi.TextTitle : mi.ConfirmTitle;
                        dlg.InitialDirectory = ConfigManager.Instance.GetItemPictureFolder();
                        showResult = dlg.ShowDialog();
                        fileName = dlg.FileName;
                    }
                }

                if (showResult == DialogResult.OK || showResult == DialogResult.Yes)
                {
                    result = handleTakenPicture(htParams, fileName);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            return result;
        }

        /// <summary>
        /// default behavior for thick client environment testing with choose/take image ...
        /// </summary>
        /// <param name="result"></param>
        /// <param name="filename"></param>
        private static void genericThickClientChooseImageDialog(ref DialogResult result, ref string filename)
        {
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                string loc = ConfigManager.Instance.GetItemPictureFolder();
                // A configured folder that does not exist starts the chooser without a start
                // folder.
                if (!System.IO.Directory.Exists(loc))
                {
                    loc = string.Empty;
                }

                using (FolderBrowserForm dlg = new FolderBrowserForm(loc))
                {
                    dlg.ShowFiles = true;

                    // then open the file based on the last form (forms can and may display separate file choosers over time,
                    // use this situation anyway.
                    result = dlg.ShowEnvironmentAwareDialog(LastKnownActiveForm);
                    filename = dlg.SelectedPath;
                }
            }
        }

        /// <summary>
        /// standard menu item event recalled after refresh is requested
        /// </summary>
        /// <param name="mi">which menu item is requesting</param>
        public virtual void OnMenuRefreshSuccess(WMDMMenuItem mi)
        {
            if (null != Controller)
            {
                Controller.ReloadDocumentData(true);
            }
        }

        /// <summary>
        /// standard menu item event recalled after change quantity is requested
        /// </summary>
        /// <param name="mi">which menu item is requesting</param>
        public virtual void OnMenuChangeQuantity(WMDMMenuItem mi, DataRow drLine)
        {
            // Without a controller the base changeQty throws NotImplementedException, unless a
            // subclass overrides it.
            if (null != Controller)
            {
                Controller.ChangeQuantityOnRow(drLine);
            }
            else
            {
                // support no controller change quantity
                changeQty(drLine);
            }
        }

        /// <summary>
        /// helps end user change the quantity on the selected line.
        /// </summary>
        public virtual void ChangeQuantityOnSelectedLine()
        {
            try
            {
                if (null != Controller)
                {
                    Controller.ChangeQuantityOnSelectedLine();
                }
                else
                {
                    DataRow row = null;

                    if (this.DisplayMode == DisplayMode.GridView && null != DocumentDataGrid)
                    {
                        row = DataGridManager.GetSelectedRow(DocumentDataGrid);
                    }
                    else if (this.DisplayMode == DisplayMode.CardView)
                    {
                        row = CurrentRow;
                    }

                    if (null != row)
                    {
                        changeQty(row);
                    }
                    else
                    {
                        HelperFunctions.ShowInfo(resn.common_select_line_first);
                    }

                    if (this.DisplayMode == DisplayMode.GridView && null != DocumentDataGrid)
                    {
                        DocumentDataGrid.Focus();
                    }

                    // The missing grid is reported after the select-line message, through the
                    // exception handler below.
                    if (this.DisplayMode == DisplayMode.GridView && null == DocumentDataGrid)
                    {
                        throw new ArgumentNullException("The DocumentDataGrid was not yet setup, cannot change quantity");
                    }
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// should be implemented by derived classes.
        /// </summary>
        /// <param name="row">the row to perform the change quantity operation on</param>
        public virtual void changeQty(DataRow row)
        {
            if (null != Controller)
            {
                Controller.ChangeQuantityOnRow(row);
            }
            else
            {
                throw new NotImplementedException("Form has not implemented change quantity on selected line.");
            }
        }

        /// <summary>
        /// standard menu item event recalled after license plate create is requested
        /// </summary>
        /// <param name="mi">which menu item is requesting</param>
        /// <param name="drLine">the row affected</param>
        public virtual void OnMenuCreateLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            if (null != Controller)
            {
                Controller.StartOrStopLP(mi);
            }
        }

        /// <summary>
        /// standard menu item event recalled after license plate show is requested.
        /// </summary>
        /// <param name="mi">which menu item is requesting</param>
        /// <param name="drLine">the row affected</param>
        public virtual void OnMenuShowLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            if ( null != Controller )
            {
                Controller.DoShowUsedLicensePlates();
            }
        }

        /// <summary>
        /// helper function.
        /// </summary>
        /// <param name="mi">the menu item</param>
        /// <param name="htParams">params</param>
        /// <param name="drHeader"></param>
        /// <param name="drLine">the line</param>
        protected void copyApplicableRowsToParameters(WMDMMenuItem mi, Hashtable htParams, DataRow drHeader, DataRow drLine)
        {
            if (null != drHeader)
            {
                MenuManager.CopyRowToParams(drHeader, htParams);
            }

            // The header is always copied. The line is copied only for menu items that require a
            // line, and only when a line is given.
            if (mi.RequireLine && null != drLine)
            {
                MenuManager.CopyRowToParams(drLine, htParams);
            }
        }

        /// <summary>
        /// determines necessary workflow decisions on a document.
        /// </summary>
        /// <param name="menuForm">the app for the decisions, etc</param>
        /// <param name="bcItem">the item barcode attempted to use</param>
        /// <param name="row">the row selected</param>
        public void CheckDecisions(MenuForm menuForm, ItemBarcode bcItem, DataRow row)
        {
        }

        /// <summary>
        /// Standard action when a user wants to choose a bin in the current location.
        /// </summary>
        public void ChooseBinInCurrentLocation()
        {
            try
            {
                Hashtable htParams = new Hashtable();
                string value = GenericListForm.ShowGenericLookup(
                    new WMDMMenuItem() { EventGenId = NavGenEventID.WMDMMiscMgmt_genericTableLookup, LookupTable = 7354, Custom1 = "Code Description", Custom2 = "%B%%1", LookupFilter = string.Format("WHERE(Location Code=CONST({0}))", ConfigManager.Instance.GetLocation()) }, 
                    htParams);

                if (!string.IsNullOrEmpty(value))
                {
                    // The chosen bin is replayed as a scan, so it goes through the normal bin
                    // handling and the bin workflows. The lookup is limited to the configured
                    // location.
                    OnBarcodeEntered(this, value);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// standard action when a user wants enter an item barcode manually.
        /// </summary>
        public void EnterItemBarcodeManuallySimulateScan()
        {
            try
            {
                string itemBarcode = PromptForManualItemBarcode(this);

                // A cancelled or empty entry is not replayed.
                if (!string.IsNullOrEmpty(itemBarcode))
                {
                    OnBarcodeEntered(this, itemBarcode);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// static method used to "ask the users" for an item barcode that they can enter manually.
        /// </summary>
        /// <param name="sourceForm">the form to use so we can show it</param>
        /// <returns>the barcode we state was entered, but not be entered</returns>
        public static string PromptForManualItemBarcode(Form sourceForm)
        {
            string itemBarcode = string.Empty;

            InputTextForm itf = new InputTextForm();
            itf.Title = resn.common_enter_item;
            itf.Prompt = resn.common_enter_item;
            itf.Value = string.Empty;
            // Manual entries are capped at 100 characters. Cancel returns an empty string.
            itf.MaxLength = 100;

            if (itf.ShowEnvironmentAwareDialog(sourceForm) == DialogResult.OK)
            {
                itemBarcode = itf.Value;
            }

            // The dialog is disposed explicitly, because it was shown modally and not owned by a
            // using block.
            itf.Dispose();
            itf = null;

            return itemBarcode;
        }

        /// <summary>
        /// will recursively get a standard form instance for any part of the program that needs it, if one exists.
        /// This may be useful for certain types of baseline handling.
        /// </summary>
        /// <param name="control">a control that may be a child on that form, or directly on that form if a form was passed</param>
        /// <returns>null, or a standard form</returns>
        static public WMDMStandardFormBase GetStandardFormFromControl(Control control)
        {
            WMDMStandardFormBase found = null;
            // The control itself is checked first, so passing the form returns that form.
            while (null != control)
            {
                if (control is WMDMStandardFormBase)
                {
                    found = control as WMDMStandardFormBase;
                    break;
                }
                else
                {
                    control = control.Parent;
                }
            }

            return found;
        }

        /// <summary>
        /// gets an actual wmdm doc form anywhere in the chain for a specific context, for example you are a control/form
        /// embedded a few levels deep visually ...
        /// </summary>
        /// <param name="starting">the form instance to start with (including when this form qualifies that one wants to find must have a document context that is not undefined).</param>
        /// <returns>The document form if it exists.</returns>
        static public WMDMStandardFormBase GetWMDMDocumentParent(Form starting)
        {
            WMDMStandardFormBase found = null;

            // step one determine if the form itself is helpful here
            if (starting is WMDMStandardFormBase)
            {
                WMDMStandardFormBase check = starting as WMDMStandardFormBase;
                // A standard form without a document context is skipped, and the search moves on
                // to the form that opened it.
                if (check.MenuFormContext != MenuForm.Undefined)
                {
                    found = check;
                }
            }

            // this is the weak link here, a chain of the standard form cannot be relied
            // upon for a 1 to 1 walk back, this means if you don't check first forms to see (maybe you want to).. we can walk back ...
            if (null == found && null != starting)
            {
                if (starting is EnvironmentAwareForm)
                {
                    EnvironmentAwareForm eaparent = starting as EnvironmentAwareForm;
                    if (null != eaparent.StartedFromForm)
                    {
                        // This walks back through the forms that opened each other. The chain must
                        // not loop, or the recursion never ends.
                        found = GetWMDMDocumentParent(eaparent.StartedFromForm);
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// it is a standard behavior for some app types to perform the find and maximum
        /// quantity check on item barcode. Extensions do not have to use this, use it
        /// optionally, and may choose to implement it as their sole method instead.
        /// </summary>
        /// <param name="grid">our grid control to use for the find method</param>
        /// <param name="itemBarcode">the item barcode scanned</param>
        /// <param name="additionalParameters">htp that will contain additional extended information</param>
        /// <param name="foundRow">found data row</param>
        /// <param name="quantityToAddWithScan">quantity that should be added with thus scan</param>
        /// <param name="quantityToHandlePreviousOnRow">quantity to handle of previous row ...</param>
        /// <param name="onlyCheckSelectedRow">should we only use the selected row</param>
        /// <returns>if we performed the quantity actions, an instrinsic to implementing flow, with maximum quantity set, and want to move fwd
        /// set true</returns>
        public virtual bool StandardOnItemBarcodeHandler(DataGrid grid, ref ItemBarcode itemBarcode, ref Hashtable additionalParameters,
            out DataRow foundRow, out decimal quantityToAddWithScan, out decimal quantityToHandlePreviousOnRow, bool onlyCheckSelectedRow)
        {
            // The defaults are: no forced lot or serial check, a capped quantity, and a fallback
            // search without lot or serial.
            return StandardOnItemBarcodeHandler(grid, ref itemBarcode, ref additionalParameters, out foundRow,
                out quantityToAddWithScan, out quantityToHandlePreviousOnRow, onlyCheckSelectedRow, false, true);
        }

        public virtual bool StandardOnItemBarcodeHandler(DataGrid grid, ref ItemBarcode itemBarcode,
            ref Hashtable additionalParameters,
            out DataRow foundRow, out decimal quantityToAddWithScan, out decimal quantityToHandlePreviousOnRow, 
            bool onlyCheckSelectedRow, bool forceCheckLotSerial, bool calculateMaxQty)
        {
            return StandardOnItemBarcodeHandler(grid, ref itemBarcode, ref additionalParameters, out foundRow,
                out quantityToAddWithScan, out quantityToHandlePreviousOnRow, onlyCheckSelectedRow, forceCheckLotSerial, calculateMaxQty, true);
        }

        /// <summary>
        /// it is a standard behavior for some app types to perform the find and maximum
        /// quantity check on item barcode. Extensions do not have to use this, use it
        /// optionally, and may choose to implement it as their sole method instead.
        /// </summary>
        /// <param name="grid">our grid control to use for the find method</param>
        /// <param name="itemBarcode">the item barcode scanned</param>
        /// <param name="additionalParameters">htp that will contain additional extended information</param>
        /// <param name="foundRow">found data row</param>
        /// <param name="quantityToAddWithScan">quantity that should be added with thus scan</param>
        /// <param name="quantityToHandlePreviousOnRow">quantity to handle of previous row ...</param>
        /// <param name="onlyCheckSelectedRow">should we only use the selected row</param>
        /// <returns>if we performed the quantity actions, an instrinsic to implementing flow, with maximum quantity set, and want to move fwd
        /// set true</returns>
        public virtual bool StandardOnItemBarcodeHandler(DataGrid grid, ref ItemBarcode itemBarcode, 
            ref Hashtable additionalParameters,
            out DataRow foundRow, out decimal quantityToAddWithScan, out decimal quantityToHandlePreviousOnRow, 
            bool onlyCheckSelectedRow, bool forceCheckLotSerial, bool calculateMaxQty, bool checkWithoutSeialLotIfNotFound)
        {
            quantityToAddWithScan = 0;
            quantityToHandlePreviousOnRow = 0;
            foundRow = null;

            decimal maximumQuantity = 0;
            decimal quantityAlreadyProcessed = 0;

            bool action = false;

            // ensure we update the bin code using the item
            if (!string.IsNullOrEmpty(itemBarcode.BinCode))
            {
                // A bin carried inside the item barcode replaces the current bin, as if it had
                // been scanned separately. It then applies to this and later scans.
                CurrentBinBarcode = new BinBarcode(itemBarcode.BinCode);
            }

            Loggy.LogDebugFormat("CB [{0}] binsreq[{1}] [{2}]", CurrentBinBarcode, BinsAreRequired, IgnoreBins);

            // try to find line that match item, bin, variant and etc.. first,
            // before going after just the item
            foundRow = TryFindLineUsingSelect(itemBarcode, out action, checkWithoutSeialLotIfNotFound);
            // False here means the bin check blocked the scan and the user already saw the error.
            // No row is searched and no dialog is shown.
            if( false == action)
            {
                return action;
            }

            // When the filtered Select finds nothing, the weighted grid search runs, selecting the
            // row and ignoring the shelf.
            if (null == foundRow)
            {
                // find row that matches item bin combo if available ...
                foundRow = FindItemBinCombo(grid, itemBarcode, true, onlyCheckSelectedRow, forceCheckLotSerial, false);
            }

            bool showLotInformation = true;
            action = false;

            if (null != foundRow)
            {
                // maximumQuantity receives the line total here, and quantityToHandlePreviousOnRow
                // the quantity already entered to handle. Both are used to cap the dialog.
                getQuantitiesFromRow(foundRow, out maximumQuantity, out quantityToHandlePreviousOnRow, out quantityAlreadyProcessed);
                string variantOnRow = NavTable.GetVariant(foundRow);

                // a blank variant might be one way to notify us about this item and variant on the
                // row is the missing link, for later purposes. It might also be needed for posting purposes of UOMs so
                // stick with it.
                if (!string.IsNullOrEmpty(variantOnRow) && string.IsNullOrEmpty(itemBarcode.VariantCode))
                {
                    // A variant is copied from the row only when the barcode had none, so later
                    // posting uses the line's variant.
                    itemBarcode.VariantCode = variantOnRow;
                }

                // require serial numbers or lot numbers.
                bool requiresSerials = requiresSerialNumbers(foundRow);
                bool requiresLots = requirelotNumbers(foundRow); // lots to entery

                // This must run before the quantity and lot decisions below, because it may fill
                // the lot or serial on the barcode.
                AutoCreateLotSerialIfNeeded(itemBarcode, foundRow);

                ShowPictureIfAvailableAsync(itemBarcode);
                ScanQuantityBehavior revisedDefaultBehavior = ScanQuantityBehavior.DefaultToRemaining;

                QuantityFormDefaultValues formBehavior = GetDefaultFormBehavior(itemBarcode);
                revisedDefaultBehavior = formBehavior.ScanQuantityBehavior;
                string defaultUOM = GetDefaultUOM(formBehavior,itemBarcode, foundRow);

                // now allow the default behavior change quantity on manual entry or not
                // has to change RX to be meaningful.
                bool displayDialog = true;

                if (requiresSerials)
                {
                    // A serial identifies a single unit, so a serial-tracked line always adds 1,
                    // whatever the configured behavior.
                    quantityToAddWithScan = 1;
                }
                else
                {
                    quantityToAddWithScan = GetDefaultQuantityForScan(formBehavior, itemBarcode, foundRow, defaultUOM);
                }

                // In no-dialog mode the UOM and a quantity of 1 are written straight into the
                // parameters, because no form will return them.
                if (revisedDefaultBehavior == ScanQuantityBehavior.NoDialogDefaultToOne)
                {
                    // no dialog method
                    displayDialog = false;

                    // for now ..
                    additionalParameters["user_uom"] = defaultUOM;
                    additionalParameters["user_input_quantity"] = 1;
                }

                // The user is asked for lot or serial only when the line needs one that the
                // barcode lacks.
                bool promptForSerialOrLot = (requiresLots && string.IsNullOrEmpty(itemBarcode.LotNumber)) ||
                    (requiresSerials && string.IsNullOrEmpty(itemBarcode.SerialNumber));

                // this may change for quantities...
                decimal maximumQuantityForDialog = decimal.MaxValue;
                // baseline max quantity unlimited, use to allow us to have nice flowable behavior controlled by
                // one point, but still be able to use it functionally throughout.

                if (calculateMaxQty)
                {
                    // A total of 0 leaves the cap at decimal.MaxValue, which means unlimited. When
                    // calculateMaxQty is false the cap stays unlimited as well.
                    if (maximumQuantity > 0)
                    {
                        // The open quantity is total minus to-handle minus processed. For example,
                        // 10 − 4 − 2 = 4.
                        maximumQuantityForDialog = maximumQuantity - quantityToHandlePreviousOnRow - quantityAlreadyProcessed;
                    }

                    // The cap is in the line's UOM, so it is converted to the UOM the dialog will
                    // use.
                    if( revisedDefaultBehavior == ScanQuantityBehavior.DefaultToLineQuantity || revisedDefaultBehavior == ScanQuantityBehavior.DefaultToRemaining )
                    {
                        // use get conversion between remaining quantity and any specific quantity, because remaining quantity and the total quantity are both
                        // no defaults baseline for maximum/remaining totals.
                        maximumQuantityForDialog = GetConvertedQuantity(itemBarcode.ItemNumber, maximumQuantityForDialog,
                            NavTable.GetUOM(foundRow), defaultUOM);
                    }
                }

                // use the bin Quantity as the min and highest number in assembly, need some
                // rethinking for the default behavior on this form
                if (itemBarcode.BinQuantity != 0)
                {
                    // With the bin-quantity behavior, the bin quantity on the barcode replaces
                    // both the cap and the default quantity.
                    if (revisedDefaultBehavior == ScanQuantityBehavior.DefaultToBinQuantity)
                    {
                        maximumQuantityForDialog = itemBarcode.BinQuantity;
                        quantityToAddWithScan = maximumQuantityForDialog;
                    }
                }

                // handle serial number logic ourself.
                if (!promptForSerialOrLot && requiresSerials)
                {
                    // A serial-tracked line whose serial is already on the barcode needs no
                    // prompt, so the action can go ahead.
                    action = true;
                }

                // A zero default quantity never proceeds silently, even in no-dialog mode.
                if( !promptForSerialOrLot && !displayDialog && quantityToAddWithScan != 0 )
                {
                    action = true;
                }

                bool showSerials = SOLRIFEN.WMDM.Common.ItemControl.ItemTrackingCodeManagement.Instance.GetTrackingDetail(foundRow, "SN Warehouse Tracking");
                bool showLots = SOLRIFEN.WMDM.Common.ItemControl.ItemTrackingCodeManagement.Instance.GetTrackingDetail(foundRow, "Lot Warehouse Tracking");
                bool showLotSerialForm = CheckToShowEnterLotSerialForm(requiresLots,requiresSerials, showLots, showSerials);

                bool allowQtyChange = true;
                // Quantity stays editable whenever a dialog is shown. It is locked only when no
                // quantity dialog is wanted and the lot or serial form opens just to collect the
                // missing lot or serial.
                if (displayDialog)
                {
                    allowQtyChange = true;
                }
                else if(promptForSerialOrLot)
                {
                    allowQtyChange = false;
                }

                // determines if we show the lot form (it must be showing for the research at this moment)
                if (showLotSerialForm)
                {

                    // find if we need to see the lot form to preceed these actions ...
                    if (displayDialog)
                    {
                        ShowEnterLotSerialForm(itemBarcode, additionalParameters, foundRow, defaultUOM, ref quantityToAddWithScan,
                            ref action, ref showLotInformation, requiresSerials, requiresLots, promptForSerialOrLot, maximumQuantityForDialog, allowQtyChange);
                    }
                    else
                    {
                        // we show nothing to the user, they won't let us dialog, but let's see if we get the serial form anyway ...
                        // some items require this work
                        if (string.IsNullOrEmpty(itemBarcode.LotNumber) && string.IsNullOrEmpty(itemBarcode.SerialNumber))
                        {
                            // In no-dialog mode the lot and serial form still opens when the
                            // barcode has neither a lot nor a serial.
                            ShowEnterLotSerialForm(itemBarcode, additionalParameters, foundRow, defaultUOM, ref quantityToAddWithScan,
                                ref action, ref showLotInformation, requiresSerials, requiresLots, promptForSerialOrLot, maximumQuantityForDialog, allowQtyChange);
                        }
                    }
                }
                else
                {
                    if (displayDialog)
                    {
                        // A plain quantity dialog always clears showLotInformation, so the
                        // information card below is not shown afterwards.
                        ShowInputQuantityForm(itemBarcode, additionalParameters, foundRow, defaultUOM, ref quantityToAddWithScan, ref action,
                            ref showLotInformation, maximumQuantityForDialog);
                    }
                }

                // CurrentRow is set even when the user cancelled a dialog, so the row that was
                // found stays current.
                CurrentRow = foundRow;

            }
            else
            {
                if (onlyCheckSelectedRow)
                {
                    // With onlyCheckSelectedRow, a miss means the scanned item is not the selected
                    // line, so this is reported as the wrong item.
                    HelperFunctions.ShowError(string.Format(resn.wrong_item, itemBarcode.ItemNumber));
                    showLotInformation = false;
                }
            }

            // document executes additional lot information card if the company is an inbound company and
            // the company retains all lot numbers.
            if (showLotInformation)
            {
                // This can run with a null foundRow, and in that case it shows nothing.
                ShowLotSerialInformationCardIfNecessary(itemBarcode, foundRow);
            }

            return action;
        }

        /// <summary>
        /// we need to perform a select because the table contains more data than is available on
        /// the grid.
        /// </summary>
        /// <param name="itemBarcode">the barcode for the item</param>
        /// <param name="continueWithAction">out flag - set if we should continue with actions on find item bin combo form</param>
        /// <returns>DataRow found, or null</returns>
        public DataRow TryFindLineUsingSelect(ItemBarcode itemBarcode, out bool continueWithAction)
        {
            return TryFindLineUsingSelect(itemBarcode, out continueWithAction, true);

        }

        /// <summary>
        /// performs a search across the table to find the matching line we need.
        /// </summary>
        /// <param name="itemBarcode">the item barcode to find</param>
        /// <param name="continueWithAction">flag set if we want further action</param>
        /// <param name="checkWithoutSeialLotIfNotFound">flag to enable/disable search with out serial and lot.</param>
        /// <returns>found data row</returns>
        public DataRow TryFindLineUsingSelect(ItemBarcode itemBarcode, out bool continueWithAction, bool checkWithoutSeialLotIfNotFound)
        {
            DataRow foundRow = null;
            // The default is to continue. It turns false only when checkScanBinFirst blocks the
            // scan for a missing bin.
            continueWithAction = true;

            try
            {
                DataTable lineTable = DataSetFromNav.LineTable;

                if (null != lineTable)
                {
                    bool containLotColumnOnTheRow = false;
                    bool containSerialColumnOnTheRow = false;

                    string itemColumn = string.Empty;
                    string variantColumn = string.Empty;
                    string binColumn = string.Empty;
                    string shelfNoColumn = string.Empty;
                    string lotNoColumn = string.Empty;
                    string serialNoColumn = string.Empty;
                    string uomColumn = string.Empty;

                    // Without CommonFields the quantity column names stay empty, and no
                    // remaining-quantity condition is built.
                    string totalQtyColumn = (null != commonFields) ? commonFields.TotalQuantityColumn : string.Empty;
                    string qtyAllreadyHandledColumn = (null != commonFields) ? commonFields.QuantityAllReadyProcessedColumn : string.Empty;
                    string qtyToHandleColumn = (null != commonFields) ? commonFields.QuantityToProcessColumn : string.Empty;

                    string expirationDateColumn = string.Empty;

                    getColumnsNameForFindMatchingLine(lineTable, out binColumn, out shelfNoColumn,
                        out itemColumn, out variantColumn, out lotNoColumn, out serialNoColumn, out uomColumn, out expirationDateColumn);

                    // A missing required bin stops the search before any Select runs. The caller
                    // then returns at once.
                    continueWithAction = checkScanBinFirst(itemBarcode, itemColumn, lineTable);

                    if (continueWithAction)
                    {
                        string extraCondition = string.Empty;
                        string binCondition, shelfCondition, itemCondition, variantCondition, lotCondition,
                            serialCondition, uomCondition, expirationDateCondition, remainingCondition;

                        getSelectConditions(itemBarcode, ref containLotColumnOnTheRow, ref containSerialColumnOnTheRow,
                            itemColumn, variantColumn, binColumn, shelfNoColumn, lotNoColumn, serialNoColumn,
                            uomColumn, expirationDateColumn, totalQtyColumn, qtyAllreadyHandledColumn,
                            qtyToHandleColumn, out binCondition, out shelfCondition, out itemCondition,
                            out variantCondition, out lotCondition, out serialCondition, out uomCondition,
                            out expirationDateCondition, out remainingCondition, out extraCondition);

                        // The lot and serial search runs only when the barcode carried a lot or
                        // serial value that matches a column, and the item is tracked for it.
                        if ((containLotColumnOnTheRow && itemBarcode.IsAnyLotTracked) || (containSerialColumnOnTheRow && itemBarcode.IsAnySerialTracked))
                        {
                            foundRow = findLineWithLotSerial(lineTable, binCondition, shelfCondition, itemCondition,
                                variantCondition, lotCondition, serialCondition, uomCondition,
                                expirationDateCondition, remainingCondition, extraCondition);

                            // If no line carries that exact lot or serial, the search can fall
                            // back to item and bin alone. The caller disables this with
                            // checkWithoutSeialLotIfNotFound.
                            if (null == foundRow && checkWithoutSeialLotIfNotFound)
                            {
                                foundRow = findLineWithoutLotSerial(lineTable, binCondition, shelfCondition, itemCondition,
                                        variantCondition, uomCondition, expirationDateCondition, remainingCondition,
                                        extraCondition);
                            }
                        }
                        else
                        {
                            foundRow = findLineWithoutLotSerial(lineTable, binCondition, shelfCondition, itemCondition,
                                    variantCondition, uomCondition, expirationDateCondition, remainingCondition,
                                    extraCondition);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // no good, we cannot follow the mutated path now.
            }

            // Any exception in the search is swallowed. foundRow then stays null and
            // continueWithAction keeps the value it last had, so the caller falls through to
            // FindItemBinCombo.
            return foundRow;
        }

        /// <summary>
        /// used in Update methods to find matched line
        /// </summary>
        /// <param name="lineTable">the linetable used</param>
        /// <param name="binCondition">bin condition string</param>
        /// <param name="shelfCondition">shelf condition string</param>
        /// <param name="itemCondition">item condition string</param>
        /// <param name="variantCondition">variant condition string</param>
        /// <param name="uomCondition">uom condition string</param>
        /// <param name="expirationDateCondition">expirationdate condition string</param>
        /// <param name="remainingCondition">remaining condition string</param>
        /// <param name="extraCondition">extra condition string</param>
        /// <returns>the found data row</returns>
        private DataRow findLineWithoutLotSerial(DataTable lineTable, string binCondition, string shelfCondition,
            string itemCondition, string variantCondition, string uomCondition, string expirationDateCondition,
            string remainingCondition, string extraCondition)
        {
            DataRow foundRow = null;

            bool foundMatchedLine = false;

            DataRow[] foundRows = null;

            // binCondition ends in " AND " and every other fragment starts with " AND ".
            // itemCondition has to follow binCondition directly. For bin A1 and item 100 the start
            // reads "[<bin column>]='A1' AND [<item column>]='100'".
            string condition = binCondition + itemCondition + shelfCondition + variantCondition + uomCondition + expirationDateCondition + remainingCondition + extraCondition;

            // Each step drops conditions and queries again only while nothing has matched yet. The
            // order is: everything, then without expiration date, without UOM, without remaining
            // quantity, and so on; variant is dropped only in the later steps. Bin, item and shelf
            // stay in every step.
            foundRows = lineTable.Select(condition);

            // no expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + uomCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // no uom and expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // no remaining quantity condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + uomCondition + expirationDateCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // must match bin first
            // no remaining quantity and expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + uomCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // must match bin first
            // no remaining quantity condition and uom and expiration date
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // variant is not matched
            // must match bin first
            if (foundRows == null || foundRows.Length <= 0)
            {
                // From this step on, the variant condition is left out, so a line with a different
                // variant can be chosen.
                condition = binCondition + itemCondition + shelfCondition + uomCondition + expirationDateCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // variant is not matched
            // must match bin first
            // no expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + uomCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // variant is not matched
            // must match bin first
            // no uom and expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // variant is not matched
            // must match bin first
            // no remaining quantity condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + uomCondition + expirationDateCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // variant is not matched
            // must match bin first
            // no remaining quantity and expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + uomCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // only item condition and bin condition
            if(foundRows == null || foundRows.Length <= 0)
            {
                // This is the last step: only bin, item, shelf and the extra condition remain.
                condition = binCondition + itemCondition + shelfCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            if(foundRows == null || foundRows.Length <= 0)
            {

            }
            else
            {
                foundMatchedLine = true;
            }

            if(foundMatchedLine)
            {
                // The first row Select returns is used, and it is also selected on
                // DocumentDataGrid. Finding a line therefore moves the grid selection as a side
                // effect.
                foundRow = foundRows[0];

                DataGridManager.SelectRow(DocumentDataGrid, foundRow);
            }

            return foundRow;
        }

        /// <summary>
        /// escapes a value used inside a quoted row filter expression.
        /// </summary>
        /// <param name="value">the value to escape</param>
        /// <returns>the escaped value</returns>
        private static string escapeFilterValue(string value)
        {
            // Doubling single quotes keeps a value inside its quoted literal in the row filter.
            // For example, O'Neil becomes O''Neil. A null value becomes an empty literal.
            return null == value ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// get select conditions
        /// </summary>
        /// <param name="itemBarcode">the item barcode to find</param>
        /// <param name="containLotColumnOnTheRow">contain lot column on the row or not</param>
        /// <param name="containSerialColumnOnTheRow">contain serial column on the row</param>
        /// <param name="itemColumn">item column name</param>
        /// <param name="variantColumn">variant column name</param>
        /// <param name="binColumn">bin column name</param>
        /// <param name="shelfNoColumn">shelf no column name</param>
        /// <param name="lotNocolumn">lot no column name</param>
        /// <param name="serialNocolumn">serial no column name</param>
        /// <param name="uomColumn">uom column name</param>
        /// <param name="expirationDateColumn">expiration date column name</param>
        /// <param name="totalQuantityColumn">total quantity column name</param>
        /// <param name="quantityHandledColumn">quantity handled column name</param>
        /// <param name="quantityToHandleColumn">quantity to handle column name</param>
        /// <param name="binCondition">bin condition</param>
        /// <param name="shelfCondition">shelf condition</param>
        /// <param name="itemCondition">item condition</param>
        /// <param name="variantCondition">variant condition</param>
        /// <param name="lotCondition">lot condition</param>
        /// <param name="serialCondition">serial condition</param>
        /// <param name="uomCondition">uom condition</param>
        /// <param name="expirationDateCondition">expiration date condition</param>
        /// <param name="remainingCondition">remaining condition</param>
        /// <param name="extraCondition">extra condition</param>
        private void getSelectConditions(ItemBarcode itemBarcode, ref bool containLotColumnOnTheRow,
            ref bool containSerialColumnOnTheRow, string itemColumn, string variantColumn, string binColumn,
            string shelfNoColumn, string lotNocolumn, string serialNocolumn, string uomColumn, string expirationDateColumn,
            string totalQuantityColumn, string quantityHandledColumn, string quantityToHandleColumn,
            out string binCondition, out string shelfCondition, out string itemCondition,
            out string variantCondition, out string lotCondition, out string serialCondition,
            out string uomCondition, out string expirationDateCondition, out string remainingCondition, out string extraCondition)
        {
            binCondition = string.Empty;
            shelfCondition = string.Empty;
            itemCondition = string.Empty;
            variantCondition = string.Empty;
            lotCondition = string.Empty;
            serialCondition = string.Empty;
            uomCondition = string.Empty;
            expirationDateCondition = string.Empty;
            remainingCondition = string.Empty;
            extraCondition = string.Empty;

            #region make find line conditions

            // The bin becomes a condition only when bins are required, not ignored, and a bin was
            // scanned. Otherwise binCondition stays empty, and itemCondition starts the
            // expression.
            if (!string.IsNullOrEmpty(binColumn) && null != CurrentBinBarcode && BinsAreRequired && false == IgnoreBins)
            {
                binCondition = "[" + binColumn + "]='" + escapeFilterValue(CurrentBinBarcode.BinNumber) + "' AND ";
            }

            if (!string.IsNullOrEmpty(itemColumn))
            {
                itemCondition = "[" + itemColumn + "]='" + escapeFilterValue(itemBarcode.ItemNumber) + "'";
            }

            if (!string.IsNullOrEmpty(shelfNoColumn) && !string.IsNullOrEmpty(CurrentShelfNumber))
            {
                shelfCondition = " AND [" + shelfNoColumn + "]='" + escapeFilterValue(CurrentShelfNumber) + "'";
            }

            if (!string.IsNullOrEmpty(variantColumn))
            {
                // Even a blank variant on the barcode produces [variant]=''. The early steps
                // therefore match only lines without a variant.
                variantCondition = " AND [" + variantColumn + "]='" + (!string.IsNullOrEmpty(itemBarcode.VariantCode) ? escapeFilterValue(itemBarcode.VariantCode) : string.Empty) + "'";
            }

            // The flag that enables the lot search is raised only when the table has a lot column
            // and the barcode carries a lot.
            if (!string.IsNullOrEmpty(lotNocolumn) && !string.IsNullOrEmpty(itemBarcode.LotNumber))
            {
                lotCondition = " AND [" + lotNocolumn + "]='" + escapeFilterValue(itemBarcode.LotNumber) + "'";
                containLotColumnOnTheRow = true;
            }

            if (!string.IsNullOrEmpty(serialNocolumn) && !string.IsNullOrEmpty(itemBarcode.SerialNumber))
            {
                serialCondition = " AND [" + serialNocolumn + "]='" + escapeFilterValue(itemBarcode.SerialNumber) + "'";
                containSerialColumnOnTheRow = true;
            }

            if (!string.IsNullOrEmpty(uomColumn) && !string.IsNullOrEmpty(itemBarcode.UnitOfMeasure))
            {
                uomCondition = " AND [" + uomColumn + "]='" + escapeFilterValue(itemBarcode.UnitOfMeasure) + "'";
            }

            if (!string.IsNullOrEmpty(expirationDateColumn) && !string.IsNullOrEmpty(itemBarcode.ExpirationDate))
            {
                expirationDateCondition = " AND [" + expirationDateColumn + "]='" + escapeFilterValue(itemBarcode.ExpirationDate) + "'";
            }

            if (!string.IsNullOrEmpty(totalQuantityColumn))
            {
                // This builds total minus handled minus to-handle, greater than 0. For example,
                // total 10, handled 6 and to-handle 4 gives 0, so that line is excluded. A missing
                // handled or to-handle column leaves that term out.
                remainingCondition = " AND [" + totalQuantityColumn + "]";

                if (!string.IsNullOrEmpty(quantityHandledColumn))
                {
                    remainingCondition += " - [" + quantityHandledColumn + "]";
                }

                if (!string.IsNullOrEmpty(quantityToHandleColumn))
                {
                    remainingCondition += "- [" + quantityToHandleColumn + "]";
                }

                remainingCondition += " > 0";
            }

            // The override is appended after every other fragment. A non-empty value therefore has
            // to start with " AND ".
            extraCondition = GetExtraConditionToFindMatchingLine();

            #endregion
        }

        /// <summary>
        /// used in Update methods to find matched line
        /// </summary>
        /// <param name="lineTable">the linetable used</param>
        /// <param name="binCondition">bin condition string</param>
        /// <param name="shelfCondition">shelf condition string</param>
        /// <param name="itemCondition">item condition string</param>
        /// <param name="variantCondition">variant condition string</param>
        /// <param name="lotCondition">lot condition string</param>
        /// <param name="serialCondition">serial condition string</param>
        /// <param name="uomCondition">uom condition string</param>
        /// <param name="expirationDateCondition">expirationdate condition string</param>
        /// <param name="remainingCondition">remaining condition string</param>
        /// <param name="extraCondition">extra condition string</param>
        /// <returns>the found data row</returns>
        private DataRow findLineWithLotSerial(DataTable lineTable, string binCondition, string shelfCondition,
            string itemCondition, string variantCondition, string lotCondition, string serialCondition,
            string uomCondition, string expirationDateCondition, string remainingCondition, string extraCondition)
        {
            bool foundMatchedLine = false;

            DataRow[] foundRows = null;
            DataRow foundRow = null;

            // This step order mirrors findLineWithoutLotSerial, but lot and serial stay in every
            // step, and variant is never dropped. If nothing matches, the caller may retry without
            // lot and serial.
            string condition = binCondition + itemCondition + shelfCondition + variantCondition + lotCondition + serialCondition + uomCondition + expirationDateCondition + remainingCondition + extraCondition;

            foundRows = lineTable.Select(condition);

            // no expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + lotCondition + serialCondition + uomCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // no uom and expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + lotCondition + serialCondition + remainingCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // no remaining quantity condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + lotCondition + serialCondition + uomCondition + expirationDateCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // must match bin first
            // no remaining quantity and expiration date condition
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + lotCondition + serialCondition + uomCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }

            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            // must match bin first
            // no remaining quantity condition and uom and expiration date
            if (foundRows == null || foundRows.Length <= 0)
            {
                condition = binCondition + itemCondition + shelfCondition + variantCondition + lotCondition + serialCondition + extraCondition;
            }
            else
            {
                foundMatchedLine = true;
            }


            if (!foundMatchedLine)
            {
                foundRows = lineTable.Select(condition);
            }

            if(foundRows == null || foundRows.Length <= 0)
            {
                
            }
            else
            {
                foundMatchedLine = true;
            }

            if(foundMatchedLine)
            {
                // As in findLineWithoutLotSerial, a match also selects the row on
                // DocumentDataGrid.
                foundRow = foundRows[0];

                DataGridManager.SelectRow(DocumentDataGrid, foundRow);
            }

            return foundRow;
        }

        /// <summary>
        /// check if scan bin first
        /// </summary>
        /// <param name="itemBarcode">the item barcode content</param>
        /// <param name="itemColumn">the item column name</param>
        /// <param name="lineTable">the data table</param>
        /// <returns>scanning bin first or not</returns>
        private bool checkScanBinFirst(ItemBarcode itemBarcode, string itemColumn, DataTable lineTable)
        {
            bool continueWithAction = true;

            // there are two paths in this standard method, the title says it all surely!
            if (null == CurrentBinBarcode && BinsAreRequired && !IgnoreBins)
            {
                // if there is no exempt bin, or there is an exemption bin, i will not allow
                // this to continue ...
                // when there is no exempt bins, and there is no bin scanned, the user
                // must scan the bin
                //
                // when there are exempt bins, and there is no bin scanned, we can handle
                // work by the item, so perform a check now to determine if the work should stop
                // or not
                bool isSelectableAndExempt = false;

                // Without a scanned bin, an item may still go ahead when one of its lines sits in
                // an exempt bin. With no exempt bins configured, the user must always scan a bin
                // first.
                if (ExemptBins.Count > 0)
                {
                    string binSql = "(";
                    bool first = true;
                    foreach (string e in ExemptBins)
                    {
                        if (!first)
                        {
                            binSql += ",";
                        }

                        binSql += "'" + escapeFilterValue(e) + "'";
                        first = false;
                    }
                    binSql += ")";

                    // The exempt codes are stored in lower case by ConfigureCommon. For exempt
                    // bins a1 and b2 the list reads "('a1','b2')".
                    DataRow[] foundRows = lineTable.Select("[" + itemColumn + "]='" + escapeFilterValue(itemBarcode.ItemNumber) + "' AND [Bin Code] in " + binSql);
                    if (null != foundRows)
                    {
                        if (foundRows.Length > 0)
                        {
                            isSelectableAndExempt = true;
                        }
                    }
                }

                // The error is shown here, and false tells TryFindLineUsingSelect, and from there
                // StandardOnItemBarcodeHandler, to stop.
                if (false == isSelectableAndExempt)
                {
                    HelperFunctions.ShowError(resn.common_bin_scan);
                    continueWithAction = false;
                }
            }

            return continueWithAction;
        }

        /// <summary>
        /// host the enter quantity for user
        /// </summary>
        /// <param name="itemBarcode">the item barcode content</param>
        /// <param name="additionalParameters">modified parameter result</param>
        /// <param name="foundRow">the found data row</param>
        /// <param name="uom">the defualt uom</param>
        /// <param name="quantityToAddWithScan">quantity to add</param>
        /// <param name="continueWithAction">flags to continue with action or not</param>
        /// <param name="ShowLotInformation">Show lot nformation</param>
        /// <param name="maximumQuantity">maximum quantity</param>
        public void ShowInputQuantityForm(ItemBarcode itemBarcode, Hashtable additionalParameters, DataRow foundRow, string uom, ref decimal quantityToAddWithScan, ref bool continueWithAction, ref bool ShowLotInformation, decimal maximumQuantity)
        {
            IWMDMEnterQuantityForm frm =
                ExtensibilityManager.Instance.GetEnterQuantityDialog(itemBarcode.ItemNumber,
                    itemBarcode.Description + itemBarcode.Description2,
                    ConfigManager.Instance.GetAllowDecimals(),
                    foundRow, additionalParameters, itemBarcode);

            frm.Quantity = quantityToAddWithScan;
            // The quantity can never go below 0. The upper limit is the open quantity computed by
            // the caller, or decimal.MaxValue when there is no limit.
            frm.MinValue = 0;
            frm.MaxValue = maximumQuantity;

            if (frm is IWMDMQuantityValidation)
            {
                SetupQuantityValidationBehavior(this, frm as IWMDMQuantityValidation);
            }

            if (frm is IWMDMUnitOfMeasureSupport)
            {
                (frm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = uom;
            }

            // Only OK continues. Any other result cancels the scan's action.
            if (frm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                // get back the item quantity and serial/lot number
                quantityToAddWithScan = frm.Quantity;
                continueWithAction = true;

                // return back the uom to the main function
                if (frm is IWMDMUnitOfMeasureSupport)
                {
                    // The UOM and the raw typed quantity are returned only by forms that support
                    // UOMs. Otherwise the caller sees just the converted quantity.
                    additionalParameters["user_uom"] = (frm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    additionalParameters["user_input_quantity"] = (frm as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }
            else
            {
                continueWithAction = false;
            }

            if (frm is EnvironmentAwareForm)
            {
                (frm as EnvironmentAwareForm).Dispose();
            }

            // After a plain quantity entry the lot information card is never shown.
            ShowLotInformation = false;
        }

        /// <summary>
        /// host the enter lot serial form for user
        /// </summary>
        /// <param name="itemBarcode">the item barcode content</param>
        /// <param name="additionalParameters">modified parameter result</param>
        /// <param name="foundRow">the found data row</param>
        /// <param name="uom">the defualt uom</param>
        /// <param name="quantityToAddWithScan">quantity to add</param>
        /// <param name="continueWithAction">flags to continue with action or not</param>
        /// <param name="ShowLotInformation">Show lot nformation</param>
        /// <param name="isSerialTracked">if the match line item is serial tracked</param>
        /// <param name="isLotTracked">if the match line item is lot tracked</param>
        /// <param name="promptForSerialOrLot">prompt for serial and lot</param>
        public void ShowEnterLotSerialForm(ItemBarcode itemBarcode, Hashtable additionalParameters, DataRow foundRow,
            string uom, ref decimal quantityToAddWithScan, ref bool continueWithAction, ref bool ShowLotInformation,
            bool isSerialTracked, bool isLotTracked, bool promptForSerialOrLot, decimal maximumQuantity, bool allowQtyChange)
        {
            IWMDMItemTrackingQuantityForm frm =
                ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true,
                    isLotTracked, isSerialTracked, foundRow, additionalParameters, itemBarcode);

            frm.AllowQtyChange = allowQtyChange;
            frm.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
            frm.MaxValue = maximumQuantity;

            frm.Quantity = quantityToAddWithScan;

            // Permissions are set first, and then the defaults from the line's reservations are
            // filled in.
            SetupCommonEnterLotSerialBehavior(this, isSerialTracked, isLotTracked, promptForSerialOrLot, frm);
            SetupDefaultLotSerialFromRow(this, isSerialTracked, isLotTracked, frm);

            if (frm is IWMDMQuantityValidation)
            {
                SetupQuantityValidationBehavior(this, frm as IWMDMQuantityValidation);
            }

            if (frm is IWMDMUnitOfMeasureSupport)
            {
                (frm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = uom;
            }

            // The lot, serial and expiry entered are written back into the barcode object the
            // caller passed, so later steps see them.
            if (frm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                // get back the item quantity and serial/lot number
                itemBarcode.SerialNumber = frm.SerialNumber;
                itemBarcode.LotNumber = frm.LotNumber;
                itemBarcode.ExpirationDate = frm.ExpirationDate;
                quantityToAddWithScan = frm.Quantity;
                continueWithAction = true;

                // return back the uom to the main function
                if (frm is IWMDMUnitOfMeasureSupport)
                {
                    additionalParameters["user_uom"] = (frm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    additionalParameters["user_input_quantity"] = (frm as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }
            else
            {
                // Cancelling also stops the lot information card.
                ShowLotInformation = false;
                continueWithAction = false;
            }

            if (frm is EnvironmentAwareForm)
            {
                (frm as EnvironmentAwareForm).Dispose();
            }
        }

        /// <summary>
        /// show the enter lot serial form to user
        /// </summary>
        /// <param name="documentOriginator">the WMDMStandardForm instance</param>
        /// <param name="isSerialTracked">the line is serial tracked or not</param>
        /// <param name="isLotTracked">the line is lot tracked or not</param>
        /// <param name="frm">the IWMDMItemTrackingQuantityForm instance</param>
        public static void SetupDefaultLotSerialFromRow(WMDMStandardFormBase documentOriginator, bool isSerialTracked, bool isLotTracked, IWMDMItemTrackingQuantityForm frm)
        {
            try
            {
                bool receiptLotSerialFallback = false;
                bool isOutboundLotSerialFlow = false;
                bool allowdefaultLotSerial = false;
                ConfigManager config = ConfigManager.Instance;
                // The row is picked by the display mode stored in the configuration, not by this
                // form's DisplayMode.
                DisplayMode currentDisplay = (DisplayMode)config.GetValueAsInt("display_mode", (int)DisplayMode.GridView);

                if (null != documentOriginator.Controller)
                {
                    // Without a controller no defaults are filled in.
                    allowdefaultLotSerial = documentOriginator.Controller.AllSetupDefaultLotSerial(
                        ref receiptLotSerialFallback, ref isOutboundLotSerialFlow, isSerialTracked, isLotTracked);
                }

                if (allowdefaultLotSerial)
                {
                    if (frm is EnterLotSerialForm)
                    {
                        (frm as EnterLotSerialForm).AllowEmptyLot = receiptLotSerialFallback;
                        (frm as EnterLotSerialForm).AllowEmptySerial = isOutboundLotSerialFlow;
                    }

                    DataRow row = null;

                    if (currentDisplay == DisplayMode.GridView)
                    {
                        row = DataGridManager.GetSelectedRow(documentOriginator.DocumentDataGrid);
                    }
                    else if (currentDisplay == DisplayMode.CardView)
                    {
                        row = documentOriginator.CurrentRow;
                    }

                    // determine reservation entries for the row ...
                    List<ReservationEntry> entries = documentOriginator.DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(row));

                    // get the first entry with serial and lot numbers available
                    if (null != entries && entries.Count > 0)
                    {
                        // The first reservation entry supplies both lot and serial. Any error,
                        // such as a missing selected row, goes to the exception handler.
                        frm.LotNumber = entries[0].LotNumber;
                        frm.SerialNumber = entries[0].SerialNumber;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// show the enter lot serial form to user
        /// </summary>
        /// <param name="documentOriginator">the WMDMStandardForm instance</param>
        /// <param name="isSerialTracked">the line is serial tracked or not</param>
        /// <param name="isLotTracked">the line is lot tracked or not</param>
        /// <param name="promptForSerialOrLot">prompt for serial lot or not</param>
        /// <param name="frm">the IWMDMItemTrackingQuantityForm instance</param>
        public static void SetupCommonEnterLotSerialBehavior(WMDMStandardFormBase documentOriginator, bool isSerialTracked, bool isLotTracked, bool promptForSerialOrLot, IWMDMItemTrackingQuantityForm frm)
        {
            try
            {
                LotSerialBehavior config = ConfigManager.Instance.GetShipLotSerialBehavior();

                // An undefined context is treated like an outbound flow.
                bool isShipmentFlow = (MenuForm.Undefined == documentOriginator.MenuFormContext
                    || MenuForm.TransferOutbound == documentOriginator.MenuFormContext
                    || MenuForm.WarehouseShipment == documentOriginator.MenuFormContext
                    || MenuForm.Pick == documentOriginator.MenuFormContext
                    || MenuForm.InventoryPick == documentOriginator.MenuFormContext);

                if (isShipmentFlow)
                {
                    switch (config)
                    {
                        // Choosing from the list is offered only when a lot or serial is missing.
                        // Values already scanned cannot be edited.
                        case LotSerialBehavior.ChooseFromListOnlyWhenMissing:
                            frm.AllowChooseLotSerialFromNav = promptForSerialOrLot;
                            frm.AllowLotChange = false;
                            frm.AllowSerialChange = false;
                            frm.AllowExpirationChange = false;
                            break;
                        case LotSerialBehavior.ScanOrTypeOrChoose:
                            frm.AllowChooseLotSerialFromNav = true;
                            frm.AllowLotChange = isLotTracked;
                            frm.AllowSerialChange = isSerialTracked;
                            frm.AllowExpirationChange = isLotTracked ? true : isSerialTracked;
                            break;
                        // Typing is allowed only when a lot or serial is missing, and choosing
                        // from the list is never offered.
                        case LotSerialBehavior.MustScanOrTypeWhenMissing:
                            frm.AllowChooseLotSerialFromNav = false;
                            frm.AllowLotChange = promptForSerialOrLot == false ? false : isLotTracked;
                            frm.AllowSerialChange = promptForSerialOrLot == false ? false : isSerialTracked;
                            frm.AllowExpirationChange = promptForSerialOrLot == false ? false : (isLotTracked ? true : isSerialTracked);
                            break;
                    }
                }
                else
                {
                    if (null != documentOriginator.Controller)
                    {
                        frm.AllowChooseLotSerialFromNav = documentOriginator.Controller.AllowChooseLotSerial();
                    }

                    // no serial/lots for putaway, there is too much chance for human error unsupported ...
                    if (documentOriginator.MenuFormContext == MenuForm.PutAway)
                    {
                        // Put-away never lets the user change lot, serial or expiry.
                        frm.AllowSerialChange = false;
                        frm.AllowLotChange = false;
                        frm.AllowExpirationChange = false;
                    }
                    else
                    {
                        frm.AllowSerialChange = isSerialTracked;
                        frm.AllowLotChange = isLotTracked;
                        // Expiry can be edited when the item is lot tracked or serial tracked.
                        frm.AllowExpirationChange = isLotTracked ? true : isSerialTracked;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// common call inside of work flow supported software to get the maximum remaining quantity for a
        /// particular line, in the current UOM.
        /// </summary>
        /// <param name="row">the line to draw the remaining quantity from</param>
        /// <param name="itemNumber">item number for this line</param>
        /// <param name="toUOM">the UOM to use ultimately retrieve the remaining quantity in</param>
        /// <param name="manualQtyChange">does the user perform a manual quantity change, or an automatic load</param>
        /// <returns>the quantity you should use to add </returns>
        public decimal getRemainingQtyOnRow(DataRow row, string itemNumber, string toUOM, bool manualQtyChange)
        {
            decimal remainingQty = 0;

            // use the default quantities to gauge row size.
            decimal totalQtyOnRow = 0;
            decimal quantityToProcessOnRow = 0;
            decimal quantityNotVisibleYet = 0;

            if (null != row)
            {
                // Note the out order: quantityToProcessOnRow receives the to-process amount and
                // quantityNotVisibleYet the processed amount. With total 10, processed 3 and
                // to-process 2, a manual change gives 10 − 3 = 7, overwriting what was entered,
                // and an automatic load gives 10 − (2 + 3) = 5.
                getQuantitiesFromRow(row, out totalQtyOnRow, out quantityToProcessOnRow, out quantityNotVisibleYet);

                // there is a difference between quantity to process and automatic physical inventory.  The newer behaviors of physical inventory requre that the user's first scanned count is an overwrite..
                // the second scanned count will be an increment by the operator.
                if (manualQtyChange)
                    remainingQty = totalQtyOnRow - quantityNotVisibleYet;
                else
                    remainingQty = totalQtyOnRow - (quantityToProcessOnRow + quantityNotVisibleYet);
                string uom = NavTable.GetUOM(row);

                // The conversion call is made only when both UOMs are known, they differ, and
                // there is a non-zero quantity to convert.
                if (uom != "" && toUOM != "" && uom != toUOM && remainingQty != 0)
                    remainingQty = ItemUnitOfMeasureManagement.ConvertUnitOfMeasureWithNAV(
                        itemNumber, remainingQty, uom, toUOM);
            }

            return remainingQty;
        }

        /// <summary>
        /// return barcode entered quantity
        /// </summary>
        /// <param name="itemBarcode">barcode entered</param>
        /// <returns>barcode entered quantity</returns>
        public decimal getBarcodeQuantity(ItemBarcode itemBarcode)
        {
            decimal qty = 0;

            if (itemBarcode != null)
                qty = itemBarcode.BarcodeQuantity;

            return qty;
        }

        /// <summary>
        /// common call inside of work flow supported software to get the line quantity from the line
        /// </summary>
        /// <param name="row">the line to draw the line quantity from</param>
        /// <param name="itemNumber">item number for this line</param>
        /// <param name="toUOM">the UOM to use ultimately retrieve the line quantity in</param>
        /// <returns>the quantity you should use to add </returns>
        public virtual decimal GetLineQuantity(DataRow row, string itemNumber, string toUOM)
        {
            decimal lineQty = 0;

            // use the default quantities to gauge row size.
            decimal totalQtyOnRow = 0;
            decimal quantityToProcessOnRow = 0;
            decimal quantityNotVisibleYet = 0;

            if (null != row)
            {
                getQuantitiesFromRow(row, out totalQtyOnRow, out quantityToProcessOnRow, out quantityNotVisibleYet);
                // The line quantity is the amount currently entered to process, converted to the
                // requested UOM under the same conditions as getRemainingQtyOnRow.
                lineQty = quantityToProcessOnRow;
                string uom = NavTable.GetUOM(row);

                if (uom != "" && toUOM != "" && uom != toUOM && lineQty != 0)
                    lineQty = ItemUnitOfMeasureManagement.ConvertUnitOfMeasureWithNAV(
                        itemNumber, lineQty, uom, toUOM);
            }

            return lineQty;
        }

        /// <summary>
        /// get default quantity for the line for scanning ...
        /// </summary>
        /// <param name="row">the selected line</param>
        /// <param name="itemNumber">the matched line item number</param>
        /// <param name="toUOM">the user select UOM</param>
        /// <returns>quantity for scan</returns>
        public virtual decimal GetDefaultQuantityForScan(QuantityFormDefaultValues quantityFormDefaultValue, ItemBarcode itemBarcode, DataRow row, string defaultUOM)
        {
            decimal quantityForScan = new decimal(0);
            string itemNumber = string.Empty;
            string variantCode = string.Empty;
            string lotNumber = string.Empty;
            string serialNumber = string.Empty;
            string currentBin = string.Empty;

            if (CurrentBinBarcode != null)
                currentBin = CurrentBinBarcode.BinNumber;

            if (string.IsNullOrEmpty(currentBin) && null != row)
            {
                currentBin = NavTable.GetBin(row);
            }

            if (itemBarcode != null)
            {
                itemNumber = itemBarcode.ItemNumber;
                variantCode = itemBarcode.VariantCode;
                lotNumber = itemBarcode.LotNumber;
                serialNumber = itemBarcode.SerialNumber;
            }

            ScanQuantityBehavior behavior;
            string menuText = this.Text;

            if (this is DocumentWorkflowForm)
                menuText = (this as DocumentWorkflowForm).WorkflowName;

            // With no configured behavior, a scan defaults to 1.
            if (quantityFormDefaultValue == null)
            {
                behavior = ScanQuantityBehavior.DefaultToOne;
            }
            else
            {
                behavior = quantityFormDefaultValue.ScanQuantityBehavior;
            }
            
            // handle some special behavior on special forms select
            if (this.CurrentFormForQuantityBehavior == FormForScanQuantity.LicensePlate)
            {
                // On license-plate forms, "remaining" becomes the line quantity, so a scan
                // defaults to the amount already entered on the line.
                if (behavior == ScanQuantityBehavior.DefaultToRemaining)
                {
                    // default to the line quantity instead
                    behavior = ScanQuantityBehavior.DefaultToLineQuantity;
                }
            }

            // returns the value of the behavior requested
            switch (behavior)
            {
                case ScanQuantityBehavior.DefaultToZero:
                    quantityForScan = 0;
                    break;

                case ScanQuantityBehavior.DefaultToOne:
                    quantityForScan = 1;
                    break;

                case ScanQuantityBehavior.DefaultToRemaining:
                    quantityForScan = getRemainingQtyOnRow(row, itemNumber, defaultUOM, false);
                    break;

                case ScanQuantityBehavior.DeafultToBarcodeQuantity:
                    quantityForScan = getBarcodeQuantity(itemBarcode);
                    break;

                case ScanQuantityBehavior.DefaultToBinQuantity:
                    quantityForScan = GetItemBinQtyByUOM(itemNumber, variantCode, currentBin, defaultUOM);
                    break;

                case ScanQuantityBehavior.NoDialogDefaultToOne:
                    quantityForScan = 1;
                    break;

                case ScanQuantityBehavior.DefaultToLotQuantity:
                    quantityForScan = GetLotSerialQtyByUOM(itemNumber, serialNumber, lotNumber, variantCode, currentBin, defaultUOM);
                    break;

                case ScanQuantityBehavior.DefaultToLineQuantity:
                    quantityForScan = GetLineQuantity(row, itemNumber, defaultUOM);
                    break;
            }
            // A behavior not listed in the switch leaves the default at 0.
            return quantityForScan;
        }

        /// <summary>
        /// get default quantity for the line for scanning ...
        /// </summary>
        /// <param name="row">the selected line</param>
        /// <param name="itemNumber">the matched line item number</param>
        /// <param name="toUOM">the user select UOM</param>
        /// <returns>quantity for scan</returns>
        public virtual decimal GetDefaultQuantityForManual(QuantityFormDefaultValues quantityFormDefaultValue, DataRow row,  string defaultUOM)
        {
            decimal quantityForScan = new decimal(0);
            string currentBin = string.Empty;
            string itemNumber = string.Empty;
            string variantCode = string.Empty;
            string lotNumber = string.Empty;
            string serialNumber = string.Empty;

            if (null != row)
            {
                // The manual default takes every value, including the bin, from the row, because
                // no barcode is involved.
                currentBin = NavTable.GetBin(row);
                itemNumber = NavTable.GetItem(row);
                variantCode = NavTable.GetVariant(row);
                lotNumber = NavTable.GetLot(row);
                serialNumber = NavTable.GetSerial(row);
            }

            ManualQuantityBehavior behavior;
            string menuText = this.Text;

            if (this is DocumentWorkflowForm)
                menuText = (this as DocumentWorkflowForm).WorkflowName;

            if (quantityFormDefaultValue == null)
                behavior = ManualQuantityBehavior.DefaultToOne;
            else
                behavior = quantityFormDefaultValue.ManualQuantityBehavior;

            switch (behavior)
            {
                case ManualQuantityBehavior.DefaultToZero:
                    quantityForScan = 0;
                    break;

                case ManualQuantityBehavior.DefaultToOne:
                    quantityForScan = 1;
                    break;

                case ManualQuantityBehavior.DefaultToRemaining:
                    // A manual change measures the remainder against the processed amount only, so
                    // the value typed replaces what was entered before.
                    quantityForScan = getRemainingQtyOnRow(row, itemNumber, defaultUOM, true);
                    break;

                // No barcode is involved, so the barcode-quantity behavior gives 0.
                case ManualQuantityBehavior.DeafultToBarcodeQuantity:
                    break;

                case ManualQuantityBehavior.DefaultToBinQuantity:
                    quantityForScan = GetItemBinQtyByUOM(itemNumber, variantCode, currentBin, defaultUOM);
                    break;

                case ManualQuantityBehavior.NoDialogDefaultToOne:
                    quantityForScan = 1;
                    break;

                case ManualQuantityBehavior.DefaultToLotQuantity:
                    quantityForScan = GetLotSerialQtyByUOM(itemNumber, serialNumber, lotNumber, variantCode, currentBin, defaultUOM);
                    break;

                case ManualQuantityBehavior.DefaultToLineQuantity:
                    quantityForScan = GetLineQuantity(row, itemNumber, defaultUOM);
                    break;
            }

            return quantityForScan;
        }

        /// <summary>
        /// get UOM for the line for the scanning ...
        /// </summary>
        /// <param name="row">the selected line</param>
        /// <returns>default uom</returns>
        public virtual string GetDefaultUOM(QuantityFormDefaultValues quantityFormDefaultValue, ItemBarcode itemBarcode, DataRow row)
        {
            string defaultUOM = string.Empty;

            string menuText = this.Text;
            if (this is DocumentWorkflowForm)
            {
                menuText = (this as DocumentWorkflowForm).WorkflowName;
            }

            string itemNumber = string.Empty;
            string variantCode = string.Empty;

            if (itemBarcode != null)
            {
                itemNumber = itemBarcode.ItemNumber;
                variantCode = itemBarcode.VariantCode;
            }

            // Without configured values the UOM comes from the line. An empty result later means
            // no UOM conversion takes place.
            DefaultUnitOfMeasureBehavior fromUOM = DefaultUnitOfMeasureBehavior.FromLine;

            if (quantityFormDefaultValue != null)
            {
                fromUOM = quantityFormDefaultValue.DefaultUnitOfMeasureBehavior;
            }

            if (fromUOM == DefaultUnitOfMeasureBehavior.FromBarcode)
            {
                if (itemBarcode != null)
                {
                    defaultUOM = Convert.ToString(itemBarcode.UnitOfMeasure);
                }
            }
            else if (fromUOM == DefaultUnitOfMeasureBehavior.FromBase)
            {
                if (itemBarcode != null)
                {
                    defaultUOM = Convert.ToString(itemBarcode.BaseUnitOfMeasure);
                }
            }
            else if (fromUOM == DefaultUnitOfMeasureBehavior.FromLine)
            {
                if (null != row)
                {
                    defaultUOM = NavTable.GetUOM(row);
                }
                else
                {
                    // With no line, the FromLine behavior falls back to the item's base UOM.
                    if (itemBarcode != null)
                    {
                        defaultUOM = itemBarcode.BaseUnitOfMeasure;
                    }
                }
            }
            else if (fromUOM == DefaultUnitOfMeasureBehavior.FromLot)
            {
                // The lot behavior uses the barcode UOM only when the barcode carries a lot.
                // Otherwise the UOM stays empty.
                if (itemBarcode != null)
                {
                    if (!string.IsNullOrEmpty(itemBarcode.LotNumber))
                    {
                        defaultUOM = Convert.ToString(itemBarcode.UnitOfMeasure);
                    }
                }
            }
            else if (fromUOM == DefaultUnitOfMeasureBehavior.FromPutaway)
            {
                if (itemBarcode != null)
                {
                    defaultUOM = Convert.ToString(itemBarcode.PutAwayUnitOfMeasure);
                }
            }
            else if (fromUOM == DefaultUnitOfMeasureBehavior.FromSales)
            {
                if (itemBarcode != null)
                {
                    defaultUOM = Convert.ToString(itemBarcode.SalesUnitOfMeasure);
                }
            }

            return defaultUOM;
        }

        /// <summary>
        /// ShowLotSerialInformationCardIfNecessary - shows the description/note card for the lot serial number configurations ...
        /// </summary>
        /// <param name="itemBarcode">the barcode of the item</param>
        /// <param name="foundRow">the row that was found ...</param>
        public void ShowLotSerialInformationCardIfNecessary(ItemBarcode itemBarcode, DataRow foundRow)
        {
            DialogResult mbResult = DialogResult.OK;
            if (null != foundRow)
            {
                List<ReservationEntry> entries = DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(foundRow));

                bool infoRequired = false;
                // Receiving contexts check the inbound information flags. Shipping, pick and
                // undefined contexts check the outbound flags. All other contexts never show the
                // card.
                if (MenuForm.PurchaseOrder == MenuFormContext || MenuForm.WarehouseReceipt == MenuFormContext)
                {
                    if (itemBarcode.LotInfomationInboundRequired || itemBarcode.SerialInfomationInboundRequired)
                    {
                        infoRequired = true;
                    }
                }
                else if (MenuForm.Undefined == MenuFormContext || MenuForm.WarehouseShipment == MenuFormContext
                    || MenuForm.Pick == MenuFormContext || MenuForm.InventoryPick == MenuFormContext)
                {
                    if (itemBarcode.LotInfomationOutboundRequired || itemBarcode.SerialInfomationOutboundRequired)
                    {
                        infoRequired = true;
                    }
                }

                if (infoRequired)
                {
                    mbResult = tryShowLotSerialInformationCard(itemBarcode, entries);
                }

                // When the user cancels the card, they are only told that the information is
                // mandatory. The scan itself is not undone.
                if (mbResult == DialogResult.Cancel)
                {
                    HelperFunctions.ShowInfo(resn.LotInfoIsMandatory);
                }
            }
        }

        /// <summary>
        /// tryShowLotSerialInformationCard
        /// </summary>
        /// <param name="itemBarcode">the item barcode</param>
        /// <param name="reservationEntries">reservation entries from line.</param>
        /// <returns>a standard dialog result</returns>
        private DialogResult tryShowLotSerialInformationCard(SOLRIFEN.WMDM.Common.Barcode.ItemBarcode itemBarcode, List<ReservationEntry> reservationEntries)
        {
            bool showCard = true;
            DialogResult dlgResult = DialogResult.OK;

            // The card appears only when no reservation on the line already holds this lot or
            // serial, so it is shown once per new lot or serial. An empty list always shows it.
            foreach (ReservationEntry entry in reservationEntries)
            {
                if (itemBarcode.LotTracked == true)
                {
                    if (entry.LotNumber.Equals(itemBarcode.LotNumber))
                    {
                        showCard = false;
                        break;
                    }
                }

                if (itemBarcode.SerialTracked == true)
                {
                    if (entry.SerialNumber.Equals(itemBarcode.SerialNumber))
                    {
                        showCard = false;
                        break;
                    }
                }
            }

            if (showCard)
            {
                dlgResult = ShowLotSerialInformation(itemBarcode.ItemNumber, itemBarcode.VariantCode, itemBarcode.LotNumber, itemBarcode.SerialNumber);
            }

            return dlgResult;
        }

        /// <summary>
        /// show item tracking code management form
        /// </summary>
        /// <param name="row">the selected line</param>
        /// <param name="enforceMaximum">the maximum or not</param>
        /// <param name="showExpected">show expected quantity</param>
        /// <param name="expiryDateConfig">the expiry date configure</param>
        /// <param name="allowAdd">allow add or not</param>
        /// <param name="allowDelete">allow delete or not</param>
        /// <param name="allowEdit">allow edit or not</param>
        /// <param name="autoCreateLotSerial">auto create lot serial number or not</param>
        public virtual void ShowItemTrackingForm(DataRow row, bool enforceMaximum, bool showExpected, ExpiryDateOption expiryDateConfig, bool allowAdd, bool allowDelete, bool allowEdit, bool autoCreateLotSerial, decimal defaultQuantity, string defaultUOM)
        {
            IWMDMItemTrackingManagementForm frm =
                ExtensibilityManager.Instance.GetItemTrackingManagementScreen(this, row, enforceMaximum, showExpected, expiryDateConfig);

            frm.AllowAdd = allowAdd;
            frm.AllowDelete = allowDelete;
            frm.AllowEdit = allowEdit;
            frm.AdditionalParameters = FormContext;

            // remove reservation
            frm.RemoveReservationEvent += new RemoveReservationEventHandler(onRemoveReservation);

            // change reservation quantity
            frm.ChangeQuantityEvent += new ChangeQuantityEventHandler(onChangeReservationQuantity);

            // add reservation entry
            frm.AddReservationEvent += new AddReservationEventHandler(onAddReservationEntry);

            if (frm is ItemTrackingForm)
            {
                (frm as ItemTrackingForm).AutoCreateLotSerial = autoCreateLotSerial;
            }

            if (frm is IWMDMUnitOfMeasureSupport)
            {
                (frm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                (frm as IWMDMUnitOfMeasureSupport).UserInputQuantity = defaultQuantity;
            }

            // The tracking dialog opens only for lot-tracked or serial-tracked lines, but the form
            // is disposed either way.
            if (frm.SerialTracking || frm.LotTracking)
            {
                frm.ShowEnvironmentAwareDialog(this);
            }

            if (frm is EnvironmentAwareForm)
            {
                (frm as EnvironmentAwareForm).Dispose();
            }
        }

        /// <summary>
        /// event triggered for remove reservation entry request, provides parameters for appropriate entities.
        /// </summary>
        /// <param name="sender">form that sent us this event</param>
        /// <param name="entry">the reservation entry chosen</param>
        /// <returns>if we handled it or not</returns>
        public virtual bool onRemoveReservation(object sender, ReservationEntry entry)
        {
            // Without a controller the tracking events throw unless a subclass overrides them.
            if (null == Controller)
            {
                throw new Exception("OnRemoveReservationEntry must be overridden.");
            }

            return Controller.RemoveDocumentLineReservation(sender, entry);
        }

        /// <summary>
        /// event triggered for change quantity on reservation,
        /// provides parameters for appropriate entities.
        /// </summary>
        /// <param name="sender">form requesting event</param>
        /// <param name="entry">the reservation entry chosen.</param>
        /// <param name="changeAmount">the amount to change, that is from last time, by</param>
        /// <returns>false if we did not handle the event, else change the reservation as necessary</returns>
        public virtual bool onChangeReservationQuantity(object sender, ReservationEntry entry, decimal changeAmount)
        {
            if (null == Controller)
            {
                throw new Exception("onChangeReservationQuantity must be overridden.");
            }

            return Controller.ChangeDocumentLineReservation(sender, entry, changeAmount);
        }

        /// <summary>
        /// event triggered for add quantity on reservation, update the reservations with the reservation entry provided.
        /// </summary>
        /// <param name="sender">form doing the event</param>
        /// <param name="itemNumber">the item number we want to add to the reservation</param>
        /// <param name="sVariantCode">the variant code we want to add to the reservation</param>
        /// <param name="lotNumber">the lot number chosen if available.</param>
        /// <param name="serial">the serial used, if available</param>
        /// <param name="userEnteredQuantity">the user entered quantity for this request</param>
        /// <param name="expiryDate"></param>
        /// <returns>null or a new reservation line if succesfully added.</returns>
        public virtual ReservationEntry onAddReservationEntry(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
        {
            if (null == Controller)
            {
                throw new Exception("onAddReservationEntry must be overridden.");
            }

            return Controller.AddDocumentLineReservation(sender, itemNumber, sVariantCode, lotNumber, serial, userEnteredQuantity, expiryDate);
        }

        /// <summary>
        /// check if we need auto create lot and serial numbers
        /// </summary>
        /// <returns>need auto create lot and serial numbers or not</returns>
        public virtual bool GetNeedToAutoCreateLotSerial()
        {
            return false;
        }

        /// <summary>
        /// auto create lot and serial numbers if scanned items has no lot serial no.
        /// </summary>
        /// <param name="itemBarcode">the item barcode content</param>
        /// <param name="row">the selected line</param>
        public virtual void AutoCreateLotSerialIfNeeded(ItemBarcode itemBarcode, DataRow row)
        {
            // The base form never creates lots or serials automatically. Subclasses turn this on
            // through GetNeedToAutoCreateLotSerial.
            if (GetNeedToAutoCreateLotSerial())
            {
                if ((requirelotNumbers(row) && string.IsNullOrEmpty(itemBarcode.LotNumber)) ||
                    (requiresSerialNumbers(row) && string.IsNullOrEmpty(itemBarcode.SerialNumber)))
                {
                    try
                    {
                        MiscDataManager.getInstance().AutoCreateLotSerialNumbers(ref itemBarcode);
                    }
                    catch (Exception ex)
                    {
                        // A failure is reported, and the scan goes on without a lot or serial.
                        ExceptionHandler.GetExceptionHandler().HandleException(ex);
                    }
                }
            }
        }

        #region "Details Control Update Methods"

        /// <summary>
        /// baseline method for row selection and all implications of that for controller behavior, and our pseudo 
        ///  events to dynamically calculate view state on menu items, etc
        /// </summary>
        protected virtual void OnRowSelect()
        {
            // CurrentRow is updated before the steps below, because they read it.
            if (null != DocumentDataGrid)
            {
                CurrentRow = DataGridManager.GetSelectedRow(DocumentDataGrid);
            }

            // update the last row index
            SetLastSelectedIndex();

            // set the controls state
            SetEnabledStates();

            // command the controls to update
            UpdateDetailView();

            UpdateStatusBar();
        }

        public virtual void SetLastSelectedIndex()
        {
            DataRow row = null;

            if (this.DisplayMode == DisplayMode.GridView && null != DocumentDataGrid)
            {
                row = DataGridManager.GetSelectedRow(DocumentDataGrid);
            }
            else if (this.DisplayMode == DisplayMode.CardView)
            {
                row = CurrentRow;
            }

            if (null != row)
            {
                LastSelectedLineNo = NavTable.GetLineNo(row);
            }
        }

        /// <summary>
        /// helper method to update states on the controller against menu depressions, behaviors, etc.
        /// </summary>
        protected virtual void SetEnabledStates()
        {
            DataRow selectedRow = null;
            try
            {
                if (null != DataSetFromNav)
                {
                    selectedRow = CurrentRow;

                    if (null != LineDetailsControl)
                    {
                        if (null != LineDetailsControl.ChangeQuantityButton)
                        {
                            LineDetailsControl.ChangeQuantityButton.Enabled = true;
                        }

                        if (null != selectedRow)
                        {
                            ScanRequiredBehavior defaultBehavior = GetDefaultScanRequiredBehavior(NavTable.GetItem(selectedRow),
                                NavTable.GetVariant(selectedRow), NavTable.GetLot(selectedRow),
                                NavTable.GetSerial(selectedRow), NavTable.GetBin(selectedRow));

                            // Always disables the change-quantity button. Once enables it only
                            // after the line was scanned, or when it already has tracking
                            // reservations. Never leaves it enabled.
                            if (defaultBehavior == ScanRequiredBehavior.Always)
                            {
                                LineDetailsControl.ChangeQuantityButton.Enabled = false;
                            }
                            else if (defaultBehavior == ScanRequiredBehavior.Once)
                            {
                                if (null != selectedRow && null != LineDetailsControl.ChangeQuantityButton)
                                {
                                    LineDetailsControl.ChangeQuantityButton.Enabled = NavTable.GetScanned(selectedRow);
                                }

                                if (NavTable.GetIsAnyLotTracking(selectedRow) || NavTable.GetIsAnySerialTracking(selectedRow))
                                {
                                    List<ReservationEntry> entries = DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(selectedRow));

                                    // already has a tracked reservation, can change qty.
                                    if (null != entries && entries.Count > 0)
                                    {
                                        LineDetailsControl.ChangeQuantityButton.Enabled = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // windows ce behavior
                if (null != Menu)
                {
                    // Menu items are enabled or disabled depending on whether a row is selected.
                    MenuManager.setEnabledStates(Menu.MenuItems, (selectedRow != null));
                }
            }
            catch (ObjectDisposedException)
            {
                // no more work is available for the user.
            }
        }

        /// <summary>
        /// standard way to update the details or control information, should be called by information updatng .. i.e on row select
        /// </summary>
        public virtual void UpdateDetailView()
        {
            if (null == LineDetailsControl)
                return; // database still not connected, or whatever.

            LineDetailsControl.DescriptionLabel.Text = string.Empty;
            LineDetailsControl.QuantityValueLabel.Text = string.Empty;

            if (null != DataSetFromNav)
            {
                DataRow dr = DataGridManager.GetSelectedRow(DocumentDataGrid);

                if (null != dr)
                {
                    LineDetailsControl.UpdateWithRow(dr);
                }
            }
        }

        #endregion

        #region Begin generated code block

        /// <summary>
        /// WindowsCE Form Designer code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WMDMStandardFormBase));
            this.SuspendLayout();
            // 
            // WMDMStandardFormBase
            // 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(240, 294);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "WMDMStandardFormBase";
            this.ResumeLayout(false);

        }

        #endregion End generated code block

        /// <summary>
        /// status
        /// </summary>
        /// <param name="status">satus text to show</param>
        public void ChangeStatusText(string status)
        {
            // Only direct children are searched, and only the first status bar found is updated.
            IEnumerable<StatusBar> enumerateControls = base.Controls.OfType<StatusBar>();
            if (null != enumerateControls)
            {
                if (enumerateControls.Count<StatusBar>() > 0)
                {
                    enumerateControls.First<StatusBar>().Text = status;
                }
            }
        }

        /// <summary>
        /// handle unused keypresses from standard keyboard beheavior
        /// </summary>
        /// <param name="sender">the control performing the event usuallly the form</param>
        /// <param name="e">e the optional argument</param>
        /// <param name="unusedChar">the character that triggered the form</param>
        public virtual void HandleUnusedKeyCharacter(object sender, KeyPressEventArgs optionalE, char unusedChar)
        {
            // Nothing happens when another handler has already marked the key as handled.
            if (null == optionalE || (null != optionalE && false == optionalE.Handled))
            {
                // handle renter quantity
                if (unusedChar == 13) // Enter
                {
                    if (null != optionalE)
                    {
                        optionalE.Handled = true;
                    }

                    // this is a workaround for what users want, and what devices support
                    if (LineDetailsControl != null && LineDetailsControl.DetailsMode == LineDetailsMode.FullyVisible)
                    {
                        // default behavior operates the change quantity ...
                        if (null != Controller)
                        {
                            // With the line details fully visible, Enter changes the quantity on
                            // the selected line.
                            Controller.ChangeQuantityOnSelectedLine();
                        }
                    }
                    else
                    {
                        // the second menu item frequently
                        if (null != Menu && Menu.MenuItems.Count > 1 && null != FormMenuManager)
                        {
                            // Otherwise Enter acts like a click on the second top-level menu item.
                            FormMenuManager.OnMenuClickEvent(Menu.MenuItems[1], new EventArgs());
                        }
                    }
                }

                // quit form on escape key ...
                if (unusedChar == 27) // Escape
                {
                    if (null != optionalE)
                    {
                        optionalE.Handled = true;
                    }

                    Close();
                }
            }
        }

        /// <summary>
        /// form level behavior for whether or not the license plate select form should be exposted, cannot default to any menu context
        /// </summary>
        /// <returns>returns true if the LP selection form should be exposed</returns>
        public virtual bool NeedToShowLPSelectForm()
        {
            bool showLPSelect = true;

            if (MenuForm.Undefined != MenuFormContext)
            {
                // The key uses the numeric value of the context. A context value of 5 reads "show
                // lp select on form 5". Undefined contexts always show the selection.
                string key = string.Format("show lp select on form {0}", Convert.ToInt32(MenuFormContext));
                showLPSelect = ConfigManager.Instance.GetValueAsBool(key, true);
            }

            return showLPSelect;
        }

        /// <summary>
        /// update total qty remaining
        /// </summary>
        public virtual void UpdateTotalQtyRemaining()
        {
            if (null != RemainingQuantityControl)
            {
                decimal remaining = 0;

                if (null != DataSetFromNav)
                {
                    foreach (DataRow row in DataSetFromNav.LineTable.Rows)
                    {
                        // use the default quantities to gauge row size.
                        decimal totalQtyOnRow = 0;
                        decimal qtyToProcessOnRow = 0;
                        decimal inventoryScannedOnRow = 0;

                        getQuantitiesFromRow(row, out totalQtyOnRow, out qtyToProcessOnRow, out inventoryScannedOnRow);

                        // The total sums each line's total minus to-process minus processed. For
                        // example, lines (10, 4, 3) and (5, 0, 5) give 3 + 0 = 3. LineTable must
                        // not be null here.
                        remaining = remaining + totalQtyOnRow - (qtyToProcessOnRow + inventoryScannedOnRow);
                    }
                }

                RemainingQuantityControl.SetMessage(string.Format(totalRemainingMessage, remaining));
            }
        }

        /// <summary>
        /// get the default behavior of the quantity form based on the document originator
        /// </summary>
        /// <param name="documentOriginator">WMDMStandardFormBase to determine the default behavior</param>
        /// <param name="frm">the quantity form to configure</param>
        public static void SetupQuantityValidationBehavior(WMDMStandardFormBase documentOriginator, IWMDMQuantityValidation frm)
        {
            if (null != documentOriginator)
            {
                // CurrentFormDefaultBehavior must already be set, for example by
                // GetDefaultFormBehavior, or this throws.
                frm.QuantityValidationBehavior = documentOriginator.CurrentFormDefaultBehavior.QuantityValidationBehavior;
            }
        }

        /// <summary>
        /// get lot quantity in the bin
        /// </summary>
        /// <param name="bin">the bin code</param>
        /// <param name="itemNumber">item number</param>
        /// <param name="variantCode">the variant code</param>
        /// <param name="lotNumber">the lot number</param>
        /// <param name="uom">unit of measure</param>
        /// <returns>lot quantity in the bin</returns>
        public decimal GetLotQuantityInTheBin(string bin, string itemNumber, string variantCode, string lotNumber, string uom)
        {
            decimal quantity = 0;

            Hashtable htParams = new Hashtable();
            htParams["item_number"] = itemNumber;
            htParams["bin_code"] = bin;
            htParams["variant_code"] = variantCode;
            htParams["lot_number"] = lotNumber;
            htParams["uom"] = uom;
            MiscDataManager mgr = MiscDataManager.getInstance();
            string result = mgr.GetFirstValue(40012, htParams);
            // The reply is parsed in the server's decimal format.
            quantity = CommonFunctions.GetNAVServerFormatDecimal(result);
            return quantity;
        }

        /// <summary>
        /// get default scan required behavior
        /// </summary>
        /// <param name="itemNumber">the item number</param>
        /// <param name="variantCode">the variant code</param>
        /// <param name="lotNo">the lot number</param>
        /// <param name="serialNo">the serial number</param>
        /// <param name="binCode">the bin code</param>
        /// <returns>scan required behavior</returns>
        public virtual ScanRequiredBehavior GetDefaultScanRequiredBehavior(string itemNumber, string variantCode, string lotNo, string serialNo, string binCode)
        {
            ScanRequiredBehavior revisedDefaultBehavior = ScanRequiredBehavior.Never;
            string menuText = this.Text;
            if (this is DocumentWorkflowForm)
            {
                menuText = (this as DocumentWorkflowForm).WorkflowName;
            }
            // When nothing is cached, GetDefaultFormBehavior stores its result in
            // CurrentFormDefaultBehavior. That side effect is what the return below reads.
            if (CurrentFormDefaultBehavior == null)
            {
                ItemBarcode itemBarcode = null;

                // this branch at design time is harmless, if the menu form context is undefined, there
                // is no behavior to attempt to build ...
                if (!string.IsNullOrEmpty(itemNumber))
                {
                    // Item details are loaded from the server so that the configured behavior can
                    // depend on the item. An empty item number passes a null barcode.
                    itemBarcode = new ItemBarcode(itemNumber);
                    itemBarcode.VariantCode = variantCode;
                    itemBarcode.LotNumber = lotNo;
                    itemBarcode.SerialNumber = serialNo;
                    itemBarcode.BinCode = binCode;
                    MiscDataManager manager = MiscDataManager.getInstance();
                    manager.UpdateItemDetails(itemBarcode);
                }

                QuantityFormDefaultValues formBehavior =
                    GetDefaultFormBehavior(itemBarcode);
            }

            revisedDefaultBehavior = CurrentFormDefaultBehavior.ScanRequiredBehavior;

            return revisedDefaultBehavior;

        }

        /// <summary>
        /// CheckToShowEnterLotSerialForm
        /// </summary>
        /// <param name="isLotTracked">line is lot tracked or not</param>
        /// <param name="isSerialTracked">line is serial tracked or not</param>
        /// <param name="isWhseLotTracked">item is warehouse lot tracked or not</param>
        /// <param name="isWhseSerialTracked">item is warehouse serial tracked or not</param>
        /// <returns>to show lot serial form or not</returns>
        public bool CheckToShowEnterLotSerialForm(bool isLotTracked, bool isSerialTracked, bool isWhseLotTracked, bool isWhseSerialTracked)
        {
            bool showLotSerialForm = false;

            if (Controller != null)
            {
                showLotSerialForm = Controller.CheckToShowEnterLotSerialForm(isLotTracked, isSerialTracked, isWhseLotTracked, isWhseSerialTracked);
            }
            else
            {
                // Without a controller the form opens whenever the line is lot tracked or serial
                // tracked. Warehouse tracking is not considered.
                showLotSerialForm = isLotTracked ? true : isSerialTracked;
            }

            return showLotSerialForm;
        }

        /// <summary>
        /// check if the line has remaining quantity
        /// </summary>
        /// <param name="row">the selected line</param>
        /// <returns>has remaining quantity or not</returns>
        private bool hasRemainingQuantity(DataRow row)
        {
            bool remainingQuantity = false;

            if (null != row)
            {
                decimal maximumQuantity = 0;
                decimal quantityToProcess = 0;
                decimal previousQuantityHandled = 0;

                // The out order puts the total into previousQuantityHandled and the processed
                // amount into maximumQuantity. The result is therefore processed + to-process <
                // total.
                getQuantitiesFromRow(row, out previousQuantityHandled, out quantityToProcess, out maximumQuantity);

                remainingQuantity = ((maximumQuantity + quantityToProcess) < previousQuantityHandled);
            }

            return remainingQuantity;
        }

        #region implements IDisposable

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            // The grid may already have been disposed by its parent, so it is checked first.
            if (null != DocumentDataGrid && !DocumentDataGrid.IsDisposed)
            {
                DataGridManager.DisposeGridView(DocumentDataGrid);
            }

            if (null != BindingSource)
            {
                // The binding source is set to null after disposal, so later code cannot reuse a
                // disposed source.
                BindingSource.Dispose();
                BindingSource = null;
            }
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            try
            {
                // The controller sees the close first and may set e.Cancel.
                if (Controller != null)
                {
                    Controller.HandleClosing(e);
                }

                base.OnClosing(e);

                // The shared column is removed only if this form added it, so a column registered
                // elsewhere stays in place for other forms. The flag is cleared so a second close
                // does not remove it again.
                if (null != CommonFields && !string.IsNullOrEmpty(CommonFields.LineNumberColumn))
                {
                    if (NavTable.LineNoColumns.Contains(CommonFields.LineNumberColumn))
                    {
                        if (addedSpecifalLineNoColumn)
                        {
                            NavTable.LineNoColumns.Remove(CommonFields.LineNumberColumn);
                            addedSpecifalLineNoColumn = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// gets converted quantity from one form to another
        /// </summary>
        /// <param name="itemNumber">item number</param>
        /// <param name="inputValue">the input value</param>
        /// <param name="fromUOM">from unit of measure</param>
        /// <param name="toUOM">to unit of measure</param>
        /// <returns>converted quantity</returns>
        public virtual decimal GetConvertedQuantity(string itemNumber, decimal inputValue, string fromUOM, string toUOM)
        {
            decimal finalValue = inputValue;

            ItemUnitOfMeasureManagement uom = new ItemUnitOfMeasureManagement(itemNumber);

            finalValue = uom.ConvertValue(fromUOM, toUOM, inputValue);

            return finalValue;
        }

        /// <summary>
        /// get defualt form behavior
        /// </summary>
        /// <param name="itemBarcode">itembarcode</param>
        /// <returns>current form default behavior</returns>
        public QuantityFormDefaultValues GetDefaultFormBehavior(ItemBarcode itemBarcode)
        {
            string menuText = this.Text;
            if (this is DocumentWorkflowForm)
            {
                menuText = (this as DocumentWorkflowForm).WorkflowName;
            }

            // Workflow forms are keyed by their workflow name, and all other forms by their window
            // text. The result is cached for later calls to this form.
            CurrentFormDefaultBehavior =
                ConfigManager.Instance.GetQuantityFormDefaultValues(CurrentFormForQuantityBehavior, itemBarcode, menuText);
            return CurrentFormDefaultBehavior;
        }

        /// <summary>
        /// get item bin quantity
        /// </summary>
        /// <param name="itemNumber">item number</param>
        /// <param name="sSerialNumber">serial number</param>
        /// <param name="lotNumber">lot number</param>
        /// <param name="sVariantCode">variant code</param>
        /// <param name="sBin">the bin code</param>
        /// <returns>item bin quantity</returns>
        public decimal GetItemBinQuantity(string itemNumber, string sSerialNumber, string lotNumber, string sVariantCode, string sBin)
        {
            decimal quantity = 0;

            Hashtable htParams = new Hashtable();
            htParams["item_number"] = itemNumber;
            htParams["serial_number"] = sSerialNumber;
            htParams["lot_number"] = lotNumber;
            htParams["variant_code"] = sVariantCode;
            htParams["bin_code"] = sBin;
            MiscDataManager mgr = MiscDataManager.getInstance();
            NavDataSet binsDataSet = mgr.getDataSet(NavGenEventID.WMDMInvInquiryMgmt_getItemQuantityForSpecificBin, htParams, true);
            if (null != binsDataSet)
            {
                NavTable binTable = binsDataSet.getTableByName("bins");
                // Only the first row of the returned "bins" table is read. No rows gives 0.
                if (null != binTable && null != binTable.Rows && binTable.Rows.Count > 0)
                {
                    DataRow binRow = binTable.Rows[0];
                    quantity = NavTable.GetQuantity(binRow);
                }
            }

            return quantity;
        }

        /// <summary>
        /// get the lot serial quantity by UOM
        /// </summary>
        /// <param name="itemNumber">the item number</param>
        /// <param name="serialNumber">the serial number</param>
        /// <param name="lotNumber">the lot number</param>
        /// <param name="variantCode">the variant code</param>
        /// <param name="binCode">the bin code</param>
        /// <param name="UOM">the unit of measure</param>
        /// <returns>the lot serial quantity by UOM</returns>
        public decimal GetLotSerialQtyByUOM(string itemNumber, string serialNumber, string lotNumber, string variantCode, string binCode, string UOM)
        {
            Hashtable htParams = new Hashtable();
            htParams["item_number"] = itemNumber;
            htParams["serial_number"] = serialNumber;
            htParams["lot_number"] = lotNumber;
            htParams["variant_code"] = variantCode;
            htParams["bin_code"] = binCode;
            htParams["uom"] = UOM;

            MiscDataManager mgr = MiscDataManager.getInstance();

            string result = mgr.GenericEvent(NavGenEventID.WMDMMiscMgmt_getLotQtyByUOM, htParams);

            // A server error reply is checked here before the value is parsed as a decimal.
            HelperFunctions.CheckForXmlError(ref result);

            return CommonFunctions.GetDecimal(result);
        }

        /// <summary>
        /// get item bin quantity by UOM
        /// </summary>
        /// <param name="itemNumber">the item number</param>
        /// <param name="variantCode">the variant code</param>
        /// <param name="binCode">the bin code</param>
        /// <param name="UOM">the unit of measure</param>
        /// <returns>item bin quantity by UOM</returns>
        public decimal GetItemBinQtyByUOM(string itemNumber, string variantCode, string binCode, string UOM)
        {
            Hashtable htParams = new Hashtable();
            htParams["item_number"] = itemNumber;
            htParams["variant_code"] = variantCode;
            htParams["bin_code"] = binCode;
            htParams["uom"] = UOM;

            MiscDataManager mgr = MiscDataManager.getInstance();

            string result = mgr.GenericEvent(NavGenEventID.WMDMMiscMgmt_getItemBinQtyByUOM, htParams);

            HelperFunctions.CheckForXmlError(ref result);

            return CommonFunctions.GetDecimal(result);
        }

        /// <summary>
        /// check if the bins are equal.
        /// </summary>
        /// <param name="currentScannedBin">the current scanned bin</param>
        /// <param name="binOnRow">the bin on the line</param>
        /// <param name="shelfOnRow">the shelf on the line</param>
        /// <returns>the bin equal to bin on line or not</returns>
        private bool isBinMatch(string currentScannedBin, string binOnRow, string shelfOnRow, bool checkShelf)
        {
            bool bMatch = false;

            // ignore if ignored bins exist.
            if (this.IgnoreBins)
            {
                // Ignored bins and exempt line bins match whatever was scanned, and the scanned
                // value is not looked at.
                bMatch = true;
            }

            // check for exempt bins on this row if the scanned bin does not match.
            if (!bMatch)
            {
                if (isExempt(binOnRow))
                {
                    bMatch = true;
                }
            }

            // is the scanned bin this right bin .... or an exempt line?
            if (!bMatch)
            {
                if (currentScannedBin.Equals(binOnRow, StringComparison.CurrentCultureIgnoreCase))
                {
                    // a match must match shelf and this situtation
                    if (checkShelf)
                    {
                        // With checkShelf, a matching bin also needs the line's shelf to equal
                        // CurrentShelfNumber. An empty scanned bin matches only a line with a
                        // blank bin.
                        if (shelfOnRow.Equals(CurrentShelfNumber, StringComparison.InvariantCultureIgnoreCase))
                        {
                            bMatch = true;
                        }
                    }
                    else
                    {
                        // no shelf situation, accept it now.
                        bMatch = true;
                    }
                }
            }
            return bMatch;
        }

        /// <summary>
        /// get Columns Name For Find Matching Line
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <param name="binCode">the bin code column name</param>
        /// <param name="shelfNo">the shelf no column name</param>
        /// <param name="itemNo">the item column name</param>
        /// <param name="variant">the variant column name</param>
        /// <param name="lotNo">the lot no column name</param>
        /// <param name="serialNo">the serial column name</param>
        /// <param name="uom">the uom column name</param>
        /// <param name="expirationDate">the expriation date column name</param>
        private void getColumnsNameForFindMatchingLine(DataTable lineTable,
            out string binCode, out string shelfNo, out string itemNo, out string variant,
            out string lotNo, out string serialNo, out string uom, out string expirationDate)
        {
            // Each column name is the first candidate present in the table. An empty name leaves
            // the matching condition out.
            binCode = getBinCodeColumnName(lineTable);

            shelfNo = getShelfNoColumnName(lineTable);

            itemNo = getItemColumnName(lineTable);

            variant = getVariantColumnName(lineTable);

            lotNo = getLotNoColumnName(lineTable);

            serialNo = getSerialNoColumnName(lineTable);

            uom = getUOMColumnName(lineTable);

            expirationDate = getExpirationDateColumnName(lineTable);
        }

        /// <summary>
        /// Get the expiration date column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the expiration date column name of this table</returns>
        private string getExpirationDateColumnName(DataTable lineTable)
        {
            string expirationDateColumn = string.Empty;

            foreach (string column in NavTable.ExpirationDateColumns)
            {
                if (lineTable.Columns.Contains(column))
                {
                    expirationDateColumn = column;
                    break;
                }
            }

            return expirationDateColumn;
        }

        /// <summary>
        /// get the uom column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the uom column name of this table</returns>
        private string getUOMColumnName(DataTable lineTable)
        {
            string uomColumn = string.Empty;

            foreach (string uomcolumn in NavTable.unitOfMeasureColumns)
            {
                if (lineTable.Columns.Contains(uomcolumn))
                {
                    uomColumn = uomcolumn;
                    break;
                }
            }

            return uomColumn;
        }

        /// <summary>
        /// get the serial no column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the serial no column name of this table</returns>
        private string getSerialNoColumnName(DataTable lineTable)
        {
            // The consumed-serial columns are used only when no regular serial column exists.
            string serialNoColumn = string.Empty;

            foreach (string sercolumn in NavTable.serialColumns)
            {
                if (lineTable.Columns.Contains(sercolumn))
                {
                    serialNoColumn = sercolumn;
                    break;
                }
            }

            if (string.IsNullOrEmpty(serialNoColumn))
            {
                foreach (string consumedSerialColumn in NavTable.consumedSerialColumns)
                {
                    if (lineTable.Columns.Contains(consumedSerialColumn))
                    {
                        serialNoColumn = consumedSerialColumn;
                        break;
                    }
                }
            }

            return serialNoColumn;
        }

        /// <summary>
        /// get the lot no column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the lot no column name of this table</returns>
        private string getLotNoColumnName(DataTable lineTable)
        {
            string lotNoColumn = string.Empty;

            foreach (string column in NavTable.lotColumns)
            {
                if (lineTable.Columns.Contains(column))
                {
                    lotNoColumn = column;
                    break;
                }
            }

            if (string.IsNullOrEmpty(lotNoColumn))
            {
                foreach (string consumedLotColumn in NavTable.consumedLotColumns)
                {
                    if (lineTable.Columns.Contains(consumedLotColumn))
                    {
                        lotNoColumn = consumedLotColumn;
                        break;
                    }
                }
            }

            return lotNoColumn;
        }

        /// <summary>
        /// get the variant column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the variant column name of this table</returns>
        private string getVariantColumnName(DataTable lineTable)
        {
            string variantColumn = string.Empty;

            foreach (string column in NavTable.variantColumns)
            {
                if (lineTable.Columns.Contains(column))
                {
                    variantColumn = column;
                    break;
                }
            }

            return variantColumn;
        }

        /// <summary>
        /// get the item column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the item column name of this table</returns>
        private string getItemColumnName(DataTable lineTable)
        {
            string itemColumn = string.Empty;

            foreach (string column in NavTable.ItemColumns)
            {
                if (lineTable.Columns.Contains(column))
                {
                    itemColumn = column;
                    break;
                }
            }

            if (string.IsNullOrEmpty(itemColumn))
            {
                foreach (string consumedItemColumn in NavTable.consumedItemColumns)
                {
                    if (lineTable.Columns.Contains(consumedItemColumn))
                    {
                        itemColumn = consumedItemColumn;
                        break;
                    }
                }
            }

            return itemColumn;
        }

        /// <summary>
        /// get the shelf no column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the shelf no column name of this table</returns>
        private string getShelfNoColumnName(DataTable lineTable)
        {
            string shelfNoColumn = string.Empty;

            foreach (string column in NavTable.shelfColumns)
            {
                if (lineTable.Columns.Contains(column))
                {
                    shelfNoColumn = column;
                    break;
                }
            }

            return shelfNoColumn;
        }

        /// <summary>
        /// get the bin code column name
        /// </summary>
        /// <param name="lineTable">the data table</param>
        /// <returns>the bin code column name of this table</returns>
        private string getBinCodeColumnName(DataTable lineTable)
        {
            // The bin column falls back in this order: bin, transfer-from, take, transfer-to,
            // place. The first list that has a column in the table wins.
            string binColumn = string.Empty;

            foreach (string column in NavTable.binColumns)
            {
                if (lineTable.Columns.Contains(column))
                {
                    binColumn = column;
                    break;
                }
            }

            if (string.IsNullOrEmpty(binColumn))
            {
                foreach (string column in NavTable.transferFromColumns)
                {
                    if (lineTable.Columns.Contains(column))
                    {
                        binColumn = column;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(binColumn))
            {
                foreach (string column in NavTable.takeBinColumns)
                {
                    if (lineTable.Columns.Contains(column))
                    {
                        binColumn = column;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(binColumn))
            {
                foreach (string column in NavTable.transferToColumns)
                {
                    if (lineTable.Columns.Contains(column))
                    {
                        binColumn = column;
                        break;
                    }
                }
            }

            if (string.IsNullOrEmpty(binColumn))
            {
                foreach (string column in NavTable.placeBinColumns)
                {
                    if (lineTable.Columns.Contains(column))
                    {
                        binColumn = column;
                        break;
                    }
                }
            }

            return binColumn;
        }

        /// <summary>
        /// get the extra condition string to use in find matched line
        /// </summary>
        /// <returns>extra condition string to use in find matched line</returns>
        public virtual string GetExtraConditionToFindMatchingLine()
        {
            // An empty string adds nothing. Any other value must start with " AND ".
            return string.Empty;
        }

        /// <summary>
        /// clear blob parameters
        /// </summary>
        /// <param name="htParams">parameters</param>
        private void clearBlobParameters(Hashtable htParams)
        {
            // BLOB mechanism
            if (htParams.Contains("blob"))
            {
                htParams.Remove("blob");
            }

            // BLOB Chunks mech
            if (htParams.Contains("blob_count"))
            {
                // The chunked form uses "blob_count" plus keys blob_0 to blob_{n-1}. A count of 3
                // removes blob_0, blob_1 and blob_2.
                int count = Convert.ToInt32(htParams["blob_count"]);
                htParams.Remove("blob_count");
                for (int i = 0; i < count; i++)
                {
                    string keyName = string.Format("{0}_{1}", "blob", i);
                    if (htParams.Contains(keyName))
                    {
                        htParams.Remove(keyName);
                    }
                }
            }
        }

        /// <summary>
        /// handle the taken picture
        /// </summary>
        /// <param name="htParams">hastable that contains menu doc and line information</param>
        /// <param name="filename">the file name of taken picture</param>
        private bool handleTakenPicture(Hashtable htParams, string filename)
        {
            bool bhandled = false;

            // The whole file is base64-encoded into "blob" and sent with the generic event. Only
            // the file name, not its path, goes into "image_file_name".
            if (System.IO.File.Exists(filename))
            {
                // update with relevant inforamtion for the event
                string blob = BlobTools.FileToBase64String(filename);
                htParams["blob"] = blob;
                htParams["image_file_name"] = System.IO.Path.GetFileName(filename);
            }
            else
            {
                throw new Exception("Could not read the picture that was taken.");
            }

            bhandled = true;
            return bhandled;
        }
        #endregion
    }
}
