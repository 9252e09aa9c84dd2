/*
 * Names the server event ids of the physical inventory count sheet screens, each an alias of a
 * generated NavGenEventID value, so the screens can send and compare events by these names.
 */
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.PhysicalInventory
{
    /// <summary>
    /// Server calls that read count sheet pages.
    /// </summary>
    public static class EventCodeGet
    {
        public const int GET_INV_COUNTED_TAGS = NavGenEventID.WMDMPhysicalInvMgmt_getPageEntries;
        public const int GET_INV_TAGS_FROM_SEARCH = NavGenEventID.WMDMPhysicalInvMgmt_getRequiredPage;
        public const int PROCESS_LP_SCAN = NavGenEventID.WMDMPhysicalInvMgmt_processCountLPScan;
        /// <summary>
        /// These names do not follow the generated ones: this constant is the document list event,
        /// and the two above it are the page entries and required page events.
        /// </summary>
        public const int SHOW_USER_POSSIBLE_ITEMS = NavGenEventID.WMDMPhysicalInvMgmt_getDocumentList;
    }

    /// <summary>
    /// Server calls that change a count sheet.
    /// </summary>
    public static class EventCodeSave
    {
        public const int UPDATE_INV_TAG = NavGenEventID.WMDMPhysicalInvMgmt_updateCountSheetLine;
        public const int POST_COUNT = NavGenEventID.WMDMPhysicalInvMgmt_postSheet;
        public const int COMMENT_COUNT_TAG = NavGenEventID.WMDMPhysicalInvMgmt_changeCountLineComment;
        public const int DELETE_INV_TAG = NavGenEventID.WMDMPhysicalInvMgmt_deleteLine;
    }
}
