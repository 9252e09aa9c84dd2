/*
 * Wraps a license plate scan, taking the whole raw barcode as the license number, which is
 * read-only after construction.
 */
namespace SOLRIFEN.WMDM.Common
{
    public class LPBarcode : Barcode.Barcode
    {
        public string LicenseNumber
        {
            get
            {
                return _sLicenseNumber;
            }
        }

        /// <summary>
        /// The empty-string default only applies until the constructor overwrites it with the
        /// barcode.
        /// </summary>
        string _sLicenseNumber = "";

        public LPBarcode(string barcode)
            : base(barcode)
        {
            _sLicenseNumber = barcode;
        }
        public override void log(log4net.ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** License Barcode Information ** ");
                log.DebugFormat("Number --> {0}", LicenseNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
    }
}
