/*
 * Sends shipping actions (sales line, shipment line and transfer line updates, license plate
 * scans, external document number changes, posting and document type lookups) to the server as
 * generic events through the shared MiscDataManager instance. Each method fills a Hashtable of
 * named parameters and calls GenericEvent with a shipping or misc event ID. Most methods send the
 * header document number read from the NavDataSet, so that data set must already hold a loaded
 * header. Where lines change, the returned string goes to navDS.LineTable.updateRows so the local
 * line table shows the server's values. License plate scans are passed to the base class
 * ProcessLPScan with their own event ID and header key.
 */
using System;
using System.Collections;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.LicensePlating;
using System.Windows.Forms;


namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Inherits ProcessLPScan and PromptUserSearchWith from CommonDataManager and declares no
    /// fields, so one instance can serve a whole form.
    /// </summary>
    public class ShippingDataManager : SOLRIFEN.WMDM.Common.CommonDataManager
    {
        public ShippingDataManager()
        {
        }

        /// <summary>
        /// Sets the quantity to handle on one sales line. A caller-supplied htParams is reused: any
        /// extra keys already in it travel with the event, and the standard keys below overwrite
        /// matching entries.
        /// </summary>
        public void updateSalesLine(NavDataSet navDS, int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle,
            string sBinCode, int iKitLineNumber, int iKitDocLineNumber, string licensePlateNo, Hashtable htParams)
        {
            if (htParams == null) { htParams = new Hashtable(); }
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["line_number"] = iLineNumber;
            // The quantity is sent as a string built by the shared server conversion helper, not
            // as a raw decimal.
            htParams["qty_to_handle"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToHandle);
            // Without an item barcode, serial and lot go out as empty strings instead of null.
            htParams["serial_number"] = bcItem != null ? bcItem.SerialNumber : "";
            htParams["lot_number"] = bcItem != null ? bcItem.LotNumber : "";
            htParams["bin"] = sBinCode;
            htParams["kit_line_number"] = iKitLineNumber;
            htParams["kit_doc_line_number"] = iKitDocLineNumber;
            htParams["lp_number"] = licensePlateNo;
            string sReturn = MiscDataManager.getInstance().GenericEvent(
                                NavGenEventID.WMDMShippingMgmt_updateSalesLine,
                                htParams, true);

            // Applies the server reply to the local line table so the grid and details show the
            // server's line values.
            navDS.LineTable.updateRows(sReturn);
        }

        /// <summary>
        /// Adds a new sales line for the scanned item and returns the int that LineTable.updateRows
        /// gives for the server reply. The key names here (bin_code, quantity) differ from
        /// updateSalesLine (bin, qty_to_handle).
        /// </summary>
        public int addSalesLine(NavDataSet navDS, ItemBarcode bcItem, decimal dQtyToShip,
            string sBinCode, Hashtable htParams)
        {
            if (htParams == null) { htParams = new Hashtable(); }
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["item_number"] = bcItem.ItemNumber;
            htParams["variant_code"] = bcItem.VariantCode;
            htParams["bin_code"] = sBinCode;
            htParams["quantity"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToShip);
            htParams["serial_number"] = bcItem != null ? bcItem.SerialNumber : "";
            htParams["lot_number"] = bcItem != null ? bcItem.LotNumber : "";
            string sReturn = MiscDataManager.getInstance().GenericEvent(
                                            NavGenEventID.WMDMShippingMgmt_addSalesLine,
                                            htParams, true);

            return navDS.LineTable.updateRows(sReturn);
        }

        /// <summary>
        /// Sends the header number under sales_number; the bin, license plate document and
        /// blank-bin flag go straight to ProcessLPScan.
        /// </summary>
        public void processSalesLPScan(NavDataSet navDS, string sBinCode,
            LPDocument lpDoc, bool overrideBlankBins)
        {
            Hashtable htParams = new Hashtable();
            htParams["sales_number"] = navDS.GetHeaderDocumentNumber();
            CommonDataManager.ProcessLPScan(htParams, NavGenEventID.WMDMShippingMgmt_processSalesLPScan,
                navDS, sBinCode, lpDoc, overrideBlankBins);
        }

        /// <summary>
        /// Starts from an empty parameter table, so ProcessLPScan receives no extra header key for
        /// this event.
        /// </summary>
        public void processShipmentLPScan(NavDataSet navDS, string sBinCode,
            LPDocument lpDoc, bool overrideBlankBins)
        {
            Hashtable htParams = new Hashtable();
            CommonDataManager.ProcessLPScan(htParams, NavGenEventID.WMDMShippingMgmt_processShipmentLPScan,
                navDS, sBinCode, lpDoc, overrideBlankBins);
        }

        public void processTransferLPScan(NavDataSet navDS, string sBinCode,
            LPDocument lpDoc, bool overrideBlankBins)
        {
            Hashtable htParams = new Hashtable();
            htParams["transfer_number"] = navDS.GetHeaderDocumentNumber();
            // The flag is the string "1", which matches the "1"/"0" convention used for flags in
            // updateTransferLine.
            htParams["shipping"] = "1";
            CommonDataManager.ProcessLPScan(htParams, NavGenEventID.WMDMShippingMgmt_processTransferLPScan,
                navDS, sBinCode, lpDoc, overrideBlankBins);
        }

        /// <summary>
        /// Saves the external document number on the server first, then copies it into header row
        /// 0. If GenericEvent throws, the local header keeps its old value.
        /// </summary>
        public void updateShipmentExtDocNumber(NavDataSet navDS, string sValue)
        {
            Hashtable htParams = new Hashtable();
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["ext_doc_number"] = sValue;
            MiscDataManager.getInstance().GenericEvent(
                NavGenEventID.WMDMShippingMgmt_updateShipExtDocNumber,
                htParams, true);
            //Update the local DS as well
            navDS.HeaderTable.Rows[0]["External Document No."] = sValue;
        }

        /// <summary>
        /// Like updateSalesLine, but also sends the raw scanned barcode and has no kit line
        /// numbers.
        /// </summary>
        public void updateShipmentLine(NavDataSet navDS, int iLineNumber, ItemBarcode bcItem, decimal dQtyToHandle,
            string sBinCode, string licensePlateNo, Hashtable htParams)
        {
            if (htParams == null) { htParams = new Hashtable(); }
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["line_number"] = iLineNumber;
            htParams["qty_to_handle"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToHandle);
            htParams["serial_number"] = bcItem != null ? bcItem.SerialNumber : "";
            htParams["lot_number"] = bcItem != null ? bcItem.LotNumber : "";
            htParams["barcode"] = bcItem != null ? bcItem.OriginalBarcode : "";
            htParams["bin"] = sBinCode;
            htParams["lp_number"] = licensePlateNo;

            string sReturn = MiscDataManager.getInstance().GenericEvent(
                                            NavGenEventID.WMDMShippingMgmt_updateShipmentLine,
                                            htParams, true);

            navDS.LineTable.updateRows(sReturn);
        }

        /// <summary>
        /// Posts the shipment on the server. It does not refresh the local data set, so callers
        /// need to reload if they keep showing the document.
        /// </summary>
        public void postWhseShipment(NavDataSet navDS)
        {
            Hashtable htParams = new Hashtable();
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();

            MiscDataManager.getInstance().GenericEvent(
                NavGenEventID.WMDMShippingMgmt_postWhseShipment,
                htParams, true);
        }


        /// <summary>
        /// Uses the misc event, not a shipping one, and converts the returned string to an int with
        /// CommonFunctions.GetInt.
        /// </summary>
        public int getDocumentType(string sDocumentNumber)
        {
            Hashtable htParams = new Hashtable();
            htParams["doc_num"] = sDocumentNumber;
            string sType = MiscDataManager.getInstance().GenericEvent(
                                            NavGenEventID.WMDMMiscMgmt_getDocumentType,
                                            htParams, true);
            return CommonFunctions.GetInt(sType);
        }

        /// <summary>
        /// The auto-generate lot and serial flags go out as "1" or "0" strings. The quantity key
        /// here is qty_to_ship rather than qty_to_handle.
        /// </summary>
        public void updateTransferLine(NavDataSet navDS, int iLineNumber, ItemBarcode bcItem, decimal dQtyToShip,
            string sBin, bool bAutoGenLN, bool bAutoGenSN, String licensePlateNo, Hashtable htParams)
        {
            if (htParams == null) { htParams = new Hashtable(); }
            htParams["doc_num"] = navDS.GetHeaderDocumentNumber();
            htParams["line_number"] = iLineNumber;
            htParams["qty_to_ship"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToShip);
            htParams["barcode"] = bcItem != null ? bcItem.OriginalBarcode : "";
            htParams["serial_number"] = bcItem != null ? bcItem.SerialNumber : "";
            htParams["lot_number"] = bcItem != null ? bcItem.LotNumber : "";
            htParams["bin"] = sBin;
            htParams["auto_gen_ln"] = bAutoGenLN ? "1" : "0";
            htParams["auto_gen_sn"] = bAutoGenSN ? "1" : "0";
            htParams["lp_number"] = licensePlateNo;
            string sReturn = MiscDataManager.getInstance().GenericEvent(
                                            NavGenEventID.WMDMShippingMgmt_updateTransferLine,
                                            htParams, true);

            navDS.LineTable.updateRows(sReturn);
        }

        #region IPromptBarcode Members

        /// <summary>
        /// Runs the shared search prompt with the shipping document list event. ShippingMainForm
        /// uses the result to turn item, license plate or text barcodes into a document number.
        /// </summary>
        public override string PromptUserSearchWithEvent(Barcode barcode, Hashtable parameters)
        {
            return this.PromptUserSearchWith(barcode, NavGenEventID.WMDMShippingMgmt_getDocList, parameters);
        }

        #endregion
    }
}
