/*
 * Checks whether NAV offers a newer build than the running one and, if the user agrees, downloads
 * the update cab and installs it. PromptAndInstallUpdateIfAvailable drives the whole flow: it
 * clears old cab files, compares the NAV version with the cached running version, asks twice,
 * backs up the config file, then starts the cab and ends the process. Installing only happens on
 * Windows CE; on other platforms the cab is just downloaded and the user is told to patch by hand.
 * TryRestoreConfigFileFromBackup is the counterpart to the backup step and moves the saved config
 * back into place.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace SOLRIFEN.WMDM.Common.Config
{
    /// <summary>
    /// Holds no state, so every call reads the versions and paths again from ConfigManager and the
    /// file system.
    /// </summary>
    public class UpdateManagement
    {
        public UpdateManagement()
        {

        }

        /// <summary>
        /// Any exception that escapes the steps below reaches one outer handler, so a failed
        /// download, comparison or delete never propagates to the caller.
        /// </summary>
        public void PromptAndInstallUpdateIfAvailable(bool showInformationMessage)
        {
            try
            {
                // Runs first on every check, so a cab left by an earlier run never survives a
                // later check.
                removeCABFilesFromLastUpdate();
                var versionFromNav = ConfigManager.Instance.GetAvailableVersionFromNav();
                var runningWMDMVersionString = SOLRIFEN.WMDM.Common.Troubleshoot.SupportHelper.GetCachedVersionString();
                if (!string.IsNullOrEmpty(versionFromNav))
                {
                    // The path depends only on the NAV version, so it is built before the
                    // comparison and is also used to delete a leftover file for that version in
                    // the no-update branch.
                    var downloadFilePath = getPDACabFilePath(versionFromNav);
                    // When the comparison cannot parse either version it returns false, so this
                    // branch behaves as if no update exists.
                    if (getIsVersionFromNavNewer(versionFromNav, runningWMDMVersionString))
                    {
                        // Nothing is downloaded unless the user answers Yes here.
                        if (HelperFunctions.ShowConfirm(string.Format(Resources.resn.update_pda, runningWMDMVersionString, versionFromNav)) == DialogResult.Yes)
                        {
                            BlobTools.DownloadToFile(NavGenEventID.WMDMMiscMgmt_downloadLatestUpdate, downloadFilePath);

                            // Checks for the file rather than trusting the download call, and
                            // reports a failed download when the file is missing.
                            if (File.Exists(downloadFilePath))
                            {
                                if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                                {
                                    //We are obtaining this cab file for use in patching the xml dataset.  It won't install on Windows Desktop.
                                    HelperFunctions.ShowInfo(string.Format("Update {0} has been downloaded. Please manually apply the patch.", Path.GetFileName(downloadFilePath)));
                                }
                                else
                                {
                                    // A second confirmation comes after the download, so the user
                                    // can still back out before anything is changed.
                                    if (HelperFunctions.ShowConfirm(Resources.resn.install_new_pda) == DialogResult.Yes)
                                    {
                                        // The config is moved aside before the installer starts,
                                        // because executeUpdate ends this process and nothing runs
                                        // after it.
                                        backupConfigXMLFile();
                                        executeUpdate(downloadFilePath);
                                    }
                                }

                            }
                            else
                                HelperFunctions.ShowInfo(Resources.resn.download_cab_failed);
                        }
                    }
                    else
                    {
                        // The message appears only for checks the user asked for, so a background
                        // check stays silent when nothing is newer.
                        if (showInformationMessage)
                            HelperFunctions.ShowInfo(Resources.resn.no_update_available);

                        try
                        {
                            // A delete failure here is only logged, so it cannot reach the outer
                            // handler and produce an error dialog.
                            if (File.Exists(downloadFilePath))
                                File.Delete(downloadFilePath);
                        }
                        catch (Exception ex)
                        {
                            Loggy.LogError(ex);
                        }
                    }
                }
                else
                {
                    if (showInformationMessage)
                        HelperFunctions.ShowInfo(Resources.resn.no_update_available);
                }
            }
            catch (Exception ex)
            {
                // An HTTP 404 from the server is recognised only by the message text and is shown
                // as a server-side problem instead of going to the generic handler.
                if (ex.Message.Contains("404") || ex.Message.Contains("Not Found"))
                {
                    Loggy.LogError(ex);
                    HelperFunctions.ShowError("Your IIS tier needs an update before this feature can be used.");
                }
                else
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        /// <summary>
        /// Removes any *.cab from the current folder.
        /// </summary>
        private void removeCABFilesFromLastUpdate()
        {
            try
            {
                var executableFolderPath = CommonFunctions.GetCrossPlatformFolder();
                var searchPattern = "*.cab";

                // Every file matching *.cab in that folder is deleted, whether or not this class
                // downloaded it; the first failed delete stops the loop and goes to the exception
                // handler.
                var cabFiles = Directory.GetFiles(executableFolderPath, searchPattern);
                string cabFile;
                foreach (string cabFilePath in cabFiles)
                {
                    cabFile = cabFilePath;
                    File.Delete(cabFile);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        
        /// <summary>
        /// Moves, not copies, the config file, so after this call no config file exists at its
        /// usual path until it is restored.
        /// </summary>
        private static void backupConfigXMLFile()
        {
            var configFileBackupFullPath = GetBackupConfigFileFullPath();
            var configFilePath = ConfigManager.Instance.ConfigFileFullPath;
            if (File.Exists(configFilePath))
                File.Move(configFilePath, configFileBackupFullPath);
        }

        public static string GetBackupConfigFileFullPath()
        {
            return CommonFunctions.GetFileInAssemblyLocation("config_backup.xml");
        }

        public static string GetCurrentConfigurationFullPath()
        {
            return CommonFunctions.GetFileInAssemblyLocation(ConfigManager.Instance.ConfigFileFullPath);
        }

        /// <summary>
        /// Does nothing when no backup exists; otherwise the current config is replaced by the
        /// backup, which is consumed.
        /// </summary>
        public static void TryRestoreConfigFileFromBackup()
        {
            var configFileBackupFullPath = GetBackupConfigFileFullPath();
            var configFilePath = ConfigManager.Instance.ConfigFileFullPath;
            if (File.Exists(configFileBackupFullPath))
            {
                if (File.Exists(configFilePath))
                    File.Delete(configFilePath);

                File.Move(configFileBackupFullPath, configFilePath);
            }
        }

        /// <summary>
        /// Each NAV version maps to its own cab file name (WMDMUpdate plus the cleaned version text
        /// plus .cab) in the assembly folder.
        /// </summary>
        private string getPDACabFilePath(string availableVersionFromNav)
        {
            var fileName = string.Format("WMDMUpdate{0}.cab", SOLRIFEN.WMDM.Common.Troubleshoot.UploadLogsHelper.RemoveInvalidCharactersFile(availableVersionFromNav, string.Empty));
            return CommonFunctions.GetFileInAssemblyLocation(fileName);
        }

        private void executeUpdate(string fileName)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    // The ArgumentException is caught below and only logged, so on a desktop this
                    // method returns without a message.
                    if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
                    {
                        throw new ArgumentException("The automatic update can only be used on handheld scanners, not while running in the windows desktop.  You will need to patch the windows desktop manually.");
                    }
                    // The shell opens the cab file, and this process is then killed, so this
                    // method never returns once the installer has been started.
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = fileName });
                    //Kill WMDM if it's not done already because of programmatically causing an update/
                    //Our update package should automatically kill the running instance as well on update.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }
            catch (Exception ex)
            {
                SOLRIFEN.WMDM.Common.Loggy.LogError(ex);
            }
        }

        /// <summary>
        /// Compares numerically with System.Version: "1.2.10" against "1.2.9" gives 10 &gt; 9 in
        /// the third part, so NAV is newer, even though a plain string comparison would put it
        /// lower.
        /// </summary>
        private bool getIsVersionFromNavNewer(string pdaLatestVerstion, string currentPDAVersion)
        {
            bool retVal = false;
            try
            {
                // A null or badly formed string throws in the Version constructor. The catch
                // reports it as a NAV setup problem and the method returns false.
                var latestVersion = new Version(pdaLatestVerstion);
                var currentVersion = new Version(currentPDAVersion);

                if (latestVersion.CompareTo(currentVersion) > 0)
                {
                    // Version from NAV is newer than the current version
                    retVal = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, "WMDM Setup in NAV is configured incorrectly, or is incompatible.");
            }
            return retVal;
        }

    }
}
