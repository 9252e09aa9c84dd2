using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using System.ComponentModel;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.LicensePlating;
using LPDoc=SOLRIFEN.WMDM.LicensePlating.LPDocument;
using SOLRIFEN.WMDM.Resources;
using log4net;
using SOLRIFEN.WMDM.Common.Printing;
namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// Controller for the warehouse receipt screen. It loads the document lines, routes each scan
    /// by barcode type and writes received quantities through ReceivingDataManager.
    /// </summary>
    public class WarehouseReceiptController : WMDMStandardController
    {
        // reference to the WhseRecDatamanager.
        protected ReceivingDataManager m_mgr;
        /// <summary>
        /// The barcode the screen was opened or switched with. Its type decides which lookup key
        /// receives the number when data is fetched.
        /// </summary>
        public Barcode SourceBarcode { get; set; }

        /// <summary>
        /// Idea is to keep track of the WSTRecHeader value since this will indicate whether a warehouse receipt 
        /// is directed or not which has implications for the form
        /// </summary>
        private bool m_bDirected;

        public WarehouseReceiptController(WMDMStandardFormBase receiveForm)
            : base(receiveForm)
        {
        }

        public override LPDoc.SourceDocument GetDefaultLicensePlateSourceType()
        {
            // License plates built on this screen take the warehouse receipt as their source
            // document.
            return LPDoc.SourceDocument.WarehouseReceipt;
        }

        /// <summary>
        /// Initialize the receive form by instantiating the DataManager, configuring various controls
        /// Also fetches the data for the newly instantiated formed to work with.<br />
        /// The form unfortunately cannot be optimized to run in two scenarios but is instead set up
        /// to run once for context and then another time for the specific item/variant/lot line item requested.<br />
        /// The reason for this situation is due to the capabilities of NAV. If NAV 5.0 was fully web-services compliant
        /// we could in theory call into the second form without instantiating the first form and act as if we landed
        /// directly on the right spot that was needed, but unfortunatey until the web-services made it possible for us to 
        /// be able to make that calls and gets of all necessary data prior to launching the form we have to first launch the
        /// form and then launch into the second form to accomplish more prescriptive item handling tasks
        /// </summary>
        /// <param name="sourceBarcode">The barcode being searched for</param>
        public override void InitForm(Barcode sourceBarcode)
        {
            // when we do the standard on load
            // we need a way to get to the items from the licenseplate
            // so we do that in the menu.load event which looks at the input barcode and
            // dispatches it appropriately
            
            // setting the context
            View.MenuFormContext = MenuForm.WarehouseReceipt;

            // asking to wait for the input quantity. this is the quantity that the previous
            // context form asked for
            View.CurrentFormForQuantityBehavior = FormForScanQuantity.WarehouseReceipt;
            
            // instantiating the WhseRecDataManager
            m_mgr = new ReceivingDataManager();
            // The view gets the data manager before any data is fetched.
            View.DataManager = m_mgr;
            // Must be set before ReloadDocumentData, which reads it to find the document number.
            SourceBarcode = sourceBarcode;
            // init global config for this form's context
            var config = ConfigManager.Instance;

            // get the value of WSTRecHeader(location.directed_put_away_and_pick from the config manager)
            m_bDirected = config.GetDirectedPicksAndPutAways();

            // configuring the data management
            View.ConfigureCommon(config);
            // ignore bins //On post source doc
            View.IgnoreBins = config.GetValueAsBool("ignore_bin_rec", false);

            // allow overriding the bin
            View.OverrideBin = config.GetValueAsBool("override_bin_receiving", false);
            // initializing standard menu
            View.InitializeStandardMenu();
            // setting all the ctrols to false
            View.SetAllControlStates(false);
            // fetching the warehouse receipt the user searched for
            ReloadDocumentData(false);
            
        }


        public override void HandleLicensePlateScan(LPBarcode licensePlate, int optionalSpecificLineNo)
        {
            // The line number is ignored, so every line on the receipt is considered for the
            // plate.
            HandleLicensePlateScan(licensePlate);
        }
        /// <summary>
        /// This will try to take the information off a licenseplate and automatically do as much as it can with the
        /// information to add the license plate to the open warehouse receipt.  If the license plate has multiple items on it that cannot
        /// be auto-added, we will ask the user for what to do next.
        /// </summary>
        /// <param name="bcLicensePlate">The license plate barcode</param>
        public void HandleLicensePlateScan(LPBarcode bcLicensePlate)
        {
            // Filled in by CheckScannedLicensePlate through the out argument.
            LPDoc licensePlate = null;
            try
            {
                bool bAllowDualAssignment = false;
                //If its a valid license plate, then parse it and add it
                bool bValidLicensePlate =
                    CheckScannedLicensePlate(bcLicensePlate.LicenseNumber, out licensePlate, out bAllowDualAssignment, true);
                if (bValidLicensePlate)
                {
                    // determine the lines and quantities and fields to populate.  This will determine how to interact with the
                    // core servive(add/remove) the line
                    Dictionary<ItemVariantPair, decimal> processedLineItems = new Dictionary<ItemVariantPair, decimal>();
                    decimal remainingQty = 0;
                    // A line counts when the plate has no bin, when the plate's bin equals the
                    // line's bin (ignoring case), or when bin override is on and the line has no
                    // bin.
                    foreach (DataRow receiptLineRow in View.DataSetFromNav.LineTable.Rows)
                    {
                        //Grab out the Bin, quantity, item, and variant code
                        String sItem = NavTable.GetItem(receiptLineRow);
                        String sBin = NavTable.GetBin(receiptLineRow);
                        string sVariant = NavTable.GetVariant(receiptLineRow);
                        //only considering those receipts that do not yet have a bin
                        if (String.IsNullOrEmpty(licensePlate.BinCode) || licensePlate.BinCode.Equals(sBin, StringComparison.CurrentCultureIgnoreCase)
                            || (View.OverrideBin && String.IsNullOrEmpty(sBin))
                            )
                        {
                            decimal receiptLineQty, putAwayReceiveQty, pickShipQty;
                            //If it's in the right location, then find out how many of this thing its doing
                            View.getQuantitiesFromRow(receiptLineRow, out receiptLineQty, out putAwayReceiveQty, out pickShipQty);
                            // Remaining quantity is the document quantity less what is already put
                            // away/received and picked/shipped. For example, 10 on the line, 3
                            // received and 2 shipped leaves 5. It is summed as computed, without
                            // clamping.
                            remainingQty = receiptLineQty - (putAwayReceiveQty + pickShipQty);
                            bool existing = false;
                            ItemVariantPair key = null;
#region GetTheKeyItemSet
                            //Update the item variant list
                            foreach (ItemVariantPair ivPair in processedLineItems.Keys)
                            {
                                //Is this the same item/variant
                                // Only process one line item at a time
                                if (sItem.Equals(ivPair.ItemNumber,StringComparison.InvariantCultureIgnoreCase) && sVariant.Equals(ivPair.VariantCode,StringComparison.InvariantCultureIgnoreCase))
                                {
                                    existing = true;
                                    key = ivPair;

                                }
                            }

                            //If it exists, update its quantity
                            if (existing)
                            {                                
                                // Lines with the same item and variant add up. For example, two
                                // lines for the same item with 5 and 3 remaining give one entry of
                                // 8.
                                processedLineItems[key] = (processedLineItems[key]) + remainingQty;
                            }
                            else //new key location.  Add it with the quantity
                            {
                                key = new ItemVariantPair
                                                       {
                                                           ItemNumber = sItem,
                                                           VariantCode = sVariant
                                                       };
                                processedLineItems[key] = remainingQty;
                            }
#endregion // GetTheKeyItemSet
                        }
                    }

                    //if processedLineItems is 0, then we have no unprocessed lines, so throw an error to the user
                    if (processedLineItems.Count == 0)
                    {
                        // show a message to indicate that the license plate could not be processed
                        HelperFunctions.ShowError(String.Format(resn.lp_28, View.GetCurrentBinCode(), licensePlate.LicenseNumber));
                        return;
                    }
                    
                    {
                        //Lets see if we need to show the Form
                      bool bShowForm=  View.NeedToShowLPSelectForm();
                        //Show the form that lets the user change the parameters or preview what will have to be 
                        //putawayAutomatically
                      if(bShowForm==true)
                        bValidLicensePlate = LPDataManager.getInstance().showLPSelectForm(licensePlate, 
                                                                                          processedLineItems, 
                                                                                          true,
                                                                                          View);
                    }

                    // This holds the select form's answer when that form was shown; otherwise it
                    // is still true from the scan check.
                    if (bValidLicensePlate)
                    {
                        CommonFunctions.ShowWaitCursor();
                        //Add the licenseplate
                        m_mgr.processReceiptLPScan(View.DataSetFromNav,
                                                   LPDataManager.getBinToUse(View.GetCurrentBinCode(),
                                                                             licensePlate.BinCode),
                                                   licensePlate, View.OverrideBin);

                        // Reloads with closeOnError true, so a failed fetch after processing the
                        // plate closes the form instead of reporting the error.
                        ReloadDocumentData(true);
                        CommonFunctions.ShowDefaultCursor();
                    }
                }
            }
            catch (Exception e)
            {
                // Every failure is reported through the handler and nothing is rethrown.
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
        }
        public override void ReloadDocumentData(bool closeOnError)
        {
            // The number comes from a document barcode. For any other barcode, including an item
            // barcode, it comes from the view.
            var receiptnumber = (SourceBarcode is DocumentBarcode) ? (SourceBarcode as DocumentBarcode).DocumentNumber : string.Empty;
            if (string.IsNullOrEmpty(receiptnumber))
            {
                receiptnumber = View.GetStandardDocumentNumber();
            }
            getReceiptData(receiptnumber,closeOnError);
        }

        /// <summary>
        /// Called by the WMDMMenuForm.cs to changed and/or setup the current form
        /// </summary>
        /// <param name="sourceBarcode">The barcode to get the document associated with</param>
        public void getReceiptData(Barcode sourceBarcode)
        {
            // Set before the lookup because getReceiptData reads the type of SourceBarcode to pick
            // which key receives the number.
            SourceBarcode = sourceBarcode;
            if (sourceBarcode is ItemBarcode || sourceBarcode is DocumentBarcode)
            {
                // An item barcode passes its item number in place of a document number.
                getReceiptData(sourceBarcode is ItemBarcode ? (sourceBarcode as ItemBarcode).ItemNumber : (sourceBarcode as DocumentBarcode).DocumentNumber,false);
            }
            else
            {
                // SourceBarcode has already been replaced when this throws.
                throw new Exception(String.Format("Unexpected barcode [{0}]", sourceBarcode.OriginalBarcode));
            }
        }

        /// <summary>
        /// Gets the data from the NAV-side based on the original input we found.
        /// </summary>
        /// <param name="documentNo">The number of the warehouse receipt</param>
        private void getReceiptData(string documentNo, bool bCloseOnError)
        {
            try
            {

                // Only the key that matches the barcode's type carries the number, and the others
                // are empty strings. When SourceBarcode is none of these types, only doc_num
                // carries it.
                Hashtable htDataToRetrieve = new Hashtable();
                htDataToRetrieve["receipt_number"] = (SourceBarcode is ReceiptBarcode ? documentNo : string.Empty);
                htDataToRetrieve["po_number"] = (SourceBarcode is PurchaseBarcode ? documentNo : string.Empty);
                htDataToRetrieve["transfer_number"] = (SourceBarcode is TransferBarcode ? documentNo : string.Empty);
                htDataToRetrieve["item_number"] = (SourceBarcode is ItemBarcode ? documentNo : string.Empty);
                htDataToRetrieve["sales_number"] = (SourceBarcode is SalesBarcode ? documentNo : string.Empty);
                htDataToRetrieve["doc_num"] = documentNo;

                View.DataSetFromNav = MiscDataManager.getInstance().getDataSet(MiscDataManager.DataOp.ReceivingDataFetch, htDataToRetrieve, false);
                DataGridManager.CreateStandardLineGridView(View, View.DocumentDataGrid);
                View.BindingSource.DataSource = View.DataSetFromNav.LineTable;
                View.DocumentDataGrid.DataSource = View.BindingSource;

                // set the linetable to the cardview control.
                if (View.DisplayMode == DisplayMode.CardView && View.CardViewForm != null)
                {
                    View.CardViewForm.DataSetFromNav = View.DataSetFromNav;
                    View.CardViewForm.UpdateDisplay(View.LastSelectedLineNo);
                }

                View.UpdateDisplay(-1); // -1 triggers UpdateLicensePlateInformation()

            }
            catch (Exception e)
            {

                // With closeOnError the form closes without the exception being reported.
                // Otherwise the exception is reported and the form stays open.
                if (bCloseOnError)
                {
                    View.Close();
                }
                else
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                }
            }
        }

        /// <summary>
        /// Used when an item is scanned on the WhseReceipt form
        /// </summary>
        /// <param name="itemBarcode"></param>
        public override bool HandleItemBarcode(ItemBarcode itemBarcode)
        {
            //local declarations of variables and whatnot
            Hashtable htContext = View.FormContext;
            DataRow row = null;

            // used to return the default quantitites to be used on the row that was found
            decimal qtyReceivable = 0;
            decimal qtyScanned = 0;

            // The error count is captured first so the "no line" message appears only when the
            // standard handler has not already shown its own error.
            int countOfErrors = HelperFunctions.CountOfErrorsShownToUser;
            bool BarcodeHandled = View.StandardOnItemBarcodeHandler(View.DocumentDataGrid, ref itemBarcode, ref htContext, out row, out qtyScanned, out qtyReceivable, false);

            // no qty means no line, so fail.
            if (row == null && !BarcodeHandled && HelperFunctions.CountOfErrorsShownToUser <= countOfErrors)
            {
                HelperFunctions.ShowError(string.Format(resn.common_no_line_found_cannot_do_anything, itemBarcode == null ? string.Empty : itemBarcode.OriginalBarcode));
            }

            if (BarcodeHandled)
            {
                // The handler's receivable quantity plus the scanned quantity gives the line's new
                // total. For example, 4 plus 1 scanned gives 5. Under SalesReceiveToShip only the
                // scanned 1 is used.
                decimal newReceivedQty = qtyScanned + qtyReceivable;

                // if in sales receive, qty to ship, then the qty to dispose should be ignored
                // only the qty to ship parameter will be used
                var defaultBehavior = View.CurrentFormDefaultBehavior;
                if (defaultBehavior != null && defaultBehavior.ScanQuantityBehavior == ScanQuantityBehavior.SalesReceiveToShip)
                {
                    newReceivedQty = qtyScanned;
                }
                int iLineNo = NavTable.GetLineNo(row);
                
                CommonFunctions.ShowWaitCursor();
                // The quantity passed is the line's new total, not an increment. The plate number
                // is an empty string when no plate is being added to.
                m_mgr.updateWhseRcptLine(View.DataSetFromNav, iLineNo, itemBarcode, 
                                         newReceivedQty, //row.Current quantity + new scanned quantity
                                         View.GetCurrentBinCode(), htContext,
                                         View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);
                
                View.UpdateDisplay(iLineNo);
                CommonFunctions.ShowDefaultCursor();
            }

            return BarcodeHandled;
        }

        /// <summary>
        /// Handles the workflow of individual barcodes located by the scanner when the warehouse receipt form is displayed
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        public override bool HandleBarcodeWorkflow(Barcode barcode)
        {
            // Starts true, so scans other than item barcodes always report as handled, including
            // ignored ones.
            bool barcodeHandled = true;
            // Bin scans are ignored when bins are not required. When they are required, the bin is
            // applied to the document first and then to the license plate.
            if (barcode is BinBarcode && View.BinsAreRequired)
            {
                HandleBinBarcode((BinBarcode)barcode);
                HandleBinBarcodeForLicensePlate((BinBarcode)barcode);
            } 
            
            if (barcode is ItemBarcode)
            {
                barcodeHandled = HandleItemBarcode(barcode as ItemBarcode);
            }

            // License plate scans are ignored unless license plating is enabled.
            if (barcode is LPBarcode && HelperFunctions.IsLicensePlatingEnabled())
            {
                LPBarcode lpBarcode = (LPBarcode)barcode;
                HandleLicensePlateScan(lpBarcode);
            }

            if (barcode is LPTemplateBarcode && HelperFunctions.IsLicensePlatingEnabled())
            {
                LPTemplateBarcode templateBarcode = (LPTemplateBarcode)barcode;
                HandleLPTemplateScan(templateBarcode);
            }
            if (barcode is TextOnlyBarcode)
            {
                HandleUnknownTextBarcode(barcode as TextOnlyBarcode);
            }
            return barcodeHandled;
        }

        public override void ChangeQuantityOnRow(DataRow row)
        {
            //Try to determine the default values
            decimal qtyOnDocument;
            decimal putAwayReceiveQty;
            decimal pickShipQty;
 
            View.getQuantitiesFromRow(row, out qtyOnDocument, out putAwayReceiveQty, out pickShipQty);
            // The maximum for the dialog subtracts only the picked/shipped quantity, because the
            // dialog sets the line's new received total rather than adding to it. For example, 10
            // on the document with 2 shipped allows up to 8.
            decimal qtyReceivable = qtyOnDocument - pickShipQty;
 
            bool bRequireLotNumber = View.requirelotNumbers(row);
            bool bRequireSerialNumber = View.requiresSerialNumbers(row);
            int iLineNo = NavTable.GetLineNo(row);
            // Unscanned lines cannot have their quantity changed, so every step below runs only
            // for a scanned line.
            bool bLineScanned = GetLineScannedStatus(row);
            if (!bLineScanned)
            {
                ShowLineNotScannedError();
                return;
            }

            ItemBarcode itemBarcode = new ItemBarcode(NavTable.GetItem(row));
            itemBarcode.BinCode = NavTable.GetBin(row);
            itemBarcode.VariantCode = NavTable.GetVariant(row);
            itemBarcode.LotNumber = NavTable.GetLot(row);
            itemBarcode.SerialNumber = NavTable.GetSerial(row);
            
            MiscDataManager.getInstance().UpdateItemDetails(itemBarcode);
            

            // Replaced at once by the form's default behavior.
            ManualQuantityBehavior manualQuantityBehavior = ManualQuantityBehavior.ReceiveToShipQty;
            QuantityFormDefaultValues quantityFormDefaultValues = View.GetDefaultFormBehavior(itemBarcode);
            manualQuantityBehavior = quantityFormDefaultValues.ManualQuantityBehavior;
            
            // because sales orders are based in sales UOM, convert the maximum and default quantities to the sales UOM if necessary
            string defaultUOM = View.GetDefaultUOM(quantityFormDefaultValues, itemBarcode, row);
            decimal newDefaultQtyToShow = View.GetDefaultQuantityForManual(quantityFormDefaultValues, row, defaultUOM);
            // This keeps the default shown in the dialog, while newDefaultQtyToShow later takes
            // the entered value.
            decimal qty = newDefaultQtyToShow;
            // check if the default values need conversion
            if (manualQuantityBehavior == ManualQuantityBehavior.ShipQty ||
                manualQuantityBehavior == ManualQuantityBehavior.ReceiveToShipQty)
            {
                // Only the ship-based behaviors convert the maximum into the default unit of
                // measure. All other behaviors compare against the line's own unit of measure.
                qtyReceivable  = View.GetConvertedQuantity(itemBarcode.ItemNumber, qtyReceivable, NavTable.GetUOM(row), defaultUOM);
            }
            bool bShowChangeQuantityForm = true;
            
            bool bGenerateTIRec = ConfigManager.Instance.GetValueAsBool("gen_ti_rec", false);
            // A tracked line goes through lot auto-creation and the quantity dialog only when it
            // needs lots, nothing is received yet and gen_ti_rec is on. All other tracked lines
            // open the item tracking form instead.
            if (bRequireLotNumber || bRequireSerialNumber)
            {
                ItemBarcode tempItem = new ItemBarcode(NavTable.GetItem(row));
                tempItem.VariantCode = NavTable.GetVariant(row);
                tempItem.LotTracked = bRequireLotNumber;
                tempItem.SerialTracked = bRequireSerialNumber;
                //If its the first time they are receiving a lot item and its allowed create the lot
                if (bRequireLotNumber && putAwayReceiveQty == 0 &&
                    bGenerateTIRec == true && bLineScanned == true)
                {
                    //Auto-Create Lots/Serials of line and license plate if enabled
                    if (putAwayReceiveQty == 0)
                    {
                        if (bGenerateTIRec)
                        {
                            // Lots and serials are created before the quantity dialog opens.
                            View.AutoCreateLotSerialIfNeeded(tempItem, row);
                        }
                    }                    
                    
                    if (manualQuantityBehavior != ManualQuantityBehavior.AllQty)
                    {

                        IWMDMEnterQuantityForm enterQtyDlg = ExtensibilityManager.Instance.GetEnterQuantityDialog(NavTable.GetItem(row),
                                                                                                             NavTable.GetDescription(row),
                                                                                                             ConfigManager.Instance.GetAllowDecimals(),
                                                                                                             row,
                                                                                                             View.FormContext,
                                                                                                             itemBarcode);
                        enterQtyDlg.Quantity = qty; // setting the default quantity. prior to the v5.0 changes, the number displayed was the number they scanned                                 
                        enterQtyDlg.MinValue = 0; // need to make sure the receipt can never go below 0
                        enterQtyDlg.MaxValue = qtyReceivable;
                        if (enterQtyDlg is IWMDMQuantityValidation)
                        {
                            WMDMStandardFormBase.SetupQuantityValidationBehavior(View, enterQtyDlg as IWMDMQuantityValidation);
                        }
                        if (enterQtyDlg is IWMDMUnitOfMeasureSupport)
                        {
                            (enterQtyDlg as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                        }
                        // A cancelled dialog leaves the line unchanged.
                        if (enterQtyDlg.ShowEnvironmentAwareDialog(View) != DialogResult.OK)
                        {
                            bShowChangeQuantityForm = false;
                        }
                        else
                        {
                            newDefaultQtyToShow = enterQtyDlg.Quantity;
                        }
                        // Only dialogs that are forms are disposed here.
                        if (enterQtyDlg is EnvironmentAwareForm)
                        {
                            (enterQtyDlg as EnvironmentAwareForm).Dispose();
                        }
                    }
                    else
                    {
                        // With AllQty no dialog is shown and the quantity is set to 1.
                        newDefaultQtyToShow = 1;
                    }
                    if (bShowChangeQuantityForm)
                    {
                        try
                        {
                            // The item carries the variant and tracking flags but no lot or
                            // serial.
                            HandleChangeQuantity(iLineNo, tempItem, newDefaultQtyToShow);
                            View.UpdateDisplay(iLineNo);
                        }
                        catch (Exception e)
                        {
                            ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                        }
                    }
                }
                else
                {
                    //This is a receive and we need to post to provide lot numbers and/or serial numbers to our warehouse entries before bloading.
                    //If it's a ship we don't need to worry about provinding this since all of this is processed on a shipment and we don't need to post every time
                    //they do a ship.
                    View.ShowItemTrackingForm(row, true, false, ExpiryDateOption.Skip,
                        bLineScanned, true, bLineScanned, bGenerateTIRec, qty, defaultUOM);
                }
            }
            else
            {
                if (manualQuantityBehavior != ManualQuantityBehavior.AllQty)
                {
                    IWMDMEnterQuantityForm enterQtyDlg = ExtensibilityManager.Instance.GetEnterQuantityDialog(NavTable.GetItem(row),
                                                                                              NavTable.GetDescription(row),
                                                                                              ConfigManager.Instance.GetAllowDecimals(),
                                                                                              row,
                                                                                              View.FormContext,
                                                                                              itemBarcode);
                    enterQtyDlg.Quantity = qty; // setting the default quantity. prior to the v5.0 changes, the number displayed was the number they scanned                  
                    enterQtyDlg.MinValue = 0;
                    enterQtyDlg.MaxValue = qtyReceivable;
                    
                    if (enterQtyDlg is IWMDMQuantityValidation)
                    {
                        WMDMStandardFormBase.SetupQuantityValidationBehavior(View, enterQtyDlg as IWMDMQuantityValidation);
                    }
                    if (enterQtyDlg is IWMDMUnitOfMeasureSupport)
                    {
                        (enterQtyDlg as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                    }
                    if (enterQtyDlg.ShowEnvironmentAwareDialog(View) != DialogResult.OK)
                    {
                        bShowChangeQuantityForm = false;
                    }
                    else
                    {
                        newDefaultQtyToShow = enterQtyDlg.Quantity;

                    }
                    if (enterQtyDlg is EnvironmentAwareForm)
                    {
                        (enterQtyDlg as EnvironmentAwareForm).Dispose();
                    }
                }
                else
                {
                    newDefaultQtyToShow = 1;
                }
                if (bShowChangeQuantityForm)
                {
                    try
                    {
                        // No item barcode is passed for an untracked line.
                        HandleChangeQuantity(iLineNo, null, newDefaultQtyToShow);
                        View.UpdateDisplay(iLineNo);
                    }
                    catch (Exception e)
                    {
                        ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                    }
                }
            }
            // This runs after every path past the scanned check, including a cancelled dialog.
            UpdateLicensePlateBinWhenChangeQty(row);

        }

        /// <summary>
        /// Handles a change of quantity requested by a receiving
        /// User happens to be the same on receipt but may actually be the same as the ship when in ship get scenarios
        /// </summary>
        /// <param name="iLineNumber">The line to be changed quantity wise</param>
        /// <param name="bcItem">The parameterized item for the given change</param>
        /// <param name="dQtyToHandle">The new quantity to set on the line</param>
        public override void HandleChangeQuantity(int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle)
        {
            // dQtyToHandle replaces the line's received quantity. Callers pass the current
            // quantity plus or minus the change.
            CommonFunctions.ShowWaitCursor();
            m_mgr.updateWhseRcptLine(View.DataSetFromNav, iLineNumber, bcItem, dQtyToHandle, View.GetCurrentBinCode(),
                                     View.FormContext,
                                     View.LicensePlateAddTo == null ? "" : View.LicensePlateAddTo.LicenseNumber);
            CommonFunctions.ShowDefaultCursor();
        }

        #region Document Line Reservation Functions
        public override SOLRIFEN.WMDM.Common.ReservationEntry AddDocumentLineReservation(object sender, string item, string variant, string lot, string serial, decimal quantity, string expiryDate)
        {
            ReservationEntry createdEntry = null;
            try
            {
                // The line comes from the selected grid row, not from the item argument, so that
                // row must be the line the entry belongs to.
                DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
                var lineNo = NavTable.GetLineNo(row);

                // have to add to the existing qty because we're not getting the already scanned qty from the context
                decimal pickShipQty = 0;
                decimal putAwayReceiveQty = 0;
                decimal qtyOnDocument = 0;
                View.getQuantitiesFromRow(row, out qtyOnDocument, out putAwayReceiveQty, out pickShipQty);
                decimal putAwayQtyForLine = putAwayReceiveQty;
                putAwayQtyForLine = putAwayQtyForLine + quantity;
                // The new total is checked against the open quantity. For example, 10 on the
                // document, 2 shipped, 3 received and 2 added gives 3 left. With 4 on the document
                // the result is -1, which raises the error under that validation behavior.
                decimal newQty = qtyOnDocument - pickShipQty - putAwayQtyForLine; // qty check

                if (newQty < 0 &&
                    View.CurrentFormDefaultBehavior.QuantityValidationBehavior == QuantityValidationBehavior.ShowErrorIfGreaterThanAllowedQty)
                {
                    throw new Exception(resn.receive_5);
                }
                
                ItemBarcode itemBarcode = new ItemBarcode(item);
                itemBarcode.VariantCode = variant;
                itemBarcode.LotNumber = lot;
                itemBarcode.SerialNumber = serial;
                itemBarcode.ExpirationDate = expiryDate;
                
                HandleChangeQuantity(lineNo, itemBarcode, putAwayQtyForLine);
                // The entry is looked up by lot or serial after the update. The method returns
                // null when any step throws.
                createdEntry = View.DataSetFromNav.LineTable.GetReservationEntryBySerialOrLot(lineNo, lot, serial);
                View.UpdateDisplay(lineNo);
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
            return createdEntry;
        }

        public override bool ChangeDocumentLineReservation(object sender, SOLRIFEN.WMDM.Common.ReservationEntry entry, decimal dChangeAmount)
        {
            DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            // With no selected row nothing changes and true is still returned.
            if (row != null)
            {
                var lineNo = NavTable.GetLineNo(row);
                try
                {
                    decimal qtyOnDocument, putAwayReceiveQty, pickShipQty;
                    View.getQuantitiesFromRow(row, out qtyOnDocument, out putAwayReceiveQty, out pickShipQty);
                    // The change is added to the current received quantity, so a negative amount
                    // lowers it.
                    HandleChangeQuantity(lineNo, entry.createDefaultItemBarcode(), putAwayReceiveQty + dChangeAmount);
                    View.UpdateDisplay(lineNo);
                }
                catch (Exception e)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                    return false;
                }
            }
            return true;
        }

        public override bool RemoveDocumentLineReservation(object sender, SOLRIFEN.WMDM.Common.ReservationEntry entry)
        {
            // need to update bins when line is removed since we use bins to determine
            // behavior in receive to ship.

            DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            if (row != null)
            {
                var lineNo = NavTable.GetLineNo(row);
                try
                {
                    decimal qtyOnDocument, putAwayReceiveQty, pickShipQty;
                    View.getQuantitiesFromRow(row, out qtyOnDocument, out putAwayReceiveQty, out pickShipQty);
                    // QtyBase divided by QtyPerUOM turns the entry's base quantity into the line's
                    // unit. For example, 24 base at 12 per unit takes 2 off. A QtyPerUOM of zero
                    // throws, which the catch reports before returning false.
                    HandleChangeQuantity(lineNo, entry.createDefaultItemBarcode(),putAwayReceiveQty - (entry.QtyBase/entry.QtyPerUOM));
                    View.UpdateDisplay(lineNo);
                }
                catch (Exception e)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
                    return false;
                }
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Unknown codes are routed to HandleUnknownTextBarcode rather than rejected with an error.
        /// </summary>
        public override bool GetShowErrorOnUnknownBarcode()
        {
            return false;
        }

        public override void HandleUnknownTextBarcode(TextOnlyBarcode textOnlyBarcode)
        {
            // handle unknown barcode
            UnknownBarcodeManager unknownBarcodeManager = new UnknownBarcodeManager(this);
            // Uses the configured unknown-barcode behavior for receiving.
            unknownBarcodeManager.HandleUnknownBarcode(textOnlyBarcode, ConfigManager.Instance.GetReceiveUnknownBarcodeBehavior(), true);
        }
        

        /// <summary>
        /// The order is auto-post when configured, then end license plating, then raise the closing
        /// event.
        /// </summary>
        public override void HandleClosing(CancelEventArgs e)
        {
            var bIsAutoPostEnabled = ConfigManager.Instance.GetValueAsBool("auto_post_receive", false);
            if (bIsAutoPostEnabled)
            {                
                postWarehouseReceipt();                
            }
            EndupCurrentLicensePlating();
            Hashtable htContext = new Hashtable();
            
            // The number is found the same way as in ReloadDocumentData.
            string receiptnumber = (SourceBarcode is DocumentBarcode) ? (SourceBarcode as DocumentBarcode).DocumentNumber : string.Empty;
            if (string.IsNullOrEmpty(receiptnumber))
            {
                receiptnumber = View.GetStandardDocumentNumber();
            }
            htContext["doc_num"] = receiptnumber;
            htContext["Document Type"] = Printing.SourceDocumentType.WarehouseReceipt;

            MiscDataManager.getInstance().GenericEvent(MiscDataManager.DataOp.ReceivingFormClosing, htContext);
            
        }
        

        /// <summary>
        /// Post the warehouse receipt on the NAV side
        /// </summary>
        private void postWarehouseReceipt()
        {
            CommonFunctions.ShowWaitCursor();
            
            // The document number is taken through the view from the selected grid row.
            DataRow row = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
            string documentNum = View.GetStandardDocumentNumber(row);

            m_mgr.PostWarehouseReceipt(documentNum);
            
            CommonFunctions.ShowDefaultCursor();            
        }
    }
}
