using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  /// <summary>
  /// There are two refresh paths: UpdateDisplay takes no arguments, while UpdateWithRow supplies
  /// the row to show.
  /// </summary>
  public interface IHeaderDetailsControl
  {
    List<string> AlwaysShowTheseColumns { get; set; }

    /// <summary>
    /// Used to force the user to predict what fields should be in here.
    /// </summary>
    List<string> LegacyColumns { get; set; }

    void ClearDisplay();
    void UpdateDisplay();
    void UpdateWithRow(DataRow dataRow);
  }
}
