using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace SOLRIFEN.WMDM.Common.Controls
{
    public class KeyValueControl : UserControl
    {
        private Label lbWhiteSpace;
        private Label lbKeyLabel;
        private Label lbValueLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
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
        /// The add order sets the docking. lbWhiteSpace, added last, docks first at the far left,
        /// then lbKeyLabel, and lbValueLabel fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbWhiteSpace = new System.Windows.Forms.Label();
            this.lbKeyLabel = new System.Windows.Forms.Label();
            this.lbValueLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbWhiteSpace
            // 
            this.lbWhiteSpace.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbWhiteSpace.Location = new System.Drawing.Point(0, 0);
            this.lbWhiteSpace.Name = "lbWhiteSpace";
            this.lbWhiteSpace.Size = new System.Drawing.Size(4, 22);
            // 
            // lbKeyLabel
            // 
            this.lbKeyLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.lbKeyLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbKeyLabel.Location = new System.Drawing.Point(4, 0);
            this.lbKeyLabel.Name = "lbKeyLabel";
            this.lbKeyLabel.Size = new System.Drawing.Size(80, 22);
            this.lbKeyLabel.Text = "Key";
            // 
            // lbValueLabel
            // 
            this.lbValueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbValueLabel.Location = new System.Drawing.Point(84, 0);
            this.lbValueLabel.Name = "lbValueLabel";
            this.lbValueLabel.Size = new System.Drawing.Size(112, 22);
            this.lbValueLabel.Text = "Value";
            // 
            // KeyValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.lbValueLabel);
            this.Controls.Add(this.lbKeyLabel);
            this.Controls.Add(this.lbWhiteSpace);
            this.Name = "KeyValueControl";
            this.Size = new System.Drawing.Size(196, 22);
            this.ResumeLayout(false);

        }

        #region Proeprties
        /// <summary>
        /// A value of 0 or less leaves the key label's width alone, and the height then comes from
        /// the value label only.
        /// </summary>
        public int KeyLabelWidth { get; set; }
        public Font KeyLabelFont 
        { 
            get 
            { 
                return this.lbKeyLabel.Font; 
            }
            set
            {
                this.lbKeyLabel.Font = value;
            }
        }
        public Font ValueLabelFont
        {
            get
            {
                return this.lbValueLabel.Font;
            }
            set
            {
                this.lbValueLabel.Font = value;
            }
        }
        #endregion

        public KeyValueControl()
        {
            InitializeComponent();
            ControlHelper.MakeControlMultiLine(this.lbKeyLabel);
            ControlHelper.MakeControlMultiLine(this.lbValueLabel);
        }

        public string KeyLabelValue
        {
            get
            {
                return lbKeyLabel.Text;
            }
        }

        public string ValueLabelValue
        {
            get
            {
                return lbValueLabel.Text;
            }
        }

        /// <summary>
        /// Null or empty text hides that label. A hidden key gives the value the full width, but
        /// the height is only recomputed on the next resize.
        /// </summary>
        public void SetKeyValue(string key, string value)
        {
            lbKeyLabel.Text = key;
            lbValueLabel.Text = value;

            if (string.IsNullOrEmpty(lbKeyLabel.Text))
            {
                lbKeyLabel.Visible = false;
            }
            else
            {
                lbKeyLabel.Visible = true;
            }

            if (string.IsNullOrEmpty(lbValueLabel.Text))
            {
                lbValueLabel.Visible = false;
            }
            else
            {
                lbValueLabel.Visible = true;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            try
            {
                base.OnResize(e);
                //the size of the KeyValueControl has been altered so "resize" all of the labels ourselves

                //first figure out what the height of the key label is
                //if the keylabelwidth is too big, it'll make the control go off the screen
                int newHeight = this.Height;
                if (this.KeyLabelWidth > 0)
                {
                    int keyLabelWidth = ScreenScalingHelpers.GetScreenAdjustedColumnWidth(this.KeyLabelWidth);
                    //quick bug fix that will prevent it from going off the screen completely
                    if (keyLabelWidth > this.Width / 2)
                    {
                        //clearly this is too wide
                        keyLabelWidth = this.Width / 2;
                    }
                    this.lbKeyLabel.Width = keyLabelWidth;

                    SizeF fKeyLabel = ScreenScalingHelpers.MeasureText(this, lbKeyLabel);
                    int keyLabelHeight = (int)fKeyLabel.Height;
                    if (this.lbKeyLabel.Width < fKeyLabel.Width)
                    {
                        //the key label is too big to fit onto one line, thus we need to increase the height of the control
                        //figure out how many lines we will need to work with
                        int linesNeeded = Convert.ToInt32(fKeyLabel.Width / this.lbKeyLabel.Width) + 1;
                        int fonth = Convert.ToInt32(fKeyLabel.Height);
                        keyLabelHeight = fonth * linesNeeded;
                    }

                    //set the heighty McGee!
                    newHeight = keyLabelHeight;
                }

                //now figure out the height of the value label
                SizeF fValueLabel = ScreenScalingHelpers.MeasureText(this, lbValueLabel);
                //figure out what the probably width is going to be to see if it will need be multi lined
                int probableWidth;
                if (lbKeyLabel.Visible)
                {
                    probableWidth = this.Width - lbKeyLabel.Width;
                }
                else
                {
                    //if the key is hidden then the value should use all the space
                    probableWidth = this.Width;
                }

                int valueLabelHeight = Convert.ToInt32(fValueLabel.Height);
                // If the key takes the whole width, no wrapping is computed, so there is no
                // division by zero.
                if (probableWidth > 0)
                {
                    if (fValueLabel.Width > probableWidth)
                    {
                        //actually this value should take up more than one line
                        int linesNeeded = Convert.ToInt32(fValueLabel.Width / probableWidth) + 1;
                        int fonth = Convert.ToInt32(fValueLabel.Height);
                        valueLabelHeight = fonth * linesNeeded;
                    }
                }

                // Setting Height raises OnResize again whenever the value changes.
                this.Height = valueLabelHeight > newHeight ? valueLabelHeight : newHeight;
            }
            catch (Exception ex)
            {
                // On failure the height may be left partly updated.
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
    }
}
