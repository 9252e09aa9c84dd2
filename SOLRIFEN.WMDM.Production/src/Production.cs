/*
 * Production enumerations; the first member of each (Undefined, Unknown, None) has value 0, the
 * default for an unset field.
 */
namespace SOLRIFEN.WMDM.Production
{
    public enum ShowOutputDialogOptions
    {
        Undefined,
        SingleOperation,
        Always
    }

    public enum ProductionActionType
    {
        Unknown,
        Consumption,
        Output
    }

    public enum ProductionEnforceBOMOptions
    {
        None,
        EnforceItem,
        EnforceQuantity
    }
}
