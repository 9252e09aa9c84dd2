// ERP stand-in for tests and trial runs: the warehouse activity and reclass events (20001-20078), answered from data/activities.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    public static class ActivityEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 20001, GetActivity },
            { 20003, RegisterActivity },
            { 20004, ChangeActivityBin },
            { 20006, UpdateActivityLine },
            { 20007, GetActivityFromSource },
            { 20008, SearchActivities },
            { 20050, ActivityLicensePlateScan },
            { 20009, GetReclassJournal },
            { 20011, RegisterReclassJournal },
            { 20012, UpdateReclassLine },
            { 20013, CreateReclassLine },
            { 20014, UpdateReclassBin },
            { 20051, ReclassLicensePlateScan },
            { 20061, AddDocumentToReclassJournal },
            { 20070, GetWhseReclassJournal },
            { 20071, UpdateWhseReclassLine },
            { 20072, CreateWhseReclassLine },
            { 20075, RegisterWhseReclassJournal },
            { 20076, UpdateWhseReclassBin },
            { 20077, AddDocumentToWhseReclassJournal },
            { 20078, WhseReclassLicensePlateScan },
        };

        const string Result = "<RESULT/>";

        /// <summary>
        /// 20001 getWarehouseActivityDocument: the activity doc_num of type document_type (1-5) as tables header and lines.
        /// </summary>
        static string GetActivity(Request request)
        {
            XmlElement header = Header(request.Key("doc_num"));
            if (null == header || header.GetAttribute("type") != request.Key("document_type"))
                return Reply.Error("Warehouse activity " + request.Key("doc_num") + " (type " + request.Key("document_type") + ") does not exist.");
            return Activity(header);
        }

        /// <summary>
        /// 20007 getPutAwayDocument: the activity with a line of the source document doc_num (or, without one, of the item item_number).
        /// </summary>
        static string GetActivityFromSource(Request request)
        {
            string source = request.Key("doc_num"), item = request.Key("item_number");
            XmlElement line = Data.Rows("activityline").Find(row => source != "" ? Data.Same(row, "sourceno", source) && (item == "" || Data.Same(row, "item", item))
                : item != "" && Data.Same(row, "item", item) && Outstanding(row) > 0);
            if (null == line) return Reply.Error("There is no warehouse activity for " + (source != "" ? "source document " + source : "item " + item) + ".");
            return Activity(Header(line.GetAttribute("doc")));
        }

        /// <summary>
        /// 20008 getDocumentList: the activities of the searched kind (document_type 0 picks, 1 put-aways, 2 movements) whose number, source
        /// document or description holds the filter, or that have an open line of the item item_number; table list with Barcode %a%No Type.
        /// </summary>
        static string SearchActivities(Request request)
        {
            string kind = request.Key("document_type"), filter = request.Key("filter").Trim(), item = request.Key("item_number");
            string types = kind == "0" ? "25" : kind == "1" ? "14" : kind == "2" ? "3" : "12345";
            List<XmlElement> found = new List<XmlElement>();
            foreach (XmlElement header in Data.Rows("activityheader"))
            {
                string no = header.GetAttribute("no");
                List<XmlElement> lines = Data.Select("activityline", "doc", no);
                if (types.IndexOf(header.GetAttribute("type")) < 0) continue;
                if (item != "") { if (!lines.Exists(line => Data.Same(line, "item", item) && Outstanding(line) > 0)) continue; }
                else if (filter != "" && !Holds(no, filter) && !Holds(header.GetAttribute("description"), filter) && !lines.Exists(line => Holds(line.GetAttribute("sourceno"), filter))) continue;
                XmlElement entry = (XmlElement)header.CloneNode(false);
                entry.SetAttribute("barcode", "%a%" + no + " " + header.GetAttribute("type"));
                found.Add(entry);
            }
            return Named("activitylist", "list", found);
        }

        /// <summary>
        /// 20004 changeWhseActivityBin: line line_number of doc_num gets the bin bin (which must exist in the location); the changed line as ROWS.
        /// </summary>
        static string ChangeActivityBin(Request request)
        {
            XmlElement line = ActivityLine(request.Key("doc_num"), request.Key("line_number"));
            string bin = request.Key("bin");
            if (!BinExists(Location(line), bin)) return Reply.Error("Bin " + bin + " does not exist in location " + Location(line) + ".");
            line.SetAttribute("bin", bin.ToUpperInvariant());
            return Rows("activityline", ActivityView, line);
        }

        /// <summary>
        /// 20006 updateWarehouseActivtyLine: sets Qty. to Handle of line line_number to qty_to_handle (at most the outstanding quantity), with
        /// its lot or serial number and the plate being built (lp_number); with auto_take_place=1 the line's other side too. The changed lines as ROWS.
        /// </summary>
        static string UpdateActivityLine(Request request)
        {
            XmlElement line = ActivityLine(request.Key("doc_num"), request.Key("line_number"));
            decimal quantity = Data.Number(request.Key("qty_to_handle"));
            List<XmlElement> changed = new List<XmlElement> { line };
            XmlElement pair = request.Key("auto_take_place") == "1" ? Pair(line) : null;
            if (null != pair) changed.Add(pair);
            foreach (XmlElement row in changed)
            {
                if (quantity < 0 || quantity > Outstanding(row))
                    return Reply.Error("Qty. to Handle " + quantity + " on line " + row.GetAttribute("line") + " cannot be more than the outstanding quantity " + Outstanding(row) + ".");
                string mismatch = Tracking(row, request.Key("lot_number"), request.Key("serial_number"), quantity);
                if (null != mismatch) return Reply.Error(mismatch);
            }
            foreach (XmlElement row in changed)
            {
                row.SetAttribute("tohandle", Data.Text(quantity));
                if (request.Key("lot_number") != "") row.SetAttribute("lot", request.Key("lot_number"));
                if (request.Key("serial_number") != "") row.SetAttribute("serial", request.Key("serial_number"));
                if (request.Key("lp_number") != "") row.SetAttribute("lp", request.Key("lp_number"));
            }
            return Rows("activityline", ActivityView, changed.ToArray());
        }

        /// <summary>
        /// 20003 registerActivityDocument: books the quantities to handle of activity "No." (or doc_num) out of the take bins and into the
        /// place bins (inventory put-aways only place, inventory picks only take), adds them to Qty. Handled, and removes a fully handled
        /// activity. Take and place must balance per item, lot and serial number.
        /// </summary>
        static string RegisterActivity(Request request)
        {
            string no = request.Key("No.") != "" ? request.Key("No.") : request.Key("doc_num");
            XmlElement header = Header(no);
            if (null == header) return Reply.Error("Warehouse activity " + no + " does not exist.");
            List<XmlElement> lines = Data.Select("activityline", "doc", no);
            List<XmlElement> handled = lines.FindAll(line => Data.Number(line.GetAttribute("tohandle")) > 0);
            if (handled.Count == 0) return Reply.Error("There is nothing to register on " + no + ".");
            Dictionary<string, decimal> balance = new Dictionary<string, decimal>();
            foreach (XmlElement line in handled)
            {
                decimal quantity = Data.Number(line.GetAttribute("tohandle"));
                string key = line.GetAttribute("item") + " " + line.GetAttribute("variant") + " " + line.GetAttribute("lot") + " " + line.GetAttribute("serial");
                if (!balance.ContainsKey(key)) balance[key] = 0;
                balance[key] += line.GetAttribute("action") == "1" ? quantity : -quantity;
                string missing = Missing(line.GetAttribute("item"), line.GetAttribute("lot"), line.GetAttribute("serial"));
                if (null != missing) return Reply.Error(missing + " on line " + line.GetAttribute("line") + " of " + no + ".");
                if (line.GetAttribute("action") == "1" && Available(line) < quantity)
                    return Reply.Error("Bin " + line.GetAttribute("bin") + " holds only " + Available(line) + " of item " + line.GetAttribute("item") + " " + line.GetAttribute("lot") + line.GetAttribute("serial") + ".");
            }
            if (int.Parse(header.GetAttribute("type")) <= 3)
            {
                foreach (KeyValuePair<string, decimal> item in balance)
                {
                    if (item.Value != 0) return Reply.Error("The quantities to handle on the take and place lines of item " + item.Key.Trim() + " differ by " + item.Value + ".");
                }
            }
            foreach (XmlElement line in handled)
            {
                decimal quantity = Data.Number(line.GetAttribute("tohandle"));
                Data.Book(Location(line), line.GetAttribute("bin"), line.GetAttribute("item"), line.GetAttribute("variant"), line.GetAttribute("lot"),
                    line.GetAttribute("serial"), line.GetAttribute("action") == "1" ? -quantity : quantity);
                line.SetAttribute("handled", Data.Text(Data.Number(line.GetAttribute("handled")) + quantity));
                line.SetAttribute("tohandle", "0");
            }
            if (lines.TrueForAll(line => Outstanding(line) <= 0))
            {
                foreach (XmlElement line in lines) line.ParentNode.RemoveChild(line);
                header.ParentNode.RemoveChild(header);
            }
            return Result;
        }

        /// <summary>
        /// 20050 processWhseActivityLPScan: the license plate lp_number goes on the open lines of the scanned side (take, or place with
        /// take=false) in bin bin_code that hold its contents: each plate line on the line line_number if that one fits it, else on the
        /// first that does (same item and variant, and the line's lot or serial number if it has one), and the quantity chosen of it
        /// (key = the plate's line number) is added to that line's Qty. to Handle, with auto_take_place to its paired line's too.
        /// A plate holding anything no such line fits, or more than the line has outstanding, is refused before anything changes.
        /// The plate then belongs to the activity and its lines to the lines they went onto (lpusage). The client reloads the
        /// activity (20001) afterwards.
        /// </summary>
        static string ActivityLicensePlateScan(Request request)
        {
            XmlElement header = Header(request.Key("doc_num"));
            if (null == header) return Reply.Error("Warehouse activity " + request.Key("doc_num") + " does not exist.");
            XmlElement plate = Data.Find("lp", "no", request.Key("lp_number"));
            if (null == plate) return Reply.Error("License plate " + request.Key("lp_number") + " does not exist.");
            string action = request.Key("take").ToLowerInvariant() == "false" ? "2" : "1";
            bool both = request.Key("auto_take_place").ToLowerInvariant() == "true";
            List<XmlElement> open = Data.Select("activityline", "doc", request.Key("doc_num")).FindAll(line => line.GetAttribute("action") == action
                && Outstanding(line) > 0 && (request.Key("bin_code") == "" || Data.Same(line, "bin", request.Key("bin_code"))));
            Dictionary<XmlElement, decimal> added = new Dictionary<XmlElement, decimal>();
            List<XmlElement[]> chosen = new List<XmlElement[]>();
            foreach (XmlElement content in Data.Select("lpline", "lp", plate.GetAttribute("no")))
            {
                decimal quantity = Data.Number(request.Key(content.GetAttribute("line")));
                List<XmlElement> fitting = open.FindAll(line => Data.Same(line, "item", content.GetAttribute("item")) && Data.Same(line, "variant", content.GetAttribute("variant"))
                    && null == Tracking(line, content.GetAttribute("lot"), content.GetAttribute("serial"), 0));
                if (fitting.Count == 0)
                    return Reply.Error("License plate " + plate.GetAttribute("no") + " holds item " + content.GetAttribute("item") + ", which no open " + (action == "1" ? "take" : "place")
                        + " line of " + header.GetAttribute("no") + (request.Key("bin_code") == "" ? "" : " in bin " + request.Key("bin_code")) + " needs.");
                Predicate<XmlElement> room = line => Array.TrueForAll(Sides(line, both), side =>
                    Data.Number(side.GetAttribute("tohandle")) + (added.ContainsKey(side) ? added[side] : 0) + quantity <= Outstanding(side));
                XmlElement onto = fitting.Find(line => line.GetAttribute("line") == request.Key("line_number") && room(line)) ?? fitting.Find(room);
                if (null == onto) return Reply.Error(header.GetAttribute("no") + " has no open " + (action == "1" ? "take" : "place") + " line of item " + content.GetAttribute("item")
                    + " that takes " + Data.Text(quantity) + " more from license plate " + plate.GetAttribute("no") + ".");
                foreach (XmlElement side in Sides(onto, both)) added[side] = (added.ContainsKey(side) ? added[side] : 0) + quantity;
                chosen.Add(new[] { content, onto });
            }
            foreach (XmlElement[] pair in chosen)
            {
                decimal quantity = Data.Number(request.Key(pair[0].GetAttribute("line")));
                if (quantity <= 0) continue;
                foreach (XmlElement line in Sides(pair[1], both))
                {
                    line.SetAttribute("lp", plate.GetAttribute("no"));
                    line.SetAttribute("tohandle", Data.Text(Data.Number(line.GetAttribute("tohandle")) + quantity));
                    if (pair[0].GetAttribute("lot") != "") line.SetAttribute("lot", pair[0].GetAttribute("lot"));
                    if (pair[0].GetAttribute("serial") != "") line.SetAttribute("serial", pair[0].GetAttribute("serial"));
                    XmlElement usage = Data.Doc.CreateElement("row");
                    usage.SetAttribute("lp", plate.GetAttribute("no"));
                    usage.SetAttribute("lp_line", pair[0].GetAttribute("line"));
                    usage.SetAttribute("source_line", line.GetAttribute("line"));
                    Data.Table("lpusage").AppendChild(usage);
                }
            }
            // The plate's source document: 6 put-away, 7 pick, 8 movement, 9 inventory put-away, 10 inventory pick (header types 1-5).
            plate.SetAttribute("source_doc", (int.Parse(header.GetAttribute("type")) + 5).ToString());
            plate.SetAttribute("source_no", header.GetAttribute("no"));
            return Result;
        }

        /// <summary>
        /// 20009 getReclassJournal: the lines of the reclass journal batch (take bin "Bin Code"), with a header naming the batch.
        /// </summary>
        static string GetReclassJournal(Request request)
        {
            return Journal(request.Key("batch"), "reclasslines");
        }

        /// <summary>
        /// 20070 getWhseReclassJournal: the lines of the warehouse reclass journal batch (take bin "From Bin Code"), with a header.
        /// </summary>
        static string GetWhseReclassJournal(Request request)
        {
            return Journal(request.Key("batch"), "whsereclasslines");
        }

        /// <summary>
        /// 20012 updateReclassLine: line line_number of batch gets the quantity qty (absolute) and the lot or serial number; the line as ROWS.
        /// </summary>
        static string UpdateReclassLine(Request request)
        {
            return UpdateJournalLine(request, "reclasslines");
        }

        /// <summary>
        /// 20071 updateWhseReclassLine: as 20012, for the warehouse reclass journal.
        /// </summary>
        static string UpdateWhseReclassLine(Request request)
        {
            return UpdateJournalLine(request, "whsereclasslines");
        }

        /// <summary>
        /// 20013 createReclassLine: a new line of batch for item_number from bin_code (with default_bin=1 and no bin: the first bin holding
        /// the item), qty in uom; the new line as ROWS.
        /// </summary>
        static string CreateReclassLine(Request request)
        {
            return CreateJournalLine(request, "reclasslines");
        }

        /// <summary>
        /// 20072 createWhseReclassLine: as 20013, for the warehouse reclass journal.
        /// </summary>
        static string CreateWhseReclassLine(Request request)
        {
            return CreateJournalLine(request, "whsereclasslines");
        }

        /// <summary>
        /// 20014 updateReclassBin: line line_number of batch gets the take bin bin_code, the new bin new_bin_code and their locations.
        /// </summary>
        static string UpdateReclassBin(Request request)
        {
            return UpdateJournalBins(request);
        }

        /// <summary>
        /// 20076 updateWhseReclassBin: line line_number of batch gets the take bin bin_code and the new bin new_bin_code.
        /// </summary>
        static string UpdateWhseReclassBin(Request request)
        {
            return UpdateJournalBins(request);
        }

        /// <summary>
        /// 20061 addDocumentToReclassJournal: a line per open take line of the activity doc_num (to new_bin_code, else to its place line's
        /// bin); the whole journal as 20009 sends it.
        /// </summary>
        static string AddDocumentToReclassJournal(Request request)
        {
            return AddDocument(request, "reclasslines");
        }

        /// <summary>
        /// 20077 addDocToWhseReclassJournal: as 20061, for the warehouse reclass journal.
        /// </summary>
        static string AddDocumentToWhseReclassJournal(Request request)
        {
            return AddDocument(request, "whsereclasslines");
        }

        /// <summary>
        /// 20011 postReclassJournal: registers the journal batch the request names (batch, else the journal's document number doc_num,
        /// which is its batch), else the configuration's reclass_batch.
        /// </summary>
        static string RegisterReclassJournal(Request request)
        {
            return RegisterJournal(request, "reclass_batch");
        }

        /// <summary>
        /// 20075 postWhseReclassJournal: as 20011, for the warehouse reclass journal (else whse_reclass_batch).
        /// </summary>
        static string RegisterWhseReclassJournal(Request request)
        {
            return RegisterJournal(request, "whse_reclass_batch");
        }

        /// <summary>
        /// 20051 processReclassLPScan: the license plate lp_number goes on line line_number of batch; the client reloads the journal.
        /// </summary>
        static string ReclassLicensePlateScan(Request request)
        {
            XmlElement line = Data.Select("reclassline", "batch", request.Key("batch")).Find(row => row.GetAttribute("line") == request.Key("line_number"));
            if (null != line) line.SetAttribute("lp", request.Key("lp_number"));
            return Result;
        }

        /// <summary>
        /// 20078 processWhseReclassLPScan: as 20051; the changed line as ROWS.
        /// </summary>
        static string WhseReclassLicensePlateScan(Request request)
        {
            XmlElement line = Data.Select("reclassline", "batch", request.Key("batch")).Find(row => row.GetAttribute("line") == request.Key("line_number"));
            if (null == line) return "<ROWS/>";
            line.SetAttribute("lp", request.Key("lp_number"));
            return Rows("whsereclasslines", JournalView, line);
        }

        // The activity's header and lines as 20001 sends them.
        static string Activity(XmlElement header)
        {
            return Named("activityheader", "header", new[] { header })
                + Named("activityline", "lines", Data.Select("activityline", "doc", header.GetAttribute("no")).ConvertAll(ActivityView));
        }

        static XmlElement Header(string no)
        {
            return Data.Find("activityheader", "no", no);
        }

        static XmlElement ActivityLine(string no, string lineNo)
        {
            XmlElement line = Data.Select("activityline", "doc", no).Find(row => row.GetAttribute("line") == lineNo);
            if (null == line) throw new Exception("Warehouse activity " + no + " has no line " + lineNo + ".");
            return line;
        }

        // The line of the other side that belongs to this one.
        static XmlElement Pair(XmlElement line)
        {
            if (!line.HasAttribute("pair")) return null;
            return Data.Select("activityline", "doc", line.GetAttribute("doc")).Find(row => row.GetAttribute("line") == line.GetAttribute("pair"));
        }

        // The line, and with auto_take_place its paired line too.
        static XmlElement[] Sides(XmlElement line, bool both)
        {
            XmlElement pair = both ? Pair(line) : null;
            return null == pair ? new[] { line } : new[] { line, pair };
        }

        static decimal Outstanding(XmlElement line)
        {
            return Data.Number(line.GetAttribute("qty")) - Data.Number(line.GetAttribute("handled"));
        }

        // A line as the client reads it: outstanding quantity, description and tracking columns from the item.
        static XmlElement ActivityView(XmlElement line)
        {
            XmlElement view = ItemView(line);
            view.SetAttribute("outstanding", Data.Text(Outstanding(line)));
            return view;
        }

        static XmlElement JournalView(XmlElement line)
        {
            return ItemView(line);
        }

        static XmlElement ItemView(XmlElement line)
        {
            XmlElement view = (XmlElement)line.CloneNode(false);
            XmlElement item = Data.Find("item", "NUMBER", line.GetAttribute("item"));
            if (null == item) return view;
            view.SetAttribute("description", item.GetAttribute("DESCR"));
            view.SetAttribute("trackingcode", item.GetAttribute("ITEMTRACKINGCODE"));
            XmlElement code = Data.Find("itemtrackingcodes", "code", item.GetAttribute("ITEMTRACKINGCODE"));
            foreach (string flag in new[] { "lot_specific", "sn_specific", "lot_warehouse", "sn_warehouse" })
            {
                view.SetAttribute(flag, null == code || code.GetAttribute(flag) == "" ? "0" : code.GetAttribute(flag));
            }
            return view;
        }

        // Whether the lot or serial number given fits the line: null if so, else the message.
        static string Tracking(XmlElement line, string lot, string serial, decimal quantity)
        {
            if (lot != "" && line.GetAttribute("lot") != "" && !Data.Same(line, "lot", lot))
                return "Lot " + lot + " is not the lot " + line.GetAttribute("lot") + " of line " + line.GetAttribute("line") + ".";
            if (serial != "" && line.GetAttribute("serial") != "" && !Data.Same(line, "serial", serial))
                return "Serial number " + serial + " is not the serial number " + line.GetAttribute("serial") + " of line " + line.GetAttribute("line") + ".";
            if (Tracked(line.GetAttribute("item"), "SN_TRACKED") && quantity > 1)
                return "A serial-numbered item is handled one at a time (line " + line.GetAttribute("line") + ").";
            return null;
        }

        // A lot or serial number the item needs and the line lacks: the message, or null.
        static string Missing(string item, string lot, string serial)
        {
            if (Tracked(item, "LOT_TRACKED") && lot == "") return "Item " + item + " needs a lot number";
            if (Tracked(item, "SN_TRACKED") && serial == "") return "Item " + item + " needs a serial number";
            return null;
        }

        static bool Tracked(string item, string flag)
        {
            XmlElement row = Data.Find("item", "NUMBER", item);
            return null != row && row.GetAttribute(flag) == "1";
        }

        // The quantity of the line's item, variant, lot and serial number in its (take) bin.
        static decimal Available(XmlElement line)
        {
            decimal total = 0;
            foreach (XmlElement content in Data.Rows("bincontent"))
            {
                if (Data.Same(content, "location", Location(line)) && Data.Same(content, "bin", line.GetAttribute("bin")) && Data.Same(content, "item", line.GetAttribute("item"))
                    && Data.Same(content, "variant", line.GetAttribute("variant")) && Data.Same(content, "lot", line.GetAttribute("lot")) && Data.Same(content, "serial", line.GetAttribute("serial")))
                    total += Data.Number(content.GetAttribute("quantity"));
            }
            return total;
        }

        static string Location(XmlElement line)
        {
            return line.GetAttribute("location") != "" ? line.GetAttribute("location") : Setting("location_code");
        }

        static bool BinExists(string location, string bin)
        {
            return Data.Select("bin", "code", bin).Exists(row => Data.Same(row, "location", location));
        }

        static string Setting(string key)
        {
            XmlElement row = Data.Find("config", "key", key);
            return null == row ? "" : row.GetAttribute("value");
        }

        static decimal PerUnit(string item, string uom)
        {
            XmlElement row = Data.Select("itemuom", "item", item).Find(unit => Data.Same(unit, "CODE", uom));
            return null == row ? 1 : Data.Number(row.GetAttribute("QTYPERBASE"));
        }

        // The journal of a batch as 20009/20070 send it: header (the batch) and lines.
        static string Journal(string batch, string columns)
        {
            if (batch == "") return Reply.Error("No reclass batch is set up for this scanner.");
            XmlElement header = Data.Doc.CreateElement("row");
            header.SetAttribute("batch", batch);
            return Named("reclassheader", "header", new[] { header }) + JournalLines(columns, Data.Select("reclassline", "batch", batch));
        }

        static XmlElement JournalLine(Request request)
        {
            XmlElement line = Data.Select("reclassline", "batch", request.Key("batch")).Find(row => row.GetAttribute("line") == request.Key("line_number"));
            if (null == line) throw new Exception("Reclass batch " + request.Key("batch") + " has no line " + request.Key("line_number") + ".");
            return line;
        }

        // Whether the journal line's take bin holds its quantity: null if so, else the message.
        static string Covered(XmlElement line)
        {
            decimal quantity = Data.Number(line.GetAttribute("qty")) * PerUnit(line.GetAttribute("item"), line.GetAttribute("uom"));
            if (line.GetAttribute("bin") == "" || Available(line) >= quantity) return null;
            return "Bin " + line.GetAttribute("bin") + " holds only " + Available(line) + " of item " + line.GetAttribute("item") + (line.GetAttribute("lot") + line.GetAttribute("serial") == "" ? "" : " " + line.GetAttribute("lot") + line.GetAttribute("serial")) + ".";
        }

        static string UpdateJournalLine(Request request, string columns)
        {
            XmlElement line = JournalLine(request);
            XmlElement changed = (XmlElement)line.CloneNode(false);
            changed.SetAttribute("qty", Data.Text(Data.Number(request.Key("qty"))));
            if (request.Key("lot_number") != "") changed.SetAttribute("lot", request.Key("lot_number"));
            if (request.Key("serial_number") != "") changed.SetAttribute("serial", request.Key("serial_number"));
            string refused = Data.Number(request.Key("qty")) < 0 ? "The quantity cannot be negative." : Tracking(changed, "", "", Data.Number(request.Key("qty"))) ?? Covered(changed);
            if (null != refused) return Reply.Error(refused);
            line.ParentNode.ReplaceChild(changed, line);
            return Rows(columns, JournalView, changed);
        }

        static string CreateJournalLine(Request request, string columns)
        {
            string batch = request.Key("batch"), item = request.Key("item_number");
            XmlElement itemRow = Data.Find("item", "NUMBER", item);
            if (batch == "") return Reply.Error("No reclass batch is set up for this scanner.");
            if (null == itemRow) return Reply.Error("Item " + item + " does not exist.");
            XmlElement line = Data.Doc.CreateElement("row");
            line.SetAttribute("batch", batch);
            line.SetAttribute("item", itemRow.GetAttribute("NUMBER"));
            line.SetAttribute("variant", request.Key("variant_code"));
            line.SetAttribute("location", request.Key("location") != "" ? request.Key("location") : Setting("location_code"));
            line.SetAttribute("lot", request.Key("lot_number"));
            line.SetAttribute("serial", request.Key("serial_number"));
            line.SetAttribute("uom", request.Key("uom") != "" ? request.Key("uom") : itemRow.GetAttribute("BASEUOM"));
            line.SetAttribute("qty", Data.Text(Data.Number(request.Key("qty"))));
            line.SetAttribute("doc", request.Key("doc_num"));
            string bin = request.Key("bin_code");
            if (bin == "" && request.Key("default_bin") == "1")
            {
                XmlElement content = Data.Rows("bincontent").Find(row => Data.Same(row, "location", Location(line)) && Data.Same(row, "item", item)
                    && Data.Number(row.GetAttribute("quantity")) > 0 && (request.Key("lot_number") == "" || Data.Same(row, "lot", request.Key("lot_number"))));
                if (null != content) bin = content.GetAttribute("bin");
            }
            if (bin != "" && !BinExists(Location(line), bin)) return Reply.Error("Bin " + bin + " does not exist in location " + Location(line) + ".");
            line.SetAttribute("bin", bin.ToUpperInvariant());
            line.SetAttribute("newbin", "");
            line.SetAttribute("newlocation", Location(line));
            string refused = Tracking(line, "", "", Data.Number(line.GetAttribute("qty"))) ?? Covered(line);
            if (null != refused) return Reply.Error(refused);
            int last = 0;
            foreach (XmlElement row in Data.Select("reclassline", "batch", batch)) last = Math.Max(last, int.Parse(row.GetAttribute("line")));
            line.SetAttribute("line", (last + 10000).ToString());
            Data.Table("reclassline").AppendChild(line);
            return Rows(columns, JournalView, line);
        }

        static string UpdateJournalBins(Request request)
        {
            XmlElement line = JournalLine(request);
            string bin = request.Key("bin_code"), newBin = request.Key("new_bin_code");
            string location = request.Key("location") != "" ? request.Key("location") : Location(line);
            string newLocation = request.Key("new_location") != "" ? request.Key("new_location") : location;
            if (bin != "" && !BinExists(location, bin)) return Reply.Error("Bin " + bin + " does not exist in location " + location + ".");
            if (newBin != "" && !BinExists(newLocation, newBin)) return Reply.Error("Bin " + newBin + " does not exist in location " + newLocation + ".");
            if (newBin != "" && string.Equals(bin, newBin, StringComparison.OrdinalIgnoreCase) && string.Equals(location, newLocation, StringComparison.OrdinalIgnoreCase))
                return Reply.Error("The new bin " + newBin + " is the bin the items are taken from.");
            line.SetAttribute("bin", bin.ToUpperInvariant());
            line.SetAttribute("newbin", newBin.ToUpperInvariant());
            line.SetAttribute("location", location);
            line.SetAttribute("newlocation", newLocation);
            return Result;
        }

        static string AddDocument(Request request, string columns)
        {
            string no = request.Key("doc_num"), batch = request.Key("batch");
            XmlElement header = Header(no);
            if (batch == "") return Reply.Error("No reclass batch is set up for this scanner.");
            if (null == header) return Reply.Error("Document " + no + " does not exist.");
            if (Data.Select("reclassline", "batch", batch).Exists(row => Data.Same(row, "doc", no))) return Reply.Error("Document " + no + " is already in the journal.");
            int last = 0;
            foreach (XmlElement row in Data.Select("reclassline", "batch", batch)) last = Math.Max(last, int.Parse(row.GetAttribute("line")));
            List<XmlElement> takes = Data.Select("activityline", "doc", no).FindAll(row => row.GetAttribute("action") == "1" && Outstanding(row) > 0);
            if (takes.Count == 0) return Reply.Error("Document " + no + " has nothing to move.");
            foreach (XmlElement take in takes)
            {
                XmlElement pair = Pair(take);
                XmlElement line = Data.Doc.CreateElement("row");
                line.SetAttribute("batch", batch);
                line.SetAttribute("line", (last += 10000).ToString());
                foreach (string field in new[] { "item", "variant", "lot", "serial", "uom" }) line.SetAttribute(field, take.GetAttribute(field));
                line.SetAttribute("qty", Data.Text(Outstanding(take)));
                line.SetAttribute("bin", take.GetAttribute("bin") != "" ? take.GetAttribute("bin") : request.Key("bin_code"));
                line.SetAttribute("newbin", request.Key("new_bin_code") != "" ? request.Key("new_bin_code") : null == pair ? "" : pair.GetAttribute("bin"));
                line.SetAttribute("location", Location(take));
                line.SetAttribute("newlocation", Location(take));
                line.SetAttribute("doc", no);
                Data.Table("reclassline").AppendChild(line);
            }
            return Journal(batch, columns);
        }

        static string RegisterJournal(Request request, string setting)
        {
            string batch = request.Key("batch") != "" ? request.Key("batch") : request.Key("doc_num") != "" ? request.Key("doc_num") : Setting(setting);
            List<XmlElement> lines = Data.Select("reclassline", "batch", batch);
            List<XmlElement> moved = lines.FindAll(line => Data.Number(line.GetAttribute("qty")) > 0);
            if (moved.Count == 0) return Reply.Error("There is nothing to register in reclass batch " + batch + ".");
            foreach (XmlElement line in moved)
            {
                string missing = Missing(line.GetAttribute("item"), line.GetAttribute("lot"), line.GetAttribute("serial"));
                if (null != missing) return Reply.Error(missing + " on line " + line.GetAttribute("line") + ".");
                if (line.GetAttribute("bin") == "" || line.GetAttribute("newbin") == "")
                    return Reply.Error("Line " + line.GetAttribute("line") + " (item " + line.GetAttribute("item") + ") needs a bin and a new bin.");
                string refused = Covered(line);
                if (null != refused) return Reply.Error(refused);
            }
            foreach (XmlElement line in moved)
            {
                decimal quantity = Data.Number(line.GetAttribute("qty")) * PerUnit(line.GetAttribute("item"), line.GetAttribute("uom"));
                Data.Book(Location(line), line.GetAttribute("bin"), line.GetAttribute("item"), line.GetAttribute("variant"), line.GetAttribute("lot"), line.GetAttribute("serial"), -quantity);
                Data.Book(line.GetAttribute("newlocation") != "" ? line.GetAttribute("newlocation") : Location(line), line.GetAttribute("newbin"), line.GetAttribute("item"),
                    line.GetAttribute("variant"), line.GetAttribute("lot"), line.GetAttribute("serial"), quantity);
            }
            foreach (XmlElement line in lines) line.ParentNode.RemoveChild(line);
            return Result;
        }

        // A data table written as a NavDataSet table under another id (header, lines, list).
        static string Named(string table, string id, IEnumerable<XmlElement> rows)
        {
            return Reply.Table(table, rows).Replace("<TABLE id=\"" + table + "\">", "<TABLE id=\"" + id + "\">");
        }

        // Changed lines as the client applies them to its grid: ROWS/R with each F at the index (i) of its column.
        static string Rows(string table, Func<XmlElement, XmlElement> view, params XmlElement[] lines)
        {
            StringBuilder xml = new StringBuilder("<ROWS>");
            foreach (XmlElement line in lines) xml.Append(Row(table, view(line)));
            return xml.Append("</ROWS>").ToString();
        }

        // The journal lines as a NavDataSet table lines (each row with its lot or serial number as a reservation entry).
        static string JournalLines(string table, IEnumerable<XmlElement> lines)
        {
            string columns = Reply.Table(table, new XmlElement[0]);
            StringBuilder xml = new StringBuilder(columns.Substring(0, columns.Length - "</TABLE>".Length).Replace("<TABLE id=\"" + table + "\">", "<TABLE id=\"lines\">"));
            foreach (XmlElement line in lines) xml.Append(Row(table, JournalView(line)));
            return xml.Append("</TABLE>").ToString();
        }

        // One row: an F per column at its index (i); a journal line (it has a batch) with a lot or serial number adds it as a reservation entry LINE.
        static string Row(string table, XmlElement row)
        {
            StringBuilder xml = new StringBuilder("<R>");
            foreach (XmlNode node in Data.Table(table).ChildNodes)
            {
                if (node.Name != "C") continue;
                XmlElement column = (XmlElement)node;
                string attribute = column.HasAttribute("a") ? column.GetAttribute("a") : column.GetAttribute("n");
                string type = column.HasAttribute("t") ? column.GetAttribute("t").ToLower() : "s";
                string value = column.HasAttribute("d") ? column.GetAttribute("d") : (type == "i" || type == "d" || type == "b" ? "0" : "");
                if (row.HasAttribute(attribute)) value = row.GetAttribute(attribute);
                xml.Append("<F i=\"" + column.GetAttribute("i") + "\">" + Reply.X(value) + "</F>");
            }
            if (row.HasAttribute("batch") && row.GetAttribute("lot") + row.GetAttribute("serial") != "")
            {
                decimal perUnit = PerUnit(row.GetAttribute("item"), row.GetAttribute("uom"));
                string quantity = Data.Text(Data.Number(row.GetAttribute("qty")) * perUnit);
                xml.Append("<LINE><ENTRY_NUMBER>" + row.GetAttribute("line") + "</ENTRY_NUMBER><ITEM_NUMBER>" + Reply.X(row.GetAttribute("item")) + "</ITEM_NUMBER><SERIAL_NUMBER>"
                    + Reply.X(row.GetAttribute("serial")) + "</SERIAL_NUMBER><SOURCE_ID>" + Reply.X(row.GetAttribute("batch")) + "</SOURCE_ID><SOURCE_REF_NUMBER>" + row.GetAttribute("line")
                    + "</SOURCE_REF_NUMBER><POSITIVE>0</POSITIVE><QTY_BASE>" + quantity + "</QTY_BASE><QTY_HANDLE_BASE>" + quantity + "</QTY_HANDLE_BASE><LOT_NUMBER>"
                    + Reply.X(row.GetAttribute("lot")) + "</LOT_NUMBER><EXP></EXP><QTY_PER_UOM>" + Data.Text(perUnit) + "</QTY_PER_UOM></LINE>");
            }
            return xml.Append("</R>").ToString();
        }

        static bool Holds(string text, string part)
        {
            return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
