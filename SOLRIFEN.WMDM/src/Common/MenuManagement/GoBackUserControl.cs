/*
 * A compact back button with an icon on its left; clicking either part raises this control's own
 * Click, so a host subscribes once. SetupWithMenuItemData copies colors, text and a screen-scaled
 * image from a menu item.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Controls;

namespace SOLRIFEN.WMDM.Common.MenuManagement
{
    public class GoBackUserControl : UserControl
    {
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button button;
        private System.ComponentModel.IContainer components = null;

        public GoBackUserControl()
        {
            InitializeComponent();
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
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(41, 35);
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // button
            // 
            this.button.Dock = System.Windows.Forms.DockStyle.Fill;
            this.button.Location = new System.Drawing.Point(41, 0);
            this.button.Name = "button";
            this.button.Size = new System.Drawing.Size(111, 35);
            this.button.TabIndex = 2;
            this.button.Text = "Shop Floor";
            this.button.Click += new System.EventHandler(this.button_Click);
            // 
            // GoBackUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.button);
            this.Controls.Add(this.pictureBox1);
            this.Name = "GoBackUserControl";
            this.Size = new System.Drawing.Size(152, 35);
            this.ResumeLayout(false);
        }

        public void SetupWithMenuItemData(WMDMMenuItem menuItem, Color backColor, Color foreColor)
        {
            this.BackColor = backColor;
            this.ForeColor = foreColor;

            // The multiplier scales the menu image to the current screen.
            double multiplier = ScreenScalingHelpers.GetMultiplier();
            pictureBox1.Image = MenuItemHelper.GetImageForMenu(menuItem, multiplier);
            button.Text = menuItem.Text;
            button.BackColor = backColor;
            button.ForeColor = foreColor;
        }

        private void button_Click(object sender, EventArgs e)
        {
            // Forwarded so that subscribers to the user control's Click receive clicks on the
            // inner button.
            this.OnClick(e);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }
    }
}
