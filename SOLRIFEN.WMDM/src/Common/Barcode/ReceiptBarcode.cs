/*
 * Treats the whole raw barcode as a receipt number and maps DocumentNumber onto it, so
 * DocumentBarcode callers get the receipt number.
 */
namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class ReceiptBarcode : DocumentBarcode
    {
        private string _receiptNumber;

        public string ReceiptNumber
        {
            get { return _receiptNumber; }
            set { _receiptNumber = value; }
        }
        /// <summary>
        /// Works as an alias for ReceiptNumber: both share one field, so a write through either one
        /// shows up in the other.
        /// </summary>
        public override string DocumentNumber
        {
            get
            {
                return ReceiptNumber;
            }
            set
            {
                ReceiptNumber = value;
            }
        }

        public ReceiptBarcode(string barcode)
            : base(barcode)
        {
            ReceiptNumber = barcode;
        }
        public override void log(log4net.ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Receipt Barcode Information ** ");
                log.DebugFormat("Number --> {0}", ReceiptNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
    }
}
