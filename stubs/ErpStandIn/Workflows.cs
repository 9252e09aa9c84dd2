// ERP stand-in for tests and trial runs: the workflow events (96001 and the events its definitions call), answered from data/workflows.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ErpStandIn
{
    public static class WorkflowEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 96001, GetWorkflowBlob },
            { 96010, GetIssueDocument },
            { 96011, SetQuantityToHandle },
            { 96012, SetIssueBin },
            { 96014, PostIssue },
        };

        /// <summary>
        /// 96001 getWorkflowBlob: the Blockly definition of the workflow (workflow), with its version as wfversion, or
        /// USECACHE when the program's cached copy (wfversion) has that version.
        /// </summary>
        static string GetWorkflowBlob(Request request)
        {
            XmlElement workflow = Data.Find("workflow", "name", request.Key("workflow"));
            if (null == workflow) return Reply.Error("There is no workflow " + request.Key("workflow") + ".");
            if (request.Key("wfversion") == workflow.GetAttribute("version")) return "USECACHE";
            XmlElement definition = (XmlElement)workflow.SelectSingleNode("*").CloneNode(true);
            definition.SetAttribute("wfversion", workflow.GetAttribute("version"));
            return definition.OuterXml;
        }

        /// <summary>
        /// 96010 (ISSUE): the material issue whose number is the filter (or Document No.), else the first open one; tables
        /// "header" and "lines".
        /// </summary>
        static string GetIssueDocument(Request request)
        {
            string number = request.Key("filter") != "" ? request.Key("filter") : request.Key("Document No.");
            XmlElement header = number != "" ? Data.Find("issueheader", "no", number) : Data.Find("issueheader", "status", "Open");
            if (null == header) return Reply.Error(number == "" ? "There is no open material issue." : "Material issue " + number + " does not exist.");
            return "<DATASET>" + Table("header", "issueheader", new[] { header })
                + Table("lines", "issueline", Data.Select("issueline", "doc", header.GetAttribute("no"))) + "</DATASET>";
        }

        /// <summary>
        /// 96012 (ISSUE bin scan): the bin (barcode.BinNumber) the issue (Document No.) takes its items from.
        /// </summary>
        static string SetIssueBin(Request request)
        {
            XmlElement header = Data.Find("issueheader", "no", request.Key("Document No."));
            if (null == header) return Reply.Error("Material issue " + request.Key("Document No.") + " does not exist.");
            string bin = request.Key("barcode.BinNumber");
            if (!Data.Select("bin", "code", bin).Exists(row => string.Equals(row.GetAttribute("location"), Location(request), StringComparison.OrdinalIgnoreCase)))
                return Reply.Error("Bin " + bin + " does not exist in location " + Location(request) + ".");
            header.SetAttribute("bin", bin);
            return "<RESULT/>";
        }

        /// <summary>
        /// 96014 (ISSUE custom event Post): takes each line's quantity to handle out of the issue's bin, adds it to the
        /// handled quantity; the issue is Posted when every line is handled in full. Nothing is posted when the bin is not
        /// set or does not hold a line's quantity.
        /// </summary>
        static string PostIssue(Request request)
        {
            XmlElement header = Data.Find("issueheader", "no", request.Key("Document No."));
            if (null == header) return Reply.Error("Material issue " + request.Key("Document No.") + " does not exist.");
            if (header.GetAttribute("bin") == "") return Reply.Error("Scan the bin to issue from first.");
            List<XmlElement> lines = Data.Select("issueline", "doc", header.GetAttribute("no")).FindAll(line => Data.Number(line.GetAttribute("to_handle")) != 0);
            if (lines.Count == 0) return Reply.Error("There is nothing to post on material issue " + header.GetAttribute("no") + ".");
            foreach (XmlElement line in lines)
            {
                decimal available = 0;
                foreach (XmlElement content in Data.Rows("bincontent"))
                {
                    if (Same(content.GetAttribute("location"), Location(request)) && Same(content.GetAttribute("bin"), header.GetAttribute("bin"))
                        && Same(content.GetAttribute("item"), line.GetAttribute("item")) && content.GetAttribute("lot") == "" && content.GetAttribute("serial") == "")
                        available += Data.Number(content.GetAttribute("quantity"));
                }
                if (available < Data.Number(line.GetAttribute("to_handle")))
                    return Reply.Error("Bin " + header.GetAttribute("bin") + " holds only " + Data.Text(available) + " of item " + line.GetAttribute("item") + ".");
            }
            foreach (XmlElement line in lines)
            {
                decimal quantity = Data.Number(line.GetAttribute("to_handle"));
                Data.Book(Location(request), header.GetAttribute("bin"), line.GetAttribute("item"), "", "", "", -quantity);
                line.SetAttribute("handled", Data.Text(Data.Number(line.GetAttribute("handled")) + quantity));
                line.SetAttribute("to_handle", "0");
            }
            if (Data.Select("issueline", "doc", header.GetAttribute("no")).TrueForAll(line => Data.Number(line.GetAttribute("handled")) >= Data.Number(line.GetAttribute("quantity"))))
                header.SetAttribute("status", "Posted");
            return "<RESULT><MESSAGE>" + Reply.X("Material issue " + header.GetAttribute("no") + " is posted.") + "</MESSAGE></RESULT>";
        }

        /// <summary>
        /// 96011 (ISSUE item scan and Change Qty): sets the line's (Document No., Line No.) quantity to handle to quantity
        /// (after a scan the earlier quantity plus the scanned one); answers the line.
        /// </summary>
        static string SetQuantityToHandle(Request request)
        {
            XmlElement line = Data.Select("issueline", "doc", request.Key("Document No.")).Find(row => row.GetAttribute("line_no") == request.Key("Line No."));
            if (null == line) return Reply.Error("Material issue " + request.Key("Document No.") + " has no line " + request.Key("Line No.") + ".");
            decimal quantity = Data.Number(request.Key("quantity"));
            if (quantity < 0 || quantity + Data.Number(line.GetAttribute("handled")) > Data.Number(line.GetAttribute("quantity")))
                return Reply.Error("Item " + line.GetAttribute("item") + ": " + Data.Text(quantity) + " is more than the " + Data.Text(Data.Number(line.GetAttribute("quantity")) - Data.Number(line.GetAttribute("handled"))) + " still to issue.");
            line.SetAttribute("to_handle", Data.Text(quantity));
            StringBuilder xml = new StringBuilder("<LINES><R>");
            foreach (XmlNode column in Data.Table("issueline").ChildNodes)
            {
                if (column.Name != "C") continue;
                XmlElement c = (XmlElement)column;
                xml.Append("<F i=\"" + c.GetAttribute("i") + "\">" + Reply.X(line.GetAttribute(c.GetAttribute("a"))) + "</F>");
            }
            return xml.Append("</R></LINES>").ToString();
        }

        /// <summary>
        /// A data table's rows as the reply table of that id.
        /// </summary>
        static string Table(string id, string table, IEnumerable<XmlElement> rows)
        {
            return "<TABLE id=\"" + id + "\"" + Reply.Table(table, rows).Substring(("<TABLE id=\"" + table + "\"").Length);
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
