namespace SOLRIFEN.WMDM.Common.ItemControl
{
  /// <summary>
  /// This is used to indicate how item checks qill take place.
  /// </summary>
  public enum ItemCheckColumnBehavior
  {
    /// <summary>
    /// CheckAllColumns is zero and is therefore the default.
    /// </summary>
    CheckAllColumns = 0,
    FirstMatch = 1,
    CheckValueIsNotEmpty = CheckAllColumns,
  }
}
