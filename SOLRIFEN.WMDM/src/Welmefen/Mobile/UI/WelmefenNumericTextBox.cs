/*
 * A TextBox that limits typing to numbers in the current culture. Key presses first go to the
 * hosting form's key manager. They are then filtered so only digits within the decimal-place
 * limit, one separator, a leading negative sign when AllowNegatives is set, and backspace get
 * through. The Text setter normalises strings through decimal, and OnTextChanged turns an emptied
 * box into "0" and colours negatives red. Changing DecimalPlaces or AllowNegatives rewrites the
 * text.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Controls;
using static SOLRIFEN.WMDM.Common.Loggy;
using SOLRIFEN.WMDM.Resources;

namespace Welmefen.Mobile.UI
{
    /// <summary>
    /// A textbox that accepts numeric input only.
    /// </summary>
    public class WelmefenNumericTextBox : TextBox
    {
        private EnvironmentAwareForm _environmentForm = null;
        private int _decimalPlaces;
        private bool _allowNegatives;

        public WelmefenNumericTextBox()
            : this(2)
        {
        }

        public WelmefenNumericTextBox(int decimalPlaces)
            : base()
        {
            MinValue = 0;
            MaxValue = 1000000;
            TextAlign = HorizontalAlignment.Right;
            ControlHelper.SetInputMode(this, InputMode.Numbers);
            // Set last: the setter reads the still-empty text as 0 and writes it back, so a new
            // box shows "0".
            DecimalPlaces = decimalPlaces;
        }

        private decimal _min_value;
        public decimal MinValue
        {
            get { return _min_value; }
            set { _min_value = value; }

        }
        private decimal _max_Value;
        public decimal MaxValue
        {
            get { return _max_Value; }
            set { _max_Value = value; }
        }
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                string ValueToSet = "";
                try
                {
                    // Other values are parsed and reprinted in the current culture, keeping the
                    // decimal's own scale, so "2.50" stays "2.50" where "." is the separator.
                    // Unparseable text leaves "", which OnTextChanged then turns into "0".
                    if (string.IsNullOrEmpty(value))
                    {
                        ValueToSet = "0";
                    }
                    else
                    {
                        ValueToSet = Convert.ToDecimal(value).ToString(CultureInfo.CurrentCulture);
                    }
                }
                catch { }
                
                base.Text = ValueToSet;
            }
        }

        /// <summary>
        /// Returns the first environment aware form instance found as the parent of this control.
        /// </summary>
        /// <returns></returns>
        public EnvironmentAwareForm GetCachedEnvironmentForm()
        {
            // Get a cached copy of the environment form
            if (null == _environmentForm)
            {
                // A null result is not cached, so the lookup repeats until a form is found.
                _environmentForm = EnvironmentAwareForm.GetEnvironmentAwareFormFromControl(this);
            }
            return _environmentForm;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            try
            {
                EnvironmentAwareForm formWithSoftKeys = this.GetCachedEnvironmentForm();
                if (null != formWithSoftKeys)
                {
                    if (formWithSoftKeys.KeyEventManager.KeyPressEvent(this, e))
                    {
                        return;
                    }
                }
                else
                {
                    // The KeyPress event is raised only here, when no hosting form is found.
                    base.OnKeyPress(e);
                }

                bool eventHandledByControl = false;

                NumberFormatInfo formatter = CultureInfo.CurrentCulture.NumberFormat;
                string decimalPointSeparator = formatter.NumberDecimalSeparator;
                bool containsDecimalPoint = this.Text.Contains(decimalPointSeparator);
                string negativeSignSeparator = formatter.NegativeSign;
                bool containsNegativeSign = this.Text.Contains(negativeSignSeparator);
                int indexOfDecimalPoint = this.Text.IndexOf(decimalPointSeparator);
                int selectionStart = this.SelectionStart - this.SelectionLength;

                if (SelectionLength > 0 && SelectionStart + SelectionLength > indexOfDecimalPoint)
                {
                    // if characters to the right of the decimal point are selected, we subtract
                    // the selection length and the right hand side characters that will be removed
                    // [DecimalPlaces - indexOfDecimalPoint - 1]
                    selectionStart -= (DecimalPlaces - indexOfDecimalPoint + 1) + SelectionLength;
                }

                // Digits pass when there is no separator yet, when the limit is 0, when the caret
                // is before the separator, or when the digits after it are still within the limit.
                // For "12.5" with 2 places, 4 − 2 = 2, so one more digit is allowed, and "12.55"
                // then rejects another at the end. A separator needs DecimalPlaces above 0, no
                // separator already present, and at most DecimalPlaces characters after the caret:
                // in "12345" the caret must be at 3 or later. A sign needs caret 0.
                string s = Convert.ToString(e.KeyChar);

                // allow certain patterns
                if (Char.IsDigit(e.KeyChar) && (indexOfDecimalPoint <= 0 || DecimalPlaces <= 0 || selectionStart <= indexOfDecimalPoint || Text.Length - indexOfDecimalPoint <= DecimalPlaces)) // digit within the decimal places limit
                {
                }
                else if ((s.Equals(decimalPointSeparator)
                          && DecimalPlaces != 0
                          && Text != "-"
                          && Text.Length > 0
                          && !containsDecimalPoint
                          && SelectionStart > Text.Length - DecimalPlaces - 1)
                         ||
                         (s.Equals(negativeSignSeparator)
                          && SelectionStart == 0
                          && (!containsNegativeSign || (SelectionStart == 0 && SelectionLength > 0 && SelectionLength <= (indexOfDecimalPoint - 1)))
                          && AllowNegatives))
                {
                }
                else if (e.KeyChar == (char)8) // Backspace
                {
                }
                else
                {
                    // Marking the key handled rejects it.
                    eventHandledByControl = true;
                }

                e.Handled = eventHandledByControl;
            }
            catch (Exception ex)
            { Log.Error(ex);
            }
        }   

        protected override void OnTextChanged(EventArgs e)
        {
            try
            {
                // Assigning base.Text raises TextChanged again, and that nested call reaches
                // base.OnTextChanged. These two branches do not call it themselves.
                if (Text == CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)
                {
                    base.Text = "0" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    SelectionStart = base.Text.Length;
                }
                else if(string.IsNullOrEmpty(Text))
                {
                    // The whole "0" is selected, so the next digit typed replaces it.
                    base.Text = "0";
                    Focus();
                    SelectAll();
                }
                else
                {
                    // A FormatException from parsing is swallowed, and base.OnTextChanged is then
                    // skipped for that change.
                    if (Text != "-" && !string.IsNullOrEmpty(Text) && Text != "." && Text != ",")
                    {
                        double DoubleToSet = CommonFunctions.GetMultiLanguageDouble(Text);
                        ForeColor = DoubleToSet < 0 ? Color.Red : Color.Black;
                    }
                    base.OnTextChanged(e);
                }
            }
            catch (System.FormatException) { }
        }

        public int IntValue
        {
            get
            {
                // Int32.Parse needs a whole number, so text such as "2.50" throws FormatException.
                if (string.IsNullOrEmpty(Text)) { return 0; }
                else { return Int32.Parse(Text); }
            }
            set { Text = Convert.ToString(value); }
        }

        public decimal DecimalValue
        {
            get
            {
                // A lone negative sign, as while typing "-5", counts as 0.
                if (string.IsNullOrEmpty(Text) || Text == CultureInfo.CurrentCulture.NumberFormat.NegativeSign) { return 0; }
                else { return Convert.ToDecimal(Text); }
            }
            set { Text = Convert.ToString(value); }
        }

        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set
            {
                // Reads the value before the limit changes, then assigns it back through the Text
                // setter.
                decimal currentValue = DecimalValue;
                _decimalPlaces = value;
                DecimalValue = currentValue; // re set the display
            }
        }

        public bool AllowNegatives
        {
            get { return _allowNegatives; }
            set
            {
                // Any assignment, even of the current value, resets the text to "0" through the
                // Text setter.
                Text = "";
                _allowNegatives = value;
            }
        }
    }
}
