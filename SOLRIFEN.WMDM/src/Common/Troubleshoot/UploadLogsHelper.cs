/*
 * Uploads the device's .log and .txt files to an FTP server read from configuration. A persisted
 * "ftpa" flag marks an upload as pending. SetAutoSendFlagAndAttemptSend sets the flag and starts a
 * background attempt, AttemptAutoSendIfNeeded only starts the attempt, and the worker clears the
 * flag once at least one file has been sent. Each file goes over its own connection, under a name
 * prefixed with the device host name and a timestamp. The address and credentials are read once
 * per instance, in the constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BoresSoft.Ftp;
using System.Threading;

namespace SOLRIFEN.WMDM.Common.Troubleshoot
{
    public class UploadLogsHelper
    {
        /// <summary>
        /// Configuration keys for the FTP address, user, password and pending-upload flag.
        /// </summary>
        public const string ConfigFTP = "ftp";
        public const string ConfigFTPUser = "ftpu";
        public const string ConfigFTPPassword = "ftpp";
        public const string ConfigFTPAutoSend = "ftpa";
        private string _FtpAddress;
        public string FtpAddress
        {
            get
            {
                return _FtpAddress;
            }
            set
            {
                _FtpAddress = value;
            }
        }
        private string _FtpUser;
        public string FtpUser
        {
            get
            {
                return _FtpUser;
            }
            set
            {
                _FtpUser = value;
            }
        }
        private string _FtpPassword;
        public string FtpPassword
        {
            get
            {
                return _FtpPassword;
            }
            set
            {
                _FtpPassword = value;
            }
        }

        /// <summary>
        /// Values are read only here, so a new instance is needed to pick up configuration changes.
        /// </summary>
        public UploadLogsHelper()
        {
            this.FtpAddress = ConfigManager.Instance.GetValue(ConfigFTP);
            this.FtpUser = ConfigManager.Instance.GetValue(ConfigFTPUser);
            this.FtpPassword = ConfigManager.Instance.GetValue(ConfigFTPPassword);
        }

        public void AutoSendFilesIfNeededAsync()
        {
            try
            {
                // Only queuing errors are caught here; errors on the pool thread are caught inside
                // AutoSendFilesIfNeeded.
                ThreadPool.QueueUserWorkItem(AutoSendFilesIfNeeded);
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }
        /// <summary>
        /// Takes an object argument so that it matches the thread pool's WaitCallback signature.
        /// </summary>
        public void AutoSendFilesIfNeeded(object notNeeded)
        {
            try
            {
                bool sendFile = ConfigManager.Instance.GetValueAsBool(ConfigFTPAutoSend, false);
                if (sendFile)
                {
                    // The flag is cleared only when some file was sent; if none was, it stays set,
                    // so a later call here tries again.
                    if (SendAllLogFiles(true))
                        SetAutoSendFlag(false);
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }
        /// <summary>
        /// Writes the flag to the config file and to the in-memory dictionary, then saves the XML;
        /// failures are only logged, so the stored flag may be left unchanged.
        /// </summary>
        public static void SetAutoSendFlag(bool autoSendFlag)
        {
            try
            {
                ConfigManager.Instance.SetValueInConfigFile(ConfigFTPAutoSend, autoSendFlag);
                ConfigManager.Instance.SetDictionaryValue(ConfigFTPAutoSend, autoSendFlag);
                ConfigManager.Instance.SaveXML();
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }
        }
        /// <summary>
        /// Gathers every *.log file and then every *.txt file from the cross-platform folder and
        /// sends them one by one, returning true if at least one send completed. When silent is
        /// false, the first failure is rethrown and later files are skipped; when true, failures
        /// are logged and the loop continues.
        /// </summary>
        public bool SendAllLogFiles(bool silent)
        {
            bool filesSent = false;
            try
            {
                List<string> allLogFiles = new List<string>();
                string folderPath = CommonFunctions.GetCrossPlatformFolder(); 
                string[] logFiles = Directory.GetFiles(folderPath, "*.log");
                if (null != logFiles && logFiles.Length > 0)
                    allLogFiles.AddRange(logFiles);
                string[] txtFiles = Directory.GetFiles(folderPath, "*.txt");
                if (null != txtFiles && txtFiles.Length > 0)
                    allLogFiles.AddRange(txtFiles);
                foreach (string file in allLogFiles)
                {
                    try
                    {
                        SendFile(file);
                        filesSent = true;
                    }
                    catch (Exception ex)
                    {
                        Loggy.LogError(ex);
                        if (!silent)
                            throw;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
                if (!silent)
                    throw;
            }
            return filesSent;
        }
        
        private void SendFile(string filePathToSend)
        {
            Loggy.Log.InfoFormat("Attempting to send [{0}]",filePathToSend);
            if (string.IsNullOrEmpty(this.FtpAddress))
                Loggy.Log.Error("No FTP specified, will not send");
            else
            {
                filePathToSend = CommonFunctions.GetCrossPlatformPath(filePathToSend);
                // The prefix is the host name followed by a 14-digit local timestamp running from
                // year down to seconds, e.g. host "PDA1" gives "PDA1" plus those digits; the
                // original file name is appended after it.
                string fileNamePrefix =  String.Format("{1}{0:yyyyMMddHHmmss}", System.DateTime.Now, DataServer.DeterminePdaHostName());
                // Invalid path characters are stripped from the prefix only; the original file
                // name is appended unchanged.
                fileNamePrefix = RemoveInvalidCharactersFile(fileNamePrefix, string.Empty);
                string fileNameWithoutPath = fileNamePrefix + Path.GetFileName(filePathToSend);
                using (FtpClient ftpClient = new FtpClient())
                {
                    Loggy.Log.InfoFormat("Attempting to connect to [{0}]",FtpAddress);
                    // The handler supplies the user or password when the client asks, so it has to
                    // be attached before Connect and LogOn.
                    ftpClient.CredentialRequired+= new EventHandler<CredentialRequiredEventArgs>(ftpClient_CredentialRequired);
                    ftpClient.Connect(this.FtpAddress);
                    Loggy.Log.InfoFormat("About to logon [{0}]",FtpUser);
                    ftpClient.LogOn(string.IsNullOrEmpty(FtpUser));
                    // FileShare.ReadWrite lets the file open even while a logger still holds it
                    // open for writing.
                    FileStream logFileCompressed = new FileStream(filePathToSend, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    try
                    {
                        Loggy.Log.InfoFormat("About to upload as [{0}]",fileNameWithoutPath);
                        ftpClient.Upload(fileNameWithoutPath, logFileCompressed);
                    }
                    finally
                    {
                        if (null != logFileCompressed) logFileCompressed.Close();
                    }
                    Loggy.Log.InfoFormat("Uploaded [{0}]",fileNameWithoutPath);
                    // A failed log-off is ignored because the upload has already finished;
                    // disposing the client follows.
                    try
                    {
                        ftpClient.LogOff();
                    }
                    catch
                    {
                    }
                }
            }
            }
        /// <summary>
        /// Replaces each character from Path.GetInvalidPathChars with replaceWith; an empty
        /// replaceWith removes them.
        /// </summary>
        public static string RemoveInvalidCharactersFile(string input, string replaceWith)
        {
            string replacedPath;
            char[] invalidPathChars = Path.GetInvalidPathChars();
            for (int i = 0; i < invalidPathChars.Length; i++)
            {
                replacedPath = invalidPathChars[i].ToString();
                input = input.Replace(replacedPath, replaceWith);
            }
            return input;
        }
        /// <summary>
        /// Answers the client's credential request with the password when Password is true and with
        /// the user name otherwise.
        /// </summary>
        void ftpClient_CredentialRequired(object sender, CredentialRequiredEventArgs e)
        {
            if (e.Password == true)
                e.Credential = this.FtpPassword;
            else
                e.Credential = this.FtpUser;
        }

        public static void SetAutoSendFlagAndAttemptSend()
        {
            try
            {
                SetAutoSendFlag(true);
                UploadLogsHelper ulh = new UploadLogsHelper();
                ulh.AutoSendFilesIfNeededAsync();
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }
        }
        public static void AttemptAutoSendIfNeeded()
        {
            try
            {
                UploadLogsHelper ulh = new UploadLogsHelper();
                ulh.AutoSendFilesIfNeededAsync();
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }

        }
    }
}
