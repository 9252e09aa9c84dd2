/*
 * Scan and quantity event kinds with an explicit int base; None is zero and ScanLPTemplate is
 * eight.
 */
namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public enum EventBehavior : int
  {
    None = 0,
    ScanItem = 1,  
    ScanBin = 2,
    ScanLP = 3,
    ScanDocument = 4,
    ScanTag = 5,
    ScanText = 6,
    ManualChangeQuantity = 7,
    ScanLPTemplate = 8,
  }
}
