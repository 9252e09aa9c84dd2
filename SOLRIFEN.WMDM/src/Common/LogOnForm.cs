/*
 * Login dialog that collects a user name and password, either typed or filled from a scanned badge
 * or text barcode, and ends with DialogResult OK or Cancel. The login menu item, the Enter key or
 * a complete scan sets OK; the cancel item or Escape sets Cancel. When the form was built with
 * testConnectionOnClose, closing with OK first stores the credentials and makes a server call with
 * them. Any failure shows an error and cancels the close so the entry can be corrected.
 */
using System;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.Common
{
	/// <summary>
	/// Summary description for LogOnForm.
	/// </summary>
	public class LogOnForm :WMDMStandardFormBase
	{
		#region definitions

		private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Panel pHeader;
        private System.Windows.Forms.Label lblDescription;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblHeader;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Label lblUserName;
		private System.Windows.Forms.TextBox edtPassword;
		private System.Windows.Forms.TextBox edtUserName;
		private System.Windows.Forms.MenuItem miCancel;
		private System.Windows.Forms.MenuItem miLogin;
		private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// With no arguments the form uses LoginMode.None and empty credentials, and it skips the
        /// close-time connection test.
        /// </summary>
        public LogOnForm()
            : this(UserManager.LoginMode.None, "", "", false)
        {
        }

        #region Properties

		public string User
		{
			get{return this.edtUserName.Text;}
			set{this.edtUserName.Text = value;}
		}

		public string Password
		{
			get{return this.edtPassword.Text;}
			set{this.edtPassword.Text = value;}
		}

        private bool _testConnectionOnClose = false;
        private UserManager.LoginMode _loginMode = UserManager.LoginMode.None;

        /// <summary>
        /// Static, so one value is shared by every LogOnForm instance; this class itself neither
        /// reads nor writes it.
        /// </summary>
        static private string gUserName;
        static public string LastUserName
        {
            get { return gUserName; }
            set { gUserName = value; }
        }

        #endregion

        public LogOnForm(UserManager.LoginMode eMode, string user, string password, bool testConnectionOnClose)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // default behavior is to test the connection to NAV prior to closing the 
            // logon form and returning from the ShowDialog method. But maybe we don't want to do that...
            _testConnectionOnClose = testConnectionOnClose;
            // Enforce that user credentials gets validated in the AX or NAV environment to which this device is connected.
            _loginMode = eMode;

            // Always use domain specified for this database in the config  
            // when setting the user name into this form
            string domainAndSlash = UserManager.UserDomain;
            string bareUsername = user;
            if (!string.IsNullOrEmpty(domainAndSlash) && !string.IsNullOrEmpty(bareUsername))
            {
                bareUsername = domainAndSlash + @"\" + bareUsername;
            }
            this.User = bareUsername;
            this.Password = password;
            
            // Use the provided information, focus on the first empty String if possible
            if (String.IsNullOrEmpty(this.User))
            {
                // Focus goes to the first field that still needs input, with its text selected so
                // typing replaces it.
                this.edtUserName.Focus();
                this.edtUserName.SelectAll();
            }
            else
            {
                this.edtPassword.Focus();
                this.edtPassword.SelectAll();
            }
        }

        #region support badges, which can come in any field
        /// <summary>
        /// BarcodeFactory classifies every scan. Only badge and text-only results are acted on; any
        /// other barcode kind is ignored.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            try
            {
                // For when we accept login badges on the login form.

                SOLRIFEN.WMDM.Common.Barcode.Barcode b = SOLRIFEN.WMDM.Common.Barcode.BarcodeFactory.getBarcode(barcode, false);

                // Process as LogIn user badge
                if (b is BadgeBarcode)
                {
                    BadgeBarcode bb = b as BadgeBarcode;

                    // Only non-empty badge fields overwrite the text boxes, so a badge carrying
                    // just a name keeps a password already typed.
                    if (!String.IsNullOrEmpty(bb.Name))
                    {
                        this.edtUserName.Text = bb.Name;
                    }

                    if (!String.IsNullOrEmpty(bb.Password))
                    {
                        this.edtPassword.Text = bb.Password;
                    }

                    // Login is confirmed automatically only once both fields hold text; otherwise
                    // focus moves to the first empty field.
                    if (String.IsNullOrEmpty(this.edtUserName.Text))
                    {
                        this.edtUserName.Focus();
                    }
                    else if (String.IsNullOrEmpty(this.edtPassword.Text))
                    {
                        this.edtPassword.Focus();
                    }
                    else
                    {
                        doOK();
                    }
                }
                else if (b is TextOnlyBarcode)
                {
                    // If we are not expecting a Bagde we assume Text Only Barcode and just set the username and password fields

                    if (this.edtUserName.Focused)
                    {
                        // A scan while the user name field has focus fills that field and moves on
                        // to the password. The else branch treats a scan with focus anywhere else
                        // as the password.
                        this.edtUserName.Text = barcode;
                        this.edtPassword.Focus();
                    }
                    else
                    {
                        this.edtPassword.Text = barcode;
                        if (String.IsNullOrEmpty(this.edtUserName.Text))
                        {
                            this.edtUserName.Focus();
                        }
                    }

                    // Two scans, name then password, are enough to log in without a key press.
                    if (!String.IsNullOrEmpty(this.edtUserName.Text) && !String.IsNullOrEmpty(this.edtPassword.Text))
                    {
                        doOK();
                    }
                }

            }
            catch (Exception e)
            {
                // Errors go to the shared exception handler rather than escaping the barcode
                // event.
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
        }
        #endregion

        private void doCancel()
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

		/// <summary>
		/// On a modally shown form, setting DialogResult closes it, which runs OnClosing and the
		/// optional connection test.
		/// </summary>
		private void doOK()
		{
            // here is where we just want to feed them through ...
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

        #region Event Handlers
        private void miLogin_Click(object sender, System.EventArgs e)
        {
            doOK();
        }

        private void miCancel_Click(object sender, System.EventArgs e)
        {
            doCancel();
        }

        /// <summary>
        /// Attached to both text boxes and to the form, so Enter and Escape work wherever focus is.
        /// </summary>
        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // trapping two command keys.
            if (e.KeyCode == System.Windows.Forms.Keys.Enter)
            {
                doOK();
            }
            else if (e.KeyCode == System.Windows.Forms.Keys.Escape)
            {
                doCancel();
            }
        }
        #endregion

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The test runs only for an OK result with testing enabled. When testing is disabled,
            // or the result is Cancel, base.OnClosing is not called.
            if (_testConnectionOnClose)
            {
                if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    try
                    {
                        CommonFunctions.ShowWaitCursor();

                        // Reset runs here before the attempt and again in finally, on success and
                        // failure alike.
                        MiscDataManager.Reset();

                        UserManager.SetCredentials(User, Password);

                        string ret = "";
                        // Custom mode sends the entered user name and password plus the configured
                        // pda_id to a login-validation event; other modes send an event with an
                        // empty parameter table. In both cases the returned string is not
                        // examined, so only an exception keeps the form open.
                        if (_loginMode == UserManager.LoginMode.Custom)
                        {
                            // If we are enforcing AX (or custom) credentials, use any supplied credentials
                            // rather than a valid WMDM users table user/pass.
                            System.Collections.Hashtable param = new System.Collections.Hashtable();

                            param.Add("username", User);
                            param.Add("password", Password);
                            param.Add("pda_config", ConfigManager.Instance.GetValue("pda_id"));

                            ret = MiscDataManager.getInstance().GenericEvent(NavGenEventID.WMDMMiscMgmt_validateLogin, param);
                        }
                        else
                        {
                            // otherwise just `ping` the ERP endpoint to see if the credentials are kosher there.
                            ret = MiscDataManager.getInstance().GenericEvent(5/*ping*/, new System.Collections.Hashtable());
                        }
                        
                        base.OnClosing(e);
                    }
                    catch (Exception x)
                    {
                        string msg = string.Empty;
                        // Messages containing Unauthorized, unauthorized or the
                        // invalid-credentials text are replaced by the localized invalid
                        // user/password string. Any other message is shown as it is, after a fixed
                        // connection-failure prefix.
                        if (x.Message.Contains("Unauthorized") ||
                            x.Message.Contains("unauthorized") ||
                            x.Message.Contains("Invalid username or password"))
                        {
                            msg = SOLRIFEN.WMDM.Resources.resn.InvalidUserPassword;
                        }
                        else
                        {
                            msg = x.Message;
                        }

                        ExceptionHandler.GetExceptionHandler().HandleException(x, "Unable to connect to NAV. " + msg, false, Loggy.Log);
                        // Cancelling the close keeps the dialog open so the user can edit the
                        // fields and confirm again.
                        e.Cancel = true;
                    }
                    finally
                    {
                        // The cursor is restored in finally whether validation passed or failed.
                        CommonFunctions.ShowDefaultCursor();
                        MiscDataManager.Reset();
                    }
                }
            }
        }

		#region UI Methods

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogOnForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miLogin = new System.Windows.Forms.MenuItem();
            this.pHeader = new System.Windows.Forms.Panel();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblHeader = new System.Windows.Forms.Label();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblUserName = new System.Windows.Forms.Label();
            this.edtPassword = new System.Windows.Forms.TextBox();
            this.edtUserName = new System.Windows.Forms.TextBox();
            this.pHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miCancel);
            this.mainMenu1.MenuItems.Add(this.miLogin);
            // 
            // miCancel
            // 
            resources.ApplyResources(this.miCancel, "miCancel");
            this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // miLogin
            // 
            resources.ApplyResources(this.miLogin, "miLogin");
            this.miLogin.Click += new System.EventHandler(this.miLogin_Click);
            // 
            // pHeader
            // 
            resources.ApplyResources(this.pHeader, "pHeader");
            this.pHeader.Controls.Add(this.lblDescription);
            this.pHeader.Controls.Add(this.pictureBox1);
            this.pHeader.Controls.Add(this.lblHeader);
            this.pHeader.Name = "pHeader";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            // 
            // lblHeader
            // 
            resources.ApplyResources(this.lblHeader, "lblHeader");
            this.lblHeader.Name = "lblHeader";
            // 
            // lblPassword
            // 
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // 
            // lblUserName
            // 
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // 
            // edtPassword
            // 
            resources.ApplyResources(this.edtPassword, "edtPassword");
            this.edtPassword.Name = "edtPassword";
            this.edtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // edtUserName
            // 
            resources.ApplyResources(this.edtUserName, "edtUserName");
            this.edtUserName.Name = "edtUserName";
            this.edtUserName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // LogOnForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.edtPassword);
            this.Controls.Add(this.edtUserName);
            this.Controls.Add(this.pHeader);
            this.Menu = this.mainMenu1;
            this.Name = "LogOnForm";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#endregion
	}
}
