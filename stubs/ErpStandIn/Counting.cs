// ERP stand-in for tests and trial runs: the physical inventory events (30000-30007), answered from data/counting.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class CountEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 30000, GetDocumentList },
            { 30001, GetPageEntries },
            { 30002, UpdateCountSheetLine },
            { 30003, GetRequiredPage },
            { 30004, PostSheet },
            { 30005, ProcessCountLPScan },
            { 30006, ChangeCountLineComment },
            { 30007, DeleteLine },
        };

        /// <summary>
        /// 30000 getDocumentList: the count sheets whose code or description holds the filter, as the list table.
        /// </summary>
        static string GetDocumentList(Request request)
        {
            string filter = request.Key("filter");
            List<XmlElement> sheets = Data.Rows("countsheet").FindAll(row => Contains(row.GetAttribute("code"), filter) || Contains(row.GetAttribute("description"), filter));
            return Reply.Table("countsheet", sheets).Replace("<TABLE id=\"countsheet\">", "<TABLE id=\"list\">");
        }

        /// <summary>
        /// 30001 getPageEntries: a page (header and lines) of the sheet.
        /// </summary>
        static string GetPageEntries(Request request)
        {
            XmlElement sheet = Sheet(request);
            if (null == sheet) return Reply.Error("Count sheet " + request.Key("sheet_name") + " does not exist.");
            int page = (int)Data.Number(request.Key("page"));
            if (page < 1 || page > Pages(sheet)) return Reply.Error("Count sheet " + sheet.GetAttribute("code") + " has no page " + request.Key("page") + ".");
            return Page(sheet, page, 0);
        }

        /// <summary>
        /// 30002 updateCountSheetLine: the counted quantity (absolute), lot, serial, expiration date and variant of a tag
        /// of the sheet; a bin fills a tag that has none. The tag is then counted.
        /// </summary>
        static string UpdateCountSheetLine(Request request)
        {
            XmlElement tag = Tag(request);
            if (null == tag || !Same(tag.GetAttribute("sheet"), request.Key("sheet_name"))) return Reply.Error("Tag " + request.Key("tag_number") + " is not on count sheet " + request.Key("sheet_name") + ".");
            decimal quantity = Data.Number(request.Key("quantity"));
            if (quantity < 0) return Reply.Error("The counted quantity cannot be negative.");
            if (tag.GetAttribute("tracking") == "SN" && quantity > 1) return Reply.Error("Serial number " + request.Key("serial_number") + " can be counted once only.");
            tag.SetAttribute("quantity", request.Key("quantity"));
            tag.SetAttribute("lot", request.Key("lot_number"));
            tag.SetAttribute("serial", request.Key("serial_number"));
            tag.SetAttribute("exp", request.Key("exp_date"));
            tag.SetAttribute("variant", request.Key("variant_code"));
            if ("" == tag.GetAttribute("bin")) tag.SetAttribute("bin", request.Key("bin_code"));
            tag.SetAttribute("counted", "1");
            return Reply.Value("OK");
        }

        /// <summary>
        /// 30003 getRequiredPage: the page of the sheet's tag for the scanned bin, shelf, item, variant, lot and serial
        /// number (an empty bin or shelf matches any); when there is none, a new tag on the last page. Found Tag names it.
        /// </summary>
        static string GetRequiredPage(Request request)
        {
            XmlElement sheet = Sheet(request);
            if (null == sheet) return Reply.Error("Count sheet " + request.Key("sheet_name") + " does not exist.");
            XmlElement item = Data.Find("item", "NUMBER", request.Key("item_number"));
            if (null == item) return Reply.Error("There is no item " + request.Key("item_number") + ".");
            XmlElement tag = Tags(sheet).Find(row => ("" == request.Key("bin") || Same(row.GetAttribute("bin"), request.Key("bin")))
                && ("" == request.Key("shelf") || Same(row.GetAttribute("shelf"), request.Key("shelf"))) && Same(row.GetAttribute("item"), request.Key("item_number"))
                && Same(row.GetAttribute("variant"), request.Key("variant_code")) && Same(row.GetAttribute("lot"), request.Key("lot_number"))
                && Same(row.GetAttribute("serial"), request.Key("serial_number")));
            if (null == tag)
            {
                int number = 0;
                foreach (XmlElement row in Data.Rows("counttag")) number = Math.Max(number, (int)Data.Number(row.GetAttribute("tag")));
                tag = Data.Doc.CreateElement("row");
                tag.SetAttribute("sheet", sheet.GetAttribute("code"));
                tag.SetAttribute("page", Pages(sheet).ToString());
                tag.SetAttribute("tag", (number + 1).ToString());
                tag.SetAttribute("bin", request.Key("bin"));
                tag.SetAttribute("shelf", request.Key("shelf"));
                tag.SetAttribute("item", item.GetAttribute("NUMBER"));
                tag.SetAttribute("variant", request.Key("variant_code"));
                tag.SetAttribute("description", item.GetAttribute("DESCR"));
                tag.SetAttribute("lot", request.Key("lot_number"));
                tag.SetAttribute("serial", request.Key("serial_number"));
                tag.SetAttribute("exp", request.Key("exp_date"));
                tag.SetAttribute("tracking", item.GetAttribute("ITEMTRACKINGCODE"));
                Data.Table("counttag").AppendChild(tag);
            }
            return Page(sheet, (int)Data.Number(tag.GetAttribute("page")), (int)Data.Number(tag.GetAttribute("tag")));
        }

        /// <summary>
        /// 30004 postSheet: books each counted tag's quantity into the bin contents (the difference to what the bin holds)
        /// and clears the sheet.
        /// </summary>
        static string PostSheet(Request request)
        {
            XmlElement sheet = Sheet(request);
            if (null == sheet) return Reply.Error("Count sheet " + request.Key("sheet_name") + " does not exist.");
            List<XmlElement> counted = Tags(sheet).FindAll(row => IsTrue(row.GetAttribute("counted")));
            if (counted.Count == 0) return Reply.Error("There is nothing to post: no tag of count sheet " + sheet.GetAttribute("code") + " is counted.");
            string location = sheet.GetAttribute("location");
            foreach (XmlElement tag in counted)
            {
                XmlElement content = Data.Rows("bincontent").Find(row => Same(row.GetAttribute("location"), location) && Same(row.GetAttribute("bin"), tag.GetAttribute("bin"))
                    && Same(row.GetAttribute("item"), tag.GetAttribute("item")) && Same(row.GetAttribute("variant"), tag.GetAttribute("variant"))
                    && Same(row.GetAttribute("lot"), tag.GetAttribute("lot")) && Same(row.GetAttribute("serial"), tag.GetAttribute("serial")));
                decimal difference = Data.Number(tag.GetAttribute("quantity")) - (null == content ? 0 : Data.Number(content.GetAttribute("quantity")));
                if (difference != 0) Data.Book(location, tag.GetAttribute("bin"), tag.GetAttribute("item"), tag.GetAttribute("variant"), tag.GetAttribute("lot"), tag.GetAttribute("serial"), difference);
            }
            foreach (XmlElement tag in Tags(sheet)) tag.ParentNode.RemoveChild(tag);
            return Reply.Value("OK");
        }

        /// <summary>
        /// 30005 processCountLPScan: the sheet's tags of the license plate are counted at what the plate now holds of their
        /// item, variant, lot and serial number (in the scanned bin and shelf); the reply is the page of the first of them. A
        /// plate scanned in a bin other than its tag's is refused and nothing changes.
        /// </summary>
        static string ProcessCountLPScan(Request request)
        {
            XmlElement sheet = Sheet(request);
            if (null == sheet) return Reply.Error("Count sheet " + request.Key("sheet_name") + " does not exist.");
            List<XmlElement> tags = Tags(sheet).FindAll(row => Same(row.GetAttribute("lp"), request.Key("lp_number")));
            if (tags.Count == 0) return Reply.Error("License plate " + request.Key("lp_number") + " is not on count sheet " + sheet.GetAttribute("code") + ".");
            XmlElement elsewhere = tags.Find(row => "" != request.Key("bin") && "" != row.GetAttribute("bin") && !Same(row.GetAttribute("bin"), request.Key("bin")));
            if (null != elsewhere) return Reply.Error("License plate " + request.Key("lp_number") + " is counted in bin " + elsewhere.GetAttribute("bin") + ", not in bin " + request.Key("bin") + ".");
            foreach (XmlElement tag in tags)
            {
                if ("" != request.Key("bin")) tag.SetAttribute("bin", request.Key("bin"));
                if ("" != request.Key("shelf")) tag.SetAttribute("shelf", request.Key("shelf"));
                decimal held = 0;
                foreach (XmlElement line in Data.Select("lpline", "lp", request.Key("lp_number")).FindAll(row => Same(row.GetAttribute("item"), tag.GetAttribute("item"))
                    && Same(row.GetAttribute("variant"), tag.GetAttribute("variant")) && Same(row.GetAttribute("lot"), tag.GetAttribute("lot")) && Same(row.GetAttribute("serial"), tag.GetAttribute("serial"))))
                    held += Data.Number(line.GetAttribute("quantity"));
                tag.SetAttribute("quantity", Data.Text(held));
                tag.SetAttribute("counted", "1");
            }
            return Page(sheet, (int)Data.Number(tags[0].GetAttribute("page")), (int)Data.Number(tags[0].GetAttribute("tag")));
        }

        /// <summary>
        /// 30006 changeCountLineComment: the comment (at most 30 characters) of a tag of the sheet.
        /// </summary>
        static string ChangeCountLineComment(Request request)
        {
            XmlElement tag = Tag(request);
            if (null == tag || !Same(tag.GetAttribute("sheet"), request.Key("sheet_name"))) return Reply.Error("Tag " + request.Key("tag_number") + " is not on count sheet " + request.Key("sheet_name") + ".");
            if (request.Key("comment").Length > 30) return Reply.Error("A comment has at most 30 characters.");
            tag.SetAttribute("comment", request.Key("comment"));
            return Reply.Value("OK");
        }

        /// <summary>
        /// 30007 deleteLine: removes the tag (the request names only its number).
        /// </summary>
        static string DeleteLine(Request request)
        {
            XmlElement tag = Tag(request);
            if (null == tag) return Reply.Error("Tag " + request.Key("tag_number") + " does not exist.");
            tag.ParentNode.RemoveChild(tag);
            return Reply.Value("OK");
        }

        static XmlElement Sheet(Request request)
        {
            return Data.Find("countsheet", "code", request.Key("sheet_name"));
        }

        static XmlElement Tag(Request request)
        {
            return Data.Find("counttag", "tag", request.Key("tag_number"));
        }

        static List<XmlElement> Tags(XmlElement sheet)
        {
            return Data.Select("counttag", "sheet", sheet.GetAttribute("code"));
        }

        /// <summary>
        /// The number of pages: the highest page of a tag, at least 1.
        /// </summary>
        static int Pages(XmlElement sheet)
        {
            int pages = 1;
            foreach (XmlElement tag in Tags(sheet)) pages = Math.Max(pages, (int)Data.Number(tag.GetAttribute("page")));
            return pages;
        }

        /// <summary>
        /// A page as the program reads it: the header table (Page Number, Page Count, Found Tag) and the lines table.
        /// </summary>
        static string Page(XmlElement sheet, int page, int foundTag)
        {
            XmlElement header = Data.Doc.CreateElement("row");
            header.SetAttribute("page", page.ToString());
            header.SetAttribute("pages", Pages(sheet).ToString());
            header.SetAttribute("found", foundTag.ToString());
            List<XmlElement> tags = Tags(sheet).FindAll(row => (int)Data.Number(row.GetAttribute("page")) == page);
            return Reply.Table("countpage", new[] { header }).Replace("<TABLE id=\"countpage\">", "<TABLE id=\"header\">")
                + Reply.Table("counttag", tags).Replace("<TABLE id=\"counttag\">", "<TABLE id=\"lines\">");
        }

        static bool Same(string a, string b)
        {
            return string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);
        }

        static bool Contains(string text, string part)
        {
            return text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static bool IsTrue(string value)
        {
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
