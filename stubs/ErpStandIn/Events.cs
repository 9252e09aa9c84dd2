// ERP stand-in for tests and trial runs: the event handlers, one per event id, each answering from the data file.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class Events
    {
        /// <summary>
        /// Event id -> handler. A handler reads its keys from the request and its rows from the data, and
        /// returns the reply XML. A new event is one line here and one method.
        /// </summary>
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { -100, Hello },
            { -101, CheckCompany },
            { -102, CheckPda },
            { 5, CheckCompany },
            { 10, ValidateLogin },
            { 500, IsBinValid },
            { 600, GetPdaConfig },
            { 601, GetLocationConfig },
            { 700, DecodeItemBarcode },
            { 962, GetItemTrackingCodes },
            { 10011, GetItemPicture },
            { 80000, GenerateMenu },
        };

        /// <summary>
        /// Each area's events, in a file of its own, join the table here.
        /// </summary>
        static Events()
        {
            foreach (Dictionary<int, Func<Request, string>> area in new[] { ItemEvents.Handlers, InquiryEvents.Handlers, LicensePlateEvents.Handlers,
                ReceivingEvents.Handlers, ShippingEvents.Handlers, ActivityEvents.Handlers, CountEvents.Handlers, ProductionEvents.Handlers,
                ScratchpadEvents.Handlers, WorkflowEvents.Handlers })
            {
                foreach (KeyValuePair<int, Func<Request, string>> handler in area) Handlers.Add(handler.Key, handler.Value);
            }
        }

        public static string Execute(Request request)
        {
            Func<Request, string> handler;
            if (!Handlers.TryGetValue(request.EventId, out handler)) return Reply.Error("Unknown Event ID: " + request.EventId);
            return handler(request);
        }

        /// <summary>
        /// -100: the troubleshooter's round trip; it expects its message back as VALUE.
        /// </summary>
        static string Hello(Request request)
        {
            return Reply.Value(request.Key("message"));
        }

        /// <summary>
        /// 5 (testConnection) and -101: the company must be in the data.
        /// </summary>
        static string CheckCompany(Request request)
        {
            XmlElement company = Data.Find("company", "name", request.Key("company_name"));
            if (null == company) return Reply.Error("Company " + request.Key("company_name") + " does not exist.");
            return Reply.Value(company.GetAttribute("name"));
        }

        /// <summary>
        /// -102: the company and the PDA configuration must be in the data.
        /// </summary>
        static string CheckPda(Request request)
        {
            string company = CheckCompany(request);
            if (company.StartsWith("<ERROR>")) return company;
            XmlElement pda = Data.Find("pda", "id", request.Key("pda_id"));
            if (null == pda) return Reply.Error("PDA configuration " + request.Key("pda_id") + " does not exist.");
            return Reply.Value(pda.GetAttribute("id"));
        }

        /// <summary>
        /// 10 validateLogin: user name (without a DOMAIN\ part) and password from the user table.
        /// </summary>
        static string ValidateLogin(Request request)
        {
            string name = request.Key("username");
            name = name.Substring(name.LastIndexOf('\\') + 1);
            XmlElement user = Data.Find("user", "name", name);
            if (null == user || user.GetAttribute("password") != request.Key("password")) return Reply.Error("Invalid username or password.");
            return Reply.Value(user.GetAttribute("name"));
        }

        /// <summary>
        /// 500 isBinValid: VALUE 1 when the bin is in the data (in the request's location, if it names one).
        /// </summary>
        static string IsBinValid(Request request)
        {
            string location = request.Key("location");
            List<XmlElement> bins = Data.Select("bin", "code", request.Key("bin_code"));
            bool valid = bins.Exists(bin => location == "" || string.Equals(bin.GetAttribute("location"), location, StringComparison.OrdinalIgnoreCase));
            return Reply.Value(valid ? "1" : "0");
        }

        /// <summary>
        /// 600 getPDAConfig: CONFIG with an OPTION per config row and a QUANTITYBEHAVIOR per quantitybehavior row.
        /// A config row with a pda attribute goes only to that PDA configuration (pda_id).
        /// </summary>
        static string GetPdaConfig(Request request)
        {
            string xml = "<CONFIG>";
            foreach (XmlElement row in Data.Rows("config").FindAll(option => ForPda(option, request)))
            {
                xml += Reply.Option(row.GetAttribute("key"), row.GetAttribute("value"));
            }
            foreach (XmlElement row in Data.Rows("quantitybehavior")) xml += Reply.Element("QUANTITYBEHAVIOR", Reply.Fields(row));
            return xml + "</CONFIG>";
        }

        /// <summary>
        /// 601 getLocationConfig: the location row's fields as OPTIONs.
        /// </summary>
        static string GetLocationConfig(Request request)
        {
            XmlElement location = Data.Find("location", "code", request.Key("location"));
            if (null == location) return Reply.Error("Location " + request.Key("location") + " does not exist.");
            string xml = "<CONFIG>";
            foreach (KeyValuePair<string, string> field in Reply.Fields(location, "code")) xml += Reply.Option(field.Key, field.Value);
            return xml + "</CONFIG>";
        }

        /// <summary>
        /// 700 decodeItemBarcode: the barcode is an item barcode (itembarcode row, whose fields override the
        /// item's) or an item number; ITEM holds the item row's fields.
        /// </summary>
        static string DecodeItemBarcode(Request request)
        {
            string barcode = request.Key("barcode");
            XmlElement itemBarcode = Data.Find("itembarcode", "barcode", barcode);
            XmlElement item = Data.Find("item", "NUMBER", null == itemBarcode ? barcode : itemBarcode.GetAttribute("NUMBER"));
            if (null == item) return Reply.Error("There is no item or item barcode " + barcode + ".");
            Dictionary<string, string> fields = Reply.Fields(item);
            if (null != itemBarcode)
            {
                foreach (KeyValuePair<string, string> field in Reply.Fields(itemBarcode, "barcode")) fields[field.Key] = field.Value;
            }
            return Reply.Element("ITEM", fields);
        }

        /// <summary>
        /// 962: the whole itemtrackingcodes table.
        /// </summary>
        static string GetItemTrackingCodes(Request request)
        {
            return Reply.Table("itemtrackingcodes", Data.Rows("itemtrackingcodes"));
        }

        /// <summary>
        /// 80000 generateMenu: the menu rows of the request's form_id, parents before children. For the main
        /// menu (27) no rows makes the program show its default module menu. A row with a pda attribute goes
        /// only to that PDA configuration (pda_id), so one scanner can have a server menu and another the default.
        /// </summary>
        static string GenerateMenu(Request request)
        {
            List<XmlElement> rows = Data.Select("menu", "form", request.Key("form_id")).FindAll(row => ForPda(row, request));
            List<XmlElement> ordered = new List<XmlElement>();
            List<string> placed = new List<string> { "0", "" };
            while (rows.Count > 0)
            {
                List<XmlElement> next = rows.FindAll(row => placed.Contains(row.GetAttribute("parent")));
                if (next.Count == 0) next = rows;
                foreach (XmlElement row in next) placed.Add(row.GetAttribute("node"));
                ordered.AddRange(next);
                rows = rows.FindAll(row => !next.Contains(row));
            }
            return Reply.Table("menu", ordered);
        }

        /// <summary>
        /// True when the row has no pda attribute or names the request's PDA configuration (pda_id).
        /// </summary>
        static bool ForPda(XmlElement row, Request request)
        {
            return !row.HasAttribute("pda") || string.Equals(row.GetAttribute("pda"), request.Key("pda_id"), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 10011 getItemPicture (the fallback when DownloadHandler.ashx has none): PICTURE with the base64 data.
        /// </summary>
        static string GetItemPicture(Request request)
        {
            XmlElement download = Download(request);
            return "<PICTURE value=\"" + (null == download ? "" : Reply.X(download.GetAttribute("data"))) + "\"/>";
        }

        /// <summary>
        /// The download row for a request: its event attribute is the event id, and each other attribute
        /// (except file and data) must equal the request's key of that name.
        /// </summary>
        public static XmlElement Download(Request request)
        {
            return Data.Rows("download").Find(row =>
            {
                foreach (XmlAttribute attribute in row.Attributes)
                {
                    string wanted = attribute.Name == "event" ? request.EventId.ToString() : request.Key(attribute.Name);
                    if (attribute.Name != "file" && attribute.Name != "data" && !string.Equals(attribute.Value, wanted, StringComparison.OrdinalIgnoreCase)) return false;
                }
                return true;
            });
        }
    }
}
