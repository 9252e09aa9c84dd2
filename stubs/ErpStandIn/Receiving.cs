// ERP stand-in for tests and trial runs: the receiving events (50001-50052), answered from data/receiving.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    public static class ReceivingEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 50001, GetReceiptDocument },
            { 50002, UpdateReceiptLine },
            { 50004, PostWhseReceipt },
            { 50005, GetPurchaseOrder },
            { 50006, UpdatePurchaseLine },
            { 50008, PostPurchaseOrder },
            { 50010, GetDocumentList },
            { 50013, GetTransferOrder },
            { 50014, UpdateTransferLine },
            { 50015, PostTransferOrder },
            { 50050, ProcessLPScan },
            { 50051, ProcessLPScan },
            { 50052, ProcessLPScan },
        };

        /// <summary>
        /// A kind of receiving document: its header and line tables, its name in messages, its list barcode
        /// prefix, and whether its lot and serial numbers are given beforehand (an inbound transfer's are shipped).
        /// </summary>
        class Kind
        {
            public string Header, Line, Name, Prefix;
            public bool Expected;
        }

        static readonly Kind Purchase = new Kind { Header = "purchaseheader", Line = "purchaseline", Name = "Purchase order", Prefix = "%po%" };
        static readonly Kind Transfer = new Kind { Header = "transferheader", Line = "transferline", Name = "Transfer order", Prefix = "%t%", Expected = true };
        static readonly Kind Receipt = new Kind { Header = "receiptheader", Line = "receiptline", Name = "Warehouse receipt", Prefix = "%r%" };


        static decimal Field(XmlElement row, string attribute)
        {
            return Data.Number(row.GetAttribute(attribute));
        }

        static List<XmlElement> Lines(Kind kind, string document)
        {
            return Data.Select(kind.Line, "doc", document);
        }

        static List<XmlElement> Tracking(string document, string line)
        {
            return Data.Rows("receivingtracking").FindAll(row => row.GetAttribute("doc") == document && row.GetAttribute("line") == line);
        }

        /// <summary>
        /// A NavDataSet table named id with the columns of a data table: C and F carry their position as i (so line
        /// updates can be applied), and a line's lot and serial numbers follow its fields as RE/LINE.
        /// </summary>
        static string Table(string id, string table, IEnumerable<XmlElement> rows, bool columns)
        {
            List<XmlElement> declared = new List<XmlElement>();
            foreach (XmlNode node in Data.Table(table).ChildNodes) if (node.Name == "C") declared.Add((XmlElement)node);
            StringBuilder xml = new StringBuilder("<TABLE id=\"" + id + "\">");
            if (columns)
            {
                xml.Append("<COLS>");
                for (int i = 0; i < declared.Count; i++)
                {
                    xml.Append("<C");
                    foreach (XmlAttribute attribute in declared[i].Attributes)
                    {
                        if (attribute.Name != "a") xml.Append(" " + attribute.Name + "=\"" + Reply.X(attribute.Value) + "\"");
                    }
                    xml.Append(" i=\"" + i + "\"/>");
                }
                xml.Append("</COLS>");
            }
            xml.Append("<ROWS>");
            foreach (XmlElement row in rows)
            {
                xml.Append("<R>");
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
                        fields["POSITIVE"] = "1";
                        fields["SERIAL_NUMBER"] = entry.GetAttribute("serial");
                        fields["LOT_NUMBER"] = entry.GetAttribute("lot");
                        fields["QTY_BASE"] = entry.GetAttribute("qty");
                        fields["QTY_HANDLE_BASE"] = entry.GetAttribute("handle");
                        fields["QTY_PER_UOM"] = "1";
                        fields["EXP"] = entry.GetAttribute("exp");
                        xml.Append(Reply.Element("LINE", fields));
                    }
                    xml.Append("</RE>");
                }
                xml.Append("</R>");
            }
            return xml.Append("</ROWS></TABLE>").ToString();
        }

        /// <summary>
        /// A document as the screens load it: header, lines (with their lot and serial numbers) and, when the
        /// program asks for them (need_itemtracking), the item tracking codes.
        /// </summary>
        static string Document(Kind kind, string document, Request request)
        {
            XmlElement header = Data.Find(kind.Header, "no", document);
            if (null == header) return Reply.Error(kind.Name + " " + document + " does not exist.");
            string xml = "<DATASET>" + Table("header", kind.Header, new[] { header }, true) + Table("lines", kind.Line, Lines(kind, document), true);
            if (request.Key("need_itemtracking") == "1") xml += Reply.Table("itemtrackingcodes", Data.Rows("itemtrackingcodes"));
            return xml + "</DATASET>";
        }

        /// <summary>
        /// 50005 getPurchaseOrder: the purchase order purchase_number (or doc_num).
        /// </summary>
        static string GetPurchaseOrder(Request request)
        {
            return Document(Purchase, request.Key("purchase_number") != "" ? request.Key("purchase_number") : request.Key("doc_num"), request);
        }

        /// <summary>
        /// 50013 getTransferOrder (inbound): the transfer order doc_num.
        /// </summary>
        static string GetTransferOrder(Request request)
        {
            return Document(Transfer, request.Key("doc_num"), request);
        }

        /// <summary>
        /// 50001 getReceiptDocument: the warehouse receipt receipt_number, or the one made from the purchase order
        /// po_number or the transfer order transfer_number.
        /// </summary>
        static string GetReceiptDocument(Request request)
        {
            string document = request.Key("receipt_number");
            string source = request.Key("po_number") + request.Key("transfer_number");
            if (document == "" && source != "")
            {
                XmlElement line = Data.Find(Receipt.Line, "source_no", source);
                if (null == line) return Reply.Error("There is no warehouse receipt for " + source + ".");
                document = line.GetAttribute("doc");
            }
            return Document(Receipt, document != "" ? document : request.Key("doc_num"), request);
        }

        /// <summary>
        /// A line update: line_number's quantity to receive becomes qty_to_receive (at most what is outstanding);
        /// on a lot or serial tracked line the difference goes to the lot_number/serial_number entry (on an
        /// inbound transfer only to the ones shipped). A bin sent becomes the line's bin. Answers the line.
        /// </summary>
        static string UpdateLine(Kind kind, string document, Request request)
        {
            string lineNo = request.Key("line_number");
            XmlElement line = Lines(kind, document).Find(row => row.GetAttribute("line") == lineNo);
            if (null == line) return Reply.Error(kind.Name + " " + document + " has no line " + lineNo + ".");
            decimal quantity = Data.Number(request.Key("qty_to_receive"));
            decimal outstanding = Field(line, "quantity") - Field(line, "received");
            if (quantity < 0) return Reply.Error("Qty. to Receive must not be negative.");
            if (quantity > outstanding)
                return Reply.Error("Qty. to Receive must not be greater than " + Data.Text(outstanding) + " on line " + lineNo + " of " + document + ".");
            decimal change = quantity - Field(line, "to_receive");
            string tracking = line.GetAttribute("tracking");
            if (tracking != "" && change != 0)
            {
                string lot = request.Key("lot_number"), serial = request.Key("serial_number");
                bool serials = null != Data.Find("item", "NUMBER", line.GetAttribute("item")) && Data.Find("item", "NUMBER", line.GetAttribute("item")).GetAttribute("SN_TRACKED") == "1";
                if (serials ? serial == "" : lot == "") return Reply.Error("Item " + line.GetAttribute("item") + " needs a " + (serials ? "serial" : "lot") + " number.");
                XmlElement entry = Tracking(document, lineNo).Find(row => string.Equals(row.GetAttribute("lot"), lot, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(row.GetAttribute("serial"), serial, StringComparison.OrdinalIgnoreCase));
                if (null == entry && kind.Expected) return Reply.Error((serials ? "Serial number " + serial : "Lot " + lot) + " was not shipped on line " + lineNo + ".");
                if (null == entry)
                {
                    int next = 9001;
                    foreach (XmlElement row in Data.Rows("receivingtracking")) next = Math.Max(next, (int)Field(row, "entry") + 1);
                    entry = Data.Doc.CreateElement("row");
                    entry.SetAttribute("doc", document);
                    entry.SetAttribute("line", lineNo);
                    entry.SetAttribute("entry", next.ToString());
                    entry.SetAttribute("item", line.GetAttribute("item"));
                    entry.SetAttribute("lot", lot);
                    entry.SetAttribute("serial", serial);
                    entry.SetAttribute("qty", "0");
                    entry.SetAttribute("handle", "0");
                    Data.Table("receivingtracking").AppendChild(entry);
                }
                decimal handle = Field(entry, "handle") + change;
                if (handle < 0 || (kind.Expected && handle > Field(entry, "qty")) || (serials && handle > 1))
                    return Reply.Error((serials ? "Serial number " + serial : "Lot " + lot) + " cannot take " + Data.Text(handle) + " on line " + lineNo + ".");
                entry.SetAttribute("handle", Data.Text(handle));
                if (request.Key("exp_date") != "") entry.SetAttribute("exp", request.Key("exp_date"));
                if (!kind.Expected) entry.SetAttribute("qty", Data.Text(handle));
                if (!kind.Expected && handle == 0) entry.ParentNode.RemoveChild(entry);
            }
            line.SetAttribute("to_receive", Data.Text(quantity));
            if (request.Key("bin") != "") line.SetAttribute("bin", request.Key("bin"));
            return Table("lines", kind.Line, new[] { line }, false);
        }

        /// <summary>
        /// 50006 updatePurchaseLine: see UpdateLine (purchase_number, or doc_num).
        /// </summary>
        static string UpdatePurchaseLine(Request request)
        {
            return UpdateLine(Purchase, request.Key("purchase_number") != "" ? request.Key("purchase_number") : request.Key("doc_num"), request);
        }

        /// <summary>
        /// 50014 updateTransferLine (inbound): see UpdateLine (doc_num).
        /// </summary>
        static string UpdateTransferLine(Request request)
        {
            return UpdateLine(Transfer, request.Key("doc_num"), request);
        }

        /// <summary>
        /// 50002 updateReceiptLine: see UpdateLine (receipt_number, or doc_num).
        /// </summary>
        static string UpdateReceiptLine(Request request)
        {
            return UpdateLine(Receipt, request.Key("receipt_number") != "" ? request.Key("receipt_number") : request.Key("doc_num"), request);
        }

        /// <summary>
        /// Posting: each line's quantity to receive is booked into its bin (per lot and serial number on tracked
        /// lines) and added to its received quantity; the quantities to receive become 0 (a document with nothing
        /// to receive is left as it is, so posting twice does no harm). Answers the document number as VALUE.
        /// </summary>
        static string Post(Kind kind, string document)
        {
            XmlElement header = Data.Find(kind.Header, "no", document);
            if (null == header) return Reply.Error(kind.Name + " " + document + " does not exist.");
            List<XmlElement> lines = Lines(kind, document).FindAll(row => Field(row, "to_receive") > 0);
            string location = header.GetAttribute("location");
            foreach (XmlElement line in lines)
            {
                decimal quantity = Field(line, "to_receive");
                if (line.GetAttribute("tracking") == "")
                {
                    Data.Book(location, line.GetAttribute("bin"), line.GetAttribute("item"), line.GetAttribute("variant"), "", "", quantity);
                }
                foreach (XmlElement entry in Tracking(document, line.GetAttribute("line")))
                {
                    decimal handle = Field(entry, "handle");
                    if (handle > 0)
                        Data.Book(location, line.GetAttribute("bin"), line.GetAttribute("item"), line.GetAttribute("variant"), entry.GetAttribute("lot"), entry.GetAttribute("serial"), handle);
                    entry.SetAttribute("qty", Data.Text(Field(entry, "qty") - handle));
                    entry.SetAttribute("handle", "0");
                    if (!kind.Expected || Field(entry, "qty") <= 0) entry.ParentNode.RemoveChild(entry);
                }
                line.SetAttribute("received", Data.Text(Field(line, "received") + quantity));
                line.SetAttribute("outstanding", Data.Text(Field(line, "quantity") - Field(line, "received")));
                line.SetAttribute("to_receive", "0");
            }
            return Reply.Value(document);
        }

        /// <summary>
        /// 50008 postPurchaseOrder: see Post (doc_num, or the header's "No." a menu row sends).
        /// </summary>
        static string PostPurchaseOrder(Request request)
        {
            return Post(Purchase, request.Key("doc_num") != "" ? request.Key("doc_num") : request.Key("No."));
        }

        /// <summary>
        /// 50015 postTransferOrder (receive): see Post ("No.", or doc_num).
        /// </summary>
        static string PostTransferOrder(Request request)
        {
            return Post(Transfer, request.Key("No.") != "" ? request.Key("No.") : request.Key("doc_num"));
        }

        /// <summary>
        /// 50004 postWhseReceipt: see Post ("No.", or doc_num).
        /// </summary>
        static string PostWhseReceipt(Request request)
        {
            return Post(Receipt, request.Key("No.") != "" ? request.Key("No.") : request.Key("doc_num"));
        }

        /// <summary>
        /// 50010 getDocumentList: table "list" of the documents with something outstanding whose number or header
        /// text contains filter, or (for an item scan) that have a line of item_number; Barcode opens the document.
        /// </summary>
        static string GetDocumentList(Request request)
        {
            string filter = request.Key("filter"), item = request.Key("item_number");
            List<XmlElement> rows = new List<XmlElement>();
            XmlElement list = Data.Table("receivinglist");
            foreach (Kind kind in new[] { Purchase, Transfer, Receipt })
            {
                foreach (XmlElement header in Data.Rows(kind.Header))
                {
                    string document = header.GetAttribute("no");
                    List<XmlElement> lines = Lines(kind, document).FindAll(line => Field(line, "quantity") > Field(line, "received")
                        && (item == "" || string.Equals(line.GetAttribute("item"), item, StringComparison.OrdinalIgnoreCase)));
                    string text = string.Join(" ", new List<XmlAttribute>(Cast(header.Attributes)).ConvertAll(attribute => attribute.Value).ToArray());
                    if (lines.Count == 0 || (item == "" && text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0)) continue;
                    XmlElement row = Data.Doc.CreateElement("row");
                    row.SetAttribute("barcode", kind.Prefix + document);
                    row.SetAttribute("no", document);
                    row.SetAttribute("type", kind.Name);
                    row.SetAttribute("from", header.GetAttribute(kind == Transfer ? "from_name" : kind == Purchase ? "vendor_name" : "vendor_shipment"));
                    rows.Add(row);
                }
            }
            if (rows.Count == 0) return Reply.Error("No open receiving document matches " + (item != "" ? item : filter) + ".");
            return Table("list", "receivinglist", rows, true);
        }

        static IEnumerable<XmlAttribute> Cast(XmlAttributeCollection attributes)
        {
            foreach (XmlAttribute attribute in attributes) yield return attribute;
        }

        /// <summary>
        /// A request of the given keys and values, for a handler that does part of the work of another event.
        /// </summary>
        static Request Ask(params string[] keys)
        {
            Request request = new Request();
            for (int i = 0; i + 1 < keys.Length; i += 2) request.Keys.Add(new KeyValuePair<string, string>(keys[i], keys[i + 1]));
            return request;
        }

        /// <summary>
        /// 50050 processPurchLPScan, 50051 processReceiptLPScan, 50052 processTransferLPScan: the quantity chosen of each line
        /// of the plate lp_number (key = the plate's line number) goes onto the quantity to receive of the first line of document
        /// doc_num with that item and variant and room for it, with the plate line's lot or serial number and the bin bin_code
        /// (see UpdateLine). A plate with an item on no line of the document, or more than a line has left to receive, is
        /// refused before anything changes. update_action says what becomes of the plate: 1 (move excess) what was not chosen
        /// moves to a new plate (see LicensePlateEvents 95001, 95017), 2 (remove excess) it leaves the plate, 4 (unbuild) too,
        /// and the plate is unbuilt on receipt, 3 (remove) the chosen quantities leave the plate instead; other values leave
        /// its lines as they are. Except with 3, the plate then belongs to the document and its lines to the lines they went
        /// onto (lpusage). Answers the plate number as VALUE (the screen reloads the document).
        /// </summary>
        static string ProcessLPScan(Request request)
        {
            Kind kind = request.EventId == 50050 ? Purchase : request.EventId == 50051 ? Receipt : Transfer;
            string document = request.Key("doc_num"), plateNo = request.Key("lp_number"), action = request.Key("update_action");
            if (null == Data.Find(kind.Header, "no", document)) return Reply.Error(kind.Name + " " + document + " does not exist.");
            XmlElement plate = Data.Find("lp", "no", plateNo);
            if (null == plate) return Reply.Error("License plate " + plateNo + " does not exist.");
            List<XmlElement> entries = Data.Select("lpline", "lp", plateNo);
            Dictionary<XmlElement, XmlElement> onto = new Dictionary<XmlElement, XmlElement>();
            Dictionary<XmlElement, decimal> taken = new Dictionary<XmlElement, decimal>();
            foreach (XmlElement entry in entries)
            {
                string item = entry.GetAttribute("item");
                decimal quantity = Data.Number(request.Key(entry.GetAttribute("line")));
                List<XmlElement> lines = Lines(kind, document).FindAll(row => Data.Same(row, "item", item) && Data.Same(row, "variant", entry.GetAttribute("variant")));
                if (lines.Count == 0) return Reply.Error("License plate " + plateNo + " holds item " + item + ", which is on no line of " + document + ".");
                XmlElement line = lines.Find(row => Field(row, "quantity") - Field(row, "received") - Field(row, "to_receive") - (taken.ContainsKey(row) ? taken[row] : 0) >= quantity);
                if (null == line) return Reply.Error(document + " has no line of item " + item + " that takes " + Data.Text(quantity) + " more from license plate " + plateNo + ".");
                onto[entry] = line;
                taken[line] = (taken.ContainsKey(line) ? taken[line] : 0) + quantity;
            }
            XmlElement spare = null;
            foreach (XmlElement entry in entries)
            {
                XmlElement line = onto[entry];
                decimal quantity = Data.Number(request.Key(entry.GetAttribute("line"))), rest = Field(entry, "quantity") - quantity;
                if (quantity > 0)
                {
                    string reply = UpdateLine(kind, document, Ask("line_number", line.GetAttribute("line"), "qty_to_receive", Data.Text(Field(line, "to_receive") + quantity),
                        "lot_number", entry.GetAttribute("lot"), "serial_number", entry.GetAttribute("serial"), "bin", request.Key("bin_code")));
                    if (reply.StartsWith("<ERROR>")) return reply;
                }
                if (action == "1" && rest > 0)
                {
                    if (null == spare)
                    {
                        // A new plate in the plate's bin: 95001 adds it last.
                        LicensePlateEvents.Handlers[95001](Ask("lp_number", "", "bin_code", plate.GetAttribute("bin"), "location", plate.GetAttribute("location")));
                        spare = (XmlElement)Data.Table("lp").LastChild;
                    }
                    LicensePlateEvents.Handlers[95017](Ask("source_lp_number", plateNo, "source_line_number", entry.GetAttribute("line"),
                        "target_lp_number", spare.GetAttribute("no"), "transfer_qty", Data.Text(rest)));
                }
                decimal left = action == "2" || action == "4" ? quantity : action == "3" ? rest : Field(entry, "quantity");
                if (left <= 0 && null != entry.ParentNode) entry.ParentNode.RemoveChild(entry);
                else if (action != "1") entry.SetAttribute("quantity", Data.Text(left));
                if (action == "3" || quantity <= 0 || null == entry.ParentNode) continue;
                XmlElement usage = Data.Doc.CreateElement("row");
                usage.SetAttribute("lp", plateNo);
                usage.SetAttribute("lp_line", entry.GetAttribute("line"));
                usage.SetAttribute("source_line", line.GetAttribute("line"));
                Data.Table("lpusage").AppendChild(usage);
            }
            if (action == "3") return Reply.Value(plateNo);
            plate.SetAttribute("source_doc", kind == Purchase ? "1" : kind == Receipt ? "11" : "3");
            plate.SetAttribute("source_no", document);
            if (action == "4") plate.SetAttribute("unbuild", "1");
            return Reply.Value(plateNo);
        }
    }
}
