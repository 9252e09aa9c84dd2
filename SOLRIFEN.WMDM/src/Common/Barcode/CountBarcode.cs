/*
 * Treats the whole raw barcode as a count sheet number and exposes it through the shared
 * DocumentNumber property, so code written against DocumentBarcode reads and writes the sheet
 * number.
 */
namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class CountBarcode : DocumentBarcode
    {
        private string _sheetNumber;
        /// <summary>
        /// Reads and writes the same field as SheetNumber, so setting either one changes both.
        /// </summary>
        public override string DocumentNumber
        {
            get
            {
                return SheetNumber;
            }
            set
            {
                SheetNumber = value;
            }
        }
        public string SheetNumber
        {
            get
            {
                return _sheetNumber;
            }
            set
            {
                _sheetNumber = value;
            }
        }

        public CountBarcode(string barcode)
            : base(barcode)
        {
            SheetNumber = barcode;
        }
        public override void log(log4net.ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Count Barcode Information ** ");
                log.DebugFormat("Sheet Number --> {0}", SheetNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }
    }
}
