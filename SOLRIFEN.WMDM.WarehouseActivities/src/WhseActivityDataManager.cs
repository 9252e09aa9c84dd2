/*
 * Turns handheld warehouse actions into numbered server events and folds the replies back into a
 * local NavDataSet. Each public method fills a Hashtable with fixed string keys, picks an event
 * code, and calls GenericEvent or getDataSet on the shared MiscDataManager instance. Methods that
 * change lines pass the returned string to navDS.LineTable.updateRows, so the local line table
 * reflects the server's result. Methods that read the document header read its number and row 0's
 * "Type", so the header table must already hold a row, usually from GetWarehouseActivityDocument.
 * Two families exist: warehouse activity documents keyed by document number and type, and
 * reclassification keyed by batch and line, with a journal variant and a document variant that
 * send the same keys under different codes.
 */
using System;
using System.Collections;

using SOLRIFEN.WMDM.LicensePlating;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// Stateless apart from the event codes below, so one instance can serve any number of
	/// documents; all server traffic goes through the MiscDataManager singleton.
	/// </summary>
	public class WhseActivityDataManager:CommonDataManager
	{
		/// <summary>
		/// Event codes that select the server operation: 2000x for activity documents, 2001x for
		/// the reclass journal, 2005x for license plate scans, and 2007x for the reclass document
		/// variant.
		/// </summary>
		private const int ACTIVITY_GET_DOCUMENT = 20001;
		private const int ACTIVITY_GET_BIN_NOS = 20002;
		private const int ACTIVITY_REGISTER = 20003;
		private const int ACTIVITY_CHANGE_BIN = 20004;
		private const int ACTIVITY_UPDATE_LINE = 20006;
		private const int ACTIVITY_GET_PUT_AWAY_DOCUMENT = 20007;
		private const int ACTIVITY_SEARCH_WITH = 20008;
		private const int RECLASS_REGISTER = 20011;
		private const int RECLASS_UPDATE_LINE = 20012;
		private const int RECLASS_CREATE_LINE = 20013;
		private const int RECLASS_UPDATE_BIN = 20014;
		private const int ACTIVITY_PROCESS_LP_SCAN = 20050;
		private const int RECLASS_PROCESS_LP_SCAN = 20051;
		private const int RECLASS_DOC_UPDATE_LINE = 20071;
		private const int RECLASS_DOC_CREATE_LINE = 20072;
		private const int RECLASS_DOC_REGISTER = 20075;
		private const int RECLASS_DOC_UPDATE_BIN = 20076;
		private const int RECLASS_DOC_PROCESS_LP_SCAN = 20078;

		public WhseActivityDataManager()
		{ }

		/// <summary>
		/// A caller-supplied table is filled in place, so the caller sees the added keys
		/// afterwards, and any of its entries with these names are overwritten. When itemBarcode is
		/// null, serial, lot, barcode and expiration are sent as empty strings rather than omitted.
		/// </summary>
		public void updateWhseActivityLine(NavDataSet navDS, int line, ItemBarcode itemBarcode, decimal quantityToHandle, bool autoPlaceTake, bool autoShip, string licensePlateNo, Hashtable parameters)
		{
			if (parameters == null)
				parameters = new Hashtable();

			parameters["doc_num"] = navDS.GetHeaderDocumentNumber();
			// The header "Type" column goes through ToString and Convert.ToInt32, so it must hold
			// an integer-formatted value; an empty header table fails at Rows[0].
			parameters["document_type"] = Convert.ToInt32(navDS.HeaderTable.Rows[0]["Type"].ToString());
			parameters["line_number"] = line;
			// The quantity is sent as a string made by the shared server-format helper, not as a
			// decimal object.
			parameters["qty_to_handle"] = CommonFunctions.ConvertDecimalToStringForNAVServer(quantityToHandle);
			parameters["serial_number"] = itemBarcode != null ? itemBarcode.SerialNumber : "";
			parameters["lot_number"] = itemBarcode != null ? itemBarcode.LotNumber : "";
			parameters["barcode"] = itemBarcode != null ? itemBarcode.OriginalBarcode : "";
			// Flags travel as "1"/"0" strings here, unlike the LP scan methods, which store raw
			// bool values.
			parameters["auto_take_place"] = autoPlaceTake ? "1" : "0";
			parameters["auto_ship"] = autoShip ? "1" : "0";
			parameters["exp_date"] = itemBarcode != null ? itemBarcode.ExpirationDate : "";
			parameters["lp_number"] = licensePlateNo;

			String sData = MiscDataManager.getInstance().GenericEvent(ACTIVITY_UPDATE_LINE, parameters, true);
			// The reply is applied to the local lines, so the dataset is only current after this
			// call returns.
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// Sends just the document number and type; nothing is returned or applied locally, so the
		/// caller has to reload the document to see the outcome.
		/// </summary>
		public void registerWhseDocument(NavDataSet navDS)
		{
			Hashtable parameters = new Hashtable();
			parameters["No."] = navDS.GetHeaderDocumentNumber();
			parameters["Type"] = Convert.ToInt32(navDS.HeaderTable.Rows[0]["Type"].ToString());
			MiscDataManager.getInstance().GenericEvent(ACTIVITY_REGISTER, parameters, true);
		}

		/// <summary>
		/// The reply is a comma-separated list of bin codes, deduplicated in first-seen order; for
		/// example "B1,B2,B1" yields [B1, B2], and a null or empty reply yields an empty list.
		/// </summary>
		public ArrayList getListOfAvailableBins(NavDataSet navDS, int lineNo)
		{
			Hashtable parameters = new Hashtable();
			parameters["doc_num"] = navDS.GetHeaderDocumentNumber();
			parameters["document_type"] = Convert.ToInt32(navDS.HeaderTable.Rows[0]["Type"].ToString());
			parameters["line_number"] = lineNo;

			String data = MiscDataManager.getInstance().GenericEvent(ACTIVITY_GET_BIN_NOS, parameters, true);

			ArrayList binNoList = new ArrayList();

			if (!String.IsNullOrEmpty(data))
			{
				// Segments are not trimmed and empty segments are kept, so "B1, B2" gives "B1" and
				// " B2" as distinct entries.
				String[] binNos = data.Split(',');
				foreach (String binNo in binNos)
				{
					// Contains scans the list linearly, which is fine for short bin lists but is
					// quadratic overall.
					if (!binNoList.Contains(binNo))
					{
						binNoList.Add(binNo);
					}
				}
			}
			return binNoList;

		}

		/// <summary>
		/// Same document keys as line updates plus the new bin; the returned lines replace the
		/// affected local rows.
		/// </summary>
		public void changeBin(NavDataSet navDS, int lineNo, String binCode)
		{
			Hashtable parameters = new Hashtable();
			parameters["doc_num"] = navDS.GetHeaderDocumentNumber();
			parameters["document_type"] = Convert.ToInt32(navDS.HeaderTable.Rows[0]["Type"].ToString());
			parameters["line_number"] = lineNo;
			parameters["bin"] = binCode;

			String sData = MiscDataManager.getInstance().GenericEvent(ACTIVITY_CHANGE_BIN, parameters, true);
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// Journal-style reclass: lines are addressed by batch and line number, not by the header,
		/// so the header table is not read here.
		/// </summary>
		public void updateReclassLine(NavDataSet navDS, String batch, int lineNo, Decimal dQty, String sSerialNumber, String lotNumber, String expiratinDate, Hashtable parameters)
		{
			if (parameters == null)
				parameters = new Hashtable();

			parameters["batch"] = batch;
			parameters["line_number"] = lineNo;
			parameters["qty"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQty);
			parameters["serial_number"] = sSerialNumber;
			parameters["lot_number"] = lotNumber;
			parameters["exp_date"] = expiratinDate;

			String sData = MiscDataManager.getInstance().GenericEvent(RECLASS_UPDATE_LINE, parameters, true);
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// Defaults are sent as "1"/"0" strings and left for the server to apply; the local lines
		/// change only through the returned data.
		/// </summary>
		public void createReclassLine(NavDataSet navDS, String batch, String itemNumber, String bin, String serialNumber, String lotNumber, Decimal quantity, String documentNo, String variant, bool defaultBin, bool defaultQuantity, String location, String uom, String expiratinDate, Hashtable parameters)
		{
			if (parameters == null)
				parameters = new Hashtable();

			parameters["batch"] = batch;
			parameters["item_number"] = itemNumber;
			parameters["serial_number"] = serialNumber;
			parameters["lot_number"] = lotNumber;
			parameters["bin_code"] = bin;
			parameters["qty"] = CommonFunctions.ConvertDecimalToStringForNAVServer(quantity);
			parameters["doc_num"] = documentNo;
			parameters["variant_code"] = variant;
			parameters["location"] = location;
			parameters["default_bin"] = defaultBin ? "1" : "0";
			parameters["default_qty"] = defaultQuantity ? "1" : "0";
			parameters["uom"] = uom;
			parameters["exp_date"] = expiratinDate;

			String sData = MiscDataManager.getInstance().GenericEvent(RECLASS_CREATE_LINE, parameters, true);
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// Sends both the old and new bin and location; the reply is discarded, so local lines are
		/// not refreshed by this call.
		/// </summary>
		public void updateReclassBin(NavDataSet navDS, String batch, int lineNo, String binCode, String placeBinCode, String locationCode, String placeLocationCode)
		{
			Hashtable parameters = new Hashtable();
			parameters["batch"] = batch;
			parameters["line_number"] = lineNo;
			parameters["bin_code"] = binCode;
			parameters["new_bin_code"] = placeBinCode;
			parameters["location"] = locationCode;
			parameters["new_location"] = placeLocationCode;

			MiscDataManager.getInstance().GenericEvent(RECLASS_UPDATE_BIN, parameters, true);
		}

		/// <summary>
		/// The bool options are stored as bool objects, not "1"/"0" strings, and the partly filled
		/// table goes to the inherited ProcessLPScan together with the event code, bin, plate
		/// document and blank-bin override.
		/// </summary>
		public void processWhseActivityLPScan(NavDataSet navDS, String binCode, LPDocument lpDoc, int lineNo, bool bAutoTakePlace, bool bAutoShip, bool bShowingTakes, bool overrideBlankBins)
		{
			Hashtable parameters = new Hashtable();
			parameters["document_type"] = Convert.ToInt32(Convert.ToString(navDS.HeaderTable.Rows[0]["Type"]));
			parameters["auto_take_place"] = bAutoTakePlace;
			parameters["auto_ship"] = bAutoShip;
			parameters["bin_code"] = binCode;
			parameters["line_number"] = lineNo;
			parameters["take"] = bShowingTakes;

			ProcessLPScan(parameters, ACTIVITY_PROCESS_LP_SCAN, navDS, binCode, lpDoc, overrideBlankBins);
		}


		/// <summary>
		/// Differs from the activity scan by keying on batch and sending the plate document's
		/// updating action as its integer enum value.
		/// </summary>
		public void processReclassLPScan(NavDataSet navDS, String batch, String binCode, LPDocument lpDoc, bool bTakeMode, int specificLineNo, bool overrideBlankBins)
		{
			Hashtable parameters = new Hashtable();
			parameters["batch"] = batch;
			parameters["bin_code"] = binCode;
			parameters["update_action"] = (int)lpDoc.UpdatingAction;
			parameters["take"] = bTakeMode;
			parameters["line_number"] = specificLineNo;
			ProcessLPScan(parameters, RECLASS_PROCESS_LP_SCAN, navDS, binCode, lpDoc, overrideBlankBins);
		}

		/// <summary>
		/// Sends the same keys as updateReclassLine but under the reclass document event code.
		/// </summary>
		public void updateWhseReclassLine(NavDataSet navDS, String batch, int lineNo, Decimal dQty, String sSerialNumber, String lotNumber, String expirationDate, Hashtable parameters)
		{
			if (parameters == null)
				parameters = new Hashtable();

			parameters["batch"] = batch;
			parameters["line_number"] = lineNo;
			parameters["qty"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQty);
			parameters["serial_number"] = sSerialNumber;
			parameters["lot_number"] = lotNumber;
			parameters["exp_date"] = expirationDate;

			String sData = MiscDataManager.getInstance().GenericEvent(RECLASS_DOC_UPDATE_LINE, parameters, true);
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// Sends the same keys as createReclassLine under the document event code, so a key change
		/// in one usually belongs in both.
		/// </summary>
		public void createWhseReclassLine(NavDataSet navDS, String batch, String itemNumber, String bin, String serialNumber, String lotNumber, Decimal quantity, String documentNo, String variant, bool defaultBin, bool defaultQuantity, String location, String uom, String expirationDate, Hashtable parameters)
		{
			if (parameters == null)
				parameters = new Hashtable();

			parameters["batch"] = batch;
			parameters["item_number"] = itemNumber;
			parameters["serial_number"] = serialNumber;
			parameters["lot_number"] = lotNumber;
			parameters["bin_code"] = bin;
			parameters["qty"] = CommonFunctions.ConvertDecimalToStringForNAVServer(quantity);
			parameters["doc_num"] = documentNo;
			parameters["variant_code"] = variant;
			parameters["location"] = location;
			parameters["default_bin"] = defaultBin ? "1" : "0";
			parameters["default_qty"] = defaultQuantity ? "1" : "0";
			parameters["uom"] = uom;
			parameters["exp_date"] = expirationDate;


			String sData = MiscDataManager.getInstance().GenericEvent(RECLASS_DOC_CREATE_LINE, parameters, true);
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// Unlike updateReclassBin, no location pair is sent, and the reply is likewise discarded.
		/// </summary>
		public void updateWhseReclassBin(NavDataSet navDS, String batch, int lineNo, String binCode, String placeBinCode)
		{
			Hashtable parameters = new Hashtable();
			parameters["batch"] = batch;
			parameters["line_number"] = lineNo;
			parameters["bin_code"] = binCode;
			parameters["new_bin_code"] = placeBinCode;

			MiscDataManager.getInstance().GenericEvent(RECLASS_DOC_UPDATE_BIN, parameters, true);
		}

		/// <summary>
		/// Fetches a whole activity document by number and type; getDataSet receives the inverse of
		/// scanningRequired as its third argument.
		/// </summary>
		public NavDataSet GetWarehouseActivityDocument(ActivityBarcode bcActivity, bool scanningRequired)
		{
			Hashtable parameters = new Hashtable();
			parameters["doc_num"] = bcActivity.ActivityNumber;
			parameters["document_type"] = (int)bcActivity.Type;

			return MiscDataManager.getInstance().getDataSet(ACTIVITY_GET_DOCUMENT, parameters, !scanningRequired);
		}

		/// <summary>
		/// Gets the activity lines of a source document (purchase, sales or transfer). source_type
		/// is the SourceDocumentType of the barcode: 5 purchase, 1 sales, 9 transfer, else 0.
		/// </summary>
		public NavDataSet GetDocumentFromSourceDocument(string itemNumber, SOLRIFEN.WMDM.Common.Barcode.Barcode sourceBarcode, bool scanningRequired)
		{
			// The checks run in order and the first match wins; a barcode of none of the three
			// kinds keeps Unknown.
			SourceDocumentType sourceType = SourceDocumentType.Unknown;
			if (sourceBarcode is PurchaseBarcode)
				sourceType = SourceDocumentType.PurchaseOrder;
			else if (sourceBarcode is SalesBarcode)
				sourceType = SourceDocumentType.SalesOrder;
			else if (sourceBarcode is TransferBarcode)
				sourceType = SourceDocumentType.InboundTransfer;

			Hashtable parameters = new Hashtable();
			// Only DocumentBarcode instances supply a number; any other barcode sends an empty
			// doc_num, leaving item_number and source_type to narrow the search.
			parameters["doc_num"] = sourceBarcode is DocumentBarcode ? (sourceBarcode as DocumentBarcode).DocumentNumber : "";
			parameters["item_number"] = itemNumber;
			parameters["source_type"] = (int)sourceType;

			return MiscDataManager.getInstance().getDataSet(ACTIVITY_GET_PUT_AWAY_DOCUMENT, parameters, !scanningRequired);
		}

		/// <summary>
		/// Routes the inherited search prompt through this manager's own search event code.
		/// </summary>
		public override String PromptUserSearchWithEvent(SOLRIFEN.WMDM.Common.Barcode.Barcode barcode, Hashtable parameters)
		{
			return PromptUserSearchWith(barcode, ACTIVITY_SEARCH_WITH, parameters);
		}

		/// <summary>
		/// Sends an empty parameter table, so the event code alone determines what is registered.
		/// </summary>
		public void registerMovement()
		{
			Hashtable parameters = new Hashtable();
			MiscDataManager.getInstance().GenericEvent(RECLASS_REGISTER, parameters, true);
		}

		public void processWhseReclassLPScan(NavDataSet navDS, String batch, String binCode, LPDocument lpDoc, bool bTakeMode, int specificLineNo, bool overrideBlankBins)
		{
			Hashtable parameters = new Hashtable();
			parameters["batch"] = batch;
			parameters["bin_code"] = binCode;
			parameters["update_action"] = (int)lpDoc.UpdatingAction;
			parameters["take"] = bTakeMode;
			parameters["line_number"] = specificLineNo;
			parameters["doc_num"] = navDS.GetHeaderDocumentNumber();
			parameters["lp_number"] = lpDoc.LicenseNumber;
			parameters["override_blank_bin"] = overrideBlankBins;
			foreach (LPEntry entry in lpDoc.Entries)
			{
				parameters[entry.LineNumber.ToString()] = entry.SelectedQty;
			}
			String sData = MiscDataManager.getInstance().GenericEvent(RECLASS_DOC_PROCESS_LP_SCAN, parameters, true);
			navDS.LineTable.updateRows(sData);
		}

		/// <summary>
		/// The document counterpart of registerMovement, again with an empty table and only the
		/// event code selecting the action.
		/// </summary>
		public void registerWhseMovement()
		{
			Hashtable parameters = new Hashtable();
			MiscDataManager.getInstance().GenericEvent(RECLASS_DOC_REGISTER, parameters, true);
		}
		
    }
}
