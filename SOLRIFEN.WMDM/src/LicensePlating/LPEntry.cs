/*
 * Represents one line of a license-plate document, adding a line number, a list of torque entries
 * and a scanned flag to the shared entry fields. Normalize reads each field from a DataRow through
 * the NavTable getters and builds the entry with the full constructor. It then sets the catch,
 * alternate and scanned values, which the constructor does not take. Copy builds a fresh entry
 * from the same field values.
 */
using System.Data;

using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.LicensePlating
{
    public class LPEntry : LPEntryBase
    {

        public int LineNumber
        {
            get { return m_iLineNumber; }
            private set { m_iLineNumber = value; }
        }

        public bool Torqued
        {
            // Derived from the list rather than stored: an empty list gives false, and adding one
            // entry makes it true.
            get { return m_alTorqueEntries.Count > 0; }
        }

        public System.Collections.ArrayList TorqueEntries
        {
            // Returns the live list, so entries a caller adds here change Torqued directly.
            get {  return m_alTorqueEntries; }
        }

        public bool Scanned {
            get {  return m_bScanned; }
            set {  m_bScanned = value; }
        }

        #region data members
        private int m_iLineNumber = 0;
        private System.Collections.ArrayList m_alTorqueEntries = new System.Collections.ArrayList();
        /// <summary>
        /// Starts true, and the parameterized constructor also sets it true, so every new entry
        /// counts as scanned until a caller clears it.
        /// </summary>
        private bool m_bScanned = true;
        #endregion

        /// <summary>
        /// Passes empty strings and zeros to the base, leaving LineNumber at 0.
        /// </summary>
        public LPEntry() : base("", "", "", "", 0, "", "", "", false, false, "", 0, "")
	    {
	    }

        public LPEntry(int iLineNumber, string itemNumber, string sVariantCode, string sDescription, string sDescription2, decimal dQuantity, string lotNumber, string sSerialNumber, string barcodeData, bool isLotTracked, bool isSerialTracked, string uom, decimal qtyPerUOM,string expirationDate)
			:base(itemNumber, sVariantCode, sDescription, sDescription2, dQuantity, lotNumber, sSerialNumber, barcodeData, isLotTracked, isSerialTracked, uom, qtyPerUOM, expirationDate)
        {
			this.LineNumber = iLineNumber;
            this.Scanned=true;
        }

        public LPEntry Copy()
        {
            // The new instance gets its own empty torque list and Scanned set to true. SelectedQty
            // and CanSelect are reset by the base constructor rather than copied, so a copy of an
            // entry with Quantity 5 and SelectedQty 2 starts with SelectedQty 5.
            return new LPEntry(this.LineNumber, this.ItemNumber, this.VariantCode, this.Description, this.Description2, this.Quantity, this.LotNumber, this.SerialNumber, this.BarcodeData, this.ISLotTracked, this.ISSerialTracked, this.UnitOfMeasure, this.QtyPerUOM, this.ExpirationDate) { AltQuantity = AltQuantity, AltUnitOfMeasure = AltUnitOfMeasure, IsCatchQuantity = IsCatchQuantity, ScannedQuantity = ScannedQuantity, ScannedUnitOfMeasure = ScannedUnitOfMeasure };
        }
        public static LPEntry  Normalize(DataRow row)
        {
            // A null row skips all reads and returns null, so callers must check the result.
            LPEntry l = null;

            if(null != row)
            {
                int lineNumber = NavTable.GetLineNo(row);
                string itemNumber = NavTable.GetItem(row);
                string variantCode = NavTable.GetVariant(row);
                string description = NavTable.GetDescription(row, false);
                string description2 = NavTable.GetDescription2(row);
                decimal quantity = NavTable.GetQuantity(row);
                string lotNumber = NavTable.GetLot(row);
                string serialNumber = NavTable.GetSerial(row);
                string barcodeData = NavTable.GetBarcode(row);
                bool isLotTracked = NavTable.GetIsAnyLotTracking(row);
                bool isSerialTracked = NavTable.GetIsAnySerialTracking(row);
                string uom = NavTable.GetUOM(row);
                decimal qtyPerUOM = NavTable.GetQtyPerUOM(row);
                string expirationDate = NavTable.GetExpirationDate(row);

                l = new LPEntry(lineNumber, itemNumber, variantCode, description, description2, quantity, lotNumber, serialNumber, barcodeData, isLotTracked, isSerialTracked, uom, qtyPerUOM, expirationDate);

                // These five values are not constructor parameters, so they are assigned after
                // construction.
                l.IsCatchQuantity = NavTable.GetIsCatchAlternateQty(row);
                l.AltQuantity = NavTable.GetAltQuantity(row);
                l.AltUnitOfMeasure = NavTable.GetAltUOM(row);
                l.ScannedQuantity = NavTable.GetScannedQuantity(row);
                l.ScannedUnitOfMeasure = NavTable.GetScannedUOM(row);

            }
            return l;

        }

    }
}
