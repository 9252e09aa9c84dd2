/*
 * Internal tag for an expression piece: value, operator or bracket.
 */
namespace SOLRIFEN.WMDM.Common.MathSolver
{
  internal enum PieceType
  {
    Value = 0,
    Operator = 1,
    Bracket = 2,
  }
}
