/*
 * Exposes a settable QuantityValidationBehavior for implementers to read.
 */
namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMQuantityValidation
  {
    QuantityValidationBehavior QuantityValidationBehavior { get; set; }
  }
}
