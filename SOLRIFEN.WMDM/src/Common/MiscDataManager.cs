/*
 * Sends numbered events, each with a Hashtable of named parameters, to one shared DataServer and
 * reads the XML that comes back. One instance is created on first use. Barcode decoding, item
 * details, lot/serial auto-creation and location configuration write their results straight into
 * the barcode object passed in. The other calls return a first value, raw XML, a NavDataSet or a
 * MiscResult. Most calls store the outcome of the response's error check in LastHadError, so
 * callers must read it right after the call; Reset makes the next getInstance build a new server
 * from current settings.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.Collections;
using System.Xml;
using SOLRIFEN.WMDM.Common.Barcode;
using static SOLRIFEN.WMDM.Common.Loggy;
using System.Diagnostics;
using SOLRIFEN.WMDM.Common.Troubleshoot;


namespace SOLRIFEN.WMDM.Common
{
    public class MiscDataManager
    {
        /// <summary>
        /// Instance-level switch. Once a location lookup fails with "Unknown Event",
        /// updateLocationBarcode makes no more server calls on this instance. Only Reset followed
        /// by getInstance yields a fresh instance with the switch back on.
        /// </summary>
        private bool isLocationConfigurationSupported = true;
        /// <summary>
        /// Static and assigned only in the private constructor. Every instance, including one a
        /// caller kept from before Reset, therefore talks to the most recently created server.
        /// Reset does not clear it.
        /// </summary>
        private static DataServer _ds = null;
        private static MiscDataManager _instance = null;

        /// <summary>
        /// Shared by all callers of the instance and overwritten by the next call.
        /// ChangeExpirationDate and getItemDescription never touch it, and updateLocationBarcode
        /// leaves it unchanged when location configuration is switched off.
        /// </summary>
        public bool LastHadError { get; set; }

        /// <summary>
        /// Credentials, domain and configuration are read from UserManager and ConfigManager at
        /// construction. The final flag is true only when the login mode is Windows, so later
        /// changes to these settings only apply after Reset.
        /// </summary>
        private MiscDataManager(string webServiceUrl, string companyName, string location, string userName)
        {
            _ds = new DataServer(webServiceUrl, companyName, location, UserManager.UserID, UserManager.UserPassword, UserManager.UserDomain, ConfigManager.Instance.GetConfiguration(), UserManager.GetLoginMode() == UserManager.LoginMode.Windows);
        }

        /// <summary>
        /// Only the instance reference is cleared. The static server stays in place until
        /// getInstance constructs the next instance.
        /// </summary>
        public static void Reset()
        {
            _instance = null;
        }

        /// <summary>
        /// Builds the instance lazily from the "webservice" and "company" config values and the
        /// configured location; later calls return the same object.
        /// </summary>
        public static MiscDataManager getInstance()
        {
            if (_instance == null)
            {
                ConfigManager c = ConfigManager.Instance;
                _instance = new MiscDataManager(c.GetValue("webservice"), c.GetValue("company"), c.GetLocation(), UserManager.UserID);
            }
            return _instance;
        }

        public DataServer getDataServer()
        {
            return _ds;
        }

        /// <summary>
        /// positive is sent as "1" or "0". The error check runs, but its result is discarded and
        /// LastHadError is not updated.
        /// </summary>
        public void ChangeExpirationDate(int entryNumber, bool positive, string lotNumber, string expirationDate)
        {
            Hashtable parameters = new Hashtable();
            parameters["entry_number"] = entryNumber;
            parameters["lot_number"] = lotNumber;
            parameters["exp_date"] = expirationDate;
            parameters["positive"] = positive ? "1" : "0";
            string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_changeExpirationDate, parameters);
            // Passed by ref, so the check may replace the response text before anything reads it.
            HelperFunctions.CheckForXmlError(ref xml);
        }

        /// <summary>
        /// Returns only the first value found in the response; any further values are ignored.
        /// </summary>
        public string getItemDescription(string itemNumber, string variant)
        {
            Hashtable parameters = new Hashtable();
            parameters["item_number"] = itemNumber;
            parameters["variant_code"] = variant;
            string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_getItemDescription, parameters);
            HelperFunctions.CheckForXmlError(ref xml);

            return CommonFunctions.GetFirstValueInDocument(xml);
        }

        /// <summary>
        /// Resets LastHadError before the call so a stale true from an earlier call cannot survive
        /// a successful one.
        /// </summary>
        public string GetFirstValue(int eventGenId, Hashtable parameters)
        {
            LastHadError = false;
            string xml = _ds.GenerateEvent(eventGenId, parameters);
            LastHadError = HelperFunctions.CheckForXmlError(ref xml);

            return CommonFunctions.GetFirstValueInDocument(xml);
        }

        /// <summary>
        /// The validity answer is read from the response text after the error check has had its
        /// chance to rewrite it.
        /// </summary>
        public bool isBinValid(string binCode)
        {
            Hashtable parameters = new Hashtable();
            parameters["bin_code"] = binCode;
            LastHadError = false;
            string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_isBinValid, parameters);
            LastHadError = HelperFunctions.CheckForXmlError(ref xml);
            return CommonFunctions.GetBoolean(xml);
        }


        /// <summary>
        /// Sends the barcode's current item, variant, lot and serial as known* hints beside the
        /// barcode text, with no previous scan and the Undefined form.
        /// </summary>
        public void updateKnownBarcode(ItemBarcode itemBarcode)
        {
            Hashtable parameters = new Hashtable();

            parameters["knownitem"] = itemBarcode.ItemNumber;
            parameters["knownvariant"] = itemBarcode.VariantCode;
            parameters["knownlot"] = itemBarcode.LotNumber;
            parameters["knownserial"] = itemBarcode.SerialNumber;

            updateItemBarcode(itemBarcode, null, Common.MenuManagement.MenuForm.Undefined, parameters);
        }

        /// <summary>
        /// Starts from an empty parameter table, so only barcode, form_id and, when given,
        /// prev_itemno are sent.
        /// </summary>
        public void updateItemBarcode(ItemBarcode itemBarcode, ItemBarcode previousScannedItemBarcode, Common.MenuManagement.MenuForm menuContext)
        {
            Hashtable parameters = new Hashtable();

            updateItemBarcode(itemBarcode, previousScannedItemBarcode, menuContext, parameters);
        }
        /// <summary>
        /// Adds its keys to the caller's table, so the table holds barcode, form_id and possibly
        /// prev_itemno after the call. The response overwrites the barcode's fields in place.
        /// </summary>
        public void updateItemBarcode(ItemBarcode itemBarcode, ItemBarcode previousScannedItemBarcode, Common.MenuManagement.MenuForm menuContext, Hashtable parameters)
        {
            parameters["barcode"] = itemBarcode.OriginalBarcode;
            // prev_itemno is sent only when a previous scan exists; otherwise the key is left as
            // the caller set it, or absent.
            if (null != previousScannedItemBarcode)
            {
                parameters["prev_itemno"] = previousScannedItemBarcode.ItemNumber;
            }

            // The form is sent as the enum's integer value, e.g. Undefined becomes its underlying
            // number.
            parameters["form_id"] = Convert.ToInt32(menuContext);
            LastHadError = false;
            string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_decodeItemBarcode, parameters);
            LastHadError = HelperFunctions.CheckForXmlError(ref xml);
            XmlDocument doc = new XmlDocument();
            // Parsing runs even when the error check reported an error; a response that is not
            // well-formed XML makes LoadXml throw.
            doc.LoadXml(xml);

            XmlNode wrapperXml = null;
            XmlNode manipXml = null;

            // The response may wrap ITEM in a "wrapper" element or carry it at the document root.
            // Every path below is relative to whichever node was found.
            wrapperXml = doc.SelectSingleNode("wrapper");
            if (wrapperXml != null)
            {
                manipXml = wrapperXml;
            }
            else
            {
                manipXml = doc;
            }

            // These assignments overwrite existing values, including the item number and
            // lot/serial numbers the barcode held before the call.
            itemBarcode.ItemNumber = XmlTools.GetText(manipXml, "ITEM/NUMBER");
            itemBarcode.Description = XmlTools.GetText(manipXml, "ITEM/DESCR");
            itemBarcode.Description2 = XmlTools.GetText(manipXml, "ITEM/DESCR2");
            itemBarcode.SerialNumber = XmlTools.GetText(manipXml, "ITEM/SN");
            itemBarcode.LotNumber = XmlTools.GetText(manipXml, "ITEM/LOT");
            itemBarcode.SerialTracked = XmlTools.GetBool(manipXml, "ITEM/SN_TRACKED");
            itemBarcode.LotTracked = XmlTools.GetBool(manipXml, "ITEM/LOT_TRACKED");
            itemBarcode.SerialWarehouseTracked = XmlTools.GetBool(manipXml, "ITEM/SN_WHSE_TRACKED");
            itemBarcode.LotWarehouseTracked = XmlTools.GetBool(manipXml, "ITEM/LOT_WHSE_TRACKED");
            itemBarcode.LotSaleTrackedOut = XmlTools.GetBool(manipXml, "ITEM/LN_SALE_OUT");
            itemBarcode.SerialSaleTrackedOut = XmlTools.GetBool(manipXml, "ITEM/SN_SALE_OUT");
            itemBarcode.ExpirationDate = XmlTools.GetText(manipXml, "ITEM/EXP");
            // Three alternative element paths are passed for the variant code.
            itemBarcode.VariantCode = XmlTools.GetText(manipXml, "ITEM/VARIANT_CODE", "ITEM/VARIANT", "ITEM/VC");
            itemBarcode.UnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/UOM");
            itemBarcode.BaseUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/BASEUOM");
            itemBarcode.PutAwayUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/PUTAWAYUOM");
            itemBarcode.SalesUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/SALESUOM");
            itemBarcode.PurchaseUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/PURCHASEUOM");
            itemBarcode.Custom1 = XmlTools.GetText(manipXml, "ITEM/CUST1");
            itemBarcode.Custom2 = XmlTools.GetText(manipXml, "ITEM/CUST2");
            itemBarcode.Custom3 = XmlTools.GetText(manipXml, "ITEM/CUST3");

            itemBarcode.BinCode = XmlTools.GetText(manipXml, "ITEM/BIN");

            // The quantities are set only when their element exists, so an earlier value survives
            // a response without BCQTY or QUANTITY. The text is parsed with the server decimal
            // format.
            XmlNode tmp = manipXml.SelectSingleNode("ITEM/BCQTY");
            if (null != tmp)
            {
                itemBarcode.BarcodeQuantity = CommonFunctions.GetNAVServerFormatDecimal(tmp.InnerText);
            }

            tmp = manipXml.SelectSingleNode("ITEM/QUANTITY");
            if (null != tmp)
            {
                itemBarcode.BinQuantity = CommonFunctions.GetNAVServerFormatDecimal(tmp.InnerText);
            }

            // A failure here is logged and decoding continues. Flags after the failing one keep
            // their previous values.
            try
            {
                itemBarcode.LotManufactureOut = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LN_MAN_OUT");
                itemBarcode.LotManufactureIn = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LN_MAN_IN");
                itemBarcode.SerialManufactureOut = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SN_MAN_OUT");
                itemBarcode.SerialManufactureIn = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SN_MAN_IN");
            }
            catch (Exception ex)
            {
                Log.Error("Could not get optional manufacturing item information");
                Log.Error(ex);
            }

            // These flags have false as the supplied default and are read outside the try, so an
            // exception here propagates to the caller.
            itemBarcode.ManualExpirationDateRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/MEXPD");
            itemBarcode.LotInfomationInboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LOT_INFO_IN");
            itemBarcode.LotInfomationOutboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LOT_INFO_OUT");

            itemBarcode.SerialInfomationInboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SERIAL_INFO_IN");
            itemBarcode.SerialInfomationOutboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SERIAL_INFO_OUT");

            itemBarcode.ItemCategoryCode = XmlTools.GetText(manipXml, "ITEM/ITEMCATEGORYCODE");
            itemBarcode.ProductGroupCode = XmlTools.GetText(manipXml, "ITEM/PRODUCTGROUPCODE");
            itemBarcode.ItemTrackingCode = XmlTools.GetText(manipXml, "ITEM/ITEMTRACKINGCODE");

        }

        /// <summary>
        /// Fills location settings from key/value options returned for the barcode and location
        /// code.
        /// </summary>
        public void updateLocationBarcode(LocationBarcode locationBarcode)
        {
            // Returns at once without changing the barcode or LastHadError once a previous call
            // found the event unsupported.
            if (!isLocationConfigurationSupported)
            {
                Loggy.Log.Debug("Location configuration previously detected does not exist.");
                return; // while not really an error, continuing could raise a false error in future processing hence we exit at this point.
            }
            else
            {
                Hashtable parameters = new Hashtable();
                parameters["barcode"] = locationBarcode.OriginalBarcode;
                parameters["location"] = locationBarcode.LocationCode;

                LastHadError = false;
                // The call itself sits outside the try, so its exceptions reach the caller. Only
                // the error check and parsing are caught below.
                string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_getLocationConfig, parameters);

                try
                {
                    // If the check throws, LastHadError stays false and the catch below decides
                    // what happens.
                    LastHadError = HelperFunctions.CheckForXmlError(ref xml);
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);

                    // Matches OPTION elements at any depth. Each element carries its setting in
                    // key and value attributes.
                    XmlNodeList optionNodes = doc.SelectNodes("//OPTION");

                    foreach (XmlElement node in optionNodes)
                    {
                        string key = node.GetAttribute("key");
                        if (!string.IsNullOrEmpty(key))
                        {
                            string value = node.GetAttribute("value");
                            // Unrecognised keys are skipped. If a key repeats, the last occurrence
                            // wins.
                            switch (key)
                            {
                                case "loc_name":
                                    locationBarcode.LocationName = value;
                                    break;

                                case "req_bins":
                                    locationBarcode.BinsMandatoryInLocation = CommonFunctions.ConvertToBool(value);
                                    break;

                                case "req_pick":
                                    locationBarcode.RequirePicks = CommonFunctions.ConvertToBool(value);
                                    break;

                                case "req_put":
                                    locationBarcode.RequirePutAways = CommonFunctions.ConvertToBool(value);
                                    break;

                                case "req_ship":
                                    locationBarcode.RequireShipment = CommonFunctions.ConvertToBool(value);
                                    break;

                                case "req_receive":
                                    locationBarcode.RequireReceive = CommonFunctions.ConvertToBool(value);
                                    break;

                                case "directed":
                                    locationBarcode.DirectedPicksAndPutAways = CommonFunctions.ConvertToBool(value);
                                    break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Matched on message text. An unknown event permanently disables lookups on
                    // this instance. Any other failure is logged, and options already applied
                    // before it stay on the barcode.
                    if (ex.Message.Contains("Unknown Event"))
                    {
                        isLocationConfigurationSupported = false;
                        Loggy.Log.Error("Location configuration information is not supported");
                    }
                    else
                    {
                        Loggy.Log.Error("Could not get extra location configuration information");
                        Loggy.Log.Error(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates with an empty parameter table, so only the item, variant and auto-generation
        /// flags are sent.
        /// </summary>
        public void AutoCreateLotSerialNumbers(ref ItemBarcode itemBarcode)
        {
            Hashtable parameters = new Hashtable();
            AutoCreateLotSerialNumbers(ref itemBarcode, parameters);
        }

        /// <summary>
        /// Requests a new number only for a tracked kind whose number is empty. Example:
        /// serial-tracked with SerialNumber "" and lot-tracked with LotNumber "L1" sends
        /// auto_gen_sn "1" and auto_gen_ln "0".
        /// </summary>
        public void AutoCreateLotSerialNumbers(ref ItemBarcode itemBarcode, Hashtable parameters)
        {
            bool autoGenSn = false;
            bool autoGenLn = false;
            autoGenSn = itemBarcode.IsAnySerialTracked && string.IsNullOrEmpty(itemBarcode.SerialNumber);
            autoGenLn = itemBarcode.IsAnyLotTracked && string.IsNullOrEmpty(itemBarcode.LotNumber);

            parameters["item_number"] = itemBarcode.ItemNumber;
            parameters["variant_code"] = itemBarcode.VariantCode;
            parameters["auto_gen_ln"] = autoGenLn ? "1" : "0";
            parameters["auto_gen_sn"] = autoGenSn ? "1" : "0";


            string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_autoCreateLotSerialNo, parameters);

            LastHadError = HelperFunctions.CheckForXmlError(ref xml);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            // Both numbers are replaced from the response even when generation was not requested.
            // Each is looked up relative to the root and then anywhere in the document.
            itemBarcode.SerialNumber = XmlTools.GetText(doc, "ITEM/SN", "//ITEM/SN");
            itemBarcode.LotNumber = XmlTools.GetText(doc, "ITEM/LOT", "//ITEM/LOT");
        }

        /// <summary>
        /// Runs the error check by default.
        /// </summary>
        public string GenericEvent(int eventId, Hashtable parameters)
        {
            return GenericEvent(eventId, parameters, true);
        }

        /// <summary>
        /// Returns the response as left by the error check. With checkForErrors false, LastHadError
        /// stays false and the text is returned as received.
        /// </summary>
        public string GenericEvent(int eventId, Hashtable parameters, bool checkForErrors)
        {
            LastHadError = false;
            string xml = _ds.GenerateEvent(eventId, parameters);

            if (checkForErrors)
            {
                LastHadError = HelperFunctions.CheckForXmlError(ref xml);
            }

            return xml;
        }

        /// <summary>
        /// Every message the check returns counts as an error, so LastHadError is true whenever the
        /// list is non-empty. showMessages is passed straight to the check.
        /// </summary>
        public List<string> GenericEventCollectMessages(int eventId, Hashtable parameters, bool showMessages)
        {
            string xml = _ds.GenerateEvent(eventId, parameters);

            List<string> messages = HelperFunctions.CheckForXmlErrorAndMessages(ref xml, showMessages);

            LastHadError = messages.Count > 0;
            return messages;
        }

        /// <summary>
        /// Adds need_itemtracking to the caller's table. Errors are taken from the reader's out
        /// flag, not from the XML error check, because GenericEvent runs with checking turned off.
        /// </summary>
        public NavDataSet getDataSet(int eventId, Hashtable parameters, bool scanned)
        {
            // When the tracking data needs refreshing, the server is asked to include it. The
            // parsed dataset is then handed back for the update below.
            bool updateItemTracking = SOLRIFEN.WMDM.Common.ItemControl.ItemTrackingCodeManagement.Instance.GetNeedsToBeUpdated();
            parameters["need_itemtracking"] = updateItemTracking ? "1" : "0";
            DateTime start = DateTimePrecisely.Now;

            string xml = GenericEvent(eventId, parameters, false);
            // The multiple-root check runs before parsing and may rewrite the text by ref.
            HelperFunctions.CheckMultipleRoot(ref xml);
            DateTime end = DateTimePrecisely.Now;

            bool hadError;
            NavDataSet navDataSet = FastReader.ReadXml(xml, scanned, out hadError);
            LastHadError = hadError;

            DateTime end2 = DateTimePrecisely.Now;

            // Runs only when tracking data was requested, and also after a read that reported an
            // error.
            if (updateItemTracking)
            {
                SOLRIFEN.WMDM.Common.ItemControl.ItemTrackingCodeManagement.Instance.UpdateItemTracking(navDataSet);
            }
            return navDataSet;
        }

        /// <summary>
        /// Maps field name to new value. Each entry becomes a "setfld" plus name parameter.
        /// </summary>
        public class FieldsToUpdate : Dictionary<string, string> { }

        /// <summary>
        /// Event ids that callers reach by name. The form-closing event has no NavGenEventID name.
        /// </summary>
        public static class DataOp
        {
            /// <summary>
            /// Holds the same value as the receipt-document event, so code using this name sends
            /// that event.
            /// </summary>
            public const int ReceivingDataFetch = NavGenEventID.WMDMReceivingMgmt_getReceiptDocument;
            public const int ReceivingFormClosing = 971;
        }
        
        /// <summary>
        /// Success and Fail are counts read from the response. Messages holds exactly one entry.
        /// </summary>
        public class MiscResult
        {
            public int Success { get; set; }
            public int Fail { get; set; }
            public List<string> Messages { get; set; }
        }

        /// <summary>
        /// Uses 0 as the source event.
        /// </summary>
        public MiscResult SetRecordValue(int tableId, string tableViewToUpdate, FieldsToUpdate fieldsToUpdate, int expectedRecords)
        {
            return SetRecordValue(0, tableId, tableViewToUpdate, fieldsToUpdate, expectedRecords);
        }

        /// <summary>
        /// Example: fields {"Quantity":"5"} add the parameter setfldQuantity = "5". Table, view
        /// filter, expected record count and source event are sent alongside.
        /// </summary>
        public MiscResult SetRecordValue(int sourceEventID, int tableId, string tableViewToUpdate, FieldsToUpdate fieldsToUpdate, int expectedRecords)
        {
            Hashtable parameters = new Hashtable();
            parameters["settable"] = tableId;
            parameters["setview"] = tableViewToUpdate;
            parameters["setexprec"] = expectedRecords;
            parameters["source_event"] = sourceEventID;

            foreach (string field in fieldsToUpdate.Keys)
            {
                parameters["setfld" + field] = fieldsToUpdate[field];
            }

            // The error check runs inside GenericEvent. The result is still parsed, so LoadXml
            // throws if the returned text is not XML.
            string xml = GenericEvent(NavGenEventID.WMDMMiscMgmt_setRecordValue, parameters);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);
            // SUCCESS, FAILURE and MESSAGE are searched anywhere in the document. Only the first
            // MESSAGE found is kept.
            MiscResult res = new MiscResult()
            {
                Success = XmlTools.GetInt(doc, "//SUCCESS")
                , Fail = XmlTools.GetInt(doc, "//FAILURE")
                , Messages = new List<string>(new string[] { XmlTools.GetText(doc, "//MESSAGE") })
            };


            return res;
        }

        /// <summary>
        /// The parameter key is sent spelled exactly as written. The flag is sent as "1" or "0".
        /// </summary>
        public NavDataSet getLotSerialInformation(string itemNumber, string variant, string lotNo, string serialNo, bool enforceShowLotInIfExists)
        {
            Hashtable parameters = new Hashtable();
            parameters["item_number"] = itemNumber;
            parameters["variant_code"] = variant;
            parameters["lot_number"] = lotNo;
            parameters["serial_number"] = serialNo;
            parameters["enforce_show_lotserialinfo_if_exits"] = enforceShowLotInIfExists ? "1" : "0";

            // Runs through getInstance rather than this object, so after Reset it goes through the
            // newest instance and sets that instance's LastHadError.
            return getInstance().getDataSet(NavGenEventID.WMDMMiscMgmt_getLotSerialInformation, parameters, false);
        }

        /// <summary>
        /// Refreshes attributes for an already known item, identified by item, variant, lot, serial
        /// and bin. Item number, variant, lot and serial are never overwritten here.
        /// </summary>
        public void UpdateItemDetails(ItemBarcode itemBarcode)
        {
            Hashtable parameters = new Hashtable();

            parameters["item_number"] = itemBarcode.ItemNumber;
            parameters["variant_code"] = itemBarcode.VariantCode;
            parameters["lot_number"] = itemBarcode.LotNumber;
            parameters["serial_number"] = itemBarcode.SerialNumber;
            parameters["bin_code"] = itemBarcode.BinCode;

            string xml = _ds.GenerateEvent(NavGenEventID.WMDMMiscMgmt_getItemDetails, parameters);

            LastHadError = HelperFunctions.CheckForXmlError(ref xml);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml);

            XmlNode wrapperXml = null;
            XmlNode manipXml = null;
            wrapperXml = doc.SelectSingleNode("wrapper");
            if (wrapperXml != null)
            {
                manipXml = wrapperXml;
            }
            else
            {
                manipXml = doc;
            }

            // Without an ITEM element the barcode is left unchanged; only LastHadError reflects
            // the call.
            XmlNode itemNode = manipXml.SelectSingleNode("ITEM");
            if (itemNode != null)
            {
                itemBarcode.Description = XmlTools.GetText(manipXml, "ITEM/DESCR");
                itemBarcode.Description2 = XmlTools.GetText(manipXml, "ITEM/DESCR2");
                itemBarcode.SerialTracked = XmlTools.GetBool(manipXml, "ITEM/SN_TRACKED");
                itemBarcode.LotTracked = XmlTools.GetBool(manipXml, "ITEM/LOT_TRACKED");
                itemBarcode.SerialWarehouseTracked = XmlTools.GetBool(manipXml, "ITEM/SN_WHSE_TRACKED");
                itemBarcode.LotWarehouseTracked = XmlTools.GetBool(manipXml, "ITEM/LOT_WHSE_TRACKED");
                itemBarcode.LotSaleTrackedOut = XmlTools.GetBool(manipXml, "ITEM/LN_SALE_OUT");
                itemBarcode.SerialSaleTrackedOut = XmlTools.GetBool(manipXml, "ITEM/SN_SALE_OUT");
                itemBarcode.ExpirationDate = XmlTools.GetText(manipXml, "ITEM/EXP");
                itemBarcode.UnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/UOM");
                itemBarcode.BaseUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/BASEUOM");
                itemBarcode.PutAwayUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/PUTAWAYUOM");
                itemBarcode.SalesUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/SALESUOM");
                itemBarcode.PurchaseUnitOfMeasure = XmlTools.GetText(manipXml, "ITEM/PURCHASEUOM");
                itemBarcode.Custom1 = XmlTools.GetText(manipXml, "ITEM/CUST1");
                itemBarcode.Custom2 = XmlTools.GetText(manipXml, "ITEM/CUST2");
                itemBarcode.Custom3 = XmlTools.GetText(manipXml, "ITEM/CUST3");
                // The bin sent in the request is replaced by the one in the response.
                itemBarcode.BinCode = XmlTools.GetText(manipXml, "ITEM/BIN");

                XmlNode tmp = manipXml.SelectSingleNode("ITEM/BCQTY");
                if (null != tmp)
                {
                    itemBarcode.BarcodeQuantity = CommonFunctions.GetNAVServerFormatDecimal(tmp.InnerText);
                }

                tmp = manipXml.SelectSingleNode("ITEM/QUANTITY");
                if (null != tmp)
                {
                    itemBarcode.BinQuantity = CommonFunctions.GetNAVServerFormatDecimal(tmp.InnerText);
                }

                // Unlike decoding, these reads are not wrapped in a try, so a failure reaches the
                // caller and leaves the fields below unchanged.
                itemBarcode.LotManufactureOut = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LN_MAN_OUT");
                itemBarcode.LotManufactureIn = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LN_MAN_IN");
                itemBarcode.SerialManufactureOut = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SN_MAN_OUT");
                itemBarcode.SerialManufactureIn = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SN_MAN_IN");
                itemBarcode.ManualExpirationDateRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/MEXPD");

                itemBarcode.LotInfomationInboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LOT_INFO_IN");
                itemBarcode.LotInfomationOutboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/LOT_INFO_OUT");

                itemBarcode.SerialInfomationInboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SERIAL_INFO_IN");
                itemBarcode.SerialInfomationOutboundRequired = XmlTools.GetBoolWithDefault(false, manipXml, "ITEM/SERIAL_INFO_OUT");



                itemBarcode.ItemCategoryCode = XmlTools.GetText(manipXml, "ITEM/ITEMCATEGORYCODE");
                itemBarcode.ProductGroupCode = XmlTools.GetText(manipXml, "ITEM/PRODUCTGROUPCODE");
                itemBarcode.ItemTrackingCode = XmlTools.GetText(manipXml, "ITEM/ITEMTRACKINGCODE");
            }
        }
    }
}
