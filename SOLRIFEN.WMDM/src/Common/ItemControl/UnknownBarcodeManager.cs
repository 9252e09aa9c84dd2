/*
 * Resolves a scanned text that no known barcode type matched, using the document row selected when
 * the manager was built. HandleUnknownBarcode first reads the row's item, bin and tracking state
 * through determineWhatPossibilitiesAre. It then decides what the text means, either by asking the
 * user or by the given behavior, and builds a matching barcode object. That object goes to the
 * controller's barcode workflow or, when there is no controller, to the view's barcode-entered
 * event. Exceptions raised during handling go to the shared exception handler and are not passed
 * on to the caller.
 */
using System;
using System.Linq;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Data;
using System.Collections;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Resources;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.MenuManagement;

namespace SOLRIFEN.WMDM.Common.ItemControl
{
    /// <summary>
    /// Every resolution step reads the same row, view and optional controller. DocumentRow can be
    /// null when nothing is selected. In that case no tracking question is offered, and the item
    /// and bin stay empty strings.
    /// </summary>
    public class UnknownBarcodeManager
    {
        public DataRow DocumentRow { get; set; }
        
        public WMDMStandardFormBase View { get; set; }

        public WMDMStandardController Controller { get; set; }

        /// <summary>
        /// The view is taken from the controller, so controller.View must already be set. The
        /// selected row is read from that view's document grid.
        /// </summary>
        public UnknownBarcodeManager(WMDMStandardController controller)
        {
            Controller = controller;
            View = controller.View;
            DocumentRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
        }

        /// <summary>
        /// Without a controller, resolved barcodes go to View.OnBarcodeEntered. The already-entered
        /// serial and lot checks in determineWhatPossibilitiesAre are also skipped.
        /// </summary>
        public UnknownBarcodeManager(WMDMStandardFormBase view)
        {
            Controller = null;
            View = view;
            DocumentRow = DataGridManager.GetSelectedRow(View.DocumentDataGrid);
        }

