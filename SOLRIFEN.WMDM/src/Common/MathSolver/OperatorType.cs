/*
 * A Flags enum of operators with power-of-two values, so several can combine bitwise into one
 * value.
 */
using System;


namespace SOLRIFEN.WMDM.Common.MathSolver
{
  [Flags()]
  internal enum OperatorType
  {
    None = 0,
    Addition = 1,
    Subtraction = 2,
    Multiplication = 4,
    Division = 8,
    Exponent = 16
  }
}
