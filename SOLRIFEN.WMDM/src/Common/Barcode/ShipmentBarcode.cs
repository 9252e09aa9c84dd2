/*
 * Wraps a scanned barcode as a shipment document: the whole barcode string is kept as the shipment
 * number, which DocumentNumber reads and writes through the same field. log writes the number and
 * the barcode data only when debug logging is on.
 */
using SOLRIFEN.WMDM.Common;
using log4net;

using SOLRIFEN.WMDM;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class ShipmentBarcode : DocumentBarcode
    {
        private string nm;

        public override string DocumentNumber
        {
            get { return ShipmentNumber; }
            set { ShipmentNumber = value; }
        }

        public string ShipmentNumber
        {
            get { return nm; }
            set { nm = value; }
        }

        public ShipmentBarcode(string barcode)
            : base(barcode)
        {
            // The full barcode text becomes the number unchanged; none of it is parsed or trimmed
            // here.
            ShipmentNumber = barcode;
        }

        public override void log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Shipment Barcode Information ** ");
                log.DebugFormat("Number --> {0}", this.ShipmentNumber);
                log.DebugFormat("Barcode Data --> {0}", this.OriginalBarcode);
            }
        }
    }
}
