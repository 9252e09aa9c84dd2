namespace SOLRIFEN.WMDM.Common.Printing
{
  /// <summary>
  /// Reached as Printing.SourceDocumentType through a using of this namespace.
  /// </summary>
  public static class Printing
  {
    /// <summary>
    /// NAV table numbers of the source documents, sent as "Document Type". Plain int constants, so the value
    /// travels to the server as an int.
    /// </summary>
    public static class SourceDocumentType
    {
      public const int WarehouseReceipt = 7316;
    }
  }
}
