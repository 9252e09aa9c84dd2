// ERP stand-in for tests and trial runs: the license plate events (95001-95020), answered from data/license-plates.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;

namespace ErpStandIn
{
    public static class LicensePlateEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 95001, GetLicensePlate },
            { 95002, DeleteLine },
            { 95003, AddLine },
            { 95004, UpdateLine },
            { 95005, ChangeStatus },
            { 95006, PrintLabel },
            { 95007, GetPlateList },
            { 95008, GetUsage },
            { 95009, RemoveUsage },
            { 95011, DeletePlate },
            { 95012, SetUnbuildOnReceipt },
            { 95013, UpdateReceivingLine },
            { 95014, ChangeBin },
            { 95016, GetTransferList },
            { 95017, TransferLine },
            { 95018, FindUsage },
            { 95019, GetProperties },
            { 95020, SetProcessState },
        };

        const string Done = "<RESULT/>";

        static XmlElement Plate(string number)
        {
            return Data.Find("lp", "no", number);
        }

        static string NoPlate(string number)
        {
            return Reply.Error("License plate " + number + " does not exist.");
        }

        static List<XmlElement> Lines(XmlElement plate)
        {
            return Data.Select("lpline", "lp", plate.GetAttribute("no"));
        }

        static XmlElement Line(XmlElement plate, string line)
        {
            return Lines(plate).Find(row => row.GetAttribute("line") == line);
        }

        /// <summary>
        /// Why a plate's contents cannot change (unbuilt or shipped), or null.
        /// </summary>
        static string Locked(XmlElement plate)
        {
            string status = plate.GetAttribute("status");
            if (status == "2" || status == "3") return "License plate " + plate.GetAttribute("no") + " is " + (status == "2" ? "unbuilt" : "shipped") + "; its contents cannot change.";
            return null;
        }

        static string Location(Request request)
        {
            if (request.Key("location") != "") return request.Key("location");
            XmlElement config = Data.Find("config", "key", "location_code");
            return null == config ? "" : config.GetAttribute("value");
        }

        /// <summary>
        /// A table as the program's line parsers read it: every F carries its column index i, the rows are in ROWS.
        /// </summary>
        static string Indexed(string table, IEnumerable<XmlElement> rows, string id)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(Reply.Table(table, rows));
            xml.DocumentElement.SetAttribute("id", id);
            XmlElement list = xml.CreateElement("ROWS");
            foreach (XmlElement row in xml.DocumentElement.SelectNodes("R"))
            {
                int index = 0;
                foreach (XmlElement field in row.SelectNodes("F")) field.SetAttribute("i", (index++).ToString());
                list.AppendChild(row);
            }
            xml.DocumentElement.AppendChild(list);
            return xml.DocumentElement.OuterXml;
        }

        /// <summary>
        /// Writes the item's description and tracking onto a line and the sum of the lines onto the plate, and applies the
        /// properties saved for the plate (920, settable 23044505, recorded in recordvalue) in the order they came.
        /// </summary>
        static void Refresh(XmlElement plate)
        {
            decimal count = 0;
            foreach (XmlElement line in Lines(plate))
            {
                XmlElement item = Data.Find("item", "NUMBER", line.GetAttribute("item"));
                if (null != item)
                {
                    line.SetAttribute("description", item.GetAttribute("DESCR"));
                    line.SetAttribute("tracking", item.GetAttribute("ITEMTRACKINGCODE"));
                    line.SetAttribute("lot_tracked", item.GetAttribute("LOT_TRACKED"));
                    line.SetAttribute("sn_tracked", item.GetAttribute("SN_TRACKED"));
                }
                XmlElement unit = Data.Select("itemuom", "item", line.GetAttribute("item")).Find(row => Data.Same(row, "CODE", line.GetAttribute("uom")));
                line.SetAttribute("qty_per_uom", null == unit ? "1" : unit.GetAttribute("QTYPERBASE"));
                count += Data.Number(line.GetAttribute("quantity"));
            }
            plate.SetAttribute("qty_count", Data.Text(count));
            plate.SetAttribute("barcode", "%LP%" + plate.GetAttribute("no"));

            foreach (XmlElement record in Data.Select("recordvalue", "settable", "23044505"))
            {
                if (!Regex.IsMatch(record.GetAttribute("setview"), @"No\.=CONST\(" + Regex.Escape(plate.GetAttribute("no")) + @"\)", RegexOptions.IgnoreCase)) continue;
                foreach (string field in record.GetAttribute("fields").Split(';'))
                {
                    int equals = field.IndexOf('=');
                    XmlElement column = equals < 0 ? null : Column(field.Substring(0, equals));
                    if (null == column || column.GetAttribute("a") == "no" || column.GetAttribute("a") == "qty_count") continue;
                    string value = field.Substring(equals + 1);
                    decimal option;
                    if (column.GetAttribute("t") == "o" && !decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out option))
                        value = value == "" ? plate.GetAttribute(column.GetAttribute("a")) : Array.IndexOf(column.GetAttribute("eo").Split(','), value).ToString();
                    plate.SetAttribute(column.GetAttribute("a"), value);
                }
            }
        }

        /// <summary>
        /// The lpproperties column of a field name, or null.
        /// </summary>
        static XmlElement Column(string name)
        {
            foreach (XmlNode node in Data.Table("lpproperties").ChildNodes)
            {
                if (node.Name == "C" && string.Equals(((XmlElement)node).GetAttribute("n"), name, StringComparison.OrdinalIgnoreCase)) return (XmlElement)node;
            }
            return null;
        }

        /// <summary>
        /// A plate's header, line and usage tables.
        /// </summary>
        static string Tables(XmlElement plate)
        {
            Refresh(plate);
            return Indexed("lp", new[] { plate }, "header") + Indexed("lpline", Lines(plate), "line")
                + Indexed("lpusage", Data.Select("lpusage", "lp", plate.GetAttribute("no")), "usage");
        }

        static string LineReply(XmlElement plate, XmlElement line)
        {
            Refresh(plate);
            return "<DATASET>" + Indexed("lpline", new[] { line }, "line") + "</DATASET>";
        }

        /// <summary>
        /// 95001 getLicensePlate: the plate lp_number with header, line and usage tables. A number that is not there
        /// (or none, then the next free LPnnnn) makes a new plate in bin_code, with the description and dimensions of
        /// the template lp_template_Name.
        /// </summary>
        static string GetLicensePlate(Request request)
        {
            string number = request.Key("lp_number");
            XmlElement plate = number == "" ? null : Plate(number);
            if (null == plate)
            {
                XmlElement template = null;
                if (request.Key("lp_template_Name") != "")
                {
                    template = Data.Find("lptemplate", "name", request.Key("lp_template_Name"));
                    if (null == template) return Reply.Error("There is no license plate template " + request.Key("lp_template_Name") + ".");
                }
                if (request.Key("bin_code") != "" && null == Data.Find("bin", "code", request.Key("bin_code"))) return Reply.Error("Bin " + request.Key("bin_code") + " does not exist.");
                if (number == "")
                {
                    int next = 1;
                    foreach (XmlElement row in Data.Rows("lp"))
                    {
                        Match digits = Regex.Match(row.GetAttribute("no"), @"^LP(\d+)$");
                        if (digits.Success) next = Math.Max(next, int.Parse(digits.Groups[1].Value) + 1);
                    }
                    number = "LP" + next.ToString("0000");
                }
                plate = Data.Doc.CreateElement("row");
                if (null != template)
                {
                    foreach (KeyValuePair<string, string> field in Reply.Fields(template, "name")) plate.SetAttribute(field.Key, field.Value);
                }
                plate.SetAttribute("no", number.ToUpperInvariant());
                if (request.Key("description") != "") plate.SetAttribute("description", request.Key("description"));
                plate.SetAttribute("status", "0");
                plate.SetAttribute("source_doc", "0");
                plate.SetAttribute("source_no", "");
                plate.SetAttribute("bin", request.Key("bin_code"));
                plate.SetAttribute("location", Location(request));
                Data.Table("lp").AppendChild(plate);
            }
            return "<DATASET>" + Tables(plate) + "</DATASET>";
        }

        /// <summary>
        /// 95002 deleteLine: removes line_number of lp_number (not of a plate a document uses, nor of an unbuilt or shipped one).
        /// </summary>
        static string DeleteLine(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            if (null != Locked(plate)) return Reply.Error(Locked(plate));
            if (plate.GetAttribute("source_no") != "") return Reply.Error("License plate " + plate.GetAttribute("no") + " is used by document " + plate.GetAttribute("source_no") + "; its lines cannot be deleted.");
            XmlElement line = Line(plate, request.Key("line_number"));
            if (null == line) return Reply.Error("License plate " + plate.GetAttribute("no") + " has no line " + request.Key("line_number") + ".");
            line.ParentNode.RemoveChild(line);
            return Done;
        }

        /// <summary>
        /// A new line of the plate: the item (tracked items need their lot or serial number, a serial number can be on one
        /// plate only), a quantity above zero, a unit of the item (default its base unit). Returns the line, or the error.
        /// </summary>
        static XmlElement NewLine(XmlElement plate, Request request, decimal quantity, out string error)
        {
            error = Locked(plate);
            XmlElement item = Data.Find("item", "NUMBER", request.Key("item_number"));
            string uom = request.Key("uom") != "" ? request.Key("uom") : null == item ? "" : item.GetAttribute("BASEUOM");
            if (null != error) return null;
            if (null == item) error = "There is no item " + request.Key("item_number") + ".";
            else if (quantity <= 0) error = "The quantity must be greater than 0.";
            else if (null == Data.Select("itemuom", "item", item.GetAttribute("NUMBER")).Find(row => Data.Same(row, "CODE", uom))) error = "Item " + item.GetAttribute("NUMBER") + " has no unit of measure " + uom + ".";
            else if (item.GetAttribute("LOT_TRACKED") == "1" && request.Key("lot_number") == "") error = "Item " + item.GetAttribute("NUMBER") + " needs a lot number.";
            else if (item.GetAttribute("SN_TRACKED") == "1" && request.Key("serial_number") == "") error = "Item " + item.GetAttribute("NUMBER") + " needs a serial number.";
            else if (request.Key("serial_number") != "" && Data.Rows("lpline").Exists(row => Data.Same(row, "item", request.Key("item_number")) && Data.Same(row, "serial", request.Key("serial_number"))))
                error = "Serial number " + request.Key("serial_number") + " is already on a license plate.";
            if (null != error) return null;

            int next = 10000;
            foreach (XmlElement row in Lines(plate)) next = Math.Max(next, int.Parse(row.GetAttribute("line")) + 10000);
            XmlElement line = Data.Doc.CreateElement("row");
            line.SetAttribute("lp", plate.GetAttribute("no"));
            line.SetAttribute("line", next.ToString());
            line.SetAttribute("item", item.GetAttribute("NUMBER"));
            line.SetAttribute("variant", request.Key("variant_code"));
            line.SetAttribute("quantity", Data.Text(quantity));
            line.SetAttribute("uom", uom);
            line.SetAttribute("lot", request.Key("lot_number"));
            line.SetAttribute("serial", request.Key("serial_number"));
            line.SetAttribute("exp_date", request.Key("exp_date"));
            line.SetAttribute("barcode", request.Key("barcode"));
            Data.Table("lpline").AppendChild(line);
            return line;
        }

        /// <summary>
        /// 95003 addLine: a new line on lp_number (item_number, variant_code, lot_number, serial_number, quantity, uom);
        /// answers the line.
        /// </summary>
        static string AddLine(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            string error;
            XmlElement line = NewLine(plate, request, Data.Number(request.Key("quantity")), out error);
            if (null == line) return Reply.Error(error);
            return LineReply(plate, line);
        }

        /// <summary>
        /// 95004 updateLine: sets the quantity (and, when given, the unit) of line_number of lp_number; answers the line.
        /// </summary>
        static string UpdateLine(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            if (null != Locked(plate)) return Reply.Error(Locked(plate));
            XmlElement line = Line(plate, request.Key("line_number"));
            if (null == line) return Reply.Error("License plate " + plate.GetAttribute("no") + " has no line " + request.Key("line_number") + ".");
            decimal quantity = Data.Number(request.Key("quantity"));
            if (quantity < 0) return Reply.Error("The quantity cannot be negative.");
            if (line.GetAttribute("serial") != "" && quantity > 1) return Reply.Error("A line with a serial number holds one piece.");
            string uom = request.Key("uom");
            if (uom != "" && null == Data.Select("itemuom", "item", line.GetAttribute("item")).Find(row => Data.Same(row, "CODE", uom))) return Reply.Error("Item " + line.GetAttribute("item") + " has no unit of measure " + uom + ".");
            if (uom != "") line.SetAttribute("uom", uom);
            line.SetAttribute("quantity", Data.Text(quantity));
            return LineReply(plate, line);
        }

        /// <summary>
        /// 95005 changeStatus: status (0 none, 1 quarantined, 2 unbuilt, 3 shipped) of lp_number; a plate a document uses
        /// cannot be unbuilt.
        /// </summary>
        static string ChangeStatus(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            string status = request.Key("status");
            if (status != "0" && status != "1" && status != "2" && status != "3") return Reply.Error("There is no license plate status " + status + ".");
            if (status == "2" && plate.GetAttribute("source_no") != "") return Reply.Error("License plate " + plate.GetAttribute("no") + " is used by document " + plate.GetAttribute("source_no") + " and cannot be unbuilt.");
            plate.SetAttribute("status", status);
            return Done;
        }

        /// <summary>
        /// 95006 printLicensePlateLabel: records the label of lp_number as an lpprint row.
        /// </summary>
        static string PrintLabel(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            XmlElement print = Data.Doc.CreateElement("row");
            print.SetAttribute("lp", plate.GetAttribute("no"));
            print.SetAttribute("device", request.Key("device_id"));
            print.SetAttribute("time", DateTime.Now.ToString("s"));
            Data.Table("lpprint").AppendChild(print);
            return Done;
        }

        /// <summary>
        /// 95020 updateLicensePlateProcessState: records the plate's process_state (0 none, 1 removing, 2 building: a screen
        /// adds its scans to it).
        /// </summary>
        static string SetProcessState(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            plate.SetAttribute("process_state", request.Key("process_state"));
            return Done;
        }

        /// <summary>
        /// 95007 getDocList: the plates (table list) whose number or description contains filter, or that hold the item
        /// (number or item barcode) filter names; unassigned=1 only those no document uses, lp_source_doc those of that document.
        /// </summary>
        static string GetPlateList(Request request)
        {
            string filter = request.Key("filter");
            XmlElement barcode = Data.Find("itembarcode", "barcode", filter);
            string item = null == barcode ? filter : barcode.GetAttribute("NUMBER");
            List<XmlElement> plates = Data.Rows("lp").FindAll(plate =>
                (filter == "" || plate.GetAttribute("no").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                    || plate.GetAttribute("description").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                    || Lines(plate).Exists(line => Data.Same(line, "item", item)))
                && (request.Key("unassigned") != "1" || plate.GetAttribute("source_no") == "")
                && (request.Key("lp_source_doc") == "" || Data.Same(plate, "source_no", request.Key("lp_source_doc"))));
            foreach (XmlElement plate in plates) Refresh(plate);
            return "<DATASET>" + Reply.Table("lplist", plates).Replace("<TABLE id=\"lplist\">", "<TABLE id=\"list\">") + "</DATASET>";
        }

        /// <summary>
        /// 95008 getLPUsage: a DATASET (header, line, usage) per plate that document source_doc/source_number uses.
        /// </summary>
        static string GetUsage(Request request)
        {
            string xml = "<DATASETS>";
            foreach (XmlElement plate in Data.Rows("lp"))
            {
                if (Data.Same(plate, "source_doc", request.Key("source_doc")) && Data.Same(plate, "source_no", request.Key("source_number"))) xml += "<DATASET>" + Tables(plate) + "</DATASET>";
            }
            return xml + "</DATASETS>";
        }

        /// <summary>
        /// 95009 removeLPUsage: lp_number is no longer used by its document (source and usage rows cleared).
        /// </summary>
        static string RemoveUsage(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            if (plate.GetAttribute("source_no") == "") return Reply.Error("License plate " + plate.GetAttribute("no") + " is not used by a document.");
            plate.SetAttribute("source_doc", "0");
            plate.SetAttribute("source_no", "");
            plate.SetAttribute("unbuild", "0");
            foreach (XmlElement usage in Data.Select("lpusage", "lp", plate.GetAttribute("no"))) usage.ParentNode.RemoveChild(usage);
            return Done;
        }

        /// <summary>
        /// 95011 deleteLP: removes lp_number when it has no lines.
        /// </summary>
        static string DeletePlate(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            if (Lines(plate).Count > 0) return Reply.Error("License plate " + plate.GetAttribute("no") + " is not empty.");
            plate.ParentNode.RemoveChild(plate);
            return Done;
        }

        /// <summary>
        /// 95012 setUnbuildOnReceipt: unbuild (1/0) for lp_number or, with apply_all=1, for every plate of its document.
        /// </summary>
        static string SetUnbuildOnReceipt(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            foreach (XmlElement row in Data.Rows("lp"))
            {
                if (row == plate || (request.Key("apply_all") == "1" && plate.GetAttribute("source_no") != "" && Data.Same(row, "source_doc", plate.GetAttribute("source_doc"))
                    && Data.Same(row, "source_no", plate.GetAttribute("source_no"))))
                    row.SetAttribute("unbuild", request.Key("unbuild") == "1" ? "1" : "0");
            }
            return Done;
        }

        /// <summary>
        /// 95013 updateReceivingLine: adds quantity (in uom) of the item, variant, lot and serial number to the plate's
        /// line that holds them, or to a new line.
        /// </summary>
        static string UpdateReceivingLine(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            XmlElement line = Lines(plate).Find(row => Data.Same(row, "item", request.Key("item_number")) && Data.Same(row, "variant", request.Key("variant_code"))
                && Data.Same(row, "lot", request.Key("lot_number")) && Data.Same(row, "serial", request.Key("serial_number"))
                && (request.Key("uom") == "" || Data.Same(row, "uom", request.Key("uom"))));
            string error = Locked(plate);
            if (null != line && null == error) line.SetAttribute("quantity", Data.Text(Data.Number(line.GetAttribute("quantity")) + Data.Number(request.Key("quantity"))));
            else if (null == error) NewLine(plate, request, Data.Number(request.Key("quantity")), out error);
            return null == error ? Done : Reply.Error(error);
        }

        /// <summary>
        /// Books a line's quantity (in the base unit) from one bin to another of the plate's location.
        /// </summary>
        static void Move(XmlElement plate, XmlElement line, decimal quantity, string from, string to)
        {
            if (from == "" || to == "" || string.Equals(from, to, StringComparison.OrdinalIgnoreCase)) return;
            XmlElement unit = Data.Select("itemuom", "item", line.GetAttribute("item")).Find(row => Data.Same(row, "CODE", line.GetAttribute("uom")));
            decimal baseQuantity = quantity * (null == unit ? 1 : Data.Number(unit.GetAttribute("QTYPERBASE")));
            string location = plate.GetAttribute("location");
            Data.Book(location, from, line.GetAttribute("item"), line.GetAttribute("variant"), line.GetAttribute("lot"), line.GetAttribute("serial"), -baseQuantity);
            Data.Book(location, to, line.GetAttribute("item"), line.GetAttribute("variant"), line.GetAttribute("lot"), line.GetAttribute("serial"), baseQuantity);
        }

        /// <summary>
        /// 95014 changeBin: moves lp_number and its contents (bin contents booked) to bin.
        /// </summary>
        static string ChangeBin(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            if (null != Locked(plate)) return Reply.Error(Locked(plate));
            XmlElement bin = Data.Select("bin", "code", request.Key("bin")).Find(row => plate.GetAttribute("location") == "" || Data.Same(row, "location", plate.GetAttribute("location")));
            if (null == bin) return Reply.Error("Bin " + request.Key("bin") + " does not exist in location " + plate.GetAttribute("location") + ".");
            foreach (XmlElement line in Lines(plate)) Move(plate, line, Data.Number(line.GetAttribute("quantity")), plate.GetAttribute("bin"), bin.GetAttribute("code"));
            plate.SetAttribute("bin", bin.GetAttribute("code"));
            return Done;
        }

        /// <summary>
        /// 95016 getTransferList: plain text, the numbers of the other plates of the location (status none) separated by commas.
        /// </summary>
        static string GetTransferList(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            List<string> numbers = new List<string>();
            foreach (XmlElement row in Data.Rows("lp"))
            {
                if (row != plate && row.GetAttribute("status") == "0" && Data.Same(row, "location", plate.GetAttribute("location"))) numbers.Add(row.GetAttribute("no"));
            }
            return string.Join(",", numbers.ToArray());
        }

        /// <summary>
        /// 95017 transferLine: takes transfer_qty off line source_line_number of source_lp_number (the line goes at 0) and
        /// puts transfer_to_qty in transfer_to_uom (default: the same quantity and unit) on target_lp_number, on its line of
        /// the same item, variant, lot, serial number and unit, or a new one; bin contents are booked when the bins differ.
        /// </summary>
        static string TransferLine(Request request)
        {
            XmlElement source = Plate(request.Key("source_lp_number"));
            if (null == source) return NoPlate(request.Key("source_lp_number"));
            XmlElement target = Plate(request.Key("target_lp_number"));
            if (null == target) return NoPlate(request.Key("target_lp_number"));
            if (source == target) return Reply.Error("A license plate cannot be transferred to itself.");
            string locked = Locked(source) ?? Locked(target);
            if (null != locked) return Reply.Error(locked);
            XmlElement line = Line(source, request.Key("source_line_number"));
            if (null == line) return Reply.Error("License plate " + source.GetAttribute("no") + " has no line " + request.Key("source_line_number") + ".");
            decimal quantity = Data.Number(request.Key("transfer_qty"));
            decimal onLine = Data.Number(line.GetAttribute("quantity"));
            if (quantity <= 0 || quantity > onLine) return Reply.Error("The quantity to transfer must be above 0 and at most " + Data.Text(onLine) + ".");
            string uom = request.Key("transfer_to_uom") != "" ? request.Key("transfer_to_uom") : line.GetAttribute("uom");
            decimal toQuantity = request.Key("transfer_to_uom") != "" ? Data.Number(request.Key("transfer_to_qty")) : quantity;

            Move(source, line, quantity, source.GetAttribute("bin"), target.GetAttribute("bin"));
            XmlElement targetLine = Lines(target).Find(row => Data.Same(row, "item", line.GetAttribute("item")) && Data.Same(row, "variant", line.GetAttribute("variant"))
                && Data.Same(row, "lot", line.GetAttribute("lot")) && Data.Same(row, "serial", line.GetAttribute("serial")) && Data.Same(row, "uom", uom));
            if (null == targetLine)
            {
                targetLine = (XmlElement)line.CloneNode(false);
                int next = 10000;
                foreach (XmlElement row in Lines(target)) next = Math.Max(next, int.Parse(row.GetAttribute("line")) + 10000);
                targetLine.SetAttribute("lp", target.GetAttribute("no"));
                targetLine.SetAttribute("line", next.ToString());
                targetLine.SetAttribute("uom", uom);
                targetLine.SetAttribute("quantity", "0");
                Data.Table("lpline").AppendChild(targetLine);
            }
            targetLine.SetAttribute("quantity", Data.Text(Data.Number(targetLine.GetAttribute("quantity")) + toQuantity));
            if (quantity == onLine)
            {
                line.ParentNode.RemoveChild(line);
                foreach (XmlElement usage in Data.Select("lpusage", "lp", source.GetAttribute("no"))) if (usage.GetAttribute("lp_line") == line.GetAttribute("line")) usage.ParentNode.RemoveChild(usage);
            }
            else line.SetAttribute("quantity", Data.Text(onLine - quantity));
            return Done;
        }

        /// <summary>
        /// 95018 findUsage: VALUE = the plate that holds the item (variant, lot and serial number, where given), or "".
        /// </summary>
        static string FindUsage(Request request)
        {
            XmlElement line = Data.Rows("lpline").Find(row => Data.Same(row, "item", request.Key("item_number")) && Data.Same(row, "variant", request.Key("variant_code"))
                && (request.Key("lot_number") == "" || Data.Same(row, "lot", request.Key("lot_number")))
                && (request.Key("serial_number") == "" || Data.Same(row, "serial", request.Key("serial_number"))));
            return Reply.Value(null == line ? "" : line.GetAttribute("lp"));
        }

        /// <summary>
        /// 95019 getLicensePlateProperties: table LPProperties, one row from lp_number's plate.
        /// </summary>
        static string GetProperties(Request request)
        {
            XmlElement plate = Plate(request.Key("lp_number"));
            if (null == plate) return NoPlate(request.Key("lp_number"));
            Refresh(plate);
            return "<DATASET>" + Reply.Table("lpproperties", new[] { plate }).Replace("<TABLE id=\"lpproperties\">", "<TABLE id=\"LPProperties\">") + "</DATASET>";
        }
    }
}
