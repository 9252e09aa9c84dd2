/*
 * Drives the license-plate document screen: it loads a plate into the form's dataset, binds the
 * plate's lines to the grid, and turns scans and edits into line adds and updates. A plate or
 * template barcode sets SourceBarcode, and ReloadDocumentData then fetches the plate through
 * LPDataManager; afterwards updateSourceBarcode rewrites SourceBarcode as a plate barcode carrying
 * the loaded plate's number. Item scans either add a line (addNewItem) or add to an existing one,
 * and manual edits set a line's quantity; each of these paths keeps CurrentLPDocument.QtyCount as
 * a running total and copies it into the header's "Item Quantity Count" column. In SingleInstance
 * mode the plate cannot be swapped, and an empty plate is deleted on close.
 */
using System;
using System.Data;
using System.Collections;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// Pairs a license-plate line number with the number of the source line it came from.
    /// </summary>
    public class LPUsage
    {
        private int myLPLineNumber;
        private int mySourceLineNumber;

        public int LPLineNumber { get { return myLPLineNumber; } set { myLPLineNumber = value; } }
        public int SourceLineNumber { get { return mySourceLineNumber; } set { mySourceLineNumber = value; } }

        public LPUsage(int lpLineNo, int sourceLineNo)
        {
            LPLineNumber = lpLineNo;
            SourceLineNumber = sourceLineNo;
        }

        /// <summary>
        /// A null row gives null rather than an object; otherwise both numbers are read from the
        /// row through NavTable.
        /// </summary>
        public static LPUsage Normalize(DataRow row)
        {
            LPUsage rv = null;
            if (null != row)
            {
                int lpLineNo = NavTable.GetLicencePlateLineNo(row);
                int srcLineNo = NavTable.GetSourceLineNo(row);
                rv = new LPUsage(lpLineNo, srcLineNo);
            }
            return rv;
        }
    }

    public class LicensePlateController : WMDMStandardController
    {
        private Barcode mySourceBarcode;
        /// <summary>
        /// When true, plate scans show an error instead of reloading, template scans are ignored,
        /// and closing deletes the plate if it has no lines.
        /// </summary>
        private bool mySingleInstance;
        /// <summary>
        /// Skips the confirmation on the next bin scan only; HandleBinBarcode resets it to false
        /// after every bin scan.
        /// </summary>
        private bool myAutoChangeBin;

        public Barcode SourceBarcode { get { return mySourceBarcode; } set { mySourceBarcode = value; } }
        public bool SingleInstance { get { return mySingleInstance; } set { mySingleInstance = value; } }
        public bool AutoChangeBin { get { return myAutoChangeBin; } set { myAutoChangeBin = value; } }

        public LicensePlateController(frmLicensePlateDoc ownerForm) : base(ownerForm) 
        {
        }

        /// <summary>
        /// The barcode has to be stored before the reload, because ReloadDocumentData reads
        /// SourceBarcode to decide which plate or template to fetch.
        /// </summary>
        public override void InitForm(Barcode sourceBarcode)
        {
            SourceBarcode = sourceBarcode;
            View.InitializeStandardMenu();
            ReloadDocumentData(true);
        }

        /// <summary>
        /// The three reservation overrides touch no reservation: removal and change just return
        /// true, and adding returns null.
        /// </summary>
        public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
        {
            return true;
        }

        public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
        {
            return true;
        }

        public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
        {
            return null;
        }

        /// <summary>
        /// Only an LPBarcode fills the plate number and only an LPTemplateBarcode fills the
        /// template name; binCode is never set, so it always reaches GetDocument empty.
        /// </summary>
        public override void ReloadDocumentData(bool closeOnError)
        {
            string lp = string.Empty;
            string binCode = string.Empty;
            string templ = string.Empty;
            if (null != SourceBarcode)
            {
                if (SourceBarcode is LPBarcode) 
                {
                    lp = (SourceBarcode as LPBarcode).LicenseNumber;
                }
                if (SourceBarcode is LPTemplateBarcode)
                {
                    templ = (SourceBarcode as LPTemplateBarcode).TemplateName;
                }
            }
            if (null != View.DataSetFromNav)
            {
                View.DataSetFromNav = null;
            }

            // The empty dataset is assigned before the fetch, so that if GetDocument throws, the
            // view is still left holding a dataset.
            View.DataSetFromNav = new NavDataSet();
            // Only a frmLicensePlateDoc view fetches a plate; any other view keeps the empty
            // dataset and is bound to its empty line table.
            if (View is frmLicensePlateDoc)
            {
                NavDataSet dataFromNav = null;
                try
                {
                    (View as frmLicensePlateDoc).CurrentLPDocument = LPDataManager.getInstance().GetDocument(lp, string.Empty, binCode, templ, out dataFromNav);
                }
                catch (Exception)
                {
                    // A plate that failed to load leaves only the empty dataset above, so with closeOnError the screen
                    // closes; the caller reports the error.
                    if (closeOnError) View.Close();
                    // The exception is rethrown even after the screen has closed, so the caller
                    // still sees the failure.
                    throw;
                }
                View.DataSetFromNav = dataFromNav;
            }

            DataGridManager.CreateStandardLineGridView(View, View.DocumentDataGrid);
            // Under Mono a grid still bound while its binding source takes another table edits a row of the old one (an
            // empty plate's grid then fails on the next plate's rows), so the grid is unbound first.
            View.DocumentDataGrid.DataSource = null;
            View.BindingSource.DataSource = View.DataSetFromNav.LineTable;
            View.DocumentDataGrid.DataSource = View.BindingSource; 
            // -1 asks for no particular line to be selected.
            View.UpdateDisplay(-1);
            // Runs after the load so that SourceBarcode names the plate that was actually loaded,
            // even when the load started from a template or from no barcode.
            updateSourceBarcode();
            
        }

        /// <summary>
        /// Each type test is a separate if, not else-if, so a barcode that is an instance of more
        /// than one of these types runs every matching handler in this order. Any exception goes to
        /// the exception handler, and true is returned either way.
        /// </summary>
        public override bool HandleBarcodeWorkflow(Barcode barcode)
        {
            try
            {
                SOLRIFEN.WMDM.Common.Loggy.LogBarcode(barcode);
                if (barcode is LPBarcode) { HandleLicensePlateScan((barcode as LPBarcode), -1); }
                if (barcode is ItemBarcode) { HandleItemBarcode(barcode as ItemBarcode); }
                if (barcode is BinBarcode) { HandleBinBarcode((BinBarcode)barcode); }
                if (barcode is LPTemplateBarcode) { HandleLPTemplateBarcode(barcode as LPTemplateBarcode); }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
            return true;
        }

        /// <summary>
        /// Only in SingleInstance mode, and only when the plate has no lines, is the plate deleted.
        /// A failed delete is logged, CurrentLPDocument keeps its value, and closing goes on.
        /// </summary>
        public override void HandleClosing (System.ComponentModel.CancelEventArgs e)
        {
            if (SingleInstance)
            {
                if ((View as frmLicensePlateDoc).CurrentLPDocument.LineCount == 0)
                {
                    try
                    {
                        LPDataManager.getInstance().DeleteLP((View as frmLicensePlateDoc).CurrentLPDocument);
                        (View as frmLicensePlateDoc).CurrentLPDocument = null;
                    }
                    catch (Exception exc)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(exc, SOLRIFEN.WMDM.Common.Loggy.Log);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a scanned item to the plate, either as a new line or by adding to a matching line,
        /// and then refreshes the header count and the grid.
        /// </summary>
        public override bool HandleItemBarcode(ItemBarcode itemBarcode)
        {
            Hashtable additionalParameters = View.FormContext;

            DataRow existingRow;
            decimal currentQuantity;
            decimal maximumQuantity;
            int defaultLineToShow = -1;

            int prevErrorsShownToUser = HelperFunctions.CountOfErrorsShownToUser;

            // Looks for a grid line matching the scan and fills in the current and maximum
            // quantities; its return value says whether an existing line may be added to or
            // updated.
            bool addOrUpdateByItem = View.StandardOnItemBarcodeHandler(View.DocumentDataGrid, ref itemBarcode, ref additionalParameters, out existingRow, out currentQuantity, out maximumQuantity, false, true, false, false);
            
            // No matching row means a new line, which addNewItem builds after asking for any
            // quantity, lot or serial it needs.
            bool newRow = (null == existingRow);

            if (newRow)
            {
                // Under Mono a grid whose bound table gets its first row can never move its current row again, so the
                // first line comes in while the grid is unbound (UpdateDisplay binds it again).
                if (View.DataSetFromNav.LineTable.Rows.Count == 0) View.DocumentDataGrid.DataSource = null;
                defaultLineToShow = addNewItem(itemBarcode, ref additionalParameters, out currentQuantity);
            }
            else
            {
                // An existing row with addOrUpdateByItem false changes nothing; only the header
                // and the display are refreshed.
                if (addOrUpdateByItem)
                {
                    bool addNewLineByUOM;
                    bool updateLineByEntry;
                    string movebinChargedUOM;
                    bool lineNotFoundLookInDataset = false;
                    // Decides whether the scan becomes a new line or updates the existing one, and
                    // may return a unit of measure that takes priority for the update.
                    CheckAddOrUpdateLineByUOM(additionalParameters, existingRow, out addNewLineByUOM, out updateLineByEntry, out movebinChargedUOM);

                    string existingRowLot = NavTable.GetLot(existingRow);
                    string existingRowSerial = NavTable.GetSerial(existingRow);
                    if (!existingRowLot.Equals(itemBarcode.LotNumber, StringComparison.InvariantCultureIgnoreCase) ||
                        !existingRowSerial.Equals(itemBarcode.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
                    { // the grid's findcontains logic ignored lotnumber and serials
                        // Both decisions are cleared and the line is searched again by a select
                        // that does include lot and serial; if none is found, a new line is added.
                        addNewLineByUOM = false;
                        updateLineByEntry = false;
                        existingRow = View.TryFindLineUsingSelect(itemBarcode, out lineNotFoundLookInDataset, false);
                        if (null == existingRow)
                        {
                            addNewLineByUOM = true;
                        }
                        else
                        {
                            CheckAddOrUpdateLineByUOM(additionalParameters, existingRow, out addNewLineByUOM, out updateLineByEntry, out movebinChargedUOM);
                        }
                    }

                    LPEntry entry;
                    if (addNewLineByUOM)
                    {
                        // Only a positive quantity adds a line. The added quantity is then taken
                        // from user_input_quantity in the user's unit of measure, not from the
                        // quantity the grid handler reported.
                        if (currentQuantity > 0)
                        {
                            additionalParameters["uom"] = additionalParameters["user_uom"];
                            currentQuantity = Convert.ToDecimal(additionalParameters["user_input_quantity"]);
                            entry = LPDataManager.getInstance().AddLine(View.DataSetFromNav, (View as frmLicensePlateDoc).CurrentLPDocument, itemBarcode, currentQuantity, out defaultLineToShow, additionalParameters);
                            (View as frmLicensePlateDoc).CurrentLPDocument.AddEntry(entry);
                            (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount = (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount + entry.Quantity;
                        }
                    }
                    if (updateLineByEntry)
                    {
                        // A unit of measure returned by CheckAddOrUpdateLineByUOM wins over the
                        // one the user entered.
                        if (!string.IsNullOrEmpty(movebinChargedUOM))
                        {
                            additionalParameters["uom"] = movebinChargedUOM;
                        }
                        else
                        {
                            additionalParameters["uom"] = additionalParameters["user_uom"];
                        }

                        defaultLineToShow = NavTable.GetLineNo(existingRow);

                        decimal existingLQty = NavTable.GetQuantity(existingRow);
                        // The line is set to its old quantity plus the scanned one: with 4 on the
                        // line and 2 scanned, UpdateLine receives 6.
                        currentQuantity = NavTable.GetQuantity(existingRow) + currentQuantity;

                        entry = LPDataManager.getInstance().UpdateLine(View.DataSetFromNav, (View as frmLicensePlateDoc).CurrentLPDocument, defaultLineToShow, currentQuantity, additionalParameters);
                        (View as frmLicensePlateDoc).CurrentLPDocument.UpdateEntry(entry);
                        (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount = (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount - existingLQty + entry.Quantity;
                    }
                }
            }
            // Runs on every path, even when nothing was added, so the header column always shows
            // the current QtyCount.
            updateLPDocumentAndHeader();
            View.UpdateDisplay(defaultLineToShow);
            return true;
        }

        /// <summary>
        /// Outside SingleInstance mode the screen switches to the scanned plate, and because
        /// closeOnError is true a failed load closes the screen.
        /// </summary>
        public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
        {
            if (!SingleInstance)
            {
                SourceBarcode = licensePlate;
                ReloadDocumentData(true);
            }
            else // we can't reconfigure ourselves to work as this SO, with an lp number that we dont have!!
            {
                HelperFunctions.ShowError(SOLRIFEN.WMDM.Resources.resn.lp_16);
            }
        }

        /// <summary>
        /// Without AutoChangeBin the user is asked to confirm the move to the scanned bin, and any
        /// answer other than Yes cancels it. The method always returns true.
        /// </summary>
        public override bool HandleBinBarcode(BinBarcode binBarcode)
        {
            bool answered = true;
            if (!AutoChangeBin)
            {
                if (!(HelperFunctions.ShowConfirm(string.Format(SOLRIFEN.WMDM.Resources.resn.lp_26, binBarcode.BinNumber)) == System.Windows.Forms.DialogResult.Yes)) answered = false;
            }
            if (answered) doChangeBin(binBarcode.BinNumber);
            AutoChangeBin = false;
            return true;
        }

        /// <summary>
        /// The wait cursor is restored in finally even when the move fails; failures are logged and
        /// not rethrown, and the display is refreshed only after a successful move.
        /// </summary>
        private void doChangeBin(string bincode)
        {
            try
            {
                HelperFunctions.ShowWaitCursor();
                LPDataManager.getInstance().changeBin((View as frmLicensePlateDoc).CurrentLPDocument, bincode);
                View.UpdateDisplay(-1);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, SOLRIFEN.WMDM.Common.Loggy.Log);
            }
            finally
            {
                HelperFunctions.ShowDefaultCursor();
            }
        }
        /// <summary>
        /// In SingleInstance mode a template scan is ignored without any message, unlike a plate
        /// scan. Reload errors are handled here, after ReloadDocumentData has closed the screen.
        /// </summary>
        public void HandleLPTemplateBarcode (LPTemplateBarcode lPTemplateBarcode)
        {
            try
            {
                if (!SingleInstance)
                {
                    SourceBarcode = lPTemplateBarcode;
                    ReloadDocumentData(true);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Copies QtyCount into the first header row, and only when the header exists, has a row
        /// and has an "Item Quantity Count" column; otherwise it does nothing.
        /// </summary>
        private void updateLPDocumentAndHeader()
        {
            NavTable header = View.DataSetFromNav.GetHeaderTable(false);
            if (null != header && header.Rows.Count > 0)
            {
                DataRow headerRow = header.Rows[0];
                if (header.Columns.Contains("Item Quantity Count"))
                {
                    headerRow["Item Quantity Count"] = (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount;
                }
            }
        }

        /// <summary>
        /// Leaves SourceBarcode as a plate barcode for the loaded plate. A null or template barcode
        /// is replaced, as is a plate barcode whose number differs from the loaded one (compared
        /// without regard to case); a barcode of any other type is left as it is.
        /// </summary>
        private void updateSourceBarcode()
        {
            if (null == SourceBarcode)
            {
                SourceBarcode = new LPBarcode((View as frmLicensePlateDoc).CurrentLPDocument.LicenseNumber);
            }
            if (SourceBarcode  is LPTemplateBarcode)
            {
                SourceBarcode = new LPBarcode((View as frmLicensePlateDoc).CurrentLPDocument.LicenseNumber);
            }
            if (SourceBarcode is LPBarcode)
            {
                if (!(SourceBarcode as LPBarcode).LicenseNumber.Equals((View as frmLicensePlateDoc).CurrentLPDocument.LicenseNumber, StringComparison.InvariantCultureIgnoreCase))
                {
                    SourceBarcode = new LPBarcode((View as frmLicensePlateDoc).CurrentLPDocument.LicenseNumber);
                }
            }
        }

        /// <summary>
        /// Sets the plate line to the given quantity through the same update as ChangeQuantityOnRow.
        /// </summary>
        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {
            LPDocument lpDoc = (View as frmLicensePlateDoc).CurrentLPDocument;
            LPEntry entryToModify = lpDoc.GetLPEntry(iLineNumber);
            Hashtable hashParams = new Hashtable();
            // The parameters are rebuilt from the entry, so UpdateLine receives the entry's
            // current values along with the new quantity.
            SOLRIFEN.WMDM.Common.Extensibility.ExtensibilityManager.Instance.GetCustomLPEntryConverter().SetParametersFromLPEntry(entryToModify, hashParams);
            LPDataManager.getInstance().UpdateLine(View.DataSetFromNav, lpDoc, iLineNumber, dQtyToHandle, hashParams);
            // The total must be adjusted before the entry's quantity is overwritten, or the
            // difference would come out as zero: with a total of 10, an entry of 3 and a new
            // quantity of 5, the total becomes 12.
            lpDoc.QtyCount = lpDoc.QtyCount - entryToModify.Quantity + dQtyToHandle;
            entryToModify.Quantity = dQtyToHandle;
            updateLPDocumentAndHeader();
        }

        /// <summary>
        /// Lets the user type a new quantity for a grid line; a null row or a document that is not
        /// editable leaves everything unchanged.
        /// </summary>
        public override void ChangeQuantityOnRow(DataRow row)
        {
            if (null != row)
            {
                if (!(View as frmLicensePlateDoc).TestEditable()) return;

                string itemNumber = NavTable.GetItem(row);
                string itemVariant = NavTable.GetVariant(row);
                string itemLot = NavTable.GetLot(row);
                string itemSerial = NavTable.GetSerial(row);
                string itemUOM = NavTable.GetUOM(row);
                string itemDesc = NavTable.GetDescription(row, true);
                int lineNo = NavTable.GetLineNo(row);

                // Rebuilds a barcode from the row, using the plate's bin, so that item details and
                // lot and serial tracking can be looked up before the defaults are chosen.
                ItemBarcode bar = new ItemBarcode(itemNumber);
                bar.BinCode = (View as frmLicensePlateDoc).CurrentLPDocument.BinCode;
                bar.VariantCode = itemVariant;
                bar.LotNumber = itemLot;
                bar.SerialNumber = itemSerial;

                MiscDataManager.getInstance().UpdateItemDetails(bar);
                bar.LotTracked = bar.IsAnyLotTracked;
                bar.SerialTracked = bar.IsAnySerialTracked;

                QuantityFormDefaultValues formDefaults = View.GetDefaultFormBehavior(bar);
                ManualQuantityBehavior manualBehavior = formDefaults.ManualQuantityBehavior;

                string safeDefaultUOM = View.GetDefaultUOM(formDefaults, bar, row);
                decimal safeDefaultQuantity = View.GetDefaultQuantityForManual(formDefaults, row, safeDefaultUOM);

                Hashtable hashParams = new Hashtable();
                
                SOLRIFEN.WMDM.Common.Extensibility.IWMDMLPEntryConverter converter = SOLRIFEN.WMDM.Common.Extensibility.ExtensibilityManager.Instance.GetCustomLPEntryConverter();
                LPEntry entryToModify = (View as frmLicensePlateDoc).CurrentLPDocument.GetLPEntry(lineNo);
                // The dialog's parameters start from the plate entry's current values, so the
                // fields the user does not change are passed back to UpdateLine as they were.
                converter.SetParametersFromLPEntry(entryToModify, hashParams);

                SOLRIFEN.WMDM.Common.Extensibility.IWMDMEnterQuantityForm d = SOLRIFEN.WMDM.Common.Extensibility.ExtensibilityManager.Instance.GetEnterQuantityDialog(itemNumber, itemDesc, ConfigManager.Instance.GetAllowDecimals(), null, hashParams, bar);

                d.Quantity = safeDefaultQuantity;
                // A minimum of 0 lets the user set a line to zero.
                d.MinValue = 0;

                if (d is SOLRIFEN.WMDM.Common.ItemControl.IWMDMUnitOfMeasureSupport)
                {
                    (d as SOLRIFEN.WMDM.Common.ItemControl.IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = safeDefaultUOM;
                }

                if (d.ShowEnvironmentAwareDialog(View) == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        decimal userQty = d.Quantity;
                        // When the dialog handles units of measure, its unit and its quantity in
                        // that unit replace d.Quantity; otherwise d.Quantity is used as it stands.
                        if (d is SOLRIFEN.WMDM.Common.ItemControl.IWMDMUnitOfMeasureSupport)
                        {
                            hashParams["uom"] = (d as SOLRIFEN.WMDM.Common.ItemControl.IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                            userQty = (d as SOLRIFEN.WMDM.Common.ItemControl.IWMDMUnitOfMeasureSupport).UserInputQuantity;
                        }

                        LPDataManager.getInstance().UpdateLine(View.DataSetFromNav, (View as frmLicensePlateDoc).CurrentLPDocument, lineNo, userQty, hashParams);
                        (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount = (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount - entryToModify.Quantity + userQty;
                        entryToModify.Quantity = userQty;
                        updateLPDocumentAndHeader();
                        View.UpdateDisplay(lineNo);
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(ex, SOLRIFEN.WMDM.Common.Loggy.Log);
                    }
                }

                // The dialog is disposed whether it was confirmed or not, but only when it is an
                // EnvironmentAwareForm.
                if (d is EnvironmentAwareForm)
                {
                    (d as EnvironmentAwareForm).Dispose();
                }
            }
        }

        /// <summary>
        /// Works out the quantity, unit and any lot or serial for a new line, adds the line, and
        /// returns its line number, or -1 if nothing was added.
        /// </summary>
        private int addNewItem(ItemBarcode itemBarcode, ref Hashtable additionalParameters, out decimal quantityToAddWithScan)
        {
            int lineNumberToShow = -1;
            View.ShowPictureIfAvailableAsync(itemBarcode);

            ScanQuantityBehavior useScanQtyBehavior = ScanQuantityBehavior.DefaultToRemaining;
            QuantityFormDefaultValues formDefaults = View.GetDefaultFormBehavior(itemBarcode);
            useScanQtyBehavior = formDefaults.ScanQuantityBehavior;

            // A new item has no existing line yet, so the defaults below are computed without a
            // row.
            DataRow matchingLine = null;
            string useDefaultUOM = View.GetDefaultUOM(formDefaults, itemBarcode, matchingLine);
            // The unit falls back in order: the view's default, then the barcode's unit, then the
            // item's base unit.
            if (string.IsNullOrEmpty(useDefaultUOM))
            {
                useDefaultUOM = itemBarcode.UnitOfMeasure;
                if (string.IsNullOrEmpty(useDefaultUOM))
                {
                    useDefaultUOM = itemBarcode.BaseUnitOfMeasure;
                }
            }

            bool showLotSerials;
            bool showUOM;
            bool showQty;

            bool isSerialRequired = itemBarcode.IsAnySerialTracked;
            bool isLotRequired = itemBarcode.IsAnyLotTracked;

            // showUOM also serves as the go-ahead for adding: the dialogs take it by ref, and the
            // line is added only if it is still true afterwards.
            showLotSerials = true;
            showUOM = true;
            showQty = false;

            // A serial-tracked item always starts from a quantity of 1, since each serial is its
            // own unit.
            if (isSerialRequired)
            {
                quantityToAddWithScan = 1;
            }
            else
            {
                quantityToAddWithScan = View.GetDefaultQuantityForScan(formDefaults, itemBarcode, matchingLine, useDefaultUOM);
            }

            // With NoDialogDefaultToOne no dialog is shown; the parameters get the default unit
            // and an input quantity of 1 directly.
            if (useScanQtyBehavior == ScanQuantityBehavior.NoDialogDefaultToOne)
            {
                showLotSerials = false;
                additionalParameters["user_uom"] = useDefaultUOM;
                additionalParameters["user_input_quantity"] = 1;
            }

            // decimal.MaxValue stands for no bin quantity. Only DefaultToBinQuantity with a
            // nonzero bin quantity replaces it, and that also makes the bin quantity the default
            // amount.
            decimal binQty = decimal.MaxValue;
            if (itemBarcode.BinQuantity != 0 && useScanQtyBehavior == ScanQuantityBehavior.DefaultToBinQuantity)
            {
                binQty = itemBarcode.BinQuantity;
                quantityToAddWithScan = binQty;
            }

            // Tracked items get the lot/serial form and others get the plain quantity form; both
            // may change the quantity and the show flags through ref.
            if (showLotSerials)
            {
                if (isSerialRequired || isLotRequired)
                {
                    View.ShowEnterLotSerialForm(itemBarcode, additionalParameters, null, useDefaultUOM, ref quantityToAddWithScan, ref showUOM, ref showQty, isSerialRequired, isLotRequired, true, binQty, true);
                }
                else
                {
                    View.ShowInputQuantityForm(itemBarcode, additionalParameters, null, useDefaultUOM, ref quantityToAddWithScan, ref showUOM, ref showQty, binQty);
                }
            }

            if (showUOM)
            {
                // A quantity of zero or less adds nothing, and the method then returns -1.
                if (quantityToAddWithScan > 0)
                {

                    // The line is stored in the unit the user chose in the dialog.
                    additionalParameters["uom"] = additionalParameters["user_uom"];
                    LPEntry entry = LPDataManager.getInstance().AddLine(View.DataSetFromNav, (View as frmLicensePlateDoc).CurrentLPDocument, itemBarcode, quantityToAddWithScan, out lineNumberToShow, additionalParameters);
                    (View as frmLicensePlateDoc).CurrentLPDocument.AddEntry(entry);
                    (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount = (View as frmLicensePlateDoc).CurrentLPDocument.QtyCount + entry.Quantity;
                }
            }
            return lineNumberToShow;
        }
    }
}
