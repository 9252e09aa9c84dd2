namespace SOLRIFEN.WMDM.Common
{
  /// <summary>
  /// Request codes of the location's lists.
  /// </summary>
  public static class NavLocation
  {
    /// <summary>
    /// The units of measure a license plate's dimensions and weight can be given in (table UOM).
    /// </summary>
    public const int ViewUnitOfMeasurementList = NavGenEventID.WMDMMiscMgmt_getLPDimensionUOM;
  }
}
