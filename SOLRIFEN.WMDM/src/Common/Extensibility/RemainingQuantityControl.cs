/*
 * A small white user control whose only content is one bold, right-aligned label filling the whole
 * control, initially reading "Total Remaining: 0"; callers replace the whole text through
 * SetMessage.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Extensibility
{
    public class RemainingQuantityControl : UserControl
    {
        private Label lblTotalRemaining;
        private System.ComponentModel.IContainer components = null;

        public RemainingQuantityControl()
        {
            InitializeComponent();
        }

        private void lblTotalRemaining_ParentChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Replaces the entire label text, so callers must include any "Total Remaining:" prefix
        /// themselves.
        /// </summary>
        public void SetMessage(string text)
        {
            lblTotalRemaining.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblTotalRemaining = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblTotalRemaining
            // 
            this.lblTotalRemaining.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTotalRemaining.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this.lblTotalRemaining.Location = new System.Drawing.Point(0, 0);
            this.lblTotalRemaining.Name = "lblTotalRemaining";
            this.lblTotalRemaining.Size = new System.Drawing.Size(189, 19);
            this.lblTotalRemaining.Text = "Total Remaining: 0";
            this.lblTotalRemaining.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // RemainingQuantityControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.lblTotalRemaining);
            this.Name = "RemainingQuantityControl";
            this.Size = new System.Drawing.Size(189, 19);
            this.ResumeLayout(false);
        }
    }
}
