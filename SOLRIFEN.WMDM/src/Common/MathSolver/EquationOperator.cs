/*
 * Maps the first character of an operator token to an OperatorType and holds one chosen type per
 * instance.
 */
namespace SOLRIFEN.WMDM.Common.MathSolver {
    class EquationOperator
    {
        OperatorType type;

        public EquationOperator(OperatorType type)
        {
            this.type = type;
        }

        public static OperatorType? ParseOperator(string input)
        {
            // A null or empty input yields null before the first character is read.
            if (input == null || input.Length < 1) return null;
            // Only the first character is checked, so "+x" still parses as Addition.
            switch (input[0])
            {
                case '+':
                    return OperatorType.Addition;
                case '-':
                    return OperatorType.Subtraction;
                case '*':
                    return OperatorType.Multiplication;
                case '/':
                    return OperatorType.Division;
                case '^':
                case 'E':
                    return OperatorType.Exponent;
                // A dot or comma falls through to the default and gives null.
                case '.':
                case ',':
                default: return null;  //not a valid operator
            }
        }
    }
}
