namespace SOLRIFEN.WMDM.Common.Barcode
{
  /// <summary>
  /// This event is used by the Barcode object to indicate what the barcode was interpreted as.  
  /// </summary>
  public delegate void BarcodeProcessedEventHandler(string originalInput, Barcode interpretedAsBarcode);
}
