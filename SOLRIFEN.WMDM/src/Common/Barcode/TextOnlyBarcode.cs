/*
 * Barcode kind that carries only its raw text; its log override writes a header and the original
 * barcode data at debug level, and writes nothing when debug logging is off.
 */
using System;
using System.Diagnostics;

namespace SOLRIFEN.WMDM.Common.Barcode
{
	/// <summary>
	/// Summary description for TextOnlyBarcode.
	/// </summary>
	public sealed class TextOnlyBarcode: Barcode
	{
		public TextOnlyBarcode(String barcode): base(barcode)
		{}

        public override void log(log4net.ILog log)
        {
            if (log.IsDebugEnabled)
            {
                log.Debug("** Text only barcode Information ** ");
                log.DebugFormat("Barcode Data --> {0}", this.OriginalBarcode);
            }
        }
    }
}
