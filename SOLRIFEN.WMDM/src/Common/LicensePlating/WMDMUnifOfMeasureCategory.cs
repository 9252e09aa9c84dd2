/*
 * Unit-of-measure categories, with None as the zero default.
 */
namespace SOLRIFEN.WMDM.Common.LicensePlating
{
  public enum WMDMUnifOfMeasureCategory
  {
    None = 0,
    Length = 1,
    Weight = 2,
    Capacity = 3,
  }
}
