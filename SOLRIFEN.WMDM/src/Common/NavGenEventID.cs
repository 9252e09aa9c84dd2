/*
 * Holds integer event IDs as constants, one per operation. The prefix before the underscore groups
 * them into numeric blocks such as 5 to 969, 10001 to 10012 and 95001 to 95019. Every value here
 * is distinct; a repeated number would make two names indistinguishable. Because these are const
 * fields, callers compile the numbers into their own code, so changing a value needs those callers
 * rebuilt.
 */
namespace SOLRIFEN.WMDM.Common
{
  public static class NavGenEventID
  {
    /// <summary>
    /// The miscellaneous block uses the low range, and every line from 5 up to 969 is in ascending
    /// numeric order.
    /// </summary>
    public const int WMDMMiscMgmt_testConnection = 5;
    public const int WMDMMiscMgmt_validateLogin = 10;
    public const int WMDMMiscMgmt_isSerialNumberAvailable = 100;
    public const int WMDMMiscMgmt_getLotQtyByUOM = 101;
    public const int WMDMMiscMgmt_getItemBinQtyByUOM = 102;
	  /// <summary>
	  /// 215 keeps the block ascending, falling between the quantity lookups at 100 to 102 and the
	  /// document-type ID at 300.
	  /// </summary>
	  public const int WMDMMiscMgmt_changeBinOnLine = 215;
    public const int WMDMMiscMgmt_getDocumentType = 300;
    public const int WMDMMiscMgmt_getItemDescription = 400;
    /// <summary>
    /// The lookup and prompt IDs are adjacent at 412 and 413, twelve above the description ID.
    /// </summary>
    public const int WMDMMiscMgmt_genericTableLookup = 412;
    public const int WMDMMiscMgmt_genericPromptToBarcode = 413;
    public const int WMDMMiscMgmt_isBinValid = 500;
    public const int WMDMMiscMgmt_getPDAConfig = 600;
    public const int WMDMMiscMgmt_getLocationConfig = 601;
    public const int WMDMMiscMgmt_decodeItemBarcode = 700;
    public const int WMDMMiscMgmt_getLotSerialInformation = 701;
    public const int WMDMMiscMgmt_getItemDetails = 702;
    public const int WMDMMiscMgmt_autoCreateLotSerialNo = 800;
    public const int WMDMMiscMgmt_changeExpirationDate = 900;
    public const int WMDMMiscMgmt_getItemUnitsOfMeasure = 910;
    public const int WMDMMiscMgmt_setRecordValue = 920;
    public const int WMDMMiscMgmt_getUnitsOfMeasure = 930;
    public const int WMDMMiscMgmt_getLPDimensionUOM = 950;
    public const int WMDMMiscMgmt_convertUnitOfMeasure = 960;
    public const int WMDMMiscMgmt_echoKeyValue = 961;
    public const int WMDMMiscMgmt_getItemTrackingCodes = 962;
    public const int WMDMMiscMgmt_createItemCrossReference = 963;
    public const int WMDMMiscMgmt_addItemPicture = 964;
    public const int WMDMMiscMgmt_uploadPictureRecord = 965;
    public const int WMDMMiscMgmt_printAnything = 966;
    public const int WMDMMiscMgmt_downloadLatestUpdate = 967;
    /// <summary>
    /// 969 follows 967, leaving 968 unassigned in this block.
    /// </summary>
    public const int WMDMMiscMgmt_runCodeUnit = 969;

    /// <summary>
    /// The menu block has a single ID, 80000, far from every other block.
    /// </summary>
    public const int WMDMMenuMgmt_generateMenu = 80000;

    /// <summary>
    /// Physical inventory uses 30000 to 30012 with no gaps, starting at the round 30000 rather than
    /// 30001 as most blocks do.
    /// </summary>
    public const int WMDMPhysicalInvMgmt_getDocumentList = 30000;
    public const int WMDMPhysicalInvMgmt_getPageEntries = 30001;
    public const int WMDMPhysicalInvMgmt_updateCountSheetLine = 30002;
    public const int WMDMPhysicalInvMgmt_getRequiredPage = 30003;
    public const int WMDMPhysicalInvMgmt_postSheet = 30004;
    public const int WMDMPhysicalInvMgmt_processCountLPScan = 30005;
    public const int WMDMPhysicalInvMgmt_changeCountLineComment = 30006;
    public const int WMDMPhysicalInvMgmt_deleteLine = 30007;
    public const int WMDMPhysicalInvMgmt_createNewCount = 30008;
	  public const int WMDMPhysicalInvMgmt_getCountSheetLines = 30009;
    public const int WMDMPhysicalInvMgmt_addCountSheetLine = 30010;
    public const int WMDMPhysicalInvMgmt_updateSheetLine = 30011;
    public const int WMDMPhysicalInvMgmt_processCountSheetLPScan = 30012;

