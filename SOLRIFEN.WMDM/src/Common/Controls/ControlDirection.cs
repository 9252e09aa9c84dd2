/*
 * Four directions plus Unknown, which is the zero default value.
 */
namespace SOLRIFEN.WMDM.Common.Controls
{
  public enum ControlDirection
  {
    Unknown = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
  }
}
