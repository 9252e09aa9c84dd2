using System;
using System.Collections.Generic;
using System.Linq;

using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using System.IO;


namespace SOLRIFEN.WMDM.Common
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Entries are compared after the input is trimmed and upper-cased with the invariant
        /// culture, so every entry here must be upper case.
        /// </summary>
        private static readonly List<string> knownTrue = new List<string>(new string[] { "1", "YES", "OUI", "SÍ", "SI", "VERDADERO", "VRAI", "TRUE" });

        /// <summary>
        /// Only strict ConvertToBool and IsABooleanString consult this list. Lenient conversion
        /// treats anything that is not recognised as true as false.
        /// </summary>
        private static readonly List<string> knowFalse = new List<string>(new string[] { "0", "NO", "NON", "PAS", "FAUX", "FALSO", "FALSE" });

        /// <summary>
        /// Throws XmlException when the text is not well-formed XML. A document whose text begins
        /// exactly with "&lt;PICTURE" (case-sensitive, with no leading whitespace or XML
        /// declaration) returns the PICTURE element's value attribute instead of VALUE.
        /// </summary>
        public static string GetFirstValueInDocument(string xml)
        {
            XmlDocument doc = new XmlDocument();
            // VALUE is read before the PICTURE check, so it is looked up even for picture
            // documents.
            doc.LoadXml(xml);
            string mainValueReturned = XmlTools.GetText(doc, "VALUE");
            if (xml.StartsWith("<PICTURE"))
            {
                string pictureValueReturned = XmlTools.GetText(doc, "//PICTURE/@value");
                return pictureValueReturned;
            }
            else
                return mainValueReturned;
        }

        public static decimal GetDecimal(string xml)
        {
            // Parsing starts with the cached server culture, then falls back to the multi-language
            // chain.
            return GetNAVServerFormatDecimal(CommonFunctions.GetFirstValueInDocument(xml));
        }

        public static int GetInt(string xml)
        {
            // This uses the invariant culture only, with no fallback chain. Text such as "12.5"
            // throws FormatException rather than being rounded.
            return Convert.ToInt32(CommonFunctions.GetFirstValueInDocument(xml), CultureInfo.InvariantCulture);
        }

        public static bool GetBoolean(string xml)
        {
            return ConvertToBool(CommonFunctions.GetFirstValueInDocument(xml));
        }

        public static bool ConvertToBoolFromObject(object value)
        {
            // Convert.ToString turns null and DBNull into an empty string, which converts
            // leniently to false.
            return ConvertToBool(Convert.ToString(value));
        }

        public static bool ConvertToBool(string value)
        {
            // Lenient mode: this never throws on unrecognised text.
            return ConvertToBool(value, false);
        }

        /// <summary>
        /// value must not be null. Surrounding whitespace and letter case are ignored.
        /// </summary>
        public static bool IsABooleanString(string value)
        {
            value = value.ToUpper(CultureInfo.InvariantCulture).Trim();
            return knownTrue.Contains(value) || knowFalse.Contains(value);
        }

        /// <summary>
        /// Strict mode accepts only the listed words and throws on anything else. Lenient mode
        /// returns true for "1", a listed true word, or any text starting with T, Y, O, V or S. For
        /// example "Y" and "STOP" give true, while "N", "2" and "" give false.
        /// </summary>
        public static bool ConvertToBool(string value, bool strict)
        {
            bool returnValue = false;
            value = value.ToUpper(CultureInfo.InvariantCulture).Trim();
            if (strict)
            {
                if (knownTrue.Contains(value))
                {
                    returnValue = true;
                }
                else if (knowFalse.Contains(value))
                {
                    returnValue = false;
                }
                else
                {
                    // The message shows the trimmed, upper-cased value, not the caller's original
                    // text.
                    throw new FormatException(string.Format("Cannot convert [{0}] to a boolean. Please check your column configuration and language.", value));
                }
            }
            else
            {
                if (knownTrue.Contains(value) || value.StartsWith("T", StringComparison.CurrentCultureIgnoreCase) ||
                value.StartsWith("Y", StringComparison.CurrentCultureIgnoreCase) ||
                value.StartsWith("O", StringComparison.CurrentCultureIgnoreCase) ||
                value.StartsWith("V", StringComparison.CurrentCultureIgnoreCase) ||
                value.StartsWith("S", StringComparison.CurrentCultureIgnoreCase))
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// This resolves the assembly that called this method, which is not necessarily this one.
        /// CodeBase is a URI, so the result still carries the "file:" scheme until it is passed
        /// through GetCrossPlatformPath.
        /// </summary>
        public static string FindAssemblyDirectory()
        {
            string codeBase = Assembly.GetCallingAssembly().GetName().CodeBase;
            return System.IO.Path.GetDirectoryName(codeBase);
        }

        public static string GetFileInAssemblyLocation(string fileName)
        {
            string fqPath = System.IO.Path.Combine(CommonFunctions.FindAssemblyDirectory(), fileName);
            return GetCrossPlatformPath(fqPath);
        }

        /// <summary>
        /// Only text starting with "file:" (any case) is parsed as a URI and turned into a local
        /// path; anything else is returned unchanged. A malformed "file:" string makes the Uri
        /// constructor throw.
        /// </summary>
        public static string GetCrossPlatformPath(string desiredPath)
        {
            if (desiredPath.StartsWith("file:", StringComparison.InvariantCultureIgnoreCase))
            {
                // probably need this on the pocket pc file://
                // Under Mono, Path.GetDirectoryName folds "file:///" to "file:/", which Uri cannot read.
                Uri desiredFileURI = new Uri(System.Text.RegularExpressions.Regex.Replace(desiredPath, "^file:/+", "file:///", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
                desiredPath = desiredFileURI.LocalPath;
            }
            return desiredPath;
        }

        public static string GetCrossPlatformFolder()
        {
            // Unlike FindAssemblyDirectory, this always uses the assembly containing this class.
            string desiredPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
            return GetCrossPlatformPath(desiredPath);
        }

        public static bool CheckCreateFolderPermission(string folderPath)
        {
            var folderInfo = new DirectoryInfo(folderPath);
            return true;
        }

        public static bool CheckCreateFilePermission(string filePath)
        {
            return true;
        }

        /// <summary>
        /// This flag only knows about changes made through these two methods. If the cursor is
        /// changed elsewhere, a call here can become a no-op.
        /// </summary>
        private static bool bShowingWaitCursor = false;

        public static void ShowWaitCursor()
        {
            if (!bShowingWaitCursor)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                bShowingWaitCursor = true;
            }
        }

        public static void ShowDefaultCursor()
        {
            if (bShowingWaitCursor)
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                bShowingWaitCursor = false;
            }
        }
        
        /// <summary>
        /// Only a boxed decimal is returned as is. Any other type, including int or double, is
        /// turned into text with the current culture and parsed again, and null becomes 0.
        /// </summary>
        public static decimal GetMultiLanguageDecimalFromObject(object input)
        {
            if (input is decimal)
            {
                return Convert.ToDecimal(input);
            }
            else
            {
                return GetMultiLanguageDecimal(Convert.ToString(input));
            }
        }

        public static decimal GetMultiLanguageDecimal(string input)
        {
            return GetMultiLanguageDecimal(input, ConfigManager.Instance.GetSpecificDecimalCulture());
        }

        /// <summary>
        /// Attempts run in order: the given culture, then the current culture, then the invariant
        /// culture. decimal.MinValue marks "not parsed yet". For example, with en-US as the given
        /// culture, "1,5" parses as 15, because the comma is accepted as a group separator, and no
        /// fallback is tried.
        /// </summary>
        public static decimal GetMultiLanguageDecimal(string input, CultureInfo specificCulture)
        {
            decimal result = decimal.MinValue;
            // Null or empty text means a blank numeric field and gives 0. Whitespace-only text is
            // not empty and ends in FormatException.
            if (string.IsNullOrEmpty(input))
            {
                //is evaluated to blank, on number key, # or numeric fields 
                result = 0;
            }
            else
            {
                if (null != specificCulture)
                {  
                    try
                    {
                        result = decimal.Parse(input, specificCulture);
                    }
                    catch
                    {
                        //do nothing intentionally, falls thru to try again with default culture.
                    }
                }
                try
                {
                    if (result == decimal.MinValue)
                    {
                        result = Convert.ToDecimal(input);
                    }
                }
                catch
                {
                    //do nothing intentionally, we will be able to try again with invariant culture.
                }

                //this looks like the following scenario: culture is French, but they're sending a value in invariant culture. Try that.
                try
                {
                    if (result == decimal.MinValue)
                    {
                        result = Convert.ToDecimal(input, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    //do nothing intentionally.
                }

                // A lone "-" is the only unparseable input that does not throw; the caller
                // receives decimal.MinValue.
                if (result == decimal.MinValue && !input.Equals("-", StringComparison.InvariantCultureIgnoreCase))
                {
                    //exceptions are much nicer than returning decimal.minvalue and mean we're not behaving. 
                    throw new FormatException(string.Format("Unexpected decimal number[{0}] set culture to fix or match cultures.", input));
                }
            }
            return result;
        }

        public static double GetMultiLanguageDouble(string input)
        {
            return GetMultiLanguageDouble(input, ConfigManager.Instance.GetSpecificDoubleCulture());
        }

        /// <summary>
        /// Same order as the decimal version, but a lone "-" throws here.
        /// </summary>
        public static double GetMultiLanguageDouble(string input, CultureInfo specificCulture)
        {
            double result = double.MinValue;
            if (string.IsNullOrEmpty(input))
            {
                //is evaluated to blank, on number key, # or numeric fields 
                result = 0;
            }
            else
            {
                // Only ordinary spaces are removed, so "1 234,5" under a French culture reads as
                // 1234.5. Non-breaking spaces stay in place.
                input = input.Replace(" ", "");
                if (null != specificCulture)
                {
                    try
                    {
                        result = double.Parse(input, specificCulture);
                    }
                    catch
                    {
                        //do nothing intentionally, falls thru to try again with default culture.
                    }
                }
                try
                {
                    if (result == double.MinValue)
                    {
                        result = Convert.ToDouble(input);
                    }
                }
                catch
                {
                    //do nothing intentionally, we will be able to try again with invariant culture.
                }

                //this looks like the following scenario: culture is French, but they're sending a value in invariant culture. Try that.
                try
                {
                    if (result == double.MinValue)
                    {
                        result = Convert.ToDouble(input, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    //do nothing intentionally.
                }

                if (result == double.MinValue)
                {                    
                    //exceptions are much nicer than returning double.minvalue and mean we're not behaving. 
                    throw new FormatException(string.Format("Unexpected double number[{0}] set culture to fix or match cultures.", input));
                }
            }
            return result;
        }

        public static DateTime GetMultiLanguageDateTime(string input)
        {
            return GetMultiLanguageDateTime(input, ConfigManager.Instance.GetSpecificDateTimeCulture(), false);
        }

        public static DateTime GetMultiLanguageDateTime(string input, bool useWMDMDatesFirst)
        {
            return GetMultiLanguageDateTime(input, ConfigManager.Instance.GetSpecificDateTimeCulture(), useWMDMDatesFirst);
        }

        /// <summary>
        /// Empty or null input returns DateTime.MinValue without throwing. The configured formats
        /// are tried first or last depending on useWMDMdatesFirst, and all other attempts use
        /// DateTime.MinValue as the "not parsed" marker.
        /// </summary>
        public static DateTime GetMultiLanguageDateTime(string input, CultureInfo specificCulture, bool useWMDMdatesFirst)
        {
            DateTime result = DateTime.MinValue;
            if (!string.IsNullOrEmpty(input))
            {                
                if (useWMDMdatesFirst)
                {
                    result = attemptGetDateTimeWithWMDMConfiguredFormats(input);
                }

                if (null != specificCulture && result == DateTime.MinValue)
                {
                    try
                    {
                        result = DateTime.Parse(input, specificCulture);
                    }
                    catch
                    {
                        //do nothing intentionally, falls thru to try again with default culture.
                    }
                }
                try
                {
                    if (result == DateTime.MinValue)
                    {
                        result = Convert.ToDateTime(input);
                    }
                }
                catch
                {
                    //do nothing intentionally, we will be able to try again with invariant culture.
                }

                //this looks like the following scenario: culture is French, but they're sending a value in invariant culture. Try that.
                try
                {
                    if (result == DateTime.MinValue)
                    {
                        result = Convert.ToDateTime(input, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    //do nothing intentionally, the configured formats may still match.
                }

                if (!useWMDMdatesFirst && result == DateTime.MinValue)//if we got this far, it's worth a try to use the configured WMDM formats
                {                   
                    result = attemptGetDateTimeWithWMDMConfiguredFormats(input);
                }

                // This covers every attempt, including the configured-format pass on either side
                // of the culture attempts.
                if (result == DateTime.MinValue)//compound check
                {
                    throw new FormatException(
                        string.Format("Unexpected DateTime [{0}]. Change culture setup, or configure date formats on WMDM Setup.", input));
                }
            }
            return result;
        }

        /// <summary>
        /// The setting is a comma-separated list of exact formats, matched with the invariant
        /// culture. Spaces next to commas are not trimmed and become part of a format. Returns
        /// DateTime.MinValue when the setting is empty or nothing matches.
        /// </summary>
        private static DateTime attemptGetDateTimeWithWMDMConfiguredFormats(string input)
        {
            DateTime attemptedDate = DateTime.MinValue;
            string dateFormatsAsString = ConfigManager.Instance.GetWMDMDateFormat();
            if (!string.IsNullOrEmpty(dateFormatsAsString))
            {
                //format should comma separated list of possible date formats, yyyyMMdd,ddMMyyyy,MMddyyyy,ddMMMyyyy,dd/MMM/yyyy                
                string[] formats = dateFormatsAsString.Split(',');
                try
                {
                    attemptedDate = DateTime.ParseExact(input, formats, CultureInfo.InvariantCulture, DateTimeStyles.None);
                }
                catch
                {
                    //do nothing intentionally, nospecific culture required
                }


            }
            return attemptedDate;
        }

        public static int GetMultiLanguageInt(string input)
        {
            // Integers follow the double culture setting; no separate integer culture is read.
            return GetMultiLanguageInt(input, ConfigManager.Instance.GetSpecificDoubleCulture());
        }

        /// <summary>
        /// int.Parse accepts neither a decimal point nor group separators, so "12.0" fails every
        /// attempt and throws. Spaces are removed first, so "1 000" gives 1000.
        /// </summary>
        public static int GetMultiLanguageInt(string input, CultureInfo specificCulture)
        {
            int result = int.MinValue;
            if (string.IsNullOrEmpty(input))
            {
                //is evaluated to blank, on number key, # or numeric fields 
                result = 0;
            }
            else
            {
                input = input.Replace(" ", "");
                if (null != specificCulture)
                {
                    try
                    {
                        result = int.Parse(input, specificCulture);
                    }
                    catch
                    {
                        //do nothing intentionally, falls thru to try again with default culture.
                    }
                }
                try
                {
                    if (result == int.MinValue)
                    {
                        result = Convert.ToInt32(input);
                    }
                }
                catch
                {
                    //do nothing intentionally, we will be able to try again with invariant culture.
                }

                //this looks like the following scenario: culture is French, but they're sending a value in invariant culture. Try that.
                try
                {
                    if (result == int.MinValue)
                    {
                        result = Convert.ToInt32(input, CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    //do nothing intentionally.
                }

                if (result == int.MinValue)
                {
                    //exceptions are much nicer than returning int.minvalue and mean we're not behaving. 
                    throw new FormatException(string.Format("Unexpected int number[{0}] set culture to fix or match cultures.", input));
                }
            }
            return result;
        }

        /// <summary>
        /// testText must not be null. An empty array gives false, and an empty search string
        /// matches any text.
        /// </summary>
        public static bool ContainsAnyStringCaseIC(string testText, params string[] thingsToLookFor)
        {
            bool bFound = false;
            foreach (var thingToLookFor in thingsToLookFor)
            {
                if (testText.IndexOf(thingToLookFor, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    bFound = true;
                    break;
                }
            }
            return bFound;
        }

        /// <summary>
        /// The search resumes after the inserted text, so a newValue that contains oldValue cannot
        /// loop. For example, "aXa" with "a"→"aa" gives "aaXaa". newValue must not be null.
        /// </summary>
        public static string ReplaceString(string originalString, string oldValue, string newValue, 
           StringComparison comparisonType)
        {
            // Replaces all instances of oldValue with newValue in originalString. 

            // Prevent an infinite loop if this method is ever called with oldValue = ""
            if (oldValue == "")
                return originalString;

            int index = 0;
            while (true)
            {
                index = originalString.IndexOf(oldValue, index, comparisonType);

                if (index == -1)
                    break;

                // Remove the old text using starting index and length
                originalString = originalString.Substring(0, index) + newValue +
                   originalString.Substring(index + oldValue.Length);

                // set SearchStart for next Find
                index += newValue.Length;
            }
            return originalString;
        }

        public static decimal GetNAVServerFormatDecimal(string input)
        {
            decimal result = decimal.MinValue;
            if (string.IsNullOrEmpty(input))
            {
                //is evaluated to blank, on number key, # or numeric fields 
                result = 0;
            }
            else
            {
                try
                {
                    // A parse failure with the server culture is swallowed so the multi-language
                    // chain can try next.
                    CultureInfo cNavCulture = ConfigManager.Instance.CachedNAVServerCulture;
                    if (null != cNavCulture)
                    {
                        result = decimal.Parse(input, cNavCulture);
                    }
                }
                catch
                {

                }
                // This also runs when no server culture is cached.
                if (result == decimal.MinValue)
                {
                    result = GetMultiLanguageDecimal(input);
                }
            }
            return result;
        }

        /// <summary>
        /// Same order as GetNAVServerFormatDecimal: server culture first, then the full
        /// multi-language double chain.
        /// </summary>
        public static double GetNAVServerFormatDouble(string input)
        {
            double result = double.MinValue;
            if (string.IsNullOrEmpty(input))
            {
                //is evaluated to blank, on number key, # or numeric fields 
                result = 0;
            }
            else
            {
                try
                {
                    CultureInfo cNavCulture = ConfigManager.Instance.CachedNAVServerCulture;
                    if (null != cNavCulture)
                    {
                        result = double.Parse(input, cNavCulture);
                    }
                }
                catch
                {

                }
                if (result == double.MinValue)
                {
                    result = GetMultiLanguageDouble(input);
                }
            }
            return result;
        }

        public static string ConvertDecimalToStringForNAVServer(decimal inputNumber)
        {
            // Without a cached server culture, the current culture formats the number. With a
            // French server culture, 1.5m becomes "1,5".
            string resultString = inputNumber.ToString();
            CultureInfo cNavCulture = ConfigManager.Instance.CachedNAVServerCulture;
            if (null != cNavCulture)
            {
                resultString = inputNumber.ToString(cNavCulture);
            }
            return resultString;
        }
    }//end static class 
}
