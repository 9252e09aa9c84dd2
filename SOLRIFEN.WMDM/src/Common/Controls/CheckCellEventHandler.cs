/*
 * Delegate signature for handlers that receive a sender and DataGridEnableEventArgs.
 */
namespace SOLRIFEN.WMDM.Common.Controls
{
  public delegate void CheckCellEventHandler(object sender, DataGridEnableEventArgs e);
}
