/*
 * Treats the whole raw barcode as the purchase document number, with no splitting or validation,
 * and exposes it through the base DocumentNumber; log writes it and the original data only when
 * debug logging is enabled.
 */
using log4net;
namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class PurchaseBarcode : DocumentBarcode
    {
        public override string DocumentNumber
        {
            get
            {
                return this.PurchaseNumber;
            }
            set
            {
                this.PurchaseNumber = value;
            }
        }

        public string PurchaseNumber
        {
            get; set;
        }

        public PurchaseBarcode(string barcode)
            : base(barcode)
        {
            this.PurchaseNumber = barcode;
        }

        public override void log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Purchase Barcode Information ** ");
                log.DebugFormat("Number --> {0}", this.PurchaseNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }

    }
}
