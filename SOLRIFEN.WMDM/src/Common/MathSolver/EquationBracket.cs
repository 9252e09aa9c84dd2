namespace SOLRIFEN.WMDM.Common.MathSolver
{
    /// <summary>
    /// Maintains an equation bracket
    /// </summary>
    class EquationBracket
    {
        /// <summary>
        /// Open or close, fixed when the bracket is constructed.
        /// </summary>
        private BracketType type;

        /// <summary>
        /// Equation Bracket constructor
        /// </summary>
        /// <param name="type">Open bracket or close bracket</param>
        public EquationBracket(BracketType type)
        {
            this.type = type;
        }

        /// <summary>
        /// Checks whether a character is an open bracket
        /// </summary>
        /// <param name="c">Character to check</param>
        /// <returns>Characher is an open bracket</returns>
        public static bool IsOpen(char c)
        {
            // Only round brackets are recognised, so '[' and '{' return false.
            return c == '(';
        }

        /// <summary>
        /// Checks whether a character is a close bracket
        /// </summary>
        /// <param name="c">Character to check</param>
        /// <returns>Character is a close bracket</returns>
        public static bool IsClose(char c)
        {
            return c == ')';
        }
    }
}
