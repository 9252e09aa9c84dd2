/*
 * Holds one license plate in memory. It keeps header values such as number, status, source
 * document, bin, location and dimensions, plus its lines as LPEntry objects and its usage records
 * as LPUsage objects. Normalize builds a document from a NavDataSet by reading the first header
 * row, then adding every line-table row and every row of the table named usage. Callers then test
 * bin and location, where a case-insensitive match or an empty stored value passes, and look up
 * entries by line number. Entries and Usage return the stored collections themselves, so changes
 * made through them change the document.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.LicensePlating
{
    /// <summary>
    /// LicenseNumber, SourceDoc and SourceNumber have private setters that are only called from the
    /// constructor. The other header values can be changed after loading.
    /// </summary>
    public class LPDocument
    {
        short m_iIndex = 0;
        string m_sLicensePlateNumber = "";
        string m_sDescription = "";
        LicensePLateStatus m_eStatus = LicensePLateStatus.NONE;
        decimal m_dItemQtyCount = 0;
        string binCode = "";
        string locationCode = "";
        decimal calculatedWeight = 0;
        decimal length = 0;
        decimal width = 0;
        decimal height = 0;

        /// <summary>
        /// Entries keep insertion order, and UpdateEntry moves an updated entry to the end.
        /// </summary>
        List<LPEntry> m_alEntries = new List<LPEntry>();
        SourceDocument m_eSourceDoc = SourceDocument.NONE;
        string m_sSourceNumber = "";
        UpdateAction m_eUpdateAction = UpdateAction.NONE;
        bool m_bUnbuildOnReceipt = false;

        /// <summary>
        /// Usage records are held in an untyped ArrayList, and isSrcLineAssigned casts each item to
        /// LPUsage.
        /// </summary>
        ArrayList m_alUsage = new ArrayList();

        /// <summary>
        /// getLPHeader calls this with values read from the header row. The values are stored as
        /// given, without checks.
        /// </summary>
        public LPDocument(string sLPNumber, string sDescription, LicensePLateStatus eStatus, decimal dQtyCount, SourceDocument eSourceDoc, string sSourceNo, bool bUnbuildOnReceipt, string bincode, string locationcode, decimal length, decimal width, decimal height, decimal calculatedWeight)
        {
            LicenseNumber = sLPNumber;
            Description = sDescription;
            Status = eStatus;
            QtyCount = dQtyCount;
            SourceDoc = eSourceDoc;
            SourceNumber = sSourceNo;
            this.UnbuildOnReceipt = bUnbuildOnReceipt;
            this.BinCode = bincode;
            this.LocationCode = locationcode;
           

            this.Length = length;
            this.Width = width;
            this.Height = height;
            this.CalculatedWeight = calculatedWeight;
        }

        /// <summary>
        /// Die im LicensePlating.LPDocument gespeicherte Binl mit der im Parameter übergebenen Bin vergleichen.
        /// </summary>
        /// <param name="showErrorMsg"></param>
        /// <returns></returns>
        public bool testInBin(string bincode, bool showErrorMsg)
        {
            // An empty stored bin counts as a match, so a plate without a bin passes for any bin.
            // Example: a stored bin of a-01 tested against A-01 matches, because case is ignored
            // under the current culture.
            bool inTestBin = (BinCode.Equals(bincode, StringComparison.CurrentCultureIgnoreCase) || (String.IsNullOrEmpty(BinCode)));
            if (!inTestBin && showErrorMsg)
                HelperFunctions.ShowError(String.Format(Resources.resn.lp_27, LicenseNumber, BinCode, bincode));
            return inTestBin;
        }


        /// <summary>
        /// Die im LicensePlating.LPDocument gespeicherte Location mit der im Parameter übergebenen Location vergleichen.
        /// </summary>
        /// <param name="showErrorMsg"></param>
        /// <returns></returns>
        public bool testInLocation(string location, bool showErrorMsg)
        {
            // Same rule as testInBin, applied to the location code. An empty stored location
            // passes for any location.
            bool inTestLocation = (LocationCode.Equals(location, StringComparison.CurrentCultureIgnoreCase) || (String.IsNullOrEmpty(LocationCode)));
            if (!inTestLocation && showErrorMsg)
                HelperFunctions.ShowError(String.Format(Resources.resn.lp_29, LicenseNumber, LocationCode, location));
            return inTestLocation;
        }


        /// <summary>
        /// Die im LicensePlating.LPDocument gespeicherte Bin und Location mit den im Parameter übergebenen Informationen vergleichen.
        /// </summary>
        /// <param name="showErrorMsg"></param>
        /// <returns></returns>
        public bool testInBinLocation(string location, string bincode, bool showErrorMsg)
        {
            // Location is tested first. When it fails, the bin test is not run, so at most one
            // error message is shown.
            bool isInLocation = testInLocation(location, showErrorMsg);
            if (isInLocation)
                return testInBin(bincode, showErrorMsg);
            else
                return false;
        }



        /// <summary>
        /// Fügt einen LPEntry innerhalb eines LPDocuments hinzu
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public LPEntry AddEntry(LPEntry entry)
        {
            // There is no duplicate check. Adding an entry whose line number already exists leaves
            // two entries with that number, and GetLPEntry then returns the earlier one.
            m_alEntries.Add(entry);

            return entry;
        }

        /// <summary>
        /// Aktualisiert einen LPEntry innerhalb eines LPDocuments
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public LPEntry UpdateEntry(LPEntry entry)
        {
            LPEntry oOld_entry = null;
            if ((m_alEntries != null) && (m_alEntries.Count > 0))
            {
                foreach (LPEntry line in m_alEntries)
                {
                    if (line.LineNumber == entry.LineNumber)
                    {
                        oOld_entry = line;
                        break;
                    }
                }
            }
            if (oOld_entry != null)
            {
                //Bearbeitung aus der LP-Liste entfernen
                m_alEntries.Remove(oOld_entry);
            }

            //added ( bearbeitung wieder hinzufügen )
            m_alEntries.Add(entry);

            return entry;
        }

        /// <summary>
        /// Hier wird die LPUsage hinzugefügt
        /// </summary>
        /// <param name="usage"></param>
        /// <returns></returns>
        public LPUsage addUsage(LPUsage usage)
        {
            // Usage records are appended without any duplicate check.
            m_alUsage.Add(usage);
            return usage;
        }

        /// <summary>
        /// Anhand der übergebenen SourceLineNumber prüfen, ob für die Zeile die LP schon aufgelöst ist
        /// </summary>
        /// <param name="sourceLineNumber"></param>
        /// <returns></returns>
        public bool isSrcLineAssigned(int sourceLineNumber)
        {
            // Returns true as soon as any usage record carries the given source line. An empty
            // usage list gives false.
            foreach (LPUsage usage in this.Usage)
            {
                if (usage.SourceLineNumber == sourceLineNumber)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Aktuellen LicensePlating Status in String übersetzt
        /// </summary>
        /// <returns></returns>
        public string getStatusText()
        {
            string strStatus = "";
            // Only three statuses have text. NONE, Cancelled, Used, PREPOSTED and POSTED yield an
            // empty string.
            switch (m_eStatus)
            {
                case LicensePLateStatus.QUARANTINED: strStatus = "Quarantined"; break;
                case LicensePLateStatus.UNBUILT: strStatus = "Unbuilt"; break;
                case LicensePLateStatus.SHIPPED: strStatus = "Shipped"; break;
            }
            return strStatus;
        }

        /// <summary>
        /// Aktuellen LicensePlating SourceDocument in String übersetzt
        /// </summary>
        /// <returns></returns>
        public string getSourceDocText()
        {
            string strSourceDoc = "";
            // Inbound and outbound transfers both read Transfer Order, and the inventory put-away
            // and pick share text with the warehouse ones. NONE, Reclass and COUNT give an empty
            // string. Alias names share these values, so they map to the same text.
            switch (SourceDoc)
            {
                case SourceDocument.PROD_ORDER: strSourceDoc = "Prod. Order"; break;
                case SourceDocument.PURCHASE_ORDER: strSourceDoc = "Purchase Order"; break;
                case SourceDocument.SALES_ORDER: strSourceDoc = "Sales Order"; break;
                case SourceDocument.INBOUND_TRANSFER: strSourceDoc = "Transfer Order"; break;
                case SourceDocument.OUTBOUND_TRANSFER: strSourceDoc = "Transfer Order"; break;
                case SourceDocument.PUT_AWAY: strSourceDoc = "Put-Away"; break;
                case SourceDocument.PICK: strSourceDoc = "Pick"; break;
                case SourceDocument.MOVEMENT: strSourceDoc = "Movement"; break;
                case SourceDocument.INV_PUT_AWAY: strSourceDoc = "Put-Away"; break;
                case SourceDocument.INV_PICK: strSourceDoc = "Pick"; break;
                case SourceDocument.RECEIPT: strSourceDoc = "Receipt"; break;
                case SourceDocument.SHIPMENT: strSourceDoc = "Shipment"; break;
            }
            return strSourceDoc;
        }


        public static LPDocument Normalize(NavDataSet lpDataSet)
        {
            // A null set is an error. A set without any header row is not: it yields null, and no
            // lines or usage are read.
            if (null == lpDataSet)
            {
                throw new System.ArgumentException("There is no license plate information returned");
            }

            LPDocument lp = getLPHeader(lpDataSet);

            if (null != lp)
            {
                // Lines and usage are attached only after a header document exists, because both
                // are added to that document.
                getLPLines(lp, lpDataSet);
                getLPUsage(lp, lpDataSet);
            }

            return lp;
        }

        private static LPDocument getLPHeader(NavDataSet lpDataSet)
        {
            // GetHeaderTable is called with true. Only the first row is used, and any further
            // header rows are ignored.
            NavTable oHeaderTable = lpDataSet.GetHeaderTable(true);
            
            DataRow oHeader = null;
            LPDocument oPlate = null;
            if ((oHeaderTable != null) && (oHeaderTable.Rows.Count > 0))
            {
                oHeader = oHeaderTable.Rows[0];
            }
            if (oHeader != null)
            {
                string sLP = NavTable.GetLicencePlate(oHeader);
                string sDescription = NavTable.GetDescription(oHeader, false);
                int iStatus = NavTable.GetStatus(oHeader);
                decimal dItemQtyCount = NavTable.GetItemQuantityCount(oHeader);
                int iSourceDoc = NavTable.GetSourceDoc(oHeader);
                string sSourceNo = NavTable.GetSourceNo(oHeader);
                bool bUnBuildOnRec = NavTable.GetUnBuildOnRec(oHeader);
                string bincode = NavTable.GetBin(oHeader);
                string locationcode = NavTable.GetLocation(oHeader);
                decimal _length = NavTable.GetLength(oHeader);
                decimal _width = NavTable.GetWidth(oHeader);
                decimal _height = NavTable.GetHeight(oHeader);
                decimal calculatedWeight = NavTable.GetCurrentGrossWeight(oHeader);

                // The integer status and source codes are cast directly to the enums. A code with
                // no named member is therefore kept as an unnamed enum value rather than rejected.
                oPlate = new LPDocument(sLP, sDescription, (LicensePLateStatus)iStatus, dItemQtyCount, (SourceDocument)iSourceDoc, sSourceNo, bUnBuildOnRec, bincode, locationcode, _length, _width, _height, calculatedWeight);
            }
            return oPlate;
        }

        private static void getLPLines(LPDocument oPlate, NavDataSet lpDataSet)
        {
            // Each line row becomes an LPEntry added in row order through AddEntry, so two rows
            // with the same line number both remain.
            NavTable oLineTable = lpDataSet.LineTable;
            if ((oLineTable != null) && (oLineTable.Rows.Count > 0))
            {
                foreach (DataRow row in oLineTable.Rows)
                {
                    LPEntry entry = LPEntry.Normalize(row);
                    oPlate.AddEntry(entry);
                }
            }
        }

        /// <summary>
        /// Hier werden die Usage-Zeilen aus der Navision-Tabelle "usage" geholt.
        /// </summary>
        /// <param name="oPlate"></param>
        /// <param name="lpDataSet"></param>
        private static void getLPUsage(LPDocument oPlate, NavDataSet lpDataSet)
        {
            // The usage table is looked up by name. If it is absent or empty, the document keeps
            // an empty usage list.
            NavTable oUsageTable = lpDataSet.getTableByName("usage");
            if ((oUsageTable != null) && (oUsageTable.Rows.Count > 0))
            {
                foreach (DataRow row in oUsageTable.Rows)
                {
                    LPUsage usage = LPUsage.Normalize(row);
                    oPlate.addUsage(usage);
                }
            }
        }

        
        /// <summary>
        /// LP Eintrag anhand der LP Zeilennummer holen
        /// </summary>
        /// <param name="licensePlateLineNo"></param>
        public LPEntry GetLPEntry(int licensePlateLineNo)
        {
            // Searches in order and returns the first entry with the given line number. Returns
            // null when nothing matches or the list is empty.
            LPEntry LPentry = null;
            if (m_alEntries != null && m_alEntries.Count > 0)
            {
                foreach (LPEntry line in m_alEntries)
                {
                    if (line.LineNumber == licensePlateLineNo)
                    {
                        LPentry = line;
                        break;
                    }
                }
            }
            return LPentry;
        }

        /// <summary>
        /// Ersten LP Eintrag aus dem übergebenen XML holen
        /// </summary>
        public static LPEntry GetLPEntry(string xmlString)
        {
            LPEntry LPentry = null;
            // Parses the XML with NavDataSet.normalize and turns only the first line row into an
            // LPEntry. No header is read, and the result is null when the set or its line table is
            // missing or empty.
            NavDataSet navDataSet = NavDataSet.normalize(xmlString, true);
            if (navDataSet != null)
            {
                NavTable oLineTable = navDataSet.LineTable;
                if (oLineTable != null && oLineTable.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in oLineTable.Rows)
                    {
                        LPentry = LPEntry.Normalize(dataRow);
                        break;
                    }
                }
            }
            return LPentry;
        }

        #region Properties

        /// <summary>
        /// Read only Eigenschaft
        /// </summary>
        public string LicenseNumber
        {
            get
            {
                return this.m_sLicensePlateNumber;
            }
            private set
            {
                m_sLicensePlateNumber = value;
            }
        }

        /// <summary>
        /// Getter/Setter Eigenschaft
        /// </summary>
        public string Description
        {
            get
            {
                return this.m_sDescription;
            }
            set
            {
                m_sDescription = value;
            }
        }

        /// <summary>
        /// Getter/Setter Eigenschaft 
        /// </summary>
        public LicensePLateStatus Status
        {
            get
            {
                return m_eStatus;
            }
            set
            {
                m_eStatus = value;
            }
        }

        /// <summary>
        /// Counts entries, not quantities. QtyCount holds the header's item quantity count and is
        /// not recomputed from the entries.
        /// </summary>
        public int LineCount
        {
            get
            {
                return m_alEntries.Count;
            }
        }

        public decimal QtyCount
        {
            get
            {
                return m_dItemQtyCount;
            }
            set
            {
                m_dItemQtyCount = value;
            }
        }

        /// <summary>
        /// Returns the list itself, so additions made here skip the replace-by-line-number rule of
        /// UpdateEntry.
        /// </summary>
        public List<LPEntry> Entries
        {
            get
            {
                return m_alEntries;
            }
        }

        /// <summary>
        /// Read only Eigenschaft
        /// </summary>
        public SourceDocument SourceDoc
        {
            get
            {
                return m_eSourceDoc;
            }
            private set
            {
                m_eSourceDoc = value;
            }
        }

        /// <summary>
        /// Read only Eigenschaft
        /// </summary>
        public string SourceNumber
        {
            get
            {
                return m_sSourceNumber;
            }
            private set
            {
                m_sSourceNumber = value;
            }
        }

        /// <summary>
        /// Getter/Setter Eigenschaft
        /// </summary>
        public UpdateAction UpdatingAction
        {
            get
            {
                return m_eUpdateAction;
            }
            set
            {
                m_eUpdateAction = value;
            }
        }

        public bool UnbuildOnReceipt
        {
            get { return m_bUnbuildOnReceipt; }
            set { m_bUnbuildOnReceipt = value; }
        }

        public string BinCode
        {
            get { return binCode; }
            set { binCode = value; }
        }

        public string LocationCode
        {
            get { return locationCode; }
            set { locationCode = value; }
        }

        /// <summary>
        /// Returns the stored ArrayList itself. isSrcLineAssigned reads it and casts every item to
        /// LPUsage.
        /// </summary>
        public ArrayList Usage
        {
            get
            {
                return m_alUsage;
            }
        }

        /// <summary>
        /// getLPHeader casts integer codes straight into this enum. Values run from 0 for NONE up
        /// to 13 for Reclass in declaration order, and COUNT is fixed at 99. Example: code 5 reads
        /// as PROD_ORDER. The later names are aliases with the same value as an earlier member, so
        /// a switch can list only one of each pair.
        /// </summary>
        public enum SourceDocument
        {
            NONE = 0,
            PURCHASE_ORDER,
            SALES_ORDER,
            INBOUND_TRANSFER,
            OUTBOUND_TRANSFER,
            PROD_ORDER,
            PUT_AWAY,
            PICK,
            MOVEMENT,
            INV_PUT_AWAY,
            INV_PICK,
            RECEIPT,
            SHIPMENT,
            Reclass,
            COUNT = 99,
            PurchaseOrder = PURCHASE_ORDER,
            PURCHASE = PURCHASE_ORDER,
            Receiving = INBOUND_TRANSFER,
            WarehouseReceipt = RECEIPT,
            WarehouseCount = COUNT,
            SaleLine = SALES_ORDER,
            Shipment = OUTBOUND_TRANSFER,
            WarehouseShipment = SHIPMENT,
            None = NONE,
            WarehouseTakePut = PUT_AWAY,
            WarehousePlacePick = PICK,
            WarehousePlacePut = MOVEMENT,
            WarehouseTakeReceiveShip = INV_PUT_AWAY,
            WarehousePlaceReceiveShip = INV_PICK,
            Reclassification = Reclass
        }

        /// <summary>
        /// Values run from 0 to 7 in declaration order and come directly from the integer status
        /// read in getLPHeader. For example, 3 is SHIPPED.
        /// </summary>
        public enum LicensePLateStatus
        {
            NONE = 0,
            QUARANTINED,
            UNBUILT,
            SHIPPED,
            Cancelled,
            Used,
            PREPOSTED,
            POSTED
        }

        /// <summary>
        /// Only stored and returned through UpdatingAction here. It starts as NONE.
        /// </summary>
        public enum UpdateAction
        {
            NONE = 0,
            MOVE_EXCESS,
            REMOVE_EXCESS,
            REMOVE,
            UNBUILD,
            UpdateSourceDocument
        }


        /// <summary>
        /// Length, Width and Height come from the header row. This class stores them but uses them
        /// in no calculation.
        /// </summary>
        public decimal Length
        {
            get { return length; }
            set { length = value; }
        }

        public decimal Width
        {
            get { return width; }
            set { width = value; }
        }

        public decimal Height
        {
            get { return height; }
            set { height = value; }
        }


        /// <summary>
        /// Filled from the header's current gross weight. Nothing in this class computes it.
        /// </summary>
        public decimal CalculatedWeight
        {
            get { return calculatedWeight; }
            set { calculatedWeight = value; }
        }


        #endregion
    }
}
