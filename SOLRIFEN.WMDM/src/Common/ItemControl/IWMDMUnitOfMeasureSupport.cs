/*
 * Holds the unit-of-measure behavior plus the user's chosen unit and entered quantity.
 */
namespace SOLRIFEN.WMDM.Common.ItemControl
{
  public interface IWMDMUnitOfMeasureSupport 
  {
    UnitOfMeasureBehavior UnitOfMeasureBehavior { get; set; }
    string UserUnitOfMeasure { get; set; }
    decimal UserInputQuantity { get; set; }
  }
}
