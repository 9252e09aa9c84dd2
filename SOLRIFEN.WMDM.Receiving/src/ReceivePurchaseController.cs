/*
 * Drives the purchase-order receiving screen. It loads a purchase document into the view's grid
 * and turns scans, manual quantity edits and reservation changes into line updates, handles
 * license plate scans, and posts the receipt. InitForm must run first, because it builds the
 * receiving data manager that every other path calls, and it then loads the document. Each
 * line-update path reads quantities from a grid row through the view, works out a new received
 * quantity, calls updatePurchaseLine and then refreshes that line's display. License plate scans
 * go through processPurchaseLPScan and a full reload instead, and closing the form may auto-post
 * before it raises a closing event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.LicensePlating;
using ItemControl = SOLRIFEN.WMDM.Common.ItemControl;


namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// No is given the value 0 explicitly, which is also the default value of the enum type, so an
    /// unset field of this type reads as No.
    /// </summary>
    public enum UseSourceDocReceivingOption
    {
        No = 0,
        Yes = 1
    }


    /// <summary>
    /// Responsible for handling the receiving of a purchase
    /// </summary>
    public class ReceivePurchaseController : WMDMStandardController
    {
        /// <summary>
        /// Created in InitForm and null until then, so every data path below depends on InitForm
        /// having run first.
        /// </summary>
        protected ReceivingDataManager m_mgr;

        #region Properties

        /// <summary>
        /// Set from the barcode passed to InitForm; its DocumentNumber selects the document loaded
        /// by ReloadDocumentData and is reported when the form closes.
        /// </summary>
        public DocumentBarcode PurchaseBarcode
        {
            get;
            set;
        }
        #endregion

        /// <summary>
        /// Constructor; caches reference to the Form as ReceiveView
        /// </summary>
        /// <param name="purchaseForm"></param>
        public ReceivePurchaseController(WMDMStandardFormBase purchaseForm)
            : base(purchaseForm)
        {
                
        }

        public override void InitForm(Barcode sourceBarcode)
        {
            // The as-cast yields null when the source barcode is not a PurchaseBarcode; the reload
            // below then fails inside its try block and is reported through the exception handler.
            PurchaseBarcode = sourceBarcode as PurchaseBarcode;

            // The manager must exist before ReloadDocumentData runs at the end of this method,
            // since the reload fetches the document through it.
            m_mgr = new ReceivingDataManager();

            ConfigManager cm = ConfigManager.Instance;
           
            View.ConfigureCommon(cm);
            // Both bin flags default to false when their configuration keys are absent.
            View.IgnoreBins = cm.GetValueAsBool("ignore_bin_rec", false);
            View.OverrideBin = cm.GetValueAsBool("override_bin_receiving", false); 
            View.InitializeStandardMenu();

            // Get the document data and populate view
            ReloadDocumentData(false);
        }

        #region Override Receive Behaviors
        /// <summary>
        /// Clears out the receiving line so it no longer shows the item that was canceled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="entry"></param>
        /// <returns></returns>
        public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
        {
            // The reservation is applied to whichever line is selected in the grid, not to a line
            // looked up from the entry; with no selection the method changes nothing and still
            // reports success.
            DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (row != null)
            {
                decimal dOrderedQuantity;
                decimal dReceivedQuantity;
                decimal dOutstandingQuantity;

                int lineNo = NavTable.GetLineNo(row);
                try
                {
                    View.getQuantitiesFromRow(row, out dOrderedQuantity, out dReceivedQuantity, out dOutstandingQuantity);
                    // The entry's base quantity is converted to the line's unit and subtracted
                    // from what was received; for example, received 6, QtyBase 12 and QtyPerUOM 6
                    // give 6 - 2 = 4.
                    var newval = dReceivedQuantity - (entry.QtyBase / entry.QtyPerUOM);
                    // The value passed is the new total received quantity for the line, not a
                    // delta. An empty license number is sent when no license plate is currently
                    // being filled.
                    m_mgr.updatePurchaseLine(View.DataSetFromNav, lineNo, entry.createDefaultItemBarcode(), newval,
                                    View.GetCurrentBinCode(),
                                    entry.SerialNumber, entry.LotNumber, false, false, 
                                    View.FormContext, 
                                    View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);
                    View.UpdateDisplay(lineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
                    // False tells the caller that the removal was not applied; the exception has
                    // already been shown to the user by the handler.
                    return false;
                }
                    
            }
            return true;
        }

        /// <summary>
        /// Same flow as the removal above, but the signed change amount is added to the received
        /// quantity; for example, received 3 with a change of -1 writes 2.
        /// </summary>
        public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
        {
            DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (row != null)
            {
                decimal dOrderedQty;
                decimal dReceivedQuantity;
                decimal dOutstandingQuantity;

                int lineNo = NavTable.GetLineNo(row);
                try
                {
                    View.getQuantitiesFromRow(row, out dOrderedQty, out dReceivedQuantity, out dOutstandingQuantity);

                    m_mgr.updatePurchaseLine(View.DataSetFromNav, lineNo, entry.createDefaultItemBarcode(), dReceivedQuantity + dChangeAmount,
                                    View.GetCurrentBinCode(),
                                    entry.SerialNumber, entry.LotNumber, false, false, 
                                    View.FormContext, 
                                    View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);
                    View.UpdateDisplay(lineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
                    return false;
                }

            }
            return true;
        }


        /// <summary>
        /// Returns the reservation entry stored for the new lot or serial, or null if any step
        /// fails, including a rejected over-receipt.
        /// </summary>
        public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
        {
            ReservationEntry res = null;
            try
            {
                DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                int lineno = NavTable.GetLineNo(row);
                // COmpute what the new qty should be
                decimal dOrdered;
                decimal dAlreadyReceived;
                decimal dOutstanding;
                View.getQuantitiesFromRow(row, out dOrdered, out dAlreadyReceived, out dOutstanding);
                // The user-entered quantity is added on top of what the selected line has already
                // received, giving the new total to write.
                decimal newQuantity = dAlreadyReceived + userEnteredQuantity;
                // For example, ordered 10, outstanding 2, already received 5 and entered 4 give
                // newQuantity 9 and newOutstanding 10 - 2 - 9 = -1, which is an over-receipt.
                decimal newOutstanding = dOrdered - dOutstanding - newQuantity;
                
                QuantityValidationBehavior iBehavior = View.CurrentFormDefaultBehavior.QuantityValidationBehavior;
                // An over-receipt is blocked only under the prevent-over-receipt behavior; other
                // behaviors let the update go ahead.
                if (newOutstanding < 0 && iBehavior == QuantityValidationBehavior.ReportWarningAndPreventOverReceipt)
                {
                    // Throwing here skips the update and falls into the catch, so the message is
                    // shown and null is returned.
                    throw new Exception(Resources.resn.receive_5);    // "You are not allowed to exceed the ordered quantity."
                }


                ItemBarcode bcItem = new ItemBarcode(itemNumber);
                bcItem.VariantCode = sVariantCode;
                bcItem.LotNumber = lotNumber;
                bcItem.SerialNumber = serial;
                bcItem.ExpirationDate = expiryDate;
                m_mgr.updatePurchaseLine(View.DataSetFromNav, lineno, bcItem, newQuantity,
                                    View.GetCurrentBinCode(),
                                    bcItem.SerialNumber, bcItem.LotNumber, false, false, View.FormContext, 
                                    View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);
                // The entry is looked up after the write so that it reflects the line as updated,
                // matched by lot or serial.
                res = View.DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(lineno, lotNumber, serial);
                View.UpdateDisplay(lineno);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);

            }
            return res;
        }

        #region Display Data
        public override void ReloadDocumentData(bool closeOnError)
        {
            try
            {
                // The view's data set is cleared first, so that if fetching the document throws,
                // the view does not keep the previous document.
                View.DataSetFromNav = null;
                View.DataSetFromNav = m_mgr.GetPurchaseOrderDocument(PurchaseBarcode.DocumentNumber, true);

                // The standard grid columns are rebuilt before the line table is bound as the data
                // source.
                DataGridManager.CreateStandardLineGridView(View, View.DocumentDataGrid);
                
                View.BindingSource.DataSource = View.DataSetFromNav.LineTable;
                View.DocumentDataGrid.DataSource = View.BindingSource.DataSource;

                // Update the card view if need be
                if (View.DisplayMode == DisplayMode.card &&
                    View.CardViewForm != null)
                {
                    View.CardViewForm.DataSetFromNav = View.DataSetFromNav;
                    View.CardViewForm.UpdateDisplay(View.LastSelectedLineNo);
                }

                View.UpdateDisplay(-1);   // force clear of document info panel if we scanned something that didn't work
            }
            catch (Exception ex)
            {
                // With closeOnError the form closes without showing the error; this is how the
                // reload after a license plate scan behaves.
                if (closeOnError)
                {
                    View.Close();
                }
                else
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
                }
            }
        }
        #endregion

        #region Barcode Handling
        /// <summary>
        /// Handles change quantity performed from the box_num view
        /// </summary>
        /// <param name="iLineNumber"></param>
        /// <param name="bcItem"></param>
        /// <param name="dQtyToHandle"></param>
        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {
            // No op, standard behavior is perfect
        }

        /// <summary>
        /// Each barcode type is checked in its own if rather than an else-if chain, so a barcode
        /// matching several types is handled by each matching branch. Only item barcodes can make
        /// the result false.
        /// </summary>
        public override bool HandleBarcodeWorkflow(Barcode barcode)
        {
            bool scanResult = true;
            if (barcode != null)
            {
                Loggy.LogBarcode(barcode);
                // Set the current bin barcode in case the user has changed the bin code
                if (barcode is BinBarcode && View.BinsAreRequired)
                {
                    HandleBinBarcode(barcode as BinBarcode);
                    HandleBinBarcodeForLicensePlate(barcode as BinBarcode);
                }

                // Handle item barcode
                if (barcode is ItemBarcode)
                {
                    scanResult = HandleItemBarcode(barcode as ItemBarcode);
                }

                // License plate and template scans are acted on only while license plating is
                // enabled; otherwise they are silently ignored.
                if (barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
                {
                    LPBarcode lpBarcode = (LPBarcode)barcode;
                    HandleLicensePlateScan(lpBarcode);
                }

                if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
                {
                    LPTemplateBarcode lptBarcode = (LPTemplateBarcode)barcode;
                    HandleLPTemplateScan(lptBarcode);
                }

                // Handle unknown barcodes
                if (barcode is TextOnlyBarcode)
                {
                    HandleUnknownTextBarcode(barcode as TextOnlyBarcode);
                }
            }

            return scanResult;
        }

        /// <summary>
        /// Overridden from the base to take into account receiving target quantities
        /// </summary>
        /// <param name="itemBarcode"></param>
        public override bool HandleItemBarcode(ItemBarcode itemBarcode)
        {
            // This call to updateItemDetails updates things like lot tracking or serial tracking options
            Hashtable formContext = View.FormContext;
            DataRow dataRow = null;
            decimal scanQuantity = 0;
            decimal sourceQuantity = 0;
            // The standard handler finds the matching row and returns the scanned quantity and the
            // quantity already on the row; when it returns false, dataRow may be null.
            bool result = View.StandardOnItemBarcodeHandler(View.DocumentDataGrid, ref itemBarcode, ref formContext,
                                                            out dataRow, out scanQuantity, out sourceQuantity, false);
            if (result)
            {
                int lineNo = NavTable.GetLineNo(dataRow);
                try
                {
                    // By default a scan adds to the line: 1 scanned plus 4 already on the row
                    // writes 5. Under the replace behavior below, only the 1 is written.
                    decimal newQuantity = scanQuantity + sourceQuantity;

                    QuantityFormDefaultValues formBehaviorForBC = View.CurrentFormDefaultBehavior;
                    if (formBehaviorForBC != null)
                    {
                        if (formBehaviorForBC.ScanQuantityBehavior == ScanQuantityBehavior.ReplaceWithValidationQuantitySet)
                        {
                            // Don't add quantity, just replace with what the user entered
                            newQuantity = scanQuantity;
                        }
                    }

                    // The form context passed here is the one the standard handler may have
                    // updated by reference, not a fresh read from the view.
                    m_mgr.updatePurchaseLine(View.DataSetFromNav,
                                             lineNo,
                                             itemBarcode,
                                             newQuantity,
                                             View.GetCurrentBinCode(),
                                             itemBarcode.SerialNumber,
                                             itemBarcode.LotNumber,
                                             false,
                                             false,
                                             formContext,
                                             View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);

                    View.UpdateDisplay(lineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
                }
            }
            // Worry about scanning items on an item which is used for cross docking, 
            // this scanned item isn't on the item, but the bin is there, so we klow it ws a good scan, just not the ite needed
            else if (dataRow == null && View.CurrentBinBarcode != null)
            {
                if (View.BinsAreRequired)
                {
                    View.ShowBinNotRegistered(itemBarcode);
                }
                else
                {
                    HelperFunctions.ShowError(string.Format(Resources.resn.receive_15, itemBarcode.ItemNumber));
                }
            }
           

            return result;
        }

        /// <summary>
        /// The specific line number is ignored; every line in the document is considered for the
        /// plate.
        /// </summary>
        public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
        {
            HandleLicensePlateScan(licensePlate);
        }

        public void HandleLicensePlateScan(LPBarcode licensePlate)
        {
            LPDocument licensePlatingDoc = null;
            try
            {

                // Shared code will throw errors if it needs to & allow the user to repeat scan or whatever
                bool bAllowDualAssignment = false;
                // licensePlatingDoc is filled in through out and is used below only when this
                // returns true.
                bool result = CheckScannedLicensePlate(licensePlate.LicenseNumber, out licensePlatingDoc, out bAllowDualAssignment, true);

                if (result)
                {
                    Dictionary<ItemControl.ItemVariantPair, decimal> itemNumbers = new Dictionary<ItemControl.ItemVariantPair, decimal>();

                    decimal outstandingQty = 0;
                    // Gather rows that can be assigned to this LP, it has to be visable in our data grid & have the correct BIN if needed

                    foreach (DataRow row in View.DataSetFromNav.LineTable.Rows)
                    {
                        string rowBin = NavTable.GetBin(row);
                        string rowItem = NavTable.GetItem(row);
                        string rowVariant = NavTable.GetVariant(row);
                        bool addedAlready = false;
                        ItemControl.ItemVariantPair existingItem = null;
                        if (string.IsNullOrEmpty(licensePlatingDoc.BinCode) ||
                           licensePlatingDoc.BinCode.Equals(rowBin,StringComparison.CurrentCultureIgnoreCase) ||
                           (View.OverrideBin && string.IsNullOrEmpty(rowBin)))
                        {
                            decimal ordered, received, outstanding;
                            View.getQuantitiesFromRow(row, out ordered, out received, out outstanding);
                            // Remaining quantity is ordered minus received and outstanding; for
                            // example, 10 - (4 + 3) = 3. Two lines of the same item and variant
                            // with 3 and 2 left give a total of 5.
                            outstandingQty = ordered - (received + outstanding);
                            // Existing keys are found by comparing item and variant text
                            // case-insensitively instead of by dictionary lookup, so pairs that
                            // differ only in case are merged. The dictionary is only changed after
                            // this loop ends.
                            foreach (ItemControl.ItemVariantPair currentItemInList in itemNumbers.Keys)
                            {
                                if (rowItem.Equals(currentItemInList.ItemNumber, StringComparison.InvariantCultureIgnoreCase) && rowVariant.Equals(currentItemInList.VariantCode, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    addedAlready = true;
                                    existingItem = currentItemInList;
                                }
                            }
                            if (addedAlready)
                            {
                                itemNumbers[existingItem] = itemNumbers[existingItem] + outstandingQty;
                            }
                            else
                            {
                                existingItem = new ItemControl.ItemVariantPair();
                                existingItem.ItemNumber = rowItem;
                                existingItem.VariantCode = rowVariant;
                                itemNumbers[existingItem] = outstandingQty;
                            }
                        }
                    }

                    // When no line qualifies, an error naming the current bin and the plate is
                    // shown and nothing is processed or reloaded.
                    if (itemNumbers.Count == 0)
                    {
                        // Always fail! no item left to process (Might be result of user quick entering a qty which wasn't correct)
                        HelperFunctions.ShowError(string.Format(Resources.resn.lp_28, View.GetCurrentBinCode(), licensePlatingDoc.LicenseNumber));

                    }
                    else
                    {
                        bool showSelectItemForm = View.NeedToShowLPSelectForm();
                        if (showSelectItemForm)
                        {
                            // When the selection form is shown, its outcome replaces result, so
                            // cancelling it stops the plate from being processed.
                            result = LPDataManager.getInstance().showLPSelectForm(licensePlatingDoc, itemNumbers, true, View);
                        }

                        if (result)
                        {
                            // verify their selection is good
                            Loggy.LogDebugFormat("chose to process purchase LP scan {0}", licensePlatingDoc.LicenseNumber);

                            // A custom assignment check is optional; a null return means none is
                            // configured and the earlier result stands.
                            IWMDMCheckLPAssignment frmValidAssign = ExtensibilityManager.Instance.GetCustomAssignChecking(licensePlatingDoc, View.DataSetFromNav);
                            if (frmValidAssign != null)
                            {
                                result = frmValidAssign.PerformCheck(View);
                            }

                            if (result)
                            {
                                // The bin used is chosen from the current bin and the plate's own
                                // bin, and the bin-override flag is passed through to the manager.
                                m_mgr.processPurchaseLPScan(View.DataSetFromNav, LPDataManager.getBinToUse(View.GetCurrentBinCode(), licensePlatingDoc.BinCode), licensePlatingDoc, View.OverrideBin);
                            }

                            // Do reload & refresh what is needed
                            ReloadDocumentData(true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Handles change quantity for those items which track serials or lots
        /// </summary>
        /// <param name="row"></param>
        public override void ChangeQuantityOnRow(DataRow row)
        {
            // Need to gather line no, serial / lot tracking and then decide to update or show item tracking form
            decimal dOrderedQuantity;
            decimal dReceivedQuantity;
            decimal dOutstandingQuantity;
            View.getQuantitiesFromRow(row, out dOrderedQuantity, out dReceivedQuantity, out dOutstandingQuantity);

            bool lotTracking = View.requirelotNumbers(row);
            bool serialTracking = View.requiresSerialNumbers(row);
            int lineNo = NavTable.GetLineNo(row);
            // Quantity can only be changed on lines that have already been scanned; otherwise an
            // error is shown and nothing is changed.
            bool wasScannedAlready = GetLineScannedStatus(row);
            if (!wasScannedAlready)
            {
                ShowLineNotScannedError();
                return;
            }

            string bin = NavTable.GetBin(row);
            string item = NavTable.GetItem(row);

            string description = NavTable.GetDescription(row);

            bool autoGenLotSer = ConfigManager.Instance.GetValueAsBool("gen_ti_rec", false);
            
            ItemBarcode bcItem = new ItemBarcode(NavTable.GetItem(row));
            bcItem.BinCode = NavTable.GetBin(row);
            bcItem.VariantCode = NavTable.GetVariant(row);
            bcItem.LotNumber = NavTable.GetLot(row);
            bcItem.SerialNumber = NavTable.GetSerial(row);
            // Item details are refreshed from the data source, then the variant is set again from
            // the row, so the row's variant replaces anything UpdateItemDetails set.
            MiscDataManager.getInstance().UpdateItemDetails(bcItem);
            bcItem.VariantCode = NavTable.GetVariant(row);
            bcItem.LotTracked = lotTracking;
            bcItem.SerialTracked = serialTracking;

            ManualQuantityBehavior manualQuantityBehavior = ManualQuantityBehavior.PromptForQuantityDefaultedToOutstandingUOMTranslation;
            QuantityFormDefaultValues formBehavior = View.GetDefaultFormBehavior(bcItem);
            manualQuantityBehavior = formBehavior.ManualQuantityBehavior;

            string sUnitOfMeasure = View.GetDefaultUOM(formBehavior, bcItem, row);
            // This default is used both as the starting value of the quantity dialog and as the
            // quantity handed to the item tracking form.
            decimal newQuantity = View.GetDefaultQuantityForManual(formBehavior, row, sUnitOfMeasure);


            // A tracked line goes on to the plain quantity dialog only when nothing is received
            // yet and auto-generation is on; in every other tracked case the tracking form is
            // shown and the method returns.
            if (lotTracking || serialTracking)
            {
                if (dReceivedQuantity == 0)
                {
                    if (autoGenLotSer)
                    {
                        // This currently does nothing unless auto gen items is on
                        View.AutoCreateLotSerialIfNeeded(bcItem, row);
                    }
                }

                // We want to let the item tracking view be bypassed if the user
                // has lot and serial auto-gen turned on and the user has already entered a receipt.
                // Edge condition would be if the write somehow only wrote either lot or serial, then it would
                // pop and the lot on the screen wouldn't be visible in the lot-serial combination box.

                // We don't want the user to have to enter both lot and serial if they already are in the system.
                if (dReceivedQuantity != 0 || !autoGenLotSer)
                {
                    // Have them select which lot/serial they want, we bypass the enter quantity form here
                    // quite intentionally
                    View.ShowItemTrackingForm(row, true, false, ExpiryDateOption.Mandatory, wasScannedAlready, true, wasScannedAlready, autoGenLotSer, newQuantity, sUnitOfMeasure);
                    return;
                }
            }


            // When the bin check fails, no dialog is shown, nothing is written and the license
            // plate bin is left unchanged.
            bool showForm = CheckBinIsValid(bin);
            if (showForm)
            {
                decimal quantity = newQuantity;

                // The dialog's upper limit is ordered minus outstanding; for example, 12 - 2 = 10
                // in the line's unit, which is then converted into the user's unit for the two
                // outstanding-defaulted behaviors.
                decimal userMaximumAmount = (dOrderedQuantity - dOutstandingQuantity);

                if (manualQuantityBehavior == ManualQuantityBehavior.PromptForQuantityDefaultedToOutstandingUOE ||
                    manualQuantityBehavior == ManualQuantityBehavior.PromptForQuantityDefaultedToOutstandingUOMTranslation)
                {
                    userMaximumAmount = View.GetConvertedQuantity(bcItem.ItemNumber,
                                 userMaximumAmount,
                                 NavTable.GetUOM(row),sUnitOfMeasure);
                }

                // Every behavior except ChangeQtyNoop prompts for a quantity; ChangeQtyNoop writes
                // a quantity of 1 without asking.
                if (manualQuantityBehavior != ManualQuantityBehavior.ChangeQtyNoop)
                {
                    IWMDMEnterQuantityForm dialogForm = ExtensibilityManager.Instance.GetEnterQuantityDialog(item,
                                                                   description,
                                                                   ConfigManager.Instance.GetAllowDecimals(),
                                                                   row,
                                                                   View.FormContext,
                                                                   bcItem);
     
                    dialogForm.Quantity = newQuantity;

                    dialogForm.MinValue = 0;
                    // Limits are set after the default quantity and before validation behavior and
                    // unit of measure are applied to the dialog.
                    dialogForm.MaxValue = userMaximumAmount;

                    if (dialogForm is IWMDMQuantityValidation)
                    {
                        WMDMStandardFormBase.SetupQuantityValidationBehavior(View, dialogForm as IWMDMQuantityValidation);
                    }

                    if (dialogForm is ItemControl.IWMDMUnitOfMeasureSupport)
                    {
                        (dialogForm as ItemControl.IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = sUnitOfMeasure;
                    }

                    // Cancelling sets showForm false, so the line is not written, but the license
                    // plate bin update below still runs.
                    DialogResult result = dialogForm.ShowEnvironmentAwareDialog(View);
                    if (result == DialogResult.OK)
                    {
                        quantity = dialogForm.Quantity;
                    }
                    else
                    {
                        // Don't update the SQL
                        showForm = false;

                    }

                    // Only dialogs that are EnvironmentAwareForm instances are disposed here.
                    if (dialogForm is EnvironmentAwareForm)
                    {
                        (dialogForm as EnvironmentAwareForm).Dispose();
                    }
                }
                else
                {
                    quantity = 1;
                    // Else ManualQuantityBehaviour == Change Qty Noop, therefore use a value of 1, and don't show form
                }

                if (showForm)
                {
                    try
                    {
                        // No item barcode is passed on this path, and the quantity written is the
                        // total chosen in the dialog, not an amount added to it. The lot and
                        // serial auto-generation flags are set only for tracked lines when
                        // auto-generation is on.
                        m_mgr.updatePurchaseLine(View.DataSetFromNav,
                                             lineNo,
                                             null,
                                             quantity,
                                             View.GetCurrentBinCode(),
                                             bcItem.SerialNumber,
                                             bcItem.LotNumber,
                                             lotTracking && autoGenLotSer,
                                             serialTracking && autoGenLotSer,
                                             View.FormContext,
                                             View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);

                        View.UpdateDisplay(lineNo);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(ex);
                    }
                }
                // Runs whenever the bin check passed, whether or not the quantity was written.
                UpdateLicensePlateBinWhenChangeQty(row);
            }
        } 

        /// <summary>
        /// Handles an unknown text barcode: from the configuration to popup an error or to try to find the actual barcode value
        /// </summary>
        /// <param name="textOnlyBarcode"></param>
        public override void HandleUnknownTextBarcode(TextOnlyBarcode textOnlyBarcode)
        {
            // The unknown barcode manager receives this controller and the receiving-specific
            // unknown-barcode behavior from configuration.
            ItemControl.UnknownBarcodeManager unMgr = new ItemControl.UnknownBarcodeManager(this);
            unMgr.HandleUnknownBarcode(textOnlyBarcode, ConfigManager.Instance.GetReceiveUnknownBarcodeBehavior(), true);
        }
        #endregion

        #region Post
        public override void PostDocument()
        {
            try
            {
                // The document number posted is taken from the selected row; any posting error is
                // reported here and not passed up, so callers carry on.
                DataRow selectedRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                string sDocNum = View.GetStandardDocumentNumber(selectedRow);
                m_mgr.PostPurchase(sDocNum);

                
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        #endregion

        public override LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
        {
            // License plates created while receiving here are recorded as sourced from a purchase
            // order.
            return LPDocument.SourceDocument.PurchaseOrder;
        }
        #endregion

        /// <summary>
        /// Handles the closing of the purch order receive.
        /// </summary>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        public override void HandleClosing(CancelEventArgs e)
        {
            // Current license plating is ended before any auto-post, so open plate work is closed
            // out first.
            EndupCurrentLicensePlating();

            Hashtable eventValues = new Hashtable();
            string sDocNum = PurchaseBarcode.DocumentNumber;
            // Falls back to the view's document number when the barcode carries none.
            if (string.IsNullOrEmpty(sDocNum))
            {
                sDocNum = View.GetStandardDocumentNumber();
            }

            // Handle auto-post
            bool auto_post = ConfigManager.Instance.GetValueAsBool("auto_post_receive",false);
            // Because PostDocument reports its own errors, a failed auto-post does not stop the
            // form from closing or the event from being raised.
            if (auto_post)
            {
                PostDocument();
            }

            eventValues["doc_num"] = sDocNum;
            eventValues["Document Type"] = 38;
            // The closing event carries the document number and a fixed document type value, and
            // is raised whether or not auto-post is enabled.
            MiscDataManager.getInstance().GenericEvent(MiscDataManager.DataOp.ReceivingFormClosing, eventValues);
        }

         /// <summary>
        /// Attempt to figure out the bin when a license plate is scanned
        /// </summary>
        /// <param name="lpDoc"></param>
        /// <param name="view"></param>
        public override void AttemptGuessBin(LPDocument lpDoc, WMDMStandardFormBase view)
        {
             // Bin guessing for a scanned plate is handed entirely to the receiving data manager,
             // together with the view.
             m_mgr.AttemptGuessBinForReceiving(lpDoc, view);
        }

    }
}
