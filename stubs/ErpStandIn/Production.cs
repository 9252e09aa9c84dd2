// ERP stand-in for tests and trial runs: the production events (40001-40012), answered from data/production.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    public static class ProductionEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 40001, GetConsumptionJournal },
            { 40002, AddConsumptionLine },
            { 40003, UpdateConsumptionLine },
            { 40004, DeleteConsumptionLine },
            { 40005, GetProductionBom },
            { 40006, GetProdOrderList },
            { 40007, GetProdOrderOutput },
            { 40008, ChangeProdOutput },
            { 40009, PrintOutputDoc },
            { 40010, PostConsumption },
            { 40012, GetLotQuantityInBin },
        };

        /// <summary>
        /// 40001 getConsumptionJournal: the journal lines of the batch for the order line (prod_number, prod_line_number).
        /// </summary>
        static string GetConsumptionJournal(Request request)
        {
            XmlElement order = Order(request.Key("prod_number"), request.Key("prod_line_number"));
            if (null == order) return Reply.Error("Production order " + request.Key("prod_number") + " does not exist or is not released.");
            return Table("lines", "prodjournal", Journal(request.Key("batch"), order));
        }

        /// <summary>
        /// 40002 addConsumptionLine: a new journal line for the scanned component (a variant_code must be one of the item's);
        /// answers the line (LINES/R, fields by column position).
        /// </summary>
        static string AddConsumptionLine(Request request)
        {
            XmlElement order = Order(request.Key("prod_order_number"), request.Key("prod_order_line_number"));
            if (null == order) return Reply.Error("Production order " + request.Key("prod_order_number") + " does not exist or is not released.");
            XmlElement item = Data.Find("item", "NUMBER", request.Key("item_number"));
            if (null == item) return Reply.Error("Item " + request.Key("item_number") + " does not exist.");
            if (Data.Number(request.Key("qty")) == 0) return Reply.Error("Enter a quantity for item " + request.Key("item_number") + ".");
            if (!HasVariant(item.GetAttribute("NUMBER"), request.Key("variant_code"))) return Reply.Error("Item " + item.GetAttribute("NUMBER") + " has no variant " + request.Key("variant_code") + ".");
            int lineNo = 0;
            foreach (XmlElement row in Data.Rows("prodjournal")) lineNo = Math.Max(lineNo, (int)Data.Number(row.GetAttribute("line_no")));
            XmlElement line = Data.Doc.CreateElement("row");
            line.SetAttribute("batch", request.Key("batch"));
            line.SetAttribute("order", order.GetAttribute("no"));
            line.SetAttribute("line", order.GetAttribute("line"));
            line.SetAttribute("comp_line", request.Key("prod_order_comp_line_number"));
            line.SetAttribute("line_no", (lineNo + 10000).ToString());
            line.SetAttribute("item", item.GetAttribute("NUMBER"));
            line.SetAttribute("description", item.GetAttribute("DESCR"));
            line.SetAttribute("quantity", request.Key("qty"));
            line.SetAttribute("uom", request.Key("uom") == "" ? item.GetAttribute("BASEUOM") : request.Key("uom"));
            line.SetAttribute("bin", request.Key("bin"));
            line.SetAttribute("lot", request.Key("cons_lot_number"));
            line.SetAttribute("serial", request.Key("cons_serial_number"));
            line.SetAttribute("variant", request.Key("variant_code"));
            Data.Table("prodjournal").AppendChild(line);
            return Line(line);
        }

        /// <summary>
        /// 40003 updateConsumptionLine: new quantity, variant (one of the item's, or none) and unit of measure of a journal line
        /// (line_number); answers the line.
        /// </summary>
        static string UpdateConsumptionLine(Request request)
        {
            XmlElement line = Data.Find("prodjournal", "line_no", request.Key("line_number"));
            if (null == line) return Reply.Error("Consumption journal line " + request.Key("line_number") + " does not exist.");
            if (!HasVariant(line.GetAttribute("item"), request.Key("variant_code"))) return Reply.Error("Item " + line.GetAttribute("item") + " has no variant " + request.Key("variant_code") + ".");
            line.SetAttribute("quantity", request.Key("qty"));
            line.SetAttribute("variant", request.Key("variant_code"));
            if (request.Key("uom") != "") line.SetAttribute("uom", request.Key("uom"));
            return Line(line);
        }

        /// <summary>
        /// 40004 deleteConsumptionLine: removes the journal line (line_number).
        /// </summary>
        static string DeleteConsumptionLine(Request request)
        {
            XmlElement line = Data.Find("prodjournal", "line_no", request.Key("line_number"));
            if (null == line) return Reply.Error("Consumption journal line " + request.Key("line_number") + " does not exist.");
            line.ParentNode.RemoveChild(line);
            return Reply.Value("OK");
        }

        /// <summary>
        /// 40005 getProductionBOM: the components of the order line with their remaining quantity and the quantity on journal lines.
        /// </summary>
        static string GetProductionBom(Request request)
        {
            XmlElement order = Order(request.Key("prod_order_number"), request.Key("prod_order_line_number"));
            if (null == order) return Reply.Error("Production order " + request.Key("prod_order_number") + " does not exist or is not released.");
            List<XmlElement> components = Components(order);
            foreach (XmlElement component in components)
            {
                decimal used = 0;
                foreach (XmlElement line in Journal("", order))
                {
                    if (line.GetAttribute("comp_line") == component.GetAttribute("comp_line")) used += Data.Number(line.GetAttribute("quantity"));
                }
                component.SetAttribute("remaining", Data.Text(Data.Number(component.GetAttribute("expected")) - Data.Number(component.GetAttribute("consumed"))));
                component.SetAttribute("used", Data.Text(used));
            }
            return Table("lines", "prodcomponent", components);
        }

        /// <summary>
        /// 40006 getProdOrderList: the released orders whose number contains the filter, or that make or use the scanned
        /// item (item_number); table "list" with the order barcode in column Barcode.
        /// </summary>
        static string GetProdOrderList(Request request)
        {
            string filter = request.Key("filter");
            string item = request.Key("item_number");
            List<XmlElement> orders = Data.Rows("prodorder").FindAll(order =>
                order.GetAttribute("no").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                || (item != "" && (Same(order.GetAttribute("item"), item) || Components(order).Exists(component => Same(component.GetAttribute("item"), item)))));
            if (orders.Count == 0) return Reply.Error("There is no released production order for " + filter + ".");
            return Table("list", "prodorder", orders);
        }

        /// <summary>
        /// 40007 getProdOrderOutput: the order line as table "header" and its routing lines as table "lines".
        /// </summary>
        static string GetProdOrderOutput(Request request)
        {
            XmlElement order = Order(request.Key("doc_num"), request.Key("line_number"));
            if (null == order) return Reply.Error("Production order " + request.Key("doc_num") + " does not exist or is not released.");
            return "<DATASET>" + Table("header", "prodorder", new[] { order }) + Table("lines", "prodrouting", Routing(order)) + "</DATASET>";
        }

        /// <summary>
        /// 40008 changeProdOutput: reports output (and scrap) of an operation (oper, "" without routing). Output of the last
        /// operation adds to the order's finished quantity and goes into the order's bin, under the lot or serial number sent,
        /// or a new one when the item is tracked and none was sent. Answers VALUE "serial,lot".
        /// </summary>
        static string ChangeProdOutput(Request request)
        {
            XmlElement order = Order(request.Key("doc_num"), request.Key("line_number"));
            if (null == order) return Reply.Error("Production order " + request.Key("doc_num") + " does not exist or is not released.");
            decimal output = Data.Number(request.Key("qty_to_output"));
            decimal scrap = Data.Number(request.Key("qty_to_scrap"));
            List<XmlElement> routing = Routing(order);
            XmlElement operation = routing.Find(row => row.GetAttribute("operation") == request.Key("oper"));
            if (null == operation && routing.Count > 0) return Reply.Error("Operation " + request.Key("oper") + " is not on the routing of " + order.GetAttribute("no") + ".");
            XmlElement item = Data.Find("item", "NUMBER", order.GetAttribute("item"));
            string lot = request.Key("lot_number");
            string serial = request.Key("serial_number");
            bool last = null == operation || operation.GetAttribute("next") == "";
            if (last && output > 0)
            {
                int count = Data.Rows("bincontent").FindAll(row => Same(row.GetAttribute("item"), order.GetAttribute("item"))).Count + 1;
                if (lot == "" && item.GetAttribute("LOT_TRACKED") == "1") lot = "L-" + order.GetAttribute("no") + "-" + count;
                if (serial == "" && item.GetAttribute("SN_TRACKED") == "1") serial = "S-" + order.GetAttribute("no") + "-" + count;
                order.SetAttribute("finished", Data.Text(Data.Number(order.GetAttribute("finished")) + output));
                Data.Book(Location(request), order.GetAttribute("bin"), order.GetAttribute("item"), "", lot, serial, output);
            }
            if (null != operation) operation.SetAttribute("remaining", Data.Text(Data.Number(operation.GetAttribute("remaining")) - output - scrap));
            return Reply.Value(serial + "," + lot);
        }

        /// <summary>
        /// 40009 printOutputDoc: counts the label prints of the order.
        /// </summary>
        static string PrintOutputDoc(Request request)
        {
            XmlElement order = Order(request.Key("doc_num"), request.Key("line_number"));
            if (null == order) return Reply.Error("Production order " + request.Key("doc_num") + " does not exist or is not released.");
            order.SetAttribute("printed", Data.Text(Data.Number(order.GetAttribute("printed")) + 1));
            return Reply.Value("OK");
        }

        /// <summary>
        /// 40010 postConsumption: posts the journal lines of the order (doc_num): each takes its quantity out of the bin
        /// contents and adds it to its component's consumed quantity; then the lines are gone. Nothing is posted when a
        /// line's bin, lot or serial number does not hold the quantity.
        /// </summary>
        static string PostConsumption(Request request)
        {
            List<XmlElement> lines = Data.Rows("prodjournal").FindAll(line => Same(line.GetAttribute("order"), request.Key("doc_num")));
            if (lines.Count == 0) return Reply.Error("There is nothing to post for production order " + request.Key("doc_num") + ".");
            foreach (XmlElement line in lines)
            {
                XmlElement content = Data.Rows("bincontent").Find(row => Same(row.GetAttribute("location"), Location(request)) && Same(row.GetAttribute("bin"), line.GetAttribute("bin"))
                    && Same(row.GetAttribute("item"), line.GetAttribute("item")) && Same(row.GetAttribute("variant"), line.GetAttribute("variant"))
                    && Same(row.GetAttribute("lot"), line.GetAttribute("lot")) && Same(row.GetAttribute("serial"), line.GetAttribute("serial")));
                if (null == content || Data.Number(content.GetAttribute("quantity")) < Data.Number(line.GetAttribute("quantity")))
                    return Reply.Error("Bin " + line.GetAttribute("bin") + " does not hold " + line.GetAttribute("quantity") + " of item " + line.GetAttribute("item")
                        + (line.GetAttribute("variant") == "" ? "" : " variant " + line.GetAttribute("variant")) + (line.GetAttribute("lot") == "" ? "" : " lot " + line.GetAttribute("lot"))
                        + (line.GetAttribute("serial") == "" ? "" : " serial number " + line.GetAttribute("serial")) + "; nothing was posted.");
            }
            foreach (XmlElement line in lines)
            {
                decimal quantity = Data.Number(line.GetAttribute("quantity"));
                Data.Book(Location(request), line.GetAttribute("bin"), line.GetAttribute("item"), line.GetAttribute("variant"), line.GetAttribute("lot"), line.GetAttribute("serial"), -quantity);
                XmlElement component = Data.Rows("prodcomponent").Find(row => Same(row.GetAttribute("order"), line.GetAttribute("order")) && row.GetAttribute("line") == line.GetAttribute("line")
                    && row.GetAttribute("comp_line") == line.GetAttribute("comp_line"));
                if (null != component) component.SetAttribute("consumed", Data.Text(Data.Number(component.GetAttribute("consumed")) + quantity));
                line.ParentNode.RemoveChild(line);
            }
            return Reply.Value("OK");
        }

        /// <summary>
        /// 40012: the quantity of a lot (lot_number) of the item in the bin (bin_code).
        /// </summary>
        static string GetLotQuantityInBin(Request request)
        {
            decimal quantity = 0;
            foreach (XmlElement row in Data.Rows("bincontent"))
            {
                if (Same(row.GetAttribute("bin"), request.Key("bin_code")) && Same(row.GetAttribute("item"), request.Key("item_number"))
                    && Same(row.GetAttribute("variant"), request.Key("variant_code")) && Same(row.GetAttribute("lot"), request.Key("lot_number")))
                    quantity += Data.Number(row.GetAttribute("quantity"));
            }
            return Reply.Value(Data.Text(quantity));
        }

        static XmlElement Order(string number, string line)
        {
            return Data.Rows("prodorder").Find(order => Same(order.GetAttribute("no"), number) && (line == "" || line == "0" || order.GetAttribute("line") == line));
        }

        /// <summary>
        /// Whether the item has the variant (a row of itemvariant); no variant ("") is always right.
        /// </summary>
        static bool HasVariant(string item, string variant)
        {
            return variant == "" || Data.Select("itemvariant", "item", item).Exists(row => Data.Same(row, "code", variant));
        }

        static List<XmlElement> Components(XmlElement order)
        {
            return Data.Rows("prodcomponent").FindAll(row => Same(row.GetAttribute("order"), order.GetAttribute("no")) && row.GetAttribute("line") == order.GetAttribute("line"));
        }

        static List<XmlElement> Routing(XmlElement order)
        {
            return Data.Rows("prodrouting").FindAll(row => Same(row.GetAttribute("order"), order.GetAttribute("no")) && row.GetAttribute("line") == order.GetAttribute("line"));
        }

        /// <summary>
        /// The journal lines of the order line, of the batch ("" = every batch).
        /// </summary>
        static List<XmlElement> Journal(string batch, XmlElement order)
        {
            return Data.Rows("prodjournal").FindAll(row => (batch == "" || Same(row.GetAttribute("batch"), batch))
                && Same(row.GetAttribute("order"), order.GetAttribute("no")) && row.GetAttribute("line") == order.GetAttribute("line"));
        }

        /// <summary>
        /// A data table's rows as the reply table of that id (the program knows its tables by id: header, lines, list).
        /// </summary>
        static string Table(string id, string table, IEnumerable<XmlElement> rows)
        {
            return "<TABLE id=\"" + id + "\"" + Reply.Table(table, rows).Substring(("<TABLE id=\"" + table + "\"").Length);
        }

        /// <summary>
        /// A journal line as LINES/R with each field's column position in i, as the program merges a changed line.
        /// </summary>
        static string Line(XmlElement line)
        {
            StringBuilder xml = new StringBuilder("<LINES><R>");
            foreach (XmlNode column in Data.Table("prodjournal").ChildNodes)
            {
                if (column.Name != "C") continue;
                XmlElement c = (XmlElement)column;
                xml.Append("<F i=\"" + c.GetAttribute("i") + "\">" + Reply.X(line.GetAttribute(c.GetAttribute("a"))) + "</F>");
            }
            return xml.Append("</R></LINES>").ToString();
        }

        static string Location(Request request)
        {
            return request.Key("location") == "" ? "WHITE" : request.Key("location");
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
