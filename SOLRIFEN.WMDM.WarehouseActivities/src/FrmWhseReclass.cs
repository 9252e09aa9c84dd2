/*
 * Runs a handheld screen that builds one warehouse reclassification journal batch, showing its
 * lines in a grid and turning each scanned barcode into an action on those lines. The form is
 * either in take mode or in place mode. In take mode, an item scan updates a matching take line or
 * creates a new line after a quantity dialog, which also asks for lot or serial when needed. In
 * place mode, an item scan only moves the selection to a matching line. Bin scans set the take bin
 * or the place bin of the selected line, while licence plate and document scans go to the data
 * managers, after which the batch is reloaded. The handlers share the take mode flag,
 * CurrentBinBarcode, DataSetFromNav and the selected grid row, and switchTakePlace flips the mode
 * and clears the current bin.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// Summary description for frmWhseReclass.
	/// </summary>
	public class frmWhseReclass : WMDMStandardFormBase
	{
        #region Data Members

        /// <summary>
        /// Server-side worker for this screen: it creates and updates journal lines, changes bins,
        /// processes licence plate scans and registers the movement, working on DataSetFromNav.
        /// </summary>
        private WhseActivityDataManager warehouseManager;
        /// <summary>
        /// Read from "reclass_default_new_bin". When true, take-mode bin scans are rejected and
        /// item scans skip both the bin check and the existing-line search. createNewLine then
        /// sends empty bin and location codes and passes this flag on.
        /// </summary>
        private bool shouldDefaultBinAfterScanItem;
        /// <summary>
        /// Read from "reclass_default_qty" and passed unchanged to createWhseReclassLine.
        /// </summary>
        private bool shouldDefaultQuantity;
        /// <summary>
        /// When true, the form switches from take to place mode after a take-mode quantity change,
        /// an item scan that leaves at least one line, or a processed licence plate.
        /// </summary>
        private bool autoSwitchToPlace;
        /// <summary>
        /// Starts false; the constructor calls switchTakePlace once, so the screen opens in take
        /// mode.
        /// </summary>
        private bool takeMode = false;
        /// <summary>
        /// Batch name from "whse_reclass_batch", empty if not configured. Every load, create,
        /// update and licence plate call passes it, so all lines shown and written belong to this
        /// one batch.
        /// </summary>
        private string reclassBatch = "";

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.StatusBar statusBar1;
        private System.Windows.Forms.Panel pnlDetails;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.LinkLabel llblTakePlace;
        private System.Windows.Forms.DataGrid dgLines;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Label lbWhiteSpaceBottom;
        private System.Windows.Forms.Label lbWhiteSpaceTop;

        #endregion

        #region Constructors

		public frmWhseReclass()
		{
            CommonFunctions.ShowWaitCursor();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Identifies this screen to the base class's menu and quantity-behaviour lookups.
			// These are set before ConfigureCommon and InitializeStandardMenu run.
			this.MenuFormContext = MenuForm.WhseReclassScreen;
			this.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseReclass;

            // Every selection helper in this form works on DocumentDataGrid. No separate line
            // details control is used; UpdateDetailView writes the description label instead.
            DocumentDataGrid = dgLines;
            LineDetailsControl = null;

            ConfigManager config = ConfigManager.Instance;

            base.ConfigureCommon(config);

            reclassBatch = config.GetValue("whse_reclass_batch", "");

            // The three switches are read once here, so changing the configuration takes effect
            // only when a new form is built.
            shouldDefaultBinAfterScanItem = config.GetValueAsBool("reclass_default_new_bin", false);
            shouldDefaultQuantity = config.GetValueAsBool("reclass_default_qty", false);
            autoSwitchToPlace = config.GetValueAsBool("auto_switch_to_place", false);

			warehouseManager = new WhseActivityDataManager();

            // The screen refuses to open unless directed picks and put-aways are configured. The
            // exception leaves the constructor, so the caller never receives a form.
            if (!config.GetDirectedPicksAndPutAways())
            {
                throw new Exception(Resources.resn.mustBeDirectedPickAndPutAway);
            }
            
            this.InitializeStandardMenu();

            // The location is loaded before the first data load and status bar update, so
            // BinsAreRequired already reflects the location's own bin rule.
            loadCurrentLocationFromConfiguration();

            refreshData();

            // takeMode is still false here, so this toggle puts the form into take mode, sets the
            // mode label and clears any current bin.
            switchTakePlace();
            
            this.UpdateStatusBar();

            CommonFunctions.ShowDefaultCursor();
		}

        private void loadCurrentLocationFromConfiguration()
        {
            // Fills the current location only when none is set, using the configured location
            // code. An empty configured code leaves it null. This method is also called after
            // posting, once the location has been cleared.
            if (this.CurrentLocationBarcode == null)
            {
                string location = ConfigManager.Instance.GetLocation();
                if (!string.IsNullOrEmpty(location))
                {
                    this.CurrentLocationBarcode = new LocationBarcode(string.Empty, location, true);
                }
            }
        }

        #endregion

        #region Property Accessors

        /// <summary>
        /// Get and set tractor variable for take and place columns
        /// </summary>
        private bool TakeMode
        {
            get { return this.takeMode; }
            set { this.takeMode = value; }
        }

        /// <summary>
        /// Gets or sets the last take bin barcode.
        /// </summary>
        /// <value>The last take bin barcode.</value>
        protected BinBarcode LastTakeBinBarcode
        {
            // Written by updateBin in take mode with the scanned bin, and defaulted from the
            // selected line in ensureLastTakeAndPlaceBarcodes. handleDocument sends its bin number
            // as the take bin.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the last take location barcode.
        /// </summary>
        /// <value>The last take location barcode.</value>
        protected LocationBarcode LastTakeLocationBarcode
        {
            // Set only by ensureLastTakeAndPlaceBarcodes, and treated there as missing when its
            // location code is empty as well as when it is null.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the last place bin barcode.
        /// </summary>
        /// <value>The last place bin barcode.</value>
        protected BinBarcode LastPlaceBinBarcode
        {
            // Written by updateBin in place mode before the bin is applied, and defaulted from the
            // selected line's place bin. handleDocument sends it as the new bin.
            get;
            set;
        }

        /// <summary>
        /// Overrides the BaseForm.BinsAreRequired property so that, when a current location is set,
        /// the location's own bin requirement is returned.
        /// </summary>
        public override bool BinsAreRequired
        {
            get
            {
                // Example: the base value is true, but the current location has
                // BinsMandatoryInLocation false, so the result is false. Without a current
                // location the base value is returned. processLPScan and doCreateLP read
                // base.BinsAreRequired directly and so skip this override.
                bool required = base.BinsAreRequired;
                if (this.CurrentLocationBarcode != null)
                {
                    required = this.CurrentLocationBarcode.BinsMandatoryInLocation;
                }
                return required;
            }
            set
            {
                // The setter writes only the base value, which the getter ignores while a current
                // location is set.
                base.BinsAreRequired = value;
            }
        }

        #endregion

        #region Data Loading

        /// <summary>
        /// Loads the lines of the current reclassification batch
        /// </summary>
        private void refreshData()
        {
            Hashtable parameters = new Hashtable();

            // An empty document number together with the batch name asks for every line already in
            // the batch.
            parameters["doc_num"] = "";
            parameters["batch"] = reclassBatch;

            // The last argument to getDataSet is true only when the default scan-required
            // behaviour is Hide. That behaviour is worked out here with empty item, variant, lot,
            // serial and bin.
            ScanRequiredBehavior scanRequiredBehavior = GetDefaultScanRequiredBehavior(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
            refreshScreenWithData(MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMReclassMgmt_getWhseReclassJournal, parameters, (scanRequiredBehavior == ScanRequiredBehavior.Hide)));
        }

        /// <summary>
        /// Binds the given data to the lines grid and refreshes the display
        /// </summary>
        /// <param name="data">The data returned for the batch</param>
        private void refreshScreenWithData(NavDataSet data)
        {
            // The fetched data set becomes the form's shared state. Grid columns are rebuilt from
            // its line table before binding, and UpdateDisplay(-1) then tries to reselect the last
            // selected line number.
            this.DataSetFromNav = data;
            DataGridManager.CreateGridView(this.DataSetFromNav.LineTable, this.DocumentDataGrid);
            this.DocumentDataGrid.DataSource = this.DataSetFromNav.LineTable;
            UpdateDisplay(-1);
        }

        #endregion

        #region Event Handlers

        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            // Keys already handled by a control are ignored. Escape closes the form, which runs
            // the Closing handler and may register the movement.
            if (!e.Handled)
            {
                DataRow dataRow = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                if (e.KeyCode == Keys.Escape)
                {
                    this.Close();
                }
            }
        }

        private void dgLines_CurrentCellChanged(object sender, EventArgs e)
        {
            // Selects the whole row under the current cell, so the highlighted row follows cell
            // navigation, and then runs the row-selection handling.
            this.DocumentDataGrid.Select(this.DocumentDataGrid.CurrentRowIndex);
            this.OnRowSelect();
        }

        /// <summary>
        /// Called when the line selection changes to update the details display
        /// </summary>
        public override void UpdateDetailView()
        {
            // The label is cleared first, so it stays empty when no row is selected.
            lblDescription.Text = "";

            DataRow selectedRow = DataGridManager.GetSelectedRow(this.DocumentDataGrid);

            if (selectedRow != null)
            {
                lblDescription.Text = NavTable.GetDescription(selectedRow);
            }
        }

        /// <summary>
        /// Changes the quantity for the specified row.
        /// </summary>
        /// <param name="row">The row for which to change the quantity.</param>
        public override void changeQty(DataRow row)
        {
            // A line carrying a licence plate cannot have its quantity changed here. The error is
            // shown and the line is left as it is.
            if (!string.IsNullOrEmpty(NavTable.GetLicencePlate(row)))
            {
                HelperFunctions.ShowError(Resources.resn.reclass_No_Change_Qty_While_LP_Assigned);
            }
            else
            {
                string itemNumber = NavTable.GetItem(row);
                string description = NavTable.GetDescription(row);
                ItemBarcode itemBarcode = new ItemBarcode(itemNumber);

                //get i_item_tracking_code values from item lookup
                MiscDataManager.getInstance().UpdateItemDetails(itemBarcode);

                // The tracking flags come from the row, not from the barcode, and decide which
                // dialog is shown below.
                bool isLotTracked = NavTable.GetIsWarehouseLotTracked(row);
                bool isSerialTracked = NavTable.GetIsWarehouseSerialTracked(row);

                decimal defaultQuantity;
                ManualQuantityBehavior behavior = ManualQuantityBehavior.FromDefaultForm;
                QuantityFormDefaultValues quantityFormDefaultValue = base.GetDefaultFormBehavior(itemBarcode);
                // The starting value above is always replaced by the behaviour configured for this
                // item.
                behavior = quantityFormDefaultValue.ManualQuantityBehavior;
                string defaultUOM = GetDefaultUOM(quantityFormDefaultValue, itemBarcode, row);
                defaultQuantity = GetDefaultQuantityForManual(quantityFormDefaultValue, row, defaultUOM);

                ScanRequiredBehavior scanRequiredBehavior = GetDefaultScanRequiredBehavior(NavTable.GetItem(row), NavTable.GetVariant(row), NavTable.GetLot(row), NavTable.GetSerial(row), NavTable.GetBin(row));

                // The new quantity replaces the line quantity, so the cap is the whole required
                // quantity. Example: required 10 and current 4 gives a cap of 10 here, while the
                // scan path caps the addition at 6. With no requirement (0 or less) the cap is
                // unbounded.
                decimal maxQuantity = decimal.MaxValue;
                decimal newQuantity = defaultQuantity;

                decimal quantityToHandle = NavTable.GetQuantity(row);

                decimal quantityRequired = NavTable.GetQuantityRequired(row);
                if (quantityRequired > 0)
                {
                    maxQuantity = quantityRequired;
                }

                bool continueChangeQty = true;
                // With Hide, no dialog is shown and the line quantity is set to 1.
                if (behavior != ManualQuantityBehavior.Hide)
                {
                    if (isLotTracked|| isSerialTracked)
                    {
                        // For tracked lines the dialog is prefilled from the line's first
                        // reservation entry, with lot and serial locked.
                        continueChangeQty = showEnterLotSerialFormForChangeQty(itemBarcode, row, out newQuantity, maxQuantity, defaultQuantity, defaultUOM);
                    }
                    else
                    {
                        continueChangeQty = showInputQuantityFormForChangeQty(itemBarcode, row, out newQuantity, maxQuantity, defaultQuantity, defaultUOM);
                    }
                }
                else
                {
                    newQuantity = 1;
                }

                // A cancelled dialog returns false, and nothing is sent to the server.
                if (continueChangeQty)
                {
                    try
                    {
                        // The server is updated first, and only after that the optional switch to
                        // place mode. A failure is reported by the shared handler and the form
                        // stays in take mode.
                        updateExistingLine(itemBarcode, row, newQuantity);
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
        }

        /// <summary>
        /// Gets the total, outstanding and processed quantities for a row
        /// </summary>
        /// <param name="row">The line row</param>
        /// <param name="totalQuantity">The required quantity, or the line quantity when none is required</param>
        /// <param name="quantityToProcess">The quantity still to process</param>
        /// <param name="quantityAlreadyProcessed">The quantity already processed</param>
        public override void getQuantitiesFromRow(DataRow row, out decimal totalQuantity, out decimal quantityToProcess, out decimal quantityAlreadyProcessed)
        {
            // Journal lines have nothing processed yet, so the processed quantity is 0. Example:
            // required 0 and quantity 5 gives total 5, to process 5 and processed 0. Required 8
            // gives total 8 whatever the line quantity is.
            decimal quantityRequired = NavTable.GetQuantityRequired(row);
            decimal quantity = NavTable.GetQuantity(row);
            totalQuantity = quantityRequired > 0 ? quantityRequired : quantity;
            quantityAlreadyProcessed = 0;
            quantityToProcess = totalQuantity - quantityAlreadyProcessed;
        }

        /// <summary>
        /// Re-displays the underlying first document datatable
        /// </summary>
        /// <param name="lineNumber">The line no to re-position the cursor at
        /// This is defaulted at -1 which is no specific line. The default DataGrid behavior is picked up.
        /// </param>
        public override void UpdateDisplay(int iLineNumber)
        {
            lblDescription.Text = "";
            // Any negative number means the line selected last. A number of 0 or less after that,
            // or a line number not found, selects the first row instead.
            if (iLineNumber < 0)
            {
                iLineNumber = this.LastSelectedLineNo;
            }

            if (iLineNumber > 0)
            {
                DataRow r = GetRowByDocumentLineNumber(iLineNumber);
                if (r != null)
                {
                    DataGridManager.SelectRow(this.DocumentDataGrid, r);
                }
                else
                {
                    DataGridManager.SelectFirstRow(this.DocumentDataGrid);
                }
            }
            else
            {
                DataGridManager.SelectFirstRow(this.DocumentDataGrid);
            }

            // Row selection, enabled states and the status bar are refreshed after the selection
            // moves, so they describe the row now selected.
            this.OnRowSelect();
            this.SetEnabledStates();
            this.UpdateStatusBar();

        }

        /// <summary>
        /// Implements the OnBarcodeEntered method defined in the IFrmWMDMBarcodeEnabled interface, so that the form 
        /// detects barcode entered
        /// </summary>
        /// <param name="sender">The object which fires the event</param>
        /// <param name="barcode">The parameter obtained from the event</param>
        public override void OnBarcodeEntered(Object sender, string barcode)
        {
            try
            {
                Loggy.Log.DebugFormat("Scanned barcode [{0}]",barcode);
                // The factory gets this form as context when it turns the text into a typed
                // barcode.
                SOLRIFEN.WMDM.Common.Barcode.Barcode barcodeObj = SOLRIFEN.WMDM.Common.Barcode.BarcodeFactory.getBarcodeWithContext(barcode, this);

                if (barcodeObj != null)
                {
                    // The checks run in order: bin, item, licence plate (only when licence plating
                    // is on), then document. A null result or any other barcode type does nothing,
                    // but the status bar is still refreshed.
                    if (barcodeObj is BinBarcode)
                    {
                        handleBinBarcode(barcodeObj);
                    }
                    else if (barcodeObj is ItemBarcode)
                    {
                        handleItemBarcode((ItemBarcode)barcodeObj);
                    }
                    else if (barcodeObj is LPBarcode && HelperFunctions.IsLicensePlatingEnabled()) 
                    {
                        handleLicensePlateBarcode((LPBarcode)barcodeObj);
                    }
                    else if (barcodeObj is DocumentBarcode)
                    {
                        handleDocument(((DocumentBarcode)barcodeObj).DocumentNumber);
                    }
                }
                UpdateStatusBar();
            }
            catch (Exception eBarcode)
            {
                // Exceptions from any of the scan handlers end here instead of escaping the scan
                // event.
                ExceptionHandler.GetExceptionHandler().HandleException(eBarcode,Loggy.Log);
            }
        }


        /// <summary>
        /// Get the document and add it to the dataset
        /// </summary>
        /// <param name="documentNumber"></param>
        protected void handleDocument(string documentNumber)
        {
            Hashtable parameters = new Hashtable();

            // This must run before the parameters are filled, so the take and place bin barcodes
            // are not null when their bin numbers are read.
            ensureLastTakeAndPlaceBarcodes();

            // Adds the scanned document to the batch, applying the last take bin and last place
            // bin to its lines. The returned data replaces the whole grid.
            parameters["doc_num"] = documentNumber;
            parameters["batch"] = reclassBatch;
            parameters["bin_code"] = LastTakeBinBarcode.BinNumber;
            parameters["new_bin_code"] = LastPlaceBinBarcode.BinNumber;

            try
            {
                ProgressDialog.ShowProgress();
                ProgressDialog.SetLevelOneDetails("Adding items...");

                ScanRequiredBehavior scanRequiredBehavior = GetDefaultScanRequiredBehavior(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
                refreshScreenWithData(MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMReclassMgmt_addDocToWhseReclassJournal, parameters, (scanRequiredBehavior == ScanRequiredBehavior.Hide)));
            }
            finally
            {
                // The progress dialog is hidden even when the load fails. The exception itself is
                // handled by OnBarcodeEntered.
                ProgressDialog.HideProgress();
            }
        }

        /// <summary>
        /// Makes sure the last take location, take bin and place bin barcodes are set,
        /// defaulting them from the selected line when available
        /// </summary>
        private void ensureLastTakeAndPlaceBarcodes()
        {
            // Each of the three barcodes is filled separately and only when missing, taking it
            // from the selected line or using an empty code. Example: a take bin "A1" from an
            // earlier scan, no place bin yet, and a selected line whose new bin is "B2" give A1 as
            // the take bin and B2 as the new bin.
            DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);

            if (LastTakeLocationBarcode == null || string.IsNullOrEmpty(LastTakeLocationBarcode.LocationCode))
            {
                if (row != null)
                {
                    string location = NavTable.GetLocation(row);
                    LastTakeLocationBarcode = new LocationBarcode(location, location, false);
                }
                else
                {
                    LastTakeLocationBarcode = new LocationBarcode(string.Empty, string.Empty, false);
                }
            }

            if (LastTakeBinBarcode == null)
            {
                if (row != null)
                {
                    string takeBin = NavTable.GetTakeBin(row);
                    LastTakeBinBarcode = new BinBarcode(takeBin);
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
                    string placeBin = NavTable.GetPlaceOrNewBin(row);
                    LastPlaceBinBarcode = new BinBarcode(placeBin);
                }
                else
                {
                    LastPlaceBinBarcode = new BinBarcode(string.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the location code from the configuration.
        /// </summary>
        /// <returns></returns>
        private string getLocationCode()
        {
            // Uses the configured location, not CurrentLocationBarcode. This code goes into error
            // and status messages and into the take-line match in findExistingTakeLine.
            return ConfigManager.Instance.GetLocation();
        }

        /// <summary>
        /// Handle the creation of a new line, or the edit of an existing line after
        /// an item barcode has been scanned.
        /// </summary>
        /// <param name="itemBarcode">The scanned barcode</param>
        private void handleItemBarcode(ItemBarcode itemBarcode)
        {
            // In take mode, when bins are required, no bin has been scanned and bins are not
            // defaulted, the item scan is refused with the location in the message. Place mode
            // skips this check.
            if (this.BinsAreRequired && this.TakeMode && this.CurrentBinBarcode == null && !this.shouldDefaultBinAfterScanItem)
            {
                log.DebugFormat("Bins are required {0}, location {1}",this.BinsAreRequired,getLocationCode());
                HelperFunctions.ShowError(String.Format(Resources.resn.reclass_youmustscanbin_inlocation, getLocationCode()));
                return;
            }
            if (TakeMode)
            {
                // The search is skipped when bins are defaulted, so each item scan then creates a
                // new line. When it finds a match, the search has already selected that row.
                if (!this.shouldDefaultBinAfterScanItem && findExistingTakeLine(itemBarcode, getBinCode(), getLocationCode()))
                {
                    DataRow currentRow = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                    bool actionContinue = true;
                    
                    string userSelectedUOM = string.Empty;
                    // Outputs are bound by position. userInputQty gets the new line total
                    // (existing plus entered), and dQtytoReserve gets the quantity typed in the
                    // user's unit. Example: the line holds 4 and the user enters 3, so the update
                    // sends 7 and a new line would get 3.
                    decimal dQtytoReserve = 0;
                    decimal userInputQty = 0;
                    // With no selected row no dialog is shown, and the zero values below are used.
                    if (currentRow != null)
                    {                       
                        if (itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                        {
                            actionContinue = showEnterLotSerialFormForScan(itemBarcode, currentRow, out userInputQty, out dQtytoReserve, out userSelectedUOM);
                        }
                        else
                        {
                            actionContinue = showInputQuantityFormForScan(itemBarcode, currentRow, out userInputQty, out dQtytoReserve, out userSelectedUOM);
                        }
                    }

                    if (actionContinue)
                    {
                        //create new line if tracking info passed in doesn't match
                        if (itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                        {
                            // The dialog has already written the entered lot and serial into the
                            // barcode. If no reservation entry on the matched line holds them, a
                            // separate line is created instead of adding to this one.
                            if (!string.IsNullOrEmpty(itemBarcode.SerialNumber) || !string.IsNullOrEmpty(itemBarcode.LotNumber))
                            {
                                ReservationEntry reservationEntryFound = DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(NavTable.GetLineNo(currentRow), itemBarcode.LotNumber, itemBarcode.SerialNumber);
                                if (reservationEntryFound == null)
                                {
                                    createNewLine(itemBarcode, userSelectedUOM, dQtytoReserve);
                                }
                                else
                                {
                                    updateExistingLine(itemBarcode, currentRow, userInputQty);                                    
                                }                                
                            }
                            else
                            {
                                updateExistingLine(itemBarcode, currentRow, userInputQty);                                
                            }
                        }
                        else
                        {
                            updateExistingLine(itemBarcode, currentRow, userInputQty);                            
                        }
                    }
                }
                else
                {
                    // No usable existing line was found, or bins are defaulted, so a new line is
                    // built from the current bin and location.
                    createLine(itemBarcode, this.CurrentBinBarcode, this.CurrentLocationBarcode);
                }
                // This runs even after a cancelled dialog, as long as the batch has at least one
                // line.
                if (autoSwitchToPlace && (this.DataSetFromNav.LineTable.Rows.Count) > 0)
                {
                    switchTakePlace();
                }
            }
            else
            {
                // In place mode, an item scan changes no data; it only moves the selection so that
                // the next bin scan applies to that line.
                findNextPlaceLine(itemBarcode.ItemNumber, itemBarcode.VariantCode);
            }
        }

        /// <summary>
        /// Handle the scanning of a license plate (Take or Place mode)
        /// </summary>
        /// <param name="oBarcode">The license plate barcode</param>
        private void handleLicensePlateBarcode(Barcode oBarcode)
        {
            // processLPScan checks again that licence plating is on and that the form is in take
            // mode.
            processLPScan((LPBarcode)oBarcode);
        }

        /// <summary>
        /// Handle the scanning of a bin barcode
        /// </summary>
        /// <param name="oBarcode">The scanned barcode</param>
        private void handleBinBarcode(Barcode oBarcode)
        {
            // When bins are defaulted, take-mode bin scans are refused. Place-mode bin scans are
            // still accepted.
            if (TakeMode && shouldDefaultBinAfterScanItem)
            {
                HelperFunctions.ShowError(Resources.resn.reclass_bins_defaulted);
                return;
            }

            // The current bin is stored before the update, so the status bar shows it even when no
            // row is selected or the bin is not applied.
            CurrentBinBarcode = (BinBarcode)oBarcode;
            updateBin(CurrentBinBarcode);
        }


        /// <summary>
        /// Gets the bin code.
        /// </summary>
        /// <returns></returns>
        private string getBinCode()
        {
            // An empty string means that no bin has been scanned in the current mode.
            // switchTakePlace clears the bin on every toggle.
            if (this.CurrentBinBarcode != null)
                return this.CurrentBinBarcode.BinNumber;
            return "";
        }

        /// <summary>
        /// Update the database for take line after a bin is scanned
        /// </summary>
        /// <param name="scannedBin">The scanned bin string</param>
        /// <param name="row">The row that has been selected to add the take bin to</param>
        /// <param name="lineNo">The line number of the row - this won't be used as user cannot change line_1 at present
        /// but is required for extensibility
        /// </param>
        private void updateTakeBin(string scannedBin, DataRow row, int lineNo)
        {
            // The old values are compared case-insensitively. For example, "a1" scanned over "A1"
            // changes nothing and only redisplays the line.
            string oldTakeBin = NavTable.GetTakeBin(row);
            string oldLocation = NavTable.GetLocation(row);
            
            if (!scannedBin.Equals(oldTakeBin, StringComparison.OrdinalIgnoreCase))
            {
                // Take bins on lines carrying a licence plate cannot be changed. The method
                // returns without redisplaying.
                if (!string.IsNullOrEmpty(NavTable.GetLicencePlate(row)))
                {
                    HelperFunctions.ShowError(Resources.resn.reclass_no_change_bin_assigned_lp);
                    return;
                }

                CommonFunctions.ShowWaitCursor();
                // The scanned bin is sent as the take bin, or the old one when the scan is empty.
                // The line's place bin is passed back unchanged.
                warehouseManager.updateWhseReclassBin(
                    this.DataSetFromNav,
                    reclassBatch,
                    lineNo,
                    string.IsNullOrEmpty(scannedBin) ? oldTakeBin : scannedBin,
                    NavTable.GetPlaceOrNewBin(row)
                    );
                CommonFunctions.ShowDefaultCursor();

                // The local row is changed only for a non-empty scan, so the grid matches what was
                // sent without a reload.
                if (!string.IsNullOrEmpty(scannedBin))
                {
                    NavTable.SetTakeBin(row, scannedBin);
                }
            }
            // The line is redisplayed both when the bin changed and when the scan matched the
            // existing bin.
            this.UpdateDisplay(lineNo);
        }

        /// <summary>
        /// Update the database for place line after a bin is scanned
        /// </summary>
        /// <param name="scannedBin">The scanned bin string</param>
        /// <param name="row">The row that has been selected to add the place bin to</param>
        /// <param name="lineNo">The line number of the row - this won't be used as user cannot change line_1 at present
        /// but is required for extensibility
        /// </param>
        private void updatePlaceBin(string scannedBin, DataRow row, int lineNo)
        {
            // An empty scan does nothing. A different, non-empty place bin already on the line
            // needs a Yes in the confirmation, and any other answer leaves the line unchanged.
            // When the line has no place bin, or the same bin, the update is sent without asking.
            bool shouldReloadReceivePlaceTable = true;
            string oldPlaceBin = NavTable.GetPlaceOrNewBin(row);

            if (!string.IsNullOrEmpty(scannedBin))
            {
                //if an existing bin has been passed in and there is an existing bin on the line
                //then ask whether to overwrite that bin
                if (!string.IsNullOrEmpty(oldPlaceBin) 
                    && !scannedBin.Equals(oldPlaceBin, StringComparison.OrdinalIgnoreCase))
                {
                    DialogResult dr = HelperFunctions.ShowConfirm(string.Format(Resources.resn.reclass_confirm_changeNewBinTo, (string.IsNullOrEmpty(scannedBin)?oldPlaceBin:scannedBin)));
                    if (dr != DialogResult.Yes)
                    {
                        shouldReloadReceivePlaceTable = false;
                    }
                }

                if (shouldReloadReceivePlaceTable)
                {
                    CommonFunctions.ShowWaitCursor();
                    // The line's current take bin is sent back unchanged together with the new
                    // place bin.
                    warehouseManager.updateWhseReclassBin(
                        this.DataSetFromNav,
                        reclassBatch,
                        lineNo,
                        NavTable.GetTakeBin(row),
                        (string.IsNullOrEmpty(scannedBin)?oldPlaceBin:scannedBin));
                    CommonFunctions.ShowDefaultCursor();

                    if (!string.IsNullOrEmpty(scannedBin))
                    {
                        NavTable.SetPlaceOrNewBin(row, scannedBin);
                    }

                    // Lines carrying a licence plate cause the whole batch to be reloaded from the
                    // server; other lines are only redisplayed.
                    if (!string.IsNullOrEmpty(NavTable.GetLicencePlate(row)))
                    {
                        refreshData();
                        return;
                    }

                    this.UpdateDisplay(lineNo);
                }
            }
        }

        /// <summary>
        /// Handle the receive line update
        /// </summary>
        /// <param name="bin">The new bin</param>
        private void updateBin(BinBarcode bin)
        {
            try
            {
                // A null bin is treated as an empty bin code.
                string scannedBin = bin == null ? string.Empty : bin.BinNumber;

                // This setting applies only when the selected line already has a bin in the
                // current mode. Ignore keeps the old bin, ApplyAlways replaces it, and
                // ApplyToEntireDocument replaces it only on lines that have a document number. An
                // empty bin on the line is always filled.
                ScanBinBehavior scanBinBehavior = ConfigManager.Instance.GetReclassScanBinBehavior();

                // With no selected row the scan changes no line; only the status bar is refreshed.
                DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);

                if (row != null)
                {
                    int lineNo = NavTable.GetLineNo(row);
                    string docNo = NavTable.GetDocument(row);

                    //documents are batched up and new lines created for every selection of different item and qty
                    //take bin and place bin are carried over
                    //place bin may contain the 'new bin code' for cross doc only
                    if (this.TakeMode)
                    {
                        // In take mode the line's take bin decides the case. After that the
                        // scanned bin is kept as the last take bin, even when Ignore left the line
                        // unchanged.
                        string takeBin = NavTable.GetTakeBin(row);

                        if (string.IsNullOrEmpty(takeBin))
                        {
                            updateTakeBin(scannedBin, row, lineNo);
                        }
                        else
                        {
                            switch (scanBinBehavior)
                            {
                                case ScanBinBehavior.Ignore:
                                    break;
                                case ScanBinBehavior.ApplyAlways:
                                    updateTakeBin(scannedBin, row, lineNo);
                                    break;
                                case ScanBinBehavior.ApplyToEntireDocument:
                                    if (!string.IsNullOrEmpty(docNo))
                                    {
                                        updateTakeBin(scannedBin, row, lineNo);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // store this back in the screen so we can default it...
                        this.LastTakeBinBarcode = new BinBarcode(scannedBin);
                    }
                    else
                    {
                        //in place mode the receiving location can be different in each line
                        string placeLocation = NavTable.GetPlaceOrNewLocation(row);
                        // The scanned bin is kept as the last place bin before it is applied,
                        // whether or not it ends up on the line.
                        this.LastPlaceBinBarcode = new BinBarcode(scannedBin);

                        // In place mode the line's place or new bin decides which case applies.
                        string placeBin = NavTable.GetPlaceOrNewBin(row);

                        if (string.IsNullOrEmpty(placeBin))
                        {
                            updatePlaceBin(scannedBin, row, lineNo);
                        }
                        else
                        {
                            switch (scanBinBehavior)
                            {
                                case ScanBinBehavior.Ignore:
                                    break;
                                case ScanBinBehavior.ApplyAlways:
                                    updatePlaceBin(scannedBin, row, lineNo);
                                    break;
                                case ScanBinBehavior.ApplyToEntireDocument:
                                    if (!string.IsNullOrEmpty(docNo))
                                    {
                                        updatePlaceBin(scannedBin, row, lineNo);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                UpdateStatusBar();
            }
            catch (Exception ex)
            {
                // Server failures during the bin update are reported here, and the grid is left as
                // it was.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Called when a new item is scanned. Creates a new reclassification line.
        /// </summary>
        /// <param name="itemBarcode">Scanned barcode</param>
        /// <param name="binBarcode"></param>
        /// <param name="locationBarcode"></param>
        private void createLine(ItemBarcode itemBarcode, BinBarcode binBarcode, LocationBarcode locationBarcode)
        {
            try
            {
                // The line is built from nothing, so the dialog starts with no existing quantity.
                // dQtyToHandle gets the total, but only the typed quantity and unit are used for
                // the new line.
                decimal dQtyToHandle = 0;
                decimal userInputQty = 0;
                string userSelectedUOM = string.Empty;

                bool actionContinue = true;
                if (itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                {
                    actionContinue = showEnterLotSerialFormForScan(itemBarcode, null, out dQtyToHandle, out userInputQty, out userSelectedUOM);
                }
                else
                {
                    actionContinue = showInputQuantityFormForScan(itemBarcode, null, out dQtyToHandle, out userInputQty, out userSelectedUOM);
                }
                // A cancelled dialog creates no line.
                if (actionContinue)
                {
                    createNewLine(itemBarcode, userSelectedUOM, userInputQty);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }       

        /// <summary>
        /// Switch take and place mode
        /// </summary>
        private void switchTakePlace()
        {
            // Every toggle clears the current bin, so a bin scanned in one mode is not carried
            // into the other. The label text shows which mode is active.
            this.TakeMode = !this.TakeMode;
            this.CurrentBinBarcode = null;
            if (this.TakeMode)
            {
                this.llblTakePlace.Text = resn.reclass_10;
            }
            else
            {
                this.llblTakePlace.Text = resn.reclass_11;
            }
            UpdateStatusBar();
        }

        private void llblTakePlace_Click(object sender, EventArgs e)
        {
            // Tapping the mode label is the manual way to switch between take and place.
            switchTakePlace();
        }

        /// <summary>
        /// Process Lp Scan
        /// </summary>
        /// <param name="bcLicensePlate">License Plate Barcode</param>
        private void processLPScan(LPBarcode bcLicensePlate)
        {
            LPDocument licenseDoc = null;
            //if license plating is not enabled just return
            if (!HelperFunctions.IsLicensePlatingEnabled())
            {
                return;
            }

            // Licence plates are handled only in take mode. In place mode an error is shown.
            if (!takeMode)
            {
                HelperFunctions.ShowError(Resources.resn.reclass_18);
                return;
            }
                
            try
            {
                licenseDoc = LPDataManager.getInstance().GetDocument(bcLicensePlate.LicenseNumber);

                // This reads the base bin rule, not the location-aware override.
                if (base.BinsAreRequired)
                {
                    string documentBinCode = licenseDoc.BinCode;

                    // When the plate's bin differs from the current bin and isExempt returns true
                    // for it, the plate's bin becomes the current bin. Otherwise a scan without a
                    // current bin is refused.
                    if ((documentBinCode != this.GetCurrentBinCode())
                            && this.isExempt(documentBinCode))
                    {
                        this.CurrentBinBarcode = new BinBarcode(documentBinCode);
                        this.UpdateStatusBar();
                    }
                    else if (this.CurrentBinBarcode == null)
                    {
                        HelperFunctions.ShowError(Resources.resn.common_bin_scan);
                        return;
                    }
                }

                // The selected line number is passed on, with -1 when nothing is selected or no
                // data is loaded.
                int lineNo = -1;
                if (this.DataSetFromNav != null)
                {
                    DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                    if (row != null)
                    {
                        lineNo = NavTable.GetLineNo(row);
                    }
                }

                bool showLPSelectForm = NeedToShowLPSelectForm();
                // The plate is processed directly unless the select form is needed and returns
                // false.
                bool hasIgnoreAllBeenSelected = true;   // default not to show confirm form
                if (showLPSelectForm)
                {
                    hasIgnoreAllBeenSelected = LPDataManager.getInstance().showLPSelectForm(licenseDoc, null, true, this);
                }

                if (hasIgnoreAllBeenSelected)
                {
                    CommonFunctions.ShowWaitCursor();
                    // takeMode is always true at this point because of the check above. After
                    // processing, the batch is reloaded so the grid shows the server's lines.
                    warehouseManager.processWhseReclassLPScan(
                        this.DataSetFromNav, reclassBatch, this.GetCurrentBinCode(), licenseDoc, this.takeMode, lineNo,
                        this.OverrideBin
                        );

                    refreshData();
                    CommonFunctions.ShowDefaultCursor();

                    // Like an item scan, a processed plate can move the form into place mode.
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

        /// <summary>
        /// Searches through the datasetfromnav for any unassigned take bin row which matches the scanned item and variant
        /// then sets the grid to that position
        /// </summary>
        /// <param name="itemBarcode"></param>
        /// <param name="binCode"></param>
        /// <param name="locationCode"></param>
        /// <returns></returns>
        private bool findExistingTakeLine(ItemBarcode itemBarcode, string binCode, string locationCode)
        {
            string item        = string.Empty;
            string variant     = string.Empty;
            string takeBin     = string.Empty;
            string location    = string.Empty;
            string lot         = string.Empty;
            string serial      = string.Empty;
            string licensePlate = string.Empty;
            // The scan's values are lowered here and compared case-insensitively below. Example:
            // "ITEM1" matches a row holding "item1".
            string itemNumber  = itemBarcode.ItemNumber.ToLower();
            string variantCode = itemBarcode.VariantCode.ToLower();
            string lotNumber = itemBarcode.LotNumber.ToLower();
            string serialNumber = itemBarcode.SerialNumber.ToLower();
            binCode = binCode.ToLower();
            locationCode = locationCode.ToLower();

            bool found = false;

            // First pass: the item, variant, take bin and configured location must all match. A
            // tracked scan with a lot or serial must match both the row's lot and serial, where
            // empty equals empty. A tracked scan with neither only matches rows with no lot and no
            // serial.
            foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
            {
                item = NavTable.GetItem(row).ToLower();
                variant = NavTable.GetVariant(row).ToLower();
                takeBin = NavTable.GetTakeBin(row).ToLower();
                location = NavTable.GetLocation(row).ToLower();
                lot = NavTable.GetLot(row).ToLower();
                serial = NavTable.GetSerial(row).ToLower();
                if (itemNumber.Equals(item, StringComparison.OrdinalIgnoreCase)
                    && variantCode.Equals(variant, StringComparison.OrdinalIgnoreCase)
                    && binCode.Equals(takeBin, StringComparison.OrdinalIgnoreCase)
                    && locationCode.Equals(location, StringComparison.OrdinalIgnoreCase))
                {
                    if (itemBarcode.LotWarehouseTracked || itemBarcode.SerialWarehouseTracked)
                    {
                        if (!string.IsNullOrEmpty(lotNumber) || !string.IsNullOrEmpty(serialNumber))
                        {
                            if (lotNumber.Equals(lot, StringComparison.OrdinalIgnoreCase) && serialNumber.Equals(serial, StringComparison.OrdinalIgnoreCase))
                            {
                                found = true;
                            }
                        }
                        else if (string.IsNullOrEmpty(lot) && string.IsNullOrEmpty(serial))
                        {
                            found = true;
                        }
                    }
                    else
                    {
                        found = true;
                    }
                    // A matching row that carries a licence plate is skipped. The search goes on,
                    // so the first match without a plate is selected.
                    if (found)
                    {
                        licensePlate = NavTable.GetLicencePlate(row);

                        if (string.IsNullOrEmpty(licensePlate))
                        {
                            DataGridManager.SelectRow(this.DocumentDataGrid, row);
                            this.OnRowSelect();
                            break;
                        }
                        else
                        {
                            found = false;
                        }
                    }
                }
            }

            // Second pass: lot and serial are ignored. Example: a scan with lot L2 against rows
            // holding L1 selects the first L1 row, and handleItemBarcode then creates a new line
            // because that row has no L2 reservation.
            if (found == false)
            {
                foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
                {
                    item = NavTable.GetItem(row).ToLower();
                    variant = NavTable.GetVariant(row).ToLower();
                    takeBin = NavTable.GetTakeBin(row).ToLower();
                    location = NavTable.GetLocation(row).ToLower();
                    lot = NavTable.GetLot(row).ToLower();
                    serial = NavTable.GetSerial(row).ToLower();
                    if (itemNumber.Equals(item, StringComparison.OrdinalIgnoreCase)
                        && variantCode.Equals(variant, StringComparison.OrdinalIgnoreCase)
                        && binCode.Equals(takeBin, StringComparison.OrdinalIgnoreCase)
                        && locationCode.Equals(location, StringComparison.OrdinalIgnoreCase))
                    {
                        licensePlate = NavTable.GetLicencePlate(row);

                        if (string.IsNullOrEmpty(licensePlate))
                        {
                            DataGridManager.SelectRow(this.DocumentDataGrid, row);
                            this.OnRowSelect();
                            found = true;
                            break;
                        }
                    }
                }
            }
            
            // True means a row was selected and row selection has run. False leaves the selection
            // unchanged.
            return found;
        }

        /// <summary>
        /// Searches through the datasetfromnav for any place bin row which matches the scanned item and variant
        /// then sets the grid to that position
        /// </summary>
        /// <param name="itemNumber">Item number</param>
        /// <param name="variantCode">Variant code</param>
        private void findNextPlaceLine(string itemNumber, string variantCode)
        {
            // Each row matching item and variant is selected in turn, and the loop stops at the
            // first one with no place bin. Example: rows for item X with bins B1, "", "" stop at
            // the second row. If every match has a place bin, the last match stays selected, and
            // with no match the selection is unchanged.
            string item = "";
            string variant = "";
            string placeBin = "";
            itemNumber = itemNumber.ToLower();
            variantCode = variantCode.ToLower();

            foreach (DataRow row in this.DataSetFromNav.LineTable.Rows)
            {
                item = NavTable.GetItem(row);
                variant = NavTable.GetVariant(row);
                placeBin = NavTable.GetPlaceOrNewBin(row);

                if (item.Equals(itemNumber, StringComparison.OrdinalIgnoreCase)
                    && variant.Equals(variantCode, StringComparison.OrdinalIgnoreCase))
                {
                    DataGridManager.SelectRow(this.DocumentDataGrid, row);
                    this.OnRowSelect();
                    if (string.IsNullOrEmpty(placeBin))
                    {
                        break;
                    }
                }
            }
        }
        
        #endregion

        #region Status Bar

		/// <summary>
		/// Updates the status bar.
		/// </summary>
		public override void UpdateStatusBar()
		{
            try
            {
                // The text is cleared first, so it stays empty in place mode when no row is
                // selected, or when an exception is logged.
                this.statusBar1.Text = "";
                string binCode = getBinCode();//if current bin barcode is null then return empty string
                string locationCode = getLocationCode();

                // Take-mode messages in order of priority: defaulted bins ask only for the item,
                // then a missing required bin is requested, then a bin or location is requested
                // when both are empty. Otherwise the message names the bin, or the location when
                // there is no bin.
                if (TakeMode)
                {
                    if (shouldDefaultBinAfterScanItem)
                    {
                        this.statusBar1.Text = Resources.resn.reclass_scanitem_toMove;
                    }
                    else if (this.BinsAreRequired
                        && string.IsNullOrEmpty(binCode))
                    {
                        this.statusBar1.Text = String.Format(Resources.resn.reclass_scanbin_inloc_movefrom, locationCode);
                    }
                    else if (!this.BinsAreRequired
                             && string.IsNullOrEmpty(binCode)
                             && string.IsNullOrEmpty(locationCode))
                    {
                        this.statusBar1.Text = Resources.resn.reclass_scanbinorlocation;
                    }
                    else
                    {
                        this.statusBar1.Text = String.Format(Resources.resn.reclass_scanitem_fromGeneric, string.IsNullOrEmpty(binCode)?locationCode:binCode);
                    }
                }
                else
                {
                    // Place-mode messages depend on the selected line's place bin and place
                    // location. The location named in them is the configured location, not the
                    // line's.
                    DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
                    if (row != null)
                    {
                        string placeBinCode = NavTable.GetPlaceOrNewBin(row);
                        string placeLocationCode = NavTable.GetPlaceOrNewLocation(row);
                        if (this.BinsAreRequired
                            && string.IsNullOrEmpty(placeBinCode))
                        {
                            this.statusBar1.Text = string.Format(Resources.resn.reclass_scanbin_inloc_moveto, locationCode);
                        }
                        else if (!this.BinsAreRequired
                                 && string.IsNullOrEmpty(placeBinCode)
                                 && string.IsNullOrEmpty(placeLocationCode))
                        {
                            this.statusBar1.Text = Resources.resn.reclass_moveto_scanbinorlocation;
                        }
                        else
                        {
                            this.statusBar1.Text = String.Format(Resources.resn.reclass_scanbin_inloc_moveto, locationCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Status bar failures are only logged, so a display problem never stops a scan.
                Loggy.Log.Error(ex);
            }
        }
 
        #endregion

        #region Private Methods


        private void frmWhseReclass_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // With "auto_reg_move" set, closing the form registers the movement. A failure is
                // reported, but the close goes ahead because the event is never cancelled.
                bool shouldRegister = SOLRIFEN.WMDM.Common.ConfigManager.Instance.GetValueAsBool("auto_reg_move",false);
                if (shouldRegister)
                {
                    this.registerDocument();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void registerDocument()
        {
            try
            {
                // Registration is skipped when no data is loaded or the batch has no lines.
                if (this.DataSetFromNav != null &&
                    this.DataSetFromNav.LineTable != null &&
                    this.DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    CommonFunctions.ShowWaitCursor();
                    warehouseManager.registerWhseMovement();
                    CommonFunctions.ShowDefaultCursor();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        #region Scan Methods
        private bool showEnterLotSerialFormForScan(ItemBarcode bcItem, DataRow row, out decimal newQuantity, out decimal userInputQty, out string userSelectedUOM)
        {
            bool actionContinue = true;
            decimal dQty = 0;
            newQuantity = 0;
            bool isLotTracked = bcItem.LotWarehouseTracked;
            bool isSerialTracked = bcItem.SerialWarehouseTracked;
            userSelectedUOM = string.Empty;
            userInputQty = 0;
            //get line no from row
            int lineNo = NavTable.GetLineNo(row);
            //if serial number has been entered for this line already then return error
            if (isSerialTracked && this.DataSetFromNav.LineTable.isSerialNumberEntered(lineNo, bcItem.SerialNumber))
            {
                HelperFunctions.ShowError(String.Format(resn.reclass_9, bcItem.SerialNumber));
                return false;
            }

            try
            {
                decimal dQtyToHandleValue = 1;
                decimal maxQuantity ;
                decimal defaultQuantity = 0;
                ScanQuantityBehavior behavior;
                QuantityFormDefaultValues quantityFormDefaultValue ;
                string defaultUOM ;
                // Fills the existing line quantity, the cap, the default quantity, the unit and
                // the behaviour for this item and line.
                getDefaultValuesForScan(bcItem, row, out dQty, out dQtyToHandleValue, out maxQuantity, out defaultQuantity, out behavior, out quantityFormDefaultValue, out defaultUOM);
                // With Hide, no dialog is shown and both the handled and the typed quantity are 1.
                if (behavior != ScanQuantityBehavior.Hide)
                {
                    actionContinue = showEnterLotSerialForm(bcItem, row, ref dQtyToHandleValue, ref userInputQty, ref userSelectedUOM, maxQuantity, defaultQuantity, defaultUOM, isLotTracked, isSerialTracked);
                }
                else
                {
                    dQtyToHandleValue = 1;
                    userInputQty = 1;
                }
                if (actionContinue)
                {
                    // Example: the line holds 4 and the user enters 3, so the new total is 7. With
                    // QuantityFormDefaultsToOne it is 3, the entered amount only.
                    newQuantity = dQtyToHandleValue + dQty;
                    if (quantityFormDefaultValue != null && quantityFormDefaultValue.ScanQuantityBehavior == ScanQuantityBehavior.QuantityFormDefaultsToOne)
                    {
                        newQuantity = dQtyToHandleValue;
                    }
                }

            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                // Any failure counts as a cancel, so the callers change nothing.
                actionContinue = false;
            }

            return actionContinue;
        }

        private bool showEnterLotSerialForm(ItemBarcode bcItem, DataRow row, ref decimal dQtyToHandle, ref decimal userInputQty, ref string userSelectedUOM, decimal maxQuantity, decimal defaultQuantity, string defaultUOM, bool allowLotChange, bool allowSerialChange)
        {
            bool isLotTracked = bcItem.LotWarehouseTracked;
            bool isSerialTracked = bcItem.SerialWarehouseTracked;
            bool actionContinue = true;
           
            // The dialog comes from the extensibility layer. Scans pass the item's tracking flags
            // as the lot and serial change permissions, and quantity changes pass false for both.
            IWMDMItemTrackingQuantityForm itemTrackingQuantityDialog = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true, isLotTracked, isSerialTracked, row, this.FormContext, bcItem);
            itemTrackingQuantityDialog.AllowQtyChange = true;
            itemTrackingQuantityDialog.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
            itemTrackingQuantityDialog.MaxValue = maxQuantity;
            itemTrackingQuantityDialog.Quantity = defaultQuantity;
            itemTrackingQuantityDialog.AllowSerialChange = allowSerialChange;
            itemTrackingQuantityDialog.AllowLotChange = allowLotChange;
            // Optional capabilities are set up only when the dialog supports them. Without unit
            // support, the typed quantity and unit are not set and keep the caller's values.
            if (itemTrackingQuantityDialog is IWMDMQuantityValidation)
            {
                SetupQuantityValidationBehavior(this, itemTrackingQuantityDialog as IWMDMQuantityValidation);
            } 
            if (itemTrackingQuantityDialog is IWMDMUnitOfMeasureSupport)
            {
                (itemTrackingQuantityDialog as IWMDMUnitOfMeasureSupport).UnitOfMeasureBehavior = UnitOfMeasureBehavior.DisplayAndAllowChanges;
                (itemTrackingQuantityDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;

            }
            DialogResult result = itemTrackingQuantityDialog.ShowEnvironmentAwareDialog(this);
            if (result == DialogResult.OK)
            {
                // On OK, the entered serial, lot and expiry are written back into the barcode.
                // That is how the callers learn the tracking values the user chose.
                bcItem.SerialNumber = itemTrackingQuantityDialog.SerialNumber;
                bcItem.LotNumber = itemTrackingQuantityDialog.LotNumber;
                bcItem.ExpirationDate = itemTrackingQuantityDialog.ExpirationDate;
                dQtyToHandle = itemTrackingQuantityDialog.Quantity;
                if (itemTrackingQuantityDialog is IWMDMUnitOfMeasureSupport)
                {
                    userSelectedUOM = (itemTrackingQuantityDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    userInputQty = (itemTrackingQuantityDialog as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }
            else
            {
                actionContinue = false;
            }
            // The dialog is disposed on both OK and cancel, but only when it is an
            // EnvironmentAwareForm.
            if (itemTrackingQuantityDialog is EnvironmentAwareForm)
            {
                (itemTrackingQuantityDialog as EnvironmentAwareForm).Dispose();
            }
            return actionContinue;
        }

        private bool showInputQuantityFormForScan(ItemBarcode bcItem, DataRow row, out decimal newQuantity, out decimal userInputQty, out string userSelectedUOM)
        {
            // Works like the lot and serial version above, without the duplicate-serial check and
            // with a plain quantity dialog.
            newQuantity = 0;
            bool actionContinue = true;
            userSelectedUOM = string.Empty;
            userInputQty = 0;
            try
            {
                decimal dQty = 0;
                decimal dQtyToHandleValue = 1;
                decimal maxQuantity;
                decimal defaultQuantity = 0;
                ScanQuantityBehavior behavior;
                QuantityFormDefaultValues quantityFormDefaultValue;
                string defaultUOM;
                getDefaultValuesForScan(bcItem, row, out dQty, out dQtyToHandleValue, out maxQuantity, out defaultQuantity, out behavior, out quantityFormDefaultValue, out defaultUOM);
                if (behavior != ScanQuantityBehavior.Hide)
                {
                    actionContinue = showInputQuantityForm(bcItem, row, ref dQtyToHandleValue, ref userInputQty, ref userSelectedUOM, maxQuantity, defaultQuantity, defaultUOM);
                }
                else
                {
                    dQtyToHandleValue = 1;
                    userInputQty = 1;
                }
                if (actionContinue)
                {
                    // Example: the line holds 4 and the user enters 3, so the total is 7; with
                    // QuantityFormDefaultsToOne it is just 3.
                    newQuantity = dQtyToHandleValue + dQty;
                    if (quantityFormDefaultValue != null && quantityFormDefaultValue.ScanQuantityBehavior == ScanQuantityBehavior.QuantityFormDefaultsToOne)
                    {
                        newQuantity = dQtyToHandleValue;
                    }
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                actionContinue = false;
            }

            return actionContinue;
        }
        private bool showInputQuantityForm(ItemBarcode bcItem, DataRow row, ref decimal dQtyToHandle, ref decimal userInputQty, ref string selectedUOM, decimal maxQuantity, decimal defaultQuantity, string defaultUOM)
        {
            bool actionContinue = true;
            // The description shown is Description followed directly by Description2, with no
            // separator.
            IWMDMEnterQuantityForm enterQuantityDialog = ExtensibilityManager.Instance.GetEnterQuantityDialog(bcItem.ItemNumber, bcItem.Description + bcItem.Description2,
                                                                                   ConfigManager.Instance.GetAllowDecimals(), row, this.FormContext, bcItem);
            enterQuantityDialog.Quantity = defaultQuantity;
            // The lower bound is 0, so a zero quantity can be confirmed.
            enterQuantityDialog.MinValue = 0;
            enterQuantityDialog.MaxValue = maxQuantity;
            if (enterQuantityDialog is IWMDMQuantityValidation)
            {
                SetupQuantityValidationBehavior(this, enterQuantityDialog as IWMDMQuantityValidation);
            }
            if (enterQuantityDialog is IWMDMUnitOfMeasureSupport)
            {
                (enterQuantityDialog as IWMDMUnitOfMeasureSupport).UnitOfMeasureBehavior = UnitOfMeasureBehavior.DisplayAndAllowChanges;
                (enterQuantityDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
            }
            // On cancel the ref values keep what the caller passed in.
            if (enterQuantityDialog.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                dQtyToHandle = enterQuantityDialog.Quantity;
                if (enterQuantityDialog is IWMDMUnitOfMeasureSupport)
                {
                    selectedUOM = (enterQuantityDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    userInputQty = (enterQuantityDialog as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }
            else
            {
                actionContinue = false;
            }
            if (enterQuantityDialog is EnvironmentAwareForm)
            {
                (enterQuantityDialog as EnvironmentAwareForm).Dispose();
            }
            return actionContinue;
        }

        private void getDefaultValuesForScan(ItemBarcode bcItem, DataRow row, out decimal dQty, out decimal dQtyToHandle, out decimal maxQuantity, out decimal defaultQuantity, out ScanQuantityBehavior quantityBehavior, out QuantityFormDefaultValues quantityFormDefaultValue, out string defaultUOM)
        {
            if (row != null)
            {
                // dQty is the line's current quantity, or 0 when there is no line.
                dQty = NavTable.GetQuantity(row);
            }
            else
            {
                dQty = 0;
            }
            dQtyToHandle = 1;
            maxQuantity = decimal.MaxValue;
            // Example: required 10 and current 4 give a cap of 6 for the amount added. With no
            // requirement the cap stays decimal.MaxValue.
            decimal quantityRequired = NavTable.GetQuantityRequired(row);
            if (quantityRequired > 0)
            {
                maxQuantity = quantityRequired - dQty;
            }

            defaultQuantity = 0;
            quantityBehavior = ScanQuantityBehavior.RequestQuantity;
            quantityFormDefaultValue = base.GetDefaultFormBehavior(bcItem);
            // The starting behaviour above is always replaced by the one configured for this item.
            quantityBehavior = quantityFormDefaultValue.ScanQuantityBehavior;
            defaultUOM = GetDefaultUOM(quantityFormDefaultValue, bcItem, row);
            defaultQuantity = GetDefaultQuantityForScan(quantityFormDefaultValue, bcItem, row, defaultUOM);
            // For these two behaviours the cap is converted from the line's unit into the default
            // unit, so it matches the unit the dialog opens in.
            if (quantityBehavior == ScanQuantityBehavior.QuantityFormDefaultsToOne || quantityBehavior == ScanQuantityBehavior.RequestQuantity)
            {
                maxQuantity = GetConvertedQuantity(bcItem.ItemNumber, maxQuantity, NavTable.GetUOM(row), defaultUOM);
            }
        }
        #endregion

        #region Change Qty Methods
        private bool showEnterLotSerialFormForChangeQty(ItemBarcode itemBarcode, DataRow row, out decimal newQuantity, decimal maxQuantity, decimal defaultQuantity, string defaultUOM)
        {
            bool actionContinue = true;
            decimal dQty = 0;
            //get line no from row
            int lineNo = NavTable.GetLineNo(row);
            string lot = string.Empty;
            decimal userInputQty = 0;
            string userSelectedUOM = string.Empty;

            //use reservation entry if exists
            System.Collections.Generic.List<ReservationEntry> reservationEntries = this.DataSetFromNav.LineTable.getReservationEntries(lineNo);
            // The dialog is prefilled from the line's first reservation entry only. Further
            // entries are not shown.
            if (reservationEntries != null && reservationEntries.Count > 0)
            {
                ReservationEntry reservationEntryFound = reservationEntries[0];
                itemBarcode.LotNumber = reservationEntryFound.LotNumber;
                itemBarcode.SerialNumber = reservationEntryFound.SerialNumber;
                itemBarcode.ExpirationDate = reservationEntryFound.ExpirationDate;
            }

            // Lot and serial are locked, so only the quantity can change. The typed quantity and
            // unit are discarded here.
            actionContinue = showEnterLotSerialForm(itemBarcode, row, ref dQty, ref userInputQty, ref userSelectedUOM, maxQuantity, defaultQuantity, defaultUOM, false, false);

            // The entered quantity becomes the new line total, replacing the old one. On cancel it
            // is 0, and changeQty ignores it because false is returned.
            newQuantity = dQty;
            return actionContinue;
        }

        private bool showInputQuantityFormForChangeQty(ItemBarcode itemBarcode, DataRow row, out decimal newQuantity, decimal maxQuantity, decimal defaultQuantity, string defaultUOM)
        {
            // Same as the lot and serial variant, using the plain quantity dialog and no tracking
            // values.
            bool actionContinue = true;
            decimal dQty = 0;
            string userSelectedUOM = string.Empty;
            decimal userInputQty = 0;
            actionContinue = showInputQuantityForm(itemBarcode, row, ref dQty, ref userInputQty, ref userSelectedUOM, maxQuantity, defaultQuantity, defaultUOM);
            newQuantity = dQty;
            return actionContinue;
        }
        #endregion

        #region Create and Update Methods ...
        private void createNewLine(ItemBarcode itemBarcode, string userSelectedUOM, decimal userInputQty)
        {
            CommonFunctions.ShowWaitCursor();

            //the calls to this method originate from either scan of item, or
            //line change qty. It should only be possible to get here from the
            //scanning of an item, so bin and location should be set as they
            //are mandatory fields on the quantity form
            string binCode = string.Empty;
            string locationCode = string.Empty;

            //only pass in the current bin code if do not default bins is on
            if (this.CurrentBinBarcode != null && !shouldDefaultBinAfterScanItem)
            {
                binCode = this.CurrentBinBarcode.BinNumber;
            }
            if (this.CurrentLocationBarcode != null && !shouldDefaultBinAfterScanItem)
            {
                locationCode = this.CurrentLocationBarcode.LocationCode;
            }
            // Under Mono a grid whose bound table gets its first row can never move its current row again (DataGrid.Select
            // fails in InvalidateRowHeader), so the first line comes in while the grid is unbound.
            if (this.DataSetFromNav.LineTable.Rows.Count == 0)
            {
                this.DocumentDataGrid.DataSource = null;
            }
            // Sends the quantity typed in the user's chosen unit together with that unit, the
            // scanned tracking values and variant, and an empty destination.
            warehouseManager.createWhseReclassLine(
                this.DataSetFromNav,
                reclassBatch,
                itemBarcode.ItemNumber,
                binCode,
                itemBarcode.SerialNumber,
                itemBarcode.LotNumber,
                userInputQty,
                "", //destination
                itemBarcode.VariantCode, //variant code
                shouldDefaultBinAfterScanItem,
                shouldDefaultQuantity,
                locationCode,
                userSelectedUOM,
                itemBarcode.ExpirationDate,
                this.FormContext
                );
            // Rebinds the grid if it was unbound above, so the new first line is shown.
            if (this.DocumentDataGrid.DataSource == null)
            {
                this.DocumentDataGrid.DataSource = this.DataSetFromNav.LineTable;
            }
            CommonFunctions.ShowDefaultCursor();

            // The last row of the table is treated as the new line and selected. With an empty
            // table, -1 falls back to the last selected line.
            int lineNo = -1;
            if (this.DataSetFromNav.LineTable.Rows.Count > 0)
            {
                DataRow row = this.DataSetFromNav.LineTable.Rows[this.DataSetFromNav.LineTable.Rows.Count-1];
                if (row != null)
                {
                    lineNo = NavTable.GetLineNo(row);
                }
            }

            this.UpdateDisplay(lineNo);
        }

        private void updateExistingLine(ItemBarcode itemBarcode, DataRow row, decimal newQuantity)
        {
            CommonFunctions.ShowWaitCursor();
            // newQuantity is the line's new total, not an increment. The server is updated first,
            // and the local row is then set so the grid shows it without a reload.
            int lineNo = NavTable.GetLineNo(row);
            warehouseManager.updateWhseReclassLine(this.DataSetFromNav, reclassBatch, lineNo, newQuantity, itemBarcode.SerialNumber, itemBarcode.LotNumber, itemBarcode.ExpirationDate, this.FormContext);
            CommonFunctions.ShowDefaultCursor();
            NavTable.SetQuantity(row, newQuantity);
            this.UpdateDisplay(lineNo);
        }
        #endregion
        #endregion

        #region Event Handlers

        /// <summary>
        /// Forces the menu to refresh after a successfull menu refresh
        /// </summary>
        /// <param name="mi">Updated menu item</param>
        public override void OnMenuRefreshSuccess(WMDMMenuItem mi)
        {
            if (mi != null)
            {
                // After the batch is posted, bin and location are reset to the configured ones,
                // the data is cleared and rebound, and the form returns to take mode.
                if (mi.EventGenId == NavGenEventID.WMDMReclassMgmt_postWhseReclassJournal)
                {
                    this.CurrentBinBarcode = null;
                    this.CurrentLocationBarcode = null;

                    loadCurrentLocationFromConfiguration();
                    
                    this.DataSetFromNav.Clear();
                    this.DocumentDataGrid.DataSource = this.DataSetFromNav.LineTable;   // To clear up the datagrid to fetch the new doc lines

                    if (!TakeMode)
                    {
                        switchTakePlace();
                    }
                }
            }

            // The batch is reloaded after every successful menu action, including a null item.
            refreshData();
        }

        /// <summary>
        /// Handler to respond to Menu event change quantity
        /// </summary>
        /// <param name="mi">Menu item selected</param>
        /// <param name="drLine">Data row selected</param>
        public override void OnMenuChangeQuantity(WMDMMenuItem mi, DataRow drLine)
        {
            // The menu's row is passed straight on, so the licence plate check in changeQty
            // applies here too.
            changeQty(drLine);
            
        }

        /// <summary>
        /// Handler to respond to Menu event create Lp
        /// </summary>
        /// <param name="mi">Menu item selected</param>
        /// <param name="drLine">Data row selected</param>
        public override void OnMenuCreateLicensePlate(WMDMMenuItem mi, DataRow drLine)
        {
            doCreateLP();
        }

        /// <summary>
        /// Handler to respond to Menu event show lp
        /// </summary>
        /// <param name="mi">Menu item selected</param>
        /// <param name="drLine">Data row selected</param>
        public override void OnMenuShowLicensePlate(WMDMMenuItem mi, DataRow drLine) 
        {
            doShowUsedLP();
        }

        /// <summary>
        /// Shows the Currently used license plates form
        /// </summary>
        private void doShowUsedLP()
        {
            //if license plating is not enabled just return
            if (!HelperFunctions.IsLicensePlatingEnabled())
            {
                return;
            }

            // Nothing is shown until data has been loaded.
            if (this.DataSetFromNav == null) return;

            try
            {
                // Shows the licence plates used by this batch. The batch is reloaded after the
                // dialog closes, whatever the user did there.
                frmLPUsage lpform = new frmLPUsage(LPDocument.SourceDocument.Reclassification, this.reclassBatch);
                lpform.ShowEnvironmentAwareDialog(this);
                refreshData();
                lpform.Dispose();
                lpform = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Create new license plate and store in database
        /// </summary>
        private void doCreateLP()
        {
            //if license plating is not enabled just return
            if (!HelperFunctions.IsLicensePlatingEnabled())
            {
                return;
            }

            // Without a current bin, creating a plate is refused only when the base bin rule
            // requires bins.
            if (this.CurrentBinBarcode == null)
            {
                if (base.BinsAreRequired)
                {
                    HelperFunctions.ShowError(Resources.resn.common_bin_scan);
                    return;
                }
            }

            try
            {
                frmLicensePlateDoc lpForm = new frmLicensePlateDoc(null,true,this.GetCurrentBinCode());
                lpForm.ShowEnvironmentAwareDialog(this);
                LPDocument licenseDoc = lpForm.getLicenseDocument();
                // A plate returned by the dialog is processed as if it had been scanned, so
                // processLPScan's take-mode and bin rules apply.
                if (licenseDoc != null)
                {
                    processLPScan(new LPBarcode(licenseDoc.LicenseNumber));
                }
                lpForm.Dispose();
                lpForm = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Provide extra handling for the first time the screen is loaded.
        /// </summary>
        public override void OnFirstLoad()
        {
            // The top panel's designed height is scaled to the device screen the first time the
            // form is shown.
            pnlTop.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(pnlTop.Height);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when there is one, then lets the base form release
            // its own resources.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmWhseReclass));
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.pnlDetails = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.llblTakePlace = new System.Windows.Forms.LinkLabel();
            this.dgLines = new System.Windows.Forms.DataGrid();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lbWhiteSpaceTop = new System.Windows.Forms.Label();
            this.lbWhiteSpaceBottom = new System.Windows.Forms.Label();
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
            // pnlTop
            // 
            resources.ApplyResources(this.pnlTop, "pnlTop");
            this.pnlTop.Controls.Add(this.llblTakePlace);
            this.pnlTop.Controls.Add(this.lbWhiteSpaceTop);
            this.pnlTop.Controls.Add(this.lbWhiteSpaceBottom);
            this.pnlTop.Name = "pnlTop";
            // 
            // lbWhiteSpaceTop
            // 
            resources.ApplyResources(this.lbWhiteSpaceTop, "lbWhiteSpaceTop");
            this.lbWhiteSpaceTop.Name = "lbWhiteSpaceTop";
            // 
            // lbWhiteSpaceBottom
            // 
            resources.ApplyResources(this.lbWhiteSpaceBottom, "lbWhiteSpaceBottom");
            this.lbWhiteSpaceBottom.Name = "lbWhiteSpaceBottom";
            // 
            // frmWhseReclass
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
            this.MinimizeBox = false;
            this.Name = "frmWhseReclass";
            this.StatusBar = this.statusBar1;
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmWhseReclass_Closing);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlDetails.ResumeLayout(false);
            this.pnlTop.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
	}
}
