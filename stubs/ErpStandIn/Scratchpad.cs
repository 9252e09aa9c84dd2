// ERP stand-in for tests and trial runs: the scratchpad event (1000), answered from data/scratchpad.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class ScratchpadEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
            { 1000, ScratchpadSend },
        };

        /// <summary>
        /// 1000 scratchpadSend: records the entry (category, job, bin, barcode, quantity, comment) as a row of the
        /// scratchentry table; an entry without barcode or job is refused.
        /// </summary>
        static string ScratchpadSend(Request request)
        {
            if ("" == request.Key("barcode").Trim()) return Reply.Error("The scratchpad entry of job " + request.Key("job") + " has no barcode.");
            if ("" == request.Key("job").Trim()) return Reply.Error("The scratchpad entry " + request.Key("barcode") + " has no job.");
            XmlElement entry = Data.Doc.CreateElement("row");
            foreach (string key in new[] { "category", "job", "bin", "barcode", "quantity", "comment" }) entry.SetAttribute(key, request.Key(key));
            entry.SetAttribute("user", request.Key("user_name"));
            Data.Table("scratchentry").AppendChild(entry);
            return Reply.Value("OK");
        }
    }
}
