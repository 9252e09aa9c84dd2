/*
 * Shows one editable key/value pair: a bold label holding the key, a text box holding the value,
 * and a thin blank label as a left margin. The constructor takes a layout code, and every resize
 * reapplies that layout through reCalculateKeyValuePairWithAndHeight, which sizes the parts
 * through ScreenScalingHelpers and adds a colon to the key. Code "0" puts the label above the box,
 * code "1" puts them side by side, and any other code keeps the designer layout. HashtableKey and
 * TextBoxValue read and write the label and box text directly.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class DynamicEditablePanelItem : UserControl
    {
        private System.Windows.Forms.Label keyLabel;
        private System.Windows.Forms.Label whiteSpaceLabel;
        private System.Windows.Forms.TextBox valueBox;
        public string KeyLabelValue = "";
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Layout code compared as a string; only "0" and "1" change the layout.
        /// </summary>
        private string _labelPosition;

        public DynamicEditablePanelItem(string labelPosition)
        {
            _labelPosition = labelPosition;
            this.InitializeComponent();


            // Runs after InitializeComponent, since keyLabel is created there.
            ControlHelper.MakeControlMultiLine(keyLabel);
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            // Layout errors go to the shared exception handler instead of escaping the resize
            // event.
            try
            {
                reCalculateKeyValuePairWithAndHeight();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        /// <summary>
        /// Widths are percentages of the current control width: at 200 pixels wide, code "0" makes
        /// the label and box 180 each and code "1" makes them 90 each. Heights are fixed design
        /// values passed through screen scaling.
        /// </summary>
        private void reCalculateKeyValuePairWithAndHeight()
        {
            if (_labelPosition == "0")
            {
                this.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(34);
                keyLabel.Width = this.Width * 90 / 100;
                keyLabel.Dock = DockStyle.Top;
                keyLabel.TextAlign = ContentAlignment.TopLeft;
                keyLabel.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(14);

                // The key is read back from the label on every resize, so this check stops later
                // resizes from adding a second colon.
                if (!HashtableKey.EndsWith(":"))
                {
                    HashtableKey = HashtableKey + ":";
                }
                keyLabel.Text = HashtableKey;

                valueBox.Width = this.Width * 90 / 100;
                valueBox.Dock = DockStyle.Bottom;
                valueBox.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(20);
            }

            if (_labelPosition == "1")
            {

                this.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(22);
                keyLabel.Width = this.Width * 45 / 100;
                keyLabel.Dock = DockStyle.Left;
                keyLabel.TextAlign = ContentAlignment.TopLeft;
                keyLabel.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(20);
                if (!HashtableKey.EndsWith(":"))
                {
                    HashtableKey = HashtableKey + ":";
                }
                keyLabel.Text = HashtableKey;

                valueBox.Width = this.Width * 45 / 100;
                valueBox.Dock = DockStyle.Right;
                valueBox.Height = ScreenScalingHelpers.GetScreenAdjustedHeight(20);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.keyLabel = new System.Windows.Forms.Label();
            this.whiteSpaceLabel = new System.Windows.Forms.Label();
            this.valueBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // keyLabel
            // 
            this.keyLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.keyLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.keyLabel.ForeColor = System.Drawing.SystemColors.WindowText;
            this.keyLabel.Location = new System.Drawing.Point(3, 0);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(56, 22);
            // 
            // whiteSpaceLabel
            // 
            this.whiteSpaceLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.whiteSpaceLabel.Location = new System.Drawing.Point(0, 0);
            this.whiteSpaceLabel.Name = "whiteSpaceLabel";
            this.whiteSpaceLabel.Size = new System.Drawing.Size(3, 22);
            // 
            // valueBox
            // 
            this.valueBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.valueBox.Location = new System.Drawing.Point(59, 0);
            this.valueBox.Name = "valueBox";
            this.valueBox.Size = new System.Drawing.Size(100, 21);
            this.valueBox.TabIndex = 3;

            // 
            // DynamicEditablePanelItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.valueBox);
            this.Controls.Add(this.keyLabel);
            this.Controls.Add(this.whiteSpaceLabel);
            this.Name = "DynamicEditablePanelItem";
            this.Size = new System.Drawing.Size(159, 22);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// After a layout pass in mode "0" or "1", the value read here ends with the added colon.
        /// </summary>
        public string HashtableKey
        {
            get { return keyLabel.Text; }
            set { keyLabel.Text = value; }
        }

        public string TextBoxValue
        {
            get { return valueBox.Text; }
            set { valueBox.Text = value; }
        }
        public TextBox textBox
        {
            get { return valueBox; }
            set { valueBox = value; }
        }
    }
}
