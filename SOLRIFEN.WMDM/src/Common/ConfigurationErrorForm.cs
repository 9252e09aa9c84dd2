/*
 * Error dialog for a failed configuration that shows a short and a detailed message and records
 * the user's choice in two flags for the caller to read after it closes. Its title is "Error "
 * followed by the cached assembly version. The control box is off, so the user leaves through the
 * menu items or buttons. Each of those sets the flags and then closes: close leaves
 * TryConfigurationAgain false, try again sets it true, and the troubleshooter paths set both it
 * and NeedsTroubleshooting true.
 */
using System;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Summary description for frmError.
    /// </summary>
	public class ConfigurationErrorForm : EnvironmentAwareForm
	{
		private System.Windows.Forms.TextBox edtFriendlyMsg;
		private System.Windows.Forms.TextBox edtDetailedMsg;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miTroubleShooter;
        private System.Windows.Forms.Button tryAgainButton;
        private System.Windows.Forms.Button startTroubleShooterButton;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Both flags start false, so a form closed any other way reports neither a retry nor a
        /// troubleshooting request.
        /// </summary>
        private bool _bNeedsTroubleshooting = false;
        private bool _bTryConfigurationAgain = false;
		private System.ComponentModel.IContainer components = null;

        public string FriendlyMessage
        {
            get { return this.edtFriendlyMsg.Text; }
            set { this.edtFriendlyMsg.Text = value; }
        }

        public string DetailedMessage
        {
            get { return this.edtDetailedMsg.Text; }
            set { this.edtDetailedMsg.Text = value; }
        }

        public bool NeedsTroubleshooting
        {
            get { return _bNeedsTroubleshooting; }
            set { _bNeedsTroubleshooting = value; }
        }

        public bool TryConfigurationAgain
        {
            get { return _bTryConfigurationAgain; }
            set { _bTryConfigurationAgain = value; }
        }

        /// <summary>
        /// Empty strings rather than null are passed down, so both text boxes start blank.
        /// </summary>
        public ConfigurationErrorForm()
            : this("", "")
        {
        }

        public ConfigurationErrorForm(string friendly)
            : this(friendly, "")
        {
        }

        public ConfigurationErrorForm(string friendly, string detailed)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            this.FriendlyMessage = friendly;
            this.DetailedMessage = detailed;
            // When the version lookup fails it returns an empty string, which leaves the title as
            // "Error " with a trailing space.
            this.Text = "Error " + SOLRIFEN.WMDM.Common.Troubleshoot.SupportHelper.GetCachedVersionString();
        }

        #region UI Event Handlers
        
        /// <summary>
        /// InitializeComponent wires this handler to the miTroubleShooter menu item, so that menu
        /// entry closes the form without asking for a retry.
        /// </summary>
        private void miClose_Click(object sender, System.EventArgs e)
		{
            try
            {
                // The flag is set before Close so its value is already final when the caller reads
                // it after the dialog returns.
                this.TryConfigurationAgain = false;
                this.Close();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
                
                // Don't care
            }
		}

        private void tryAgainButton_Click(object sender, EventArgs e)
        {
            try
            {
                this.TryConfigurationAgain = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);

                // Don't care
            }
        }

        private void startTroubleShooterButton_Click(object sender, EventArgs e)
        {
            this.troubleShoot();
        }

        /// <summary>
        /// The troubleshooter button and menuItem1 both call this method. TryConfigurationAgain is
        /// set as well, so a caller that checks only that flag still sees a request to retry.
        /// </summary>
        private void troubleShoot()
        {
            try
            {
                //Flag that we need to run troubleshooter
                this.NeedsTroubleshooting = true;

                // and close this form
                this.TryConfigurationAgain = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);

                // Don't care
            }
        }

        private void launchConfigButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Set TryConfigurationAgain so the configuration is tried again immediately
                this.TryConfigurationAgain = true;
                this.Close();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);

                // Don't care
            }
        }

        private void menuItem1_Click(object sender, EventArgs e)
        {
            this.troubleShoot();
        }
        #endregion

        #region UI Methods
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationErrorForm));
            this.edtFriendlyMsg = new System.Windows.Forms.TextBox();
            this.edtDetailedMsg = new System.Windows.Forms.TextBox();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miTroubleShooter = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.tryAgainButton = new System.Windows.Forms.Button();
            this.startTroubleShooterButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // edtFriendlyMsg
            // 
            resources.ApplyResources(this.edtFriendlyMsg, "edtFriendlyMsg");
            this.edtFriendlyMsg.Name = "edtFriendlyMsg";
            this.edtFriendlyMsg.ReadOnly = true;
            this.edtFriendlyMsg.TabStop = false;
            // 
            // edtDetailedMsg
            // 
            resources.ApplyResources(this.edtDetailedMsg, "edtDetailedMsg");
            this.edtDetailedMsg.Name = "edtDetailedMsg";
            this.edtDetailedMsg.ReadOnly = true;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miTroubleShooter);
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // miTroubleShooter
            // 
            resources.ApplyResources(this.miTroubleShooter, "miTroubleShooter");
            this.miTroubleShooter.Click += new System.EventHandler(this.miClose_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // tryAgainButton
            // 
            resources.ApplyResources(this.tryAgainButton, "tryAgainButton");
            this.tryAgainButton.Name = "tryAgainButton";
            this.tryAgainButton.Click += new System.EventHandler(this.tryAgainButton_Click);
            // 
            // startTroubleShooterButton
            // 
            resources.ApplyResources(this.startTroubleShooterButton, "startTroubleShooterButton");
            this.startTroubleShooterButton.Name = "startTroubleShooterButton";
            this.startTroubleShooterButton.Click += new System.EventHandler(this.startTroubleShooterButton_Click);
            // 
            // ConfigurationErrorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.startTroubleShooterButton);
            this.Controls.Add(this.tryAgainButton);
            this.Controls.Add(this.edtDetailedMsg);
            this.Controls.Add(this.edtFriendlyMsg);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ConfigurationErrorForm";
            this.ResumeLayout(false);

		}
        #endregion
    }
}
