/*
 * Text input modes; Spell is zero, so it is the default value of an unset InputMode.
 */
namespace SOLRIFEN.WMDM.Common.Controls
{
  public enum InputMode
  {
    Spell = 0,
    T9 = 1,
    Numbers = 2,
    Text = 3,
  }
}
