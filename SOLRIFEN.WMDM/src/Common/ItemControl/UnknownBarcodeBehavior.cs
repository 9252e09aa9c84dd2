/*
 * Responses to an unknown barcode; AskUser is the zero default.
 */
namespace SOLRIFEN.WMDM.Common.ItemControl
{
  public enum UnknownBarcodeBehavior
  {
    AskUser = 0,
    AssumeMistake = 1,
    AssumeTracking = 2,
  }
}
