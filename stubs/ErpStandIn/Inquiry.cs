// ERP stand-in for tests and trial runs: the inventory inquiry events (10001-10012), answered from data/inquiry.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    public static class InquiryEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 10001, GetPartData },
            { 10002, GetBinData },
            { 10003, GetSerialNumberAvail },
            { 10004, GetShelfData },
            { 10005, GetWhseEntries },
            { 10006, GetItemQuantityForSpecificBin },
            { 10007, GetItemVariant },
            { 10008, AddItemJournalLine },
            { 10009, PrintItemLabel },
            { 10010, PrintBinLabel },
            { 10012, GetLotNumberAvail },
        };

        /// <summary>
        /// 10001 getPartData: table item (the item with its quantity in the location and of the requested lot or serial
        /// number), bins (quantity per bin and variant) and transactions (its warehouse entries).
        /// </summary>
        static string GetPartData(Request request)
        {
            XmlElement item = ItemEvents.Item(request);
            if (null == item) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            List<XmlElement> contents = Contents(request).FindAll(row => Data.Same(row, "item", item.GetAttribute("NUMBER"))
                && (request.Key("variant_code") == "" || Data.Same(row, "variant", request.Key("variant_code"))));
            decimal total = 0, tracked = 0;
            Dictionary<string, XmlElement> bins = new Dictionary<string, XmlElement>();
            foreach (XmlElement content in contents)
            {
                decimal quantity = Data.Number(content.GetAttribute("quantity"));
                total += quantity;
                if ((request.Key("lot_number") != "" || request.Key("serial_number") != "") && (request.Key("lot_number") == "" || Data.Same(content, "lot", request.Key("lot_number")))
                    && (request.Key("serial_number") == "" || Data.Same(content, "serial", request.Key("serial_number")))) tracked += quantity;
                string key = content.GetAttribute("bin") + "\t" + content.GetAttribute("variant");
                if (!bins.ContainsKey(key)) bins[key] = Row("bin", content.GetAttribute("bin"), "variant", content.GetAttribute("variant"), "quantity", "0", "uom", item.GetAttribute("BASEUOM"));
                bins[key].SetAttribute("quantity", (Data.Number(bins[key].GetAttribute("quantity")) + quantity).ToString(CultureInfo.InvariantCulture));
            }
            XmlElement row = Row("variant", request.Key("variant_code"), "LocationQty", total.ToString(CultureInfo.InvariantCulture), "LotSerialQty", tracked.ToString(CultureInfo.InvariantCulture));
            foreach (KeyValuePair<string, string> field in Reply.Fields(item)) row.SetAttribute(field.Key, field.Value);
            List<XmlElement> entries = Entries(request, "", item.GetAttribute("NUMBER"), request.Key("variant_code"));
            entries = entries.FindAll(entry => (request.Key("lot_number") == "" || Data.Same(entry, "lot", request.Key("lot_number"))) && (request.Key("serial_number") == "" || Data.Same(entry, "serial", request.Key("serial_number"))));
            return "<DATASET>" + Named(Reply.Table("iteminfo", new[] { row }), "iteminfo", "item") + Named(Reply.Table("itembin", new List<XmlElement>(bins.Values).FindAll(bin => Data.Number(bin.GetAttribute("quantity")) != 0)), "itembin", "bins")
                + Named(Reply.Table("whseentry", entries), "whseentry", "transactions") + "</DATASET>";
        }

        /// <summary>
        /// 10002 getBinData: table bin (the bin), contents (its bin content rows with a quantity) and licenseplates
        /// (the plates in the bin, from the license plate area's lp rows).
        /// </summary>
        static string GetBinData(Request request)
        {
            XmlElement bin = Bin(request, request.Key("bin_code"));
            if (null == bin) return Reply.Error("There is no bin " + request.Key("bin_code") + " in location " + request.Key("location") + ".");
            List<XmlElement> plates = null == Data.Doc.DocumentElement.SelectSingleNode("table[@name='lp']") ? new List<XmlElement>()
                : Data.Rows("lp").FindAll(plate => Data.Same(plate, "bin", bin.GetAttribute("code")));
            return "<DATASET>" + Named(Reply.Table("bininfo", new[] { bin }), "bininfo", "bin") + Named(Reply.Table("inqcontent", BinContents(request, bin.GetAttribute("code"))), "inqcontent", "contents")
                + Named(Reply.Table("binlp", plates), "binlp", "licenseplates") + "</DATASET>";
        }

        /// <summary>
        /// 10004 getShelfData: table contents with the items whose SHELF is shelf_code and their quantity in the location.
        /// </summary>
        static string GetShelfData(Request request)
        {
            List<XmlElement> items = Data.Select("item", "SHELF", request.Key("shelf_code"));
            if (request.Key("shelf_code") == "" || items.Count == 0) return Reply.Error("There is no item on shelf " + request.Key("shelf_code") + ".");
            List<XmlElement> rows = new List<XmlElement>();
            foreach (XmlElement item in items)
            {
                decimal quantity = 0;
                foreach (XmlElement content in Contents(request)) if (Data.Same(content, "item", item.GetAttribute("NUMBER"))) quantity += Data.Number(content.GetAttribute("quantity"));
                rows.Add(Row("item", item.GetAttribute("NUMBER"), "description", item.GetAttribute("DESCR"), "quantity", quantity.ToString(CultureInfo.InvariantCulture), "uom", item.GetAttribute("BASEUOM")));
            }
            return "<DATASET>" + Named(Reply.Table("inqcontent", rows), "inqcontent", "contents") + "</DATASET>";
        }

        /// <summary>
        /// 10005 getWhseEntries: table list with the warehouse entries of the bin and item (and variant, when given).
        /// </summary>
        static string GetWhseEntries(Request request)
        {
            if (null == ItemEvents.Item(request)) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            if (null == Bin(request, request.Key("bin_code"))) return Reply.Error("There is no bin " + request.Key("bin_code") + ".");
            return "<DATASET>" + Named(Reply.Table("whseentry", Entries(request, request.Key("bin_code"), request.Key("item_number"), request.Key("variant_code"))), "whseentry", "list") + "</DATASET>";
        }

        /// <summary>
        /// 10006 getItemQuantityForSpecificBin: table bins with the item's quantity (variant, lot, serial number) in the bin.
        /// </summary>
        static string GetItemQuantityForSpecificBin(Request request)
        {
            XmlElement item = ItemEvents.Item(request);
            if (null == item) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            decimal quantity = 0;
            foreach (XmlElement content in BinContents(request, request.Key("bin_code")))
            {
                if (Data.Same(content, "item", item.GetAttribute("NUMBER")) && Data.Same(content, "variant", request.Key("variant_code"))
                    && (request.Key("lot_number") == "" || Data.Same(content, "lot", request.Key("lot_number"))) && (request.Key("serial_number") == "" || Data.Same(content, "serial", request.Key("serial_number"))))
                    quantity += Data.Number(content.GetAttribute("quantity"));
            }
            return "<DATASET>" + Named(Reply.Table("itembin", new[] { Row("bin", request.Key("bin_code"), "variant", request.Key("variant_code"), "quantity", quantity.ToString(CultureInfo.InvariantCulture), "uom", item.GetAttribute("BASEUOM")) }), "itembin", "bins") + "</DATASET>";
        }

        /// <summary>
        /// 10007 getItemVariant: table variant with the item's itemvariant rows.
        /// </summary>
        static string GetItemVariant(Request request)
        {
            if (null == ItemEvents.Item(request)) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            return "<DATASET>" + Named(Reply.Table("itemvariant", Data.Select("itemvariant", "item", request.Key("item_number"))), "itemvariant", "variant") + "</DATASET>";
        }

        /// <summary>
        /// 10008 addItemJournalLine: an adjustment of qty (signed) of the item in the bin. The one lot/serial box comes as
        /// both lot_number and serial_number; the item's tracking decides which it is. Posted at once (Data.Book and a
        /// warehouse entry) when auto_post_inv_adjust is true, else kept as an itemjournal row.
        /// </summary>
        static string AddItemJournalLine(Request request)
        {
            XmlElement item = ItemEvents.Item(request);
            if (null == item) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            XmlElement bin = Bin(request, request.Key("bin_code"));
            if (null == bin) return Reply.Error("There is no bin " + request.Key("bin_code") + ".");
            if (request.Key("inv_adj_batch") == "") return Reply.Error("No adjustment journal batch is set up.");
            bool serialTracked = item.GetAttribute("SN_TRACKED") == "1", lotTracked = item.GetAttribute("LOT_TRACKED") == "1";
            string serial = serialTracked ? request.Key("serial_number") : "", lot = lotTracked && !serialTracked ? request.Key("lot_number") : "";
            if ((serialTracked || lotTracked) && serial + lot == "") return Reply.Error("Item " + item.GetAttribute("NUMBER") + " needs a " + (serialTracked ? "serial" : "lot") + " number.");
            decimal quantity = Data.Number(request.Key("qty"));
            decimal before = 0;
            foreach (XmlElement content in BinContents(request, request.Key("bin_code")))
            {
                if (Data.Same(content, "item", item.GetAttribute("NUMBER")) && Data.Same(content, "variant", request.Key("variant_code")) && Data.Same(content, "lot", lot) && Data.Same(content, "serial", serial))
                    before += Data.Number(content.GetAttribute("quantity"));
            }
            if (before + quantity < 0) return Reply.Error("Only " + before.ToString(CultureInfo.InvariantCulture) + " of item " + item.GetAttribute("NUMBER") + " are in bin " + request.Key("bin_code") + ".");
            if (serialTracked && before + quantity > 1) return Reply.Error("Serial number " + serial + " is already in bin " + request.Key("bin_code") + ".");
            XmlElement line = Row("batch", request.Key("inv_adj_batch"), "location", bin.GetAttribute("location"), "bin", bin.GetAttribute("code"), "item", item.GetAttribute("NUMBER"),
                "variant", request.Key("variant_code"), "lot", lot, "serial", serial, "quantity", quantity.ToString(CultureInfo.InvariantCulture), "uom", item.GetAttribute("BASEUOM"));
            if (!string.Equals(request.Key("auto_post_inv_adjust"), "true", StringComparison.OrdinalIgnoreCase) && request.Key("auto_post_inv_adjust") != "1")
            {
                Data.Table("itemjournal").AppendChild(line);
                return "<RESULT><SUCCESS>1</SUCCESS></RESULT>";
            }
            Data.Book(bin.GetAttribute("location"), bin.GetAttribute("code"), item.GetAttribute("NUMBER"), request.Key("variant_code"), lot, serial, quantity);
            line.SetAttribute("entry", (Data.Rows("whseentry").Count + 1).ToString());
            line.SetAttribute("date", DateTime.Today.ToString("yyyy-MM-dd"));
            line.SetAttribute("type", quantity > 0 ? "Positive Adjmt." : "Negative Adjmt.");
            Data.Table("whseentry").AppendChild(line);
            return "<RESULT><SUCCESS>1</SUCCESS></RESULT>";
        }

        /// <summary>
        /// 10009 printItemLabel: recorded as a printjob row.
        /// </summary>
        static string PrintItemLabel(Request request)
        {
            if (null == ItemEvents.Item(request)) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            Data.Table("printjob").AppendChild(Row("event", "10009", "item", request.Key("item_number"), "variant", request.Key("variant_code"), "lot", request.Key("lot_number"), "serial", request.Key("serial_number")));
            return "<RESULT><SUCCESS>1</SUCCESS></RESULT>";
        }

        /// <summary>
        /// 10010 printBinLabel: recorded as a printjob row.
        /// </summary>
        static string PrintBinLabel(Request request)
        {
            if (null == Bin(request, request.Key("bin_code"))) return Reply.Error("There is no bin " + request.Key("bin_code") + ".");
            Data.Table("printjob").AppendChild(Row("event", "10010", "bin", request.Key("bin_code")));
            return "<RESULT><SUCCESS>1</SUCCESS></RESULT>";
        }

        /// <summary>
        /// 10003 getSerialNumberAvail: SERIAL_NUMBERS/ENTRY (SN, RESERVED, QTY) per serial number in stock in the location.
        /// </summary>
        static string GetSerialNumberAvail(Request request)
        {
            return Availability(request, "serial", "SERIAL_NUMBERS", "SN");
        }

        /// <summary>
        /// 10012 getLotNumberAvail: LOT_NUMBERS/ENTRY (LN, RESERVED, QTY) per lot in stock in the location.
        /// </summary>
        static string GetLotNumberAvail(Request request)
        {
            return Availability(request, "lot", "LOT_NUMBERS", "LN");
        }

        static string Availability(Request request, string attribute, string root, string tag)
        {
            if (null == ItemEvents.Item(request)) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            Dictionary<string, decimal> quantities = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase);
            foreach (XmlElement content in Contents(request))
            {
                string number = content.GetAttribute(attribute);
                if (number == "" || !Data.Same(content, "item", request.Key("item_number"))) continue;
                quantities[number] = (quantities.ContainsKey(number) ? quantities[number] : 0) + Data.Number(content.GetAttribute("quantity"));
            }
            StringBuilder xml = new StringBuilder("<" + root + ">");
            foreach (KeyValuePair<string, decimal> number in quantities)
            {
                if (number.Value <= 0) continue;
                bool reserved = Data.Rows("reservation").Exists(row => Data.Same(row, "item", request.Key("item_number")) && Data.Same(row, attribute, number.Key));
                xml.Append("<ENTRY><" + tag + ">" + Reply.X(number.Key) + "</" + tag + "><RESERVED>" + (reserved ? "1" : "0") + "</RESERVED><QTY>"
                    + number.Value.ToString(CultureInfo.InvariantCulture) + "</QTY></ENTRY>");
            }
            return xml.Append("</" + root + ">").ToString();
        }

        /// <summary>
        /// The bin of the request's location (any location when the request names none), or null.
        /// </summary>
        static XmlElement Bin(Request request, string code)
        {
            return Data.Select("bin", "code", code).Find(bin => request.Key("location") == "" || Data.Same(bin, "location", request.Key("location")));
        }

        /// <summary>
        /// The bin content rows of the request's location.
        /// </summary>
        static List<XmlElement> Contents(Request request)
        {
            return Data.Rows("bincontent").FindAll(row => request.Key("location") == "" || Data.Same(row, "location", request.Key("location")));
        }

        static List<XmlElement> BinContents(Request request, string bin)
        {
            return Contents(request).FindAll(row => Data.Same(row, "bin", bin) && Data.Number(row.GetAttribute("quantity")) != 0);
        }

        /// <summary>
        /// The warehouse entries of the item (in the bin and of the variant, when given) in the request's location; where
        /// a bin content row holds more or less than its entries add up to (postings of other events), one balancing
        /// entry of the difference is added.
        /// </summary>
        static List<XmlElement> Entries(Request request, string bin, string item, string variant)
        {
            Func<XmlElement, bool> match = row => (request.Key("location") == "" || Data.Same(row, "location", request.Key("location"))) && (bin == "" || Data.Same(row, "bin", bin))
                && Data.Same(row, "item", item) && (variant == "" || Data.Same(row, "variant", variant));
            List<XmlElement> entries = Data.Rows("whseentry").FindAll(row => match(row));
            foreach (XmlElement content in Data.Rows("bincontent").FindAll(row => match(row)))
            {
                decimal booked = 0;
                foreach (XmlElement entry in entries)
                {
                    if (Data.Same(entry, "bin", content.GetAttribute("bin")) && Data.Same(entry, "variant", content.GetAttribute("variant")) && Data.Same(entry, "lot", content.GetAttribute("lot"))
                        && Data.Same(entry, "serial", content.GetAttribute("serial"))) booked += Data.Number(entry.GetAttribute("quantity"));
                }
                decimal difference = Data.Number(content.GetAttribute("quantity")) - booked;
                if (difference != 0) entries.Add(Row("type", "Balance", "bin", content.GetAttribute("bin"), "item", item, "variant", content.GetAttribute("variant"), "lot", content.GetAttribute("lot"),
                    "serial", content.GetAttribute("serial"), "quantity", difference.ToString(CultureInfo.InvariantCulture), "uom", content.GetAttribute("uom")));
            }
            return entries;
        }

        /// <summary>
        /// A row that is not in the data (for a computed reply line): attribute name/value pairs.
        /// </summary>
        static XmlElement Row(params string[] pairs)
        {
            XmlElement row = Data.Doc.CreateElement("row");
            for (int i = 0; i + 1 < pairs.Length; i += 2) row.SetAttribute(pairs[i], pairs[i + 1] ?? "");
            return row;
        }

        /// <summary>
        /// A table written from one data table's columns under the id the program reads.
        /// </summary>
        static string Named(string table, string from, string to)
        {
            return table.Replace("<TABLE id=\"" + from + "\">", "<TABLE id=\"" + to + "\">");
        }
    }
}
