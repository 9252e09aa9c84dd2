namespace SOLRIFEN.WMDM.Common
{
  /// <summary>
  /// Used to determine the scanning behavior of the application.
  /// </summary>
  public enum ScanRequiredBehavior
  {
    /// <summary>
    /// The line number specified in the Barcode will be ignored
    /// </summary>
    Never = 0,
    /// <summary>
    /// The line number specified in the barcode will be used the first time the barcode is scanned, after that line number will be ignored
    /// </summary>
    Once = 1,
    /// <summary>
    /// The line number specified in the barcode will only be used if the most recently selected document was another one of the same type
    /// </summary>
    Always = 2,
    None = Never,
    IGNORE_WMDM_DEFAULT = Never,
    NotRequired = Never,
    Hide = Never,
  }
}
