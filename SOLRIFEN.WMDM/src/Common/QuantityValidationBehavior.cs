/*
 * Quantity validation modes 0 to 3; all five trailing names alias PreventExcess, value 1.
 */
namespace SOLRIFEN.WMDM.Common
{
  public enum QuantityValidationBehavior
  {
    NoLimit = 0,
    PreventExcess = 1,
    Validate = 2,
    PromptandValidate = 3,
    ReportWarningAndPreventOverReceipt = PreventExcess,
    ShowErrorIfGreaterThanAllowedQty = PreventExcess,
    NormalCheck = PreventExcess,
    Prohibit = PreventExcess,
    PositiveOnlyValidation = PreventExcess,
  }
}
