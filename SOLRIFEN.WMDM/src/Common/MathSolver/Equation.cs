/*
 * Evaluates an expression stored as values and operators in parallel lists, by precedence. Solve
 * asks Check which operator kinds remain. It picks the leftmost operator of the highest level
 * present: exponent, then multiplication or division, then addition or subtraction. Calculate
 * folds that operator's two operands into one value and shrinks all three lists, and this repeats
 * until no operators remain.
 */
using System;
using System.Collections.Generic;

namespace SOLRIFEN.WMDM.Common.MathSolver
{
    class Equation
    {
        /// <summary>
        /// These masks group two operators into one precedence level, and they rely on the
        /// OperatorType values being distinct bits.
        /// </summary>
        private const OperatorType MultOrDiv = OperatorType.Multiplication | OperatorType.Division;
        private const OperatorType AddOrSub = OperatorType.Addition | OperatorType.Subtraction;

        /// <summary>
        /// The lists are made here. and then will get parsed out as they are calculated.
        /// </summary>
        public Equation(List<PieceType> types, List<float> values, List<OperatorType> operators)
        {
            // The lists are kept by reference and consumed in place, so after Solve the caller's
            // lists hold only the result.
            this.types = types;
            this.values = values;
            this.operators = operators;
        }

        private List<PieceType> types;
        private List<float> values;
        private List<OperatorType> operators;

        private OperatorType flags;

        /// <summary>
        /// Rebuilds flags from scratch as the OR of every remaining operator; with no operators
        /// left it stays None, which ends the loop in Solve.
        /// </summary>
        private void Check()
        {
            flags = OperatorType.None;

            foreach (OperatorType current in operators)
                flags = flags | current;
        }

        public float Solve()
        {
            Check();
            while (flags != OperatorType.None)
            {
                if ((flags & OperatorType.Exponent) != 0)
                    Calculate(operators.IndexOf(OperatorType.Exponent));
                else if ((flags & MultOrDiv) != 0)
                {
                    int m = operators.IndexOf(OperatorType.Multiplication);
                    int d = operators.IndexOf(OperatorType.Division);

                    // IndexOf returns -1 for an absent operator, so the other one is used;
                    // otherwise the smaller index wins, so 8 / 2 * 3 does the division first and
                    // gives 12.
                    if (m == -1)
                        Calculate(d);
                    else if (d == -1)
                        Calculate(m);
                    else
                        if (m < d) Calculate(m);
                        else Calculate(d);
                }
                else if ((flags & AddOrSub) != 0)
                {
                    // Evaluate from left to right
                    // Example:
                    // 1 - 1 + 2
                    // if you calculate (1+2), you get -2 - that isn't the correct result
                    int a = operators.IndexOf(OperatorType.Addition);
                    int s = operators.IndexOf(OperatorType.Subtraction);

                    if (a == -1)
                        Calculate(s);
                    else if (s == -1)
                        Calculate(a);
                    else
                        if (a < s) Calculate(a);
                        else Calculate(s);
                }
                Check();
            }
            // With no operators left, the single remaining value is the result.
            return values[0];
        }

        private void Calculate(int operatorIndex)
        {
            OperatorType type = operators[operatorIndex];
            int i = OperatorIndexToIndex(operatorIndex);

            // Operator k sits between values k and k+1: for k = 1, i = 3, which gives value
            // indices 1 and 2.
            int aVal = IndexToValueIndex(i - 1);
            int bVal = IndexToValueIndex(i + 1);

            float aFloat = values[aVal];
            float bFloat = values[bVal];

            float v;

            switch (type)
            {
                case OperatorType.Addition: v = aFloat + bFloat; break;
                case OperatorType.Subtraction: v = aFloat - bFloat; break;
                case OperatorType.Multiplication: v = aFloat * bFloat; break;
                case OperatorType.Division: v = aFloat / bFloat; break;
                case OperatorType.Exponent: v = (float)Math.Pow(aFloat, bFloat); break;
                default: v = float.NaN; break;
            }

            EquationValue value = new EquationValue(v, 0);

            // Both operands are removed and the result is inserted at the left operand's slot, so
            // 2 * 3 + 4 with values [2, 3, 4] becomes [6, 4]; types drops the operator and the
            // right operand.
            values.RemoveRange(aVal, 2);
            operators.RemoveAt(operatorIndex);
            types.RemoveRange(i, 2);

            values.Insert(aVal, v);

        }

        public int OperatorIndexToIndex(int opi)
        {
            return (opi * 2) + 1;
        }

        public int IndexToValueIndex(int i)
        {
            return (i / 2);
        }
    }
}
