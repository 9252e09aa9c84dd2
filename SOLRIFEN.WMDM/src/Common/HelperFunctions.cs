/*
 * Static helpers for checking server XML replies and for showing message boxes. CheckForXmlError
 * calls CheckForXmlErrorAndMessages, which rejects null or blank replies and turns any <error>
 * reply into a WMDMDataException. Otherwise it gathers <message> texts through
 * CheckAndShowMessage, which wraps multi-root replies before parsing and drops empty and adjacent
 * repeated messages. Most dialog helpers throw instead of showing a box when the exception
 * handler's test mode is on, while ShowInfo just shows nothing. ShowError also counts the errors
 * it reports and adds a connectivity hint for network failures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Resources;
using System.Xml;

namespace SOLRIFEN.WMDM.Common
{
    public static class HelperFunctions
    {
        /// <summary>
        /// Requires both the LICENSE_PLATING module and the lp_enabled setting, which counts as
        /// false when it is missing.
        /// </summary>
        public static bool IsLicensePlatingEnabled()
        {
            return ModuleManagement.IsModuleIncluded(ModuleManagement.Modules.LICENSE_PLATING) &&
                        ConfigManager.Instance.GetValueAsBool("lp_enabled", false);
        }

        /// <summary>
        /// Returns true only when at least one message was found, after each one is shown. A reply
        /// with no &lt;message&gt; tag gives false, while an empty reply or an &lt;error&gt; reply
        /// throws instead.
        /// </summary>
        public static bool CheckForXmlError(ref String result)
        {
            bool ret = false;
            List<string> lstMessage = CheckForXmlErrorAndMessages(ref result, true);
            ret = lstMessage != null && lstMessage.Count > 0;
            return ret;
        }

        public static List<string> CheckForXmlErrorAndMessages(ref String result, bool showMessage)
        {
            List<string> lstMessage = new List<string>();
            
            CheckForNullError(result);
            // The tag match is case-insensitive on the raw text. The XPaths cover ERROR/MSG at the
            // root and MSG or MESSAGE anywhere, and a reply that is not well-formed XML throws
            // XmlException from LoadXml instead.
            if (result!= null && result.ToLower().Contains("<error>"))
            {
                var xmlres = new XmlDocument();
                xmlres.LoadXml(result);                
                throw new WMDMDataException(XmlTools.GetText(xmlres, new string[] { "ERROR/MSG", "//ERROR/MSG", "//MSG", "//MESSAGE" }));                
            }
            else
            {
                // result is passed by ref because CheckMultipleRoot may hand it back wrapped in
                // <wrapper>.
                lstMessage = CheckAndShowMessage(ref result, showMessage);
            }
            return lstMessage;
        }

        public static List<string> CheckAndShowMessage(ref string result, bool showMessage)
        {
            // Stays null when the reply has no <message> tag, so callers get either null or a
            // list.
            List<string> lstMessage = null;
            if (result.ToLower().Contains("<message>"))
            {
                var xmlres = CheckMultipleRoot(ref result);
                List<string> AllMessages = XmlTools.GetAllText(xmlres, new string[] { "RESULT/MESSAGE", "//RESULT/MESSAGE", "//MESSAGE", "//MSG", "wrapper/message", "xml/message", "wrapper/msg", "xml/msg" });
                lstMessage = DisplayMessages(showMessage, AllMessages);
            }

            return lstMessage;
        }

        /// <summary>
        /// Returns an empty document for null or empty input. For "&lt;a/&gt;&lt;b/&gt;", LoadXml
        /// fails, NavDataSet.HasMultipleRoots is asked about the text, and if it agrees the
        /// caller's string becomes "&lt;wrapper&gt;&lt;a/&gt;&lt;b/&gt;&lt;/wrapper&gt;". That
        /// rewrite is why CheckAndShowMessage also searches wrapper/... paths.
        /// </summary>
        public static XmlDocument CheckMultipleRoot(ref string result)
        {
            var xml = new XmlDocument();
            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    xml.LoadXml(result);
                }
                catch (XmlException ex)
                {
                    if (NavDataSet.HasMultipleRoots(result))
                    {
                        result = "<wrapper>" + result + "</wrapper>";
                        xml.LoadXml(result);
                    }
                    else
                    {
                        // Any other parse failure is rethrown unchanged.
                        throw;
                    }    
                }
                
            }
            return xml;
        }

        /// <summary>
        /// Skips empty texts and any text equal, ignoring case, to the last one kept. For example
        /// ["A","a","B","A"] yields ["A","B","A"], so only adjacent repeats are removed.
        /// </summary>
        public static List<string> DisplayMessages(bool showMessage, List<string> AllMessages)
        {
            List<string> lstMessage = new List<string>();

            string previousMessage = string.Empty;
            foreach (var message in AllMessages)
            {
                if (!string.IsNullOrEmpty(message))
                {
                    if (!(0 == string.Compare(message, previousMessage, true)))
                    {
                        lstMessage.Add(message);

                        if (showMessage)
                        {
                            ShowInfo(message);
                        }
                        previousMessage = message;
                    }
                }
            }
            return lstMessage;
        }

        public static void CheckForNullError(String result)
        {
            // Whitespace-only text counts as no data.
            if (result == null || string.IsNullOrEmpty(result.Trim()))
                throw new WMDMEmptyException("No data.");         
        }

        /// <summary>
        /// Shared across the process and raised by each ShowError call, including in test mode
        /// before it throws.
        /// </summary>
        private static int countOfErrorsShownToUser = 0;

        public static int CountOfErrorsShownToUser
        {
            get { return HelperFunctions.countOfErrorsShownToUser; }
            set { HelperFunctions.countOfErrorsShownToUser = value; }
        }


        public static void ShowError(string message)
        {
            // Logging and cursor reset are best-effort, and any exception here is swallowed so the
            // error is still reported.
            try
            {
                ++CountOfErrorsShownToUser;
                Loggy.Log.Error(message);
                CommonFunctions.ShowDefaultCursor();
            }
            catch{}
            // The check is also true whenever DataServer reports no connection, so any error
            // raised while disconnected gets the hint prepended.
            if (IsNetworkConnectivityError(message))
            {
                message = GetFriendlyConnectivityMessage() + "\r\n\r\n" + message;
            }

            // Only an exact, case-insensitive match is replaced, and a longer message that merely
            // contains this name stays as it is.
            if (message.Equals("NullReferenceException", StringComparison.InvariantCultureIgnoreCase))
            {
                message = "Configuration or Data Problem";
            }
            // In test mode the possibly rewritten message is thrown as an Exception instead of
            // being displayed.
            if (ExceptionHandler.GetExceptionHandler().TestModeThrowAllExceptions)
                throw new Exception(message);
            
            MessageBox.Show(message, resn.common_msg_error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }


        public static void ShowInfo(string message)
        {
            ShowInfo(message, resn.common_msg_info);
        }

        public static void ShowInfo(string message, string title)
        {
            // In test mode this skips the box without throwing, so informational messages do not
            // interrupt a test run.
            if (!ExceptionHandler.GetExceptionHandler().TestModeThrowAllExceptions)
                MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
        }

        public static void ShowWarning(string message)
        {
            if (ExceptionHandler.GetExceptionHandler().TestModeThrowAllExceptions)
                throw new Exception(message);
            MessageBox.Show(message, resn.common_msg_warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowYesNoCancel(string message)
        {
            if (ExceptionHandler.GetExceptionHandler().TestModeThrowAllExceptions)
                throw new Exception(message);
            return MessageBox.Show(message, resn.common_msg_confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowConfirm(string message, string title)
        {
            if (ExceptionHandler.GetExceptionHandler().TestModeThrowAllExceptions)
                throw new Exception(message);
            return MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowConfirm(string message)
        {
            if (ExceptionHandler.GetExceptionHandler().TestModeThrowAllExceptions)
                throw new Exception(message);
            return ShowConfirm(message, resn.common_msg_confirm);
        }


        public static void ShowInvalidSerialBarcode(ItemBarcode bcItem)
        {
            ShowError(String.Format(resn.common_invalid_bc_1, bcItem.ItemNumber, bcItem.OriginalBarcode));
        }

        public static void ShowInvalidNonSerializedBarcode(ItemBarcode bcItem)
        {
            ShowError(String.Format(resn.common_invalid_bc_2, bcItem.ItemNumber, bcItem.OriginalBarcode));
        }

        public static void ShowWaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public static void ShowDefaultCursor()
        {
            Cursor.Current = Cursors.Default;
        }

        public static string GetFriendlyConnectivityMessage()
        {
            return "Network Connectivity Problem.  On your handheld please check the WIFI or 3G connection settings.";  
        }
       
        public static bool IsNetworkConnectivityError(string extendedError)
        {
            // Text checks are case-sensitive substring and prefix matches.
            return extendedError.Contains("Transport Connection") || extendedError.Contains("Unable to connect to")
           || extendedError.StartsWith("WebException") || extendedError.StartsWith("Unable to read data from the transport connection")
           || extendedError.StartsWith("Could not establish connection") || !DataServer.GetIsConnected();
        } 

    }
}
