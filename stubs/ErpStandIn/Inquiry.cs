// ERP stand-in for tests and trial runs: the inventory inquiry events (10001-10012), answered from data/inquiry.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class InquiryEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
        };
    }
}
