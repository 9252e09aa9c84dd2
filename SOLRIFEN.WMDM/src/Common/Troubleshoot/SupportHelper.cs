/*
 * Gathers diagnostic text for support: a cached assembly version, a report of configuration
 * values, the install location and network details, the location of the log4net log file, and a
 * fixed temp-folder path for the last screenshot. The report is built into one StringBuilder with
 * each section in its own try block. A section that throws loses only its remaining lines, and the
 * later sections still appear. The cached version string is also used in the configuration error
 * form's title.
 */
using System;
using System.Text;

using System.Reflection;

using log4net;
using log4net.Appender;
using System.IO;

using System.Linq;

namespace SOLRIFEN.WMDM.Common.Troubleshoot
{
    public class SupportHelper
    {
        /// <summary>
        /// An empty value means not yet computed, so a failed lookup is retried on the next call.
        /// </summary>
        static private string _cachedVersion = string.Empty;

        static public string GetCachedVersionString() 
        {
            // Cache the version in a static so that we can access it again if we want it.
            // We are using the default `version` number of the assembly.
            try
            {
                if (string.IsNullOrEmpty(_cachedVersion))
                {
                    Version v = Assembly.GetExecutingAssembly().GetName().Version;
                    // Version.ToString gives all four parts of the assembly version, for example
                    // 1.2.3.4.
                    _cachedVersion = v.ToString();
                }
            }
            catch (Exception x)
            {
                Loggy.Log.Error(x);
                _cachedVersion = string.Empty;
            }
            return _cachedVersion;
        }

        /// <summary>
        /// Combines the temp folder with a fixed file name, so the same path comes back on every
        /// call. Whether a file exists there is not checked.
        /// </summary>
        public string GetPredictablePathToLastScreenshot()
        {
            return Path.Combine(Path.GetTempPath(), _lastFileName);
        }
        private string _lastFileName = "DMSWMDMingExcelLast.png";
        
        #region Build Support Information
        public string BuildSupportInformationContents()
        {
            StringBuilder sb = new StringBuilder();

            // start by branding the contents of the clipboard copy.
            try
            {
                // On Windows CE the report starts with an extra blank line.
                if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
                {
                    sb.AppendLine();
                }

                sb.AppendLine("Sample Vendor Inc.");
                sb.AppendLine("http://www.vendor.example/");
                sb.AppendLine();
                sb.AppendLine("Warehouse Mobile Data Module");
                sb.AppendLine();
            }
            catch
            {
            }

            try
            {
                // The version is appended with no line break after it; the next section starts
                // with its own line breaks.
                sb.AppendLine();
                sb.Append("v");
                sb.Append(GetCachedVersionString());
            }
            catch
            {
            }


            // then list out the webservice and company
            try
            {
                sb.AppendLine();
                sb.AppendLine();
                sb.Append(ConfigManager.Instance.GetValue("webservice"));
                sb.AppendLine();
                sb.Append(ConfigManager.Instance.GetValue("company"));
                sb.AppendLine();
            }
            catch
            {
            }

            // who the?  me
            try
            {
                sb.AppendLine();
                sb.AppendLine("Installed:");
                // CodeBase is the location the executing assembly was loaded from, given as a URI.
                sb.AppendLine(Assembly.GetExecutingAssembly().GetName().CodeBase);
            }
            catch
            {
            }

            // and where to send it
            try
            {
                sb.AppendLine();
                sb.AppendLine("Support:");
                
                sb.AppendLine("support@vendor.example");
            }
            catch
            {
            }

            // and then as much as they can get from the embedded system.
            try
            {
                sb.AppendLine();
                sb.Append("Current Network Details:");
                sb.AppendLine();
                // The helper catches most of its own errors, but its first lines run outside any
                // try, so a failure there is caught here instead.
                BuildCurrentNetworkDetails(sb);
            }
            catch
            {
            }

            return sb.ToString();
        }

        public static void BuildCurrentNetworkDetails(StringBuilder info)
        {
            // The timestamp uses the current culture's default DateTime format.
            info.AppendFormat("As of {0}:", System.DateTime.Now);
            info.AppendLine();

            // You cannot get the PDA's IP address if you are not connected to a network
            // but if you are, then that is very helpful, too.
            try
            {
                bool bIsConnected = DataServer.GetIsConnected();

                if (bIsConnected)
                {
                    info.AppendLine("You have a connection to a network.");
                    info.AppendLine();
                }
                else
                {
                    info.AppendLine("You are NOT connected to a network!");
                    info.AppendLine();
                }
            }
            catch
            {
            }

            // And if you can get your PDA name, that sure helps, too.
            string deviceName ="You are NOT connected.";
            // The defaults are shown when a lookup throws. The IP default also stays when the
            // lookup returns null or empty, while the device name is used exactly as returned.
            string deviceIP = "You have no IP address.";
            try
            {
                deviceName = DataServer.DeterminePdaHostName();
            }
            catch
            {
            }
            try
            {
                string s = DataServer.DetermineIPAddress();
                if (!String.IsNullOrEmpty(s))
                {
                    deviceIP = s;
                }
            }
            catch
            {
            }

            info.AppendLine("Your device name is:");
            info.AppendLine(deviceName);
            info.AppendLine("Your device IP(s) are:");
            info.AppendLine(deviceIP);
            info.AppendLine();
        }

        /// <summary>
        /// details may be null, in which case no notes are written; the result is an empty string
        /// when no file appender is found.
        /// </summary>
        public string GetConfiguredLogFileLocation(StringBuilder details)
        {
            string file = string.Empty;

            IAppender logFileAppender = null;
            try
            {
                // A rolling file appender is preferred. First throws when no appender matches, and
                // the catch turns that into a note in details.
                logFileAppender = log4net.LogManager.GetRepository().GetAppenders().First(e => e is RollingFileAppender);
            }
            catch (Exception x)
            {
                if (null != details)
                {
                    details.AppendLine("No Rolling File Appender. " + x.Message);
                }
            }
            try
            {
                if (null == logFileAppender)
                {
                    // Runs only when no rolling appender was found; a plain file appender is the
                    // fallback.
                    logFileAppender = log4net.LogManager.GetRepository().GetAppenders().First(e => e is FileAppender);
                }
            }
            catch (Exception x)
            {
                if (null != details)
                {
                    details.AppendLine("No File Appender. " + x.Message);
                }
            }

            if (null == logFileAppender)
            {
                if (null != details)
                {
                    // message does not need to be localized; a pretty clear event and device tech knows about log4Net troubleshooting.
                    details.Append("Could not find the log file configuration. There may not be a usefull log file.");
                }
            }
            else
            {
                // RollingFileAppender derives from FileAppender in log4net, so this cast succeeds
                // for either kind found above.
                FileAppender appender = logFileAppender as FileAppender;
                if (null != appender)
                {
                    file = appender.File;
                }
            }

            return file;
        }
        #endregion
    }
}
