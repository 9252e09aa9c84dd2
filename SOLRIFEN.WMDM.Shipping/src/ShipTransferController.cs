/*
 * Drives a handheld form for shipping a transfer order. It loads the order's lines into the view's
 * grid and turns barcode scans, license plate scans, grid edits and reservation changes into new
 * handled quantities, which it posts through a ShippingDataManager. Most paths read a line's
 * quantity, handled and remaining values from the row and work out how much is still open. They
 * may then prompt for a quantity or for lot and serial details, call updateTransferLine with the
 * new handled value and refresh that one line. The shared state is the current transfer barcode
 * and the data set held by the view, and InitForm must run first because it creates the data
 * manager and does the first load. License plate scans instead hand the whole plate to the data
 * manager and reload the document.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.LicensePlating;
using System.Data;
using System.Linq;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Controller for one form; most of its work reads and writes the view's state (DataSetFromNav,
    /// the grid, bin and license plate settings) rather than fields of its own.
    /// </summary>
    public class ShipTransferController : WMDMStandardController
    {
        /// <summary>
        /// Created in InitForm; every method that posts quantities calls it, so none of them may
        /// run before InitForm.
        /// </summary>
        private ShippingDataManager shippingManager;
        /// <summary>
        /// The transfer order being shipped; ReloadDocumentData and HandleClosing read its
        /// DocumentNumber, and scanning another transfer barcode replaces it.
        /// </summary>
        private DocumentBarcode TransferBarcode { get; set; }
        public ShipTransferController(WMDMStandardFormBase transferForm) : base(transferForm) {}

       #region override functions

        /// <summary>
        /// Configuration is applied before the load so the bin override and ignore flags are
        /// already set on the view when the line grid is built.
        /// </summary>
        public override void InitForm(Barcode sourceBarcode)
        {            
            // Get latest configuration values 
            ConfigManager cfgManager = ConfigManager.Instance;
            View.ConfigureCommon(cfgManager);
            // Both flags default to false when the setting is absent; OverrideBin later lets
            // license plate scans match lines that have no from-bin.
            View.OverrideBin = cfgManager.GetValueAsBool("override_bin_shipping",false);
            View.IgnoreBins = cfgManager.GetValueAsBool("ignore_bin_ship", false);
            shippingManager = new ShippingDataManager();
            // The as-cast leaves the property null when the source barcode is not a
            // TransferBarcode.
            TransferBarcode = sourceBarcode as TransferBarcode;
            View.InitializeStandardMenu();
            // closeOnError false means a failed first load is reported through the exception
            // handler and the form stays open.
            ReloadDocumentData(false);
        }

        /// <summary>
        /// Takes a reservation entry's quantity back off the selected line: the entry's base
        /// quantity is divided by QtyPerUOM to get line units and subtracted from handled. Example:
        /// handled 6, QtyBase -12, QtyPerUOM 4 gives 6 - 3 = 3. With no selected row nothing
        /// changes and it still returns true; it returns false only when the update throws.
        /// </summary>
        public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
        {
            DataRow selectedRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (selectedRow != null)
            {
                int iLineNo = NavTable.GetLineNo(selectedRow);
                // The line's own from-bin, not the view's current bin, is posted, so the change
                // goes against the bin the line ships from.
                string fromBin = NavTable.GetTransferFromBin(selectedRow);
                try
                {
                    decimal dQuantity, dQtyHandled, dQtyRemaining;
                    View.getQuantitiesFromRow(selectedRow, out dQuantity, out dQtyHandled, out dQtyRemaining);
                    // Math.Abs gives the same result whether QtyBase is stored as a negative or a
                    // positive number.
                    shippingManager.updateTransferLine(View.DataSetFromNav, iLineNo, entry.createDefaultItemBarcode(),
                        dQtyHandled - Math.Abs(entry.QtyBase) / entry.QtyPerUOM, fromBin, false, false, View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
                    View.UpdateDisplay(iLineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same flow as the removal, but dChangeAmount is added to handled as given, with no unit
        /// conversion; a negative amount lowers it, e.g. handled 4 with change -1 posts 3.
        /// </summary>
        public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
        {
            DataRow selectedRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (selectedRow != null)
            {
                int iLineNo = NavTable.GetLineNo(selectedRow);
                string fromBin = NavTable.GetTransferFromBin(selectedRow);
                try
                {
                    decimal dQuantity, dQtyHandled, dQtyRemaining;
                    View.getQuantitiesFromRow(selectedRow, out dQuantity, out dQtyHandled, out dQtyRemaining);
                    shippingManager.updateTransferLine(View.DataSetFromNav, iLineNo, entry.createDefaultItemBarcode(),
                        dQtyHandled + dChangeAmount, fromBin, false, false, View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
                    View.UpdateDisplay(iLineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds an item with optional lot, serial and expiry to the selected line. It returns the
        /// entry read back from the line table by lot or serial, or null when anything throws,
        /// because errors are handled here and not passed to the caller.
        /// </summary>
        public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, 
            string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
        {
            ReservationEntry newEntry = null;
            try
            {
                DataRow selectedRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                int iLineNo = NavTable.GetLineNo(selectedRow);
                decimal dQuantity, dQtyHandled, dQtyRemaining;
                View.getQuantitiesFromRow(selectedRow, out dQuantity, out dQtyHandled, out dQtyRemaining);
                decimal dNewHandledQuantity = dQtyHandled + userEnteredQuantity;
                // Example: quantity 10, remaining 2, handled 5, entered 4 gives new handled 9 and
                // left 10 - 2 - 9 = -1.
                decimal dQuantityLeft = dQuantity - dQtyRemaining - dNewHandledQuantity;

                // Only positive-only validation stops the update on a negative left value; with
                // any other behavior the larger handled quantity is posted.
                if (View.CurrentFormDefaultBehavior.QuantityValidationBehavior ==
                    QuantityValidationBehavior.PositiveOnlyValidation
                    && dQuantityLeft < 0)
                {
                    throw new Exception(resn.ship_4);
                }
                
                ItemBarcode bcItem = new ItemBarcode(itemNumber);
                bcItem.VariantCode = sVariantCode;
                bcItem.LotNumber = lotNumber;
                bcItem.SerialNumber = serial;
                bcItem.ExpirationDate = expiryDate;

                // Unlike the removal and change paths, this posts against the view's current bin.
                shippingManager.updateTransferLine(View.DataSetFromNav, iLineNo, bcItem, dNewHandledQuantity,
                    View.GetCurrentBinCode(), false, false, View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
                
  
                // Read back after the update so the returned entry is whatever the line table
                // holds once the data manager has written it.
                newEntry = View.DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(iLineNo, lotNumber, serial);
                View.UpdateDisplay(iLineNo);
            }
            catch (Exception Ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);
            }
            return newEntry;
        }
        
        /// <summary>
        /// Fetches the transfer order by document number from the backend, rebuilds and rebinds the
        /// line grid, and refreshes the card view when it is shown alongside.
        /// </summary>
        public override void ReloadDocumentData(bool closeOnError)
        {
            try
            {
                Hashtable documentArguments = new Hashtable();
                documentArguments["doc_num"] = TransferBarcode.DocumentNumber;
                // Clearing first means a failed fetch leaves the view with no data set rather than
                // the previous order's lines.
                View.DataSetFromNav = null;
                View.DataSetFromNav = MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMShippingMgmt_getTransferOrder, documentArguments, false);
              
                // The grid view is recreated before binding so its columns match the freshly
                // loaded line table.
                DataGridManager.CreateStandardLineGridView(View, View.DocumentDataGrid);
                View.BindingSource.DataSource = View.DataSetFromNav.LineTable;
                View.DocumentDataGrid.DataSource = View.BindingSource;
                // The card view keeps its own reference to the data set, so it must be handed the
                // new one or it would go on showing the old lines.
                if ((View.DisplayMode == DisplayMode.Dual) && (View.CardViewForm != null))
                {
                    View.CardViewForm.DataSetFromNav = View.DataSetFromNav;
                    View.CardViewForm.UpdateDisplay(View.LastSelectedLineNo);
                }
                View.UpdateDisplay(-1);
            }
            catch (Exception Ex)
            {
                // Callers that reload after a license plate post or the usage dialog pass true, so
                // a failure there closes the form instead of reporting the error.
                if (closeOnError)
                {
                    View.Close();
                }
                else
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);                    
                }                
            }
        }

        // Action when quantity to handled changes
        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {
        }

        /// <summary>
        /// Dispatches a scan by barcode type. The checks are separate ifs, not else-ifs, so a
        /// barcode matching more than one type runs every matching branch. Only the item path can
        /// return false; all other scans, and a null barcode, return true.
        /// </summary>
        public override bool HandleBarcodeWorkflow(Barcode barcode)
        {
            bool success = true;
            if (barcode != null)
            {
                Loggy.LogBarcode(barcode);
                // Bin scans are ignored unless the view requires bins; a bin scan updates both the
                // current bin and the license plate being built.
                if (barcode is BinBarcode && View.BinsAreRequired)
                {
                    HandleBinBarcode((BinBarcode)barcode);
                    HandleBinBarcodeForLicensePlate((BinBarcode)barcode);
                }

                if (barcode is ItemBarcode)
                {
                    success = HandleItemBarcode(barcode as ItemBarcode);
                }

                // License plate and template scans are ignored while license plating is disabled.
                if (barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
                {
                    LPBarcode lpBarcode = (LPBarcode)barcode;
                    HandleLicensePlateScan(lpBarcode);
                }
             
                if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
                {                  
                    LPTemplateBarcode barcodeToUse = (LPTemplateBarcode)barcode;                  
                    HandleLPTemplateScan(barcodeToUse);
                }
                
                // A transfer barcode other than the current one clears the display, switches the
                // document and reloads it.
                if (barcode is TransferBarcode && barcode!= TransferBarcode)
                {
                    View.ClearDisplay();
                    TransferBarcode = (TransferBarcode)barcode;
                    ReloadDocumentData(false);
                
                }
           }
            return success;
        }

        /// <summary>
        /// Finds the line for a scanned item, first through the select lookup and then through an
        /// item and bin search of the grid. Lines needing lots or serials go through the tracking
        /// dialog, and other lines go through the quantity dialog.
        /// </summary>
        public override bool HandleItemBarcode(ItemBarcode itemBarcode)
        {
            bool success = true;

            // success comes back as an out value; false means the lookup itself failed, so the
            // method returns at once without trying the grid search.
            DataRow selectedRow = View.TryFindLineUsingSelect(itemBarcode, out success);

            // now workout if the scanned done ties to an open transfer file line.
            if (!success)
            {
                // Select caused an error
                return success;
            }
            if (selectedRow == null)
            {
                selectedRow = View.FindItemBinCombo(
                    View.DocumentDataGrid, itemBarcode, true, false, false, false);
            }

            if (selectedRow != null)
            {
                String loadedVariantCode = NavTable.GetVariant(selectedRow);

                // A barcode without a variant takes the line's variant, so the update posts the
                // variant the line expects; a variant already on the barcode is kept.
                if (!String.IsNullOrEmpty(loadedVariantCode) && String.IsNullOrEmpty(itemBarcode.VariantCode))
                {
                    itemBarcode.VariantCode = loadedVariantCode;
                }
                
                bool requirelotNumber = View.requirelotNumbers(selectedRow);
                bool requireSerial = View.requiresSerialNumbers(selectedRow);

                if (requirelotNumber || requireSerial)
                {
                    success = addTrackedItem(selectedRow, itemBarcode);
                }
                else
                {
                    success = addNonTrackedItem(selectedRow, itemBarcode);
                }

                View.ShowPictureIfAvailableAsync(itemBarcode);
            }
            else
            {
                // When no line matches, the error names the item and current bin, but success
                // keeps the lookup's true value, so the caller is not told of a failure.
                HelperFunctions.ShowError(String.Format(resn.common_bin_not_registered, itemBarcode.ItemNumber, View.GetCurrentBinCode()));
            }

            return success;
        }

        /// <summary>
        /// The line number argument is not used; the plate is matched against all lines.
        /// </summary>
        public override void HandleLicensePlateScan(LPBarcode licensePlate, Int32 optionalSpecificLineNo)
        {
            HandleLicensePlateScan(licensePlate);
        }

        /// <summary>
        /// Checks the plate, totals open quantities per item and variant over lines whose from-bin
        /// fits the plate's bin, and lets the user and any custom check confirm. It then posts the
        /// plate through the data manager and reloads with closeOnError true.
        /// </summary>
        public void HandleLicensePlateScan(LPBarcode licensePlate)
        {

            LPDocument lpdoc = null;


            try
            {
                bool allowDualAssignment = false;

                // When the plate check returns false the method ends with no message from here.
                bool moveOn = CheckScannedLicensePlate(licensePlate.LicenseNumber, out lpdoc, out allowDualAssignment, true);
              
                if (moveOn)
              { 
                    // Build up dictionary of items and quantities. Filter from the LP if had a bin preference.
                    Dictionary<ItemVariantPair, decimal> quantities = new Dictionary<ItemVariantPair, decimal>();
                    
                    decimal currentQty = 0;

                foreach (DataRow rowPossiblyWarehouseShipment in View.DataSetFromNav.LineTable.Rows)
                {
                    String itemNumber = rowPossiblyWarehouseShipment[DataGridManager.NAV_ITEMNO].ToString();
                    String binCode = rowPossiblyWarehouseShipment[DataGridManager.NAV_FROM_BIN].ToString();
                    String variant = rowPossiblyWarehouseShipment[DataGridManager.NAV_VARIANT].ToString();

                    bool found = false;
                    ItemVariantPair newItemVariantPair=null;

                    // A line counts when the plate has no bin, when the bins match ignoring case,
                    // or when bin override is on and the line has no from-bin.
                    if (String.IsNullOrEmpty(lpdoc.BinCode) || lpdoc.BinCode.Equals(binCode, StringComparison.OrdinalIgnoreCase) ||
                        (View.OverrideBin && String.IsNullOrEmpty(binCode)))
                    {
                        decimal dQty, dHandled, dRemaining;
                        View.getQuantitiesFromRow(rowPossiblyWarehouseShipment, out dQty, out dHandled, out dRemaining);
                        // Example: quantity 10, remaining 2, handled 3 gives an open quantity of
                        // 5.
                        currentQty = dQty - (dRemaining + dHandled);

                        // Loop through existing item variant keys to see if any equals itemVariantPair.
                        foreach (ItemVariantPair existingKey in quantities.Keys)
                        {
                            // Keys are compared case-insensitively by hand instead of by
                            // dictionary lookup, so lines whose item and variant differ only in
                            // case share one total. At most one key can match, because a key is
                            // added only when none matches.
                            if (itemNumber.Equals(existingKey.ItemNumber, StringComparison.OrdinalIgnoreCase)
                                && variant.Equals(existingKey.VariantCode, StringComparison.OrdinalIgnoreCase))
                            {
                                found = true;
                                newItemVariantPair = existingKey;
                            }
                        }
                        if (found)
                        {
                            // Example: two lines for the same item and variant with open 5 and 3
                            // give a total of 8.
                            quantities[newItemVariantPair] = quantities[newItemVariantPair] + currentQty;
                        }
                        else
                        {
                            newItemVariantPair = new ItemVariantPair();
                            newItemVariantPair.ItemNumber = itemNumber;
                            newItemVariantPair.VariantCode = variant;
                            quantities[newItemVariantPair] = currentQty;
                        }
                    }

                }
                
                SourceDocumentAllowUpdate lpAllowUpdateDocument = ConfigManager.Instance.GetAllowUpdatingSourceDocumentOnSurplus(View);
                // No matching lines means an error naming the current bin and the plate, unless
                // the surplus setting bypasses non-matching plates.
                if (lpAllowUpdateDocument != SourceDocumentAllowUpdate.NonMatchingLicensePlatesServiceBypassed && quantities.Count == 0)
                {
                    HelperFunctions.ShowError(String.Format(resn.lp_28, View.GetCurrentBinCode(), lpdoc.LicenseNumber));
                    return;
                }
                bool needsToShowLPSelectForm = View.NeedToShowLPSelectForm();
                
                if (needsToShowLPSelectForm)
                {
                    // Cancelling the select form sets moveOn false, which skips both the post and
                    // the reload below.
                    moveOn = LPDataManager.getInstance().showLPSelectForm(lpdoc, quantities, false, View);
                }

                    if (moveOn)
                    {

                        // The extensibility hook may return null, in which case no custom check
                        // runs.
                        IWMDMCheckLPAssignment lpDialog = ExtensibilityManager.Instance.GetCustomAssignChecking(lpdoc,
                            View.DataSetFromNav);
                         
                        if (lpDialog != null)
                        {
                            moveOn = lpDialog.PerformCheck(View);
                        }
                        if (moveOn)
                        {
                            //Only process if no problems from client
                            // will reload the grid.
                            shippingManager.processTransferLPScan(View.DataSetFromNav,
                                LicensePlating.LPDataManager.getBinToUse(View.GetCurrentBinCode(), lpdoc.BinCode),
                                lpdoc, View.OverrideBin);
                        }
                    // Runs even when the custom check rejected the plate, so the grid is refreshed
                    // either way; a failed reload closes the form.
                    ReloadDocumentData(true);
                    }


                }
            }
            catch (Exception Ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);
            }
        }

        // From user in grid.........
        public override void ChangeQuantityOnRow(DataRow row)
        {
            // A line must already have been scanned before its quantity can be edited from the
            // grid.
            bool alreadyScanned = GetLineScannedStatus(row);
            if (!alreadyScanned)
            {
                ShowLineNotScannedError();                
                return;
            }
            
            
            String itemNumber = NavTable.GetItem(row);
            ItemBarcode bcItem = new ItemBarcode(itemNumber);
            bcItem.BinCode = NavTable.GetBin(row);
            bcItem.VariantCode = NavTable.GetVariant(row);
            bcItem.LotNumber = NavTable.GetLot(row);
            bcItem.SerialNumber = NavTable.GetSerial(row);
            // Item details are filled in before the defaults below, which read them from the
            // barcode.
            MiscDataManager.getInstance().UpdateItemDetails(bcItem);

            decimal dQuantity, dQtyHandled, dQtyRemaining;
            View.getQuantitiesFromRow(row, out dQuantity, out dQtyHandled, out dQtyRemaining);
            
            bool requirelotNumber = View.requirelotNumbers(row);
            bool requireSerial = View.requiresSerialNumbers(row);
            
            Int32 iLineNo = NavTable.GetLineNo(row);
            String fromBin = NavTable.GetTransferFromBin(row);
            

            
            ManualQuantityBehavior manualQuantityBehavior = ManualQuantityBehavior.DefaultMaximumQuantityUOM;
            
            QuantityFormDefaultValues manualFormValues = View.GetDefaultFormBehavior(bcItem);
            manualQuantityBehavior = manualFormValues.ManualQuantityBehavior;
            
            String useUOM = View.GetDefaultUOM(manualFormValues, bcItem, row);
            decimal defaultQty = View.GetDefaultQuantityForManual(manualFormValues, row, useUOM);
            // Tracked lines hand the whole edit to the tracking form and return, which skips the
            // license plate bin update at the end.
            if (requirelotNumber || requireSerial)
            {
                View.ShowItemTrackingForm(row, true, false, ExpiryDateOption.ReadDatabase, 
                    alreadyScanned, true, alreadyScanned, false,
					defaultQty, useUOM);
                return;
            }
            else
            {  
                // Non-tracked lines only go on when the line's from-bin passes the bin check.
                bool moveOn = CheckBinIsValid(fromBin);
                if (moveOn)
                {
                    decimal dQty = defaultQty;
                    
                    // The cap is quantity minus remaining, with handled not subtracted, e.g. 12 -
                    // 2 = 10 in the line's unit. In both maximum-quantity modes it is converted to
                    // the dialog's unit.
                    decimal dMaxValue = dQuantity - dQtyRemaining;
                    
                    if (manualQuantityBehavior == ManualQuantityBehavior.DefaultMaximumQuantityUOM || 
                        manualQuantityBehavior == ManualQuantityBehavior.NoDefaultMaximumQuantityUOM)
                    {
                        dMaxValue = View.GetConvertedQuantity(bcItem.ItemNumber, dMaxValue,
                            NavTable.GetUOM(row), useUOM);
                    }


                    // NoPromptQtyOne skips the dialog and posts 1.
                    if (manualQuantityBehavior != ManualQuantityBehavior.NoPromptQtyOne)
                    {
                        string sItemNo = NavTable.GetItem(row);
                        string sDesc = NavTable.GetDescription(row);
                        IWMDMEnterQuantityForm childForm =
                            ExtensibilityManager.Instance.GetEnterQuantityDialog(sItemNo, 
                            sDesc, ConfigManager.Instance.GetAllowDecimals(), row, View.FormContext, bcItem);
                    
                        childForm.Quantity = defaultQty;
                        childForm.MinValue = 0;
                        childForm.MaxValue = dMaxValue;
                        if (childForm is IWMDMQuantityValidation)
                        {
                            WMDMStandardFormBase.SetupQuantityValidationBehavior(View, (IWMDMQuantityValidation)childForm);
                        }
                        if (childForm is IWMDMUnitOfMeasureSupport)
                        {
                            (childForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = useUOM;
                        }

                        // Cancelling sets moveOn false so nothing is posted; the dialog is
                        // disposed in both cases when it is an EnvironmentAwareForm.
                        if (childForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                        {
                            dQty = childForm.Quantity;
                        }
                        else
                        {
                            moveOn = false;
                        }

                        if (childForm is EnvironmentAwareForm)
                        {
                            ((EnvironmentAwareForm)childForm).Dispose();
                        }
                    }
                    else
                    {
                        dQty = 1;
                    }
             
                    
                    if (moveOn)
                    {
                        //Only process if no problems from client
                        try
                        {
                            // Posts a null barcode and the entered quantity as the new value, not
                            // added to handled, against the view's current bin.
                            shippingManager.updateTransferLine(View.DataSetFromNav, iLineNo,
                                null, dQty, View.GetCurrentBinCode(), false, false, View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
                            View.UpdateDisplay(iLineNo);
                        }
                        catch (Exception Ex)
                        {
                            ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);
                        }
                    }
                }
            }
            // Runs after the non-tracked path whether or not the bin check passed or the update
            // was posted.
            UpdateLicensePlateBinWhenChangeQty(row);
        }

        /// <summary>
        /// Handles a scan on a lot or serial line. It returns false on an invalid bin, no open
        /// quantity, a cancelled dialog, a serial already on the line or a failed update.
        /// </summary>
        private bool addTrackedItem(DataRow row, ItemBarcode bcItem)
        {
            decimal dQuantity, dQtyHandled, dQtyRemaining;
            View.getQuantitiesFromRow(row, out dQuantity, out dQtyHandled, out dQtyRemaining);
            
            bool requirelotNumber = View.requirelotNumbers(row);
            bool requireSerial = View.requiresSerialNumbers(row);
            
            Int32 iLineNo = NavTable.GetLineNo(row);
            // Example: quantity 10, remaining 2, handled 3 leaves 5 open.
            decimal dQuantityLeft = dQuantity - dQtyRemaining - dQtyHandled;
            String fromBin = NavTable.GetTransferFromBin(row);
            
            bool success=true;
            
            // The bin is checked before the open quantity here, so a wrong bin ends the scan
            // before any quantity message.
            if (!View.IsScannedBinValid(fromBin, true))
            {
                return false;
            }
            
            ScanQuantityBehavior scanQtyBehavior = ScanQuantityBehavior.DefaultMaximumQuantityUOM;
            
            QuantityFormDefaultValues qtyFormValues = View.GetDefaultFormBehavior(bcItem);
            scanQtyBehavior = qtyFormValues.ScanQuantityBehavior;
            
            ScanRequiredBehavior scanRequired
                = View.GetDefaultScanRequiredBehavior(NavTable.GetItem(row),
                    NavTable.GetVariant(row), NavTable.GetLot(row), NavTable.GetSerial(row),
                    NavTable.GetBin(row));
            
            String useUOM = View.GetDefaultUOM(qtyFormValues, bcItem, row);
            decimal defaultQty = View.GetDefaultQuantityForScan(qtyFormValues, bcItem, row, useUOM);
            
            // Nothing open: after the info message the tracking form still opens, pre-marked as
            // scanned only when scanning is never required, and the scan returns false whatever
            // the form does.
            if (dQuantityLeft <= 0)
            {
 
            bool setScannedBeforeShow = (scanRequired == ScanRequiredBehavior.Never);
            bool showLotEnabled = setScannedBeforeShow;
            HelperFunctions.ShowInfo(resn.ship_4);
            View.ShowItemTrackingForm(row, true, false, ExpiryDateOption.ReadDatabase, 
                    setScannedBeforeShow, true, showLotEnabled, false,
					defaultQty, useUOM);
            return false;
            }

            // The open quantity is converted into the unit the dialog uses so the cap and the
            // default are compared in the same unit.
            if (scanQtyBehavior == ScanQuantityBehavior.DefaultMaximumQuantityUOM ||
			 scanQtyBehavior == ScanQuantityBehavior.NoDefaultMaximumQuantityUOM)
            {
                dQuantityLeft = View.GetConvertedQuantity(bcItem.ItemNumber, dQuantityLeft,
                    NavTable.GetUOM(row), useUOM);
            }


            //  Make sure default qty is less than or equal to qtyToHandle
            if (defaultQty > dQuantityLeft)
            {
                // Example: default 6 with 5 open lowers the default to 5.
                defaultQty = dQuantityLeft;
            }


            // NoPromptQtyOne posts a quantity of 1 without asking for lot or serial.
            if (scanQtyBehavior != ScanQuantityBehavior.NoPromptQtyOne)
            {
                IWMDMItemTrackingQuantityForm itemTrackingForm
                    = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true,
                        requirelotNumber, requireSerial, row, View.FormContext, bcItem);

                // The user may change the quantity but not above the open quantity; decimals
                // follow the global setting.
                itemTrackingForm.AllowQtyChange = true;
                itemTrackingForm.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
                itemTrackingForm.MaxValue = dQuantityLeft;
                itemTrackingForm.Quantity = defaultQty;
                
                WMDMStandardFormBase.SetupCommonEnterLotSerialBehavior(View, requireSerial, requirelotNumber, true, itemTrackingForm);
                WMDMStandardFormBase.SetupDefaultLotSerialFromRow(View, requireSerial, requirelotNumber, itemTrackingForm);
                if (itemTrackingForm is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(View, (IWMDMQuantityValidation)itemTrackingForm);
                }
                if (itemTrackingForm is IWMDMUnitOfMeasureSupport)
                {
                    (itemTrackingForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = useUOM;
                }

                // On OK the entered serial, lot, expiry and quantity are copied onto the barcode
                // that is posted.
                if (itemTrackingForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                {
                    bcItem.SerialNumber = itemTrackingForm.SerialNumber;
                    bcItem.LotNumber = itemTrackingForm.LotNumber;
                    bcItem.ExpirationDate = itemTrackingForm.ExpirationDate;
                    defaultQty = itemTrackingForm.Quantity;

                }
                else
                {
                    success = false;
                }
                if (itemTrackingForm is EnvironmentAwareForm)
                {
                    ((EnvironmentAwareForm)itemTrackingForm).Dispose();
                }
                            
            }
            else
            {
                defaultQty = 1;
            }

            if (success)
            {
                // A serial already entered on this line is refused with an error and nothing is
                // posted.
                if (requireSerial && View.DataSetFromNav.LineTable.isSerialNumberEntered(iLineNo,
                    bcItem.SerialNumber))
                {
                    HelperFunctions.ShowError(String.Format(resn.ship_5, bcItem.SerialNumber));
                    return false;
                }
                // A serial line always posts one unit per scan, whatever quantity was entered.
                if (requireSerial) { defaultQty = 1; }                
                try
                {
                // Normally the new handled value is old handled plus entered, e.g. 3 + 2 = 5; in
                // NoDefaultMaximumQuantityUOM mode the entered quantity replaces it, giving 2.
                decimal defaultQtyIncludingHandled = defaultQty + dQtyHandled;
                if (qtyFormValues != null && qtyFormValues.ScanQuantityBehavior == ScanQuantityBehavior.NoDefaultMaximumQuantityUOM)
                {
                    defaultQtyIncludingHandled = defaultQty;
                }
                    shippingManager.updateTransferLine(View.DataSetFromNav, iLineNo,
                        bcItem, defaultQtyIncludingHandled, View.GetCurrentBinCode(), false, false, View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
                    View.UpdateDisplay(iLineNo);
                }
                catch (Exception Ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);
                    success = false;
                }
               }
                return success;
        }

        /// <summary>
        /// Handles a scan on a line without lots or serials through the quantity dialog. It checks
        /// the open quantity before the bin, the reverse of the tracked path.
        /// </summary>
        private bool addNonTrackedItem(DataRow row, ItemBarcode bcItem)
        {
            bool success = true;

            decimal dQuantity, dQtyHandled, dQtyRemaining;
            View.getQuantitiesFromRow(row, out dQuantity, out dQtyHandled, out dQtyRemaining);

            Int32 iLineNo = NavTable.GetLineNo(row);
            decimal dQuantityLeft = dQuantity - dQtyRemaining - dQtyHandled;
            String fromBin = NavTable.GetTransferFromBin(row);
            
           
            // Nothing open on the line: info message and the scan fails before the bin is checked.
            if (dQuantityLeft <= 0)
            {
              HelperFunctions.ShowInfo(resn.ship_6);
              return false;
            }
            
            if (!View.IsScannedBinValid(fromBin, true))
            {
                return false;
            }
            
            
            ScanQuantityBehavior scanQtyBehavior = ScanQuantityBehavior.DefaultMaximumQuantityUOM;
            
            QuantityFormDefaultValues qtyFormValues = View.GetDefaultFormBehavior(bcItem);
            
            scanQtyBehavior = qtyFormValues.ScanQuantityBehavior;
            
            String useUOM = View.GetDefaultUOM(qtyFormValues, bcItem, row);
            decimal defaultQty = View.GetDefaultQuantityForScan(qtyFormValues, bcItem, row, useUOM);
            
            if (scanQtyBehavior == ScanQuantityBehavior.DefaultMaximumQuantityUOM ||
			 scanQtyBehavior == ScanQuantityBehavior.NoDefaultMaximumQuantityUOM)
            {
                // Converted only in the maximum-quantity modes, so the cap is in the dialog's
                // unit.
                dQuantityLeft = View.GetConvertedQuantity(bcItem.ItemNumber, dQuantityLeft,
                    NavTable.GetUOM(row), useUOM);
            }

            //  Make sure default qty is less than or equal to qtyToHandle
            if (defaultQty > dQuantityLeft)
            {
                // Example: default 6 with 5 open lowers the default to 5.
                defaultQty = dQuantityLeft;
            }
            
            if (scanQtyBehavior != ScanQuantityBehavior.NoPromptQtyOne)
            
            {
            
                
                IWMDMEnterQuantityForm childForm =
                    ExtensibilityManager.Instance.GetEnterQuantityDialog(NavTable.GetItem(row), 
                    NavTable.GetDescription(row), ConfigManager.Instance.GetAllowDecimals(), row, View.FormContext, bcItem);
            
                childForm.Quantity = defaultQty;
                childForm.MinValue = 0;
                childForm.MaxValue = dQuantityLeft;
                if (childForm is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(View, (IWMDMQuantityValidation)childForm);
                }
                if (childForm is IWMDMUnitOfMeasureSupport)
                {
                    (childForm as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = useUOM;
                }

                // On OK the entered quantity is used; cancelling makes the scan return false with
                // nothing posted.
                if (childForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                {
                    defaultQty = childForm.Quantity;

                }
                else
                {
                    success = false;
                }
                if (childForm is EnvironmentAwareForm)
                {
                    ((EnvironmentAwareForm)childForm).Dispose();          
                }
            }
            else
            {
                defaultQty = 1;
            }


            if (success)
            {
                   
                try
                {
                    // Normally old handled plus entered, e.g. 3 + 2 = 5; in
                    // NoDefaultMaximumQuantityUOM mode the entered quantity replaces it.
                    decimal defaultQtyIncludingHandled = defaultQty + dQtyHandled;
                    
                    if (qtyFormValues != null && qtyFormValues.ScanQuantityBehavior == ScanQuantityBehavior.NoDefaultMaximumQuantityUOM)
                    {
                        defaultQtyIncludingHandled = defaultQty;
                    }
                    
                    shippingManager.updateTransferLine(View.DataSetFromNav, iLineNo,
                        bcItem, defaultQtyIncludingHandled, View.GetCurrentBinCode(), false, false, View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
                    View.UpdateDisplay(iLineNo);
                }
                catch (Exception Ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);
                    success = false;
                }               
            }
                     
            return success;
        }

        

        /// <summary>
        /// Shows the license plate usage dialog for this document as a shipment, then reloads. It
        /// does nothing when license plating is disabled or no data is loaded.
        /// </summary>
        public override void DoShowUsedLP()
        {
            if (!HelperFunctions.IsLicensePlatingEnabled())
            {
                return;
            }
            if (View.DataSetFromNav == null)
            {
                return;
            }
            try
            {
                frmLPUsage lpf = new frmLPUsage(LPDocument.SourceDocument.Shipment,
                    View.DataSetFromNav.HeaderTable.Rows[0]["No."].ToString());
                lpf.ShowEnvironmentAwareDialog(View);
                // The reload runs after the dialog closes so the grid shows the state left by the
                // dialog; a failed reload closes the form.
                ReloadDocumentData(true);
                lpf.Dispose();
                lpf = null;
            }
            catch (Exception Ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(Ex, Loggy.Log);
            }

        }

        public override LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
        {
            return LPDocument.SourceDocument.Shipment;
        }

        /// <summary>
        /// Finishes any license plate in progress, then raises a generic backend event with the
        /// document number and type. When the barcode has no document number, the view's standard
        /// number is used instead.
        /// </summary>
        public override void HandleClosing(System.ComponentModel.CancelEventArgs e)
        {
            EndupCurrentLicensePlating();
            Hashtable overallArguments = new Hashtable();
            String documentNo = TransferBarcode.DocumentNumber;
            if (String.IsNullOrEmpty(documentNo))
            {      
                documentNo = View.GetStandardDocumentNumber();
            }
            
            overallArguments["doc_num"] = documentNo;
            overallArguments["Document Type"] = 5740;
            MiscDataManager.getInstance().GenericEvent(971, overallArguments);
        }

            
            #endregion
    }
    public enum UseSourceDocShippingOption { No, Yes }

}
