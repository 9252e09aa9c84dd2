// ERP stand-in for tests and trial runs: the license plate events (95001-95019), answered from data/license-plates.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class LicensePlateEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
        };
    }
}
