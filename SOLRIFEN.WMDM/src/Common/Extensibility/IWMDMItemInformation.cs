/*
 * Shared item identity: a settable item number and variant code.
 */
namespace SOLRIFEN.WMDM.Common.Extensibility
{
  public interface IWMDMItemInformation
  {
    string ItemNumber { get; set; }
    string VariantCode { get; set; }
  }
}