        /// <summary>
        /// Returns true once a concrete barcode has been built and the dispatch to the controller
        /// or view has been reached. behavior picks how the meaning is decided. showError adds a
        /// "does not apply" message when nothing was built. Example: with AssumeTracking on a row
        /// that allows both a lot and a serial question, the text is treated as a lot number,
        /// because lot is tested before serial.
        /// </summary>
        public bool HandleUnknownBarcode(TextOnlyBarcode textOnlyBarcode, UnknownBarcodeBehavior behavior, bool showError )
        {
            bool barcodeHandled = false;

            try 
            {
                Barcode.Barcode actualBarcode = null;

                bool showSerialQuestion = false;
                bool showLotQuestion = false;
                string binOnRow = String.Empty;
                string itemOnRow = String.Empty;


                // Fills the ref values from the selected row. The flags stay false when no row is
                // selected, when the row has no quantity left to scan, or when the text was
                // already entered.
                determineWhatPossibilitiesAre(textOnlyBarcode, ref showSerialQuestion, ref showLotQuestion,
                    ref binOnRow, ref itemOnRow);

                // Stays Unknown for any behavior value the switch does not list, which leads to no
                // barcode being built.
                PossibleUnknownOptions whatItActuallyIs = PossibleUnknownOptions.Unknown;
                switch (behavior)
                {
                    case UnknownBarcodeBehavior.AskUser:

                        whatItActuallyIs = askUser(textOnlyBarcode, showSerialQuestion, showLotQuestion, itemOnRow);
                        break;

                    case UnknownBarcodeBehavior.AssumeMistake:
                        whatItActuallyIs = PossibleUnknownOptions.Mistake;
                        break;

                    case UnknownBarcodeBehavior.AssumeTracking:

                        if (showLotQuestion)
                        {
                            whatItActuallyIs = PossibleUnknownOptions.ItIsALot;
                        }
                        else if (showSerialQuestion)
                        {
                            whatItActuallyIs = PossibleUnknownOptions.ItIsASerial;
                        }
                        else
                        {
                            whatItActuallyIs = PossibleUnknownOptions.Mistake;
                        }

                        break;
                }

                // Mistake and Unknown have no case here. actualBarcode then stays null and the
                // barcode is reported as not handled.
                switch ( whatItActuallyIs)
                {
                    case PossibleUnknownOptions.ItIsASerial:
                        actualBarcode = prepareSerialChoice(textOnlyBarcode, binOnRow, itemOnRow);
                        break;
                    case PossibleUnknownOptions.ItIsALot:
                        actualBarcode = prepareLotChoice(textOnlyBarcode, binOnRow, itemOnRow);
                        break;
                    case PossibleUnknownOptions.ItIsABin:
                        // The whole scanned text becomes the bin number, with no lookup against
                        // the row's bin.
                        actualBarcode = new BinBarcode(textOnlyBarcode.OriginalBarcode);
                        (actualBarcode as BinBarcode).BinNumber = textOnlyBarcode.OriginalBarcode;
                        break;
                    case PossibleUnknownOptions.ItIsACrossReference:
                        actualBarcode = handleCrossReference(textOnlyBarcode);
                        break;
                }

                if (actualBarcode != null )
                {
                    barcodeHandled = true;
                    // When a controller exists it takes precedence over the view.
                    if (!(null == Controller))
                    {
                        Controller.HandleBarcodeWorkflow(actualBarcode);
                    }
                    else if (!(null == View))
                    {
                        // On the view path, the resolved barcode is converted through
                        // BarcodeFactory.GetExpectedBarcodeFrom together with the original text
                        // before the event is raised.
                        View.OnBarcodeEntered(View, SOLRIFEN.WMDM.Common.Barcode.BarcodeFactory.GetExpectedBarcodeFrom(actualBarcode, textOnlyBarcode.OriginalBarcode));
                    }
                    else
                    {
                        // Reached only when both the controller and the view are null. The
                        // exception is caught below and passed to the exception handler.
                        throw new Exception("No view and no controller are available to execute with");
                    }
                }

                // A cancelled dialog, an ignore answer or an assumed mistake ends here, and an
                // error is shown only when showError is true.
                if (!barcodeHandled && showError)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException( new Exception(String.Format(resn.common_barcode_doesnotapply, textOnlyBarcode.OriginalBarcode)));
                }
            }
            catch (Exception ex)
            {
                // Failures from the dialog, the workflow or the dispatch are all reported here.
                // The method then returns the value barcodeHandled held at that moment.
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
            return barcodeHandled;
        }

        /// <summary>
        /// Starts the ADDITEMCROSSREF workflow with the form context plus the selected row's
        /// fields. If the workflow reports success, the same text is parsed again through
        /// BarcodeFactory.getBarcodeWithContext. Returns null when the workflow does not succeed.
        /// </summary>
        private Barcode.Barcode handleCrossReference(TextOnlyBarcode textOnlyBarcode)
        {
            Barcode.Barcode actualBarcode = null;

            Hashtable parameters = WorkflowInterpreter.CopyContext(View.FormContext);
            
            if ( null != DocumentRow ) {
                MenuManager.CopyRowToParams( DocumentRow, parameters );
            }
            
            // The scanned text is stored under both barcode and action_result. These keys are
            // written after the row copy, so they replace any same-named fields taken from the
            // row.
            parameters["barcode"] = parameters["action_result"] = textOnlyBarcode.OriginalBarcode;

            if (ModuleManagement.StartWorkflow(View, "ADDITEMCROSSREF", parameters, textOnlyBarcode))
            {
                // Errors for an unrecognised result are requested only when a controller exists
                // and asks for them. A view-only manager passes false.
                actualBarcode = SOLRIFEN.WMDM.Common.Barcode.BarcodeFactory.getBarcodeWithContext(textOnlyBarcode.OriginalBarcode, View, Controller != null && Controller.GetShowErrorOnUnknownBarcode());
            }

            return actualBarcode;
        }

