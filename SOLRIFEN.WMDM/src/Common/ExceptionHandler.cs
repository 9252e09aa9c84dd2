using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Config;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Handles application Exception.
    /// Uses the singleton pattern.
    /// </summary>
    public class ExceptionHandler
    {
        /// <summary>
        /// Private instance used in singleton pattern.
        /// </summary>
        private static ExceptionHandler _instance;

        /// <summary>
        /// Boolean telling the ExceptionHandler whether to show
        /// extended (detailed) error messages.
        /// </summary>
        public bool ShowExtendedError { get; set; }

        /// <summary>
        /// Indicates wether to throw all exception in test mode
        /// </summary>
        public bool TestModeThrowAllExceptions { get; set; }

        /// <summary>
        /// Constructor is private for singleton pattern
        /// </summary>
        private ExceptionHandler()
        {
            TestModeThrowAllExceptions = false;
            ShowExtendedError = true;
        }

        /// <summary>
        /// Returns the instance of the object (singleton pattern)
        /// </summary>
        /// <returns>ExceptionHandler singleton</returns>
        public static ExceptionHandler GetExceptionHandler()
        {
            if (_instance == null)
                _instance = new ExceptionHandler();

            // Read again from config on every call, so a value set directly on the instance is
            // overwritten; it defaults to true when the key is absent.
            _instance.ShowExtendedError = ConfigManager.Instance.GetValueAsBool("extended_errors", true);
            return _instance;

        }


        #region HandleException Methods

        /// <summary>
        /// Handles the passed-in exception.
        /// </summary>
        /// <param name="ex">Exception instance to be handled</param>
        public void HandleException(Exception ex)
        {
            HandleException(ex, Loggy.Log);
        }

        public void HandleException(Exception ex, string message)
        {
            HandleException(ex, message, true, Loggy.Log);
        }

        /// <summary>
        /// Handles the passed-in exception.
        /// </summary>
        /// <param name="ex">Exception instance to be handled</param>
        public void HandleException(Exception ex, log4net.ILog log)
        {
            HandleException(ex, ex.Message, true, log);
        }

        /// <summary>
        /// Handles the passed-in exception.
        /// </summary>
        public void HandleException(Exception ex, string message, bool showStackTrace, log4net.ILog log)
        {
            // Once the application has stopped running, nothing is logged or shown.
            if (!ConfigManager.IsApplicationRunning)
            {
                return;
            }

            if (log != null)
            {
                log.Error(message);
                log.Error("Exception", ex);
            }

            try
            {
                // The progress dialog is hidden so it does not stay up behind the error dialog; a
                // failure here is swallowed so the original exception is still reported.
                ProgressDialog.HideProgress();
            }
            catch { }
            // In test mode the exception is rethrown after logging instead of being shown.
            if (TestModeThrowAllExceptions)
            {
                throw ex;
            }

            if (ShowExtendedError)
            {
                string sError = "";
                // The message is passed separately, so the detail text is the stack trace unless
                // showStackTrace is false.
                if (showStackTrace)
                {
                    sError = ex.StackTrace;
                }
                else
                    sError = ex.Message;
                
                CommonFunctions.ShowDefaultCursor();
                ExceptionDialog exDialog = new ExceptionDialog(message, sError);
                exDialog.ShowEnvironmentAwareDialog(null);
                exDialog.Dispose();
                exDialog = null;
            }
            else
            {
                // Without extended errors only the message is shown, with no exception detail.
                HelperFunctions.ShowError(message);
            }

        }
        #endregion
    }
}
