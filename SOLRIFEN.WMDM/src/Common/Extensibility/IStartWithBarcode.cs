using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  /// <summary>
  /// This define a screen that takes a starting barcode.
  /// In addition to starting the legacy barcode an WithBarcodeStartScreen is provided
  /// to accomidate screen that need to change some of their behavior based on the barcode beginning them.
  /// </summary>
  public interface IStartWithBarcode
  {
    /// <summary>
    /// Settable, so the starting barcode can be assigned before the screen starts.
    /// </summary>
    Barcode.Barcode StartWithBarcode { get; set; }

    /// <summary>
    /// Receives the barcode as an argument rather than reading the property.
    /// </summary>
    void WithBarcodeStartScreen(Barcode.Barcode barcode);
  }
}
