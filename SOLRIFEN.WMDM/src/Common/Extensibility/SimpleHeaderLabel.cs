/*
 * A user control that shows a bold key beside a plain value and sets its own height so that
 * wrapped text in either label fits. SetKeyValue and OnResize both run the same layout routine. It
 * caps the key at half the control's width and gives the value the remaining width. It estimates
 * each label's line count from its measured one-line width and takes the taller label as the
 * control's height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    /// <summary>
    /// A simple control that displays a bold text followed by a non-bold text and attempts to prevent
    /// the text from overlapping.
    /// </summary>
    public class SimpleHeaderLabel : UserControl
    {
        private Label keyLabel;
        private Label valueLabel;
        /// <summary>
        /// A fixed 3-pixel spacer docked at the far left, ahead of the key.
        /// </summary>
        private Label whiteSpaceLabel;
        private System.ComponentModel.IContainer components = null;

        public SimpleHeaderLabel()
        {
            PreferKeyWidth = 0;

            InitializeComponent();

            ControlHelper.MakeControlMultiLine(keyLabel);
            ControlHelper.MakeControlMultiLine(valueLabel);
        }
        /// <summary>
        /// Applied after the half-width cap, so a large preferred width can push the key past half
        /// of the control.
        /// </summary>
        public int PreferKeyWidth { get; set; }
        public void SetKeyValue(string key, string value)
        {
            keyLabel.Text = key;
            valueLabel.Text = value;

            // An empty key or value hides its label, and the layout still runs so the height
            // follows the new text.
            if (string.IsNullOrEmpty(keyLabel.Text)) { keyLabel.Visible = false; }
            else { keyLabel.Visible = true; }

            if (string.IsNullOrEmpty(valueLabel.Text)) { valueLabel.Visible = false; }
            else { valueLabel.Visible = true; }

            reCalculateKeyValuePairWithAndHeight();
        }

        public string KeyLabelValue { get { return keyLabel.Text; } }
        public string ValueLabelValue { get { return valueLabel.Text; } }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            try
            {
                reCalculateKeyValuePairWithAndHeight();
            }
            catch (Exception ex)
            {
                // Layout errors during a resize go to the shared exception handler instead of
                // propagating out of OnResize.
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void reCalculateKeyValuePairWithAndHeight()
        {
            // Example with Width 200: the key is capped at 100, so a key measured 150x14 gets a
            // label 106 wide. It needs Convert.ToInt32(150/106)+1 = 2 lines, which is 28 high. The
            // value then gets 94, and a value measured 300x14 needs Convert.ToInt32(300/94)+1 = 4
            // lines, which is 56 high. Height becomes 56, assuming the preferred width is below
            // 100.
            int maxControlWidthSpace = Width / 2;

            SizeF keyLabelTextSize = ScreenScalingHelpers.MeasureText(this, keyLabel);

            int keyLabelTextWidth = Convert.ToInt32(keyLabelTextSize.Width);
            int keyLabelTextHeight = Convert.ToInt32(keyLabelTextSize.Height);
            // A measured height below the font height, as for empty text, is raised to the font
            // height so neither label counts as zero high.
            keyLabelTextHeight = keyLabelTextHeight > keyLabel.Font.Height ? keyLabelTextHeight : keyLabel.Font.Height;
            //Set Key Label's Width to just fit the text
            int maxPossibleWidthForTheValueLabel;
            // With no key text, the key label keeps its previous width, and that width is still
            // subtracted from the value's space below.
            if (keyLabelTextWidth > 0)
            {
                if (keyLabelTextWidth > maxControlWidthSpace) { keyLabelTextWidth = maxControlWidthSpace; }
                int preferedKeyWidth = ScreenScalingHelpers.GetScreenAdjustedColumnWidth(PreferKeyWidth);
                if (keyLabelTextWidth < preferedKeyWidth)
                {
                    keyLabelTextWidth = preferedKeyWidth;
                }
                if (keyLabelTextWidth < 0) { keyLabelTextWidth = 0; }
                keyLabel.Width = keyLabelTextWidth + 6; // +6 adds just a little space between the two labels

                if (keyLabelTextSize.Width > (keyLabelTextWidth + 6))
                {
                    int keyLabelMaxPossibleTextLinesWithThisWidth = 1;
                    if (keyLabelTextWidth > 0)
                    {
                        //How many extrac lines will be requreid for displaying the text for the keyLabel.
                        keyLabelMaxPossibleTextLinesWithThisWidth = Convert.ToInt32(keyLabelTextSize.Width / (keyLabelTextWidth + 6)) + 1;
                    }
                    keyLabelTextHeight = Convert.ToInt32(keyLabelTextSize.Height) * keyLabelMaxPossibleTextLinesWithThisWidth;
                }
            }

            maxPossibleWidthForTheValueLabel = Width - keyLabel.Width;
            SizeF valueLabelSize = ScreenScalingHelpers.MeasureText(this, valueLabel);

            int valueLabelHeight = Convert.ToInt32(valueLabelSize.Height);
            valueLabelHeight = valueLabelHeight > valueLabel.Font.Height ? valueLabelHeight : valueLabel.Font.Height;
            // If the key takes the whole width, the value keeps its one-line height.
            if (maxPossibleWidthForTheValueLabel > 0)
            {
                if (valueLabelSize.Width > maxPossibleWidthForTheValueLabel)
                {
                    int maxPossibleTextLinesWithThisWidth = Convert.ToInt32(valueLabelSize.Width / maxPossibleWidthForTheValueLabel) + 1;
                    valueLabelHeight = Convert.ToInt32(valueLabelSize.Height) * maxPossibleTextLinesWithThisWidth;
                }
            }

            Height = valueLabelHeight > keyLabelTextHeight ? valueLabelHeight : keyLabelTextHeight;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The designer locations show the docking result: the spacer at x=0, the key at 3 and the
        /// value filling from 59. The Fill label is added first, so the two left-docked labels
        /// claim their strips before it.
        /// </summary>
        private void InitializeComponent()
        {
            this.keyLabel = new System.Windows.Forms.Label();
            this.valueLabel = new System.Windows.Forms.Label();
            this.whiteSpaceLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // keyLabel
            // 
            this.keyLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.keyLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.keyLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.keyLabel.Location = new System.Drawing.Point(3, 0);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(56, 19);
            this.keyLabel.Text = "label1";
            // 
            // valueLabel
            // 
            this.valueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valueLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.valueLabel.Location = new System.Drawing.Point(59, 0);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new System.Drawing.Size(100, 19);
            this.valueLabel.Text = "label1";
            // 
            // whiteSpaceLabel
            // 
            this.whiteSpaceLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.whiteSpaceLabel.Location = new System.Drawing.Point(0, 0);
            this.whiteSpaceLabel.Name = "whiteSpaceLabel";
            this.whiteSpaceLabel.Size = new System.Drawing.Size(3, 19);
            // 
            // SimpleHeaderLabel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.valueLabel);
            this.Controls.Add(this.keyLabel);
            this.Controls.Add(this.whiteSpaceLabel);
            this.Name = "SimpleHeaderLabel";
            this.Size = new System.Drawing.Size(159, 19);
            this.ResumeLayout(false);
        }
    }
}