        /// <summary>
        /// Builds the choices in a fixed order and records each option's index as it is added, so
        /// the selected OptionIndex can be mapped back. Ignore and bin are always offered, serial
        /// and lot only when allowed, and cross reference comes last. Example: with only lot
        /// allowed, the indexes are ignore 0, bin 1, lot 2 and cross reference 3.
        /// </summary>
        private PossibleUnknownOptions askUser(TextOnlyBarcode textOnlyBarcode, bool showSerialQuestion, bool showLotQuestion, string itemOnRow)
        {
            PossibleUnknownOptions whatItActuallyIs = PossibleUnknownOptions.Unknown;

            using (BigButtonChoiceForm whatQuestion = new BigButtonChoiceForm())
            {
                whatQuestion.Message = String.Format(resn.unknown_whatis, itemOnRow, textOnlyBarcode.OriginalBarcode);
                int ignoreOption = whatQuestion.Choices.Count();
                whatQuestion.Choices.Add(String.Format(resn.unknownbarcode_ignore, itemOnRow, textOnlyBarcode.OriginalBarcode));

                int binOption = whatQuestion.Choices.Count();
                whatQuestion.Choices.Add(String.Format(resn.unknownbarcode_isabin, itemOnRow, textOnlyBarcode.OriginalBarcode));

                // int.MinValue marks an option that was not added. No list position takes that
                // value, so its branch below cannot match.
                int serialOption = int.MinValue;
                if (showSerialQuestion)
                {
                    serialOption = whatQuestion.Choices.Count();
                    whatQuestion.Choices.Add(String.Format(resn.unknownbarcode_serial, itemOnRow, textOnlyBarcode.OriginalBarcode));
                }

                int lotOption = int.MinValue;
                if (showLotQuestion)
                {
                    lotOption = whatQuestion.Choices.Count();
                    whatQuestion.Choices.Add(String.Format(resn.unknownbarcode_lot, itemOnRow, textOnlyBarcode.OriginalBarcode));
                }
                
                int crossReferenceOption = whatQuestion.Choices.Count();
                whatQuestion.Choices.Add(String.Format(resn.unknownbarcode_crossreference, itemOnRow, textOnlyBarcode.OriginalBarcode));

                DialogResult dialogResult = whatQuestion.ShowEnvironmentAwareDialog(View);

                // Only OK or Yes counts as an answer. Any other dialog result yields Unknown,
                // which builds no barcode.
                if (dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
                {
                    if (whatQuestion.OptionIndex == serialOption)
                    {
                        whatItActuallyIs = PossibleUnknownOptions.ItIsASerial;
                    }
                    else if (whatQuestion.OptionIndex == lotOption)
                    {
                        whatItActuallyIs = PossibleUnknownOptions.ItIsALot;
                    }
                    else if (whatQuestion.OptionIndex == binOption)
                    {
                        whatItActuallyIs = PossibleUnknownOptions.ItIsABin;
                    }
                    else if (whatQuestion.OptionIndex == crossReferenceOption)
                    {
                        whatItActuallyIs = PossibleUnknownOptions.ItIsACrossReference;
                    }
                    else
                    {
                        // Any other index, including the ignore option, is treated as a mistake.
                        whatItActuallyIs = PossibleUnknownOptions.Mistake;
                    }

                }
                else
                {
                    whatItActuallyIs = PossibleUnknownOptions.Unknown;
                }

                whatQuestion.Dispose();
            }

            return whatItActuallyIs;
        }

        /// <summary>
        /// Builds an item barcode for the row's item with the scanned text as its lot number and
        /// the row's bin. updateKnownBarcode runs first, and a failure there is only logged, so the
        /// choice still goes on. The lot, tracking flag and bin are assigned after that call, so
        /// they hold the scanned and row values whatever the call filled in.
        /// </summary>
        private static Barcode.Barcode prepareLotChoice(TextOnlyBarcode textOnlyBarcode, string binOnRow, string itemOnRow )
        {
            Barcode.Barcode actualBarcode = new ItemBarcode(itemOnRow);

            try
            {
                MiscDataManager.getInstance().updateKnownBarcode(actualBarcode as ItemBarcode);
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }

            (actualBarcode as ItemBarcode).LotNumber = textOnlyBarcode.OriginalBarcode;
            (actualBarcode as ItemBarcode).LotTracked = true;
            (actualBarcode as ItemBarcode).BinCode = binOnRow;
            return actualBarcode;
        }

        /// <summary>
        /// Works like prepareLotChoice, except that the scanned text becomes the serial number and
        /// the serial-tracked flag is set.
        /// </summary>
        private static Barcode.Barcode prepareSerialChoice(TextOnlyBarcode textOnlyBarcode, string binOnRow, string itemOnRow)
        {
            Barcode.Barcode actualBarcode = new ItemBarcode(itemOnRow);

            try
            {
                MiscDataManager.getInstance().updateKnownBarcode(actualBarcode as ItemBarcode);
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }

            (actualBarcode as ItemBarcode).SerialNumber = textOnlyBarcode.OriginalBarcode;
            (actualBarcode as ItemBarcode).SerialTracked = true;
            (actualBarcode as ItemBarcode).BinCode = binOnRow;
            return actualBarcode;
        }

        /// <summary>
        /// Reads the item and bin from the selected row. A serial or lot question is allowed only
        /// when the row's item is tracked that way and still has quantity left to scan.
        /// </summary>
        private void determineWhatPossibilitiesAre(TextOnlyBarcode textOnlyBarcode, ref bool showSerialQuestion, ref bool showLotQuestion,
            ref string binCode, ref string itemNo)
        {
            bool serialTracking = false;
            bool lotTracking = false;

            if (null != DocumentRow)
            {
                decimal QtyOutstanding = 0;
                decimal QtyInventory = 0;
                decimal QtyAlreadyScanned = 0;

                itemNo = NavTable.GetItem(DocumentRow);
                binCode = NavTable.GetBin(DocumentRow);

                serialTracking = View.requiresSerialNumbers(DocumentRow);
                lotTracking = View.requirelotNumbers(DocumentRow);

                View.getQuantitiesFromRow(DocumentRow, out QtyOutstanding, out QtyInventory, out QtyAlreadyScanned);

                // A tracked row counts as full when scanned plus inventory quantity reaches the
                // outstanding quantity. Example: outstanding 5, inventory 2 and scanned 3 give 5
                // >= 5, so an error is shown and no question is allowed. The item and bin are
                // still returned.
                if ((serialTracking || lotTracking) && QtyAlreadyScanned + QtyInventory >= QtyOutstanding)
                {
                    HelperFunctions.ShowError(string.Format(resn.sales_no_remaining, itemNo, textOnlyBarcode.OriginalBarcode));
                    return;
                }

                if (serialTracking)
                {
                    // Without a controller the duplicate-serial check is skipped and the serial
                    // question is allowed.
                    if ( Controller != null &&  Controller.isAlreadyEnteredSerialNumber(textOnlyBarcode.OriginalBarcode))
                    {
                        HelperFunctions.ShowError(String.Format(resn.sn_already_entered, textOnlyBarcode.OriginalBarcode));
                    } 
                    else 
                    {
                        showSerialQuestion = true;
                    }
                }

                // Both flags can end up true when the row is serial and lot tracked.
                if (lotTracking)
                {
                    // Rejects a lot number that was already entered for a different item.
                    if ( Controller != null && Controller.isAlreadyEnteredLotForAnotherItem(itemNo, textOnlyBarcode.OriginalBarcode))
                    {
                        HelperFunctions.ShowError(String.Format(resn.lot_already_entered_others, textOnlyBarcode.OriginalBarcode));
                    }
                    else
                    {
                        showLotQuestion = true;
                    }
                }
            }
        }

        /// <summary>
        /// Unknown and Mistake both build no barcode. Unknown comes from a cancelled dialog or an
        /// unlisted behavior. Mistake comes from the ignore choice or an assumed mistake.
        /// </summary>
        public enum PossibleUnknownOptions
        {
            Unknown = 0,
            Mistake = 1,
            ItIsABin = 2,
            ItIsALot = 3,
            ItIsASerial = 4,
            ItIsACrossReference = 5
        }
    }
}
