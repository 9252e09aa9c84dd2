namespace SOLRIFEN.WMDM.Common.Decisions
{
  /// <summary>
  /// A Decision Level is an enumeration of how critical the decision is.
  /// </summary>
  public enum DecisionLevel
  {
    /// <summary>
    /// Warning, not Info, is zero, and the numbers do not follow severity, so never compare levels
    /// numerically.
    /// </summary>
    Warning = 0,
    Info = 1,
    Error = 2,
    Good = 3,
    Bad = 4,
  }
}
