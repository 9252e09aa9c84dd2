/*
 * Points after a barcode kind is handled; None is the zero default.
 */
namespace SOLRIFEN.WMDM.Common.MenuManagement
{
  public enum MenuWorkflow
  {
    None = 0,
    AfterItemBarcodeHandled = 1,
    AfterBinBarcodeHandled = 2,
    AfterDocumentBarcodeHandled = 3,
    AfterUnknownBarcodeHandled = 4,
  }
}
