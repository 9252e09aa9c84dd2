/*
 * Treats the whole scanned string as a bin number: the constructor hands it to the Barcode base
 * and copies it unchanged into BinNumber, and log writes both at debug level.
 */
using System.Diagnostics;
using log4net;
using SOLRIFEN.WMDM.Common;
namespace SOLRIFEN.WMDM.Common.Barcode
{
	public class BinBarcode : Barcode
	{
		private string binNumber;

		public string BinNumber
		{
			get { return binNumber; }
			set { binNumber = value; }
		}

		public BinBarcode(string barcode): base(barcode) 
		{
			BinNumber = barcode;
		}
		public override void log(ILog log)
		{
			if( log.IsDebugEnabled ) 
			{
				log.Debug("** Bin Barcode Information ** ");
				log.DebugFormat("Number --> {0}", BinNumber );
				log.DebugFormat("Barcode Data --> {0}", OriginalBarcode );
			}
		}
	}
}
