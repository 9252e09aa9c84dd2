/*
 * Internal tag for whether a bracket opens or closes.
 */
namespace SOLRIFEN.WMDM.Common.MathSolver
{
  internal enum BracketType
  {
    Open = 0,
    Close = 1,
  }
}
