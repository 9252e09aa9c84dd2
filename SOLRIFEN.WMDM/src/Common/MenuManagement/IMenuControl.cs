/*
 * Menu control contract: loads items from a MenuItemCollection, raises MenuItemClick, and runs
 * actions or opens submenus for a chosen WMDMMenuItem.
 */
using System;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
  public interface IMenuControl
  {
    void SetReady(bool ready);

    void LoadMenuItems(Menu.MenuItemCollection menuItemCollection);

    void ForceResize();

    event EventHandler MenuItemClick;

    void InvokeActionOnMenuItem(WMDMMenuItem selectedItem);

    void StartScreenForSubmenu(WMDMMenuItem parentMenuItem, Form owner);
  }
}
