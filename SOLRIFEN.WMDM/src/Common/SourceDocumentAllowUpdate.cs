namespace SOLRIFEN.WMDM.Common
{
  /// <summary>
  /// This is an enumeration of the possible behaviors for the DocumentHandling.AllowUpdateSourceDocument setting.
  /// </summary>
  public enum SourceDocumentAllowUpdate
  {
    /// <summary>
    /// Does NOT allow the WMDM to update the Source Documents (based on the header PostingDate)
    /// </summary>
    DoNotAllow = 3,
    /// <summary>
    /// There is no zero member, so a default value equals neither option.
    /// </summary>
    AllowUpdatingSourceDocument = 6,
    NeverAddNewEntries = AllowUpdatingSourceDocument,
    NonMatchingLicensePlatesServiceBypassed = AllowUpdatingSourceDocument,
  }
}
