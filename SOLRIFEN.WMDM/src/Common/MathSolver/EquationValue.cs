namespace SOLRIFEN.WMDM.Common.MathSolver
{
    class EquationValue
    {
        private float v;
        private const char DecimalPoint = '.';


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="value">The float value.</param>
        public EquationValue(float value, int depth)
        {
            v = value;
        }

        public float Value
        {
            get
            {
                return v;
            }
            set
            {
                v = value;
            }
        }

        /// <summary>
        /// Parse a float value from a mathematical expression.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="value">The parsed value.</param>
        /// <param name="length">The processed length within the input string.</param>
        /// <returns>True if parsed; false otherwise.</returns>
        public static bool ParseFirstValue(string input, out float value, out int length)
        {
            // The input must start with a digit. A leading sign or decimal point returns false
            // with length 0.
            if (string.IsNullOrEmpty(input) || !char.IsNumber(input[0]))
            {
                value = 0;
                length = 0;
                return false;
            }

            int inputLength = input.Length;
            length = 1;

            // continue until the length that we parse is not a digit
            for (; length < inputLength; ++length)
            {
                char c = input[length];
                // The scan accepts several decimal points, so "1.2.3" is taken whole and
                // float.Parse then fails.
                if (!char.IsNumber(c) && c != DecimalPoint)
                {
                    break;
                }
            }

            // A trailing point is left unconsumed: "12.+3" parses as 12 with length 2.
            if ((length > 1) && (input[length - 1] == '.')) --length;

            string substr = input.Substring(0, length);

            try
            {
                // float.Parse reads the slice using the invariant culture's number format.
                value = float.Parse(substr, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
                // On failure, length still holds the scanned width even though the method returns
                // false.
                value = 0;
                return false;
            }
        }
    }
}
