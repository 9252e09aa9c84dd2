/*
 * Unit-of-measure modes 0 to 4; the last three names alias existing values, two of them
 * AlwaysOnConvertToLine.
 */
namespace SOLRIFEN.WMDM.Common.ItemControl
{
  public enum UnitOfMeasureBehavior
  {
    Automatic = 0,
    AlwaysOff = 1,
    AlwaysOnConvertToLine = 2,
    AlwaysOnConvertToBase = 3,
    AlwaysOnUserValue = 4,
    ShowWithUOM = AlwaysOnUserValue,
    DisplayAndAllowChanges = AlwaysOnConvertToLine,
    AlwaysUseUOMFromFormDefault = AlwaysOnConvertToLine,
  }
}
