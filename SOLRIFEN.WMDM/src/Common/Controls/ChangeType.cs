/*
 * Three change states, with NoChange as the zero default.
 */
namespace SOLRIFEN.WMDM.Common.Controls
{
  public enum ChangeType
  {
    NoChange = 0,
    CanBeChanged = 1,
    HasAvailableChange = 2
  }
}
