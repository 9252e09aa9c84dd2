/*
 * Shows the support information built by SupportHelper in a read-only text box, with a single menu
 * item that closes the form with an OK result. The text is built in OnFirstLoad and not in the
 * constructor. Any failure there goes to the shared exception handler, and its message is shown in
 * place of the text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Troubleshoot
{
	public class AboutWMDM : EnvironmentAwareForm
	{
        #region UI Members

        private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem closeMenuItem;
		private System.Windows.Forms.TextBox textBox1;

        #endregion

        #region Constructor/Destructor

        public AboutWMDM()
		{
			InitializeComponent();
		}

        #endregion

        #region EventHandler Implementations

        public override void OnFirstLoad()
        {
            base.OnFirstLoad();

            try
            {
                SupportHelper supportHelper = new SupportHelper();
                textBox1.Text = supportHelper.BuildSupportInformationContents();
                // Puts the caret at the start of the text.
                textBox1.SelectionStart = 0;

                // Maximized only on Windows CE; on other platforms the size from resources stays.
                if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    this.WindowState = FormWindowState.Maximized;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
                // The error message replaces the support text so the form shows what went wrong.
                textBox1.Text = ex.Message;
            }
        }

        #endregion

        #region UI Event Handlers

        private void closeMenuItem_Click(object sender, System.EventArgs e)
		{
            // Set before closing so a caller that shows the form as a dialog gets OK back.
            DialogResult = DialogResult.OK;
            this.Close();
		}

        #endregion

        #region Dispose 

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutWMDM));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.closeMenuItem = new System.Windows.Forms.MenuItem();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.closeMenuItem);
			// 
			// closeMenuItem
			// 
			resources.ApplyResources(this.closeMenuItem, "closeMenuItem");
			this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
			// 
			// textBox1
			// 
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			// 
			// AboutWMDM
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.textBox1);
			this.Menu = this.mainMenu1;
			this.MinimizeBox = false;
			this.Name = "AboutWMDM";
			this.ResumeLayout(false);
		}

        #endregion
    }
}
