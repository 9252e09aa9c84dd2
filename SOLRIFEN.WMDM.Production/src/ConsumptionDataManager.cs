using System;
using System.Collections;
using System.Data;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Production
{
    /// <summary>
    /// Data manager for consumption
    /// </summary>
    public class ConsumptionDataManager : CommonDataManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConsumptionDataManager()
            : base()
        {
            
        }

        /// <summary>
        /// Add a consumption line.
        /// </summary>
        /// <param name="navDS">The document</param>
        /// <param name="sBatch">The batch</param>
        /// <param name="bcProdOrder">Production barcode</param>
        /// <param name="bcItem">Item barcode</param>
        /// <param name="binBarCode">Bin barcode</param>
        /// <param name="dQty">Quantity</param>
        /// <param name="uom">UOM</param>
        /// <param name="prodOrderCompLineNumber">Production order comp line number</param>
        /// <param name="htParams">Additional parameters</param>
        public void addConsumptionEntry(NavDataSet navDS, 
            string sBatch, 
            ProductionBarcode bcProdOrder, 
            ItemBarcode bcItem, 
            BinBarcode binBarCode, 
            decimal dQty, 
            string uom, 
            int prodOrderCompLineNumber,
            Hashtable htParams)
        {
            // Caller-supplied entries are kept, but any key set below overwrites a caller value of
            // the same name.
            if (htParams == null)
                htParams = new Hashtable();
            htParams["batch"] = sBatch;
            htParams["prod_order_number"] = bcProdOrder.ProdOrderNumber;
            htParams["prod_order_line_number"] = bcProdOrder.ProdOrderLineNumber;
            htParams["prod_serial_number"] = bcProdOrder.SerialNumber;
            htParams["prod_lot_number"] = bcProdOrder.LotNumber;
            htParams["prod_order_comp_line_number"] = prodOrderCompLineNumber;
            htParams["oper"] = bcProdOrder.Operation;
            htParams["prodbarcode"] = bcProdOrder.OriginalBarcode;
            htParams["item_number"] = bcItem.ItemNumber;
            htParams["barcode"] = bcItem.OriginalBarcode;
            htParams["cons_serial_number"] = bcItem.SerialNumber;
            htParams["cons_lot_number"] = bcItem.LotNumber;
            // The quantity goes through the server conversion rather than ToString(), so the text
            // does not depend on the device culture.
            htParams["qty"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQty);
            // A scanned bin takes precedence. Without one, the bin carried in the item barcode is
            // used.
            if(binBarCode != null)
                htParams["bin"] = binBarCode.BinNumber;
            else
                htParams["bin"] = bcItem.BinCode;
            htParams["variant_code"] = bcItem.VariantCode;
            htParams["uom"] = uom;

            // The server result is merged into the local line table, so the shown lines reflect
            // what the server stored.
            string NAVResult = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMProductionMgmt_addConsumptionLine, htParams, true);
            navDS.LineTable.updateRows(NAVResult);
        }

        /// <summary>
        /// Updates a line when an existing consumption line is scanned.
        /// </summary>
        /// <param name="navDoc">The document</param>
        /// <param name="iLineNumber">The line number</param>
        /// <param name="dQty">Quantity</param>
        /// <param name="sVariantCode">Variant code</param>
        /// <param name="uom">UOM</param>
        /// <param name="htParams">Additional parameters</param>
        public void updateLine(NavDataSet navDoc, int iLineNumber, decimal dQty, string sVariantCode, string uom, Hashtable htParams)
        {
            // Caller entries survive unless they use line_number, qty, variant_code or uom.
            if (htParams == null)
                htParams = new Hashtable();
            htParams["line_number"] = iLineNumber;
            htParams["qty"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQty);
            htParams["variant_code"] = sVariantCode;
            htParams["uom"] = uom;
            // As with adding, the line table is refreshed from the server's reply rather than
            // edited locally.
            string NAVResult = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMProductionMgmt_updateConsumptionLine, htParams, true);
            navDoc.LineTable.updateRows(NAVResult);
        }
        
        /// <summary>
        /// Deletes a document line
        /// </summary>
        /// <param name="navDoc">The document</param>
        /// <param name="iLineNumber">The line number</param>
        public void deleteLine(NavDataSet navDoc, int iLineNumber)
        {
            Hashtable htParams = new Hashtable();
            htParams["line_number"] = iLineNumber;
            // The result is not read. Only the local row is removed, rather than reloading the
            // lines from the server.
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMProductionMgmt_deleteConsumptionLine, htParams, true);
            // The server delete runs first, so a throw from GenericEvent leaves the local row in
            // place. A false here raises an error after the server call has already been made.
            if (!navDoc.LineTable.deleteRow(iLineNumber))
                throw new Exception(String.Format(resn.production_1, iLineNumber));
        }

        /// <summary>
        /// Get the production order components to be consumed.
        /// </summary>
        /// <param name="bcProdOrder">Production barcode</param>
        /// <returns>DataSet</returns>
        public NavDataSet getProdComponents(ProductionBarcode bcProdOrder)
        {
            // The barcode fields are sent as read. Empty serial, lot or operation values are
            // passed unchanged.
            Hashtable htParams = new Hashtable();
            htParams["prod_order_number"] = bcProdOrder.ProdOrderNumber;
            htParams["prod_order_line_number"] = bcProdOrder.ProdOrderLineNumber;
            htParams["serial_number"] = bcProdOrder.SerialNumber;
            htParams["lot_number"] = bcProdOrder.LotNumber;
            htParams["oper"] = bcProdOrder.Operation;
            htParams["barcode"] = bcProdOrder.OriginalBarcode;
            return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMProductionMgmt_getProductionBOM, htParams, true);
        }

        /// <summary>
        /// Posts a consumption document.
        /// </summary>
        /// <param name="prodOrderNumber">Production order number</param>
        public void postConsumption(string prodOrderNumber)
        {
            Hashtable htParams = new Hashtable();
            htParams["doc_num"] = prodOrderNumber;
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMProductionMgmt_postConsumption, htParams, true);
        }

        /// <summary>
        /// Adds an output line.
        /// </summary>
        /// <param name="sBatchName">Batch name</param>
        /// <param name="sProdOrderNumber">Production order number</param>
        /// <param name="iProdOrderLineNumber">Production order line number.</param>
        /// <param name="sOperation">Operation</param>
        /// <param name="dQtyToOutput">Quantity to output</param>
        /// <param name="dQtyToScrap">Quantity to scrap</param>
        /// <param name="dSetupTime">Setup time</param>
        /// <param name="dRunTime">Run time</param>
        /// <param name="sSerialNumber">Serial number, it can be both an input or an output parameter. The output value is the one created in Nav</param>
        /// <param name="sLotNumber">Lot number, it can be both an input or an output parameter. The output value is the one created in Nav</param>
        /// <param name="expirationDate">Expiration date</param>
        /// <param name="licensePlateNumber">License plate number</param>
        /// <param name="htParams">Additional parameters</param>
        public void addOutput(string sBatchName, string sProdOrderNumber, int iProdOrderLineNumber, string sOperation, decimal dQtyToOutput, decimal dQtyToScrap, decimal dSetupTime, decimal dRunTime, ref string sSerialNumber, ref string sLotNumber, string expirationDate, string licensePlateNumber, Hashtable htParams)
        {
            // Caller entries survive unless they share a key set below.
            if (htParams == null)
                htParams = new Hashtable();
            htParams["batch"] = sBatchName;
            htParams["doc_num"] = sProdOrderNumber;
            htParams["line_number"] = iProdOrderLineNumber;
            htParams["oper"] = sOperation;
            // All four amounts use the server number format, including zero scrap, setup or run
            // time.
            htParams["qty_to_output"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToOutput);
            htParams["qty_to_scrap"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQtyToScrap);
            htParams["setup_time"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dSetupTime);
            htParams["run_time"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dRunTime);
            // The current serial and lot are sent so the server can use them. The reply may
            // replace them.
            htParams["serial_number"] = sSerialNumber;
            htParams["lot_number"] = sLotNumber;
            htParams["exp_date"] = expirationDate;
            htParams["lp_number"] = licensePlateNumber;
            string NAVResult = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMProductionMgmt_changeProdOutput, htParams, true);
            string firstvalue = CommonFunctions.GetFirstValueInDocument(NAVResult);
            // When the server returns no first value, sSerialNumber and sLotNumber keep the values
            // the caller passed in.
            if (!String.IsNullOrEmpty(firstvalue))
            { 
                // Needs at least one comma: "SN01,LOT7" gives serial SN01 and lot LOT7. With no
                // comma, arrayvalues[1] throws IndexOutOfRangeException after the output has
                // already been sent.
                string[] arrayvalues = firstvalue.Split(',');
                sSerialNumber = arrayvalues[0];
                sLotNumber = arrayvalues[1];
            }
        }

        /// <summary>
        /// Prints an output line.
        /// </summary>
        /// <param name="sProdOrderNumber">Production order number</param>
        /// <param name="iProdOrderLineNumber">Production order line number</param>
        /// <param name="sOperation">Operation</param>
        public void printOutput(string sProdOrderNumber, int iProdOrderLineNumber, string sOperation)
        {
            Hashtable htParams = new Hashtable();
            htParams["doc_num"] = sProdOrderNumber;
            htParams["line_number"] = iProdOrderLineNumber;
            htParams["oper"] = sOperation;
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMPrintingManagement_printOutputDoc, htParams, true);
        }

        /// <summary>
        /// Prompts the user appling filters. If only one document is found, it will be automatically returned.
        /// If more than one document is found, the list of documents will be show for user sellection.
        /// If no document is found, the user will be prompted to enter a new one manually.
        /// </summary>
        /// <param name="barcode">Barcode containing a partially entered document.</param>
        /// <param name="parameters">Additional parameters</param>
        /// <returns>string. The document selected by user or finally entered.</returns>
        public override string PromptUserSearchWithEvent(Barcode barcode, Hashtable parameters)
        {
            return PromptUserSearchWith(barcode, NavGenEventID.WMDMProductionMgmt_getProdOrderList, parameters);
        }

        /// <summary>
        /// Gets the list of lines of a certain production order where output has been done.
        /// </summary>
        /// <param name="prodOrderNumber">Production order number</param>
        /// <param name="prodOrderLineNumber">Production order line number</param>
        /// <returns>DataSet</returns>
        public NavDataSet getOutputData(string prodOrderNumber, int prodOrderLineNumber)
        {
            Hashtable htParams = new Hashtable();
            htParams["doc_num"] = prodOrderNumber;
            htParams["line_number"] = prodOrderLineNumber;
            
            // A missing setting defaults to false, so last_only is 0.
            bool lastOnly = ConfigManager.Instance.GetValueAsBool("output_last_only", false);
            // The flag is sent as 1 or 0, not as a bool.
            htParams["last_only"] = (lastOnly ? 1 : 0);
            return MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMProductionMgmt_getProdOrderOutput, htParams, true);
        }

        /// <summary>
        /// Create lot/serial numbers
        /// </summary>
        /// <param name="itemBarcode">Item barcode</param>
        public void AutoCreateLotSerialNumbers(ref ItemBarcode itemBarcode)
        {
            // The barcode is passed by ref, so any instance the called method assigns reaches the
            // caller.
            MiscDataManager.getInstance().AutoCreateLotSerialNumbers(ref itemBarcode);
        }
    }
}