    /// <summary>
    /// Inquiry IDs start at 10001; 10009 and 10010 in the middle carry the printing prefix.
    /// </summary>
    public const int WMDMInvInquiryMgmt_getPartData = 10001;
    public const int WMDMInvInquiryMgmt_getBinData = 10002;
    public const int WMDMInvInquiryMgmt_getSerialNumberAvail = 10003;
    public const int WMDMInvInquiryMgmt_getShelfData = 10004;
    public const int WMDMInvInquiryMgmt_getWhseEntries = 10005;
    public const int WMDMInvInquiryMgmt_getItemQuantityForSpecificBin = 10006;
    public const int WMDMInvInquiryMgmt_getItemVariant = 10007;
    public const int WMDMInvInquiryMgmt_addItemJournalLine = 10008;
    public const int WMDMPrintingManagement_printItemLabel = 10009;
    public const int WMDMPrintingManagement_printBinLabel = 10010;
	  /// <summary>
	  /// 10011 returns to the inquiry prefix after the two printing IDs.
	  /// </summary>
	  public const int WMDMInvInquiryMgmt_getItemPicture = 10011;
    public const int WMDMInvInquiryMgmt_getLotNumberAvail = 10012;

    /// <summary>
    /// Receiving runs 50001 to 50010, then resumes at 50013, so 50011, 50012 and 50016 are unused.
    /// </summary>
    public const int WMDMReceivingMgmt_getReceiptDocument = 50001;
    public const int WMDMReceivingMgmt_updateReceiptLine = 50002;
    public const int WMDMReceivingMgmt_updateVendorShipNumber = 50003;
    public const int WMDMReceivingMgmt_postWhseReceipt = 50004;
    public const int WMDMReceivingMgmt_getPurchaseOrder = 50005;
    public const int WMDMReceivingMgmt_updatePurchaseLine = 50006;
    public const int WMDMReceivingMgmt_updatePOVendorShipNumber = 50007;
    public const int WMDMReceivingMgmt_postPurchaseOrder = 50008;
    public const int WMDMReceivingMgmt_updatePOVendorInvoiceNumber = 50009;
    public const int WMDMReceivingMgmt_getDocumentList = 50010;
    public const int WMDMReceivingMgmt_getTransferOrder = 50013;
    public const int WMDMReceivingMgmt_updateTransferLine = 50014;
    public const int WMDMReceivingMgmt_postTransferOrder = 50015;
    /// <summary>
    /// Printing IDs 50017 to 50019 sit inside the receiving range.
    /// </summary>
    public const int WMDMPrintingManagement_printWhseReceipt = 50017;
    public const int WMDMPrintingManagement_printPurchaseOrder = 50018;
    public const int WMDMPrintingManagement_printTransferOrderIn = 50019;
    /// <summary>
    /// Scan IDs start at 50050 here, the same offset shipping uses at 70050 and warehouse activity
    /// at 20050.
    /// </summary>
    public const int WMDMReceivingMgmt_processPurchLPScan = 50050;
    public const int WMDMReceivingMgmt_processReceiptLPScan = 50051;
    public const int WMDMReceivingMgmt_processTransferLPScan = 50052;
    /// <summary>
    /// 50053 extends the scan subgroup with a bin change.
    /// </summary>
    public const int WMDMReceivingMgmt_changeTransferBin = 50053;

