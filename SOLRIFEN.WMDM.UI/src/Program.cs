/*
 * Entry point that runs the UI on a new thread. On Windows CE the thread gets a configured stack
 * size; elsewhere it is made single-threaded-apartment through reflection. The thread installs an
 * unhandled-exception handler, restores the configuration file from backup, shows the progress
 * dialog, and then runs MainForm until it closes.
 */
using System;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.UI
{
    public static class Program
    {
        [MTAThread]
        public static void Main(string[] args)
        {

            if (Environment.OSVersion.Platform == PlatformID.WinCE)
            {
                // The configured value is in megabytes. For example, 2 gives 1024 * 1024 * 2 =
                // 2,097,152 bytes.
                int stackSize = ConfigManager.Instance.GetStackSize();

                Thread t = new Thread(StartWMDM, 1024 * 1024 * stackSize);
                t.Start();
            }
            else
            {
                Thread t = new Thread(StartWMDM);
                //following is for thread apartment not working in CE
                t.GetType().GetMethod("SetApartmentState").Invoke(t, new object[] { System.Threading.ApartmentState.STA} );
                t.Start();
            }
        }

        static void StartWMDM()
        {
            commonInit();
            Application.Run(new MainForm());
        }

        static void commonInit()
        {
            // Installed first, so exceptions raised during startup and later reach the handler.
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);


            // Startup errors here are ignored, so MainForm still opens.
            try
            {
                Common.Config.UpdateManagement.TryRestoreConfigFileFromBackup();

                ConfigManager.IsApplicationRunning = true;
                ProgressDialog.Reset();
                ProgressDialog.SetLevelOneDetails("SOLRIFEN");
                ProgressDialog.SetLevelTwoDetails("Warehouse Mobile Data Module");
                ProgressDialog.ShowProgress();
            }
            catch { }
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                // This message is shown when the event carries no Exception object.
                string message = "Network connection or server availability problem.";
                if (e != null)
                {
                    Loggy.Log.Error(e); 
                    if (e.ExceptionObject != null && e.ExceptionObject is Exception)
                    {
                        message = (e.ExceptionObject as Exception).Message;
                    }
                }

                // The auto-send flag is set before the error is shown. If showing it fails, the
                // failure is only logged.
                Common.Troubleshoot.UploadLogsHelper.SetAutoSendFlagAndAttemptSend();
                HelperFunctions.ShowError(message);
            }
            catch (Exception logException)
            {
                Loggy.Log.Error("Unhandled error");
                Loggy.Log.Error(logException);
            }
        }
    }
}
