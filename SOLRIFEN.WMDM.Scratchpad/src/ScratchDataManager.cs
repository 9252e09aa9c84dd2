using System;
using System.Collections;
using System.Collections.Generic;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Scratchpad
{
    /// <summary>
    /// Transmits scratchpad entries to the server, one event per entry.
    /// </summary>
    public class ScratchDataManager
    {
        public ScratchDataManager()
        { }

        /// <summary>
        /// Sends every entry of the document.
        /// </summary>
        public void send(ScratchDocument doc)
        {
            sendEntries(doc, new List<ScratchEntry>(doc.Entries));
        }

        /// <summary>
        /// Sends the entries of one category and job (the job name compared ignoring case).
        /// </summary>
        public void sendJob(ScratchDocument doc, int category, string job)
        {
            sendEntries(doc, doc.Entries.FindAll(entry => entry.Category == category && entry.Job.Equals(job, StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Each entry the server takes is removed from the document and the file is saved, so a
        /// refusal (the event throws) stops the send and leaves the unsent entries in the file.
        /// </summary>
        private void sendEntries(ScratchDocument doc, List<ScratchEntry> entries)
        {
            foreach (ScratchEntry entry in entries)
            {
                Hashtable hashtable = new Hashtable();
                hashtable["category"] = entry.Category;
                hashtable["job"] = entry.Job;
                hashtable["bin"] = entry.Bin;
                hashtable["barcode"] = entry.BarcodeData;
                hashtable["quantity"] = CommonFunctions.ConvertDecimalToStringForNAVServer(entry.Quantity);
                hashtable["comment"] = entry.Comment;
                Loggy.Log.DebugFormat("Send scratch entry category [{0}] job [{1}] barcode [{2}] ", hashtable["category"], hashtable["job"], hashtable["barcode"]);
                MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMScratchpadMgmt_scratchpadSend, hashtable, true);

                doc.Entries.Remove(entry);
                doc.serialize();
            }
        }
    }
}
