/*
 * Parses a space-separated production order barcode into an order number, an integer line number
 * and optional operation, serial and lot values, and exposes the order number as the
 * DocumentNumber of the DocumentBarcode base. The constructor does all the parsing, so any failure
 * while reading the fields becomes one Exception naming the raw barcode. SerialTracked and
 * LotTracked report only whether those optional keys carried data, and log writes the parsed
 * values at debug level.
 */
using System;
using System.Linq;
using log4net;
namespace SOLRIFEN.WMDM.Common.Barcode
{
    public class ProductionBarcode : DocumentBarcode
    {
        public override string DocumentNumber
        {
            get
            {
                return this.ProdOrderNumber;
            }
            set
            {
                this.ProdOrderNumber = value;
            }
        }
        public string ProdOrderNumber { get; set; }
        public int ProdOrderLineNumber { get; set; }
        public string Operation { get; set; }
        public string SerialNumber { get; set; }
        public string LotNumber { get; set; }

        public bool SerialTracked
        {
            get
            {
                return !(String.IsNullOrEmpty(this.SerialNumber));
            }
        }

        public bool LotTracked
        {
            get
            {
                return !(String.IsNullOrEmpty(this.LotNumber));
            }
        }

        public ProductionBarcode(string barcode)
            : base(barcode)
        {
            /// The Barcode format from NAV is: xxxx #### KeyX--DataX KeyY--DataY...
            string[] fields = barcode.Split(' ');
            // The split runs before the try, so its own failures are not rewrapped; anything after
            // it that throws, such as a missing second field, a non-numeric line number or a token
            // shorter than three characters, lands in the catch below.
            try
            {
                this.ProdOrderNumber = fields[0];
                this.ProdOrderLineNumber = Convert.ToInt32(fields[1]);
                // Tokens from index 2 on are key fields: the first two characters, lowercased,
                // pick the target and the data starts at index 3, so index 2 is a skipped
                // separator; for example "SN:A17" sets SerialNumber to "A17". A doubled space
                // gives an empty token, which makes Substring throw and rejects the whole barcode.
                for (int i = 2; i < fields.Count<string>(); i++)
                {
                    string sKey = fields[i];
                    string val = sKey.Substring(0, 2).ToLower();
                    string data = sKey.Substring(3, sKey.Length - 3);
                    switch (val)
                    {
                        case "op":
                            this.Operation = data;
                            break;
                        // If found a SN field move data to SerialNumber
                        case "sn":
                            this.SerialNumber = data;
                            break;
                        // If found a LN field move data to LotNumber
                        case "ln":
                            this.LotNumber = data;
                            break;
                        // Unknown keys are ignored, and a repeated key keeps its last value.
                        default:
                            break;
                    }

                }
            }
            catch
            {
                throw new Exception(string.Format("Invalid Prod. Order Barcode: {0}", barcode));
            }
        }

        public override void log(ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Production Barcode Information ** ");
                log.DebugFormat("Prod. Order Number --> {0}", this.ProdOrderNumber);
                log.DebugFormat("Prod. Order Line Number --> {0}", this.ProdOrderLineNumber);
                log.Debug(string.Format("Prod. Order Operation --> {0}", this.Operation));
                if (this.SerialTracked )
                    log.DebugFormat("Serial Number --> {0}", this.SerialNumber);
                if (this.LotTracked)
                    log.DebugFormat("Lot Number --> {0}", this.LotNumber);
                log.DebugFormat("Barcode Data --> {0}", OriginalBarcode);
            }
        }

    }

}
