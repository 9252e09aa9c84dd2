/*
 * Sends receiving requests to the server for three document kinds: warehouse receipts, purchase
 * orders and transfers. Each request is a Hashtable of named parameters passed to the
 * MiscDataManager singleton's GenericEvent. The line-update methods pass the returned message to
 * the dataset's LineTable.updateRows, so the grid reflects the server's result. The license-plate
 * scan methods only prepare the document keys and delegate to the inherited ProcessLPScan with a
 * per-document event. The posting methods fire their event and discard the reply.
 * AttemptGuessBinForReceiving works on the form instead, prefilling its current bin.
 */
using System;
using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using System.Collections;
using System.Data;
using SOLRIFEN.WMDM.Common.MenuManagement;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.Receiving
{
    public class ReceivingDataManager : CommonDataManager
    {
        public ReceivingDataManager()
            : base()
        {
        }

        /// <summary>
        /// Prefills the view's bin with the selected line's default bin. This happens only when all
        /// of these hold: a row is selected, the license-plate document has no bin yet, the line
        /// has a bin, and the view's default scan behavior is None. For example, with a line bin of
        /// "A1", an empty lpDoc.BinCode and behavior None, CurrentBinBarcode becomes "A1" and the
        /// status bar is refreshed. Any other combination leaves the view unchanged.
        /// </summary>
        public void AttemptGuessBinForReceiving(LPDocument lpDoc, WMDMStandardFormBase view)
        {
            DataRow selectedLine = DataGridManager.GetSelectedRow(view.DocumentDataGrid);
            if (selectedLine != null)
            {
                string defaultBin = NavTable.GetBin(selectedLine);
                if (string.IsNullOrEmpty(lpDoc.BinCode) && !string.IsNullOrEmpty(defaultBin))
                {
                    ScanRequiredBehavior scanRequiredBehavior = view.GetDefaultScanRequiredBehavior(string.Empty, string.Empty,
                        string.Empty, string.Empty, string.Empty);
                    bool requireBinScan = scanRequiredBehavior != ScanRequiredBehavior.None;
                    if (!requireBinScan)
                    {
                        view.CurrentBinBarcode = new BinBarcode(defaultBin);
                        view.UpdateStatusBar();
                    }
                }
            }
        }

        /// <summary>
        /// Callers may pass extra parameters in htParams. The keys set below overwrite any keys of
        /// the same name, and the caller's table is changed in place. A null table is replaced with
        /// a new one.
        /// </summary>
        public void updateWhseRcptLine(NavDataSet navDS, int line, ItemBarcode bcItem, Decimal dQtyToReceive, string bin, Hashtable htParams,
            string licensePlateNo)
        {
            if (htParams == null) htParams = new Hashtable();

            htParams["receipt_number"] = navDS.GetHeaderDocumentNumber();
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["line_number"] = line;
            // The quantity is sent as a server-formatted string rather than as a Decimal.
            htParams["qty_to_receive"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToReceive);
            // With no item barcode, the barcode, serial, lot and expiry fields are all sent as
            // empty strings.
            htParams["barcode"] = bcItem != null ? bcItem.OriginalBarcode : "";
            htParams["serial_number"] = bcItem != null ? bcItem.SerialNumber : "";
            htParams["lot_number"] = bcItem != null ? bcItem.LotNumber : "";
            htParams["bin"] = bin;
            htParams["exp_date"] = bcItem != null ? bcItem.ExpirationDate : "";
            htParams["lp_number"] = licensePlateNo;

            string msg = MiscDataManager.getInstance().GenericEvent(NavEvent.UpdateWhseRcptLine, htParams, true);
            navDS.LineTable.updateRows(msg);
        }

        public void processReceiptLPScan(NavDataSet navDS, string binCode, LPDocument lpDoc, bool overrideBlankBins)
        {
            Hashtable ht = new Hashtable();
            // The receipt number is read from the header's "No." field, whereas the other methods
            // use GetHeaderDocumentNumber.
            ht["receipt_number"] = navDS.getHeaderValue("No.");
            ht["doc_num"] = navDS.getHeaderValue("No.");
            ProcessLPScan(ht, NavEvent.ProcessWhseRcptLPScan, navDS, binCode, lpDoc, overrideBlankBins);
        }

        /// <summary>
        /// Unlike the receipt and transfer updates, serial and lot numbers come from explicit
        /// arguments rather than from the barcode. The auto-generate flags are sent as "1" or "0".
        /// </summary>
        public void updatePurchaseLine(NavDataSet navDS, int iLineNumber, ItemBarcode bcItem, Decimal dQtyToReceive,
            string sBin, string sSerialNumber, string lotNumber,
            bool bAutoGenLN, bool bAutoGenSN,
            Hashtable parameters, string licensePlateNo)
        {
            if (parameters == null) parameters = new Hashtable();

            parameters["purchase_number"] = navDS.GetHeaderDocumentNumber();
            parameters["doc_num"] = navDS.GetHeaderDocumentNumber();
            parameters["line_number"] = iLineNumber;
            parameters["qty_to_receive"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToReceive);
            parameters["barcode"] = (bcItem == null ? "" : bcItem.OriginalBarcode);
            parameters["serial_number"] = sSerialNumber;
            parameters["lot_number"] = lotNumber;
            parameters["bin"] = sBin;
            parameters["auto_gen_ln"] = (bAutoGenLN ? "1" : "0");
            parameters["auto_gen_sn"] = (bAutoGenSN ? "1" : "0");
            parameters["exp_date"] = (bcItem == null ? "" : bcItem.ExpirationDate);
            parameters["lp_number"] = licensePlateNo;

            string msg = MiscDataManager.getInstance().GenericEvent(NavEvent.UpdatePurchaseLine, parameters, true);
            navDS.LineTable.updateRows(msg);
        }

        public void processPurchaseLPScan(NavDataSet navDS, string binCode, LPDocument lpDoc, bool overrideBlankBins)
        {
            Hashtable ht = new Hashtable();
            // The same number is sent under both the purchase-specific key and the generic doc_num
            // key.
            ht["purchase_number"] = navDS.GetHeaderDocumentNumber();
            ht["doc_num"] = navDS.GetHeaderDocumentNumber();
            ProcessLPScan(ht, NavEvent.ProcessPurchaseLPScan, navDS, binCode, lpDoc, overrideBlankBins);
        }

        /// <summary>
        /// Only the generic doc_num key identifies the document here. The caller's extra parameters
        /// arrive last, but they are still overwritten by the keys set below.
        /// </summary>
        public void updateTransferLine(NavDataSet navDS,
            int iLineNumber,
             ItemBarcode bcItem, Decimal dQtyToReceive, string sBin, 
            bool bAutoGenLN, bool bAutoGenSN, 
            string licensePlateNo, Hashtable htParams)
        {
            if (htParams == null) htParams = new Hashtable();

            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["line_number"] = iLineNumber;
            htParams["qty_to_receive"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToReceive);
            htParams["barcode"] = (bcItem == null ? "" : bcItem.OriginalBarcode);
            htParams["serial_number"] = (bcItem == null ? "" : bcItem.SerialNumber);
            htParams["lot_number"] = (bcItem == null ? "" : bcItem.LotNumber);
            htParams["bin"] = sBin;
            htParams["auto_gen_ln"] = (bAutoGenLN ? "1" : "0");
            htParams["auto_gen_sn"] = (bAutoGenSN ? "1" : "0");
            htParams["exp_date"] = (bcItem == null ? "" : bcItem.ExpirationDate);
            htParams["lp_number"] = licensePlateNo;

            string msg = MiscDataManager.getInstance().GenericEvent(NavEvent.UpdateTransferInLine, htParams, true);
            navDS.LineTable.updateRows(msg);
        }

        public void processTransferLPScan(NavDataSet navDS, string binCode, LPDocument lpDoc, bool overrideBlankBins, bool createdWhenReceiving)
        {
            Hashtable ht = new Hashtable();
            ht["transfer_number"] = navDS.GetHeaderDocumentNumber();
            ht["doc_num"] = navDS.GetHeaderDocumentNumber();
            // "0" marks this scan as belonging to the receiving side of the transfer.
            // created_when_receiving passes the caller's flag on as "1" or "0".
            ht["shipping"] = "0";
            ht["created_when_receiving"] = (createdWhenReceiving ? "1" : "0");
            ProcessLPScan(ht, NavEvent.ProcessTransferLPScan, navDS, binCode, lpDoc, overrideBlankBins);
        }

        /// <summary>
        /// Searches by document number alone, sending the item and serial filters as empty strings.
        /// The last argument is the negation of scanningRequired: true when scanning is not
        /// required, false when it is.
        /// </summary>
        public NavDataSet GetPurchaseOrderDocument(string purchaseOrderNo, bool scanningRequired)
        {
            Hashtable parameters = new Hashtable();
            parameters["purchase_number"] = purchaseOrderNo;
            parameters["doc_num"] = purchaseOrderNo;
            parameters["item_number"] = "";
            parameters["serial_number"] = "";

            return MiscDataManager.getInstance().getDataSet(NavEvent.DocumentSearch, parameters, !scanningRequired);
        }

        public override string PromptUserSearchWithEvent(Barcode barcode, Hashtable parameters)
        {
            // Search prompts on the receiving screens use the warehouse-receipt search event.
            return PromptUserSearchWith(barcode, NavEvent.WhseReceiptPromptSearch, parameters);
        }

        public void PostPurchase(string documentNo)
        {
            Hashtable htParams = new Hashtable();
            // Purchase posting keys the document as doc_num, while the receipt and transfer posts
            // below key it as "No.".
            htParams["doc_num"] = documentNo;
            MiscDataManager.getInstance().GenericEvent(NavEvent.PostPurchaseOrder, htParams, true);
        }

        public void PostWarehouseReceipt(string documentNo)
        {
            Hashtable htParams = new Hashtable();
            htParams["No."] = documentNo;
            MiscDataManager.getInstance().GenericEvent(NavEvent.PostWhseReceipt, htParams, true);
        }

        public void PostTransferIn(string documentNo)
        {
            Hashtable htParams = new Hashtable();
            htParams["No."] = documentNo;
            MiscDataManager.getInstance().GenericEvent(NavEvent.PostTransferIn, htParams, true);
        }
    }//end of class ReceivingDataManager
}
