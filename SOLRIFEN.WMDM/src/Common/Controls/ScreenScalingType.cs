/*
 * Screen classes, with Unknown as the zero default value.
 */
namespace SOLRIFEN.WMDM.Common.Controls
{
  public enum ScreenScalingType
  {
    Unknown = 0,
    LowResScanner = 1,
    HighResScanner = 2,
    TabletHighResScreen = 3,
  }
}
