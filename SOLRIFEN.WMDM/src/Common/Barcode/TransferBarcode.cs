/*
 * Represents a scanned transfer document whose number is the whole barcode string, unparsed.
 * DocumentNumber reads and writes TransferNumber, so both always hold the same value, and log
 * prints it with the raw data at debug level.
 */
using log4net;

namespace SOLRIFEN.WMDM.Common.Barcode
{
	public class TransferBarcode : DocumentBarcode
	{
		private string transferNumber;
		public override string DocumentNumber
		{
			get { return TransferNumber;  }
			set { TransferNumber = value; }
		}

		public string TransferNumber
		{
			get { return transferNumber; }
			set { transferNumber = value; }
		}

		public TransferBarcode(string barcode) : base(barcode) 
		{
			TransferNumber = barcode;
		}

		public override void log(ILog log)
		{
			if( log.IsDebugEnabled )
			{
				log.Debug("** Transfer Barcode Information ** ");
				log.DebugFormat("Number --> {0}", TransferNumber );
				log.DebugFormat("Barcode Data --> {0}", OriginalBarcode );
			}
		}
	}
}
