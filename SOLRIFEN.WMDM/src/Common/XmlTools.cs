using System;
using System.Xml;
using System.Collections.Generic;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Readers for server XML. A null start node or a missing node gives a fallback value (empty, 0
    /// or false) instead of throwing. Text that will not convert still throws.
    /// </summary>
    public static class XmlTools
    {
        /// <summary>
        /// Check if a node exists given an XPath
        /// </summary>
        /// <param name="doc">root node to start checking from</param>
        /// <param name="xpath">xpath to check that the node exists</param>
        /// <returns></returns>
        public static bool Exists(XmlDocument doc, string xpath)
        {
            bool exists = false;

            // A null document counts as the node not existing.
            if (null != doc)
            {
                XmlNode node = doc.SelectSingleNode(xpath);
                exists = (null != node);
            }

            return exists;
        }

        /// <summary>
        /// given a set of xpaths, will return the first non-empty
        /// result of them.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpaths"></param>
        /// <returns></returns>
        public static string GetText(XmlNode doc, params string[] xpaths)
        {
            // Returns the first path whose text is non-empty. Text is not trimmed, so
            // whitespace-only text counts as found. An empty array gives an empty string.
            string result = string.Empty;
            foreach (string xpath in xpaths)
            {
                string candidate = GetText(doc, xpath);
                if (!string.IsNullOrEmpty(candidate))
                {
                    result = candidate;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// given a set of xpaths, will return all non-empty
        /// results of all of them.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpaths"></param>
        /// <returns></returns>
        public static List<string> GetAllText(XmlNode doc, string[] xpaths)
        {
            List<string> result = new List<string>();

            foreach (string xpath in xpaths)
            {
                // Duplicates are kept. Results follow the order of xpaths, then document order
                // within each path.
                result.AddRange(GetAllText(doc, xpath));
            }

            return result;
        }

        /// <summary>
        /// return the text innerXml for everything that is returned according to the xpath
        /// </summary>
        /// <param name="searchFromNode"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static List<string> GetAllText(XmlNode searchFromNode, string xpath)
        {
            List<string> result = new List<string>();

            if (null != searchFromNode)
            {
                foreach (XmlNode candidate in searchFromNode.SelectNodes(xpath))
                {
                    if (null != candidate)
                    {
                        // Each value is trimmed, and whitespace-only values are dropped. The
                        // single-node GetText does neither.
                        string resultCandidate = Convert.ToString(candidate.InnerText).Trim();
                        if (!string.IsNullOrEmpty(resultCandidate))
                        {
                            result.Add(resultCandidate);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// given an xml node, this will return the innerText of a node specified in
        /// an xpath.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static string GetText(XmlNode searchFromNode, string xpath)
        {
            string result = string.Empty;

            if (null != searchFromNode)
            {
                // Only the first match is read.
                XmlNode node = searchFromNode.SelectSingleNode(xpath);
                if (null != node)
                {
                    result = Convert.ToString(node.InnerText);
                }
            }

            return result;
        }

        /// <summary>
        /// given a set of xpaths, will return the first non-zero
        /// result of them.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpaths"></param>
        /// <returns></returns>
        public static int GetInt(XmlNode searchFromNode, params string[] xpaths)
        {
            // An explicit "0" counts the same as a missing node and falls through to the next
            // path. For example, A="0" and B="5" gives 5. If every path gives 0, the result is 0.
            int result = 0;
            foreach (string xpath in xpaths)
            {
                result = GetInt(searchFromNode, xpath);
                if (0 != result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// given an xml node, this will return the innerText of a node specified in
        /// an xpath.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static int GetInt(XmlNode searchFromNode, string xpath)
        {
            int result = 0;

            string stringResult = GetText(searchFromNode, xpath);

            if (!string.IsNullOrEmpty(stringResult))
            {
                // Non-numeric text such as "abc" throws FormatException, and values beyond the
                // Int32 range throw OverflowException. Neither is caught here.
                result = Convert.ToInt32(stringResult);
            }

            return result;
        }

        /// <summary>
        /// Given a set of xpaths to check searchFromNode against, this function will recognise the 
        /// text representations of decimals in the 'NAV' format and return as appropriate.
        /// </summary>
        /// <param name="searchFromNode"></param>
        /// <param name="xpaths"></param>
        /// <returns></returns>
        public static decimal GetServerFormatDecimal(XmlNode searchFromNode, params string[] xpaths)
        {
            // As with GetInt, a value of 0 falls through to the next path.
            decimal result = 0;

            foreach (string xpath in xpaths)
            {
                result = GetServerFormatDecimal(searchFromNode, xpath);
                if (0 != result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Given an xpath to use against searchFromNode, this function will recognise the 
        /// text representation of a decimal in the form that Navision prefers, which is in
        /// the 'English' culture space, and try it's darn hardest to return a decimal value.
        /// </summary>
        /// <param name="searchFromNode"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static decimal GetServerFormatDecimal(XmlNode searchFromNode, string xpath)
        {
            decimal result = (decimal)0.0;

            string search = GetText(searchFromNode, xpath);

            // A missing or empty node gives 0 without calling the parser.
            if (!string.IsNullOrEmpty(search))
            {
                result = CommonFunctions.GetNAVServerFormatDecimal(search);
            }

            return result;
        }

        /// <summary>
        /// Given a set of xpaths to check searchFromNode against, this function will attempt to parse the text representation
        /// of any of those targets into a decimal in a culture aware manner; i.e. if the user is in a country that uses periods
        /// to denote thousands and a different character to describe a decimal point, this function will know this and parse the 
        /// number accordingly.
        /// </summary>
        /// <param name="searchFromNode"></param>
        /// <param name="xpaths"></param>
        /// <returns></returns>
        public static decimal GetLocalFormatDecimal(XmlNode searchFromNode, string[] xpaths)
        {
            // A value of 0 falls through to the next path, the same as in the server-format
            // overload.
            decimal result = 0;

            foreach (string xpath in xpaths)
            {
                result = GetLocalFormatDecimal(searchFromNode, xpath);
                if (0 != result)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Given an xpath, this function will attempt to parse the text representation
        /// of the found target as a decimal in a culture-aware manner.
        /// </summary>
        /// <param name="searchFromNode"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static decimal GetLocalFormatDecimal(XmlNode searchFromNode, string xpath)
        {
            decimal result = (decimal)0.0;

            string search = GetText(searchFromNode, xpath);

            if (!string.IsNullOrEmpty(search))
            {
                result = CommonFunctions.GetMultiLanguageDecimal(search);
            }

            return result;
        }

        /// <summary>
        /// given an xml node, this will return the innerText of a node specified in
        /// an xpath as converted into a bool.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpaths"></param>
        /// <returns></returns>
        public static bool GetBool(XmlNode searchFromNode, params string[] xpaths)
        {
            // Stops at the first path with any non-empty text, even if that text converts to
            // false. This differs from GetInt, which stops only on a non-zero value. For example,
            // A="false" and B="true" gives false.
            bool found = false;

            bool result = false;

            foreach (string xpath in xpaths)
            {
                result = GetBool(searchFromNode, xpath, ref found);
                if (found)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// given an xml node, and an xpath for a node to find a boolean as a text value (e.g. INNERXML = 'TRUE'), returns that value.  If
        /// the value is not found, then it returns the default back.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static bool GetBoolWithDefault(bool defaultValue, XmlNode searchFromNode, string xpath)
        {
            // The default applies only when the node is missing or its text is empty. A present
            // "false" gives false whatever the default is.
            bool found = false;
            bool result = GetBool(searchFromNode, xpath, ref found);

            if (!found) result = defaultValue;

            return result;
        }

        /// <summary>
        /// given an xml node, and an xpath for a node to find a boolean as a text value (e.g. INNERXML = 'TRUE')
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static bool GetBool(XmlNode searchFromNode, string xpath)
        {
            bool found = false;
            return GetBool(searchFromNode, xpath, ref found);
        }

        /// <summary>
        /// given an xml node, this will return the innerText of a node specified in
        /// an xpath as converted into a bool.  If the node does not exist, the bool
        /// result will evaluate to false.  This meana that if you are asking for a required
        /// value, and the value does not exist, then you may end up with the wrong
        /// answer back, and it may be ambigous.  In which case you should use the
        /// found parameter to determine whether the node was found or not.  This
        /// does not apply if the node exists and evaluates to false.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="xpath"></param>
        /// <returns></returns>
        public static bool GetBool(XmlNode searchFromNode, string xpath, ref bool found)
        {
            bool result = false;
            // found is reset on every call. Empty text counts as not found.
            found = false;

            string stringResult = GetText(searchFromNode, xpath);

            if (!string.IsNullOrEmpty(stringResult))
            {
                result = CommonFunctions.ConvertToBool(stringResult);
                found = true;
            }

            return result;
        }

        /// <summary>
        /// A null element, a missing attribute or an empty attribute value all give defaultValue.
        /// </summary>
        internal static string GetOptionalAttributeWithDefault(XmlElement element, string attributeName, string defaultValue)
        {
            string result = defaultValue;

            if (null != element)
            {
                if (element.HasAttribute(attributeName))
                {
                    result = element.Attributes[attributeName].Value;
                    if (string.IsNullOrEmpty(result))
                    {
                        result = defaultValue;
                    }
                }
            }

            return result;
        }

        internal static bool GetOptionalAttributeWithDefault(XmlElement element, string attributeName, bool defaultValue)
        {
            bool result = defaultValue;

            // An empty inner default is used so that a missing attribute can be told apart from a
            // present one before conversion.
            string stringResult = GetOptionalAttributeWithDefault(element, attributeName, String.Empty);

            if(string.IsNullOrEmpty(stringResult))
            {
                result = defaultValue;
            }
            else
            {
                result = CommonFunctions.ConvertToBool(stringResult);
            }

            return result;
        }

        internal static int GetOptionalAttributeWithDefault(XmlElement element, string attributeName, int defaultValue)
        {
            int result = defaultValue;

            string stringResult = GetOptionalAttributeWithDefault(element, attributeName, string.Empty);

            if (string.IsNullOrEmpty(stringResult))
            {
                result = defaultValue;
            }
            else
            {
                // Non-numeric attribute text throws FormatException instead of falling back to the
                // default.
                result = Convert.ToInt32(stringResult);
            }

            return result;
        }
    }
}
