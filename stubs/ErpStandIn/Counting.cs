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
        };
    }
}
