/*
 * Provides a calculator dialog that lets the user adjust a decimal quantity using digit, operator,
 * backspace and clear buttons, and hands the result back in CalculatedQuantity. Digit clicks
 * append text to firstValue or secondValue, depending on whether an operator is pending. Operator
 * clicks fold any complete pair through calculateQuantity, which writes the result back into
 * firstValue and the display. Two flags shared by every handler, bAlreadyPressedOperator and
 * bTypeInNewNumber, decide which operand a keystroke changes and whether the display is cleared
 * first. OK or Enter runs a final calculateQuantity and sets DialogResult.OK, while the Cancel
 * menu item restores OriginalQuantity.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;

namespace SOLRIFEN.WMDM.Common.Controls
{
    /// <summary>
    /// Keeps all calculator state in fields and display labels. Evaluation runs strictly left to
    /// right with no precedence, so 2 + 3 * 4 folds to 5 when "*" is pressed and gives 20 at "=".
    /// </summary>
    public class Calculator : Form
    {
        #region private data member
        /// <summary>
        /// True while an operator has been chosen and secondValue is the operand being typed.
        /// calculateQuantity clears it once the pair has been folded.
        /// </summary>
        private bool bAlreadyPressedOperator;
        /// <summary>
        /// True right after an operator or a computed result, so the next digit clears the display
        /// and starts a fresh operand instead of appending to the old one.
        /// </summary>
        private bool bTypeInNewNumber;
        /// <summary>
        /// Operands are kept as typed strings in the current culture's number format. They are only
        /// parsed, with Convert.ToDecimal, inside calculateQuantity.
        /// </summary>
        private string firstValue;
        private string secondValue;
        /// <summary>
        /// Holds the Text of the operator button pressed last. calculateQuantity recognises only
        /// "+", "-", "*" and "/".
        /// </summary>
        private string currentOperator;
        #endregion
        #region public property
        /// <summary>
        /// Read by the caller after the dialog closes. OK sets it from the display, and the Cancel
        /// menu item resets it to OriginalQuantity.
        /// </summary>
        public decimal CalculatedQuantity { get; set; }
        public decimal OriginalQuantity { get; set; }
        private Form sourceForm { get; set; }
        #endregion
        #region constructor
        public Calculator()
        {
            this.InitializeComponent();
            this.CalculatedQuantity = 0M;
            this.OriginalQuantity = 0M;
            this.bAlreadyPressedOperator = false;
            this.bTypeInNewNumber = false;
            this.firstValue = string.Empty;
            this.secondValue = string.Empty;
            this.currentOperator = string.Empty;

            this.resetDecimalSymbol();
        }
        /// <summary>
        /// Seeds firstValue with the starting quantity, so an operator pressed before any digit
        /// applies to that quantity. For example, starting at 5 and pressing "*", "2", "=" yields
        /// 10.
        /// </summary>
        public Calculator(Form startedForm, decimal originalQuantity)
        {
            this.InitializeComponent();
            this.CalculatedQuantity = 0M;
            this.OriginalQuantity = originalQuantity;
            this.bAlreadyPressedOperator = false;
            this.bTypeInNewNumber = false;
            this.firstValue = Convert.ToString(originalQuantity);
            this.secondValue = string.Empty;
            this.currentOperator = string.Empty;
            this.sourceForm = startedForm;

            this.resetDecimalSymbol();
        }
        #endregion
        #region private methods
        /// <summary>
        /// The dot button's text is appended to operands as typed. Showing the culture's own
        /// separator keeps that text parseable by Convert.ToDecimal, which reads the current
        /// culture.
        /// </summary>
        private void resetDecimalSymbol()
        {
            CultureInfo myculture = CultureInfo.CurrentCulture;
            this.btnDot.Text = myculture.NumberFormat.NumberDecimalSeparator;
        }
        #endregion
        #region event handler
        private void miCancel_Click(object sender, EventArgs e)
        {
            // Discards any computation by copying OriginalQuantity back. Setting DialogResult is
            // what closes the dialog.
            this.CalculatedQuantity = this.OriginalQuantity;
            this.DialogResult = DialogResult.Cancel;
        }
        private void miOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Folds any pending operator first. calculateQuantity writes its result into
                // lbCurrentValue, which is then parsed back as the returned value.
                this.calculateQuantity();
                if (!String.IsNullOrEmpty(lbCurrentValue.Text))
                {
                    this.CalculatedQuantity = Convert.ToDecimal(lbCurrentValue.Text);
                }
                else
                {
                    this.CalculatedQuantity = 0;
                }
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception exp)
            {
                // Any failure here, such as an operand that does not parse, is reported and the
                // dialog closes as Cancel.
                ExceptionHandler.GetExceptionHandler().HandleException(exp);
                this.DialogResult = DialogResult.Cancel;
            }
        }
        private void btn_Number_Click(object sender, EventArgs e)
        {
            try
            {
                // After an operator, only the second operand restarts. After a result, both
                // operands restart, so a digit typed after "=" begins a new calculation.
                if (bTypeInNewNumber)
                {
                    this.lbCurrentValue.Text = string.Empty;
                    if (bAlreadyPressedOperator)
                    {
                        this.secondValue = string.Empty;
                    }
                    else
                    {
                        this.firstValue = string.Empty;
                        this.secondValue = string.Empty;
                    }
                }

                this.bTypeInNewNumber = false;
                Button btnNumber = sender as Button;
                this.lbCurrentValue.Text += btnNumber.Text;

                // A lone leading separator is displayed as "0" followed by the separator. The
                // operand string itself receives only the characters actually typed.
                if (lbCurrentValue.Text == btnDot.Text)
                {
                    lbCurrentValue.Text = "0" + btnDot.Text;
                }

                // The typed character goes to whichever operand is active, matching what the
                // display shows.
                if (bAlreadyPressedOperator)
                {
                    this.secondValue += btnNumber.Text;
                }
                else
                {
                    this.firstValue += btnNumber.Text;
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exp);

            }
        }
        private void btnEqual_Click(object sender, EventArgs e)
        {
            try
            {
                this.calculateQuantity();
                // The expression line is cleared because the shown result now stands alone as the
                // first operand.
                this.lbTotalString.Text = string.Empty;
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exp);
            }
        }
        private void btnClear_Click(object sender, EventArgs e)
        {
            this.clear();
        }
        private void btnBackspace_Click(object sender, EventArgs e)
        {
            try
            {
                // Does nothing right after an operator or a result, when the display holds a value
                // the user did not type. Otherwise it trims the last character of the active
                // operand and shows the shortened text.
                if (!bTypeInNewNumber)
                {
                    if (bAlreadyPressedOperator)
                    {
                        if (!String.IsNullOrEmpty(secondValue))
                        {
                            this.secondValue = this.secondValue.Remove(this.secondValue.Length - 1,1);
                            this.lbCurrentValue.Text = this.secondValue;
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(firstValue))
                        {
                            this.firstValue = this.firstValue.Remove(this.firstValue.Length - 1, 1);
                            this.lbCurrentValue.Text = this.firstValue;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exp);
            }
        }
        private void btn_Operator_Click(object sender, EventArgs e)
        {
            try
            {
                Button btnOperator = sender as Button;
                // The expression line is extended before any folding, so it shows the operand as
                // it stood in the display. An operator pressed right after another replaces it.
                if (bAlreadyPressedOperator && bTypeInNewNumber)
                {
                    this.lbTotalString.Text = this.lbTotalString.Text.Substring(0, this.lbTotalString.Text.Length - this.currentOperator.Length) + btnOperator.Text;
                }
                else
                {
                    // Example: with "12" displayed, pressing "+" gives "12+". Typing 3 and
                    // pressing "*" then gives "12+3*".
                    this.lbTotalString.Text = this.lbTotalString.Text + this.lbCurrentValue.Text + btnOperator.Text;
                }
                // An operator pressed after a completed second operand folds the pending pair
                // first. In the example above, the display becomes 15 and firstValue becomes "15"
                // before "*" takes effect.
                if (bAlreadyPressedOperator && !bTypeInNewNumber)
                {
                    this.calculateQuantity();
                }
                // Stored only after folding, because calculateQuantity clears currentOperator and
                // both flags.
                this.currentOperator = btnOperator.Text;
                bAlreadyPressedOperator = true;
                bTypeInNewNumber = true;
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exp);
            }
        }
        private void Calculator_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter confirms the same way as the OK menu item.
                if (e.KeyCode == Keys.Enter)
                {
                    this.miOK_Click(sender, EventArgs.Empty);
                }
                else if (e.KeyCode == Keys.Escape)
                {
                    // Unlike the Cancel menu item, Escape leaves CalculatedQuantity as it is
                    // instead of restoring OriginalQuantity.
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exp);
            }
        }
        private void Calculator_Activated(object sender, EventArgs e)
        {
            try
            {
                // Runs on every activation, so returning to the dialog resets the display to the
                // starting quantity while the operand fields keep their contents.
                this.lbCurrentValue.Text = Convert.ToString(this.OriginalQuantity);

                // Button widths follow the panel width. For example, a 240-pixel panel gives 120
                // for each of the two top buttons and 60 for each of the four buttons per row.
                int widthForTwoButton = this.pnlContent.Width / 2;
                int widthForFourButton = this.pnlContent.Width / 4;
                this.btnBackspace.Width = widthForTwoButton;
                this.btnClear.Width = widthForTwoButton;


                this.btnAddition.Width = widthForFourButton;
                this.btnSubtraction.Width = widthForFourButton;
                this.btnMultiplication.Width = widthForFourButton;
                this.btnDivision.Width = widthForFourButton;

                this.btnDot.Width = widthForFourButton;
                this.btnEqual.Width = widthForFourButton;
                this.btnNumber0.Width = widthForFourButton;
                this.btnNumber1.Width = widthForFourButton;

                this.btnNumber2.Width = widthForFourButton;
                this.btnNumber3.Width = widthForFourButton;
                this.btnNumber4.Width = widthForFourButton;
                this.btnNumber5.Width = widthForFourButton;

                this.btnNumber6.Width = widthForFourButton;
                this.btnNumber7.Width = widthForFourButton;
                this.btnNumber8.Width = widthForFourButton;
                this.btnNumber9.Width = widthForFourButton;
            }
            catch (Exception exp)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exp);
            } 
        }
        #endregion
        #region private method
        /// <summary>
        /// Resets every operand, flag and label and leaves CalculatedQuantity at zero.
        /// OriginalQuantity is kept, so the Cancel menu item still restores it.
        /// </summary>
        private void clear()
        {
            this.CalculatedQuantity = 0M;
            this.bAlreadyPressedOperator = false;
            this.bTypeInNewNumber = false;
            this.firstValue = string.Empty;
            this.secondValue = string.Empty;
            this.currentOperator = string.Empty;
            this.lbTotalString.Text = string.Empty;
            this.lbCurrentValue.Text = string.Empty;
        }
        private void calculateQuantity()
        {
            // With no operator pending, the first operand alone is the result; for example, typing
            // 7 and pressing OK returns 7.
            if (string.IsNullOrEmpty(currentOperator))
            {
                this.CalculatedQuantity = Convert.ToDecimal(this.firstValue);
            }
            else
            {
                switch (currentOperator)
                {
                    case "+":
                        this.CalculatedQuantity = Convert.ToDecimal(this.firstValue) + Convert.ToDecimal(this.secondValue);
                        break;
                    case "-":
                        this.CalculatedQuantity = Convert.ToDecimal(this.firstValue) - Convert.ToDecimal(this.secondValue);
                        break;
                    case "*":
                        this.CalculatedQuantity = Convert.ToDecimal(this.firstValue) * Convert.ToDecimal(this.secondValue);
                        break;
                    case "/":
                        decimal dSecondValue = Convert.ToDecimal(this.secondValue);
                        // A zero divisor skips the assignment. CalculatedQuantity then keeps
                        // whatever value it already held, and that value is shown as the result.
                        if (dSecondValue != 0)
                        {
                            this.CalculatedQuantity = Convert.ToDecimal(this.firstValue) / dSecondValue;
                        }
                        
                        break;
                    // An unrecognised operator text also leaves CalculatedQuantity unchanged, but
                    // the reset below still runs.
                    default:
                        break;
                }
            }
            // The result becomes both the new first operand and the display. The flags make the
            // next digit start a new number, while the next operator chains onto the result.
            this.currentOperator = string.Empty;
            this.firstValue = Convert.ToString(this.CalculatedQuantity);
            this.lbCurrentValue.Text = this.firstValue;
            this.bTypeInNewNumber = true;
            this.bAlreadyPressedOperator = false;
        }
        #endregion
        #region protected method
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Positioning runs only off Windows CE, and only when a source form was passed to the
            // constructor.
            if (Environment.OSVersion.Platform != PlatformID.WinCE)
            {
                // If user pass in the startup position, then we need to make the calculator dialog appear in that very
                // position.
                if (sourceForm != null)
                {
                    Point position = new Point(sourceForm.Location.X, sourceForm.Location.Y);

                    // We had to check first to ensure that DestopLocation property is defined.
                    // On Windows Mobile, though the Compact Framework version is the same as 
                    // that of desktop, it is changed to meet Windows Mobile memory constraints.
                    // So some of its properties are not available on Windows Mobile.
                    if (this.GetType().GetProperty("DesktopLocation") != null)
                    {
                        EnvironmentAwareForm.SetControlPropertyThreadSafe(this, "DesktopLocation", position);
                        // Lets pending window messages be processed before loading finishes.
                        Application.DoEvents();
                    }
                }
          }
        }
        #endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.Panel pnlTop;
        private System.Windows.Forms.Panel pnlContent;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnBackspace;
        private System.Windows.Forms.Button btnNumber7;
        private System.Windows.Forms.Button btnDivision;
        private System.Windows.Forms.Button btnEqual;
        private System.Windows.Forms.Button btnDot;
        private System.Windows.Forms.Button btnNumber0;
        private System.Windows.Forms.Button btnMultiplication;
        private System.Windows.Forms.Button btnNumber3;
        private System.Windows.Forms.Button btnNumber2;
        private System.Windows.Forms.Button btnNumber1;
        private System.Windows.Forms.Button btnSubtraction;
        private System.Windows.Forms.Button btnNumber6;
        private System.Windows.Forms.Button btnNumber5;
        private System.Windows.Forms.Button btnNumber4;
        private System.Windows.Forms.Button btnAddition;
        private System.Windows.Forms.Button btnNumber9;
        private System.Windows.Forms.Button btnNumber8;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Label lbCurrentValue;
        private System.Windows.Forms.Label lbTotalString;

        /// <summary>
        /// Disposes the component container when managed resources are being released, then lets
        /// the base form dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 240 by 268 layout: the expression and value labels on top, then five rows of
        /// buttons. Every digit and the dot share btn_Number_Click and the four operators share
        /// btn_Operator_Click. Their Text values are therefore the characters appended to operands
        /// and the strings matched in calculateQuantity.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.lbCurrentValue = new System.Windows.Forms.Label();
            this.lbTotalString = new System.Windows.Forms.Label();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.btnAddition = new System.Windows.Forms.Button();
            this.btnEqual = new System.Windows.Forms.Button();
            this.btnDot = new System.Windows.Forms.Button();
            this.btnNumber0 = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnSubtraction = new System.Windows.Forms.Button();
            this.btnNumber3 = new System.Windows.Forms.Button();
            this.btnNumber2 = new System.Windows.Forms.Button();
            this.btnNumber1 = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnMultiplication = new System.Windows.Forms.Button();
            this.btnNumber6 = new System.Windows.Forms.Button();
            this.btnNumber5 = new System.Windows.Forms.Button();
            this.btnNumber4 = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnDivision = new System.Windows.Forms.Button();
            this.btnNumber9 = new System.Windows.Forms.Button();
            this.btnNumber8 = new System.Windows.Forms.Button();
            this.btnNumber7 = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBackspace = new System.Windows.Forms.Button();
            this.btnClear = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.pnlTop.SuspendLayout();
            this.pnlContent.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miCancel);
            this.mainMenu1.MenuItems.Add(this.miOK);
            // 
            // miCancel
            // 
            this.miCancel.Text = "Cancel";
            this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // miOK
            // 
            this.miOK.Text = "OK";
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // pnlTop
            // 
            this.pnlTop.Controls.Add(this.lbCurrentValue);
            this.pnlTop.Controls.Add(this.lbTotalString);
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(240, 70);
            // 
            // lbCurrentValue
            // 
            this.lbCurrentValue.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbCurrentValue.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.lbCurrentValue.Location = new System.Drawing.Point(0, 25);
            this.lbCurrentValue.Name = "lbCurrentValue";
            this.lbCurrentValue.Size = new System.Drawing.Size(240, 45);
            this.lbCurrentValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lbTotalString
            // 
            this.lbTotalString.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbTotalString.Location = new System.Drawing.Point(0, 0);
            this.lbTotalString.Name = "lbTotalString";
            this.lbTotalString.Size = new System.Drawing.Size(240, 25);
            this.lbTotalString.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlContent
            // 
            this.pnlContent.Controls.Add(this.panel5);
            this.pnlContent.Controls.Add(this.panel4);
            this.pnlContent.Controls.Add(this.panel3);
            this.pnlContent.Controls.Add(this.panel2);
            this.pnlContent.Controls.Add(this.panel1);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlContent.Location = new System.Drawing.Point(0, 73);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(240, 195);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btnAddition);
            this.panel5.Controls.Add(this.btnEqual);
            this.panel5.Controls.Add(this.btnDot);
            this.panel5.Controls.Add(this.btnNumber0);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel5.Location = new System.Drawing.Point(0, 156);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(240, 39);
            // 
            // btnAddition
            // 
            this.btnAddition.BackColor = System.Drawing.Color.Transparent;
            this.btnAddition.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAddition.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnAddition.Location = new System.Drawing.Point(180, 0);
            this.btnAddition.Name = "btnAddition";
            this.btnAddition.Size = new System.Drawing.Size(60, 39);
            this.btnAddition.TabIndex = 3;
            this.btnAddition.Text = "+";
            this.btnAddition.Click += new System.EventHandler(this.btn_Operator_Click);
            // 
            // btnEqual
            // 
            this.btnEqual.BackColor = System.Drawing.Color.Transparent;
            this.btnEqual.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnEqual.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnEqual.Location = new System.Drawing.Point(120, 0);
            this.btnEqual.Name = "btnEqual";
            this.btnEqual.Size = new System.Drawing.Size(60, 39);
            this.btnEqual.TabIndex = 3;
            this.btnEqual.Text = "=";
            this.btnEqual.Click += new System.EventHandler(this.btnEqual_Click);
            // 
            // btnDot
            // 
            this.btnDot.BackColor = System.Drawing.Color.Transparent;
            this.btnDot.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDot.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnDot.Location = new System.Drawing.Point(60, 0);
            this.btnDot.Name = "btnDot";
            this.btnDot.Size = new System.Drawing.Size(60, 39);
            this.btnDot.TabIndex = 2;
            this.btnDot.Text = ".";
            this.btnDot.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber0
            // 
            this.btnNumber0.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber0.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber0.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber0.Location = new System.Drawing.Point(0, 0);
            this.btnNumber0.Name = "btnNumber0";
            this.btnNumber0.Size = new System.Drawing.Size(60, 39);
            this.btnNumber0.TabIndex = 1;
            this.btnNumber0.Text = "0";
            this.btnNumber0.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnSubtraction);
            this.panel4.Controls.Add(this.btnNumber3);
            this.panel4.Controls.Add(this.btnNumber2);
            this.panel4.Controls.Add(this.btnNumber1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 117);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(240, 39);
            // 
            // btnSubtraction
            // 
            this.btnSubtraction.BackColor = System.Drawing.Color.Transparent;
            this.btnSubtraction.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnSubtraction.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnSubtraction.Location = new System.Drawing.Point(180, 0);
            this.btnSubtraction.Name = "btnSubtraction";
            this.btnSubtraction.Size = new System.Drawing.Size(60, 39);
            this.btnSubtraction.TabIndex = 4;
            this.btnSubtraction.Text = "-";
            this.btnSubtraction.Click += new System.EventHandler(this.btn_Operator_Click);
            // 
            // btnNumber3
            // 
            this.btnNumber3.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber3.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber3.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber3.Location = new System.Drawing.Point(120, 0);
            this.btnNumber3.Name = "btnNumber3";
            this.btnNumber3.Size = new System.Drawing.Size(60, 39);
            this.btnNumber3.TabIndex = 3;
            this.btnNumber3.Text = "3";
            this.btnNumber3.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber2
            // 
            this.btnNumber2.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber2.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber2.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber2.Location = new System.Drawing.Point(60, 0);
            this.btnNumber2.Name = "btnNumber2";
            this.btnNumber2.Size = new System.Drawing.Size(60, 39);
            this.btnNumber2.TabIndex = 2;
            this.btnNumber2.Text = "2";
            this.btnNumber2.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber1
            // 
            this.btnNumber1.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber1.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber1.Location = new System.Drawing.Point(0, 0);
            this.btnNumber1.Name = "btnNumber1";
            this.btnNumber1.Size = new System.Drawing.Size(60, 39);
            this.btnNumber1.TabIndex = 1;
            this.btnNumber1.Text = "1";
            this.btnNumber1.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnMultiplication);
            this.panel3.Controls.Add(this.btnNumber6);
            this.panel3.Controls.Add(this.btnNumber5);
            this.panel3.Controls.Add(this.btnNumber4);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 78);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(240, 39);
            // 
            // btnMultiplication
            // 
            this.btnMultiplication.BackColor = System.Drawing.Color.Transparent;
            this.btnMultiplication.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnMultiplication.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnMultiplication.Location = new System.Drawing.Point(180, 0);
            this.btnMultiplication.Name = "btnMultiplication";
            this.btnMultiplication.Size = new System.Drawing.Size(60, 39);
            this.btnMultiplication.TabIndex = 4;
            this.btnMultiplication.Text = "*";
            this.btnMultiplication.Click += new System.EventHandler(this.btn_Operator_Click);
            // 
            // btnNumber6
            // 
            this.btnNumber6.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber6.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber6.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber6.Location = new System.Drawing.Point(120, 0);
            this.btnNumber6.Name = "btnNumber6";
            this.btnNumber6.Size = new System.Drawing.Size(60, 39);
            this.btnNumber6.TabIndex = 3;
            this.btnNumber6.Text = "6";
            this.btnNumber6.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber5
            // 
            this.btnNumber5.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber5.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber5.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber5.Location = new System.Drawing.Point(60, 0);
            this.btnNumber5.Name = "btnNumber5";
            this.btnNumber5.Size = new System.Drawing.Size(60, 39);
            this.btnNumber5.TabIndex = 2;
            this.btnNumber5.Text = "5";
            this.btnNumber5.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber4
            // 
            this.btnNumber4.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber4.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber4.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber4.Location = new System.Drawing.Point(0, 0);
            this.btnNumber4.Name = "btnNumber4";
            this.btnNumber4.Size = new System.Drawing.Size(60, 39);
            this.btnNumber4.TabIndex = 1;
            this.btnNumber4.Text = "4";
            this.btnNumber4.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnDivision);
            this.panel2.Controls.Add(this.btnNumber9);
            this.panel2.Controls.Add(this.btnNumber8);
            this.panel2.Controls.Add(this.btnNumber7);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 39);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 39);
            // 
            // btnDivision
            // 
            this.btnDivision.BackColor = System.Drawing.Color.Transparent;
            this.btnDivision.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnDivision.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnDivision.Location = new System.Drawing.Point(180, 0);
            this.btnDivision.Name = "btnDivision";
            this.btnDivision.Size = new System.Drawing.Size(60, 39);
            this.btnDivision.TabIndex = 4;
            this.btnDivision.Text = "/";
            this.btnDivision.Click += new System.EventHandler(this.btn_Operator_Click);
            // 
            // btnNumber9
            // 
            this.btnNumber9.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber9.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber9.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber9.Location = new System.Drawing.Point(120, 0);
            this.btnNumber9.Name = "btnNumber9";
            this.btnNumber9.Size = new System.Drawing.Size(60, 39);
            this.btnNumber9.TabIndex = 2;
            this.btnNumber9.Text = "9";
            this.btnNumber9.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber8
            // 
            this.btnNumber8.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber8.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber8.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber8.Location = new System.Drawing.Point(60, 0);
            this.btnNumber8.Name = "btnNumber8";
            this.btnNumber8.Size = new System.Drawing.Size(60, 39);
            this.btnNumber8.TabIndex = 1;
            this.btnNumber8.Text = "8";
            this.btnNumber8.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // btnNumber7
            // 
            this.btnNumber7.BackColor = System.Drawing.Color.Transparent;
            this.btnNumber7.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnNumber7.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnNumber7.Location = new System.Drawing.Point(0, 0);
            this.btnNumber7.Name = "btnNumber7";
            this.btnNumber7.Size = new System.Drawing.Size(60, 39);
            this.btnNumber7.TabIndex = 0;
            this.btnNumber7.Text = "7";
            this.btnNumber7.Click += new System.EventHandler(this.btn_Number_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnBackspace);
            this.panel1.Controls.Add(this.btnClear);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 39);
            // 
            // btnBackspace
            // 
            this.btnBackspace.BackColor = System.Drawing.Color.Transparent;
            this.btnBackspace.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnBackspace.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnBackspace.Location = new System.Drawing.Point(120, 0);
            this.btnBackspace.Name = "btnBackspace";
            this.btnBackspace.Size = new System.Drawing.Size(120, 39);
            this.btnBackspace.TabIndex = 1;
            this.btnBackspace.Text = "Backspace";
            this.btnBackspace.Click += new System.EventHandler(this.btnBackspace_Click);
            // 
            // btnClear
            // 
            this.btnClear.BackColor = System.Drawing.Color.Transparent;
            this.btnClear.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnClear.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.btnClear.Location = new System.Drawing.Point(0, 0);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(120, 39);
            this.btnClear.TabIndex = 0;
            this.btnClear.Text = "AC";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 70);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(240, 3);
            // 
            // Calculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlTop);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "Calculator";
            this.Text = "Calculator";
            this.Activated += new System.EventHandler(this.Calculator_Activated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Calculator_KeyDown);
            this.pnlTop.ResumeLayout(false);
            this.pnlContent.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
