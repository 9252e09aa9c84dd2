/*
 * Builds a DataTable from server XML and reads and writes its rows through lists of alternative
 * column names. The static normalize method creates one column per column definition found by
 * getStandardColumns, can add a hidden Scanned column, and then calls createRow for each row node
 * that getStandardRows finds. createRow maps each field element to a column by the column's
 * "index" extended property, or by name, and converts the text to the column's type. It also files
 * the row's reservation entries under the row's line number in a per-table dictionary. Later
 * replies go through updateRows, which matches incoming lines to existing rows by line number and
 * then updates, creates or replaces their reservations. The static getters and setters try each
 * alias in a list in order and use the first one the row's table has.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Data;
using System.Reflection;
using System.ComponentModel;
using System.Text;
using SOLRIFEN.WMDM.Common.Troubleshoot;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Decisions;
using SOLRIFEN.WMDM.Common.LicensePlating;

namespace SOLRIFEN.WMDM.Common {
    /// <summary>
    /// Column metadata lives in each DataColumn's ExtendedProperties: "index" ties XML field
    /// numbers to columns, "editor" and "editoroptions" drive the editor control type, and
    /// "visible" and "width" are read and changed by the visibility helpers. An instance also owns
    /// the reservation entries of its lines, keyed by line number.
    /// </summary>
    public class NavTable : DataTable
    {
        #region Triggers
        private static string[] lineNoColumns;
        /// <summary>
        /// A List copy of lineNoColumns made in the static constructor. updateRows and both
        /// GetLineNo overloads read this list, so changing its contents changes how every table
        /// finds line numbers, while the private array keeps its original order.
        /// </summary>
        public static List<string> LineNoColumns;
        /// <summary>
        /// Each alias array names the columns that can hold one logical field, in priority order.
        /// Lookups use the first name the row's table actually has, so moving an entry earlier
        /// changes which column wins when a table has several. All arrays are assigned once in the
        /// static constructor. They are public mutable fields, so replacing or editing one affects
        /// lookups for every table.
        /// </summary>
        public static string[] variantColumns;
        public static string[] unitOfMeasureColumns;
        public static string[] ItemColumns;
        public static string[] consumedItemColumns;
        public static string[] binColumns;
        public static string[] placeBinColumns;
        public static string[] takeBinColumns;
        public static string[] transferFromColumns;
        public static string[] transferToColumns;
        public static string[] lotColumns;
        public static string[] consumedLotColumns;
        public static string[] serialColumns;
        public static string[] consumedSerialColumns;
        public static string[] quantityColumns;
        public static string[] quantityToReceiveColumns;
        public static string[] quantityReceivedColumns;
        public static string[] quantityRemainingColumns;
        public static string[] quantityRequiredColumns;
        public static string[] locationColumns;
        public static string[] placeLocationColumns;
        public static string[] lotWarehouseTrackColumns;
        public static string[] serialWarehouseTrackColumns;
        public static string[] lotSpecificTrackColumns;
        public static string[] serialSpecificTrackColumns;
        /// <summary>
        /// Unlike the single-name warehouse and specific tracking lists, this list and
        /// anyLotTrackingColumns are passed to GetTrackingDetail with
        /// ItemCheckColumnBehavior.CheckAllColumns rather than FirstMatch.
        /// </summary>
        public static string[] anySerialTrackingColumns;
        public static string[] anyLotTrackingColumns;
        public static string[] ItemTrackingCodeColumns;
        public static string[] shelfColumns;
        public static string[] tagColumns;
        public static string[] licensePlateColumns;
        public static string[] pointOfSaleColumns;
        public static string[] DocumentColumns;
        public static string[] SourceColumns;
        /// <summary>
        /// From here on most arrays hold a single column name. They still go through the same
        /// first-match lookup, so a table without that column makes the getter return its default
        /// instead of throwing.
        /// </summary>
        public static string[] CurrentItemCount;
        public static string[] CurrentNetWeight;
        public static string[] CurrentGrossWeight;
        public static string[] WeightUOM;
        public static string[] ShipmentDate;
        public static string[] ShipmentNo;
        public static string[] ShipmentItemCount;
        public static string[] ShipmentNetWeight;
        public static string[] ShipmentGrossWeight;
        public static string[] ShipmentCubage;
        public static string[] ShipmentTrackingNo;
        public static string[] PackageTrackingNo;
        public static string[] EdiStatus;
        public static string[] EdiSentDate;
        public static string[] ColLength;
        public static string[] ColWidth;
        public static string[] ColHeight;
        public static string[] ShipmentLength;
        public static string[] ShipmentWidth;
        public static string[] ShipmentHeight;
        public static string[] CurrentCubage;
        public static string[] LPDimensionUOM;
        public static string[] SPDimensionUOM;
        public static string[] CubageUOM;
        public static string[] MaxWeight;
        public static string[] MinWeight;
        public static string[] MaxCubage;
        public static string[] MinCubage;
        public static string[] UomCode;
        public static string[] QtyPerUOM;
        public static string[] OperationNoColumns;
        public static string[] NextOperationNoColumns;
        public static string[] TimeUOMColumns;
        public static string[] ExpirationDateColumns;
        public static string[] QuantityToShipColumns;
        public static string[] ExpectedQuantityColumns;
        public static string[] MessageColumns;
        public static string[] LevelColumns;
        public static string[] WMDMUOMCategoryColumns;
        public static string[] UsedColumns;
        public static string[] QuantityToProcessColumns;
        public static string[] StatusColumns;
        public static string[] ItemQuantityCountColumns;
        public static string[] SourceDocumentColumns;
        public static string[] UnbuildOnReceiptColumns;
        public static string[] BarcodeColumns;
        public static string[] CatchAlternateQtyColumns;
        public static string[] AltQuantityColumns;
        public static string[] AltUOMColumns;
        public static string[] ScannedQuantityColumns;
        public static string[] ScannedUOMColumns;
        public static string[] LPLineNoColumns;
        public static string[] SourceLineNoColumns;

        /// <summary>
        /// Maps a line number to the reservation entries received for that line, in arrival order.
        /// createRow keys entries by the value that GetLineNo reads from the new row. updateRow
        /// keys them by the line number it is given, and clearReservations removes the whole list
        /// for a line.
        /// </summary>
        protected Dictionary<int, List<ReservationEntry>> reservationEntries = new Dictionary<int, List<ReservationEntry>>();
        /// <summary>
        /// Starts true, so a NavTable built with the constructor writes and reads a "Scanned"
        /// column and therefore needs one. Only normalize sets it from its addScannedColumn
        /// argument.
        /// </summary>
        private bool hasScannedColumn = true;
        #endregion

        #region  Behaviour
        /// <summary>
        /// Returns the field itself, not a copy, so any change a caller makes to the dictionary or
        /// its lists is seen by every later reservation lookup on this table.
        /// </summary>
        public Dictionary<int, List<ReservationEntry>> ReservationEntriesByLine { 
            get {
                return reservationEntries;
            } 
        }

        public bool HasScannedColumn {
            get {
                return hasScannedColumn;
            }
        }


        /// <summary>
        /// Writes the value into the first listed column the row's table has and returns whether
        /// one was found. The Decimal and Int variants below work the same way through
        /// SetObjectValue.
        /// </summary>
        public static bool SetStringValue(DataRow row, string[] possibleColumns, string value)
        {
            return SetObjectValue(row, possibleColumns, Convert.ToString(value));
        }

        public static bool SetDecimalValue(DataRow row, string[] possibleColumns, decimal value)
        {
            return SetObjectValue(row, possibleColumns, Convert.ToDecimal(value));
        }

        public static bool SetIntValue(DataRow row, string[] possibleColumns, int value)
        {
            return SetObjectValue(row, possibleColumns, Convert.ToInt32(value));
        }

        /// <summary>
        /// Column names are gathered into a List&lt;string&gt; and compared with List.Contains,
        /// which is an exact ordinal match, whereas the getters use Columns.Contains. Only the
        /// first matching alias is written, even when the table has several of them. With no match
        /// the row is left unchanged and false is returned.
        /// </summary>
        public static bool SetObjectValue(DataRow row, string[] possibleColumns, object value)
        {

            bool success = false;
            List<string> allColumns = new List<string>();
            foreach (DataColumn col in row.Table.Columns) {
                allColumns.Add(col.ColumnName);
            }
            foreach (string sp in possibleColumns) {
                if (allColumns.Contains(sp)) {
                    row[sp] = value;
                    success = true;
                    break;
                }
            }
            return success;
        }

        /// <summary>
        /// Returns null when the row is null or none of the aliases is a column. Otherwise it
        /// returns the raw cell of the first alias present, which can be DBNull.Value rather than
        /// null, and the callers handle that case.
        /// </summary>
        public static object GetObjectValue(DataRow row, string[] possibleColumns)
        {

            object obj = null;

            if (null != row)
            {
                foreach (string column in possibleColumns)
                {
                    if (row.Table.Columns.Contains(column))
                    {
                        obj = row[column];
                        break;
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Unlike GetObjectValue, this dereferences row.Table without a null check, so a row must
        /// be supplied. Returns null when no alias matches.
        /// </summary>
        public static DataColumn GetDataColumn(DataRow row, string[] possibleColumns)
        {

            DataColumn dataColumn = null;

            foreach (string column in possibleColumns)
            {
                if (row.Table.Columns.Contains(column))
                {
                    dataColumn = row.Table.Columns[column];
                    break;
                }
            }


            return dataColumn;
        }

        /// <summary>
        /// Returns an empty string when no alias matches. Convert.ToString also turns DBNull.Value
        /// into an empty string, so an empty cell and a missing column look the same to callers.
        /// </summary>
        public static string GetStringValue(DataRow row, params string[] possibleColumns)
        {
            string val = string.Empty;
            object obj = GetObjectValue(row, possibleColumns);
            if (null != obj)
            {
                val = Convert.ToString(obj);
            }
            return val;
        }

        public static int GetIntValue(DataRow row, string column) {
            return GetIntValue(row, new string[] { column });
        }

        /// <summary>
        /// Returns -1 for a null row or a missing column, and also when the cell's text is not a
        /// number. Only FormatException is mapped to -1, so other conversion failures still reach
        /// the caller. A stored -1 cannot be told apart from "not found".
        /// </summary>
        public static int GetIntValue(DataRow row, string[] possibleColumns)
        {
            int val = -1;
            object obj = GetObjectValue(row, possibleColumns);
            if (null != obj)
            {
                try
                {
                    val = Convert.ToInt32(obj);
                }
                catch (FormatException)
                {
                    val = -1;
                }
            }
            return val;
        }

        public static decimal GetDecimalValue(DataRow row, string column) {
            return GetDecimalValue(row, new string[] { column });
        }

        /// <summary>
        /// Uses -1 as the "not found or unparsable" value, as GetIntValue does. Cells already typed
        /// as decimal, double or float are converted directly. Anything else goes through its
        /// string form.
        /// </summary>
        public static decimal GetDecimalValue(DataRow row, string[] possibleColumns)
        {
            decimal val = -1;
            object obj = GetObjectValue(row, possibleColumns);
            if (null != obj)
            {
                try
                {
                    if(obj is decimal) {
                        val = Convert.ToDecimal(obj);
                    }else if(obj is double) {
                        val = Convert.ToDecimal(obj);
                    }else if(obj is float) {
                        val = Convert.ToDecimal(obj);
                    } else {
                        // Strings and other types are parsed by
                        // CommonFunctions.GetMultiLanguageDecimal. Only a FormatException thrown
                        // from it is turned into -1.
                        val = CommonFunctions.GetMultiLanguageDecimal(Convert.ToString(obj));
                    }
                }
                catch (FormatException)
                {
                    val = -1;
                }
            }
            return val;
        }

        public static bool GetBoolValue(DataRow row, string column){
            return GetBoolValue(row, new string[] { column });
        }

        /// <summary>
        /// Returns false when the column is missing, when the row is null, or when
        /// ConvertToBoolFromObject throws any exception at all.
        /// </summary>
        public static bool GetBoolValue(DataRow row, string[] possibleColumns)
        {
            bool val = false;
            object obj = GetObjectValue(row, possibleColumns);
            if (null != obj)
            {
                try
                {
                    val = CommonFunctions.ConvertToBoolFromObject(obj);
                }
                catch (Exception)
                {
                    val = false;
                }
            }
            return val;
        }

        /// <summary>
        /// Finds the column whose "index" extended property equals the given number. The scan
        /// throws as soon as it meets a column without "index" before a match, so every column up
        /// to the match must carry one. If none matches, the number is used as a zero-based
        /// position as long as it is below the column count. For example, index 4 on a table whose
        /// index properties are 0 to 3 returns null only when there are four or fewer columns.
        /// </summary>
        public DataColumn findColumnByIndex(int index) {
            DataColumn found = null;
            foreach (DataColumn column in base.Columns) {
                if (!column.ExtendedProperties.ContainsKey("index")) {
                    throw new ArgumentException(string.Format("Configuration error.  Column [{0}] is missing index.",column.ColumnName));
                }
                // The property is stored as an object and compared as an int, so "7" and 7 both
                // match index 7.
                int fieldIndex = Convert.ToInt32(column.ExtendedProperties["index"]);
                if (fieldIndex == index) {
                    found = column;
                    break;
                }
            }


            // The positional fallback lets XML that numbers fields by position work for columns
            // whose stored index values differ from their positions.
            if (null == found) {
                if (index < base.Columns.Count) {
                    found = base.Columns[index];
                }
            }

            return found;
        }

        /// <summary>
        /// Tries the names in order and returns the first non-negative result. With no match, or an
        /// empty array, it returns -1.
        /// </summary>
        public int getColumnIndexByName(string[] possibleColumns) {
            int iColumnIndex = -1;
            foreach(string possibleColumn in possibleColumns){
                iColumnIndex = getColumnIndexByName(possibleColumn);
                if(iColumnIndex >= 0){
                    break;
                }
            }
            return iColumnIndex;
        }

        /// <summary>
        /// Returns the column's "index" extended property, not its position in Columns.
        /// Convert.ToInt32 of a missing (null) property gives 0, so a named column without an index
        /// resolves to field 0.
        /// </summary>
        public int getColumnIndexByName(string fieldName) {
            int iColumnIndex = -1;
            if (base.Columns.Contains(fieldName))
            {
                DataColumn column = base.Columns[fieldName];
                iColumnIndex = Convert.ToInt32(column.ExtendedProperties["index"]);
            }
            return iColumnIndex;
        }

        /// <summary>
        /// Builds one row from a row node. Every field element found by getStandardFields must
        /// resolve to a column, or an XmlException is thrown and nothing is added to Rows. Values
        /// are converted by column type, the Scanned flag is set if the table has that column, and
        /// the row is added. Only after that are the line's reservation entries stored, keyed by
        /// the line number now readable from the row. For example, &lt;F i="2"&gt;10000&lt;/F&gt;
        /// fills the column with index 2, and a line-number value of 10000 makes its reservations
        /// go under key 10000.
        /// </summary>
        public DataRow createRow(XmlNode xnLine, bool bScanned)
        {

            DataRow row = this.NewRow();

            DateTime createRowSetupStart = DateTimePrecisely.Now;
            XmlNodeList elementList = getStandardFields(xnLine);
            DateTime createRowSetupFinished = DateTimePrecisely.Now;
            DateTime startFieldLoop = DateTimePrecisely.Now;
            DateTime endTime;
            int count = elementList.Count;
            for (int i = 0; i < count; i++)
            {
                DateTime start = DateTimePrecisely.Now;
                XmlElement xeField = elementList[i] as XmlElement;
                int columnIndex = 0;
                bool indexAssigned = true;
                // "i" takes precedence over "n". A field with neither attribute, or with an empty
                // value, stops the whole row with an XmlException.
                string indexAttribType = "i";
                if (!xeField.HasAttribute(indexAttribType))
                {
                    indexAttribType = "n";
                    if (!xeField.HasAttribute(indexAttribType))
                    {
                        throw new XmlException("Missing 'i' or 'n' attribute in field definition." + xeField.OuterXml);
                    }
                }
                string indexAttrib = xeField.GetAttribute(indexAttribType);
                string colName = "";
                if (String.IsNullOrEmpty(indexAttrib))
                {
                    throw new XmlException("Index attribute is missing." + xeField.OuterXml);
                }


                // Numeric text is used as a column index. Text that does not parse, such as
                // i="Line No." or n="Line No.", falls through to lookup by name instead.
                try
                {
                    columnIndex = Convert.ToInt32(indexAttrib);
                }
                catch (FormatException)
                {
                    indexAssigned = false;
                }

                // The name lookup tries the attribute's own text first and then the "c" attribute.
                // For example, <F n="Qty" c="Quantity"> resolves to the "index" property of
                // whichever of those two columns exists, trying "Qty" first.
                if (!indexAssigned)
                {
                    colName = xeField.GetAttribute("c");
                    List<string> names = new List<string>();
                    if (!String.IsNullOrEmpty(indexAttrib)) names.Add(indexAttrib);
                    if (!String.IsNullOrEmpty(colName)) names.Add(colName);
                    columnIndex = getColumnIndexByName(names.ToArray());
                }
                DateTime middle = DateTimePrecisely.Now;

                DataColumn column = this.findColumnByIndex(columnIndex);
                DateTime middle2 = DateTimePrecisely.Now;

                // The whole line and field XML are logged before throwing, so the log shows which
                // field failed to resolve.
                if (null == column) {
                    if(!(null == xnLine)){
                        Loggy.Log.ErrorFormat(" XML line [{0}]", xnLine.OuterXml);
                    }
                    if (!(null == xeField)) {
                        Loggy.Log.ErrorFormat(" XML field [{0}]", xeField.OuterXml);
                    }

                    throw new XmlException(
                        string.Format(
                            resn.common_dataset_field_missing,
                            columnIndex
                            ));
                }

                // Text is converted according to the column's DataType: bool through
                // ConvertToBool, decimal and double through the server-format parsers, and
                // everything else is stored as the raw InnerText.
                if (column.DataType == typeof(bool))
                    row[column.ColumnName] = CommonFunctions.ConvertToBool(xeField.InnerText);
                else {
                    if (column.DataType == typeof(decimal))
                    {
                        row[column.ColumnName] = CommonFunctions.GetNAVServerFormatDecimal(xeField.InnerText);
                    }else if(column.DataType == typeof(double)){
                        row[column.ColumnName] = CommonFunctions.GetNAVServerFormatDouble(xeField.InnerText);
                    }else{
                        row[column.ColumnName] = xeField.InnerText;
                    }
                }
                endTime = DateTimePrecisely.Now;
            }

            DateTime doneCreatingSetup = DateTimePrecisely.Now;
            // normalize only adds the "Scanned" column when addScannedColumn is true and stores
            // that choice in hasScannedColumn, so this write happens only when the column exists.
            if (this.hasScannedColumn)
            {
                row["Scanned"] = bScanned;
            }
            DateTime scanColumnAdded = DateTimePrecisely.Now;
            // The row must be in the table before GetLineNo reads it. A row without any
            // line-number column gives -1, so all of its reservations go under key -1.
            this.Rows.Add(row);
            DateTime rowAdded = DateTimePrecisely.Now;
            XmlNodeList reservations = getStandardReservationEntries(xnLine);
            DateTime getResList = DateTimePrecisely.Now;
            foreach (XmlNode xnReservation in reservations)
            {
                addReservationEntry(GetLineNo(row), xnReservation);
            }
            DateTime loopReservations = DateTimePrecisely.Now;
            return row;
        }

        /// <summary>
        /// Finds the row nodes under a table element. A "wrapper" child, if present, becomes the
        /// search root. Each listed path is tried in turn and the first one that yields at least
        /// one node wins, so a root holding both direct R children and LINES/R uses only the direct
        /// ones.
        /// </summary>
        public static XmlNodeList getStandardRows(XmlNode InputSearchRoot)
        {
            XmlNodeList rows = null;
            XmlNode searchRoot = InputSearchRoot.SelectSingleNode("wrapper");
            if (searchRoot == null)
            {
                searchRoot = InputSearchRoot;
            }
            // SelectNodes returns an empty list rather than null when nothing matches, so the
            // Count test is what moves the search on to the next path.
            rows = searchRoot.SelectNodes("R");
            if (null == rows || (rows != null && rows.Count <= 0))
            {
                rows = searchRoot.SelectNodes("ROWS/R");
            }
            if (null == rows || (rows != null && rows.Count <= 0))
            {
                rows = searchRoot.SelectNodes("LINES/R");
            }
            if (null == rows || (rows != null && rows.Count <= 0))
            {
                rows = searchRoot.SelectNodes("LIST/R");
            }
            if (null == rows || (rows != null && rows.Count <= 0))
            {
                rows = searchRoot.SelectNodes("TABLE/ROWS/R");
            }
            if (null == rows || (rows != null && rows.Count <= 0))
            {
                rows = searchRoot.SelectNodes("DATASET/TABLE/ROWS/R");
            }

            if (null == rows || (rows != null && rows.Count <= 0))
            {
                rows = searchRoot.SelectNodes("LINES/L");
            }
            if (null == rows || (rows != null && rows.Count <= 0))
            {
                // As a last resort a root named exactly PARENT supplies all its child nodes as
                // rows. Otherwise the empty result of the LINES/L query is returned.
                if (searchRoot.Name.Equals("PARENT"))
                {
                    rows = searchRoot.ChildNodes;
                }
            }
            return rows;
        }

        /// <summary>
        /// Finds a row's field elements by trying the listed paths in order. The final ".//F"
        /// accepts F elements at any depth below the row when none of the fixed paths match.
        /// </summary>
        public static XmlNodeList getStandardFields(XmlNode searchRoot)
        {
            XmlNodeList fields = searchRoot.SelectNodes("FIELDS/F");

            if (fields == null || (fields != null && fields.Count <= 0))
            {
                fields = searchRoot.SelectNodes("F");
            }
            if (fields == null || (fields != null && fields.Count <= 0))
            {
                fields = searchRoot.SelectNodes("R/F");
            }
            if (fields == null || (fields != null && fields.Count <= 0))
            {
                fields = searchRoot.SelectNodes("L/FIELDS/F");
            }
            if (fields == null || (fields != null && fields.Count <= 0))
            {
                fields = searchRoot.SelectNodes("DOCUMENT/PARENT/FIELDS/F");
            }
            if (fields == null || (fields != null && fields.Count <= 0))
            {
                fields = searchRoot.SelectNodes(".//F");
            }
            return fields;
        }

        /// <summary>
        /// Prefers the parent column definitions under DOCUMENT/PARENT/COLS. When there are none,
        /// it falls back to the general search in getStandardColumns.
        /// </summary>
        public static XmlNodeList getStandardParentColumns(XmlNode searchRoot)
        {
            XmlNodeList columns = searchRoot.SelectNodes("DOCUMENT/PARENT/COLS/C");
            if ((null == columns || columns.Count <= 0))
            {
                columns = getStandardColumns(searchRoot);
            }
            return columns;
        }

        /// <summary>
        /// Works like getStandardParentColumns, but for DOCUMENT/CHILD/COLS. Both fall back to the
        /// same general search.
        /// </summary>
        public static XmlNodeList getStandardChildColumns(XmlNode searchRoot)
        {
            XmlNodeList columns = searchRoot.SelectNodes("DOCUMENT/CHILD/COLS/C");
            if ((null == columns || columns.Count <= 0))
            {
                columns = getStandardColumns(searchRoot);
            }
            return columns;
        }

        /// <summary>
        /// Tries relative paths first: COLS/C, then direct C children, then TABLE/COLS/C.
        /// </summary>
        public static XmlNodeList getStandardColumns(XmlNode searchRoot)
        {
            XmlNodeList columns = searchRoot.SelectNodes("COLS/C");
            if ((null == columns || columns.Count <= 0))
            {
                columns = searchRoot.SelectNodes("C");
            }
            if (null == columns || (columns != null && columns.Count <= 0))
            {
                columns = searchRoot.SelectNodes("TABLE/COLS/C");
            }
            if (null == columns || (columns != null && columns.Count <= 0))
            {
                // "//C" is an absolute XPath, so this last fallback collects C elements from the
                // whole owning document, not only from below searchRoot.
                columns = searchRoot.SelectNodes("//C");
            }
            return columns;
        }

        /// <summary>
        /// Finds reservation LINE elements under a row, trying the listed paths in order. The last
        /// fallback takes any direct LINE children of the row.
        /// </summary>
        public static XmlNodeList getStandardReservationEntries(XmlNode searchRoot)
        {
            XmlNodeList reservationEntries = searchRoot.SelectNodes("RESERVATION_ENTRIES/LINE");
            if (null == reservationEntries || (reservationEntries != null && reservationEntries.Count <= 0))
            {
                reservationEntries = searchRoot.SelectNodes("FIELDS/RESERVATION_ENTRIES/LINE");
            }
            if (null == reservationEntries || (reservationEntries != null && reservationEntries.Count <= 0))
            {
                reservationEntries = searchRoot.SelectNodes("RE/LINE");
            }
            if (null == reservationEntries || (reservationEntries != null && reservationEntries.Count <= 0))
            {
                reservationEntries = searchRoot.SelectNodes("FIELDS/RE/LINE");
            }
            if (null == reservationEntries || (reservationEntries != null && reservationEntries.Count <= 0))
            {
                reservationEntries = searchRoot.SelectNodes("L/RESERVATION_ENTRIES/LINE");
            }
            if (null == reservationEntries || (reservationEntries != null && reservationEntries.Count <= 0))
            {
                reservationEntries = searchRoot.SelectNodes("LINE");
            }
            return reservationEntries;
        }

        /// <summary>
        /// Fills every alias array before any static member is used. Within each array the order
        /// decides which column wins when a table has several of the names.
        /// </summary>
        static NavTable()
        {
            lineNoColumns = new string[] {
                "Line No.",
                "Line",
                "line_number",
                "line no"
            };

            LineNoColumns = new List<string>(lineNoColumns);

            variantColumns = new string[] { "variant_code" //3.70
                , "variant" //3.60
                , "variant code" //3.70
            };

            unitOfMeasureColumns = new string[] { 
                "uom"//old hacked
                , "unit of measure code" //3.70
                , "unit of measure"
                , "UOM"
                , "Unit of Measure"
                , "Unit of Measure Code"
            };

            // "No." is the last item alias and also the last document alias, so on a table whose
            // only match is "No.", GetItem and GetDocument read the same column.
            ItemColumns = new string[] { 
                "Item No."
                , "item"//old hacked
                , "item_number" //3.70
                , "Item #" // 3.70.25278
                , "No."
            };

            // Lists the consumed-item column first and then the plain item names. A row without
            // "Cons. Item No." therefore reports its ordinary item through GetConsumedItem.
            consumedItemColumns = new string[] { 
                "Cons. Item No."
                , "item_number"
                , "Item No."
                , "item"
                , "item_number" //3.70
                , "Item #" // 3.70.25278
                , "No."
            };


            // Ends with a transfer column, so GetBin on a transfer line that has no plain bin
            // column reads that column instead.
            binColumns = new string[] { 
                "Bin Code"
                , "Bin"
                , "bin_code"
                /***** 
                * Transfer lines only
                 *****/
                , "Transfer-To Bin Code"
            };

            placeBinColumns = new string[] { 
                "New Bin Code"
                , "New Bin"
                , "new_bin_code"
                , "To Bin Code" //LEGACY
            };

            takeBinColumns = new string[] { 
                "From Bin Code"
            };

            transferFromColumns = new string[] { 
                "Transfer-from Bin Code"
            };

            transferToColumns = new string[] { 
                "Transfer-to Bin Code"
            };

          

            lotColumns = new string[] { 
                "Lot No.",
                "Lot",
                "lot_no",
                /*** 
                 * the lot no field varies by xsd version
                 * lot_number is 3.60 and should be depricated in favor of
                 * Lot No//lot_no
                 * ***/
                "Lot No",
                "lot_number"
            };

            // Like consumedItemColumns, this falls back to the ordinary lot names after the
            // consumed ones. consumedSerialColumns does the same for serials.
            consumedLotColumns = new string[] {
                "Cons. Lot No.",
                "cons_lot_number",
                "Lot No.",
                "Lot",
                "lot_no",
                "Lot No"
            };

            serialColumns = new string[] { 
                "Serial No.",
                "Serial",
                "serial_no",
                /*** 
                 * the serial no field varies by xsd version
                 * serial_number is 3.60 and should be depricated in favor of
                 * serial_no
                 * ***/
                "Serial No",
                "serial_number"
            };

            consumedSerialColumns = new string[] {
                "Cons. Serial No.",
                "cons_serial_number",
                "Serial No.",
                "Serial",
                "serial_no",
                "Serial No"
            };

            quantityColumns = new string[] { 
                "Quantity",
                "qty"
            };

            quantityToReceiveColumns = new string[] {
                "Qty. to Receive"
            };


            quantityReceivedColumns = new string[] {
                "Qty. Received",
                "Quantity Received"
            };

            quantityRemainingColumns = new string[] {
                "Remaining Quantity"
            };


            quantityRequiredColumns = new string[] { 
                "Quantity Required",
                "qty_req"
            };

            locationColumns = new string[] { 
                "Location Code",
                "Location",
                "location_code",
                /*** 
                 * the location field varies by xsd version
                 * special case LocationCode option for receipt lines.
                 * ***/
                "loc_code"
            };

            placeLocationColumns = new string[] { 
                "New Location Code",
                "new_location",
                "new_location_code"
            };

            lotWarehouseTrackColumns = new string[]{
                    "Lot Warehouse Tracking"
            };

            serialWarehouseTrackColumns = new string[]{
                "SN Warehouse Tracking"
            };

            lotSpecificTrackColumns = new string[]{
                "Lot Specific Tracking"
            };

            serialSpecificTrackColumns = new string[]{
                "SN Specific Tracking"
            };

            anySerialTrackingColumns = new string[] {
                "SN Specific Tracking",
                "SN Warehouse Tracking",
                "SN Purchase Inbound Tracking",
                "SN Purchase Outbound Tracking",
                "SN Sales Inbound Tracking",
                "SN Sales Outbound Tracking",
                "SN Pos. Adjmt. Inb. Tracking",
                "SN Pos. Adjmt. Outb. Tracking",
                "SN Neg. Adjmt. Inb. Tracking",
                "SN Neg. Adjmt. Outb. Tracking",
                "SN Transfer Tracking",
                "SN Manuf. Inbound Tracking",
                "SN Manuf. Outbound Tracking",
                "SN Assembly Inbound Tracking",
                "SN Assembly Outbound Tracking"
            };

            anyLotTrackingColumns = new string[] {
                "Lot Specific Tracking",
                "Lot Warehouse Tracking",
                "Lot Purchase Inbound Tracking",
                "Lot Purchase Outbound Tracking",
                "Lot Sales Inbound Tracking",
                "Lot Sales Outbound Tracking",
                "Lot Pos. Adjmt. Inb. Tracking",
                "Lot Pos. Adjmt. Outb. Tracking",
                "Lot Neg. Adjmt. Inb. Tracking",
                "Lot Neg. Adjmt. Outb. Tracking",
                "Lot Transfer Tracking",
                "Lot Manuf. Inbound Tracking",
                "Lot Manuf. Outbound Tracking",
                "Lot Assembly Inbound Tracking",
                "Lot Assembly Outbound Tracking"
            };



            ItemTrackingCodeColumns = new string[] { 
                "Item Tracking Code" 
            };

            shelfColumns = new string[] { 
                "Shelf No."
                , "shelf"
                , "shelf_no"
            };

            tagColumns = new string[] {
                "Tag No.",
                "tag_number"
            };

            licensePlateColumns = new string[]{
                "LP No.",
                "License Plate No."
            };

            pointOfSaleColumns = new string[] {
                "WMDM POS"
            };

            // Short document-number names are tried before "Document No." and "Order No.".
            // GetDocument(row, name) can put another column in front of all of these.
            DocumentColumns = new string[] {
                "doc_num",
                "doc_number",
                "doc_no", 
                "document_number",
                "Doc. No.",
                "WMDM Document No.",
                "Document No.",
                "Order No.",
                "No."
            };

            SourceColumns = new string[]{
                "Source No.",
                "source_number",
                "lp_source_doc"
            };

            CurrentItemCount = new string[]{
                "Current Item Count"
            };

            CurrentNetWeight = new string[]{
                "Current Net Weight"
            };

            CurrentGrossWeight = new string[]{
                "Current Gross Weight"
            };

            WeightUOM = new string[]{
                "Weight Unit of Measure"
            };

            ShipmentDate = new string[]{
                "Shipment Date"
            };

            ShipmentNo = new string[]{
                "Shipment No."
            };

            ShipmentItemCount = new string[]{
                "Shipped Item Count"
            };

            ShipmentNetWeight = new string[]{
                "Shipment Net Weight"
            };

            ShipmentGrossWeight = new string[]{
                "Shipment Gross Weight"
            };

            ShipmentCubage = new string[]{
                "Shipment Cubage"
            };


            ShipmentTrackingNo = new string[]{
                "Shipment Tracking Number"
            };

            PackageTrackingNo = new string[]{
                "Package Tracking Number"
            };

            EdiStatus = new string[]{
                "EDI Status"
            };

            EdiSentDate = new string[]{
                "EDI Sent Date"
            };

            ColLength = new string[]{
                "Length"
            };


            ColWidth = new string[]{
                "Width"
            };


            ColHeight = new string[]{
                "Height"
            };

            ShipmentLength = new string[]{
                "Shipment Length"
            };


            ShipmentWidth = new string[]{
                "Shipment Width"
            };


            ShipmentHeight = new string[]{
                "Shipment Height"
            };

            CurrentCubage = new string[]{
                "Current Cubage"
            };

            LPDimensionUOM = new string[]{
                "LP Dimensions Unit of Measure"
            };

            SPDimensionUOM = new string[]{
                "SP Dimensions Unit of Measure"
            };

            CubageUOM = new string[]{
                "Cubage Unit of Measure"
            };

            MaxWeight = new string[]{
                "Maximum Weight"
            };

            MinWeight = new string[]{
                "Minimum Weight"
            };

            MaxCubage = new string[]{
                "Maximum Cubage"
            };

            MinCubage = new string[]{
                "minimum cubage"
            };

            UomCode = new string[]{
                "Code"
            };

            QtyPerUOM = new string[] {
                "Qty. per Unit of Measure"
            };

            OperationNoColumns = new string[] {
                "Operation No."
            };

            NextOperationNoColumns = new string[] {
                "Next Operation No."
            };

            TimeUOMColumns = new string[] {
                "Time UOM"
            };

            ExpirationDateColumns = new string[] {
                "Expiration Date"
            };

            QuantityToShipColumns = new string[] {
                "Qty. to Ship"
            };

            ExpectedQuantityColumns = new string[] {
                "Expected Quantity"
            };

            MessageColumns = new string[] {
                "Message"
            };

            LevelColumns = new string[] {
                "Level"
            };

            WMDMUOMCategoryColumns = new string[]{
                "Category"
            };

            UsedColumns = new string[]{
                "Used"
            };


            QuantityToProcessColumns = new string[]{
                "Qty. to Handle"
            };

            StatusColumns = new string[] {
                "Status"
            };

            ItemQuantityCountColumns = new string[] {
                "Item Quantity Count"
            }; 

            SourceDocumentColumns = new string[] {
                "Source Document"
            };



            UnbuildOnReceiptColumns = new string[] {
                "Unbuild on Receipt"
            };


            BarcodeColumns = new string[] {
                "Barcode"
            };

            CatchAlternateQtyColumns = new string[] { 
                "Catch Alternate Qtys."
            };

            AltQuantityColumns = new string[] { 
                "Quantity (Alt.)"
            };

            AltUOMColumns = new string[] { 
                "Unit of Measure (Alt.)"
            };

            ScannedQuantityColumns = new string[] {
                "Scanned Quantity"
            };

            ScannedUOMColumns = new string[] {
                "Scanned Unit of Measure"
            };

            LPLineNoColumns = new string[]{
                "License Plate Line No."
            };

            SourceLineNoColumns = new string[]{
                "Source Line No."
            };
        }

        /// <summary>
        /// Creates the list for a line the first time that line is seen, then appends. Adding the
        /// same entry twice stores it twice. Returns the entry that was passed in.
        /// </summary>
        public ReservationEntry AddReservationEntry(int iLineNumber, ReservationEntry line) {
            if (!reservationEntries.ContainsKey(iLineNumber)) {
                reservationEntries[iLineNumber] = new List<ReservationEntry>();
            }
            reservationEntries[iLineNumber].Add(line);
            return line;
        }

        /// <summary>
        /// Turns the XML node into an entry with ReservationEntry.normalize and stores it under the
        /// given line.
        /// </summary>
        public ReservationEntry addReservationEntry(int iLineNumber, XmlNode xnReservation)
        {
            return AddReservationEntry(iLineNumber, ReservationEntry.normalize(xnReservation));
        }

        /// <summary>
        /// Removes the line's whole list. A line with no entries is ignored.
        /// </summary>
        public void clearReservations(int iLineNumber) {
            if (reservationEntries.ContainsKey(iLineNumber))
            {
                reservationEntries.Remove(iLineNumber);
            }
        }

        /// <summary>
        /// Builds a complete table from one table element. Columns are created first, then the
        /// optional hidden Scanned column, and then the rows, because createRow needs the columns
        /// to exist. The table name comes last: the lowercased "id" attribute if there is one,
        /// otherwise "lines", "header" or a unique "default" name. Row-building time is logged
        /// after the name is set.
        /// </summary>
        public static NavTable normalize(XmlElement tableElement, bool wasScanned, bool addScannedColumn)
        {
            NavTable newTable = new NavTable();
            newTable.hasScannedColumn = addScannedColumn;
            XmlNodeList columnsList = getStandardColumns(tableElement);
            int rowIndex = 0;
            /*
             * Create columns
             */
            foreach (XmlElement element in columnsList)
            {
                // The counter passes the zero-based position of each column definition to
                // createColumn in document order. Despite its name, it counts columns, not rows.
                newTable.Columns.Add(NavFieldFactory.createColumn(element,rowIndex++));
            }

            // Added after the XML columns, so it never shifts the positions given to createColumn.
            if (addScannedColumn)
            {
                newTable.Columns.Add(NavFieldFactory.createHiddenScannedColumn());
            }

            /*
             * Create rows
             */
            DateTime getRowsStart = DateTime.Now;
            XmlNodeList rowsList = getStandardRows(tableElement);
            DateTime getRowsEnd = DateTime.Now;
            foreach (XmlNode line in rowsList)
            {
                newTable.createRow(line, wasScanned);
            }

            DateTime createRowsEnd = DateTime.Now;

            if (tableElement.HasAttribute("id")) {
                newTable.TableName = tableElement.Attributes["id"].Value.ToLower();
            } else {
                string nodeName = Convert.ToString(tableElement.Name).ToUpper();
                // Element names beginning with CHILD or PARENT, in any letter case, become "lines"
                // or "header". For example, an element named ChildLines without an id becomes
                // "lines".
                if (nodeName.StartsWith("CHILD", StringComparison.OrdinalIgnoreCase)) {
                    newTable.TableName = "lines";
                } else if (nodeName.StartsWith("PARENT", StringComparison.OrdinalIgnoreCase)) {
                    newTable.TableName = "header";
                } else {
                    // A new GUID in "N" format (32 hex digits) keeps unnamed tables from colliding
                    // when several are added to one DataSet.
                    newTable.TableName = "default" + Guid.NewGuid().ToString("N");
                }
            }
            Loggy.LogErrorFormat("[{0}] [{1}]ms getrows time [{2}] createRows time",newTable.TableName, (getRowsEnd - getRowsStart).TotalMilliseconds, (createRowsEnd - getRowsEnd).TotalMilliseconds);
            return newTable;
        }

        /// <summary>
        /// Merges a reply into the existing rows and returns the line number of the last reply line
        /// that had one, or -1. The line-number column's "index" property is used to find the
        /// number in each reply line. If that yields nothing, the rows of each table returned by
        /// NavDataSet.getStandardTables are tried. In that second pass, name matching through the
        /// "n" attribute still works even when the table has no line-number column and the index is
        /// -1.
        /// </summary>
        public int updateRows(string xmlData)
        {
            int iLineNumber = -1;
            XmlDocument xdData = new XmlDocument();
            xdData.LoadXml(xmlData);
            XmlNodeList lineList = getStandardRows(xdData);
            string[] lineNoColumns = LineNoColumns.ToArray();
            int ColumnIndex = getColumnIndexByName(lineNoColumns);
            if (ColumnIndex >= 0)
            {
                iLineNumber = attemptUpdateLine(iLineNumber,lineList, ColumnIndex, lineNoColumns);
            }
            

            // Also reached when the table has no line-number column. In that case XPath queries
            // for @i=-1 match nothing and only the name fallback can find a line number.
            if (-1 == iLineNumber)
            {
                //possibly single table dataset with an id and a first line with a line number field
                XmlNodeList tableList = NavDataSet.getStandardTables(xdData);
                foreach (XmlNode dataTable in tableList)
                {
                    lineList = getStandardRows(dataTable);
                    iLineNumber = attemptUpdateLine(iLineNumber, lineList, ColumnIndex, lineNoColumns);
                }
            }

            return iLineNumber;
        }

        private int attemptUpdateLine(int iLineNumber, XmlNodeList allLines, int columnIndex, string[] altColumnNames)
        {
            foreach (XmlNode line in allLines)
            {
                // The XPath compares @i numerically with the index. The search looks at every
                // depth below the line, so reservation or nested fields with the same i are
                // candidates too, and the first one in document order is used.
                XmlNode lineNoField = line.SelectSingleNode(".//F[@i=" + columnIndex + "]");
                if (null == lineNoField)
                {
                    // The name search compares each field's "n" attribute, ignoring case, against
                    // the line-number aliases. Any exception here, such as a non-element node
                    // failing the cast, is logged and swallowed, and the line is then treated as
                    // having no line number.
                    try
                    {
                        XmlNodeList fields = getStandardFields(line);
                        if (null != fields)
                        {
                            foreach (XmlNode field in fields)
                            {
                                XmlElement element = (XmlElement)field;
                                string attribName = element.GetAttribute("n");
                                if (!string.IsNullOrEmpty(attribName))
                                {
                                    foreach (string altColumName in altColumnNames)
                                    {
                                        if (attribName.Equals(altColumName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            lineNoField = element;
                                            break;
                                        }
                                    }
                                }
                                if (null != lineNoField)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception iOne)
                    {
                        Loggy.Log.Error(iOne);
                    }
                }

                if (null != lineNoField)
                {
                    try
                    {
                        iLineNumber = Convert.ToInt32(lineNoField.InnerText);
                    }
                    catch (FormatException formatException)
                    {
                        Loggy.Log.ErrorFormat("Invalid line number number [{0}]", lineNoField.OuterXml);
                        Loggy.Log.ErrorFormat("Entire line XML is  [{0}]", line.OuterXml);
                        Loggy.Log.Error(formatException);
                        // An unparsable line number is logged together with the whole line and
                        // then rethrown. Any lines after it in the reply are not processed.
                        throw;
                    }
                    // Only the first row with that line number is updated. If none matches,
                    // createRow adds a row and files its reservations under the number stored in
                    // the new row.
                    bool found = false;
                    foreach (DataRow row in this.Rows)
                    {
                        if (GetLineNo(row) == iLineNumber)
                        {
                            updateRow(row, line, true, iLineNumber);
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        createRow(line, true);
                    }
                }
                else {
                    Loggy.Log.WarnFormat("No column index response for {0}, {1}", columnIndex, line.OuterXml);
                }
            }
            return iLineNumber;
        }

        /// <summary>
        /// Overwrites the fields present in xnLine and replaces the line's reservations. Every F
        /// below the line names its column by "i", or by "n" when "i" is absent.
        /// Fields not in the reply keep their values.
        /// </summary>
        public void updateRow(DataRow row, XmlNode xnLine, bool bScanned, int iLineNumber)
        {

            // ".//F" also picks up F elements nested in reservation entries, so each of those must
            // resolve to a column too, or the update throws.
            XmlNodeList fieldsList = xnLine.SelectNodes(".//F");

            foreach (XmlNode field in fieldsList)
            {
                XmlNode indexNode = field.Attributes["i"] ?? field.Attributes["n"];
                string indexText = null == indexNode ? string.Empty : indexNode.Value;
                int fieldIndex;
                // A non-numeric or empty attribute is looked up as a column name. An unknown name
                // gives -1, which skips findColumnByIndex and leads straight to the exception
                // below.
                if (!int.TryParse(indexText, out fieldIndex)) fieldIndex = getColumnIndexByName(indexText);
                DataColumn column = fieldIndex >= 0 ? findColumnByIndex(fieldIndex) : null;
                // This throws after earlier fields in the same line have already been written and
                // before the reservations are replaced, so the row is left partly updated.
                if (null == column) throw new Exception(string.Format(resn.common_dataset_field_missing, indexText));

                if (column.DataType == typeof(bool))
                    row[column.ColumnName] = CommonFunctions.ConvertToBool(field.InnerText);
                else if (column.DataType == typeof(decimal))
                    row[column.ColumnName] = CommonFunctions.GetNAVServerFormatDecimal(field.InnerText);
                else if (column.DataType == typeof(double))
                    row[column.ColumnName] = CommonFunctions.GetNAVServerFormatDouble(field.InnerText);
                else
                    row[column.ColumnName] = field.InnerText;
            }

            // Clearing first makes the reply's entries replace the line's old ones instead of
            // being added to them. A reply with no entries therefore leaves the line with none.
            clearReservations(iLineNumber);
            XmlNodeList reservationEntries = getStandardReservationEntries(xnLine);
            foreach (XmlNode reservation in reservationEntries)
            {
                addReservationEntry(iLineNumber, reservation);
            }


            if (hasScannedColumn)
            {
                row["Scanned"] = bScanned;
            }

        }

        /// <summary>
        /// Deletes the first row whose line number matches and returns true, or returns false when
        /// no row matches. The method returns as soon as the row is deleted, so the loop over Rows
        /// does not continue after Rows has changed.
        /// </summary>
        public bool deleteRow(int iLineNumber) {
            foreach (DataRow row in Rows) {
                if (GetLineNo(row) == iLineNumber)
                {
                    return deleteRow(row, iLineNumber);
                }
            }
            return false;
        }

        /// <summary>
        /// Drops the line's reservations before calling DataRow.Delete. Always returns true.
        /// </summary>
        public bool deleteRow(DataRow row, int iLineNumber) {
            clearReservations(iLineNumber);
            row.Delete();
            return true;
        }

        /// <summary>
        /// Reads the column named by the lowercased fieldName and compares the cell's string form
        /// with value exactly, case included. Returns the first match or null.
        /// </summary>
        public DataRow getRowByFieldValue(string fieldName, string value)
        {
            string fieldKey = fieldName.ToLower();
            foreach(DataRow row in Rows){
                if(Convert.ToString(row[fieldKey]) == value)
                    return row;
            }
            return null;
        }

        /// <summary>
        /// Tries each line-number alias and returns the first row found in the first alias column
        /// that the table has.
        /// </summary>
        public DataRow getRowByDocumentLineNo(int documentLineNo) {
            return getRowByFieldValue(LineNoColumns.ToArray(), documentLineNo);
        }

        /// <summary>
        /// Aliases the table lacks are skipped. An alias column with no matching row moves the
        /// search on to the next alias.
        /// </summary>
        public DataRow getRowByFieldValue(string[] fieldNames, int value)
        {
            DataRow row = null;
            foreach (string fieldName in fieldNames)
            {
                if (base.Columns.Contains(fieldName))
                {
                    DataRow findLineNoRow = getRowByFieldValue(fieldName, value);
                    if (null != findLineNoRow)
                    {
                        row = findLineNoRow;
                        break;
                    }
                }
            }
            return row;
        }

        /// <summary>
        /// Uses DataTable.Select with a filter such as [Line No.]='10000'. The quoted value is
        /// compared with the column's value, and the first row in the result is returned, or null
        /// when there is none.
        /// </summary>
        public DataRow getRowByFieldValue(string fieldName, int value)
        {
            DataRow row = null;
            DataRow[] rows = Select("[" + fieldName + "]='" + value + "'");
            if (rows != null && rows.Length > 0)
            {
                row = rows[0];
            }
            return row;
        }

        /// <summary>
        /// True only when some entry on the line has this serial, ignoring case, and a non-zero
        /// QtyToHandleBase. An entry with the serial but a zero quantity does not count as entered.
        /// A line with no entries gives false.
        /// </summary>
        public bool isSerialNumberEntered(int line, string serial)
        {
            bool found = false;
            if (reservationEntries.ContainsKey(line))
            {
                foreach (ReservationEntry reservation in reservationEntries[line])
                {

                    if (reservation.SerialNumber.Equals(serial, StringComparison.OrdinalIgnoreCase))
                    {
                        if (reservation.QtyToHandleBase != 0)
                        {
                            found = true;
                            break;
                        }
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Like isSerialNumberEntered, but it ignores the quantity, so any entry with the serial,
        /// ignoring case, counts as expected.
        /// </summary>
        public bool isSerialExpected(int line, string serial)
        {

            bool found = false;
            if (reservationEntries.ContainsKey(line))
            {
                foreach (ReservationEntry reservation in reservationEntries[line])
                {
                    if (reservation.SerialNumber.Equals(serial, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Matches the lot number ignoring case. It only looks at entries filed under the given
        /// line number.
        /// </summary>
        public bool isLotExpected(int line, string lotNo)
        {

            bool found = false;
            if (reservationEntries.ContainsKey(line))
            {
                foreach (ReservationEntry reservation in reservationEntries[line])
                {
                    if (reservation.LotNumber.Equals(lotNo, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Returns the stored list itself when the line has entries. Otherwise it returns a new
        /// empty list that is not stored, so adding to it registers nothing.
        /// </summary>
        public List<ReservationEntry> getReservationEntries(int line)
        {
            if (reservationEntries.ContainsKey(line))
            {
                return reservationEntries[line];
            }
            return new List<ReservationEntry>();
        }

        /// <summary>
        /// Returns the first entry on the line whose serial or lot matches, ignoring case. An empty
        /// or null serial or lot is never compared. Each entry is checked for serial before lot,
        /// but entries are checked in order. So if entry A matches only by lot and a later entry B
        /// matches by serial, A is returned.
        /// </summary>
        public ReservationEntry GetReservationEntryBySerialOrLot(int line, string sLotNumber, string sSerial)
        {
            ReservationEntry foundEntry = null;
            string lotNumber = string.Empty;
            string serial = string.Empty;
            if (!string.IsNullOrEmpty(sLotNumber))
            {
                lotNumber = sLotNumber.ToLower();
            }
            if (!string.IsNullOrEmpty(sSerial))
            {
                serial = sSerial.ToLower();
            }

            if (reservationEntries.ContainsKey(line))
            {
                Loggy.Log.DebugFormat("res key [{0}] found serial [{1}] lot [{2}]", line, serial, lotNumber);
                List<ReservationEntry> possibleEntries = reservationEntries[line];
                foreach (ReservationEntry possibleEntry in possibleEntries)
                {
                    if (!string.IsNullOrEmpty(serial) && serial.Equals(possibleEntry.SerialNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        foundEntry = possibleEntry;
                        break;
                    }else if (!string.IsNullOrEmpty(lotNumber) && possibleEntry.LotNumber.Equals(lotNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        foundEntry = possibleEntry;
                        break;
                    }
                }
            }
            // When nothing matches, every stored key and the lot and serial of each entry are
            // written to the debug log. Null entries are reported as NULL.
            if (null == foundEntry) {
                Loggy.Log.DebugFormat("No appropriate entry found");
                foreach (int key in reservationEntries.Keys) {
                    Loggy.Log.DebugFormat("Available key [{0}] ", key);
                    List<ReservationEntry> possibleEntries = reservationEntries[key];
                    foreach (ReservationEntry entry in possibleEntries) {
                        if (null == entry) {
                            Loggy.Log.DebugFormat("   ---[{0}] is NULL! ", key);
                        } else {
                            Loggy.Log.DebugFormat("   ---lot [{0}] serial [{1}]", entry.LotNumber, entry.SerialNumber);
                        }
                    }
                }
            }
            return foundEntry;
        }


        public static string GetVariant(DataRow row) {
            return GetStringValue(row, variantColumns);
        }

        public static string GetUOM(DataRow row) {
            return GetStringValue(row, unitOfMeasureColumns);
        }

        /// <summary>
        /// Falls back to the consumed-item aliases when no item alias exists or the matched cell is
        /// empty. For example, a table whose only item column is "Cons. Item No." returns that
        /// column's value.
        /// </summary>
        public static string GetItem(DataRow row) {
            string retValue = GetStringValue(row, ItemColumns);
            if (string.IsNullOrEmpty(retValue)) {
                retValue = GetStringValue(row, consumedItemColumns);
            }
            return retValue;
        }

        public static string GetLicencePlate(DataRow row) {
            return GetStringValue(row, licensePlateColumns);
        }

        public static string GetDocument(DataRow row) {
            return GetDocument(row, string.Empty);
        }

        /// <summary>
        /// searchFirst is put in front of the standard document aliases, so it wins whenever the
        /// table has it. An empty searchFirst leaves the standard order unchanged.
        /// </summary>
        public static string GetDocument(DataRow row, string searchFirst)
        {
            List<string> searchColumns = new List<string>();

            if (!string.IsNullOrEmpty(searchFirst))
            {
                searchColumns.Add(searchFirst);
            }

            searchColumns.AddRange(DocumentColumns);

            return GetStringValue(row, searchColumns.ToArray());
        }

        public static DataColumn GetDocumentColumn(DataRow row) {
            return GetDataColumn(row, DocumentColumns);
        }

        public static bool GetIsPointOfSale(DataRow row)
        {
            return GetBoolValue(row, pointOfSaleColumns);
        }

        public static string GetShelf(DataRow row)
        {
            return GetStringValue(row, shelfColumns);
        }

        public static bool SetShelf(DataRow row, string value)
        {
            return SetStringValue(row, shelfColumns, value);
        }

        public static int GetTag(DataRow row)
        {
            return GetIntValue(row, tagColumns);
        }
    

        public static bool SetTag(DataRow row, string value)
        {
            return SetStringValue(row, tagColumns, value);
        }

        public static string GetBin(DataRow row)
        {
            return GetStringValue(row, binColumns);
        }

        public static bool SetBin(DataRow row, string value)
        {
            return SetStringValue(row, binColumns, value);
        }


        public static string GetTakeBin(DataRow row)
        {
            return GetStringValue(row, takeBinColumns);
        }

        public static bool SetTakeBin(DataRow row, string value)
        {
            return SetStringValue(row, takeBinColumns, value);
        }

        public static string GetPlaceOrNewBin(DataRow row)
        {
            return GetStringValue(row, placeBinColumns);
        }

        public static bool SetPlaceOrNewBin(DataRow row, string value)
        {
            return SetStringValue(row, placeBinColumns, value);
        }

        public static string GetTransferFromBin(DataRow row)
        {
            return GetStringValue(row, transferFromColumns);
        }

        public static string GetTransferToBin(DataRow row)
        {
            return GetStringValue(row, transferToColumns);
        }

        public static string GetLocation(DataRow row)
        {
            return GetStringValue(row, locationColumns);
        }

        public static bool SetLocation(DataRow row, string value)
        {
            return SetStringValue(row, locationColumns, value);
        }

        public static string GetPlaceOrNewLocation(DataRow row)
        {
            return GetStringValue(row, placeLocationColumns);
        }

        public static bool SetPlaceOrNewLocation(DataRow row, string value)
        {
            return SetStringValue(row, placeLocationColumns, value);
        }

        public static decimal GetQuantity(DataRow row) {
            return GetQuantity(row, string.Empty);
        }

        /// <summary>
        /// The specific column is put first only when it is not already one of the standard
        /// quantity names. So GetQuantity(row, "qty") on a table with both "Quantity" and "qty"
        /// still reads "Quantity". Returns -1 when no column matches.
        /// </summary>
        public static decimal GetQuantity(DataRow row, string specificQuantityColummn)
        {
            List<string> possibleColumns = new List<string>(quantityColumns);
            if (!string.IsNullOrEmpty(specificQuantityColummn)) {
                if (!quantityColumns.Contains(specificQuantityColummn)) {
                    possibleColumns.Insert(0, specificQuantityColummn);
                }
            }
            string[] columns = possibleColumns.ToArray();
            return GetDecimalValue(row, columns);
        }

        public static decimal GetQuantityToReceive(DataRow row)
        {
            return GetDecimalValue(row, quantityToReceiveColumns);
        }

        public static decimal GetQuantityReceived(DataRow row)
        {
            return GetDecimalValue(row, quantityReceivedColumns);
        }

        public static bool SetQuantity(DataRow row, decimal value)
        {
            return SetDecimalValue(row, quantityColumns, value);
        }

        public static bool SetExpirationDate(DataRow row, string value)
        {
            return SetStringValue(row, ExpirationDateColumns, value);
        }

        public static decimal GetQuantityRequired(DataRow row)
        {
            return GetDecimalValue(row, quantityRequiredColumns);
        }

        public static bool SetQuantityRequired(DataRow row, decimal value)
        {
            return SetDecimalValue(row, quantityRequiredColumns, value);
        }

        /// <summary>
        /// True when either the lot or the serial warehouse tracking flag is set. Both come from
        /// ItemTrackingCodeManagement, called with FirstMatch.
        /// </summary>
        public static bool GetIsWarehouseTracked(DataRow row)
        {
            return (GetIsWarehouseLotTracked(row) || GetIsWarehouseSerialTracked(row));
        }

        public static bool GetIsWarehouseLotTracked(DataRow row)
        {
            return ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, ItemCheckColumnBehavior.FirstMatch, lotWarehouseTrackColumns);
        }

        public static bool GetIsWarehouseSerialTracked(DataRow row)
        {
            return ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, ItemCheckColumnBehavior.FirstMatch, serialWarehouseTrackColumns);
        }

        /******
         * For use in determining whether we want to allow a user to edit serials.
         * **/
        public static bool GetIsLotSpecificTracking(DataRow row)
        {
            return ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, ItemCheckColumnBehavior.FirstMatch, lotSpecificTrackColumns);
        }

        public static bool GetIsSerialSpecificTracking(DataRow row)
        {
            return ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, ItemCheckColumnBehavior.FirstMatch, serialSpecificTrackColumns);
        }

        /******
        * For general case existance of serial numbers
        * **/
        public static bool GetIsAnySerialTracking(DataRow row)
        {
            // Uses CheckAllColumns over the full list of serial tracking flags, in contrast to the
            // FirstMatch calls above.
            return ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, ItemCheckColumnBehavior.CheckAllColumns, anySerialTrackingColumns);
        }

        public static bool GetIsAnyLotTracking(DataRow row)
        {
            return ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, ItemCheckColumnBehavior.CheckAllColumns, anyLotTrackingColumns);
        }

        public static string GetLot(DataRow row)
        {
            return GetStringValue(row, lotColumns);
        }

        public static bool SetLot(DataRow row, string value)
        {
            return SetStringValue(row, lotColumns, value);
        }


        public static string GetSerial(DataRow row)
        {
            return GetStringValue(row, serialColumns);
        }

        public static bool SetSerial(DataRow row, string value)
        {
            return SetStringValue(row, serialColumns, value);
        }

        /// <summary>
        /// Returns true whenever the table was built without a scanned column or lacks a "Scanned"
        /// column, so only rows that actually carry the flag can report false.
        /// </summary>
        public static bool GetScanned(DataRow row)
        {
            if (null != row.Table && (row.Table as NavTable).HasScannedColumn)
            {
                if (row.Table.Columns.Contains("Scanned"))
                {
                    return CommonFunctions.ConvertToBoolFromObject(row["Scanned"]);
                }
                else {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Does nothing when the table has no Scanned column, so the flag is only stored where
        /// GetScanned can later read it.
        /// </summary>
        public static void SetScanned(DataRow row, bool scanned)
        {
            if (null != row.Table && (row.Table as NavTable).HasScannedColumn)
            {
                if (row.Table.Columns.Contains("Scanned"))
                {
                    row["Scanned"] = scanned;
                }
            }
        }


        /*
         * Added column support for specific forms (pick)
         * */
        public static int GetLineNo(DataRow row)
        {
            return GetLineNo(row, LineNoColumns.ToArray());
        }

        /// <summary>
        /// Preferred names are put in front of the standard aliases. The no-argument overload
        /// passes the aliases themselves, which gives a duplicated list but the same result.
        /// Returns -1 when no line-number column exists.
        /// </summary>
        public static int GetLineNo(DataRow row, params string[] preferredLineNoColumns) {
            List<string> possibleColumns = new List<string>(LineNoColumns);
            if (null != preferredLineNoColumns && preferredLineNoColumns.Length > 0) {
                possibleColumns.InsertRange(0, preferredLineNoColumns);
            }
            return GetIntValue(row, possibleColumns.ToArray());
        }

        public static string GetDescription(DataRow row) {
            return GetDescription(row, true);
        }

        /// <summary>
        /// Joins "Description" and, if requested, "Description 2" with no separator. For example,
        /// "Bolt" and "M8" give "BoltM8". Missing columns add nothing.
        /// </summary>
        public static string GetDescription(DataRow row, bool getExtraDescription)
        {
            StringBuilder desc = new StringBuilder();
            if (row.Table.Columns.Contains("Description"))
            {
                desc.Append(row["Description"]);
            }
            if (getExtraDescription)
            {
                if (row.Table.Columns.Contains("Description 2"))
                {
                    desc.Append(row["Description 2"]);
                }
            }
            return desc.ToString();
        }

        public static string GetDescription2(DataRow row) {
            string desc = string.Empty;
            if (row.Table.Columns.Contains("Description 2"))
            {
                desc = Convert.ToString(row["Description 2"]);
            }
            return desc;
        }


        public static string GetConsumedItem(DataRow row) {
            return GetStringValue(row, consumedItemColumns);
        }

        public static string GetConsumedSerial(DataRow row) {
            return GetStringValue(row, consumedSerialColumns);
        }

        public static string GetConsumedLot(DataRow row) {
            return GetStringValue(row, consumedLotColumns);
        }


        /// <summary>
        /// Resolves the grid's NavTable through DataGridManager and then checks it for any item
        /// alias. A null grid gives false.
        /// </summary>
        public static bool ContainsItemColumn(DataGrid grid)
        {
            bool contains = false;
            if (null != grid) {
                NavTable table = DataGridManager.GetNavTable(grid);
                contains = ContainsItemColumn(table);
            }

            return contains;
        }

        public static bool ContainsItemColumn(DataRow row)
        {
            bool contains = false;
            if (null != row)
            {
                contains = ContainsItemColumn(row.Table);
            }

            return contains;
        }

        public static bool ContainsItemColumn(DataTable table)
        {
            bool contains = false;
            if (null != table) {
                contains = ContainsColumn(table, ItemColumns);
            }

            return contains;
        }


        public static bool ContainsLotColumn(DataGrid grid)
        {
            bool contains = false;
            if (null != grid)
            {
                NavTable table = DataGridManager.GetNavTable(grid);
                contains = ContainsLotColumn(table);
            }

            return contains;
        }

        public static bool ContainsSerialColumn(DataGrid grid)
        {
            bool contains = false;
            if (null != grid)
            {
                NavTable table = DataGridManager.GetNavTable(grid);
                contains = ContainsSerialColumn(table);
            }

            return contains;
        }

        public static bool ContainsSerialColumn(DataTable table)
        {
            bool contains = false;
            if (null != table)
            {
                contains = ContainsColumn(table, serialColumns);
            }

            return contains;
        }

        public static bool ContainsLotColumn(DataRow row)
        {
            bool contains = false;
            if (null != row)
            {
                contains = ContainsLotColumn(row.Table);
            }

            return contains;
        }

        public static bool ContainsLotColumn(DataTable table)
        {
            bool contains = false;
            if (null != table)
            {
                contains = ContainsColumn(table,lotColumns);
            }

            return contains;
        }

        /// <summary>
        /// True if the table has at least one of the names. An empty list gives false.
        /// </summary>
        public static bool ContainsColumn(DataTable table, string[] columnNames) {
            bool contains = false;
            foreach (string column in columnNames)
            {
                if (table.Columns.Contains(column))
                {
                    contains = true;
                    break;
                }
            }

            return contains;
        }

        /// <summary>
        /// True when the table has every one of the names.
        /// </summary>
        public static bool ContainsColumn(DataTable table, string columnName, params string[] moreColumnNames) {
            // Each further name must also be present. For example, ("Bin Code", "Lot No.") is
            // false when only "Bin Code" exists.
            bool contains = table.Columns.Contains(columnName);
            foreach (string column in moreColumnNames)
            {
                contains = contains && table.Columns.Contains(column);
            }

            return contains;
        }


        public static bool ContainsBinColumn(DataGrid grid)
        {
            bool contains = false;
            if (null != grid)
            {
                NavTable table = DataGridManager.GetNavTable(grid);
                contains = ContainsBinColumn(table);
            }

            return contains;
        }

        public static bool ContainsBinColumn(DataRow row)
        {
            bool contains = false;
            if (null != row)
            {
                contains = ContainsBinColumn(row.Table);
            }

            return contains;
        }


        public static bool ContainsBinColumn(DataTable table)
        {
            bool contains = false;
            if (null != table)
            {
                contains = ContainsColumn(table, binColumns);
            }

            return contains;
        }

        public static bool ContainsAnyTransferBinColumn(DataGrid grid)
        {
            bool contains = false;
            if (null != grid)
            {
                NavTable table = DataGridManager.GetNavTable(grid);
                contains = ContainsAnyTransferBinColumn(table);
            }

            return contains;
        }

        public static bool ContainsAnyTransferBinColumn(DataRow row)
        {
            bool contains = false;
            if (null != row)
            {
                contains = ContainsAnyTransferBinColumn(row.Table);
            }

            return contains;
        }


        /// <summary>
        /// True when either a transfer-from or a transfer-to bin column exists. These columns are
        /// checked separately from the transfer entry in binColumns.
        /// </summary>
        public static bool ContainsAnyTransferBinColumn(DataTable table)
        {
            bool contains = false;
            if (null != table)
            {
                contains = ContainsColumn(table, transferFromColumns);
                if (!contains) {
                    contains = ContainsColumn(table, transferToColumns);
                }
            }

            return contains;
        }

        /// <summary>
        /// The "editor" property holds the EditorControlType as an integer. Columns without it
        /// report None.
        /// </summary>
        public static EditorControlType GetControlType(DataColumn col)
        {
            EditorControlType controlType = EditorControlType.None;
            if (col.ExtendedProperties.ContainsKey("editor"))
            {
                int controlTypeInt = Convert.ToInt32(col.ExtendedProperties["editor"]);
                controlType = (EditorControlType)controlTypeInt;
            }

            return controlType;
        }

        /// <summary>
        /// Returns the "editoroptions" text, or an empty string when the column has none.
        /// </summary>
        public static string GetOptionString(DataColumn col)
        {
            string options = string.Empty;
            if (col.ExtendedProperties.ContainsKey("editoroptions")) {
                options = Convert.ToString(col.ExtendedProperties["editoroptions"]);
            }
            return options;
        }

       
        /// <summary>
        /// Reads the flag from the first row of the form's header table, so that table must have at
        /// least one row.
        /// </summary>
        public static bool GetIsPointOfSale(WMDMStandardFormBase standardForm)
        {
            return GetIsPointOfSale(standardForm.DataSetFromNav.HeaderTable.Rows[0]);
        }

        public static string GetOperationNo(DataRow row)
        {
            return GetStringValue(row, OperationNoColumns);
        }

        public static string GetNextOperationNo(DataRow row)
        {
            return GetStringValue(row, NextOperationNoColumns);
        }

        public static string GetTimeUOM(DataRow row)
        {
            return GetStringValue(row, TimeUOMColumns);
        }

        public static string GetExpirationDate(DataRow row)
        {
            return GetStringValue(row, ExpirationDateColumns);
        }

        public static string GetTrackingCode(DataRow documentRow)
        {
            return GetStringValue(documentRow, ItemTrackingCodeColumns);
        }

        public static decimal GetQuantityToShip(DataRow row)
        {
            return GetDecimalValue(row, QuantityToShipColumns);
        }

        /// <summary>
        /// Changes only the first column whose name appears in the list, then stops. A "visible" or
        /// "width" property is updated only if it already exists and is never added. Both values
        /// are stored as strings.
        /// </summary>
        public static void ChangeColumnVisibility(NavTable table, string[] columnNames, bool columnVisibility, int width) {
            foreach (DataColumn col in table.Columns) {
                if (columnNames.Contains(col.ColumnName))
                {
                    if (col.ExtendedProperties.ContainsKey("visible"))
                    {
                        col.ExtendedProperties["visible"] = Convert.ToString(columnVisibility);
                    }
                    if (col.ExtendedProperties.ContainsKey("width")) {
                        col.ExtendedProperties["width"] = Convert.ToString(width);    
                    }
                    break;
                }

            }
        }

        /// <summary>
        /// Reads "visible" from the first listed column that has that property. Convert.ToBoolean
        /// accepts strings such as "True" and "False", matching how ChangeColumnVisibility stores
        /// them. Returns false when no such column exists.
        /// </summary>
        public static bool GetColumnVisibility(NavTable table, string[] columnNames)
        {
            bool visible = false;
            foreach (DataColumn col in table.Columns)
            {
                if (columnNames.Contains(col.ColumnName))
                {
                    if (col.ExtendedProperties.ContainsKey("visible"))
                    {
                        visible = Convert.ToBoolean(col.ExtendedProperties["visible"]);
                        break;
                    }
                }
            }
            return visible;
        }
        /*
         * Message table
         * */
        public static string GetMessage(DataRow row)
        {
            return GetStringValue(row, MessageColumns);
        }

        /// <summary>
        /// The Info default is always overwritten. A missing Level column yields the cast of -1,
        /// not Info.
        /// </summary>
        public static DecisionLevel GetMessageLevel(DataRow row)
        {
            DecisionLevel level = DecisionLevel.Info;
            int levelValue = GetIntValue(row, LevelColumns);
            level = (DecisionLevel)levelValue;
            return level;
        }

        /*
         * Unit of Measure Tables
         * */
        public static WMDMUnifOfMeasureCategory GetUOMCategory(DataRow row)
        {
            // A missing Category column casts -1 to the enum, as GetMessageLevel does.
            return (WMDMUnifOfMeasureCategory)GetIntValue(row, WMDMUOMCategoryColumns);
        }

        public static decimal GetUsedQuantity(DataRow row)
        {
            return GetDecimalValue(row, UsedColumns);
        }

        public static decimal GetRemainingQuantity(DataRow row)
        {
            return GetDecimalValue(row, quantityRemainingColumns);
        }

        /// <summary>
        /// Works like GetQuantity: the specific column is put first unless it is already one of the
        /// standard names.
        /// </summary>
        public static decimal GetQuantityToProcess(DataRow row, string specificQuantityToProcessColumn)
        {
            List<string> possibleColumns = new List<string>(QuantityToProcessColumns);
            if (!string.IsNullOrEmpty(specificQuantityToProcessColumn)) {
                if(!QuantityToProcessColumns.Contains(specificQuantityToProcessColumn)){
                    possibleColumns.Insert(0,specificQuantityToProcessColumn);
                }
            }
            string[] columns = possibleColumns.ToArray();
            return GetDecimalValue(row, columns);
        }


        /*
         * Item Quantity Count
         * */
        public static int GetStatus(DataRow row)
        {
            return GetIntValue(row, StatusColumns);
        }
     
        public static decimal GetItemQuantityCount(DataRow row)
        {
            return GetDecimalValue(row, ItemQuantityCountColumns);
        }

        /// <summary>
        /// Reads "Source Document" as an integer, so a value that is not numeric text becomes -1.
        /// </summary>
        public static int GetSourceDoc(DataRow row)
        {
            return GetIntValue(row, SourceDocumentColumns);
        }

        public static string GetSourceNo(DataRow row)
        {
            return GetStringValue(row, SourceColumns);
        }

        public static bool GetUnBuildOnRec(DataRow row)
        {
            return GetBoolValue(row, UnbuildOnReceiptColumns);
        }

        public static decimal GetLength(DataRow row)
        {
            return GetDecimalValue(row, ColLength);
        }

        public static decimal GetWidth(DataRow row)
        {
            return GetDecimalValue(row, ColWidth);
        }

        public static decimal GetHeight(DataRow row)
        {
            return GetDecimalValue(row, ColHeight);
        }

        public static decimal GetCurrentGrossWeight(DataRow row)
        {
            return GetDecimalValue(row, CurrentGrossWeight);
        }

        public static string GetBarcode(DataRow row)
        {
            return GetStringValue(row, BarcodeColumns);
        }

        /***
         * Other
         * **/

        public static decimal GetQtyPerUOM(DataRow row)
        {
            return GetDecimalValue(row, QtyPerUOM);
        }

        public static bool GetIsCatchAlternateQty(DataRow row)
        {
            return GetBoolValue(row, CatchAlternateQtyColumns);
        }

        public static decimal GetAltQuantity(DataRow row)
        {
            return GetDecimalValue(row, AltQuantityColumns);
        }

        public static string GetAltUOM(DataRow row)
        {
            return GetStringValue(row, AltUOMColumns);
        }

        public static decimal GetScannedQuantity(DataRow row)
        {
            return GetDecimalValue(row, ScannedQuantityColumns);
        }

        public static string GetScannedUOM(DataRow row)
        {
            return GetStringValue(row, ScannedUOMColumns);
        }

        /// <summary>
        /// Like GetSourceLineNo below, this returns -1 when the column is missing or not numeric.
        /// </summary>
        public static int GetLicencePlateLineNo(DataRow row) {
            return GetIntValue(row, LPLineNoColumns);
        }

        public static int GetSourceLineNo(DataRow row)
        {
            return GetIntValue(row, SourceLineNoColumns);
        }

        #endregion
    }
}
