// ERP stand-in for tests and trial runs: the warehouse activity and reclass events (20001-20078), answered from data/activities.xml and the shared tables.
using System;
using System.Collections.Generic;
using System.Xml;

namespace ErpStandIn
{
    public static class ActivityEvents
    {
        public static readonly Dictionary<int, Func<Request, string>> Handlers = new Dictionary<int, Func<Request, string>>
        {
        };
    }
}
