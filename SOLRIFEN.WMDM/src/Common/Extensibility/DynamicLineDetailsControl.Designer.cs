namespace SOLRIFEN.WMDM.Common.Extensibility
{
    partial class DynamicLineDetailsControl
    {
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DynamicLineDetailsControl));
            this.lineDescriptionDetails = new System.Windows.Forms.Label();
            this.quantityToHandlePanel = new System.Windows.Forms.Panel();
            this.quantityDisplayLabel = new System.Windows.Forms.Label();
            this.changeQuantityButton = new System.Windows.Forms.Button();
            this.quantityCaptionLabel = new System.Windows.Forms.Label();
            this.pbHideCollapse = new System.Windows.Forms.PictureBox();
            this.pnlWhiteSpace = new System.Windows.Forms.Panel();
            this.quantityToHandlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lineDescriptionDetails
            // 
            this.lineDescriptionDetails.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lineDescriptionDetails.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.lineDescriptionDetails.Location = new System.Drawing.Point(0, 30);
            this.lineDescriptionDetails.Name = "lineDescriptionDetails";
            this.lineDescriptionDetails.Size = new System.Drawing.Size(199, 28);
            this.lineDescriptionDetails.Text = "Configurable description goes here, this is long to demonstrate how this will wrap" +
                "";
            // 
            // quantityToHandlePanel
            // 
            this.quantityToHandlePanel.Controls.Add(this.quantityDisplayLabel);
            this.quantityToHandlePanel.Controls.Add(this.changeQuantityButton);
            this.quantityToHandlePanel.Controls.Add(this.quantityCaptionLabel);
            this.quantityToHandlePanel.Controls.Add(this.pbHideCollapse);
            this.quantityToHandlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.quantityToHandlePanel.Location = new System.Drawing.Point(0, 2);
            this.quantityToHandlePanel.Name = "quantityToHandlePanel";
            this.quantityToHandlePanel.Size = new System.Drawing.Size(199, 28);
            // 
            // quantityDisplayLabel
            // 
            this.quantityDisplayLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.quantityDisplayLabel.Location = new System.Drawing.Point(136, 0);
            this.quantityDisplayLabel.Name = "quantityDisplayLabel";
            this.quantityDisplayLabel.Size = new System.Drawing.Size(34, 28);
            this.quantityDisplayLabel.Text = "100";
            // 
            // changeQuantityButton
            // 
            this.changeQuantityButton.Dock = System.Windows.Forms.DockStyle.Right;
            this.changeQuantityButton.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.changeQuantityButton.Location = new System.Drawing.Point(170, 0);
            this.changeQuantityButton.Name = "changeQuantityButton";
            this.changeQuantityButton.Size = new System.Drawing.Size(29, 28);
            this.changeQuantityButton.TabIndex = 5;
            this.changeQuantityButton.TabStop = false;
            this.changeQuantityButton.Text = "...";
            this.changeQuantityButton.Click += new System.EventHandler(this.changeQuantityButton_Click);
            this.changeQuantityButton.LostFocus += new System.EventHandler(this.changeQuantityButton_LostFocus);
            this.changeQuantityButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.changeQuantityButton_KeyDown);
            // 
            // quantityCaptionLabel
            // 
            this.quantityCaptionLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.quantityCaptionLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.quantityCaptionLabel.Location = new System.Drawing.Point(30, 0);
            this.quantityCaptionLabel.Name = "quantityCaptionLabel";
            this.quantityCaptionLabel.Size = new System.Drawing.Size(106, 28);
            this.quantityCaptionLabel.Text = "Quantity To Handle Caption Here";
            // 
            // pbHideCollapse
            // 
            this.pbHideCollapse.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbHideCollapse.Image = ((System.Drawing.Image)(resources.GetObject("pbHideCollapse.Image")));
            this.pbHideCollapse.Location = new System.Drawing.Point(0, 0);
            this.pbHideCollapse.Name = "pbHideCollapse";
            this.pbHideCollapse.Size = new System.Drawing.Size(30, 28);
            this.pbHideCollapse.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbHideCollapse.Click += new System.EventHandler(this.pbHideCollapse_Click);
            // 
            // pnlWhiteSpace
            // 
            this.pnlWhiteSpace.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlWhiteSpace.Location = new System.Drawing.Point(0, 0);
            this.pnlWhiteSpace.Name = "pnlWhiteSpace";
            this.pnlWhiteSpace.Size = new System.Drawing.Size(199, 2);
            // 
            // DynamicLineDetailsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.lineDescriptionDetails);
            this.Controls.Add(this.quantityToHandlePanel);
            this.Controls.Add(this.pnlWhiteSpace);
            this.Name = "DynamicLineDetailsControl";
            this.Size = new System.Drawing.Size(199, 58);
            this.quantityToHandlePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lineDescriptionDetails;
        private System.Windows.Forms.Panel quantityToHandlePanel;
        private System.Windows.Forms.Label quantityDisplayLabel;
        private System.Windows.Forms.Button changeQuantityButton;
        private System.Windows.Forms.Label quantityCaptionLabel;
        private System.Windows.Forms.PictureBox pbHideCollapse;
        private System.Windows.Forms.Panel pnlWhiteSpace;

    }
}
