/*
 * Lists what a bin scan changes, using the values 0, 3 and 6; the last five names are aliases for
 * those same values, so for example ApplyAlways and NewAlwaysUpdate compare equal.
 */
namespace SOLRIFEN.WMDM.Common.Barcode
{
  public enum ScanBinBehavior
  {
    JustChangesBinContext = 0,
    ChangesTheBinOnTheLine = 3,
    ChangesTheBinDocumentScans = 6,
    Ignore = JustChangesBinContext,
    ApplyAlways = ChangesTheBinOnTheLine,
    ApplyToEntireDocument = ChangesTheBinDocumentScans,
    NewAlwaysUpdate = ChangesTheBinOnTheLine,
    NewUpdateIfDifferent = ChangesTheBinDocumentScans,
  }
}
