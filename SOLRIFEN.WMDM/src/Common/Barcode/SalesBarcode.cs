/*
 * Treats the whole raw barcode as a sales document number and maps DocumentNumber onto it, so
 * DocumentBarcode callers get the sales number.
 */
namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class SalesBarcode : DocumentBarcode
    {
        private string _salesNumber;
        /// <summary>
        /// Works as an alias for SalesNumber: both share one field, so a write through either one
        /// shows up in the other.
        /// </summary>
        public override string DocumentNumber
        {
            get
            {
                return SalesNumber;
            }
            set
            {
                SalesNumber = value;
            }
        }
        public string SalesNumber
        {
            get { return _salesNumber; }
            set { _salesNumber = value; }
        }

        public SalesBarcode(string barcode)
            : base(barcode)
        {
            SalesNumber = barcode;
        }
        public override void log(log4net.ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Sales Barcode Information ** ");
                log.DebugFormat("Number --> {0}", SalesNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
    }
}
