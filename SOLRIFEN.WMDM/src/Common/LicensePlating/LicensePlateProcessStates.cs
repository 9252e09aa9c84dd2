namespace SOLRIFEN.WMDM.Common.LicensePlating
{
  /// <summary>
  /// This is an enumeration of the License Plate Process State
  /// </summary>
  public enum LicensePlateProcessStates
  {
    /// <summary>
    /// None is zero, so an unset state is neither removing nor building.
    /// </summary>
    None = 0,
    Removing = 1,
    Building = 2,
  }
}
