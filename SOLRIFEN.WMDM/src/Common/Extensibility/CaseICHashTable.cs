using System.Collections;
using System;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    /// <summary>
    /// String keys match regardless of case, e.g. "Qty" and "QTY" are one key.
    /// </summary>
    public class CaseICHashTable : System.Collections.Hashtable
    {
        // return the hashtable
        // with the case insensitive comparer.
        public CaseICHashTable()
            : base(StringComparer.InvariantCultureIgnoreCase)
        {
        }
    }
}