    /// <summary>
    /// Shipping starts at 70000, not at 70001 as receiving does.
    /// </summary>
    public const int WMDMShippingMgmt_getSalesOrder = 70000;
    public const int WMDMShippingMgmt_updateExtDocNumber = 70001;
    public const int WMDMShippingMgmt_getDocList = 70002;
    public const int WMDMShippingMgmt_updateSalesLine = 70003;
    public const int WMDMShippingMgmt_postSalesOrder = 70004;
    public const int WMDMShippingMgmt_getWhseShipment = 70005;
    public const int WMDMShippingMgmt_updateShipExtDocNumber = 70006;
    public const int WMDMShippingMgmt_updateShipmentLine = 70007;
    public const int WMDMShippingMgmt_postWhseShipment = 70008;
    /// <summary>
    /// 70009 and 70010 are unused; transfer shipping starts at 70011.
    /// </summary>
    public const int WMDMShippingMgmt_getTransferOrder = 70011;
    public const int WMDMShippingMgmt_updateTransferLine = 70012;
    public const int WMDMShippingMgmt_postTransferOrder = 70013;
    /// <summary>
    /// 70014 is skipped before the printing IDs 70015 to 70017.
    /// </summary>
    public const int WMDMPrintingManagement_printSalesOrder = 70015;
    public const int WMDMPrintingManagement_printWhseShipment = 70016;
    public const int WMDMPrintingManagement_printTransferOrderOut = 70017;
    /// <summary>
    /// 70018 carries an ERROR suffix, the only all-capital suffix in the class.
    /// </summary>
    public const int WMDMShippingMgmt_ERROR = 70018;
    /// <summary>
    /// 70025 stands alone between 70018 and the 70050 subgroup.
    /// </summary>
    public const int WMDMShippingMgmt_addSalesLine = 70025;
    public const int WMDMShippingMgmt_processSalesLPScan = 70050;
    public const int WMDMShippingMgmt_processShipmentLPScan = 70051;
    public const int WMDMShippingMgmt_processTransferLPScan = 70052;
	  /// <summary>
	  /// 70053 to 70057 follow the three scan IDs, so not every ID from 70050 up is a scan.
	  /// </summary>
	  public const int WMDMShippingMgmt_getSalesPrices = 70053;
    public const int WMDMShippingMgmt_getCustomers = 70054;
    public const int WMDMShippingMgmt_deleteSalesLine = 70055;
    public const int WMDMShippingMgmt_createSalesOrder = 70056;
    public const int WMDMShippingMgmt_getSuggestedItemTracking = 70057;
    
    /// <summary>
    /// Warehouse activity starts at 20001; 20005 and 20016 are unused.
    /// </summary>
    public const int WMDMWhseActivityMgmt_getWarehouseActivityDocument = 20001;
    public const int WMDMWhseActivityMgmt_getActivityLineAvailableBins = 20002;
    public const int WMDMWhseActivityMgmt_registerActivityDocument = 20003;
    public const int WMDMWhseActivityMgmt_changeWhseActivityBin = 20004;
    public const int WMDMWhseActivityMgmt_updateWarehouseActivtyLine = 20006;
    public const int WMDMWhseActivityMgmt_getPutAwayDocument = 20007;
    public const int WMDMWhseActivityMgmt_getDocumentList = 20008;
    public const int WMDMWhseActivityMgmt_getReclassJournal = 20009;
    public const int WMDMWhseActivityMgmt_getReclassDocList = 20010;
    public const int WMDMWhseActivityMgmt_postReclassJournal = 20011;
    public const int WMDMWhseActivityMgmt_updateReclassLine = 20012;
    public const int WMDMWhseActivityMgmt_createReclassLine = 20013;
    public const int WMDMWhseActivityMgmt_updateReclassBin = 20014;
    public const int WMDMWhseActivityMgmt_getPurchaseOrderListBySN = 20015;
    /// <summary>
    /// Printing IDs 20017 and 20018 sit between activity IDs, and 20019 returns to the activity
    /// prefix.
    /// </summary>
    public const int WMDMPrintingManagement_printInvMove = 20017;
    public const int WMDMPrintingManagement_printWarehouseDoc = 20018;
    public const int WMDMWhseActivityMgmt_deleteReclassLine = 20019;
    /// <summary>
    /// Activity IDs 20050 to 20052 match the 50050 and 70050 offset, though 20052 is a split rather
    /// than a scan.
    /// </summary>
    public const int WMDMWhseActivityMgmt_processWhseActivityLPScan = 20050;
    public const int WMDMWhseActivityMgmt_processReclassLPScan = 20051;
    public const int WMDMWhseActivityMgmt_splitActivityLine = 20052;
    /// <summary>
    /// 20061 is isolated; 20070 to 20078 further down reuse this 20000 range under the reclass
    /// prefix.
    /// </summary>
    public const int WMDMWhseActivityMgmt_addDocumentToReclassJournal = 20061;
    
    /// <summary>
    /// Production runs 40001 to 40011 without gaps.
    /// </summary>
    public const int WMDMProductionMgmt_getConsumptionJournal = 40001;
    public const int WMDMProductionMgmt_addConsumptionLine = 40002;
    public const int WMDMProductionMgmt_updateConsumptionLine = 40003;
    public const int WMDMProductionMgmt_deleteConsumptionLine = 40004;
    public const int WMDMProductionMgmt_getProductionBOM = 40005;
    public const int WMDMProductionMgmt_getProdOrderList = 40006;
    public const int WMDMProductionMgmt_getProdOrderOutput = 40007;
    public const int WMDMProductionMgmt_changeProdOutput = 40008;
    /// <summary>
    /// 40009 carries the printing prefix inside the production run.
    /// </summary>
    public const int WMDMPrintingManagement_printOutputDoc = 40009;
    public const int WMDMProductionMgmt_postConsumption = 40010;
    public const int WMDMProductionMgmt_getReservationEntriesForLine = 40011;

