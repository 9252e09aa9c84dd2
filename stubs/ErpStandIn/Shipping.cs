// ERP stand-in for tests and trial runs: the shipping events (70000-70057), answered from data/shipping.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    public static class ShippingEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 70000, GetSalesOrder },
            { 70002, GetDocumentList },
            { 70003, UpdateSalesLine },
            { 70004, PostSalesOrder },
            { 70005, GetWhseShipment },
            { 70007, UpdateShipmentLine },
            { 70008, PostWhseShipment },
            { 70011, GetTransferOrder },
            { 70012, UpdateTransferLine },
            { 70013, PostTransferOrder },
            { 70025, AddSalesLine },
            { 70050, ProcessLPScan },
            { 70051, ProcessLPScan },
            { 70052, ProcessLPScan },
            { 70057, GetSuggestedItemTracking },
        };

        /// <summary>
        /// A kind of shipping document: its header and line tables, its name in messages and its list barcode prefix.
        /// </summary>
        class Kind
        {
            public string Header, Line, Name, Prefix;
        }

        static readonly Kind Sales = new Kind { Header = "shipsalesheader", Line = "shipsalesline", Name = "Sales order", Prefix = "%s%" };
        static readonly Kind Shipment = new Kind { Header = "shipmentheader", Line = "shipmentline", Name = "Warehouse shipment", Prefix = "%ws%" };
        static readonly Kind Transfer = new Kind { Header = "shiptransferheader", Line = "shiptransferline", Name = "Transfer order", Prefix = "%t%" };


        static decimal Field(XmlElement row, string attribute)
        {
            return Data.Number(row.GetAttribute(attribute));
        }

        static bool Same(string one, string other)
        {
            return string.Equals(one, other, StringComparison.OrdinalIgnoreCase);
        }

        static List<XmlElement> Lines(Kind kind, string document)
        {
            return Data.Select(kind.Line, "doc", document);
        }

        static List<XmlElement> Tracking(string document, string line)
        {
            return Data.Rows("shiptracking").FindAll(row => Same(row.GetAttribute("doc"), document) && row.GetAttribute("line") == line);
        }

        /// <summary>
        /// A NavDataSet table named id with the columns of a data table: C and F carry their position as i (so line
        /// updates can be applied), and a line's lots and serial numbers to ship follow its fields as RE/LINE.
        /// </summary>
        static string Table(string id, string table, IEnumerable<XmlElement> rows)
        {
            List<XmlElement> declared = new List<XmlElement>();
            foreach (XmlNode node in Data.Table(table).ChildNodes) if (node.Name == "C") declared.Add((XmlElement)node);
            StringBuilder xml = new StringBuilder("<TABLE id=\"" + id + "\"><COLS>");
            for (int i = 0; i < declared.Count; i++)
            {
                xml.Append("<C");
                foreach (XmlAttribute attribute in declared[i].Attributes)
                {
                    if (attribute.Name != "a") xml.Append(" " + attribute.Name + "=\"" + Reply.X(attribute.Value) + "\"");
                }
                xml.Append(" i=\"" + i + "\"/>");
            }
            xml.Append("</COLS><ROWS>");
            foreach (XmlElement row in rows) xml.Append(Row(declared, row));
            return xml.Append("</ROWS></TABLE>").ToString();
        }

        static string Row(List<XmlElement> declared, XmlElement row)
        {
            StringBuilder xml = new StringBuilder("<R>");
            for (int i = 0; i < declared.Count; i++)
            {
                string type = declared[i].GetAttribute("t");
                string value = row.GetAttribute(declared[i].GetAttribute("a"));
                if (value == "" && (type == "i" || type == "d" || type == "b")) value = "0";
                xml.Append("<F i=\"" + i + "\">" + Reply.X(value) + "</F>");
            }
            if (row.HasAttribute("doc"))
            {
                xml.Append("<RE>");
                foreach (XmlElement entry in Tracking(row.GetAttribute("doc"), row.GetAttribute("line")))
                {
                    Dictionary<string, string> fields = new Dictionary<string, string>();
                    fields["ENTRY_NUMBER"] = entry.GetAttribute("entry");
                    fields["ITEM_NUMBER"] = entry.GetAttribute("item");
                    fields["SOURCE_ID"] = entry.GetAttribute("doc");
                    fields["SOURCE_REF_NUMBER"] = entry.GetAttribute("line");
                    fields["POSITIVE"] = "0";
                    fields["SERIAL_NUMBER"] = entry.GetAttribute("serial");
                    fields["LOT_NUMBER"] = entry.GetAttribute("lot");
                    fields["QTY_BASE"] = Data.Text(-Field(entry, "qty"));
                    fields["QTY_HANDLE_BASE"] = Data.Text(-Field(entry, "qty"));
                    fields["QTY_PER_UOM"] = "1";
                    fields["EXP"] = "";
                    xml.Append(Reply.Element("LINE", fields));
                }
                xml.Append("</RE>");
            }
            return xml.Append("</R>").ToString();
        }

        /// <summary>
        /// The changed lines as a line update reply: LINES/R, each field with its column position.
        /// </summary>
        static string Changed(Kind kind, XmlElement line)
        {
            List<XmlElement> declared = new List<XmlElement>();
            foreach (XmlNode node in Data.Table(kind.Line).ChildNodes) if (node.Name == "C") declared.Add((XmlElement)node);
            return "<LINES>" + Row(declared, line) + "</LINES>";
        }

        /// <summary>
        /// A document as the screens load it: header, lines (with their lots and serial numbers to ship) and, when
        /// the program asks for them (need_itemtracking), the item tracking codes.
        /// </summary>
        static string Document(Kind kind, string document, Request request)
        {
            XmlElement header = Data.Find(kind.Header, "no", document);
            if (null == header) return Reply.Error(kind.Name + " " + document + " does not exist.");
            string xml = "<DATASET>" + Table("header", kind.Header, new[] { header }) + Table("lines", kind.Line, Lines(kind, document));
            if (request.Key("need_itemtracking") == "1") xml += Reply.Table("itemtrackingcodes", Data.Rows("itemtrackingcodes"));
            return xml + "</DATASET>";
        }

        /// <summary>
        /// 70000 getSalesOrder: the sales order doc_num.
        /// </summary>
        static string GetSalesOrder(Request request)
        {
            return Document(Sales, request.Key("doc_num"), request);
        }

        /// <summary>
        /// 70005 getWhseShipment: the warehouse shipment doc_num.
        /// </summary>
        static string GetWhseShipment(Request request)
        {
            return Document(Shipment, request.Key("doc_num"), request);
        }

        /// <summary>
        /// 70011 getTransferOrder (outbound): the transfer order doc_num.
        /// </summary>
        static string GetTransferOrder(Request request)
        {
            return Document(Transfer, request.Key("doc_num"), request);
        }

        /// <summary>
        /// What the bin holds of an item (lot, serial) less what other shipping lines already take of it.
        /// </summary>
        static decimal Available(string location, string bin, string item, string variant, string lot, string serial, XmlElement except)
        {
            decimal quantity = 0;
            foreach (XmlElement content in Data.Rows("bincontent"))
            {
                if (Same(content.GetAttribute("location"), location) && Same(content.GetAttribute("bin"), bin) && Same(content.GetAttribute("item"), item)
                    && Same(content.GetAttribute("variant"), variant) && Same(content.GetAttribute("lot"), lot) && Same(content.GetAttribute("serial"), serial))
                    quantity += Field(content, "quantity");
            }
            foreach (XmlElement entry in Data.Rows("shiptracking"))
            {
                if (entry != except && Same(entry.GetAttribute("bin"), bin) && Same(entry.GetAttribute("item"), item) && Same(entry.GetAttribute("lot"), lot)
                    && Same(entry.GetAttribute("serial"), serial)) quantity -= Field(entry, "qty");
            }
            return quantity;
        }

        /// <summary>
        /// Sets a line's quantity to ship (at most what is outstanding). On a lot or serial tracked line the
        /// difference goes to the lot/serial entry, which the line's bin must hold; without a lot and serial number
        /// only 0 is taken (it clears the line's entries). Returns an error message, or null.
        /// </summary>
        static string SetToShip(Kind kind, XmlElement line, decimal quantity, string lot, string serial, string location)
        {
            string lineNo = line.GetAttribute("line"), document = line.GetAttribute("doc"), item = line.GetAttribute("item");
            decimal outstanding = Field(line, "quantity") - Field(line, "shipped");
            if (quantity < 0) return "Qty. to Ship must not be negative.";
            if (quantity > outstanding)
                return "Qty. to Ship must not be greater than " + Data.Text(outstanding) + " on line " + lineNo + " of " + document + ".";
            decimal change = quantity - Field(line, "to_ship");
            if (line.GetAttribute("tracking") != "")
            {
                if (lot == "" && serial == "")
                {
                    if (quantity != 0) return "Item " + item + " needs a lot or serial number.";
                    foreach (XmlElement entry in Tracking(document, lineNo)) entry.ParentNode.RemoveChild(entry);
                }
                else if (change != 0)
                {
                    XmlElement entry = Tracking(document, lineNo).Find(row => Same(row.GetAttribute("lot"), lot) && Same(row.GetAttribute("serial"), serial));
                    decimal taken = (null == entry ? 0 : Field(entry, "qty")) + change;
                    string name = serial != "" ? "Serial number " + serial : "Lot " + lot;
                    if (taken < 0) return name + " is not on line " + lineNo + ".";
                    if (serial != "" && taken > 1) return name + " is already on line " + lineNo + ".";
                    decimal available = Available(location, line.GetAttribute("bin"), item, line.GetAttribute("variant"), lot, serial, entry);
                    if (available <= 0) return name + " of item " + item + " is not available in bin " + line.GetAttribute("bin") + ".";
                    if (taken > available) return name + " of item " + item + ": bin " + line.GetAttribute("bin") + " has only " + Data.Text(available) + " left to ship.";
                    if (null == entry)
                    {
                        int next = 7001;
                        foreach (XmlElement row in Data.Rows("shiptracking")) next = Math.Max(next, (int)Field(row, "entry") + 1);
                        entry = Data.Doc.CreateElement("row");
                        entry.SetAttribute("doc", document);
                        entry.SetAttribute("line", lineNo);
                        entry.SetAttribute("entry", next.ToString());
                        entry.SetAttribute("item", item);
                        entry.SetAttribute("bin", line.GetAttribute("bin"));
                        entry.SetAttribute("lot", lot);
                        entry.SetAttribute("serial", serial);
                        Data.Table("shiptracking").AppendChild(entry);
                    }
                    entry.SetAttribute("qty", Data.Text(taken));
                    if (taken == 0) entry.ParentNode.RemoveChild(entry);
                }
            }
            else if (quantity > Available(location, line.GetAttribute("bin"), item, line.GetAttribute("variant"), "", "", null))
            {
                return "Bin " + line.GetAttribute("bin") + " does not hold " + Data.Text(quantity) + " of item " + item + ".";
            }
            line.SetAttribute("to_ship", Data.Text(quantity));
            return null;
        }

        /// <summary>
        /// A line update: line_number of doc_num gets the quantity to ship in the key named quantity (see
        /// SetToShip); a bin sent becomes the bin of a line that has none. Answers the line.
        /// </summary>
        static string UpdateLine(Kind kind, Request request, string quantity)
        {
            string document = request.Key("doc_num"), lineNo = request.Key("line_number");
            XmlElement header = Data.Find(kind.Header, "no", document);
            if (null == header) return Reply.Error(kind.Name + " " + document + " does not exist.");
            XmlElement line = Lines(kind, document).Find(row => row.GetAttribute("line") == lineNo);
            if (null == line) return Reply.Error(kind.Name + " " + document + " has no line " + lineNo + ".");
            if (line.GetAttribute("bin") == "" && request.Key("bin") != "") line.SetAttribute("bin", request.Key("bin"));
            string error = SetToShip(kind, line, Data.Number(request.Key(quantity)), request.Key("lot_number"), request.Key("serial_number"), header.GetAttribute("location"));
            return null == error ? Changed(kind, line) : Reply.Error(error);
        }

        /// <summary>
        /// 70003 updateSalesLine: see UpdateLine (qty_to_handle).
        /// </summary>
        static string UpdateSalesLine(Request request)
        {
            return UpdateLine(Sales, request, "qty_to_handle");
        }

        /// <summary>
        /// 70007 updateShipmentLine: see UpdateLine (qty_to_handle).
        /// </summary>
        static string UpdateShipmentLine(Request request)
        {
            return UpdateLine(Shipment, request, "qty_to_handle");
        }

        /// <summary>
        /// 70012 updateTransferLine (outbound): see UpdateLine (qty_to_ship).
        /// </summary>
        static string UpdateTransferLine(Request request)
        {
            return UpdateLine(Transfer, request, "qty_to_ship");
        }

        /// <summary>
        /// 70025 addSalesLine: a new line of item_number on the point-of-sale order doc_num, quantity to ship =
        /// quantity (lot_number/serial_number for a tracked item), from bin_code or else the first bin that holds
        /// the item. Answers the new line.
        /// </summary>
        static string AddSalesLine(Request request)
        {
            string document = request.Key("doc_num"), lot = request.Key("lot_number"), serial = request.Key("serial_number");
            XmlElement header = Data.Find(Sales.Header, "no", document);
            if (null == header) return Reply.Error("Sales order " + document + " does not exist.");
            if (header.GetAttribute("pos") != "1") return Reply.Error("Sales order " + document + " takes no new lines: it is not a point-of-sale order.");
            XmlElement item = Data.Find("item", "NUMBER", request.Key("item_number"));
            if (null == item) return Reply.Error("Item " + request.Key("item_number") + " does not exist.");
            decimal quantity = Data.Number(request.Key("quantity"));
            if (quantity <= 0) return Reply.Error("The quantity must be greater than 0.");
            string location = header.GetAttribute("location"), bin = request.Key("bin_code");
            if (bin == "")
            {
                XmlElement content = Data.Rows("bincontent").Find(row => Same(row.GetAttribute("location"), location) && Same(row.GetAttribute("item"), item.GetAttribute("NUMBER"))
                    && Same(row.GetAttribute("lot"), lot) && Same(row.GetAttribute("serial"), serial) && Field(row, "quantity") > 0);
                if (null == content) return Reply.Error("No bin of " + location + " holds item " + item.GetAttribute("NUMBER") + ".");
                bin = content.GetAttribute("bin");
            }
            int next = 10000;
            foreach (XmlElement row in Lines(Sales, document)) next = Math.Max(next, (int)Field(row, "line") + 10000);
            XmlElement line = Data.Doc.CreateElement("row");
            line.SetAttribute("doc", document);
            line.SetAttribute("line", next.ToString());
            line.SetAttribute("item", item.GetAttribute("NUMBER"));
            line.SetAttribute("variant", request.Key("variant_code"));
            line.SetAttribute("description", item.GetAttribute("DESCR"));
            line.SetAttribute("uom", item.GetAttribute("UOM"));
            line.SetAttribute("tracking", item.GetAttribute("ITEMTRACKINGCODE"));
            line.SetAttribute("bin", bin);
            line.SetAttribute("quantity", Data.Text(quantity));
            line.SetAttribute("outstanding", Data.Text(quantity));
            string error = SetToShip(Sales, line, quantity, lot, serial, location);
            if (null != error) return Reply.Error(error);
            Data.Table(Sales.Line).AppendChild(line);
            return Changed(Sales, line);
        }

        /// <summary>
        /// Posting: each line's quantity to ship is booked out of its bin (per lot and serial number on tracked
        /// lines) and added to its shipped quantity (and to the sales line a shipment line comes from); the
        /// quantities to ship become 0. Nothing to ship is refused. Answers a message.
        /// </summary>
        static string Post(Kind kind, string document)
        {
            XmlElement header = Data.Find(kind.Header, "no", document);
            if (null == header) return Reply.Error(kind.Name + " " + document + " does not exist.");
            List<XmlElement> lines = Lines(kind, document).FindAll(row => Field(row, "to_ship") > 0);
            if (lines.Count == 0) return Reply.Error("There is nothing to ship on " + document + ".");
            string location = header.GetAttribute("location");
            decimal total = 0;
            foreach (XmlElement line in lines)
            {
                decimal quantity = Field(line, "to_ship");
                string lineNo = line.GetAttribute("line"), bin = line.GetAttribute("bin"), item = line.GetAttribute("item"), variant = line.GetAttribute("variant");
                if (line.GetAttribute("tracking") == "") Data.Book(location, bin, item, variant, "", "", -quantity);
                foreach (XmlElement entry in Tracking(document, lineNo))
                {
                    Data.Book(location, bin, item, variant, entry.GetAttribute("lot"), entry.GetAttribute("serial"), -Field(entry, "qty"));
                    entry.ParentNode.RemoveChild(entry);
                }
                line.SetAttribute("shipped", Data.Text(Field(line, "shipped") + quantity));
                line.SetAttribute("outstanding", Data.Text(Field(line, "quantity") - Field(line, "shipped")));
                line.SetAttribute("to_ship", "0");
                if (kind == Shipment)
                {
                    XmlElement source = Lines(Sales, line.GetAttribute("source_no")).Find(row => row.GetAttribute("line") == line.GetAttribute("source_line"));
                    if (null != source)
                    {
                        source.SetAttribute("shipped", Data.Text(Field(source, "shipped") + quantity));
                        source.SetAttribute("outstanding", Data.Text(Field(source, "quantity") - Field(source, "shipped")));
                    }
                }
                total += quantity;
            }
            return "<MESSAGE>" + Reply.X(kind.Name + " " + document + ": " + Data.Text(total) + " shipped on " + lines.Count + " line(s).") + "</MESSAGE>";
        }

        /// <summary>
        /// 70004 post sales order shipment (menu row): see Post (doc_num, or the header's "No.").
        /// </summary>
        static string PostSalesOrder(Request request)
        {
            return Post(Sales, request.Key("doc_num") != "" ? request.Key("doc_num") : request.Key("No."));
        }

        /// <summary>
        /// 70008 postWhseShipment (menu row): see Post (doc_num, or the header's "No.").
        /// </summary>
        static string PostWhseShipment(Request request)
        {
            return Post(Shipment, request.Key("doc_num") != "" ? request.Key("doc_num") : request.Key("No."));
        }

        /// <summary>
        /// 70013 post transfer shipment (menu row): see Post (doc_num, or the header's "No.").
        /// </summary>
        static string PostTransferOrder(Request request)
        {
            return Post(Transfer, request.Key("doc_num") != "" ? request.Key("doc_num") : request.Key("No."));
        }

        /// <summary>
        /// 70002 getDocList: table "list" of the documents with something outstanding (or point-of-sale orders) whose
        /// number or header text contains filter, or (for an item scan) that have a line of item_number; Barcode opens
        /// the document.
        /// </summary>
        static string GetDocumentList(Request request)
        {
            string filter = request.Key("filter"), item = request.Key("item_number");
            List<XmlElement> rows = new List<XmlElement>();
            foreach (Kind kind in new[] { Sales, Shipment, Transfer })
            {
                foreach (XmlElement header in Data.Rows(kind.Header))
                {
                    string document = header.GetAttribute("no");
                    List<XmlElement> lines = Lines(kind, document).FindAll(line => Field(line, "quantity") > Field(line, "shipped")
                        && (item == "" || Same(line.GetAttribute("item"), item)));
                    string text = "";
                    foreach (XmlAttribute attribute in header.Attributes) text += attribute.Value + " ";
                    if ((lines.Count == 0 && header.GetAttribute("pos") != "1") || (item == "" && text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)) continue;
                    XmlElement row = Data.Doc.CreateElement("row");
                    row.SetAttribute("barcode", kind.Prefix + document);
                    row.SetAttribute("no", document);
                    row.SetAttribute("type", kind.Name);
                    row.SetAttribute("description", header.GetAttribute(kind == Transfer ? "to_name" : kind == Sales ? "customer" : "date"));
                    rows.Add(row);
                }
            }
            if (rows.Count == 0) return Reply.Error("No open shipping document matches " + (item != "" ? item : filter) + ".");
            return Table("list", "shipdocument", rows);
        }

        /// <summary>
        /// 70057 getSuggestedItemTracking: table "list" of the lots and serial numbers of item_number (variant_code)
        /// in the bins of the location, with the quantity not yet taken by a shipping line.
        /// </summary>
        static string GetSuggestedItemTracking(Request request)
        {
            string location = request.Key("location") != "" ? request.Key("location") : Data.Find("config", "key", "location_code").GetAttribute("value");
            List<XmlElement> rows = new List<XmlElement>();
            foreach (XmlElement content in Data.Rows("bincontent"))
            {
                if (!Same(content.GetAttribute("location"), location) || !Same(content.GetAttribute("item"), request.Key("item_number"))
                    || !Same(content.GetAttribute("variant"), request.Key("variant_code")) || content.GetAttribute("lot") + content.GetAttribute("serial") == "") continue;
                decimal available = Available(location, content.GetAttribute("bin"), content.GetAttribute("item"), content.GetAttribute("variant"),
                    content.GetAttribute("lot"), content.GetAttribute("serial"), null);
                if (available <= 0 || rows.Exists(row => Same(row.GetAttribute("bin"), content.GetAttribute("bin")) && Same(row.GetAttribute("lot"), content.GetAttribute("lot"))
                    && Same(row.GetAttribute("serial"), content.GetAttribute("serial")))) continue;
                XmlElement suggestion = (XmlElement)content.CloneNode(false);
                suggestion.SetAttribute("quantity", Data.Text(available));
                rows.Add(suggestion);
            }
            if (rows.Count == 0) return Reply.Error("No lot or serial number of item " + request.Key("item_number") + " is in stock at " + location + ".");
            return Table("list", "shipsuggestion", rows);
        }

        /// <summary>
        /// 70050 processSalesLPScan, 70051 processShipmentLPScan, 70052 processTransferLPScan: the lines of the plate
        /// lp_number that the request names (key = the plate's line number, value = the quantity chosen) go onto the
        /// quantity to ship of the first line of document doc_num with that item and variant and room for it, with the
        /// plate line's lot or serial number (see SetToShip); the plate then belongs to the document. Answers the plate
        /// number as VALUE (the screen reloads the document).
        /// </summary>
        static string ProcessLPScan(Request request)
        {
            Kind kind = request.EventId == 70050 ? Sales : request.EventId == 70051 ? Shipment : Transfer;
            string document = request.Key("doc_num"), plateNo = request.Key("lp_number");
            XmlElement header = Data.Find(kind.Header, "no", document);
            if (null == header) return Reply.Error(kind.Name + " " + document + " does not exist.");
            XmlElement plate = Data.Find("lp", "no", plateNo);
            if (null == plate) return Reply.Error("License plate " + plateNo + " does not exist.");
            foreach (KeyValuePair<string, string> key in request.Keys)
            {
                XmlElement entry = Data.Rows("lpline").Find(row => Same(row.GetAttribute("lp"), plateNo) && row.GetAttribute("line") == key.Key);
                decimal quantity = Data.Number(key.Value);
                if (null == entry || quantity <= 0) continue;
                string item = entry.GetAttribute("item");
                XmlElement line = Lines(kind, document).Find(row => Same(row.GetAttribute("item"), item) && Same(row.GetAttribute("variant"), entry.GetAttribute("variant"))
                    && Field(row, "quantity") - Field(row, "shipped") - Field(row, "to_ship") >= quantity);
                if (null == line) return Reply.Error(document + " has no line of item " + item + " that takes " + Data.Text(quantity) + " more from license plate " + plateNo + ".");
                string error = SetToShip(kind, line, Field(line, "to_ship") + quantity, entry.GetAttribute("lot"), entry.GetAttribute("serial"), header.GetAttribute("location"));
                if (null != error) return Reply.Error(error);
            }
            plate.SetAttribute("source_doc", kind == Sales ? "2" : kind == Shipment ? "12" : "4");
            plate.SetAttribute("source_no", document);
            return Reply.Value(plateNo);
        }
    }
}
