/*
 * Holds one lazily created manager that carries license plate work between the handheld and the
 * server through MiscDataManager. Most methods pack parameters into a Hashtable, raise a generic
 * event named by a NavGenEventID value, and then either parse the returned string or copy the
 * change onto the local LPDocument. The GetDocument overloads all lead to one that fetches a
 * NavDataSet and builds the document from it; AddLine and UpdateLine then keep that data set's
 * line table in step with the line the server returns. Line-editing and transfer methods first
 * call testStatus, which rejects unbuilt plates, while showLPSelectForm checks status and source
 * document before it opens a selection dialog.
 */
using System;
using System.Collections;
using System.Data;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Xml;

namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// This class is responsible for providing NAV with the relevant information.
    /// </summary>
    public class LPDataManager
    {
        /// <summary>
        /// Shared instance, created on the first getInstance call and returned by every later call.
        /// </summary>
        private static LPDataManager m_instance = null;

        /// <summary>
        /// Private so that instances can only come from getInstance.
        /// </summary>
        private LPDataManager()
        {

        }
        /// <summary>
        /// Return the instance of the class singleton.
        /// </summary>
        /// <returns></returns>
        public static LPDataManager getInstance()
        {
            // Lazy creation: no manager exists until the first request for one.
            if (m_instance == null)
                m_instance = new LPDataManager();
            return m_instance;
        }

        
        /// <summary>
        /// Asks the server whether this item's serial number sits on a license plate. The ref
        /// argument is always overwritten, with a new LPBarcode when a plate number comes back and
        /// with null otherwise, so the caller's earlier value is lost either way.
        /// </summary>
        public bool isInLicensePlate(string itemNumber, string sSerialNumber, ref LPBarcode bcLicensePlate)
        {
            string result = MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_isSerialNumberInLP, new Hashtable() { { "item_number", itemNumber }, { "serial_number", sSerialNumber } }, true);
            // The plate number is the first value in the returned document; an empty string means
            // the serial number is not on any plate.
            string sLicensePlateValue = CommonFunctions.GetFirstValueInDocument(result);
            if (sLicensePlateValue != "")
                bcLicensePlate = new LPBarcode(sLicensePlateValue);
            else
                bcLicensePlate = null;
            // The return value is derived from the out value, so true always comes with a non-null
            // barcode.
            return bcLicensePlate != null;
        }
        /// <summary>
        /// Get the document. If it doesn't exist, create a new one.
        /// </summary>
        /// <param name="licensePlateNumber"></param>
        /// <returns></returns>
        public LPDocument GetDocument(string licensePlateNumber)
        {
            // Passes empty strings for description and bin code, so the lookup is by plate number
            // alone.
            return GetDocument(licensePlateNumber, string.Empty, string.Empty);
        }
        /// <summary>
        /// Get the document. If it doesn't exist, create a new one.
        /// </summary>
        /// <param name="sLicensePlateNumber"></param>
        /// <param name="sDescription"></param>
        /// <param name="binCode"></param>
        /// <returns></returns>
        public LPDocument GetDocument(string sLicensePlateNumber, string sDescription, string binCode)
        {
            // The template name defaults to an empty string.
            return GetDocument(sLicensePlateNumber, sDescription, binCode, string.Empty);
        }

        /// <summary>
        /// Get the document. If it doesn't exist, create a new one.
        /// </summary>
        /// <param name="sLicensePlateNumber"></param>
        /// <param name="sDescription"></param>
        /// <param name="binCode"></param>
        /// <returns></returns>
        public LPDocument GetDocument(string sLicensePlateNumber,
                                      string sDescription,
                                      string binCode,
                                      string lpTemplateName)
        {
            // Callers of this overload get only the document; the data set produced by the call
            // below stays inside this method.
            NavDataSet ds = new NavDataSet();
            return GetDocument(sLicensePlateNumber, sDescription, binCode, lpTemplateName, out ds);
        }

        /// <summary>
        /// Get the document. If it doesn't exist, create a new one.
        /// </summary>
        /// <param name="sLicensePlateNumber"></param>
        /// <param name="sDescription"></param>
        /// <param name="binCode"></param>
        /// <returns></returns>
        public LPDocument GetDocument(string sLicensePlateNumber,
                                      string sDescription,
                                      string binCode,
                                      string lpTemplateName,
                                      out NavDataSet navDataSet)
        {
            // These key names are what the server event reads; the capital N in "lp_template_Name"
            // is part of the key as written.
            Hashtable parameters = new Hashtable() { { "lp_number", sLicensePlateNumber },
                                                     { "description", sDescription },
                                                     { "bin_code" , binCode},
                                                     { "lp_template_Name" , lpTemplateName}
                                                      };

            // The fetched data set goes back to the caller through the out parameter, so it can
            // later be handed to AddLine or UpdateLine to keep its line table current.
            navDataSet = MiscDataManager.getInstance().getDataSet(NavGenEventID.LicensePlateMgmt_getLicensePlate, parameters, false);

            // The returned document is built from the same data set the caller receives.
            return LPDocument.Normalize(navDataSet);
        }
        /// <summary>
        /// Add a new Line and return True if the operation was successful.
        /// </summary>
        /// <param name="navDataSet"></param>
        /// <param name="navDoc"></param>
        /// <returns></returns>
        public LPEntry AddLine(NavDataSet navDataSet,
                               LPDocument lpDocument,
                               ItemBarcode bcItem,
                               decimal dQuantity,
                               out int iLineNo,
                               Hashtable htParams)
        {
            // Runs before anything is written to the table or sent, so an unbuilt plate throws and
            // the server is never called.
            testStatus(lpDocument);
            // The caller's Hashtable is written in place: these keys replace any values already
            // present, and any other keys the caller added are sent along unchanged.
            htParams["lp_number"] = lpDocument.LicenseNumber;
            htParams["item_number"] = bcItem.ItemNumber;
            htParams["serial_number"] = bcItem.SerialNumber;
            htParams["lot_number"] = bcItem.LotNumber;
            htParams["exp_date"] = bcItem.ExpirationDate;
            htParams["variant_code"] = bcItem.VariantCode;
            // Quantities go out as strings from the shared server-format helper, the same one
            // every quantity in this class uses.
            htParams["quantity"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQuantity);
            htParams["barcode"] = bcItem.OriginalBarcode;

            // The server answers with the new line as a string. That one string is used twice: to
            // update the local line table and to build the returned entry.
            string strNewLine = MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_addLine, htParams, true);

            // The line number handed back to the caller is whatever updateRows reports after
            // merging the new line into the table.
            iLineNo = navDataSet.LineTable.updateRows(strNewLine);
            return LPDocument.GetLPEntry(strNewLine);
        }

        /// <summary>
        /// Update a line and return the updated entry.
        /// </summary>
        /// <param navDataSet="navDataSet"></param>
        /// <param name="navDoc"></param>
        /// <param name="line"></param>
        public LPEntry UpdateLine(NavDataSet navDataSet,
                                   LPDocument lpDocument,
                                   int licensePlateLineNo,
                                   decimal dQuantity,
                                   Hashtable parameters)
        {
            // Same unbuilt check as AddLine, done before the caller's table is changed.
            testStatus(lpDocument);
            parameters["lp_number"] = lpDocument.LicenseNumber;
            // The line number goes in as an int, while the quantity goes in as a formatted string.
            parameters["line_number"] = licensePlateLineNo;
            parameters["quantity"] = CommonFunctions.ConvertDecimalToStringForNAVServer(dQuantity);

            string lineUpdated = MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_updateLine, parameters, true);
            // Merges the server's updated line into the local table; the row number updateRows
            // returns is not used here.
            navDataSet.LineTable.updateRows(lineUpdated);

            return LPDocument.GetLPEntry(lineUpdated);
        }

        /// <summary>
        /// Deletes on the server first and only then changes the local document, so a failing event
        /// leaves QtyCount and Entries as they were. Example: QtyCount 10 and an entry of quantity
        /// 3 leave QtyCount at 7 with that entry removed. Unlike AddLine and UpdateLine, no
        /// NavDataSet line table is touched.
        /// </summary>
        public void deleteLine(LPDocument navDoc, LPEntry entry)
        {
            testStatus(navDoc);
            Hashtable parameters = new Hashtable() { { "lp_number", navDoc.LicenseNumber },
                                                    { "line_number", entry.LineNumber} };

            MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_deleteLine, parameters, true);
            navDoc.QtyCount -= entry.Quantity;
            navDoc.Entries.Remove(entry);
        }
        /// <summary>
        /// Force the status   of the document.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="newStatus"></param>
        public void changeStatus(LPDocument navDoc, int iNewStatus)
        {
            {
                // No testStatus call here, so the status can be set even on an unbuilt plate.
                Hashtable parameters = new Hashtable() { { "lp_number", navDoc.LicenseNumber },
                                                          { "status", iNewStatus } };

                MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_changeStatus, parameters, true);
                // The local status is set only after the server event returns; the int is cast
                // straight to the enum.
                navDoc.Status = (LPDocument.LicensePLateStatus)iNewStatus;
            }
        }

        /// <summary>
        /// Send the style document for print.
        /// </summary>
        /// <param name="navDoc"></param>
        public void doPrint(LPDocument navDoc)
        {
            // Only the plate number is sent; the server side chooses and prints the label.
            Hashtable parameters = new Hashtable() { { "lp_number", navDoc.LicenseNumber } };

            MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMPrintingManagement_printLicensePlateLabel, parameters, true);
        }

        /// <summary>
        /// Return the license plate bin code, in case is not empty, otherwise return the scanned bin code.
        /// </summary>
        /// <param name="scannedBinCode"></param>
        /// <param name="lpBinCode"></param>
        /// <returns></returns>
        public static string getBinToUse(string scannedBinCode, string lpBinCode)
        {
            // An empty plate bin falls back to the scanned bin. Example: ("A01", "") gives "A01"
            // and ("A01", "B07") gives "B07". Only the empty string triggers the fallback, so a
            // null lpBinCode is returned as null.
            return ((lpBinCode == "") ? scannedBinCode : lpBinCode);
        }

        public bool showLPSelectForm(LPDocument lpDoc, 
                                     Dictionary<ItemVariantPair, decimal> neededItems, 
                                     bool bAllowShipped,
                                     WMDMStandardFormBase sourceForm)
        {
            // Stays false unless the dialog closes with OK, so a cancel and an error both give
            // false.
            bool bRetVal = false;
            try
            {
                // Unbuilt and quarantined plates are always refused; shipped plates are refused
                // unless bAllowShipped is true.
                if ((lpDoc.Status == LPDocument.LicensePLateStatus.UNBUILT) ||
                    (lpDoc.Status == LPDocument.LicensePLateStatus.QUARANTINED) ||
                    ((lpDoc.Status == LPDocument.LicensePLateStatus.SHIPPED) && (!bAllowShipped)))
                        throw new Exception(string.Format(resn.lp_9, lpDoc.LicenseNumber, lpDoc.getStatusText()));
                // A plate already tied to a source document (any value other than NONE) is
                // refused, and the message names that document and its number.
                if (lpDoc.SourceDoc != LPDocument.SourceDocument.NONE) 
                    throw new Exception(string.Format(resn.lp_24, lpDoc.LicenseNumber, lpDoc.getSourceDocText(), lpDoc.SourceNumber));


                var frmSelect = new frmItemSelect2(lpDoc, neededItems, sourceForm);
                // The dialog is shown over sourceForm, and only an OK result counts as choosing
                // the plate.
                if (frmSelect.ShowEnvironmentAwareDialog(sourceForm) == DialogResult.OK)
                {
                    Loggy.LogDebugFormat("Chose to use license plate {0}", lpDoc.LicenseNumber);
                    bRetVal = true;
                }
                // The form is disposed once the dialog has closed.
                frmSelect.Dispose();
                frmSelect = null;
            }
            catch (Exception ex)
            {
                bRetVal = false;
                // Errors, including the two status refusals above, are reported through the shared
                // exception handler instead of being thrown, so callers see only the false return.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            return bRetVal;
        }

        /// <summary>
        /// Lists the plates used by one source document. The enum goes to the server as its int
        /// value, and each plate in the reply becomes an LPDocument.
        /// </summary>
        public ArrayList GetLPUsage(LPDocument.SourceDocument eSourceDocument, string sSourceNumber)
        {
            string result = MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_getLPUsage, new Hashtable() { { "source_doc", (int)eSourceDocument },
                                                                                                { "source_number", sSourceNumber } }, true);

            //Normalize datasets
            var xmldoc = new XmlDocument();
            // With no resolver, the reply's XML is parsed without fetching any external DTDs or
            // entities.
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(result);

            ArrayList lpList = new ArrayList();
            // An empty list is returned when the reply has no DATASETS/DATASET nodes.
            XmlNodeList nodes = xmldoc.SelectNodes("DATASETS/DATASET");
            if ((nodes != null) && (nodes.Count > 0))
            {
                foreach (XmlNode xmlNode in nodes)
                {
                    // Wraps each DATASET's contents in its own DATASETS root so it can be parsed
                    // as a standalone reply. Example: <DATASET><X/></DATASET> becomes
                    // "<DATASETS><X/></DATASETS>".
                    string tag = "<DATASETS>" + xmlNode.InnerXml + "</DATASETS>";
                    var rawDataSet = NavDataSet.normalize(tag, true);
                    // Data sets or documents that normalize to null are skipped, so the list can
                    // be shorter than the node count.
                    if (rawDataSet != null)
                    {
                        LPDocument lpDoc = LPDocument.Normalize(rawDataSet);
                        if (lpDoc != null)
                        {
                            lpList.Add(lpDoc);
                        }
                    }
                }
            }
            return lpList;
        }

        public void removeLPUsage(LPDocument lpDoc, string sCountSheetName)
        {
            // Sends the plate number and count sheet name; nothing changes locally.
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_removeLPUsage, new Hashtable() { { "lp_number", lpDoc.LicenseNumber },
                                                                                { "count_sheet", sCountSheetName } }, true);
        }

        /// <summary>
        /// Only the server record is deleted; the LPDocument passed in is left unchanged.
        /// </summary>
        public void DeleteLP(LPDocument lpDoc)
        {
            //delete it from the table...
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_deleteLP, new Hashtable() { { "lp_number", lpDoc.LicenseNumber } }, true);
        }

        public void changeBin(LPDocument lpDoc, string bincode)
        {
            // The local bin code is updated only after the server event returns.
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_changeBin, new Hashtable() { { "lp_number", lpDoc.LicenseNumber },
                                                                                { "bin", bincode } }, true);
            lpDoc.BinCode = bincode;
        }

        public void setUnbuildOnReceipt(LPDocument lpDoc, bool bUnbuild, bool bApplyToAll)
        {
            // Booleans go to the server as "1" or "0".
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_setUnbuildOnReceipt, new Hashtable() { { "lp_number", lpDoc.LicenseNumber },
                                                                                { "unbuild", bUnbuild ? "1" : "0" },
                                                                                { "apply_all", bApplyToAll ? "1" : "0" } }, true);
        }

        public void updateGenericLine(LPDocument lpDoc, ItemBarcode bcItem, decimal dQuantity, string uom)
        {
            // Unlike AddLine, this sends a unit of measure but no expiration date, skips
            // testStatus, and leaves no local data updated.
            MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_updateReceivingLine, new Hashtable() { { "lp_number", lpDoc.LicenseNumber },
                                                                                { "item_number", bcItem.ItemNumber },
                                                                                { "serial_number", bcItem.SerialNumber },
                                                                                { "lot_number", bcItem.LotNumber },
                                                                                { "variant_code", bcItem.VariantCode },
                                                                                { "quantity", CommonFunctions.ConvertDecimalToStringForNAVServer(dQuantity) },
                                                                                { "barcode", bcItem.OriginalBarcode },
                                                                                { "uom", uom } }, true);
        }

        /// <summary>
        /// Writes every column of the row, except "Scanned", back to the plate's property record as
        /// strings.
        /// </summary>
        public void UpdateLPProperties(string licensePlateNo, DataRow row)
        {
            var fieldsToUpdate = new MiscDataManager.FieldsToUpdate();
            foreach (DataColumn column in row.Table.Columns)
            {
                if (column.ColumnName != "Scanned")
                {
                    // Convert.ToString turns a DBNull cell into an empty string, so null values
                    // are sent as empty text.
                    fieldsToUpdate[column.ColumnName] = Convert.ToString(row[column]);
                }
            }

            // The plate number is placed into the filter as is. Example: "LP1" gives "WHERE
            // (No.=CONST(LP1))".
            string filter = string.Format(@"WHERE (No.=CONST({0}))", licensePlateNo);

            MiscDataManager.getInstance().SetRecordValue(
                NavGenEventID.LicensePlateMgmt_getLicensePlateProperties, 
                23044505, 
                filter, 
                fieldsToUpdate,
                1);
        }

        /// <summary>
        /// Returns the plate numbers this plate can transfer to, after the unbuilt check.
        /// </summary>
        public ArrayList getAvailableTransfers(LPDocument lpDoc)
        {
            testStatus(lpDoc);

            // Uses the two-argument GenericEvent call, unlike most calls in this class.
            string result = MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_getTransferList, new Hashtable() { { "lp_number", lpDoc.LicenseNumber } });

            ArrayList list = new ArrayList();

            if (!string.IsNullOrEmpty(result))
            {
                // The reply is a comma-separated list of plate numbers.
                string[] lps = result.Split(',');

                foreach (var currLPDocNumber in lps)
                {
                    // Duplicates are dropped and the first-seen order is kept. Example: "A,B,A"
                    // gives [A, B]; a null or empty reply gives an empty list.
                    if (!list.Contains(currLPDocNumber))
                        list.Add(currLPDocNumber);                        
                }
            }
            return list;
        }

        /// <summary>
        /// The quantities to move come from the entry's SelectedQty and SelectedAltQty, while the
        /// target's quantity and unit of measure come from the parameters.
        /// </summary>
        public void transferLine(LPDocument lpDoc, LPEntry entry, string targetLPDocNumber, decimal transferToQuantity, string transferToUOM)
        {
            testStatus(lpDoc);
            string result = MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_transferLine, new Hashtable() { { "source_lp_number", lpDoc.LicenseNumber },
                                                                                                { "source_line_number", entry.LineNumber },
                                                                                                { "target_lp_number", targetLPDocNumber },
                                                                                                { "transfer_qty", CommonFunctions.ConvertDecimalToStringForNAVServer(entry.SelectedQty) },
                                                                                                { "transfer_altqty", CommonFunctions.ConvertDecimalToStringForNAVServer(entry.SelectedAltQty) },
                                                                                                { "transfer_to_qty", CommonFunctions.ConvertDecimalToStringForNAVServer(transferToQuantity) },
                                                                                                { "transfer_to_uom", transferToUOM }
                                                                                              });

            // The server reply is not read, and no local document, entry or table is changed.
            return;
        }


        /// <summary>
        /// Looks up where an item, lot, serial number and variant is in use, and returns the text
        /// the helper reads from the XPath //VALUE in the reply.
        /// </summary>
        public string findUsage(ItemBarcode bcItem)
        {
            string result =
                MiscDataManager.getInstance().GenericEvent(NavGenEventID.LicensePlateMgmt_findUsage,
                    new Hashtable() { { "item_number", bcItem.ItemNumber },
                                      { "lot_number", bcItem.LotNumber },
                                      { "serial_number", bcItem.SerialNumber },
                                      { "variant_code", bcItem.VariantCode } });

            var doc = new XmlDocument();
            // As in GetLPUsage, external entities are not resolved while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(result);
            return XmlTools.GetText(doc, "//VALUE");
        }

        /// <summary>
        /// Reads the property data set through the same event ID that UpdateLPProperties writes
        /// with.
        /// </summary>
        public NavDataSet getLPProperties(string lpNumber)
        {
            Hashtable parameters = new Hashtable() { { "lp_number", lpNumber } };
            return MiscDataManager.getInstance().getDataSet(NavGenEventID.LicensePlateMgmt_getLicensePlateProperties, parameters, false);
        }

        /// <summary>
        /// Test if the line can be added to the document.
        /// </summary>
        /// <param name="doc"></param>
        private void testStatus(LPDocument navDoc)
        {
            // Only UNBUILT is refused; every other status passes.
            if (navDoc.Status == LPDocument.LicensePLateStatus.UNBUILT)
            {
                throw new System.Exception(resn.lp_23);
            }
        }
    }
}
