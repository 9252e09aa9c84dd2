// ERP stand-in for tests and trial runs: the shared item and document events (701, 702, 800, 900, 910, 920, 950, 960, 971), answered from data/items.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class ItemEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
        };
    }
}
