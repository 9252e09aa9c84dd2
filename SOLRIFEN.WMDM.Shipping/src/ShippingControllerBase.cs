/*
 * Drives the shipping scan screen. It sorts each scanned barcode by type and runs the matching
 * handler, and it turns item scans, license plates and reservation edits into line quantity
 * updates. The abstract base does the routing and works out the quantities. A subclass supplies
 * three hooks: loading the dataset, updating a line, and applying a license plate.
 * WarehouseShipmentController's InitForm creates the ShippingDataManager held in m_mgr and sets
 * SalesBarcode, and both must be in place before any other handler runs. After each change the
 * handlers reload or refresh the view. Most failures are passed to the shared exception handler
 * instead of being thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using SOLRIFEN.WMDM;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Shared shipping scan logic. A subclass must assign m_mgr and SalesBarcode before any handler
    /// runs, because ReloadDocumentData and addSalesLine use both without a null check.
    /// </summary>
    public abstract class ShippingControllerBase : WMDMStandardController
    {
        /// <summary>
        /// Data manager that addSalesLine uses to create lines and that the subclass uses for
        /// updates. It stays null until a subclass assigns it.
        /// </summary>
        protected ShippingDataManager m_mgr;

        /// <summary>
        /// The document on screen. Its DocumentNumber is the doc_num parameter for every reload,
        /// and HandleBarcodeWorkflow replaces it when a different sales barcode is scanned.
        /// </summary>
        public DocumentBarcode SalesBarcode { get; set; }

        public ShippingControllerBase(WMDMStandardFormBase salesForm)
            : base(salesForm)
        {
        }

        /// <summary>
        /// Returns false only when the selected line needs lot or serial numbers and still has
        /// quantity needed, so an unrecognised scan there is not reported. With no selected row it
        /// returns true.
        /// </summary>
        public override bool GetShowErrorOnUnknownBarcode()
        {
            bool showError = true;

            //Identify the line record
            DataRow dataRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (dataRow != null)
            {
                decimal decLineQty, decQtyHandled, decQtyLeftToHandle;
                View.getQuantitiesFromRow(dataRow, out decLineQty, out decQtyHandled, out decQtyLeftToHandle);
                decimal decQtyNeeded = ((decLineQty - decQtyLeftToHandle) - decQtyHandled);

                if (View.requirelotNumbers(dataRow) || View.requiresSerialNumbers(dataRow))
                {
                    if (decQtyNeeded > 0)
                    {
                        showError = false;
                    }
                }
            }

            return showError;
        }

        public abstract void ShippingHandleLicensePlateDocument(LPDocument lpDoc);
        public abstract void ShippingHandleUpdateLine(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle, int iKitLineNumber, int iKitDocLineNumber);
        public abstract NavDataSet ShippingGetDataSet(Hashtable htParams);

        /// <summary>
        /// Validates the scanned plate and collects what the document's lines still need in a
        /// matching bin. It may let the user pick contents, then runs any custom assignment check
        /// before applying the plate through ShippingHandleLicensePlateDocument and reloading. Any
        /// exception goes to the exception handler.
        /// </summary>
        public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
        {
	        try
	        {
		        LPDocument lpDoc = null;
		        bool allowDualAssignment = false;
		        // Later steps run only when this returns true. lpDoc and allowDualAssignment are filled by
		        // reference.
		        bool moveOn = CheckScannedLicensePlate(licensePlate.LicenseNumber, out lpDoc, out allowDualAssignment, true);

		        if (moveOn)
		        {
			        //Lets see if this LP has anything that matches our warehouse and bin
			        //We will have to loop through LP lines and documents lines to validate this

			        Dictionary<ItemVariantPair,decimal> availableLpLines = new Dictionary<ItemVariantPair,decimal>();
			        // availableLpLines totals, per item and variant, the quantity still needed
			        // across all qualifying lines. It is what the plate selection form is given.
			        decimal decQtyNeeded = 0;

			        foreach(DataRow documentRow in View.DataSetFromNav.LineTable.Rows)
			        {
				        string item = NavTable.GetItem(documentRow);
				        string bin = NavTable.GetBin(documentRow);
				        string variant = NavTable.GetVariant(documentRow);

				        bool foundMatch = false;
				        ItemVariantPair foundPair = null;

				        // A line qualifies when the plate has no bin, when the plate's bin equals
				        // the line's bin ignoring case, or when bin override is on and the line
				        // has no bin.
				        if(String.IsNullOrEmpty(lpDoc.BinCode) || 
					        lpDoc.BinCode.Equals(bin,StringComparison.CurrentCultureIgnoreCase) ||
					        (View.OverrideBin && String.IsNullOrEmpty(bin)))
				        {
					        decimal decLineQty, decQtyHandled, decQtyLeftToHandle;
					        View.getQuantitiesFromRow(documentRow, out decLineQty, out decQtyHandled, out decQtyLeftToHandle);
					        // Here the row values are read as line, handled, left. For example, 10
					        // - 3 - 4 = 3 needed. The value can be zero or negative and is still
					        // added to the totals.
					        decQtyNeeded = (decLineQty - decQtyHandled) - decQtyLeftToHandle;

					        // Existing keys are matched by comparing item number and variant code
					        // ignoring case, checking every key instead of using the dictionary
					        // lookup.
					        foreach(ItemVariantPair iPair in availableLpLines.Keys)
					        {
						        if (item.Equals(iPair.ItemNumber, StringComparison.InvariantCultureIgnoreCase) &&
							        variant.Equals(iPair.VariantCode, StringComparison.InvariantCultureIgnoreCase))
						        {
							        foundMatch = true;
							        foundPair = iPair;
						        }
					        }
					
					        if (foundMatch)
					        {
						        // Lines sharing an item and variant are summed. Two lines needing
						        // 3 and 2 become one entry of 5.
						        availableLpLines[foundPair] = availableLpLines[foundPair] + decQtyNeeded;
					        }
					        else
					        {
						        foundPair = new ItemVariantPair();
						        foundPair.ItemNumber = item;
						        foundPair.VariantCode = variant;
						        availableLpLines[foundPair] = decQtyNeeded;
					        }
				
				        }
			        }

			        // With no qualifying line the plate holds nothing for this bin. The error
			        // names the current bin and the plate, and the method returns without
			        // reloading.
			        if (availableLpLines.Count == 0)
			        {
				        HelperFunctions.ShowError(String.Format(resn.lp_28, View.GetCurrentBinCode(), lpDoc.LicenseNumber));
				        return;
			        }
			
			        // The selection form can set moveOn to false, which skips the assignment
			        // check, the processing and the reload.
			        if (View.NeedToShowLPSelectForm())
			        {
				        moveOn = LPDataManager.getInstance().showLPSelectForm(lpDoc, availableLpLines, false, View);
			        }

			        if (moveOn)
			        {
				        // An extension may supply an assignment check. If the check returns false
				        // the plate is not processed, but the data is still reloaded below.
				        IWMDMCheckLPAssignment assignCheckHandler = ExtensibilityManager.Instance.GetCustomAssignChecking(lpDoc, View.DataSetFromNav);
				        if (assignCheckHandler != null)
				        {
					        if (assignCheckHandler.PerformCheck(View) == false)
					        {
						        moveOn = false;
					        }
				        }

				        if (moveOn)
				        {
					        ShippingHandleLicensePlateDocument(lpDoc);
				        }

				        // Passing true makes the view close if the reload fails, instead of
				        // reporting the error.
				        ReloadDocumentData(true);
			        }
		        }
	        }
	        catch (Exception ex)
	        {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
	        }
        }

        /// <summary>
        /// Tries the standard item handler first. If it neither handled the scan nor found a row, a
        /// point-of-sale document gets a new line and any other document gets a "no line found"
        /// error. A handled scan is pushed through ShippingHandleUpdateLine. The result is false
        /// whenever the standard handler declined the scan or the update threw, even if a line was
        /// added.
        /// </summary>
        public override bool HandleItemBarcode(ItemBarcode itemBarcode)
        {
            Hashtable htKitParams = View.FormContext;

            //Get the standard behavior
            DataRow dataRow = null;

            decimal scannedQtyInBase = 0;
            decimal existingQtyInBase = 0;

            // This snapshot of the error count lets the "no line found" message appear only if no
            // other error was already shown for this scan.
            int startingErrors = HelperFunctions.CountOfErrorsShownToUser;

            bool barcodeHandled = View.StandardOnItemBarcodeHandler(View.DocumentDataGrid, ref itemBarcode, ref htKitParams, out dataRow, out scannedQtyInBase, out existingQtyInBase, false);

            if (barcodeHandled)
            {
            }
            else
            {
                //If its still null, create it
                if (dataRow == null)
                {
                    // Only point-of-sale documents allow an unmatched scan to create a line.
                    if (NavTable.GetIsPointOfSale(View))
                    {
                        // Without a scanned bin, a line is added only when bins are not required
                        // or are ignored. Otherwise the scan is dropped with no message.
                        if (View.CurrentBinBarcode == null)
                        {
                            if (View.BinsAreRequired == false || View.IgnoreBins == true)
                            {
                                addSalesLine(itemBarcode);
                            }
                        }
                        else
                        {
                            addSalesLine(itemBarcode);
                        }
                    }
                    else
                    {
                        if (HelperFunctions.CountOfErrorsShownToUser <= startingErrors)
                        {
                            HelperFunctions.ShowError(String.Format(resn.common_no_line_found_cannot_do_anything, (itemBarcode == null ? String.Empty : itemBarcode.OriginalBarcode)));
                        }
                    }
                }
            }

            if (barcodeHandled)
            {
                try
                {
                    int iKitLineNumber = 0;
                    int iKitDocLineNumber = 0;

                    NavTable navTable = View.DataSetFromNav.LineTable;

                    // Kit numbers are read only when both kit columns exist, and otherwise both
                    // stay 0. A DBNull value becomes an empty string, which Convert.ToInt32
                    // rejects with a FormatException that is caught below.
                    if (NavTable.ContainsColumn(navTable, "Kit Line No.", "Kit Document Line No."))
                    {
                        iKitLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Line No."]));
                        iKitDocLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Document Line No."]));
                    }
                    
                        // By default the line is sent the scanned plus the existing base quantity,
                        // so 2 scanned onto 5 existing gives 7. With CounterEntireLine only the
                        // scanned quantity is sent.
                        decimal add_qty_to_base = scannedQtyInBase + existingQtyInBase;

                        QuantityFormDefaultValues defaultQtyBehavior = View.CurrentFormDefaultBehavior;
                        if (defaultQtyBehavior != null)
                        {

                            if (defaultQtyBehavior.ScanQuantityBehavior == ScanQuantityBehavior.CounterEntireLine)
                            {

                                add_qty_to_base = scannedQtyInBase;
                            }
                        }


                    int iLineNo = Convert.ToInt32(NavTable.GetLineNo(dataRow));

                    // An exception from the update or the display refresh is reported and turns
                    // the result to false.
                    ShippingHandleUpdateLine(iLineNo, itemBarcode, add_qty_to_base, iKitLineNumber, iKitDocLineNumber);
                       View.UpdateDisplay(iLineNo);
                    
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                    barcodeHandled = false;
                }
            }


            return barcodeHandled;
        }

        /// <summary>
        /// Creates a new document line for a point-of-sale scan. It gathers missing lot or serial
        /// data, asks for a quantity unless the item is serial tracked or the mode is
        /// DefaultQuantity, then adds the line through m_mgr and refreshes it. Cancelling either
        /// dialog adds nothing, and exceptions go to the exception handler.
        /// </summary>
        private void addSalesLine(ItemBarcode bcItem)
        {
            try
            {
                bool bLot = (bcItem.LotTracked || bcItem.LotWarehouseTracked || bcItem.LotSaleTrackedOut);
                bool bSerialTracked = (bcItem.SerialTracked || bcItem.SerialWarehouseTracked || bcItem.SerialSaleTrackedOut);

                bool bProceedToEditLines = true;
                //Quantity to enter
                decimal decQty = 1;
                ScanQuantityBehavior scanningMode = ScanQuantityBehavior.CounterOneUp;

                // The initial mode and quantity are replaced by the form's default behavior for
                // this item.
                QuantityFormDefaultValues defaultBehavior = View.GetDefaultFormBehavior(bcItem);
                scanningMode = defaultBehavior.ScanQuantityBehavior;

                string sUserUnitOfMeasure = View.GetDefaultUOM(defaultBehavior, bcItem, null);
                // decQty is the default quantity in the default unit of measure. It is used as is
                // for serial-tracked items or DefaultQuantity mode, and otherwise only pre-fills
                // the quantity dialog.
                decQty = View.GetDefaultQuantityForScan(defaultBehavior, bcItem, null, sUserUnitOfMeasure);

                // The tracking dialog appears only for a lot-tracked item with an empty lot number
                // or a serial-tracked item with an empty serial number.
                if (((bLot && bcItem.LotNumber.Equals("")) ||
                    (bSerialTracked && bcItem.SerialNumber.Equals(""))))
                {
                    IWMDMItemTrackingQuantityForm lotSerialForm = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true, bLot, bSerialTracked, null, View.FormContext, bcItem);

                    // We dont want the user to change qty since we know 
                    // that we have only one to add so we will force that if we can
                    lotSerialForm.AllowQtyChange = false;

                    // OK copies serial, lot and expiration date into the barcode that then creates
                    // the line. Any other result stops the add.
                    if (lotSerialForm.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                    {
                        bcItem.SerialNumber = lotSerialForm.SerialNumber;
                        bcItem.LotNumber = lotSerialForm.LotNumber;
                        bcItem.ExpirationDate = lotSerialForm.ExpirationDate;
                    }
                    else
                    {
                        bProceedToEditLines = false;
                    }

                    // Only dialogs deriving from EnvironmentAwareForm are disposed here.
                    if (lotSerialForm is EnvironmentAwareForm)
                    {
                        (lotSerialForm as EnvironmentAwareForm).Dispose();
                        lotSerialForm = null;
                    }
                }

                if (bProceedToEditLines)
                {
                    // Serial-tracked items skip this dialog and keep decQty. Otherwise the flag is
                    // cleared and set again only if the dialog returns OK.
                    if (!bSerialTracked && scanningMode != ScanQuantityBehavior.DefaultQuantity)
                    {
                        bProceedToEditLines = false;
                        IWMDMEnterQuantityForm numberEntry = ExtensibilityManager.Instance.GetEnterQuantityDialog(bcItem.ItemNumber, bcItem.Description + bcItem.Description2, ConfigManager.Instance.GetAllowDecimals(), null, View.FormContext, bcItem);
                        numberEntry.Quantity = decQty;
                        numberEntry.MinValue = 0;
                        if (numberEntry is IWMDMQuantityValidation)
                        {
                            WMDMStandardFormBase.SetupQuantityValidationBehavior(View, numberEntry as IWMDMQuantityValidation);
                        }

                        if (numberEntry is IWMDMUnitOfMeasureSupport)
                        {
                            (numberEntry as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = sUserUnitOfMeasure;
                        }
                        if (numberEntry.ShowEnvironmentAwareDialog(View) == DialogResult.OK)
                        {
                            decQty = numberEntry.Quantity;
                            bProceedToEditLines = true;
                        }

                        if (numberEntry is EnvironmentAwareForm)
                        {
                            (numberEntry as EnvironmentAwareForm).Dispose();
                            numberEntry = null;
                        }
                    }

                    if (bProceedToEditLines)
                    {
                        // Uses the current bin and form context. The returned line number is the
                        // line that gets refreshed.
                        int iLineNo = m_mgr.addSalesLine(View.DataSetFromNav, bcItem, 
                            decQty, View.GetCurrentBinCode(), View.FormContext);
                        View.UpdateDisplay(iLineNo);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// Dispatches by barcode type through independent checks, so a barcode matching several
        /// types runs each matching handler in turn. Bin scans count only when bins are required,
        /// and plate and template scans only when license plating is enabled. Only the item handler
        /// changes the result, which is otherwise true.
        /// </summary>
        public override bool HandleBarcodeWorkflow(Barcode barcode)
        {
            bool returnResult = true;

            if (barcode is BinBarcode && View.BinsAreRequired == true)
            {
                HandleBinBarcode((BinBarcode)barcode);
                // Both bin handlers run for the same barcode: first the general one, then the
                // license plate one.
                HandleBinBarcodeForLicensePlate((BinBarcode)barcode);
            }

            if (barcode is ItemBarcode)
            {
                returnResult = HandleItemBarcode(barcode as ItemBarcode);
            }

            if (barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
            {
                LPBarcode lpBarcode = (LPBarcode)barcode;

                HandleLicensePlateScan(lpBarcode, 0);
            }

            if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
            {
                LPTemplateBarcode lpBarcode = (LPTemplateBarcode)barcode;
                HandleLPTemplateScan(lpBarcode);
            }

            // Only a screen showing a sales order switches to a scanned sales order.
            if (barcode is SalesBarcode && SalesBarcode is SalesBarcode)
            {
                // A different sales barcode clears the display, becomes the current document and
                // reloads without closing on error. The same one changes nothing.
                if (barcode != SalesBarcode)
                {
                    View.ClearDisplay();
                    SalesBarcode = (SalesBarcode)barcode;
                    ReloadDocumentData(false);
                }
            }

            if (barcode is TextOnlyBarcode)
            {
                HandleUnknownTextBarcode(barcode as TextOnlyBarcode);
            }

            return returnResult;
        }

        /// <summary>
        /// A manual quantity edit goes straight to the line update with both kit numbers 0, and
        /// dQtyToHandle becomes the line's quantity.
        /// </summary>
        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {
            ShippingHandleUpdateLine(iLineNumber, bcItem, dQtyToHandle, 0, 0);
        }

        /// <summary>
        /// Fetches the dataset for SalesBarcode.DocumentNumber through ShippingGetDataSet, rebuilds
        /// the grid columns and binds the line table. It then refreshes card view when shown, and
        /// the whole display with -1. On failure with closeOnError the view closes without
        /// reporting the exception; otherwise the exception is reported and the view stays open.
        /// </summary>
        public override void ReloadDocumentData(bool closeOnError)
        {
            try
            {
                Hashtable htParams = new Hashtable();
                htParams["doc_num"] = SalesBarcode.DocumentNumber;

                View.DataSetFromNav = null; //Avoid resource problems....

                View.DataSetFromNav = ShippingGetDataSet(htParams);

                DataGridManager.CreateStandardLineGridView(View, View.DocumentDataGrid);
                View.BindingSource.DataSource = View.DataSetFromNav.LineTable;
                View.DocumentDataGrid.DataSource = View.BindingSource;

                if (View.DisplayMode == DisplayMode.CardView && View.CardViewForm != null)
                {
                    View.CardViewForm.DataSetFromNav = View.DataSetFromNav;
                    View.CardViewForm.UpdateDisplay(View.LastSelectedLineNo);
                }
                View.UpdateDisplay(-1);

            }
            catch (Exception ex)
            {
                if (closeOnError)
                {
                    View.Close();
                }
                else
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }

        }

        /// <summary>
        /// Adds the entered quantity to the selected line's second row value and applies the lot,
        /// serial and expiry through ShippingHandleUpdateLine. It then returns the line's
        /// reservation entry for that lot or serial, or null if anything throws.
        /// </summary>
        public override ReservationEntry AddDocumentLineReservation(object sender, string itemNumber, string sVariantCode, string lotNumber, string serial, decimal userEnteredQuantity, string expiryDate)
        {
            ReservationEntry reservationEntry = null;
            try
            {
                DataRow dataRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                int iLineNo = NavTable.GetLineNo(dataRow);

                decimal decQty;
                decimal decLineQty;
                decimal decQtyHandled;


                View.getQuantitiesFromRow(dataRow, out decLineQty, out decQty, out decQtyHandled);

                decimal decQtyHandle = (decQty) + userEnteredQuantity;

                decimal decQtyLeft = decLineQty - decQtyHandled - decQtyHandle;

                // Under Prohibit a negative remainder throws. The catch below reports it, no
                // update is made and null is returned.
                if (View.CurrentFormDefaultBehavior.QuantityValidationBehavior == QuantityValidationBehavior.Prohibit)
                {
                    if (decQtyLeft < 0)
                    {
                        throw new Exception(resn.ship_4);
                    }
                }

                int iKitLineNumber = 0;
                int iKitDocLineNumber = 0;

                NavTable navTable = View.DataSetFromNav.LineTable;
                if (NavTable.ContainsColumn(navTable, "Kit Line No.", "Kit Document Line No."))
                {
                    iKitLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Line No."]));
                    iKitDocLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Document Line No."]));
                }

                var iBarcode = new ItemBarcode(itemNumber);
                iBarcode.VariantCode = sVariantCode;
                iBarcode.LotNumber = lotNumber;
                iBarcode.SerialNumber = serial;
                iBarcode.ExpirationDate = expiryDate;

                ShippingHandleUpdateLine(iLineNo, iBarcode, decQtyHandle, iKitLineNumber, iKitDocLineNumber);

                reservationEntry = View.DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(iLineNo, lotNumber, serial);

                View.UpdateDisplay(iLineNo);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

            return reservationEntry;
        }

        /// <summary>
        /// Sets the selected line's quantity to its second row value plus dChangeAmount, using a
        /// barcode built from the entry. For example, 5 existing with a change of -2 sends 3. The
        /// result is true only when a row is selected and the update did not throw.
        /// </summary>
        public override bool ChangeDocumentLineReservation(object sender, ReservationEntry entry, decimal dChangeAmount)
        {
            bool changedQuantity = false;
            //Identify the line record
            DataRow dataRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (dataRow != null)
            {
                int iLineNo = NavTable.GetLineNo(dataRow);
                string sCurrentBin = NavTable.GetBin(dataRow);

                int iKitLineNumber = 0;
                int iKitDocLineNumber = 0;

                NavTable navTable = View.DataSetFromNav.LineTable;
                if (NavTable.ContainsColumn(navTable, "Kit Line No.", "Kit Document Line No."))
                {
                    iKitLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Line No."]));
                    iKitDocLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Document Line No."]));
                }


                try
                {
                    decimal decQtyToAdd;
                    decimal decLineQty;
                    decimal decQtyExists;

                    View.getQuantitiesFromRow(dataRow, out decLineQty, out decQtyExists, out decQtyToAdd);

                    ShippingHandleUpdateLine(iLineNo, entry.createDefaultItemBarcode(), decQtyExists + dChangeAmount,
                        iKitLineNumber, iKitDocLineNumber);

                    changedQuantity = true;
                    View.UpdateDisplay(iLineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }

            return changedQuantity;
        }

        /// <summary>
        /// Subtracts the entry's base quantity, made positive and converted by QtyPerUOM, from the
        /// line's second row value. For example, QtyBase -24 with QtyPerUOM 12 on 5 existing sends
        /// 5 - 2 = 3. A QtyPerUOM of 0 throws DivideByZeroException, which is reported, and false
        /// is returned.
        /// </summary>
        public override bool RemoveDocumentLineReservation(object sender, ReservationEntry entry)
        {
            bool removedReservation = false;
            //Identify the line record
            DataRow dataRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);

            if (dataRow != null)
            {
                int iLineNo = NavTable.GetLineNo(dataRow);
                string sCurrentBin = NavTable.GetBin(dataRow);

                int iKitLineNumber = 0;
                int iKitDocLineNumber = 0;

                NavTable navTable = View.DataSetFromNav.LineTable;
                if (NavTable.ContainsColumn(navTable, "Kit Line No.", "Kit Document Line No."))
                {
                    iKitLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Line No."]));
                    iKitDocLineNumber = Convert.ToInt32(Convert.ToString(dataRow["Kit Document Line No."]));
                }

                try
                {
                    decimal decQtyToRemove;
                    decimal decLineQty;
                    decimal decQtyExists;

                    View.getQuantitiesFromRow(dataRow, out decLineQty, out decQtyExists, out decQtyToRemove);

                    ShippingHandleUpdateLine(iLineNo, entry.createDefaultItemBarcode(), decQtyExists - Math.Abs(entry.QtyBase) / entry.QtyPerUOM,
                        iKitLineNumber, iKitDocLineNumber);

                    removedReservation = true;
                    View.UpdateDisplay(iLineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }

            }

            return removedReservation;

        }
    }


    /// <summary>
    /// Warehouse shipment implementation of the shipping hooks, backed by ShippingDataManager.
    /// InitForm must run before any other member is used.
    /// </summary>
    public class WarehouseShipmentController : ShippingControllerBase
    {
        public WarehouseShipmentController(WMDMStandardFormBase salesForm) : base(salesForm) { }

        public override LPDocument.SourceDocument GetDefaultLicensePlateSourceType()
        {
            return LPDocument.SourceDocument.WarehouseShipment;
        }

        /// <summary>
        /// Sets the menu and quantity-behavior context, creates the data manager and shares it with
        /// the view, reads the bin settings, builds the menu and loads the document. The barcode is
        /// cast with as, so any other barcode type leaves SalesBarcode null and the reload's
        /// exception is reported.
        /// </summary>
        public override void InitForm(Barcode shipmentBarcode)
        {
            View.MenuFormContext = Common.MenuManagement.MenuForm.WarehouseShipment;
            View.CurrentFormForQuantityBehavior = FormForScanQuantity.Shipping;
            m_mgr = new ShippingDataManager();
            SalesBarcode = (shipmentBarcode as ShipmentBarcode);

            View.DataManager = m_mgr;

            ConfigManager config = ConfigManager.Instance;
            View.ConfigureCommon(config);
            // override_bin_shipping lets plates apply to lines that have no bin. ignore_bin_ship
            // lets point-of-sale lines be added without a scanned bin. Both default to false.
            View.OverrideBin = config.GetValueAsBool("override_bin_shipping", false);
            View.IgnoreBins = config.GetValueAsBool("ignore_bin_ship", false);


            View.InitializeStandardMenu();

            ReloadDocumentData(false);
        }

        /// <summary>
        /// Processes the plate against the loaded dataset. The bin comes from
        /// LPDataManager.getBinToUse, given the current bin and the plate's bin, and the wait
        /// cursor is shown while it runs.
        /// </summary>
        public override void ShippingHandleLicensePlateDocument(LPDocument lpDoc)
        {
            CommonFunctions.ShowWaitCursor();
            m_mgr.processShipmentLPScan(View.DataSetFromNav, LPDataManager.getBinToUse(View.GetCurrentBinCode(), 
                lpDoc.BinCode), lpDoc, View.OverrideBin);
            CommonFunctions.ShowDefaultCursor();
        }

        /// <summary>
        /// Sends the new quantity with the current bin and the number of the plate being added to,
        /// or an empty string when there is none.
        /// </summary>
        public override void ShippingHandleUpdateLine(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle, int iKitLineNumber, int iKitDocLineNumber)
        {
            CommonFunctions.ShowWaitCursor();
            m_mgr.updateShipmentLine(View.DataSetFromNav, iLineNumber, bcItem, dQtyToHandle, View.GetCurrentBinCode(),
                View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber, View.FormContext);
            CommonFunctions.ShowDefaultCursor();
        }

        public override NavDataSet ShippingGetDataSet(Hashtable htParams)
        {
            // Loads the warehouse shipment through the generic data event. htParams carries
            // doc_num.
            return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMShippingMgmt_getWhseShipment, htParams, false);
        }

        /// <summary>
        /// Ends any open license plating, then sends a generic event for the document. When
        /// SalesBarcode has no document number, the view's standard document number is used
        /// instead.
        /// </summary>
        public override void HandleClosing(CancelEventArgs e)
        {
            EndupCurrentLicensePlating();

            Hashtable htParams = new Hashtable();
            string documentNo = SalesBarcode.DocumentNumber;
            if (string.IsNullOrEmpty(documentNo))
            {
                documentNo = View.GetStandardDocumentNumber();
            }
            htParams["doc_num"] = documentNo;
            htParams["Document Type"] = 7320;
            MiscDataManager.getInstance().GenericEvent(971, htParams);

        }
    }
}
