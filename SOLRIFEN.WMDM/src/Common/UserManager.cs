/*
 * Holds process-wide login state in static fields: user ID, password, domain and a logged-in flag
 * that starts true. LogOn first calls LogOut, which reloads default credentials from ConfigManager
 * and clears the flag, then sets the flag again and, unless the login mode is None without a
 * direct cloud connection, shows a LogOnForm prefilled with those defaults. Accepting the form
 * stores the entered credentials through SetCredentials; cancelling logs out again, leaving the
 * flag false.
 */
using SOLRIFEN.WMDM.Common;
using System;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common
{
    public static class UserManager
    {
        private static string _userId = "";
        private static string _password = "";
        private static string _domain = "";
        private static bool _loggedIn = true;

        public enum LoginMode
        {
            None = 0x00,
            NONE = None,
            Custom = 0x01,
            Windows = 0x02,
			BusinessCentral = 0x03
		}

        public static string UserID
        {
            get
            {
                return UserManager._userId;
            }

            private set
            {
                UserManager._userId = value;
            }
        }

        public static string UserPassword
        {
            get
            {
                return UserManager._password;
            }

            private set
            {
                UserManager._password = value;
            }
        }

        public static string UserDomain
        {
            get
            {
                return UserManager._domain;
            }

            private set
            {
                UserManager._domain = value;
            }
        }


        public static bool LoggedIn
        {
            get
            {
                return UserManager._loggedIn;
            }
            private set
            {
                UserManager._loggedIn = value;
            }
        }

        public static LoginMode GetLoginMode()
        {
            // The config value is cast without a range check, so an unlisted number such as 7
            // becomes an unnamed LoginMode value; a missing key gives None.
            return ((LoginMode)ConfigManager.Instance.GetValueAsInt("login_mode", (int)LoginMode.None));
        }

        public static void SetCredentials(string username, string password)
        {
            UserManager.UserPassword = password;
            var value = username.Split('\\');
            if (value.Length > 0)
            {
                if (value.Length > 1)
                {
                    UserManager.UserDomain = value[0];
                    UserManager.UserID = value[1];
                }
                else
                {
                    UserManager.UserID = value[0];
                }
            }
        }

        private static void initializeCredentials()
        {
            var userId = ConfigManager.Instance.GetValue("default_user");
            var password = ConfigManager.Instance.GetValue("default_password", "");
            var domain = ConfigManager.Instance.GetValue("default_domain", "");
            UserManager.UserID = userId;
            UserManager.UserPassword = password;
            UserManager.UserDomain = domain;
        }

		public static void LogOut()
        {
            UserManager.initializeCredentials();
            UserManager.LoggedIn = false;
		}


		public static void LogOn(Form sourceForm)
		{
			// Log out before logging in a new user
			UserManager.LogOut();

			UserManager.LoggedIn = true;
            var isConnectCloudDirectly = ConfigManager.Instance.IsconnectCloudDirectly();
            var loginMode = UserManager.GetLoginMode();
            // With no direct cloud connection and login mode None, the user stays logged in under
            // the default credentials and no dialog is shown.
            if (!isConnectCloudDirectly)
            {
                if (loginMode == LoginMode.None)
                    return;
            }

            bool retry = true;
            while (retry)
            {
              
                // Any progress display is hidden before the logon dialog is shown.
                ProgressDialog.HideProgress();
                LogOnForm logon = new LogOnForm(loginMode, UserManager.UserID, UserManager.UserPassword, true);
                if (logon.ShowEnvironmentAwareDialog(sourceForm) == DialogResult.OK)
                {
                    UserManager.SetCredentials(logon.User, logon.Password);
                    retry = false;
                }
                else
                {
                    UserManager.LogOut();
                    retry = false;
                }
                logon.Dispose();
                logon = null;
            }
        }
    }
}
