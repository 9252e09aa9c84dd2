/*
 * Initialize takes a menu item, parameters, and line and header rows; ShowEnvironmentAwareDialog
 * shows the form against an owner.
 */
using SOLRIFEN.WMDM.Common.MenuManagement;
using System.Collections;
using System.Data;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMCustomForm
  {
    void Initialize(WMDMMenuItem menuItem, Hashtable parameters, DataRow line, DataRow header);

    DialogResult ShowEnvironmentAwareDialog(Form owner);
  }
}
