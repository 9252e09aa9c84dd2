namespace SOLRIFEN.WMDM.Common
{
    partial class ChooseOptionForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseOptionForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.lblPrompt = new System.Windows.Forms.Label();
            this.cmbOptions = new System.Windows.Forms.ComboBox();
            this.pnlWhiteSpace = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miCancel);
            this.mainMenu1.MenuItems.Add(this.miOK);
            // 
            // miCancel
            // 
            resources.ApplyResources(this.miCancel, "miCancel");
            this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // miOK
            // 
            resources.ApplyResources(this.miOK, "miOK");
            this.miOK.Click += new System.EventHandler(this.miOK_Click);
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.Name = "lblPrompt";
            // 
            // cmbOptions
            // 
            resources.ApplyResources(this.cmbOptions, "cmbOptions");
            this.cmbOptions.Name = "cmbOptions";
            this.cmbOptions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmComboSelect_KeyDown);
            // 
            // pnlWhiteSpace
            // 
            resources.ApplyResources(this.pnlWhiteSpace, "pnlWhiteSpace");
            this.pnlWhiteSpace.Name = "pnlWhiteSpace";
            // 
            // ChooseOptionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.cmbOptions);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.pnlWhiteSpace);
            this.Menu = this.mainMenu1;
            this.Name = "ChooseOptionForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmComboSelect_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.ComboBox cmbOptions;
        private System.Windows.Forms.MenuItem miCancel;
        private System.Windows.Forms.MenuItem miOK;
        private System.Windows.Forms.Panel pnlWhiteSpace;

    }
}
