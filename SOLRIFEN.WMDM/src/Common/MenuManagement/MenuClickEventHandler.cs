/*
 * Delegate with the same sender and EventArgs signature as EventHandler.
 */
using System;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
  public delegate void MenuClickEventHandler(object sender, EventArgs e);

}
