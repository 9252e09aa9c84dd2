using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Scratchpad
{
    /// <summary>
    /// The scratchpad's entries and last used bin, kept in one XML file:
    /// SCRATCHPAD last_bin="..." with one ENTRY element (category, job, bin, barcode, quantity,
    /// comment) per entry, in the order they were made. Jobs are not stored on their own; a job
    /// exists in the file only while it has entries.
    /// </summary>
    public class ScratchDocument
    {
        private string m_sFileName;
        private List<ScratchEntry> m_lEntries = new List<ScratchEntry>();
        private string m_sLastUsedBin = "";

        private ScratchDocument(string fileName)
        {
            m_sFileName = fileName;
        }

        /// <summary>
        /// Loads the document from the file. A missing file gives an empty document that is
        /// written to that file at its first serialize.
        /// </summary>
        public static ScratchDocument normalize(string fileName)
        {
            ScratchDocument doc = new ScratchDocument(fileName);
            if (!File.Exists(fileName))
            {
                return doc;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(fileName);
            doc.LastUsedBin = xmlDoc.DocumentElement.GetAttribute("last_bin");
            foreach (XmlElement node in xmlDoc.DocumentElement.SelectNodes("ENTRY"))
            {
                ScratchEntry entry = new ScratchEntry(int.Parse(node.GetAttribute("category"), CultureInfo.InvariantCulture),
                    node.GetAttribute("job"), node.GetAttribute("bin"), node.GetAttribute("barcode"));
                entry.Quantity = decimal.Parse(node.GetAttribute("quantity"), CultureInfo.InvariantCulture);
                entry.Comment = node.GetAttribute("comment");
                doc.m_lEntries.Add(entry);
            }
            return doc;
        }

        public string LastUsedBin
        {
            get { return m_sLastUsedBin; }
            set { m_sLastUsedBin = value ?? ""; }
        }

        public List<ScratchEntry> Entries
        {
            get { return m_lEntries; }
        }

        /// <summary>
        /// A new list of the jobs that have entries in the category, each once (ignoring case),
        /// in the order of their first entry.
        /// </summary>
        public ArrayList getJobListByCategory(int category)
        {
            ArrayList jobs = new ArrayList();
            foreach (ScratchEntry entry in m_lEntries)
            {
                if (entry.Category != category)
                    continue;
                bool found = false;
                foreach (string job in jobs)
                {
                    if (job.Equals(entry.Job, StringComparison.InvariantCultureIgnoreCase))
                        found = true;
                }
                if (!found)
                    jobs.Add(entry.Job);
            }
            return jobs;
        }

        /// <summary>
        /// Adds an entry for a scanned item: its scan text, and the quantity the barcode carries,
        /// or 1. The document is not saved here.
        /// </summary>
        public ScratchEntry createEntry(int category, string job, string bin, ItemBarcode barcode)
        {
            ScratchEntry entry = createEntry(category, job, bin, barcode.OriginalBarcode);
            if (barcode.BarcodeQuantity > 0)
                entry.Quantity = barcode.BarcodeQuantity;
            return entry;
        }

        /// <summary>
        /// Adds an entry with quantity 1. The document is not saved here.
        /// </summary>
        public ScratchEntry createEntry(int category, string job, string bin, string barcodeData)
        {
            ScratchEntry entry = new ScratchEntry(category, job, bin, barcodeData);
            m_lEntries.Add(entry);
            return entry;
        }

        /// <summary>
        /// Writes the whole document to its file.
        /// </summary>
        public void serialize()
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = xmlDoc.CreateElement("SCRATCHPAD");
            root.SetAttribute("last_bin", m_sLastUsedBin);
            xmlDoc.AppendChild(root);
            foreach (ScratchEntry entry in m_lEntries)
            {
                XmlElement node = xmlDoc.CreateElement("ENTRY");
                node.SetAttribute("category", entry.Category.ToString(CultureInfo.InvariantCulture));
                node.SetAttribute("job", entry.Job);
                node.SetAttribute("bin", entry.Bin);
                node.SetAttribute("barcode", entry.BarcodeData);
                node.SetAttribute("quantity", entry.Quantity.ToString(CultureInfo.InvariantCulture));
                node.SetAttribute("comment", entry.Comment);
                root.AppendChild(node);
            }
            xmlDoc.Save(m_sFileName);
        }
    }
}
