/*
 * Holds an item number together with a variant code; both start null and are set independently.
 */
namespace SOLRIFEN.WMDM.Common.ItemControl
{
    public class ItemVariantPair
    {
        private string _itemNumber;
        private string _variantCode;

        public string ItemNumber
        {
            get { return _itemNumber; }
            set { _itemNumber = value; }
        }

        public string VariantCode
        {
            get { return _variantCode; }
            set { _variantCode = value; }
        }
    }
}
