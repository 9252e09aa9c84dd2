/*
 * Holds the application's key/value settings in one lazily created instance. The constructor finds
 * the configuration file next to the assembly and loads its CONFIG/OPTION elements into a
 * hashtable, which typed getters read with defaults and enum casts. LoadFromNAV merges a
 * server-supplied PDA configuration over the file values, and it also fills the quantity-form
 * behaviour rules and a server number culture. The XmlDocument and the hashtable are kept apart:
 * SetValueInConfigFile edits only the document, which SaveXML persists, while SetDictionaryValue
 * edits only the hashtable. Quantity defaults are chosen by filtering the rules by form and
 * screen, then scoring them against the scanned item barcode.
 */
using System;
using System.IO;
using System.Data;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Resources;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Config;
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Reached through the static Instance property because the constructor is private. Keys read
    /// from XML are lowercased before storage, so callers may rely on exact hashtable lookups only
    /// for lowercase keys.
    /// </summary>
    public class ConfigManager
    {
        // Data
        public const string ExpectedConfigName = "Config.xml";
        /// <summary>
        /// From here on the constants are hashtable keys written in lowercase to match the
        /// lowercasing in updateDictionary; exact lookups such as ContainsKey in LoadFromNAV,
        /// GetConfiguration and GetCustomLogoBytes depend on that.
        /// </summary>
        public const string WebServiceKey = "webservice";
        public const string CompanyKey = "company";
        public const string ScannerId = "pda_id";
        public const string ScannerConfiguration = "pda_config";
        public const string Logo = "logo";
        public const string NavSoapKey = "navsoap";
        public const string LocationKey = "loc_code";
        public const string SavePictureOnDevice = "picture_on_device";
        public const string LocalItemImageFolder = "item_picture_folder";
        public const string DecimalFormat = "decimal_format";
        public const string DoubleFormat = "double_format";
        public const string DateTimeFormat = "datetime_format";
        public const string ReclassScanBinBehavior = "reclass_scan_bin";
        /// <summary>
        /// Unlike the surrounding constants, this and DefaultBinInquiryKey are fallback values
        /// returned by the shortcut getters, not keys.
        /// </summary>
        public const string DefaultItemInquiryKey = "F5";
        public const string DefaultBinInquiryKey = "F8";
        public const string DecimalPlaces = "decimal_places";
        public const string DefaultPassword = "default_password";
        public const string DefaultDomain = "default_domain";
        public const string ScalingMode = "scaling_mode";
        public const string AlwaysMaximized = "always_maximize";
        public const string RemoveNonPrintable = "removenonprint";
        public const string UsePrefix = "barcode_useprefix";
        public const string KeystrokeInterval = "barcode_keystroke_interval";
        public const string BarcodePrefix = "barcode_prefix";
        public const string BarcodeSuffix = "barcode_suffix";
        public const string XScale = "xscale";
        public const string YScale = "yscale";
        public const string PerformAutoScaling = "doautoscale";
        public const string PreferredScreenType = "screentype";
        public const string PlaceBinHandling = "place_bin_handling";
        public const string TakeBinHandling = "take_bin_handling";
        public const string ShipLotOrSerialBehavior = "ship_lot_serial_behavior";
        public const string InventoryScanItemBehaviors = "inventory_scan_item_behavior";
        public const string UnknownBarcodeReceiveBehavior = "unknown_receive_behavior";
        public const string AvailableVersionFromNAV = "available_version";
        public const string NetworkTimeout = "network_timeout";
        public const string BinsDecodable = "bins_decodable";
        public const string ShowOutputDialog = "show_output_dialog";
        public const string StackSize = "stack_size";

        /// <summary>
        /// Single shared instance, built on the first read of Instance and replaced by nothing in
        /// this class afterwards.
        /// </summary>
        private static ConfigManager configurationManager;
        /// <summary>
        /// Static flag shared by the whole process; this class only stores and returns it.
        /// </summary>
        private static bool isApplicationRunning;

        /// <summary>
        /// Maps option key to value. File and server options arrive as lowercase keys with string
        /// values, but SetDictionaryValue may store any key casing and any object, which is why
        /// getters convert with Convert.ToString.
        /// </summary>
        private Hashtable dictionary = new Hashtable();

        /// <summary>
        /// Holds QuantityFormDefaultValues objects built from the server's QUANTITYBEHAVIOR
        /// elements; empty until LoadFromNAV runs and replaced on each run.
        /// </summary>
        private ArrayList quantityFormDefaultValues = new ArrayList();

        /// <summary>
        /// True only after LoadFromNAV has merged all three server sections;
        /// ReloadConfigurationFile sets it back to false.
        /// </summary>
        private bool isLoadedFromNav = false;

        // class' working is that the first use of the instance creates the singleton box
        private ConfigManager(string configFileName)
        {
            // build the expected configuration file fullname
            ConfigFileFullPath = CommonFunctions.GetFileInAssemblyLocation(configFileName);
            // and now try to load the app configuration file
            loadXML();
        }

        public static bool IsApplicationRunning
        {
            get { return isApplicationRunning; }
            set { isApplicationRunning = value; }
        }

        /// <summary>
        /// Returns the live hashtable, not a copy, so anything a caller adds or removes is seen by
        /// every getter.
        /// </summary>
        public Hashtable ConfigDictionary
        {
            get
            {
                return dictionary;
            }
        }

        public static ConfigManager Instance
        {
            get
            {
                // The first read constructs the instance, which loads the file during
                // construction; if the resolved path is empty, loadXML returns at once and the
                // hashtable starts empty.
                if (configurationManager == null)
                {
                    configurationManager = new ConfigManager(ExpectedConfigName);
                }
                return configurationManager;
            }
        }

        /// <summary>
        /// Rebuilds the hashtable from the file alone. Values that came only from the server are
        /// lost until LoadFromNAV runs again, while quantity rules, CachedNAVServerCulture and
        /// CachedMenuImages keep what earlier calls left there.
        /// </summary>
        public void ReloadConfigurationFile()
        {
            // Clearing first sends every file key through the add branch of updateDictionary, so
            // nothing is written back into the document during the reload.
            dictionary.Clear();
            IsLoadedFromNav = false;
            loadXML();
        }

        public bool IsLoadedFromNav
        {
            get { return isLoadedFromNav; }
            set { isLoadedFromNav = value; }
        }

        /// <summary>
        /// Reads the file into configurationDocument and merges its CONFIG/OPTION entries into the
        /// hashtable.
        /// </summary>
        private void loadXML()
        {
            if (string.IsNullOrEmpty(ConfigFileFullPath)) return;

            // With no file on disk, SaveXML writes a document holding just an empty CONFIG root,
            // so the Load below succeeds and yields no options instead of throwing.
            if (!System.IO.File.Exists(ConfigFileFullPath))
            {
                Loggy.Log.Error("No configuration file found");
                SaveXML();
            }
            // Load replaces the document's whole content, so SetValueInConfigFile edits not yet
            // saved with SaveXML are discarded here.
            configurationDocument.Load(ConfigFileFullPath);

            XmlNodeList nodes = configurationDocument.SelectNodes("CONFIG/OPTION");
            updateDictionary(nodes);
        }

        // for internal use where we have an XML string and need to get values from it and preserve existing values
        internal void updateFromXMLString(string xmlString)
        {
            // The string is parsed with no server error check, unlike in LoadFromNAV. Entries
            // merge through updateDictionary, so existing keys are overwritten and mirrored into
            // configurationDocument, while new keys go only into the hashtable.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xmlString);
            XmlNodeList nodes = doc.SelectNodes("CONFIG/OPTION");
            updateDictionary(nodes);
        }

        /// <summary>
        /// Set by the constructor; changing it later redirects both SaveXML and the next reload.
        /// </summary>
        public string ConfigFileFullPath { get; set; }

        /// <summary>
        /// Merges the server's PDA configuration over the current values. It does nothing unless
        /// both the webservice and company options are present and non-empty; those two values only
        /// gate the call and label the error log, because the request itself is sent with an empty
        /// parameter table.
        /// </summary>
        public void LoadFromNAV()
        {
            if (null == dictionary) return;
            if (!dictionary.ContainsKey(WebServiceKey) || !dictionary.ContainsKey(CompanyKey)) return;
            var ws = Convert.ToString(dictionary[WebServiceKey]);
            var coy = Convert.ToString(dictionary[CompanyKey]);

            if (string.IsNullOrEmpty(ws) || string.IsNullOrEmpty(coy)) return;

            Hashtable volatileParams = new Hashtable();

            string xml = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMMiscMgmt_getPDAConfig, volatileParams);
            try
            {
                // The response is passed by reference to the error check. Any exception it raises
                // is logged with the service and company, then rethrown before the hashtable is
                // touched.
                HelperFunctions.CheckForXmlError(ref xml);
            }
            catch
            {
                Loggy.Log.ErrorFormat("Error on service [{0}] company [{1}]", ws, coy);
                throw;
            }
            XmlDocument newDoc = new XmlDocument();
            newDoc.LoadXml(xml);
            // Options come first, then quantity rules, then culture. Server values overwrite file
            // values for the same key and are also written into configurationDocument, though not
            // saved to disk.
            updateDictionary(newDoc.SelectNodes("CONFIG/OPTION"));
            updateQuantityDefaultBehaviors(newDoc.SelectNodes("CONFIG/QUANTITYBEHAVIOR"));
            updateServerCulture(newDoc.SelectSingleNode("CONFIG/CULTURE"));
            // Reached only if parsing and merging did not throw; updateServerCulture catches its
            // own errors, so a bad CULTURE section does not stop the flag being set.
            isLoadedFromNav = true;
        }

        public string GetAvailableVersionFromNav()
        {
            return GetValue(ConfigManager.AvailableVersionFromNAV, string.Empty);
        }

        /// <summary>
        /// Packs the settings into two tables. "header" has one pda_id column and one row; "line"
        /// has one column per hashtable key and a single row with each value as a string.
        /// </summary>
        public NavDataSet GetPseudoDataSet()
        {
            NavDataSet retValue = new NavDataSet();
            NavTable tab = new NavTable();
            NavTable line = new NavTable();
            tab.TableName = "header";
            line.TableName = "line";

            DataColumn retCol = tab.Columns.Add(ScannerId);
            DataRow firstRow = tab.NewRow();
            firstRow[retCol] = ConfigDictionary[ScannerId];
            tab.Rows.Add(firstRow);

            string colKeyName = string.Empty;
            // Columns follow the Hashtable's enumeration order, which does not follow insertion or
            // key order, so column positions can differ between runs.
            foreach (object key in dictionary.Keys)
            {
                colKeyName = (string)key;
                line.Columns.Add(colKeyName);
            }

            DataRow lineRow = line.NewRow();
            // This second pass walks the keys in the same order to fill the row; a null value
            // becomes an empty string through Convert.ToString.
            foreach (object key in dictionary.Keys)
            {
                colKeyName = (string)key;
                lineRow[colKeyName] = Convert.ToString(dictionary[colKeyName]);
            }

            line.Rows.Add(lineRow);

            retValue.Tables.Add(tab);
            retValue.Tables.Add(line);

            return retValue;
        }

        /// <summary>
        /// Returns null when there is no logo entry, when it is empty, or when it is not valid
        /// Base64; in the last case an error dialog is also shown.
        /// </summary>
        public byte[] GetCustomLogoBytes()
        {
            // Process the Logo as follows, convert it from a base64-encoded string to a byte[]
            byte[] logoBytes = null;
            if (dictionary.ContainsKey(Logo))
            {
                String logoBase64 = Convert.ToString(dictionary[Logo]);
                if (!String.IsNullOrEmpty(logoBase64))
                {
                    // Sanity check on the Base64 string
                    try
                    {
                        logoBytes = Convert.FromBase64String(logoBase64);
                    }
                    catch(Exception e)
                    {
                        HelperFunctions.ShowError(String.Format(@"Invalid picture configured on PDA Configuration." + e.Message));
                    }
                    
                }
            }
            return logoBytes;
        }

        /// <summary>
        /// Merges OPTION elements into the hashtable. For example, key="Loc_Code" value="MAIN" is
        /// stored as "loc_code" → "MAIN".
        /// </summary>
        private void updateDictionary(XmlNodeList nodes)
        {
            if (null == nodes) return;
            foreach (XmlElement option in nodes)
            {
                string key = string.Empty;
                string val = string.Empty;
                if (option.HasAttribute("key"))
                {
                    key = Convert.ToString(option.Attributes["key"].Value).ToLower();
                }
                if (option.HasAttribute("value"))
                {
                    val = Convert.ToString(option.Attributes["value"].Value);
                }

                // Elements with no key attribute, or an empty one, are skipped; a missing value
                // attribute stores an empty string.
                if (!string.IsNullOrEmpty(key))
                {
                    // A key seen before, whether from an earlier load or a duplicate in the same
                    // list, is overwritten and also written into configurationDocument under the
                    // lowercased key. Keys seen for the first time go only into the hashtable, so
                    // they reach the file only after something else writes them.
                    if (dictionary.ContainsKey(key))
                    {
                        dictionary[key] = val;
                        SetValueInConfigFile(key, val);
                    }
                    else
                    {
                        dictionary.Add(key, val);
                    }
                }
            }
        }

        /// <summary>
        /// Returns defaultValue only when no key matches; a key that is present with an empty value
        /// returns "" instead of the default.
        /// </summary>
        public string GetValue(string key, String defaultValue)
        {
            string retval = defaultValue;
            // The exact, case-sensitive hashtable lookup comes first because it is a single hash
            // probe.
            if (dictionary.ContainsKey(key))
            {
                retval = Convert.ToString(dictionary[key]);
            }
            else
            {
                // Fallback: a linear scan comparing keys case-insensitively, so
                // GetValue("Loc_Code") still finds the stored "loc_code". The first match in
                // enumeration order wins.
                foreach (string idx in dictionary.Keys)
                {
                    if (0 == string.Compare(idx, key, true))
                    {
                        retval = Convert.ToString(dictionary[idx]);
                        break;
                    }
                }
            }
            // The result is never null when defaultValue isn't, because Convert.ToString turns a
            // null stored object into "".
            return retval;
        }

        public string GetValue(string key)
        {
            return GetValue(key, "");
        }

        /// <summary>
        /// An empty or missing value gives defaultValue, and "12" gives 12. Non-numeric text such
        /// as "abc", or a number beyond Int32, makes Convert.ToInt32 throw, and that is not caught
        /// here.
        /// </summary>
        public int GetValueAsInt(string key, int defaultValue)
        {
            string strValue = GetValue(key);
            if (string.IsNullOrEmpty(strValue)) return defaultValue;
            return Convert.ToInt32(strValue);
        }

        /// <summary>
        /// Parses with the current culture, so "1,5" gives 1.5 under a comma-decimal culture but 15
        /// under en-US, where the comma is a group separator. Any parse failure is logged and
        /// defaultValue is returned.
        /// </summary>
        public double GetValueAsDouble(string key, double defaultValue)
        {
            double retVal = defaultValue;
            try
            {
                String strValue = GetValue(key);
                if (String.IsNullOrEmpty(strValue)) retVal = defaultValue;
                else retVal = Double.Parse(strValue);

            }
            catch (Exception e)
            {
                Loggy.LogError(e);
            }

            return retVal;
        }

        /// <summary>
        /// Int32.MinValue is the result when the key is absent or empty, so callers can tell
        /// "unset" apart from 0.
        /// </summary>
        public int GetValueAsInt(string key)
        {
            return GetValueAsInt(key, Int32.MinValue);
        }

        /// <summary>
        /// GetValue never returns null here, so ToLower is safe. Empty gives defaultValue, and any
        /// other text goes through CommonFunctions.ConvertToBool.
        /// </summary>
        public bool GetValueAsBool(string key, bool defaultValue)
        {
            string strValue = GetValue(key).ToLower();
            if (string.IsNullOrEmpty(strValue)) return defaultValue;
            return CommonFunctions.ConvertToBool(strValue);
        }

        public bool GetAllowDecimals()
        {
            // Unlike the string-named keys below, "allow_decimals" has no constant and defaults to
            // true when unset.
            return GetValueAsBool("allow_decimals", true);
        }

        public bool GetIgnoreNonPrintableCharacters()
        {
            return GetValueAsBool(RemoveNonPrintable, true);
        }

        public void SetIgnoreNonPrintableCharacters(bool removeNonPrintable)
        {
            // Writes "True" or "False" into configurationDocument only. The hashtable is
            // unchanged, so GetIgnoreNonPrintableCharacters returns the old value until the
            // document is saved and reloaded. The bool overload of SetValueInConfigFile would
            // write "1"/"0" instead.
            this.SetValueInConfigFile(RemoveNonPrintable, Convert.ToString(removeNonPrintable));
        }

        public bool GetUsePrefix()
        {
            return GetValueAsBool(UsePrefix, true);
        }

        public int GetKeystrokeInterval()
        {
            // Default of 100 applies only when the value is missing or empty.
            return GetValueAsInt(KeystrokeInterval, 100);
        }

        public bool GetValueAsBool(string key)
        {
            return this.GetValueAsBool(key, false);
        }

        /// <summary>
        /// In-memory copy of the configuration file: loadXML fills it, SetValueInConfigFile and
        /// updateDictionary edit it, and SaveXML writes it out.
        /// </summary>
        internal XmlDocument configurationDocument = new XmlDocument();

        /// <summary>
        /// Persists configurationDocument to ConfigFileFullPath, first making sure a CONFIG root
        /// exists so there is something to save.
        /// </summary>
        public void SaveXML()
        {
            this.removeReadOnlyFlag(this.ConfigFileFullPath);
            try
            {
                if (null == this.configurationDocument)
                {
                    this.configurationDocument = new XmlDocument();
                }
                // Failures while preparing the root are only logged, and execution still goes on
                // to save.
                this.ensureRootNode();

            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
            // The save sits outside the try, so file-system errors reach the caller.
            this.configurationDocument.Save(this.ConfigFileFullPath);
        }

        private void ensureRootNode()
        {
            // we would like an empty root node if we do not have nodes in here otherwise the
            // XML file will be not saved
            XmlNode root = this.configurationDocument.SelectSingleNode("//CONFIG");
            // //CONFIG matches at any depth; when none exists, the new element is appended
            // straight to the document, becoming its root in an empty document.
            if (null == root)
            {
                root = this.configurationDocument.CreateElement("CONFIG");
                this.configurationDocument.AppendChild(root);
            }
        }

        private void removeReadOnlyFlag(string fullFilePath)
        {
        }

        /// <summary>
        /// Updates the first OPTION whose key matches, or appends a new OPTION under CONFIG,
        /// creating the root if needed. The hashtable is not touched, and nothing reaches disk
        /// until SaveXML.
        /// </summary>
        public void SetValueInConfigFile(string key, string value)
        {
            // if the option node exists, replace the value with the supplied value.
            // if it does not exist, add the node to the configuration document.
            XmlNode node = null;
            XmlNodeList options = configurationDocument.SelectNodes("//CONFIG/OPTION");
            if (null != options)
            {
                foreach (XmlElement option in options)
                {
                    // The == test is case-sensitive, so "Loc_Code" does not match an existing
                    // "loc_code" node and a second OPTION is appended.
                    if (option.HasAttribute("key") && option.GetAttribute("key") == key)
                    {
                        node = option;
                        break;
                    }
                }
            }
            if (null != node)
            {
                node.Attributes["value"].Value = value;
            }
            else
            {
                XmlElement root = configurationDocument.SelectSingleNode("//CONFIG") as XmlElement;
                if (null == root)
                {
                    this.ensureRootNode();
                    root = configurationDocument.SelectSingleNode("//CONFIG") as XmlElement;
                }
                if (null != root)
                {
                    XmlElement elem = configurationDocument.CreateElement("OPTION");
                    elem.SetAttribute("key", key);
                    elem.SetAttribute("value", value);
                    root.AppendChild(elem);
                }
            }
        }

        public void SetValueInConfigFile(string key, bool value)
        {
            // Booleans are stored as "1"/"0", not as "True"/"False".
            SetValueInConfigFile(key, value ? "1" : "0");
        }

        public void SetValueInConfigFile(string key, int value)
        {
            SetValueInConfigFile(key, Convert.ToString(value));
        }

        /// <summary>
        /// Both resets share one try, so if MiscDataManager.Reset throws,
        /// ExtensibilityManager.Reset is skipped; the error is logged and not rethrown.
        /// </summary>
        public static void ResetDataManagers()
        {
            try
            {
                MiscDataManager.Reset();
                ExtensibilityManager.Reset();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }

        /// <summary>
        /// Tries the names in NavTable.locationColumns in their listed order and returns the first
        /// one present as an exact key; the result is "" when none is present.
        /// </summary>
        public string GetLocation()
        {
            String retValue = string.Empty;

            String loc_Key;
            foreach (String key in NavTable.locationColumns)
            {
                loc_Key = key;
                if (dictionary.ContainsKey(loc_Key))
                {
                    retValue = Convert.ToString(dictionary[loc_Key]);
                    break;
                }
            }
            return retValue;
        }

        /// <summary>
        /// Returns the pda_id value through an exact lookup, or "" when it is absent.
        /// </summary>
        public string GetConfiguration()
        {
            string retval = string.Empty;
            if (null != dictionary)
            {
                if (dictionary.ContainsKey(ScannerId))
                {
                    retval = Convert.ToString(dictionary[ScannerId]);
                }
            }
            return retval;
        }

        public bool GetDirectedPicksAndPutAways()
        {
            // "directed" defaults to false when unset.
            return GetValueAsBool("directed");
        }

        public bool GetDisplayItemPicture()
        {
            return GetValueAsBool("display_item_picture");
        }

        public int GetPictureDisplayTimeSeconds()
        {
            // Default of 5 applies when "picture_display_time" is missing or empty.
            return GetValueAsInt("picture_display_time", 5);
        }

        /// <summary>
        /// Picks the configured item picture folder or, failing that, the default under the
        /// Personal folder.
        /// </summary>
        public string GetItemPictureFolder()
        {
            string defaultFolder = GetDefaultPictureFolder();
            string folder = GetValue(LocalItemImageFolder, defaultFolder);
            // Needed because GetValue returns a stored empty string rather than the default.
            if (string.IsNullOrEmpty(folder)) folder = defaultFolder;
            return folder;
        }

        /// <summary>
        /// Combines the user's Personal special folder with the folder name from resources; any
        /// failure is logged and "" is returned.
        /// </summary>
        public string GetDefaultPictureFolder()
        {
            string retVal = string.Empty;
            try
            {
                retVal = Path.Combine(
            System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), resn.expected_mypictures_folder);
            }
            catch (Exception ex)
            {
                Loggy.Log.Error("Could not not get the default item picture folder");
                Loggy.Log.Error(ex);
            }
            return retVal;
        }

        public bool GetSaveItemPictureChecked()
        {
            // Saving pictures on the device defaults to true when unset.
            return GetValueAsBool(SavePictureOnDevice, true);
        }

        /// <summary>
        /// Null means "no override". A non-empty name that is not a valid culture makes the
        /// CultureInfo constructor throw, which is not caught here or in the two getters below.
        /// </summary>
        public CultureInfo GetSpecificDecimalCulture()
        {
            string desCulture = GetValue(ConfigManager.DecimalFormat, string.Empty);
            if (String.IsNullOrEmpty(desCulture)) return null;
            else return new CultureInfo(desCulture);
        }

        public CultureInfo GetSpecificDoubleCulture()
        {
            string desCulture = GetValue(ConfigManager.DoubleFormat, string.Empty);
            if (String.IsNullOrEmpty(desCulture)) return null;
            else return new CultureInfo(desCulture);
        }

        public CultureInfo GetSpecificDateTimeCulture()
        {
            string desCulture = GetValue(ConfigManager.DateTimeFormat, string.Empty);
            if (String.IsNullOrEmpty(desCulture))
            {
                return null;
            }
            else
            {
                return new CultureInfo(desCulture);
            }
        }

        /// <summary>
        /// The stored number is cast to ScanBinBehavior without a range check, so undefined numbers
        /// pass through; non-numeric text throws from GetValueAsInt.
        /// </summary>
        public ScanBinBehavior GetReclassScanBinBehavior()
        {
            ScanBinBehavior returnType = ScanBinBehavior.JustChangesBinContext;
            int reclassScanBinBehavior = GetValueAsInt(ReclassScanBinBehavior,
                Convert.ToInt32(ScanBinBehavior.JustChangesBinContext));
            returnType = (ScanBinBehavior)reclassScanBinBehavior;
            return returnType;
        }

        public string GetItemInquiryShortcut()
        {
            // The configured shortcut, or F5 for item inquiry and F8 for bin inquiry below, is
            // returned when the option is missing.
            return GetValue("item_inquiry_shortcut", DefaultItemInquiryKey);
        }

        public string GetBinInquiryShortcut()
        {
            return GetValue("bin_inquiry_shortcut", DefaultBinInquiryKey);
        }

        public string GetExtensibilityDll()
        {
            // Returns "" when no extensibility library is configured.
            return GetValue("extensible_dll");
        }
        public int GetExtensibilityCodeUnit()
        {
            // Default of 0 applies when "extensible_cu" is unset.
            return GetValueAsInt("extensible_cu", 0);
        }

        /// <summary>
        /// Stores under the key exactly as given, with no lowercasing, and accepts any object;
        /// configurationDocument is not touched. Mixed-case keys stored here are still found by
        /// GetValue's case-insensitive fallback.
        /// </summary>
        public void SetDictionaryValue(string key, object value)
        {
            dictionary[key] = value;
        }

        /// <summary>
        /// Returns DoNotAllow for a null form and for every form context except the two transfer
        /// forms.
        /// </summary>
        public SourceDocumentAllowUpdate GetAllowUpdatingSourceDocumentOnSurplus(
            WMDMStandardFormBase formBase)
        {
            SourceDocumentAllowUpdate returnData =
                SourceDocumentAllowUpdate.DoNotAllow;
            if (null != formBase)
            {
                // Only TransferOutbound and TransferInbound read "transfer_order_surplus", casting
                // the number to the enum with DoNotAllow as the fallback.
                switch (formBase.MenuFormContext)
                {
                    // only allow this on transfer forms
                    case MenuForm.TransferOutbound:
                    case MenuForm.TransferInbound:
                        {
                            int sourceUpdateInt = GetValueAsInt("transfer_order_surplus",
                                Convert.ToInt32(returnData));
                            returnData = (SourceDocumentAllowUpdate)sourceUpdateInt;
                            break;
                        }
                }
            }
            return returnData;
        }

        public int GetDecimalPlaces()
        {
            // Two decimal places unless decimal_places is set.
            return GetValueAsInt(DecimalPlaces, 2);
        }

        public bool GetIsAlwaysMaximized()
        {
            return GetValueAsBool(AlwaysMaximized, false);
        }

        public bool GetPerformAutoScaling()
        {
            return GetValueAsBool(PerformAutoScaling, false);
        }

        public double GetScreenScalingX()
        {
            // Both scale factors default to 1.0 and follow GetValueAsDouble's parse rules, so an
            // unparsable value also gives 1.0.
            return GetValueAsDouble(XScale, 1.0);
        }

        public double GetScreenScalingY()
        {
            return GetValueAsDouble(YScale, 1.0);
        }

        /// <summary>
        /// Returns Default when the value is missing, negative or non-numeric; any other
        /// non-negative number is cast without a range check.
        /// </summary>
        public Config.ScalingMode GetScreenScalingMode()
        {
            Config.ScalingMode retVal = Config.ScalingMode.Default;
            try
            {
                int intScalingMode = GetValueAsInt(ScalingMode,
                    Convert.ToInt32(Config.ScalingMode.Default));
                if (intScalingMode >= 0)
                {
                    retVal = (Config.ScalingMode)intScalingMode;
                }
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }
            return retVal;
        }

        /// <summary>
        /// Reads the preferred screen type, defaulting to Detect. With actualValue true the stored
        /// value is returned as is, Detect included. With actualValue false, Detect is resolved
        /// from the primary screen: equal width and height, such as 640×640, gives Square, and
        /// anything else, such as 480×640, gives RectanglePortrait.
        /// </summary>
        public ScreenType GetDeviceScreenType(bool actualValue)
        {
            ScreenType retVal = ScreenType.RectanglePortrait;
            try
            {
                int intScalingMode = GetValueAsInt(PreferredScreenType,
                    Convert.ToInt32(ScreenType.Detect));
                retVal = (ScreenType)intScalingMode;
                // Non-Detect settings are returned untouched whatever actualValue is.
                if ((false == actualValue) && (ScreenType.Detect == retVal))
                {
                    retVal = ScreenType.RectanglePortrait;
                    Rectangle scr = Screen.PrimaryScreen.Bounds;
                    Loggy.LogDebugFormat("bounds are {0}-{1}", scr.Width, scr.Height);
                    Loggy.LogDebugFormat("working W/H are {0}-{1}",
                        Screen.PrimaryScreen.WorkingArea.Width,
                        Screen.PrimaryScreen.WorkingArea.Height);

                    // in the case of the ws6825 it returns 640/640
                    if (scr.Width == scr.Height)
                    {
                        retVal = ScreenType.Square;
                    }
                }
            }
            catch (Exception ex)
            {
                // If reading the setting throws, the result stays RectanglePortrait.
                Loggy.LogError(ex);
            }
            return retVal;
        }

        // get the "reasonable time" that we think a lan based data call should take
        public int GetReasonableWebServiceConnectionTime()
        {
            // A fixed 600 that is not read from the configuration.
            return 600;
        }

        public BinHandlingOptions
            GetPlaceBinHandlingOption()
        {
            // Both bin handling getters fall back to Find and cast the stored number without
            // validation.
            return (BinHandlingOptions)GetValueAsInt(PlaceBinHandling,
                Convert.ToInt32(BinHandlingOptions.Find));
        }

        public BinHandlingOptions
            GetTakeBinHandlingOption()
        {
            return (BinHandlingOptions)GetValueAsInt(TakeBinHandling,
                Convert.ToInt32(BinHandlingOptions.Find));
        }

        public LotSerialBehavior GetShipLotSerialBehavior()
        {
            // Defaults to MustScanOrTypeWhenMissing, and the next two getters to CreateWhenMissing
            // and AskUser, when unset.
            return (LotSerialBehavior)GetValueAsInt(ShipLotOrSerialBehavior,
                Convert.ToInt32(LotSerialBehavior.MustScanOrTypeWhenMissing));
        }

        public InventoryScanItemBehavior getInventoryScanItemBehavior()
        {
            return (InventoryScanItemBehavior)GetValueAsInt(InventoryScanItemBehaviors,
                Convert.ToInt32(InventoryScanItemBehavior.CreateWhenMissing));
        }

        public UnknownBarcodeBehavior GetReceiveUnknownBarcodeBehavior()
        {
            return (UnknownBarcodeBehavior)GetValueAsInt(UnknownBarcodeReceiveBehavior,
                Convert.ToInt32(UnknownBarcodeBehavior.AskUser));
        }

        public string GetWMDMDateFormat()
        {
            // Returns "" when "wmdm_date_format" is unset.
            return GetValue("wmdm_date_format");
        }

        // get the Service URL based on the configuration, but return the URL for the 
        // Upload ASHX Handler.
        public string GetUploadService()
        {
            // Takes the configured service address, "" if missing, and has
            // CommonFunctions.ReplaceString swap "EventManager.asmx", matched case-insensitively,
            // for the upload handler name.
            string ws = Convert.ToString(ConfigDictionary[WebServiceKey]);
            ws = CommonFunctions.ReplaceString(ws, "EventManager.asmx", "UploadHandler.ashx", StringComparison.OrdinalIgnoreCase);
            return ws;
        }
        // get the Service URL based on the configuration, but return the URL for the 
        // Download ASHX Handler.
        public string GetDownloadService()
        {
            string ws = Convert.ToString(ConfigDictionary[WebServiceKey]);
            ws = CommonFunctions.ReplaceString(ws, "EventManager.asmx", "DownloadHandler.ashx", StringComparison.OrdinalIgnoreCase);
            return ws;
        }

        public int GetNetworkTimeout()
        {
            // 0 when network_timeout is unset.
            return GetValueAsInt(NetworkTimeout, 0);
        }

        public BinsDecodableOption GetBinsDecodableOption()
        {
            // Casts the stored number to BinsDecodableOption, with 0 when unset.
            return (BinsDecodableOption)GetValueAsInt(BinsDecodable, 0);
        }

        /// <summary>
        /// Returns the server rule that best fits the form, screen and scanned barcode, or
        /// hard-coded defaults when no rule fits.
        /// </summary>
        public QuantityFormDefaultValues
            GetQuantityFormDefaultValues(FormForScanQuantity formContext, ItemBarcode itemBarcode, String applicationScreen)
        {
            QuantityFormDefaultValues retValue = null;
            List<QuantityFormDefaultValues> possibleValuesForTheForm = getPossibleValuesForTheForm(formContext, applicationScreen);
            if (possibleValuesForTheForm != null)
            {
                // A single candidate is used without checking the barcode at all.
                if (possibleValuesForTheForm.Count == 1)
                {
                    retValue = possibleValuesForTheForm[0];
                }
                else
                {
                    // Several candidates are scored against the barcode. An empty list also lands
                    // here and yields null, which leads to the fallback below.
                    retValue = getDefaultValueForTheForm(possibleValuesForTheForm, itemBarcode);
                }
            }

            if (retValue == null)
            {
                // Fallback when no rule applies: zero for scanned and manual quantities, excess
                // prevented, scanning never required, unit of measure taken from the base unit.
                retValue = new QuantityFormDefaultValues();
                retValue.ScanQuantityBehavior = ScanQuantityBehavior.DefaultToZero;
                retValue.QuantityValidationBehavior = QuantityValidationBehavior.PreventExcess;
                retValue.ScanRequiredBehavior = ScanRequiredBehavior.Never;
                retValue.ManualQuantityBehavior = ManualQuantityBehavior.DefaultToZero;
                retValue.DefaultUnitOfMeasureBehavior = DefaultUnitOfMeasureBehavior.FromBase;
            }
            return retValue;
        }

        /// <summary>
        /// Rebuilds quantityFormDefaultValues from the server's QUANTITYBEHAVIOR elements, one
        /// object per element, reading text and integer child values through XmlTools.
        /// </summary>
        private void
            updateQuantityDefaultBehaviors(XmlNodeList xmlNodeList)
        {
            if (null == xmlNodeList) return;

            // The list is cleared only when a node list is passed, so each server load replaces
            // the previous rules instead of adding to them.
            quantityFormDefaultValues.Clear();
            foreach (XmlElement defaultValue in xmlNodeList)
            {
                QuantityFormDefaultValues behaviors = new QuantityFormDefaultValues();

                behaviors.PDAConfigID = XmlTools.GetText(defaultValue, "pda_config_id");
                behaviors.ApplicationScreen = XmlTools.GetText(defaultValue, "application_screen");
                behaviors.ItemCategoryCode = XmlTools.GetText(defaultValue, "item_category_code");
                behaviors.ProductGroupCode = XmlTools.GetText(defaultValue, "product_grou_code");
                behaviors.ItemNo = XmlTools.GetText(defaultValue, "item_no");
                behaviors.VariantCode = XmlTools.GetText(defaultValue, "variant_code");
                behaviors.Description = XmlTools.GetText(defaultValue, "description");

                // Integer codes are cast straight to their enums without range checks.
                behaviors.FormD = (FormForScanQuantity)XmlTools.GetInt(defaultValue, "form_id");
                behaviors.ScanRequiredBehavior = (ScanRequiredBehavior)XmlTools.GetInt(defaultValue, "scan_required_behavior");
                behaviors.ScanQuantityBehavior = (ScanQuantityBehavior)XmlTools.GetInt(defaultValue, "scan_quantity_behavior");
                behaviors.DefaultUnitOfMeasureBehavior = (DefaultUnitOfMeasureBehavior)XmlTools.GetInt(defaultValue, "default_uom_behavior");
                behaviors.ManualQuantityBehavior = (ManualQuantityBehavior)XmlTools.GetInt(defaultValue, "manual_quantity_behavior");
                behaviors.QuantityValidationBehavior = (QuantityValidationBehavior)XmlTools.GetInt(defaultValue, "quantity_validation");
                quantityFormDefaultValues.Add(behaviors);
            }
        }

        /// <summary>
        ///  remove the key if it exists
        /// </summary>
        public void RemoveDictionaryKey(string key)
        {
            // The key match is exact and case-sensitive; a missing key is ignored.
            if (dictionary.ContainsKey(key))
            {
                dictionary.Remove(key);
            }
        }

        public void RemoveCachedLogo()
        {
            // Removes the logo only from the hashtable; configurationDocument and the file still
            // hold it.
            this.RemoveDictionaryKey(Logo);
        }

        public string GetBarcodePrefix()
        {
            // Prefix "<" and suffix ">" apply only when the option is missing; a stored empty
            // value returns "".
            return GetValue(BarcodePrefix, "<");
        }
        public string GetBarcodeSuffix()
        {
            return GetValue(BarcodeSuffix, ">");
        }



        /// <summary>
        /// Keeps every rule for the given form whose screen either matches applicationScreen,
        /// ignoring case, or is empty. An empty screen acts as a wildcard, and a null
        /// applicationScreen matches only those wildcard rules. The result is never null.
        /// </summary>
        private List<QuantityFormDefaultValues> getPossibleValuesForTheForm(FormForScanQuantity formContext, string applicationScreen)
        {
            List<QuantityFormDefaultValues> retValue = new List<QuantityFormDefaultValues>();
            if (this.quantityFormDefaultValues != null && this.quantityFormDefaultValues.Count > 0)
            {
                foreach (var item in this.quantityFormDefaultValues)
                {
                    QuantityFormDefaultValues behaviors = (QuantityFormDefaultValues)item;
                    if (behaviors.FormD == formContext)
                    {
                        if (!string.IsNullOrEmpty(behaviors.ApplicationScreen))
                        {
                            if (behaviors.ApplicationScreen.Equals(applicationScreen, StringComparison.OrdinalIgnoreCase))
                            {
                                retValue.Add(behaviors);
                            }
                        }
                        else
                        {
                            retValue.Add(behaviors);
                        }
                    }
                }
            }
            return retValue;
        }

        /// <summary>
        /// Scores every candidate and returns the highest; with a null barcode no scores exist, so
        /// null is returned and the caller falls back to its defaults.
        /// </summary>
        private QuantityFormDefaultValues getDefaultValueForTheForm(List<QuantityFormDefaultValues> possibleValuesForTheForm,
            ItemBarcode itemBarcode)
        {
            QuantityFormDefaultValues ret = null;
            Dictionary<QuantityFormDefaultValues, int> dictCandidates = new Dictionary<QuantityFormDefaultValues, int>();
            if (itemBarcode != null)
            {
                foreach (var item in possibleValuesForTheForm)
                {
                    QuantityFormDefaultValues possibleValue = item;
                    tryGetCandiates(dictCandidates, possibleValue, itemBarcode);
                }
            }

            if (dictCandidates.Count > 0)
            {
                // On a tie, the pair met first in the Dictionary's enumeration wins, since
                // OrderByDescending keeps equal elements in source order.
                var list = dictCandidates.OrderByDescending(c => c.Value).ToList();
                KeyValuePair<QuantityFormDefaultValues, int> kv = list[0];
                ret = kv.Key;
            }
            return ret;
        }

        /// <summary>
        /// Scores one rule against the barcode and always records the score, even a low one. Rules
        /// with a PDAConfigID score 1000/900/800/700/600/100; rules without score
        /// 500/400/300/200/150/50. So a PDA-specific non-matching rule (100) ranks below any
        /// general rule that matches or is blank.
        /// </summary>
        private void tryGetCandiates(Dictionary<QuantityFormDefaultValues, int> candiateList,
            QuantityFormDefaultValues possibleValue, ItemBarcode itemBarcode)
        {
            int matchValue = 0;
            // Example: barcode item A, variant V1, category C, group G. A PDA-specific rule with
            // category C, group G and no item scores 800, and a general rule with item A and
            // variant V1 scores 500, so the PDA-specific rule wins.
            if (!string.IsNullOrEmpty(possibleValue.PDAConfigID))
            {
                // A category match needs equal codes, ignoring case, that are also non-empty on
                // both sides, so two empty codes never count. An equal product group then raises
                // the score from 700 to 800.
                if (itemBarcode.ItemCategoryCode.Equals(possibleValue.ItemCategoryCode, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(itemBarcode.ItemCategoryCode) &&
                    !string.IsNullOrEmpty(possibleValue.ItemCategoryCode))
                {
                    if (itemBarcode.ProductGroupCode.Equals(possibleValue.ProductGroupCode,
                       StringComparison.OrdinalIgnoreCase))
                    {
                        matchValue = 800;
                    }
                    else
                    {
                        matchValue = 700;
                    }
                }
                // Checked after the category and overwriting its score, so a rule matching both
                // category and item scores 1000 or 900, depending on whether the variants are
                // equal.
                if (itemBarcode.ItemNumber.Equals(possibleValue.ItemNo, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(itemBarcode.ItemNumber) &&
                    !string.IsNullOrEmpty(possibleValue.ItemNo))
                {
                    if (itemBarcode.VariantCode.Equals(possibleValue.VariantCode,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        matchValue = 1000;
                    }
                    else
                    {
                        matchValue = 900;
                    }
                }
                // With no match, a rule naming no category, group, item or variant counts as a
                // blanket rule (600); one naming codes that didn't match gets 100.
                if (matchValue == 0)
                {
                    if (string.IsNullOrEmpty(possibleValue.ItemCategoryCode) && string.IsNullOrEmpty(possibleValue.ProductGroupCode) &&
                       string.IsNullOrEmpty(possibleValue.ItemNo) && string.IsNullOrEmpty(possibleValue.VariantCode))
                    {
                        matchValue = 600;
                    }
                    else
                    {
                        matchValue = 100;
                    }
                }
            }
            else
            {
                // Same checks as above in the lower band for rules with no PDAConfigID: category
                // 300/200, then item 500/400 overwriting it.
                if (itemBarcode.ItemCategoryCode.Equals(possibleValue.ItemCategoryCode, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(itemBarcode.ItemCategoryCode) &&
                    !string.IsNullOrEmpty(possibleValue.ItemCategoryCode))
                {
                    if (itemBarcode.ProductGroupCode.Equals(possibleValue.ProductGroupCode,
                       StringComparison.OrdinalIgnoreCase))
                    {
                        matchValue = 300;
                    }
                    else
                    {
                        matchValue = 200;
                    }
                }
                if (itemBarcode.ItemNumber.Equals(possibleValue.ItemNo, StringComparison.OrdinalIgnoreCase) &&
                    !string.IsNullOrEmpty(itemBarcode.ItemNumber) &&
                    !string.IsNullOrEmpty(possibleValue.ItemNo))
                {
                    if (itemBarcode.VariantCode.Equals(possibleValue.VariantCode,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        matchValue = 500;
                    }
                    else
                    {
                        matchValue = 400;
                    }
                }
                // Blanket general rules get 150 and non-matching general rules get 50, the lowest
                // score of all.
                if (matchValue == 0)
                {
                    if (string.IsNullOrEmpty(possibleValue.ItemCategoryCode) && string.IsNullOrEmpty(possibleValue.ProductGroupCode) &&
                       string.IsNullOrEmpty(possibleValue.ItemNo) && string.IsNullOrEmpty(possibleValue.VariantCode))
                    {
                        matchValue = 150;
                    }
                    else
                    {
                        matchValue = 50;
                    }
                }
            }
            // Every candidate is added, so with a non-null barcode and a non-empty list the caller
            // always gets a pick.
            candiateList.Add(possibleValue, matchValue);
        }

        public string GetImageDownloadService()
        {
            // Same rewrite as GetUploadService, pointing at the image download handler.
            string ws = Convert.ToString(ConfigDictionary[WebServiceKey]);
            ws = CommonFunctions.ReplaceString(ws, "EventManager.asmx", "ImageDownloadHandler.ashx", StringComparison.OrdinalIgnoreCase);
            return ws;
        }

        /// <summary>
        /// Maps image key to its image data text; stays null until GetMenuImagesFromServer first
        /// downloads images.
        /// </summary>
        public Hashtable CachedMenuImages { get; set; }

        /// <summary>
        /// Refreshes CachedMenuImages from the server unless the configured service connects
        /// directly; in that case the cache is left as it was, possibly null.
        /// </summary>
        public void GetMenuImagesFromServer()
        {
            try
            {
                //for connect cloud directly, don't update menu images
                if (!IsconnectCloudDirectly())
                {
                    String imgList = BlobTools.DownloadImages();
                    if (CachedMenuImages == null)
                    {
                        CachedMenuImages = new Hashtable();
                    }
                    // Cleared before parsing, so a download that returns nothing leaves an empty
                    // cache.
                    CachedMenuImages.Clear();
                    if (!String.IsNullOrEmpty(imgList))
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(imgList);
                        XmlNode imagesNode = xmlDoc.SelectSingleNode("Images");
                        if (imagesNode != null)
                        {
                            if (imagesNode.HasChildNodes)
                            {
                                foreach (XmlNode node in imagesNode.ChildNodes)
                                {
                                    if (node.HasChildNodes)
                                    {
                                        // Each child of Images supplies its first child's text as
                                        // the key and its second child's text as the data; a
                                        // repeated key overwrites the earlier entry.
                                        XmlNode imgKey = node.ChildNodes[0];
                                        XmlNode imgData = node.ChildNodes[1];
                                        CachedMenuImages[imgKey.InnerText] = imgData.InnerText;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are only logged; entries parsed before the failure stay in the cache.
                Loggy.LogError(err);
            }
        }

        /// <summary>
        /// Null until a server response carries a non-empty CULTURE_NAME; an empty name keeps
        /// whatever culture was cached before.
        /// </summary>
        public CultureInfo CachedNAVServerCulture { get; set; }

        /// <summary>
        /// Updates the server culture information based on the incoming XML node.
        /// </summary>
        /// <param name="xmlNode">XML node which contains the serialized culture data.
        /// This is the CULTURE node of the xml response.</param>
        private void updateServerCulture(XmlNode xmlNode)
        {
            try
            {
                if (xmlNode != null)
                {
                    String cultureName = String.Empty;
                    XmlNode nameNode = xmlNode.SelectSingleNode("CULTURE_NAME");
                    if (nameNode != null)
                    {
                        cultureName = nameNode.InnerText;
                    }
                    // If the culture name does not exist, do not set the culture 
                    // for the device. Just continue on using CurrentCulture.
                    if (!String.IsNullOrEmpty(cultureName))
                    {
                        // Clear the cached culture
                        if (CachedNAVServerCulture != null)
                        {
                            CachedNAVServerCulture = null;
                        }
                        // The culture is cached before any overrides, so an exception partway
                        // through leaves it with only the settings applied so far.
                        CachedNAVServerCulture = new CultureInfo(cultureName);

                        // A CultureInfo created with new is not read-only, so the setters below
                        // modify the cached culture's own number format.
                        NumberFormatInfo format = CachedNAVServerCulture.NumberFormat;
                        // Update culture, 0 means no change needed, and default values from NAV are 0
                        int currencyDecimalDigits = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/CurrencyDecimalDigits");
                        // Zero means "not sent" for every integer field here, so a server value of
                        // 0 leaves the culture's own value in place.
                        if (currencyDecimalDigits != 0)
                        {
                            format.CurrencyDecimalDigits = currencyDecimalDigits;
                        }
                        // culture, string
                        string currencyDecimalSeparator = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/CurrencyDecimalSeparator");
                        if (!String.IsNullOrEmpty(currencyDecimalSeparator))
                        {
                            format.CurrencyDecimalSeparator = currencyDecimalSeparator;
                        }
                        // culture, string
                        String currencyGroupSeparator = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/CurrencyGroupSeparator");
                        if (!String.IsNullOrEmpty(currencyGroupSeparator))
                        {
                            format.CurrencyGroupSeparator = currencyGroupSeparator;
                        }
                        // culture, array of int
                        XmlNodeList csNodes = xmlNode.SelectNodes("NUMBER_FORMAT/CurrencyGroupSizes/CurrencyGroupSize");
                        // Group sizes are taken only when at least one entry exists; an empty list
                        // keeps the culture's default sizes.
                        if (csNodes != null)
                        {
                            List<int> csArray = new List<int>();
                            foreach (XmlNode csNode in csNodes)
                            {
                                // Non-numeric text makes Convert.ToInt32 throw, ending the update
                                // at this point.
                                Int32 val = Convert.ToInt32(csNode.InnerText);
                                csArray.Add(val);
                            }
                            if (csArray.Count > 0)
                            {
                                format.CurrencyGroupSizes = csArray.ToArray();
                            }
                        }
                        int currencyNegativePattern = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/CurrencyNegativePattern");
                        if (currencyNegativePattern != 0)
                        {
                            format.CurrencyNegativePattern = currencyNegativePattern;
                        }
                        int currencyPositivePattern = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/CurrencyPositivePattern");
                        if (currencyPositivePattern != 0)
                        {
                            format.CurrencyPositivePattern = currencyPositivePattern;
                        }
                        string currencySymbol = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/CurrencySymbol");
                        if (!String.IsNullOrEmpty(currencySymbol))
                        {
                            format.CurrencySymbol = currencySymbol;
                        }
                        String nanSymbol = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/NaNSymbol");
                        if (!String.IsNullOrEmpty(nanSymbol))
                        {
                            format.NaNSymbol = nanSymbol;
                        }
                        string negativeInfinitySymbol = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/NegativeInfinitySymbol");
                        if (!String.IsNullOrEmpty(negativeInfinitySymbol))
                        {
                            format.NegativeInfinitySymbol = negativeInfinitySymbol;
                        }
                        string negativeSign = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/NegativeSign");
                        if (!String.IsNullOrEmpty(negativeSign))
                        {
                            format.NegativeSign = negativeSign;
                        }
                        // culture, int
                        int numberDecimalDigits = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/NumberDecimalDigits");
                        if (numberDecimalDigits != 0)
                        {
                            format.NumberDecimalDigits = numberDecimalDigits;
                        }
                        string decimalSep = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/NumberDecimalSeparator");
                        if (!String.IsNullOrEmpty(decimalSep))
                        {
                            format.NumberDecimalSeparator = decimalSep;
                        }
                        string groupSep = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/NumberGroupSeparator");
                        if (!String.IsNullOrEmpty(groupSep))
                        {
                            format.NumberGroupSeparator = groupSep;
                        }
                        // culture array of int
                        XmlNodeList groupSizeNodes = xmlNode.SelectNodes("NUMBER_FORMAT/NumberGroupSizes/NumberGroupSize");
                        if (groupSizeNodes != null)
                        {
                            List<int> groupArray = new List<int>();
                            foreach (XmlNode csNode in groupSizeNodes)
                            {
                                Int32 val = Convert.ToInt32(csNode.InnerText);
                                groupArray.Add(val);
                            }
                            if (groupArray.Count > 0)
                            {
                                format.NumberGroupSizes = groupArray.ToArray();
                            }
                        }
                        // culture, int
                        int numberNegativePattern = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/NumberNegativePattern");
                        if (numberNegativePattern != 0)
                        {
                            format.NumberNegativePattern = numberNegativePattern;
                        }
                        int percentDecimalDigits = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/PercentDecimalDigits");
                        if (percentDecimalDigits != 0)
                        {
                            format.PercentDecimalDigits = percentDecimalDigits;
                        }
                        // culture, string
                        String percentDecimalSeparator = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/PercentDecimalSeparator");
                        if (!String.IsNullOrEmpty(percentDecimalSeparator))
                        {
                            format.PercentDecimalSeparator = percentDecimalSeparator;
                        }
                        String percentGroupSeparator = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/PercentGroupSeparator");
                        if (!String.IsNullOrEmpty(percentGroupSeparator))
                        {
                            format.PercentGroupSeparator = percentGroupSeparator;
                        }
                        XmlNodeList percGroupNodes = xmlNode.SelectNodes("NUMBER_FORMAT/PercentGroupSizes/PercentGroupSize");
                        if (percGroupNodes != null)
                        {
                            List<int> percGroupArray = new List<int>();
                            foreach (XmlNode numNode in percGroupNodes)
                            {
                                Int32 val = Convert.ToInt32(numNode.InnerText);
                                percGroupArray.Add(val);
                            }
                            if (percGroupArray.Count > 0)
                            {
                                format.PercentGroupSizes = percGroupArray.ToArray();
                            }
                        }
                        int percentNegativePattern = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/PercentNegativePattern");
                        if (percentNegativePattern != 0)
                        {
                            format.PercentNegativePattern = percentNegativePattern;
                        }
                        int percentPositivePattern = XmlTools.GetInt(xmlNode, "NUMBER_FORMAT/PercentPositivePattern");
                        if (percentPositivePattern != 0)
                        {
                            format.PercentPositivePattern = percentPositivePattern;
                        }
                        String percentSymbol = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/PercentSymbol");
                        if (!String.IsNullOrEmpty(percentSymbol))
                        {
                            format.PercentSymbol = percentSymbol;
                        }
                        String perMilleSymbol = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/PerMilleSymbol");
                        if (!String.IsNullOrEmpty(perMilleSymbol))
                        {
                            format.PerMilleSymbol = perMilleSymbol;
                        }
                        String posInfinitySymbol = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/PositiveInfinitySymbol");
                        if (!String.IsNullOrEmpty(posInfinitySymbol))
                        {
                            format.PositiveInfinitySymbol = posInfinitySymbol;
                        }
                        String positiveSign = XmlTools.GetText(xmlNode, "NUMBER_FORMAT/PositiveSign");
                        if (!String.IsNullOrEmpty(positiveSign))
                        {
                            format.PositiveSign = positiveSign;
                        }
                    }
                }
            }

            catch
            {
                // Every failure lands here, including an unknown culture name, non-numeric text
                // and out-of-range values rejected by the NumberFormatInfo setters; only a generic
                // message is logged.
                Loggy.Log.ErrorFormat("Failed on the update server culture information");
            }
        }

        /// <summary>
        /// Treats any service address that doesn't end in ".asmx", ignoring case, as a direct
        /// connection, including a missing or empty value, which Convert.ToString turns into "".
        /// </summary>
        public bool IsconnectCloudDirectly()
        {
            var service = Convert.ToString(dictionary[WebServiceKey]);
            var bConnectCloudDirectly = false;
            if (service.EndsWith(".asmx", StringComparison.OrdinalIgnoreCase))
            {
                bConnectCloudDirectly = false;
            }
            else
            {
                bConnectCloudDirectly = true;
            }

            return bConnectCloudDirectly;
        }

        /// <summary>
        /// For a direct connection, returns the text after the last "/" of the service address, so
        /// an address ending in "/Custom" gives "Custom"; otherwise, or when that text is empty, it
        /// returns "WMDM".
        /// </summary>
        public string GetBCWebServiceName()
        {
            var wsName = string.Empty;
            if (IsconnectCloudDirectly())
            {
                var service = Convert.ToString(dictionary[WebServiceKey]);
                // Without any "/" LastIndexOf gives -1, so the whole address is returned.
                wsName = service.Substring(service.LastIndexOf("/") + 1);
            }
            // An address ending in "/" leaves an empty name, which also falls back to "WMDM".
            if (string.IsNullOrEmpty(wsName))
            {
                wsName = "WMDM";
            }

            return wsName;
        }

        public int GetStackSize()
        {
            // Defaults to 1 when stack_size is unset.
            return GetValueAsInt(StackSize,1);
        }
        
    }



}
