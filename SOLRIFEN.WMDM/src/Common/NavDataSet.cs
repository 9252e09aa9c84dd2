using System.Xml;
using System;
using System.Data;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Resources;
using System.Data.Common;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Dynamic NAV tables are mapped into DataSet objects within the WMDM client applications.  Dynamic NAV DataSet objects that are used for displaying document 
    /// header and line information are further mapped into the NavDataSet class.  The standard NAV document header table name is HEADER, a document's lines are typically
    /// in the LINES table, and a"Select Item Number" query would return the items in the ITEM table within a DataSet.  Use the GetHeaderRow, GetHeaderTable, GetOrAddHeaderTable,
    /// LineTable, and HasLineTable properties to obtain document information within a NavDataSet.  Use the getTableByName method to obtain table
    /// objects by name. 
    /// </summary>
    public class NavDataSet : DataSet
    {
        /// <summary>
        /// Lookup tries these names in array order, and the first one present in the DataSet wins.
        /// </summary>
        public static readonly string[] headerTableNames = new string[] { "header", "parent" };
        public static readonly string[] lineTableNames = new string[] { "line", "lines", "child", "list" };
        public static readonly string[] itemTableNames = new string[] { "item", "items" };

        /// <summary>
        /// Gets the document's header row of the header DataTable.  A NavConfigurationException will be thrown if the header row or header table is not found in the DataSet. 
        /// </summary>
        /// <returns>The header DataRow</returns>
        public DataRow GetHeaderRow()
        {
            return GetHeaderRow( /*throwIfError=*/ true);
        }

        /// <summary>
        /// Gets the document's header row of the header DataTable. 
        /// </summary>
        /// <param name="throwIfError">If there is no header table or header row then throw a NavConfigurationException when throwIfError is true;
        /// otherwise, return a null DataRow if there is no header table or header row.</param>
        /// <returns>The header DataRow; can return null</returns>
        public DataRow GetHeaderRow(bool throwIfError)
        {
            DataRow headerRow = null;

            // With throwIfError, a missing header table throws NavConfigurationException here,
            // while an empty one throws WMDMDataException below.
            NavTable headerTable = GetHeaderTable(throwIfError);
            if (null != headerTable)
            {
                // An empty header table throws only when throwIfError is set; otherwise the method
                // returns null.
                if (throwIfError && headerTable.Rows.Count <= 0)
                    throw new WMDMDataException("There is missing document header information");

                if (headerTable.Rows.Count > 0)
                    headerRow = headerTable.Rows[0];
            }

            if (headerRow == null && throwIfError)
            {
                throw new WMDMDataException("There is missing document header information");
            }

            return headerRow;
        }

        public string getHeaderValue(String fieldName)
        {
            // Always reads row 0, so an empty header table throws ArgumentException and a missing
            // one throws NavConfigurationException.
            return getTableCellValue(HeaderTable, 0, fieldName);
        }

        public string getTableCellValue(String tableName, int row, String fieldName)
        {
            NavTable navTable = getTableByName(tableName);
            return getTableCellValue(navTable, row, fieldName);
        }

        /// <summary>
        /// A null table yields String.Empty, not an exception. A DBNull cell also becomes
        /// String.Empty through Convert.ToString.
        /// </summary>
        public string getTableCellValue(NavTable navTable, int row, String fieldName)
        {
            string value = String.Empty;

            if (null != navTable)
            {
                if (row >= navTable.Rows.Count)
                {
                    throw new System.ArgumentException(String.Format("There is no row position {0} in the table [{1}]", row, navTable.TableName));
                }

                if (false == navTable.Columns.Contains(fieldName))
                {
                    throw new NavConfigurationException(String.Format("There is no column [{0}] in the table [{1}]", fieldName, navTable.TableName));
                }

                value = Convert.ToString(navTable.Rows[row][fieldName]);
            }

            return value;
        }

        public NavTable getTableByName(String tableName)
        {
            return getTableByName(tableName, /*useFirstTable=*/ false);
        }

        public NavTable getTableByName(String[] tableNames)
        {
            return getTableByName(tableNames, /*useFirstTable=*/ false);
        }

        public NavTable getTableByName(String tableName, bool useFirstTable)
        {
            return getTableByName(new string[] { tableName }, useFirstTable);
        }

        public NavTable getTableByName(String[] tableNames, bool useFirstTable)
        {
            return getTableByName(tableNames, useFirstTable, /*throwIfNotFound*/ true);
        }

        /// <summary>
        /// Requested names take priority over the first-table fallback. With useFirstTable and an
        /// empty DataSet, control falls to the not-found branch.
        /// </summary>
        public NavTable getTableByName(String[] tableNames, bool useFirstTable, bool throwIfNotFound)
        {
            NavTable navTable = null;

            //  Give priority to the requested table names.
            foreach (String tableName in tableNames)
            {
                // Each requested name is lowercased before the lookup.
                string tableNameToLower = tableName.ToLower();

                if (Tables.Contains(tableNameToLower))
                {
                    navTable = (NavTable)Tables[tableNameToLower];
                    break;
                }
            }

            //  Otherwise, return the first table in the DataSet.
            if (null == navTable)
            {
                if (useFirstTable && Tables.Count > 0)
                {
                    // If the first table is a plain DataTable, the cast yields null and no
                    // exception is thrown, even with throwIfNotFound.
                    navTable = Tables[0] as NavTable; //  Better not be a plain DataTable.
                }
                else
                {
                    if (throwIfNotFound)
                    {
                        // The message names only the first requested name, even when several were
                        // tried.
                        throw new NavConfigurationException(String.Format("There is no table by the name of [{0}]", tableNames[0]));
                    }
                }
            }

            return navTable;
        }

        public NavTable HeaderTable
        {
            get
            {
                return GetHeaderTable(true);
            }
        }

        public NavTable GetHeaderTable(bool throwError)
        {
            // Passes throwIfNotFound as false so that a missing table raises the localized message
            // below instead of the generic one.
            NavTable navTable = getTableByName(headerTableNames, false, false);

            if (navTable == null && throwError)
            {
                throw new NavConfigurationException(resn.common_could_not_load_document);
            }

            return navTable;
        }

        public NavTable GetOrAddHeaderTable()
        {
            // The new table is named "header" so that later lookups through headerTableNames find
            // it. It has no columns or rows.
            NavTable navTable = getTableByName(headerTableNames, false, false);
            if (null == navTable)
            {
                navTable = new NavTable();
                navTable.TableName = "header";
                Tables.Add(navTable);
            }
            return navTable;
        }

        public NavTable LineTable
        {
            get
            {
                // Throws NavConfigurationException when no line table exists; HasLineTable
                // performs the same check without throwing.
                return getTableByName(lineTableNames);
            }
        }

        public bool HasLineTable
        {
            get
            {
                NavTable lineTable = getTableByName(lineTableNames, /*useFirstTable=*/false, /*throwIfNotFound=*/false);
                return (null != lineTable);
            }
        }

        public NavTable ItemTable
        {
            get
            {
                return getTableByName(itemTableNames);
            }
        }

        public static NavDataSet normalize(String xmlData, bool scanned)
        {
            return normalize(xmlData, scanned, /*addScannedColumn*/true);
        }

        public static NavDataSet normalize(String xmlData, bool scanned, bool addScannedColumn)
        {
            NavDataSet navDataSet = new NavDataSet();

            try
            {
                XmlDocument doc = new XmlDocument();

                try
                {
                    DateTime prev = DateTime.Now;
                    doc.LoadXml(xmlData);
                    DateTime next = DateTime.Now;
                    Loggy.LogErrorFormat("load xml time [{0}]", (next - prev).TotalMilliseconds);
                }
                catch (XmlException ex)
                {
                    // The check reads the text as a fragment and counts its top-level elements. A
                    // wrapper root lets sibling fragments load, and getStandardTables then finds
                    // their tables through its descendant searches.
                    if (HasMultipleRoots(xmlData))
                    {
                        // xmlData is reassigned, so the error log below shows the wrapped text.
                        xmlData = "<wrapper>" + xmlData + "</wrapper>";
                        doc.LoadXml(xmlData);
                    }
                    else
                    {
                        throw;
                    }
                }

                XmlNodeList tableNodes = NavDataSet.getStandardTables(doc);

                // An XML reply with no recognisable tables produces an empty NavDataSet, not an
                // error.
                if (null != tableNodes && tableNodes.Count > 0)
                {
                    foreach (XmlElement tnode in tableNodes)
                    {
                        navDataSet.Tables.Add(NavTable.normalize(tnode, scanned, addScannedColumn));
                    }
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.ErrorFormat("normalize XML Error [{0}]",ex);
                Loggy.Log.ErrorFormat("normalize XML Data [{0}]", xmlData);

                // Any failure while logging the position is swallowed so that the original
                // exception is still rethrown.
                try
                {
                    if (ex is XmlException)
                    {
                        // LinePosition counts within a line but is used here as an index into the
                        // whole string.
                        int pos = (ex as XmlException).LinePosition;
                        Loggy.Log.ErrorFormat("position char is  [{0}] [{1}]", xmlData[pos], xmlData.Substring(pos));
                    }
                }
                catch { }

                throw;
            }
            return navDataSet;
        }

        internal static bool HasMultipleRoots(String xmlData)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            int roots = 0;
            try
            {
                using (XmlReader reader = XmlReader.Create(new System.IO.StringReader(xmlData), settings))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Depth == 0 && ++roots > 1)
                            return true;
                    }
                }
            }
            catch (XmlException) { }
            return false;
        }

        /// <summary>
        /// Patterns are tried from most to least specific, and the first non-empty result wins. A
        /// document that matches an early pattern never reaches the broader searches below.
        /// </summary>
        public static XmlNodeList getStandardTables(XmlNode searchRoot)
        {
            // Relative to a document node, this only matches a DATASET root element.
            XmlNodeList tableNodes = searchRoot.SelectNodes("DATASET/TABLE");

            if (null == tableNodes || (null != tableNodes && tableNodes.Count <= 0))
            {
                //  maybe there is a wrapper around it.
                tableNodes = searchRoot.SelectNodes("//DATASET/TABLE");
            }

            //  some other NAV XML messaging syntax "LIST"
            if (null == tableNodes || (null != tableNodes && tableNodes.Count <= 0))
            {
                tableNodes = searchRoot.SelectNodes("LIST");
            }

            if (null == tableNodes || (null != tableNodes && tableNodes.Count <= 0))
            {
                //  maybe there is a wrapper around it.
                tableNodes = searchRoot.SelectNodes("//LIST");
            }

            if (null == tableNodes || (null != tableNodes && tableNodes.Count <= 0))
            {
                //  maybe there is a wrapper around it.
                tableNodes = searchRoot.SelectNodes("//TABLE");
            }

            if (null == tableNodes || (null != tableNodes && tableNodes.Count <= 0))
            {
                //  maybe there is a wrapper around it.
                tableNodes = searchRoot.SelectNodes("//*[self::PARENT or self::CHILD]");
            }

            return tableNodes;
        }

        public string GetHeaderDocumentNumber()
        {
            // Throws if the header table or its first row is missing.
            return NavTable.GetDocument(GetHeaderRow());
        }
    }
}
