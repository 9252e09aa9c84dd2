using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// Has only a public parameterless constructor, which sets no state.
    /// </summary>
    class ReceiptScreenFactory
    {
        public ReceiptScreenFactory()
        { }
    }
}
