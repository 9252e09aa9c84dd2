// ERP stand-in for tests and trial runs: the shared item and document events (412 lookup, 701, 702, 800, 900, 910, 920, 950, 960, 971), answered from data/items.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace ErpStandIn
{
    public static class ItemEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 412, GenericTableLookup },
            { 701, GetLotSerialInformation },
            { 702, GetItemDetails },
            { 800, AutoCreateLotSerialNo },
            { 900, ChangeExpirationDate },
            { 910, GetItemUnitsOfMeasure },
            { 920, SetRecordValue },
            { 950, GetLPDimensionUOM },
            { 960, ConvertUnitOfMeasure },
            { 971, DocumentClosing },
        };

        /// <summary>
        /// The item row of the request's item_number, or null.
        /// </summary>
        public static XmlElement Item(Request request)
        {
            return Data.Find("item", "NUMBER", request.Key("item_number"));
        }

        /// <summary>
        /// 412 genericTableLookup: the rows of the data table that the lookup row of table_id names, filtered by
        /// table_filter's Field=CONST(value) terms, as table list with a column per table_fields name (space-separated)
        /// and the column barcode, which is lookupformat with %1, %2, .. replaced by those fields' values.
        /// </summary>
        static string GenericTableLookup(Request request)
        {
            XmlElement lookup = Data.Find("lookup", "id", request.Key("table_id"));
            if (null == lookup) return Reply.Error("There is no lookup of table " + request.Key("table_id") + ".");
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (string pair in lookup.GetAttribute("fields").Split(','))
            {
                attributes[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
            }
            string[] fields = request.Key("table_fields").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string xml = "<TABLE id=\"list\">";
            foreach (string field in fields) xml += "<C t=\"s\" n=\"" + Reply.X(field) + "\"/>";
            xml += "<C t=\"s\" n=\"barcode\" v=\"0\"/>";
            MatchCollection terms = Regex.Matches(request.Key("table_filter"), @"([^(,]+)=CONST\(([^)]*)\)");
            foreach (XmlElement row in Data.Rows(lookup.GetAttribute("table")))
            {
                bool match = true;
                foreach (Match term in terms)
                {
                    string attribute;
                    if (attributes.TryGetValue(term.Groups[1].Value.Trim(), out attribute) && !string.Equals(row.GetAttribute(attribute), term.Groups[2].Value, StringComparison.OrdinalIgnoreCase)) match = false;
                }
                if (!match) continue;
                string barcode = request.Key("lookupformat");
                xml += "<R>";
                for (int i = 0; i < fields.Length; i++)
                {
                    string attribute;
                    string value = attributes.TryGetValue(fields[i], out attribute) ? row.GetAttribute(attribute) : "";
                    barcode = barcode.Replace("%" + (i + 1), value);
                    xml += "<F>" + Reply.X(value) + "</F>";
                }
                xml += "<F>" + Reply.X(barcode) + "</F></R>";
            }
            return xml + "</TABLE>";
        }

        static string NoItem(Request request)
        {
            return Reply.Error("There is no item " + request.Key("item_number") + ".");
        }

        /// <summary>
        /// 702 getItemDetails: ITEM with the item row's fields, the lot's expiration date (EXP) and, when a bin is
        /// given, the quantity of the item (variant, lot, serial number) in that bin (QUANTITY).
        /// </summary>
        static string GetItemDetails(Request request)
        {
            XmlElement item = Item(request);
            if (null == item) return NoItem(request);
            Dictionary<string, string> fields = Reply.Fields(item);
            XmlElement lot = Data.Rows("lotinfo").Find(row => Data.Same(row, "item", request.Key("item_number")) && Data.Same(row, "lot", request.Key("lot_number")));
            if (request.Key("lot_number") != "" && null != lot) fields["EXP"] = lot.GetAttribute("expiration");
            if (request.Key("bin_code") != "")
            {
                decimal quantity = 0;
                foreach (XmlElement content in Data.Select("bincontent", "bin", request.Key("bin_code")))
                {
                    if (Data.Same(content, "item", request.Key("item_number")) && Data.Same(content, "variant", request.Key("variant_code"))
                        && (request.Key("lot_number") == "" || Data.Same(content, "lot", request.Key("lot_number")))
                        && (request.Key("serial_number") == "" || Data.Same(content, "serial", request.Key("serial_number"))))
                        quantity += Data.Number(content.GetAttribute("quantity"));
                }
                fields["BIN"] = request.Key("bin_code");
                fields["QUANTITY"] = quantity.ToString(CultureInfo.InvariantCulture);
            }
            return Reply.Element("ITEM", fields);
        }

        /// <summary>
        /// 910 getItemUnitsOfMeasure: the item's itemuom rows as UOM elements or, for a pick list (wmdm_dataset=1),
        /// as the NavDataSet table list (columns of uomlist: Code, Description, Qty. per Unit of Measure).
        /// </summary>
        static string GetItemUnitsOfMeasure(Request request)
        {
            if (null == Item(request)) return NoItem(request);
            List<XmlElement> units = Data.Select("itemuom", "item", request.Key("item_number"));
            if (request.Key("wmdm_dataset") == "1") return "<DATASET>" + Reply.Table("uomlist", units).Replace("<TABLE id=\"uomlist\">", "<TABLE id=\"list\">") + "</DATASET>";
            string xml = "<UOMS>";
            foreach (XmlElement unit in units) xml += Reply.Element("UOM", Reply.Fields(unit, "item"));
            return xml + "</UOMS>";
        }

        /// <summary>
        /// 960 convertUnitOfMeasure: VALUE = value_to_convert in from_uom expressed in to_uom, by the units' QTYPERBASE.
        /// </summary>
        static string ConvertUnitOfMeasure(Request request)
        {
            List<XmlElement> units = Data.Select("itemuom", "item", request.Key("item_number"));
            XmlElement from = units.Find(row => Data.Same(row, "CODE", request.Key("from_uom")));
            XmlElement to = units.Find(row => Data.Same(row, "CODE", request.Key("to_uom")));
            if (null == from || null == to) return Reply.Error("Item " + request.Key("item_number") + " has no unit of measure " + (null == from ? request.Key("from_uom") : request.Key("to_uom")) + ".");
            decimal value = Data.Number(request.Key("value_to_convert")) * Data.Number(from.GetAttribute("QTYPERBASE")) / Data.Number(to.GetAttribute("QTYPERBASE"));
            return Reply.Value(value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 800 autoCreateLotSerialNo: ITEM with a new LOT (auto_gen_ln=1) and/or SN (auto_gen_sn=1) from the
        /// numberseries rows (prefix + next, next is counted up).
        /// </summary>
        static string AutoCreateLotSerialNo(Request request)
        {
            if (null == Item(request)) return NoItem(request);
            Dictionary<string, string> fields = new Dictionary<string, string>();
            fields["SN"] = request.Key("auto_gen_sn") == "1" ? NextNumber("serial") : "";
            fields["LOT"] = request.Key("auto_gen_ln") == "1" ? NextNumber("lot") : "";
            return Reply.Element("ITEM", fields);
        }

        static string NextNumber(string kind)
        {
            XmlElement series = Data.Find("numberseries", "kind", kind);
            int next = (int)Data.Number(series.GetAttribute("next"));
            series.SetAttribute("next", (next + 1).ToString());
            return series.GetAttribute("prefix") + next.ToString("0000");
        }

        /// <summary>
        /// 900 changeExpirationDate: sets the expiration of the lot's lotinfo rows (adds one when the lot has none).
        /// </summary>
        static string ChangeExpirationDate(Request request)
        {
            if (request.Key("lot_number") == "") return Reply.Error("A lot number is needed to change an expiration date.");
            List<XmlElement> lots = Data.Select("lotinfo", "lot", request.Key("lot_number"));
            if (lots.Count == 0)
            {
                XmlElement row = Data.Doc.CreateElement("row");
                row.SetAttribute("lot", request.Key("lot_number"));
                row.SetAttribute("entry", request.Key("entry_number"));
                Data.Table("lotinfo").AppendChild(row);
                lots.Add(row);
            }
            foreach (XmlElement lot in lots) lot.SetAttribute("expiration", request.Key("exp_date"));
            return "<RESULT><SUCCESS>1</SUCCESS></RESULT>";
        }

        /// <summary>
        /// 971 (a document screen closes): recorded as a documentclosing row; VALUE OK.
        /// </summary>
        static string DocumentClosing(Request request)
        {
            XmlElement row = Data.Doc.CreateElement("row");
            row.SetAttribute("doc_num", request.Key("doc_num"));
            row.SetAttribute("document_type", request.Key("Document Type"));
            row.SetAttribute("details", request.Key("details"));
            Data.Table("documentclosing").AppendChild(row);
            return Reply.Value("OK");
        }

        /// <summary>
        /// 701 getLotSerialInformation: with a lot number the item's lotinfo rows of that lot (table LotInfo),
        /// else those of the serial number in serialinfo (table SerialInfo); a row without a variant is any variant's.
        /// </summary>
        static string GetLotSerialInformation(Request request)
        {
            if (null == Item(request)) return NoItem(request);
            bool lot = request.Key("lot_number") != "";
            string table = lot ? "lotinfo" : "serialinfo";
            List<XmlElement> rows = Data.Rows(table).FindAll(row => Data.Same(row, "item", request.Key("item_number")) && (row.GetAttribute("variant") == "" || request.Key("variant_code") == "" || Data.Same(row, "variant", request.Key("variant_code")))
                && Data.Same(row, lot ? "lot" : "serial", request.Key(lot ? "lot_number" : "serial_number")));
            return "<DATASET>" + Reply.Table(table, rows) + "</DATASET>";
        }

        /// <summary>
        /// 920 setRecordValue: every call is recorded as a recordvalue row (settable, setview, fields); for the lot
        /// (6505) and serial (6504) information tables the setfld values are written to the row the setview
        /// filter names (added when missing), each into the column whose name or caption is the field.
        /// </summary>
        static string SetRecordValue(Request request)
        {
            XmlElement record = Data.Doc.CreateElement("row");
            record.SetAttribute("settable", request.Key("settable"));
            record.SetAttribute("setview", request.Key("setview"));
            record.SetAttribute("source_event", request.Key("source_event"));
            string fields = "";
            foreach (KeyValuePair<string, string> key in request.Keys)
            {
                if (key.Key.StartsWith("setfld", StringComparison.OrdinalIgnoreCase)) fields += key.Key.Substring(6) + "=" + key.Value + ";";
            }
            record.SetAttribute("fields", fields);
            Data.Table("recordvalue").AppendChild(record);

            string table = request.Key("settable") == "6505" ? "lotinfo" : request.Key("settable") == "6504" ? "serialinfo" : null;
            if (null != table)
            {
                Dictionary<string, string> filter = new Dictionary<string, string>();
                foreach (Match match in Regex.Matches(request.Key("setview"), @"([^,(]+)=CONST\(([^)]*)\)")) filter[Column(table, match.Groups[1].Value.Trim())] = match.Groups[2].Value;
                XmlElement row = Data.Rows(table).Find(candidate =>
                {
                    foreach (KeyValuePair<string, string> pair in filter) if (null != pair.Key && !Data.Same(candidate, pair.Key, pair.Value) && !(pair.Key == "variant" && candidate.GetAttribute("variant") == "")) return false;
                    return true;
                });
                if (null == row)
                {
                    row = Data.Doc.CreateElement("row");
                    foreach (KeyValuePair<string, string> pair in filter) if (null != pair.Key) row.SetAttribute(pair.Key, pair.Value);
                    Data.Table(table).AppendChild(row);
                }
                foreach (KeyValuePair<string, string> key in request.Keys)
                {
                    string attribute = key.Key.StartsWith("setfld", StringComparison.OrdinalIgnoreCase) ? Column(table, key.Key.Substring(6)) : null;
                    if (null != attribute) row.SetAttribute(attribute, Option(table, attribute, key.Value));
                }
            }
            return "<RESULT><SUCCESS>1</SUCCESS><FAILURE>0</FAILURE></RESULT>";
        }

        /// <summary>
        /// A value for an option column (eo) given as the option's text is stored as its index, as 701 sends it.
        /// </summary>
        static string Option(string table, string attribute, string value)
        {
            foreach (XmlNode node in Data.Table(table).ChildNodes)
            {
                XmlElement column = node as XmlElement;
                if (null == column || column.Name != "C" || column.GetAttribute("a") != attribute || !column.HasAttribute("eo")) continue;
                int index = Array.IndexOf(column.GetAttribute("eo").Split(','), value);
                if (index >= 0) return index.ToString();
            }
            return value;
        }

        /// <summary>
        /// The row attribute of the data table's column whose name or caption is the field, or null.
        /// </summary>
        static string Column(string table, string field)
        {
            foreach (XmlNode node in Data.Table(table).ChildNodes)
            {
                XmlElement column = node as XmlElement;
                if (null == column || column.Name != "C") continue;
                if (string.Equals(column.GetAttribute("n"), field, StringComparison.OrdinalIgnoreCase) || string.Equals(column.GetAttribute("c"), field, StringComparison.OrdinalIgnoreCase)
                    || (field == "variant_code" && column.GetAttribute("n") == "Variant Code"))
                    return column.HasAttribute("a") ? column.GetAttribute("a") : column.GetAttribute("n");
            }
            return null;
        }

        /// <summary>
        /// 950 getLPDimensionUOM: the uom rows as table UOM (Code, Qty. per Unit of Measure, Category 1 length,
        /// 2 weight, 3 capacity).
        /// </summary>
        static string GetLPDimensionUOM(Request request)
        {
            return "<DATASET>" + Reply.Table("uom", Data.Rows("uom")) + "</DATASET>";
        }
    }
}
