/*
 * Delegate that returns a bool for a ReservationEntry passed along with its sender.
 */
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.Common
{
  public delegate bool RemoveReservationEventHandler(object sender, ReservationEntry entry);
}
