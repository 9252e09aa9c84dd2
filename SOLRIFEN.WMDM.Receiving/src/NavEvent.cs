/*
 * Gives the receiving data manager named event ids, each an alias of a generated NavGenEventID
 * value; the class has no access modifier, so it is internal to this assembly.
 */
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// Event ids of the receiving calls that ReceivingDataManager sends.
    /// </summary>
    static class NavEvent
    {
        /// <summary>
        /// Warehouse receipts, purchase lines and transfers each have their own line update, plate
        /// scan and posting event.
        /// </summary>
        public const int UpdateWhseRcptLine = NavGenEventID.WMDMReceivingMgmt_updateReceiptLine;
        public const int ProcessWhseRcptLPScan = NavGenEventID.WMDMReceivingMgmt_processReceiptLPScan;
        public const int UpdatePurchaseLine = NavGenEventID.WMDMReceivingMgmt_updatePurchaseLine;
        public const int ProcessPurchaseLPScan = NavGenEventID.WMDMReceivingMgmt_processPurchLPScan;
        public const int UpdateTransferInLine = NavGenEventID.WMDMReceivingMgmt_updateTransferLine;
        public const int ProcessTransferLPScan = NavGenEventID.WMDMReceivingMgmt_processTransferLPScan;
        /// <summary>
        /// The document search is the purchase order event, and the receipt prompt search is the
        /// document list event.
        /// </summary>
        public const int DocumentSearch = NavGenEventID.WMDMReceivingMgmt_getPurchaseOrder;
        public const int WhseReceiptPromptSearch = NavGenEventID.WMDMReceivingMgmt_getDocumentList;
        public const int PostPurchaseOrder = NavGenEventID.WMDMReceivingMgmt_postPurchaseOrder;
        public const int PostWhseReceipt = NavGenEventID.WMDMReceivingMgmt_postWhseReceipt;
        public const int PostTransferIn = NavGenEventID.WMDMReceivingMgmt_postTransferOrder;
    }
}
