/*
 * Summarizes an item line with no lot, serial or barcode data, and adds NeededQty, which starts at
 * 0 and changes only through its setter.
 */
namespace SOLRIFEN.WMDM.LicensePlating
{
    public class LPSummaryEntry : LPEntryBase
    {

        public decimal NeededQty
        {
            get { return m_dNeededQty;}
            set { m_dNeededQty = value;}
        }

        #region data members------------------------------------
        private decimal m_dNeededQty=0;

        #endregion--------------------------------------------------
        #region constructor
        /// <summary>
        /// Passes empty strings to the base for lot, serial and barcode data.
        /// </summary>
        public LPSummaryEntry(string itemNumber, string sVariantCode, string sDescription, string sDescription2, decimal dQuantity, bool isLotTracked, bool isSerialTracked, string uom, decimal qtyPerUOM, string expirationDate) :base(itemNumber, sVariantCode,  sDescription,  sDescription2, dQuantity, "", "", "", isLotTracked, isSerialTracked, uom, qtyPerUOM, expirationDate)
        {
        }
        #endregion
    }
}
