// ERP stand-in for tests and trial runs: the data file, the request and the reply writers that the event handlers share.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    /// <summary>
    /// One request: its event id and its keys in the order they came.
    /// </summary>
    public class Request
    {
        public int EventId;
        public List<KeyValuePair<string, string>> Keys = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// The value of a key (name compared without case), or "" when the request has none.
        /// </summary>
        public string Key(string name)
        {
            foreach (KeyValuePair<string, string> key in Keys)
            {
                if (string.Equals(key.Key, name, StringComparison.OrdinalIgnoreCase)) return key.Value;
            }
            return "";
        }
    }

    /// <summary>
    /// The data file, held in memory: &lt;data&gt; with &lt;table name=".."&gt; elements whose &lt;row&gt;
    /// attributes are the fields, and &lt;include file=".."/&gt; elements naming further files (relative to it)
    /// whose tables are merged in: rows of a table that already exists are added to it. A handler that changes
    /// data sets row attributes; the files are not rewritten.
    /// </summary>
    public static class Data
    {
        public static XmlDocument Doc = new XmlDocument();
        public static string Folder;

        public static void Load(string path)
        {
            Doc.Load(path);
            Folder = Path.GetDirectoryName(Path.GetFullPath(path));
            foreach (XmlElement include in Doc.DocumentElement.SelectNodes("include"))
            {
                XmlDocument part = new XmlDocument();
                part.Load(Path.Combine(Folder, include.GetAttribute("file")));
                foreach (XmlElement table in part.DocumentElement.SelectNodes("table"))
                {
                    XmlElement existing = (XmlElement)Doc.DocumentElement.SelectSingleNode("table[@name='" + table.GetAttribute("name") + "']");
                    if (null == existing) Doc.DocumentElement.AppendChild(Doc.ImportNode(table, true));
                    else foreach (XmlNode row in table.ChildNodes) existing.AppendChild(Doc.ImportNode(row, true));
                }
            }
        }

        public static XmlElement Table(string name)
        {
            foreach (XmlElement table in Doc.DocumentElement.GetElementsByTagName("table"))
            {
                if (table.GetAttribute("name") == name) return table;
            }
            throw new Exception("The stand-in's data has no table " + name + ".");
        }

        public static List<XmlElement> Rows(string table)
        {
            List<XmlElement> rows = new List<XmlElement>();
            foreach (XmlNode node in Table(table).ChildNodes)
            {
                if (node.Name == "row") rows.Add((XmlElement)node);
            }
            return rows;
        }

        /// <summary>
        /// The rows whose attribute equals the value (compared without case, like ERP codes).
        /// </summary>
        public static List<XmlElement> Select(string table, string attribute, string value)
        {
            return Rows(table).FindAll(row => string.Equals(row.GetAttribute(attribute), value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds a (signed) quantity to a bin content row of the location, bin, item, variant, lot and serial number,
        /// creating the row when there is none, and returns the new quantity. The postings of all areas go through here.
        /// </summary>
        public static decimal Book(string location, string bin, string item, string variant, string lot, string serial, decimal quantity)
        {
            XmlElement content = Rows("bincontent").Find(row => Same(row, "location", location) && Same(row, "bin", bin) && Same(row, "item", item)
                && Same(row, "variant", variant) && Same(row, "lot", lot) && Same(row, "serial", serial));
            if (null == content)
            {
                content = Doc.CreateElement("row");
                content.SetAttribute("location", location);
                content.SetAttribute("bin", bin);
                content.SetAttribute("item", item);
                content.SetAttribute("variant", variant ?? "");
                content.SetAttribute("uom", "PCS");
                content.SetAttribute("quantity", "0");
                content.SetAttribute("lot", lot ?? "");
                content.SetAttribute("serial", serial ?? "");
                Table("bincontent").AppendChild(content);
            }
            decimal total = Number(content.GetAttribute("quantity")) + quantity;
            content.SetAttribute("quantity", total.ToString(CultureInfo.InvariantCulture));
            return total;
        }

        /// <summary>
        /// Whether the row's attribute equals the value (compared without case; null counts as "").
        /// </summary>
        public static bool Same(XmlElement row, string attribute, string value)
        {
            return string.Equals(row.GetAttribute(attribute), value ?? "", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A number as the data keeps it (invariant).
        /// </summary>
        public static string Text(decimal number)
        {
            return number.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A number as the data and the program's requests write it (invariant, "" = 0).
        /// </summary>
        public static decimal Number(string text)
        {
            decimal number;
            return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        /// <summary>
        /// The first row whose attribute equals the value, or null.
        /// </summary>
        public static XmlElement Find(string table, string attribute, string value)
        {
            List<XmlElement> rows = Select(table, attribute, value);
            return rows.Count > 0 ? rows[0] : null;
        }
    }

    /// <summary>
    /// Writers for the reply shapes the program parses.
    /// </summary>
    public static class Reply
    {
        public static string X(string text)
        {
            return SecurityElement.Escape(text ?? "");
        }

        public static string Error(string message)
        {
            return "<ERROR><MSG>" + X(message) + "</MSG></ERROR>";
        }

        public static string Value(string value)
        {
            return "<VALUE>" + X(value) + "</VALUE>";
        }

        public static string Option(string key, string value)
        {
            return "<OPTION key=\"" + X(key) + "\" value=\"" + X(value) + "\"/>";
        }

        /// <summary>
        /// A row's attributes as name/value pairs, without the ones named in skip. Setting a pair again
        /// keeps its place, so a second row can override the first.
        /// </summary>
        public static Dictionary<string, string> Fields(XmlElement row, params string[] skip)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (XmlAttribute attribute in row.Attributes)
            {
                if (Array.IndexOf(skip, attribute.Name) < 0) fields[attribute.Name] = attribute.Value;
            }
            return fields;
        }

        /// <summary>
        /// One element holding a child element per field: &lt;ITEM&gt;&lt;NUMBER&gt;1000&lt;/NUMBER&gt;..&lt;/ITEM&gt;.
        /// </summary>
        public static string Element(string name, Dictionary<string, string> fields)
        {
            StringBuilder xml = new StringBuilder("<" + name + ">");
            foreach (KeyValuePair<string, string> field in fields)
            {
                xml.Append("<" + field.Key + ">" + X(field.Value) + "</" + field.Key + ">");
            }
            return xml.Append("</" + name + ">").ToString();
        }

        /// <summary>
        /// A NavDataSet table: &lt;TABLE id="table"&gt;&lt;C t=".." n=".."/&gt;..&lt;R&gt;&lt;F&gt;v&lt;/F&gt;..&lt;/R&gt;&lt;/TABLE&gt;.
        /// The columns are the table's &lt;C&gt; elements in the data; a column's value is the row attribute
        /// named by its a attribute (else by n), or its d attribute when the row lacks it (else 0 for the
        /// number and bool types, "" for the others), so int columns are never empty.
        /// </summary>
        public static string Table(string table, IEnumerable<XmlElement> rows)
        {
            List<XmlElement> columns = new List<XmlElement>();
            StringBuilder xml = new StringBuilder("<TABLE id=\"" + X(table) + "\">");
            foreach (XmlNode node in Data.Table(table).ChildNodes)
            {
                if (node.Name != "C") continue;
                columns.Add((XmlElement)node);
                xml.Append("<C");
                foreach (XmlAttribute attribute in node.Attributes)
                {
                    if (attribute.Name != "a" && attribute.Name != "d") xml.Append(" " + attribute.Name + "=\"" + X(attribute.Value) + "\"");
                }
                xml.Append("/>");
            }
            foreach (XmlElement row in rows)
            {
                xml.Append("<R>");
                foreach (XmlElement column in columns)
                {
                    string attribute = column.HasAttribute("a") ? column.GetAttribute("a") : column.GetAttribute("n");
                    string type = column.HasAttribute("t") ? column.GetAttribute("t").ToLower() : "s";
                    string value = column.HasAttribute("d") ? column.GetAttribute("d") : (type == "i" || type == "d" || type == "b" ? "0" : "");
                    if (row.HasAttribute(attribute)) value = row.GetAttribute(attribute);
                    xml.Append("<F>" + X(value) + "</F>");
                }
                xml.Append("</R>");
            }
            return xml.Append("</TABLE>").ToString();
        }
    }
}