    /// <summary>
    /// Scratchpad uses 1000, just above the highest miscellaneous ID, 969.
    /// </summary>
    public const int WMDMScratchpadMgmt_scratchpadSend = 1000;

    /// <summary>
    /// The only negative IDs in the class, -100 to -102; their names mark them as not for use.
    /// </summary>
    public const int WMDMConnectionTesting_doNotUse1 = -100;
    public const int WMDMConnectionTesting_doNotUse2 = -101;
    public const int WMDMConnectionTesting_doNotUse3 = -102;

    /// <summary>
    /// License plate IDs run 95001 to 95019 without gaps.
    /// </summary>
    public const int LicensePlateMgmt_getLicensePlate = 95001;
    public const int LicensePlateMgmt_deleteLine = 95002;
    public const int LicensePlateMgmt_addLine = 95003;
    public const int LicensePlateMgmt_updateLine = 95004;
    public const int LicensePlateMgmt_changeStatus = 95005;
    /// <summary>
    /// 95006 carries the printing prefix inside the license plate run.
    /// </summary>
    public const int WMDMPrintingManagement_printLicensePlateLabel = 95006;
    public const int LicensePlateMgmt_getDocList = 95007;
    public const int LicensePlateMgmt_getLPUsage = 95008;
    public const int LicensePlateMgmt_removeLPUsage = 95009;
    public const int LicensePlateMgmt_isSerialNumberInLP = 95010;
    public const int LicensePlateMgmt_deleteLP = 95011;
    public const int LicensePlateMgmt_setUnbuildOnReceipt = 95012;
    public const int LicensePlateMgmt_updateReceivingLine = 95013;
    public const int LicensePlateMgmt_changeBin = 95014;
    public const int LicensePlateMgmt_updateLPCharacteristics = 95015;
    public const int LicensePlateMgmt_getTransferList = 95016;
    public const int LicensePlateMgmt_transferLine = 95017;
    public const int LicensePlateMgmt_findUsage = 95018;
    public const int LicensePlateMgmt_getLicensePlateProperties = 95019;


    /// <summary>
    /// Warehouse reclass IDs 20070 to 20078 lie inside the warehouse activity range, so any new
    /// activity ID there must avoid them.
    /// </summary>
    public const int WMDMReclassMgmt_getWhseReclassJournal = 20070;
    public const int WMDMReclassMgmt_updateWhseReclassLine = 20071;
    public const int WMDMReclassMgmt_createWhseReclassLine = 20072;
    public const int WMDMReclassMgmt_deleteWhseReclassLine = 20073;
    /// <summary>
    /// 20074 is a printing ID inside the reclass run.
    /// </summary>
    public const int WMDMPrintingManagement_printWhseReclassMove = 20074;
    public const int WMDMReclassMgmt_postWhseReclassJournal = 20075;
    public const int WMDMReclassMgmt_updateWhseReclassBin = 20076;
    public const int WMDMReclassMgmt_addDocToWhseReclassJournal = 20077;				
    public const int WMDMReclassMgmt_processWhseReclassLPScan = 20078;

    /// <summary>
    /// Workflow blob get and store form a pair at 96001 and 96002.
    /// </summary>
    public const int WMDMWorkflowManagement_getWorkflowBlob = 96001;
    public const int WMDMWorkflowManagement_storeWorkflowBlob = 96002;

    /// <summary>
    /// Basic count runs 97000 to 97008 without gaps.
    /// </summary>
    public const int WMDMBasicCount_getJournalBatchList = 97000;
    public const int WMDMBasicCount_getJournalBatch = 97001;
    public const int WMDMBasicCount_updateJournalLine = 97002;
    public const int WMDMBasicCount_createJournalLine = 97003;
    public const int WMDMBasicCount_deleteJournalLine = 97004;
    public const int WMDMBasicCount_createReservation = 97005;
    public const int WMDMBasicCount_updateReservation = 97006;
    public const int WMDMBasicCount_deleteReservation = 97007;
    public const int WMDMBasicCount_listReservations = 97008;

    /// <summary>
    /// Assembly IDs begin at 97200, leaving 97009 to 97199 free after basic count.
    /// </summary>
    public const int WMDMAssemblyManagement_getAssemblyOrderList = 97200;
    public const int WMDMAssemblyManagement_getAssemblyOrder = 97201;
    public const int WMDMAssemblyManagement_updateAssemblyOrder = 97202;
    public const int WMDMAssemblyManagement_updateAssemblyOrderBin = 97203;
    public const int WMDMAssemblyManagement_outputAssemblyOrder = 97204;

    }
}
