namespace SOLRIFEN.WMDM.Common.Controls
{
  /// <summary>
  /// This interface is supported by any WMDM control that allows a lookup to be performed.
  /// The DoLookup method performs the lookup.
  /// </summary>
  public interface ISupportsLookup
  {
    /// <summary>
    /// Returns nothing, so any lookup result must come through the control itself.
    /// </summary>
    void DoLookup();
  }
}
