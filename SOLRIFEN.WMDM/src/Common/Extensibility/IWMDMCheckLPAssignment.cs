namespace SOLRIFEN.WMDM.Common.Extensibility
{
  /// <summary>
  /// This interface can be implemented in order to perform customer LP check functionality.
  /// </summary>
  public interface IWMDMCheckLPAssignment
  {
    /// <summary>
    /// The LP document is typed as object, so implementations must cast it.
    /// </summary>
    void Initialize(object lpDocument, NavDataSet navDocument);
    bool PerformCheck(EnvironmentAwareForm parentForm);
  }
}
