/*
 * Exposes a settable Barcode property, NextScreenBarcode, for implementing screens.
 */
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IStartNextScreenWithBarcode 
  {
    Barcode.Barcode NextScreenBarcode { get; set; }
  }
}
