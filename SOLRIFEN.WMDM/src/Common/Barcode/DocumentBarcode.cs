using log4net;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    /// <summary>
    /// A general object for holding barcode information.
    /// </summary>
    public abstract class Barcode
    {
        /// <summary>
        /// Keeps the raw scan as given, whatever a subclass parses out of it.
        /// </summary>
        private string _barcode = "";

        public string OriginalBarcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }

        public Barcode(string barcode)
        {
            _barcode = barcode;
        }

        public abstract void log(ILog log);
    }

    /// <summary>
    /// A barcode object for holding information on a sales order barcode
    /// </summary>
    public class DocumentBarcode : Barcode
    {
        /// <summary>
        /// A plain document barcode uses the whole scanned string as its number.
        /// </summary>
        public virtual string DocumentNumber { get; set; }

        public DocumentBarcode(string barcode)
            : base(barcode)
        {
            // This call is virtual. In an ActivityBarcode it writes ActivityNumber, which that
            // constructor then overwrites.
            DocumentNumber = barcode;
        }

        public override void log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Document Barcode Information ** ");
                log.DebugFormat("Document Number --> {0}", DocumentNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
    }
}
