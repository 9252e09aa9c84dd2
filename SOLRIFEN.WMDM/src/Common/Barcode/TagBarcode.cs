/*
 * Splits a scanned tag barcode into a bin code and a shelf number, with the raw scan kept by the
 * base class, and writes those parts to the debug log when debug logging is on.
 */
using System.Linq;
using log4net;

namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class TagBarcode : Barcode
    {
        string _BinCode;
        string _ShelfNumber;

        public TagBarcode(string barcode) : base(barcode)
        {
            if (barcode.Contains('/'))
            {
                // Only the first two slash-separated parts are used: "A1/3/x" gives bin "A1" and
                // shelf "3", and "A1/" gives an empty shelf.
                var tmp = barcode.Split('/');
                this.BinCode = tmp[0];
                this.ShelfNumber = tmp[1];
            }
            else
            {
                // With no slash the whole text is the shelf number and BinCode stays null.
                this.ShelfNumber = barcode;
            }
        }

        public string BinCode
        {
            get { return _BinCode; }
            set { _BinCode = value; }
        }

        public string ShelfNumber
        {
            get { return _ShelfNumber; }
            set { _ShelfNumber = value; }
        }

        public override void log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Tag Barcode Information ** ");
                log.DebugFormat("Bin --> {0}", BinCode);
                log.DebugFormat("Shelf --> {0}", ShelfNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }

    }
}
