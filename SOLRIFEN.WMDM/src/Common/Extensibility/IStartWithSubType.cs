namespace SOLRIFEN.WMDM.Common.Extensibility
{
  /// <summary>
  /// This interface enables the screen to be initialized with a subtype.
  /// This allows the same form to handle multiple situations.
  /// </summary>
  public interface IStartWithSubType
  {
    /// <summary>
    /// Can be used to set the ending values before showing the form.
    /// </summary>
    object SubType { get; set; }

    /// <summary>
    /// Call this after setting SubType and before showing the form modally.
    /// </summary>
    void SubTypeInitializerBeforeShowModalDialog();
  }
}
