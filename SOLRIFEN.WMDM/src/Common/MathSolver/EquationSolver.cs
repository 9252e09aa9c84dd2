using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.Common.MathSolver
{
    /// <summary>
    /// Evaluates arithmetic strings after substituting bracketed field tokens, such as "[QTY] * 2",
    /// with values from a record or lookup table.
    /// </summary>
    public static class EquationSolver
    {
        /// <summary>
        /// Replaces the given tokens from the input text with the values defined within the Hashtable context.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static string ReplaceTokens(string input, System.Collections.Hashtable context)
        {
            // Tokens are collected before the null check, so a null input throws here even when
            // context is null.
            List<string> tokens = GetTokenList(input);

            if (null != context)
            {
                // A key missing from context gives a null value, which Convert.ToString turns into
                // an empty string, so the token simply disappears from the text.
                foreach (string s in tokens)
                    input = CommonFunctions.ReplaceString(input, "[" + s + "]",
                        System.Convert.ToString(context[s]),
                        StringComparison.InvariantCultureIgnoreCase);
            }

            return input;
        }

        /// <summary>
        /// Replaces the given tokens from the input text with the values defined within the data row.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static string ReplaceTokens(string input, System.Data.DataRow row)
        {
            // With a null row the input comes back unchanged, null included.
            if (null != row)
            {
                List<string> tokens = GetTokenList(input);
                // Indexing the row by name throws when no column has that name; DBNull values
                // become empty strings.
                foreach (string s in tokens)
                    input = CommonFunctions.ReplaceString(input, "[" + s + "]",
                        System.Convert.ToString(row[s]),
                        StringComparison.InvariantCultureIgnoreCase);
            }

            return input;
        }

        /// <summary>
        /// Returns a list of tokens defined within an equation
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<string> GetTokenList(string expression)
        {
            // Example: "[A] + [B] * 2" yields A then B; "[]" yields an empty token and "[a[b]]"
            // yields "a[b".
            List<String> tokens = new List<string>();
            bool bContinue = true;

            do
            {
                int a = expression.IndexOf("[", 0);
                int b = expression.IndexOf("]", 0);

                // Scanning ends as soon as the next "]" does not come after the next "["; for "x]
                // [A]" no token is returned.
                if (a >= 0 && b >= 0 && a < b)
                {
                    string token = expression.Substring(a + 1, b - (a + 1));
                    tokens.Add(token);
                    // Dropping everything through the "]" lets both searches restart at index 0
                    // for the next pair.
                    expression = expression.Remove(0, b + 1);
                }
                else
                    bContinue = false;
            } while (bContinue);

            return tokens;
        }

        /// <summary>
        /// Solves any text using the input criteria.
        /// </summary>
        /// <param name="input">The criteria, example we need to check when this field is supposed to be visible</param>
        /// <param name="row">The data row</param>
        /// <returns></returns>
        public static string SolveText(string input, DataRow row)
        {
            return ReplaceTokens(input, row);
        }

        /// <summary>
        /// Solves any text using the input criteria.
        /// </summary>
        /// <param name="input">The criteria, example we need to check when this field is supposed to be visible</param>
        /// <param name="context">The values for the tokens</param>
        /// <returns></returns>
        public static string SolveText(string input, Hashtable context)
        {
            return ReplaceTokens(input, context);
        }

        /// <summary>
        /// Solves the equation given using the values in the hashtable and returns a float.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static float Solve(string input, Hashtable context)
        {
            // Here the input string passed in is like - "[TCODE] == BW"
            input = ReplaceTokens(input, context);

            // Substitution that leaves nothing gives 0 instead of the exception Solve(string)
            // throws on empty input.
            if (!string.IsNullOrEmpty(input))
                return Solve(input);
            else
                return 0f;
        }

        /// <summary>
        /// Solves an equation using the data row given and returns a float.
        /// </summary>
        /// <param name="input"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static float Solve(string input, DataRow row)
        {
            input = ReplaceTokens(input, row);

            if (!string.IsNullOrEmpty(input))
                return Solve(input);
            else
                return 0f;
        }

        /// <summary>
        /// Solves strings of an equation in such a manner that our logic is somewhat standardized. 
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static float Solve(string input)
        {
            // Null or empty input is rejected; the text passed is used as the parameter name.
            if (string.IsNullOrEmpty(input))
                throw new ArgumentNullException("Ill-formatted equation");

            string preprocessedEquation = input;

            // Solve all inner equations first
            int leftParentheses = preprocessedEquation.LastIndexOf('(');

            // The last "(" has no "(" after it, so the first ")" after it closes it. Example:
            // "2*(3+(4/2))" becomes "2*(3+2)", then "2*5", then 10.
            while (leftParentheses != -1)
            {
                int rightParentheses = preprocessedEquation.IndexOf(')', leftParentheses + 1);

                // A "(" with no closing ")" runs to the end of the string, so "2*(3+4" is solved
                // as "2*7".
                if (rightParentheses == -1)
                {
                    // The inner result goes back in as float text, which can be negative ("2*-5")
                    // or in exponent form ("1E+10"); SolveEquationSimplified accepts both.
                    string solvedInner = SolveEquationSimplified(preprocessedEquation.Substring(leftParentheses + 1)).ToString(System.Globalization.CultureInfo.InvariantCulture);

                    if (leftParentheses == 0)
                        preprocessedEquation = solvedInner;
                    else
                        preprocessedEquation = preprocessedEquation.Substring(0, leftParentheses) + solvedInner;
                }
                else
                {
                    string solvedInner = SolveEquationSimplified(preprocessedEquation.Substring(
                        leftParentheses + 1, rightParentheses - leftParentheses - 1)).ToString(System.Globalization.CultureInfo.InvariantCulture);

                    // Everything before the equation..
                    string before;

                    if (leftParentheses == 0)
                        before = null;
                    else
                        before = preprocessedEquation.Substring(0, leftParentheses);

                    // Everything after the equation..
                    string after;

                    // A ")" at the very end leaves nothing after it.
                    if (rightParentheses == preprocessedEquation.Length - 1)
                        after = null;
                    else
                        after = preprocessedEquation.Substring(rightParentheses + 1);

                    // Build the new equation
                    // eg. 2 * ( 3 * SOLVED + 2 + (2/5) )
                    // In here we first solve 3 * 5 + 2 and put it back in the equation
                    // Then we move to the next leftParentheses and once again call SolveEquationSimplified
                    preprocessedEquation = "";

                    if (before != null)
                        preprocessedEquation += before;

                    preprocessedEquation += solvedInner;

                    if (after != null)
                        preprocessedEquation += after;

                    // Now the preprocessedEquation string has been modified, lets find the remaining last left parenthesis
                }

                // Searched again on the rewritten string because the indices shifted.
                leftParentheses = preprocessedEquation.LastIndexOf('(');
            }

            // Solve the rest of the equations
            return SolveEquationSimplified(preprocessedEquation);
        }
        /// <summary>
        /// Solves strings of an simplified equation in such a manner that our logic 
        ///  is somewhat standardized. 
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static float SolveEquationSimplified(string input)
        {
            float value;
            int valueEndIndex;
            OperatorType canBeOperator;
            OperatorType previousOperator = OperatorType.None;

            List<float> values = new List<float>();
            List<OperatorType> operators = new List<OperatorType>();
            List<PieceType> pieces = new List<PieceType>();

            // Keeps the "+" in an exponent such as "1E+10" from being taken as an addition.
            input = input.Replace("E+", "E");
            // A "+" straight after "^" would otherwise be an operator following an operator, which
            // throws below; only "-" may follow an operator.
            input = input.Replace("^+", "^");

            while (input.Length > 0)
            {
                OperatorType? opCheckTemp;
                if (null != (opCheckTemp = EquationOperator.ParseOperator(input)))
                {
                    canBeOperator = opCheckTemp.Value;

                    // we need to check if we already have a value in front of us this thing is not an operator.
                    if (values.Count == 0 || previousOperator != OperatorType.None)
                    {
                        // since we dont have a value in front of us, it could only be a subtraction
                        if (canBeOperator == OperatorType.Subtraction)
                        {
                            // we need to parse the first
                            if (EquationValue.ParseFirstValue(input.Substring(1), out value, out valueEndIndex))
                            {
                                values.Add(-value);
                                // valueEndIndex is measured in the string without the "-", so one
                                // more character is skipped to cover the sign.
                                input = input.Substring(valueEndIndex + 1);
                                pieces.Add(PieceType.Value);

                                previousOperator = OperatorType.None;
                                continue;
                            }
                            else
                                throw new ArgumentException("Ill formatted equation " + input);
                        }
                        else
                            throw new ArgumentException("Ill formatted equation" + input);
                    }

                    // Operators take exactly one character.
                    operators.Add(canBeOperator);
                    input = input.Substring(1);
                    pieces.Add(PieceType.Operator);

                    previousOperator = canBeOperator;

                    continue;
                }

                if (EquationValue.ParseFirstValue(input, out value, out valueEndIndex))
                {
                    values.Add(value);
                    input = input.Substring(valueEndIndex);
                    pieces.Add(PieceType.Value);

                    previousOperator = OperatorType.None;

                    continue;
                }

                // if we havent continued on to the next iteration, we need to scrap the first piece.
                input = input.Substring(1);
            }

            // pieces keeps the order of values and operators so they can be paired up again.
            return new Equation(pieces, values, operators).Solve();
        }
    }
}
