/*
 * Answers whether an item's tracking code has given flags set, for example lot or serial tracking
 * columns, and remembers each answer. The values come from an item tracking code table fetched
 * from the server into a private dataset, or from the document row itself when the table has no
 * matching code. Answers are cached per tracking code and column list. Reloading the table clears
 * that cache. One lazily created instance is shared through Instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data;

namespace SOLRIFEN.WMDM.Common.ItemControl
{
    public class ItemTrackingCodeManagement
    {
        public const String ItemTrackingCodes = "itemtrackingcodes";
        private static ItemTrackingCodeManagement _instance;

        private NavDataSet itemTrackingDataSet;
        private bool doesServerSupportItemTrackingTable;

        /// <summary>
        /// Created on first use and kept for the rest of the process.
        /// </summary>
        public static ItemTrackingCodeManagement Instance
        {
            get
            {
                if (null == _instance)
                {
                    _instance = new ItemTrackingCodeManagement();
                }
                return _instance;
            }
        }
        /// <summary>
        /// Keyed by getKey, for example "CODE:colA:colB". It is emptied only when a new tracking
        /// table is loaded.
        /// </summary>
        private Dictionary<string, bool> _cachedTracking = new Dictionary<string, bool>();

        private ItemTrackingCodeManagement()
        {
            doesServerSupportItemTrackingTable = true;
            itemTrackingDataSet = new NavDataSet();
        }

        /// <summary>
        /// True when no tracking table has been loaded yet.
        /// </summary>
        public bool GetNeedsToBeUpdated()
        {
            bool result = false;
            if (null == itemTrackingDataSet) result = true;
            if ((null != itemTrackingDataSet) && (itemTrackingDataSet.Tables.Count <= 0)) result = true;
            return result;
        }

        public bool UpdateItemTracking(NavDataSet dataset)
        {
            bool result = false;
            // A dataset without this table leaves the current table and cache untouched and
            // returns false.
            NavTable table = dataset.getTableByName(new String[] { ItemTrackingCodes },false,false);
            if (null != table)
            {
                this.itemTrackingDataSet.Tables.Clear();
                _cachedTracking.Clear();
                // A copy is stored, so later changes to the caller's dataset do not affect it.
                itemTrackingDataSet.Tables.Add(table.Copy());
                result = true;
            }
            return result;
        }


        public bool UpdateItemTracking(bool force)
        {
            bool result = false;
            // Once the server is known not to support the event, no further fetches are tried,
            // even with force set.
            if (this.doesServerSupportItemTrackingTable && (force || this.GetNeedsToBeUpdated()))
            {
                // Servers that don't know this event return an error; that is okay as the assumption is the tracking is off
                try { result = UpdateItemTracking(MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMMiscMgmt_getItemTrackingCodes, new Hashtable(), true)); }
                catch (Exception ex)
                {
                    // Only an unknown-event error is treated as unsupported, which leaves the
                    // table empty and the method returning false. Any other failure is rethrown.
                    if (ex.Message.Contains(String.Format("Unknown Event ID: {0}",NavGenEventID.WMDMMiscMgmt_getItemTrackingCodes)))
                    {
                        doesServerSupportItemTrackingTable = false;
                    }
                    else throw;
                }
            }
            return result;
        }

        public bool GetTrackingDetail(System.Data.DataRow documentRow, string trackingColumn)
        {
            return GetTrackingDetail(documentRow, ItemCheckColumnBehavior.FirstMatch, new string[] { trackingColumn });
        }

        public bool GetTrackingDetail(System.Data.DataRow documentRow, ItemCheckColumnBehavior behavior, string[] trackingColumns)
        {
            bool result = false;
            bool cached = false;

            string itemTrackingCode = NavTable.GetTrackingCode(documentRow);
            // An item with no tracking code returns false and nothing is cached.
            if (!String.IsNullOrEmpty(itemTrackingCode))
            {
                string key = getKey(itemTrackingCode, trackingColumns);

                cached = this.getCachedItemTrackingFromKey(itemTrackingCode, behavior, trackingColumns, ref result, key);
                if (!cached)
                {
                    // On a cache and table miss, the document row is the fallback source.
                    if (behavior == ItemCheckColumnBehavior.FirstMatch)
                    {
                        result = NavTable.GetBoolValue(documentRow, trackingColumns);
                    }
                    else
                    {
                        // With any behavior other than FirstMatch, the result is true if any
                        // listed column is true, checked in order until the first true.
                        foreach (string column in trackingColumns)
                        {
                            result = result || NavTable.GetBoolValue(documentRow, column);
                            if (result)
                            {
                                break;
                            }
                        }
                    }
                    // The fallback result is cached as well, so later calls for the same code and
                    // columns skip both lookups.
                    this.cache(key, result);
                }
            }
            return result;
        }

        public bool GetCachedTrackingValue(string itemTrackingCode, ItemCheckColumnBehavior behavior, string[] trackingColumns, out bool trackingValue)
        {
            bool cached;
            // Defaults to false when nothing is cached and the table holds no match. The return
            // value tells the two cases apart.
            trackingValue = false;
            string key = getKey(itemTrackingCode, trackingColumns);
            cached = this.getCachedItemTrackingFromKey(itemTrackingCode, behavior, trackingColumns, ref trackingValue, key);
            return cached;
        }

        private bool getCachedItemTrackingFromKey(string itemTrackingCode, ItemCheckColumnBehavior behavior, string[] trackingColumns, ref bool trackingValue, string key)
        {
            bool cached = false;
            if (_cachedTracking.ContainsKey(key))
            {
                trackingValue = _cachedTracking[key];
                cached = true;
            }
            else
            {
                // The tracking table is scanned only once it has been loaded.
                if (!this.GetNeedsToBeUpdated())
                {
                    foreach (DataRow row in this.itemTrackingDataSet.Tables[0].Rows)
                    {
                        // Codes match ignoring case, but the cache key does not, so "abc" and
                        // "ABC" are cached separately.
                        if (itemTrackingCode.Equals(NavTable.GetTrackingCode(row), StringComparison.InvariantCultureIgnoreCase))
                        {
                            foreach (string column in trackingColumns)
                            {
                                trackingValue = trackingValue || NavTable.GetBoolValue(row, column);
                                cached = true;
                                this.cache(key, trackingValue);
                                // FirstMatch uses only the first listed column. Otherwise the
                                // values are ORed and the cache is rewritten after each column.
                                // With a row A=false, B=true and columns {A, B}, FirstMatch gives
                                // false and any other behavior gives true.
                                if (behavior == ItemCheckColumnBehavior.FirstMatch)
                                {
                                    break;
                                }
                            }
                            // An empty column list leaves cached false even when the code is
                            // found, so the caller falls back to the document row.
                            if (cached)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return cached;
        }

        private static string getKey(string itemTrackingCode, string[] trackingColumns)
        {
            StringBuilder key = new StringBuilder();
            key.Append(itemTrackingCode);
            // The column order is part of the key, so {A,B} and {B,A} are cached separately.
            foreach (string column in trackingColumns)
            {
                key.Append(':');
                key.Append(column);
            }
            return key.ToString();
        }

        private void cache(string key, bool value)
        {
            // The indexer overwrites any earlier value for the key instead of throwing on
            // duplicates.
            _cachedTracking[key] = value;
        }
    }
}
