/*
 * EDI send states spaced in steps of three, with None at zero.
 */
namespace SOLRIFEN.WMDM.LicensePlating
{
  public enum EDISentStatus
  {
    None = 0,
    NotReadyToSend = 3,
    ReadyToSend = 6,
    Sent = 9,
  }
}
