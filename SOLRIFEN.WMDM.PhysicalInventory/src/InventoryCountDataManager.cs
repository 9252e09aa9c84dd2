/*
 * Turns physical inventory count actions into server events. Each method packs its arguments into
 * a Hashtable under fixed keys and sends it through the MiscDataManager singleton. Save events
 * return nothing, and get events return a NavDataSet. updateLine and changeComment then copy what
 * they sent into the caller's DataRow, so the local table matches the server, while postSheet and
 * deleteLine leave local data as it is.
 */
using System.Data;
using System.Collections;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using static SOLRIFEN.WMDM.Common.Loggy;
using SOLRIFEN.WMDM.LicensePlating;

namespace SOLRIFEN.WMDM.PhysicalInventory
{
    /// <summary>
    /// Repository object for all data access and manipulation operations relevant to the operations in Count
    /// </summary>
    public class InventoryCountDataManager : CommonDataManager
    {
        public InventoryCountDataManager()
            : base()
        { }

        /// <summary>
        /// Sends the row's tag with the new values, then writes those values into the row and marks
        /// it Counted. Because the row is changed only after GenericEvent returns, an exception
        /// from the send leaves the row as it was.
        /// </summary>
        public void updateLine(string sheetName, DataRow row, decimal quantity, string serial, string lotNumber, string binCode, string variant, string expirationDate)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["sheet_name"] = sheetName;
            hashtable["tag_number"] = NavTable.GetTag(row);
            // The quantity goes out as the text made by ConvertDecimalToStringForNAVServer, not as
            // a raw decimal.
            hashtable["quantity"] = CommonFunctions.ConvertDecimalToStringForNAVServer(quantity);
            hashtable["serial_number"] = serial;
            hashtable["lot_number"] = lotNumber;
            hashtable["bin_code"] = binCode;
            hashtable["exp_date"] = expirationDate;
            hashtable["variant_code"] = variant;
            hashtable["item_number"] = NavTable.GetItem(row);
            Log.DebugFormat("Update existing line tag [{0}] item [{1}] var [{2}] ", hashtable["tag_number"], hashtable["item_number"], hashtable["variant_code"]);
            MiscDataManager.getInstance().GenericEvent(EventCodeSave.UPDATE_INV_TAG, hashtable, true);

            NavTable.SetLot(row, lotNumber);
            NavTable.SetSerial(row, serial);
            NavTable.SetLot(row, lotNumber);
            NavTable.SetQuantity(row, quantity);
            NavTable.SetExpirationDate(row, expirationDate);
            row["Counted"] = true;

            string tableBin = NavTable.GetBin(row);

            // The bin is set only when the row has none and a bin was given, so an existing bin is
            // never overwritten. For example, a row with an empty bin and binCode "A1" gets A1,
            // but a row already holding "B2" keeps B2 even though "A1" was sent to the server.
            if (string.IsNullOrEmpty(tableBin) && !string.IsNullOrEmpty(binCode)) // Did not have bins at start call
            {
                NavTable.SetBin(row, binCode); // Row does not have actual bin code so set it
            }
        }

        /// <summary>
        /// Sends every search criterion in one request under the keys the search event reads, and
        /// returns the matching tags for the sheet.
        /// </summary>
        public NavDataSet getRequiredSheet(string sheetName, string bin, string shelf, string itemNumber, string serial, string lotNumber, string variant, string expirationDate)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["sheet_name"] = sheetName;
            hashtable["bin"] = bin;
            hashtable["shelf"] = shelf;
            hashtable["item_number"] = itemNumber;
            hashtable["serial_number"] = serial;
            hashtable["lot_number"] = lotNumber;
            hashtable["exp_date"] = expirationDate;
            hashtable["variant_code"] = variant;
            return MiscDataManager.getInstance().getDataSet(EventCodeGet.GET_INV_TAGS_FROM_SEARCH, hashtable, true);
        }

        /// <summary>
        /// Unlike the other values, the page number is stored as an int rather than text, and the
        /// call returns the counted tags for that page.
        /// </summary>
        public NavDataSet getPageEntries(string sheetName, int iPageNumber)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["sheet_name"] = sheetName;
            hashtable["page"] = iPageNumber;
            return MiscDataManager.getInstance().getDataSet(EventCodeGet.GET_INV_COUNTED_TAGS, hashtable, true);
        }

        public void postSheet(string sheetName, string sBatchName)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["sheet_name"] = sheetName;
            hashtable["batch"] = sBatchName;
            MiscDataManager.getInstance().GenericEvent(EventCodeSave.POST_COUNT, hashtable, true);
        }

        /// <summary>
        /// Only the license plate number is taken from lpDoc, and it is read before the call, so
        /// lpDoc must not be null.
        /// </summary>
        public NavDataSet processLPScan(string sheetName, string binCode, string shelf, LPDocument lpDoc)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["sheet_name"] = sheetName;
            hashtable["bin"] = binCode;
            hashtable["shelf"] = shelf;
            hashtable["lp_number"] = lpDoc.LicenseNumber;
            return MiscDataManager.getInstance().getDataSet(EventCodeGet.PROCESS_LP_SCAN, hashtable, true);
        }

        public void changeComment(string sheetName, DataRow row, string comment)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["sheet_name"] = sheetName;
            hashtable["tag_number"] = NavTable.GetTag(row);
            hashtable["comment"] = comment;
            MiscDataManager.getInstance().GenericEvent(EventCodeSave.COMMENT_COUNT_TAG, hashtable, true);

            row["Comment"] = comment;
        }

        /// <summary>
        /// The line is identified by tag number alone, and the DataRow is not removed from its
        /// table here.
        /// </summary>
        public void deleteLine(string sheetName, DataRow row)
        {
            Hashtable hashtable = new Hashtable();
            hashtable["tag_number"] = NavTable.GetTag(row);
            MiscDataManager.getInstance().GenericEvent(EventCodeSave.DELETE_INV_TAG, hashtable, true);
        }
        /// <summary>
        /// Uses the shared barcode prompt from the base class with the event code that lists
        /// possible items.
        /// </summary>
        public override string PromptUserSearchWithEvent(Barcode barcode, Hashtable parameters)
        {
            return PromptUserSearchWith(barcode, EventCodeGet.SHOW_USER_POSSIBLE_ITEMS, parameters);
        }
    }
}
