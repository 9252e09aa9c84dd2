/*
 * Kinds of editor control, with None as the zero default.
 */
namespace SOLRIFEN.WMDM.Common.Controls
{
  public enum EditorControlType
  {
    None = 0,
    TextBox = 1,
    ComboBox = 2,
    CheckBox = 3,
    Label = 4,
  }
}
