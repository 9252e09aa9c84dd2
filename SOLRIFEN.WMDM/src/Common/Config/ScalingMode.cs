namespace SOLRIFEN.WMDM.Common.Config
{
  /// <summary>
  /// The scaling mode determines the behavior for scalng editing forms shown by the WMDM using Visual Coordinates.
  /// Under Windows Mobile 2003, the editor font may be too small and the control sizing is not supported.
  /// </summary>
  public enum ScalingMode
  {
    /// <summary>
    /// Set this option to leave scaling up to the visual studio Autoscale* settings on each individual form object
    /// </summary>
    Default = 0,
    /// <summary>
    /// This option performs scaling based on how the screen's dpi compares to the dpi that it was designed for
    /// </summary>
    DPI = 1,
    /// <summary>
    /// This option checks to see if the screen is smaller than it was designed for, and if so perform a linear scaling up
    /// </summary>
    SizeToScreen = 2,
    /// <summary>
    /// The option performs both DPI and SizeToScreen
    /// </summary>
    DPIAndSizeToScreen = 3,
  }
}
