/*
 * Modal dialog that shows a prompt and a drop-down of string options and returns the chosen text.
 * The caller sets Title and Prompt, adds options with AddOption before showing the form, then
 * reads Value after a DialogResult of OK. Enter and the OK menu accept; Escape and the Cancel menu
 * dismiss.
 */
using System;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
    public class SelectChoiceForm : EnvironmentAwareForm
    {
        #region Public Variables
        /// <summary>
        /// Write-only: sets the form caption and cannot be read back.
        /// </summary>
        public string Title
        {
            set
            {
                this.Text = value;
            }
        }
        public string Prompt
        {
            set
            {
                this.lblPrompt.Text = value;
            }
        }
        /// <summary>
        /// Returns the combo box text, which is the selected option or whatever text the control
        /// holds when the form closes.
        /// </summary>
        public string Value
        {
            get { return this.cmbOptions.Text; }
            private set { this.cmbOptions.Text = value; }
        }

        #endregion
        #region Private Variables
        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.ComboBox cmbOptions;
        private MainMenu mainMenu1;
        private MenuItem miOK;
        private MenuItem miCancel;
        #endregion

        private System.ComponentModel.IContainer components = null;
        public SelectChoiceForm()
        {
            CommonFunctions.ShowWaitCursor();
            InitializeComponent();
            CommonFunctions.ShowDefaultCursor();
        }
        /// <summary>
        /// Options must be added before the form loads for the first one to be preselected.
        /// </summary>
        public void AddOption(string option)
        {
            cmbOptions.Items.Add(option);
        }

        #region Event handlers
        /// <summary>
        /// Attached to both the combo box and the form, so Enter and Escape work while the
        /// drop-down has focus.
        /// </summary>
        private void frmSelect_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                doOK();
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
                doCancel();
        }

        private void frmSelect_Load(object sender, System.EventArgs e)
        {
            // With no options nothing is selected, and Value is whatever text the combo box holds.
            if (cmbOptions.Items.Count > 0)
                this.cmbOptions.SelectedIndex = 0;

            this.cmbOptions.Focus();
        }
        #endregion

        private void miOK_Click(object sender, EventArgs e)
        {
            doOK();
        }

        private void miCancel_Click(object sender, EventArgs e)
        {
            doCancel();
        }

        /// <summary>
        /// Sets DialogResult before Close so that the caller receives OK rather than the default
        /// result.
        /// </summary>
        private void doOK()
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void doCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #region Windows Form Designed
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectChoiceForm));
            this.lblPrompt = new System.Windows.Forms.Label();
            this.cmbOptions = new System.Windows.Forms.ComboBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miOK = new System.Windows.Forms.MenuItem();
            this.SuspendLayout();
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
            this.cmbOptions.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSelect_KeyDown);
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
            // SelectChoiceForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.cmbOptions);
            this.Controls.Add(this.lblPrompt);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "SelectChoiceForm";
            this.Load += new System.EventHandler(this.frmSelect_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmSelect_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

    
    }
}
