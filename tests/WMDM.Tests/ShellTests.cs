/*
 * Runs the main screen's start, its Options menu entries and its scans the way a user would,
 * answering each dialog through the shared Dialogs helper and checking the requests StandIn
 * logged, the settings file saved and the static state of ConfigManager and UserManager. Screens
 * are built through NewMainForm, and a loaded screen is one whose private reloadConfiguration has
 * run without any dialog. Settings changes go to a fresh copy of Config.xml made by UseConfigCopy,
 * and RestoreConfig in a finally block points ConfigManager back at the shared file, loads from
 * the server again and logs out, because those singletons outlive each test. Private members are
 * reached by reflection through Get and Call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ConnectionTester;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Troubleshoot;
using SOLRIFEN.WMDM.UI;
using Xunit;

namespace WMDM.Tests
{
    /// <summary>
    /// The shell's jobs (S1-S14) as a user runs them on the main screen: its start, its Options menu, its scans. Each
    /// test that saves settings works on a copy of the tests' Config.xml, and the shared settings are loaded again after it.
    /// </summary>
    public class ShellTests
    {
        [Fact]
        public void StartLoadsServerConfigurationMenuAndTrackingCodes()
        {
            StandIn.Start();
            int before = StandIn.Requests().Length;

            using (MainForm form = NewMainForm())
            {
                // An empty dialog list means the whole start ran without a question or an error.
                Assert.Empty(Dialogs.Answer(() => Call(form, "reloadConfiguration")));

                // The main menu is built from the server's configuration and has ten entries.
                Assert.Equal(10, Get<MainMenu>(form, "ConfigurableMainMenu").MenuItems.Count);
                Assert.True(ConfigManager.Instance.IsLoadedFromNav);
                Assert.False(ItemTrackingCodeManagement.Instance.GetNeedsToBeUpdated());
                // The request log grows across tests, so only lines after the count taken above
                // belong to this start.
                string requests = string.Join("\n", StandIn.Requests().Skip(before));
                Assert.Contains("ImageDownloadHandler", requests);
                Assert.Contains("event=600", requests);
                Assert.Contains("event=80000", requests);
                Assert.Contains("event=962", requests);
                // The trailing tab keeps event=100 or event=1000 from matching; with the shared
                // settings no event=10 request is made at start.
                Assert.DoesNotContain("event=10\t", requests);
            }
        }

        [Fact]
        public void LogOnRefusesAWrongPasswordThenTakesABadge()
        {
            StandIn.Start();
            // With login_mode set to 1 the start opens a LogOnForm, as the first dialog name
            // shows.
            UseConfigCopy("login_mode", "1");
            try
            {
                using (MainForm form = NewMainForm())
                {
                    string details = null;
                    LogOnForm refused = null;
                    bool badge = false;
                    // The refused log-on screen stays open under the error and comes back to the top after it, where
                    // the badge is scanned; the shared helper answers each dialog once, so that return is answered here.
                    List<string> dialogs = Dialogs.Answer(() => Call(form, "reloadConfiguration"),
                        Later(logOn => { refused = (LogOnForm)logOn; refused.User = "ADMIN"; refused.Password = "wrong"; Get<MenuItem>(logOn, "miLogin").PerformClick(); }),
                        error =>
                        {
                            // Ticking the box fills the detailed text box, which is read before
                            // the error closes.
                            Get<CheckBox>(error, "cbShowDetailed").Checked = true;
                            details = Get<TextBox>(error, "edtDetailedMsg").Text;
                            error.Close();
                            Again(refused, logOn => { badge = true; Scan((LogOnForm)logOn, "%bg%ADMIN secret"); });
                        });

                    // Only two dialogs are counted because the LogOnForm's return to the top is
                    // answered by Again, not by the shared helper.
                    Assert.Equal(2, dialogs.Count);
                    Assert.StartsWith("LogOnForm", dialogs[0]);
                    Assert.Contains("Unable to connect to NAV. Invalid user name or password.", dialogs[1]);
                    Assert.True(badge);
                    // The detailed text holds the server's own message, while the dialog text
                    // wraps it.
                    Assert.Equal("Invalid username or password.", details);
                    Assert.True(UserManager.LoggedIn);
                    Assert.Equal("ADMIN", UserManager.UserID);
                    // The status bar names the logged-on user.
                    Assert.Contains("ADMIN", Get<Control>(form, "sbStatus").Text);
                }
            }
            finally
            {
                RestoreConfig();
            }
        }

        [Fact]
        public void ConfigureSavesScannedAndTypedSettingsThenLogsOnWithThem()
        {
            StandIn.Start();
            string copy = UseConfigCopy();
            try
            {
                using (MainForm form = LoadedMainForm())
                {
                    // The configure form is answered with Later because closing it opens the save
                    // question (answered Yes), after which the LogOnForm appears as the third
                    // dialog.
                    List<string> dialogs = Dialogs.Answer(() => Get<MenuItem>(form, "configureMenuItem").PerformClick(),
                        Later(configure =>
                        {
                            // Configuration barcodes scanned on the configure form change its
                            // settings just as typing would.
                            Scan((EnvironmentAwareForm)configure, "%config%login_mode=1");
                            Scan((EnvironmentAwareForm)configure, "%config%default_user=CLERK");
                            Scan((EnvironmentAwareForm)configure, "%config%default_password=clerk");
                            Get<TextBox>(configure, "ftpHostTextBox").Text = "127.0.0.1:2121";
                            Assert.Equal(8, Get<TabControl>(configure, "tcConfigTabs").TabPages.Count);
                            Get<MenuItem>(configure, "closeMenuItem").PerformClick();
                        }),
                        Dialogs.Result(DialogResult.Yes),
                        logOn => Get<MenuItem>(logOn, "miLogin").PerformClick());

                    Assert.StartsWith("LogOnForm", dialogs[2]);
                    string saved = File.ReadAllText(copy);
                    Assert.Contains("key=\"login_mode\" value=\"1\"", saved);
                    Assert.Contains("key=\"default_user\" value=\"CLERK\"", saved);
                    Assert.Contains("key=\"ftp\" value=\"127.0.0.1:2121\"", saved);
                    Assert.Equal("CLERK", UserManager.UserID);
                    // The log-on sends event=10 with the password from the scanned
                    // default_password, so the saved values were used.
                    Assert.Contains(StandIn.Requests(), line => line.Contains("event=10\t") && line.Contains("password=clerk"));
                }
            }
            finally
            {
                RestoreConfig();
            }
        }

        [Fact]
        public void ConfigureLoadsAndSavesTheSettingsAfterOneItCannotRead()
        {
            StandIn.Start();
            // barcode_keystroke_interval gets a value that is not a number; the assertions check
            // that network_timeout, set in the same copy, and the typed ftp host are still saved.
            string copy = UseConfigCopy("barcode_keystroke_interval", "abc", "network_timeout", "5000");
            try
            {
                using (MainForm form = LoadedMainForm())
                {
                    Dialogs.Answer(() => Get<MenuItem>(form, "configureMenuItem").PerformClick(),
                        Later(configure =>
                        {
                            Get<TextBox>(configure, "ftpHostTextBox").Text = "127.0.0.1:2121";
                            Get<MenuItem>(configure, "closeMenuItem").PerformClick();
                        }),
                        Dialogs.Result(DialogResult.Yes));

                    string saved = File.ReadAllText(copy);
                    Assert.Contains("key=\"network_timeout\" value=\"5000\"", saved);
                    Assert.Contains("key=\"ftp\" value=\"127.0.0.1:2121\"", saved);
                }
            }
            finally
            {
                RestoreConfig();
            }
        }

        [Fact]
        public void ReloadFromTheOptionsMenuAsksTheServerAgain()
        {
            StandIn.Start();
            using (MainForm form = LoadedMainForm())
            {
                int before = StandIn.Requests().Length;

                // Reload answers with a single message, dismissed with OK.
                List<string> dialogs = Dialogs.Answer(() => Get<MenuItem>(form, "reloadConfigMenuItem").PerformClick(), Dialogs.Result(DialogResult.OK));

                Assert.Contains("The configuration was reloaded.", Assert.Single(dialogs));
                // A new event=600 request after the count shows the configuration was asked for
                // again.
                Assert.Contains(StandIn.Requests().Skip(before), line => line.Contains("event=600"));
            }
        }

        [Fact]
        public void TroubleshooterMakesTheRoundTrips()
        {
            StandIn.Start();
            using (MainForm form = LoadedMainForm())
            {
                string nas = null;
                Dialogs.Answer(() => Get<MenuItem>(form, "troubleshootMenuItem").PerformClick(), tester =>
                {
                    // The tester's fields are filled from the current webservice setting; the PDA
                    // code HH01 is looked for in the event=-102 request.
                    Get<TextBox>(tester, "edtWebServiceURL").Text = ConfigManager.Instance.GetValue("webservice");
                    Get<TextBox>(tester, "edtNavCompany").Text = "CRONUS";
                    Get<TextBox>(tester, "edtPDACode").Text = "HH01";
                    // The NAS page is taken off after the start-up run; its test is run as its button runs it.
                    Call(tester, "btnTestNAS_Click", null, EventArgs.Empty);
                    nas = Get<Label>(tester, "lblNASResults").Text;
                    Get<MenuItem>(tester, "miClose").PerformClick();
                });

                Assert.Equal("Succeeded", nas);
                // event=-100 carries the hello world message and event=-102 the PDA code, one
                // request each.
                Assert.Contains(StandIn.Requests(), line => line.Contains("event=-100") && line.Contains("message=hello world"));
                Assert.Contains(StandIn.Requests(), line => line.Contains("event=-102") && line.Contains("pda_id=HH01"));
            }
        }

        [Fact]
        public void AboutShowsTheServiceAndCompany()
        {
            StandIn.Start();
            using (MainForm form = LoadedMainForm())
            {
                string about = null;
                // The about text is read from its text box before the box is closed through its
                // menu.
                Dialogs.Answer(() => Get<MenuItem>(form, "aboutMenuItem").PerformClick(), box => { about = Get<TextBox>(box, "textBox1").Text; Get<MenuItem>(box, "closeMenuItem").PerformClick(); });

                Assert.Contains(ConfigManager.Instance.GetValue("webservice"), about);
                Assert.Contains("CRONUS", about);
            }
        }

        [Fact]
        public void NewerAvailableVersionIsDownloaded()
        {
            StandIn.Start();
            UseConfigCopy("pda_id", "HH03");
            // The downloaded cab lands beside the test assembly and is deleted in finally so it
            // does not stay for later tests.
            string cab = CommonFunctions.GetFileInAssemblyLocation("WMDMUpdate99.0.0.0.cab");
            try
            {
                using (MainForm form = NewMainForm())
                {
                    List<string> dialogs = Dialogs.Answer(() => Call(form, "reloadConfiguration"),
                        Dialogs.Result(DialogResult.Yes), Dialogs.Result(DialogResult.OK));

                    Assert.Contains("99.0.0.0", dialogs[0]);
                    // The download must match the repository's update.cab byte for byte.
                    Assert.Equal(File.ReadAllBytes(Path.Combine(Repository(), "stubs", "ErpStandIn", "files", "update.cab")), File.ReadAllBytes(cab));
                    Assert.Contains(StandIn.Requests(), line => line.Contains("DownloadHandler\tscanner=HH03\tevent=967"));
                }
            }
            finally
            {
                File.Delete(cab);
                RestoreConfig();
            }
        }

        [Fact]
        public void LogsGoUpByFtpAfterAFailure()
        {
            StandIn.Start();
            // A unique folder under StandIn.Folder serves as the FTP root, so files from other
            // runs cannot match.
            string folder = Path.Combine(StandIn.Folder, "ftp-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            int port = FreePort();
            // Starts a pyftpdlib FTP server on loopback with write access (-w), user wmdm,
            // password secret and the folder as its root.
            Process server = Process.Start(new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + port + " -w -u wmdm -P secret -d " + folder) { UseShellExecute = false, RedirectStandardError = true });
            string log = CommonFunctions.GetFileInAssemblyLocation("shell-test.log");
            UseConfigCopy("ftp", "127.0.0.1:" + port, "ftpu", "wmdm", "ftpp", "secret");
            try
            {
                File.WriteAllText(log, "a failure");
                // One stopwatch covers every wait: up to 10 s for the server to listen, then up to
                // 20 s in all for the upload and the flag.
                Stopwatch wait = Stopwatch.StartNew();
                while (!Listening(port) && wait.ElapsedMilliseconds < 10000) Thread.Sleep(100);

                // The test polls for the file afterwards, so the upload may finish after this call
                // returns.
                UploadLogsHelper.SetAutoSendFlagAndAttemptSend();

                while (!Directory.GetFiles(folder, "*shell-test.log").Any() && wait.ElapsedMilliseconds < 20000) Thread.Sleep(100);
                // Single fails unless exactly one uploaded file ends in shell-test.log.
                string uploaded = Directory.GetFiles(folder, "*shell-test.log").Single();
                Assert.Equal("a failure", File.ReadAllText(uploaded));
                Assert.StartsWith(DataServer.DeterminePdaHostName(), Path.GetFileName(uploaded));
                while (ConfigManager.Instance.GetValueAsBool(UploadLogsHelper.ConfigFTPAutoSend, true) && wait.ElapsedMilliseconds < 20000) Thread.Sleep(100);
                Assert.False(ConfigManager.Instance.GetValueAsBool(UploadLogsHelper.ConfigFTPAutoSend, true));
            }
            finally
            {
                // The server is killed only if it has not already exited.
                if (!server.HasExited) server.Kill();
                File.Delete(log);
                RestoreConfig();
            }
        }

        [Fact]
        public void MenuScanOpensTheMenuScreen()
        {
            StandIn.Start();
            using (MainForm form = LoadedMainForm())
            {
                int items = -1;
                // Scanning "menu" opens the big menu screen; the answer counts its icons and
                // closes it with Cancel.
                List<string> dialogs = Dialogs.Answer(() => Scan(form, "menu"),
                    menu => { items = Get<ListView>(Get<Control>(menu, "menuControl1"), "listView1").Items.Count; menu.DialogResult = DialogResult.Cancel; });

                Assert.Equal(10, items);
                Assert.StartsWith("WMDMBigMenuScreen", Assert.Single(dialogs));
            }
        }

        [Fact]
        public void AGreyedMenuIconStartsNothing()
        {
            StandIn.Start();
            // With scratchpad_enabled at 0 the scratchpad icon is shown greyed.
            UseConfigCopy("scratchpad_enabled", "0");
            try
            {
                using (MainForm form = LoadedMainForm())
                {
                    // Under Mono the icon list takes a selection only once it is shown.
                    form.Show();
                    Control menu = Get<Control>(form, "menuControl1");
                    ListView icons = Get<ListView>(menu, "listView1");
                    // The scratchpad icon is found by its Custom2, the number of
                    // MenuForm.Scratchpad.
                    icons.Items.Cast<ListViewItem>().Single(item => ((WMDMMenuItem)item.Tag).Custom2 == ((int)MenuForm.Scratchpad).ToString()).Selected = true;

                    // Activating the greyed icon opens no dialog at all.
                    Assert.Empty(Dialogs.Answer(() => Call(menu, "listView1_ItemActivate", icons, EventArgs.Empty)));
                }
            }
            finally
            {
                RestoreConfig();
            }
        }

        [Fact]
        public void ConfigurationBarcodesSetSaveAndReload()
        {
            StandIn.Start();
            string copy = UseConfigCopy();
            try
            {
                // The second argument false is passed to every getBarcode call here.
                ConfigurationBarcode plain = Assert.IsType<ConfigurationBarcode>(BarcodeFactory.getBarcode("%config%ftpu=scanner", false));
                // UpdateConfiguration returns false for a plain key=value and for a key with no
                // value, yet ftpu=scanner is found saved below, so false does not mean nothing was
                // set.
                Assert.False(plain.UpdateConfiguration());
                Assert.False(((ConfigurationBarcode)BarcodeFactory.getBarcode("%config%ftpu", false)).UpdateConfiguration());
                // The RLDKEY prefix is stripped: the value is saved under logo_height and the call
                // returns true.
                Assert.True(((ConfigurationBarcode)BarcodeFactory.getBarcode("%config%RLDKEYlogo_height=40", false)).UpdateConfiguration());
                // A whole CONFIG element of OPTION entries is taken in one barcode and returns
                // true.
                Assert.True(((ConfigurationBarcode)BarcodeFactory.getBarcode("%config%<CONFIG><OPTION key=\"company\" value=\"CRONUS 2\"/></CONFIG>", false)).UpdateConfiguration());
                Assert.True(((ConfigurationBarcode)BarcodeFactory.getBarcode("%config%RELOAD", false)).UpdateConfiguration());

                string saved = File.ReadAllText(copy);
                Assert.Contains("key=\"ftpu\" value=\"scanner\"", saved);
                Assert.Contains("key=\"logo_height\" value=\"40\"", saved);
                Assert.Contains("key=\"company\" value=\"CRONUS 2\"", saved);
            }
            finally
            {
                RestoreConfig();
            }
        }

        [Fact]
        public void ServerDownShowsTheErrorDialogAndTryAgainLoads()
        {
            StandIn.Start();
            string webService = ConfigManager.Instance.GetValue("webservice");
            // The webservice is pointed at a free port where nothing listens, so loading the
            // configuration fails; the working address is kept above for the retry.
            UseConfigCopy("webservice", "http://127.0.0.1:" + FreePort() + "/wmdm/EventManager.asmx");
            try
            {
                using (MainForm form = NewMainForm())
                {
                    List<string> dialogs = Dialogs.Answer(() => Call(form, "reloadConfiguration"), error =>
                    {
                        // The working address is written back before Try again, so the retry loads
                        // from the server.
                        ConfigManager.Instance.SetValueInConfigFile("webservice", webService);
                        Get<Button>(error, "tryAgainButton").PerformClick();
                    });

                    // The error form is the only dialog, so the retry succeeded without opening it
                    // again.
                    Assert.StartsWith("ConfigurationErrorForm", Assert.Single(dialogs));
                    Assert.Contains("The configuration could not be loaded.", dialogs[0]);
                    Assert.True(ConfigManager.Instance.IsLoadedFromNav);
                }
            }
            finally
            {
                RestoreConfig();
            }
        }

        /// <summary>
        /// A main screen whose configuration is loaded, as after the program's start.
        /// </summary>
        static MainForm LoadedMainForm()
        {
            MainForm form = NewMainForm();
            Assert.Empty(Dialogs.Answer(() => Call(form, "reloadConfiguration")));
            return form;
        }

        /// <summary>
        /// The main screen as the program builds it, which counts as running from its start (a form made otherwise
        /// takes itself for the designer's and skips its set-up).
        /// </summary>
        static MainForm NewMainForm()
        {
            // The flag is static; finally puts back its former value so it is not left set for
            // other tests.
            bool running = ConfigManager.IsApplicationRunning;
            ConfigManager.IsApplicationRunning = true;
            try
            {
                return new MainForm();
            }
            finally
            {
                ConfigManager.IsApplicationRunning = running;
            }
        }

        /// <summary>
        /// A scan as the wedge scanner types it: prefix, text, suffix.
        /// </summary>
        internal static void Scan(EnvironmentAwareForm form, string barcode)
        {
            // Each character of prefix, barcode and suffix goes through KeyEventManager as one key
            // press, so the form's own barcode detection assembles the scan.
            foreach (char key in ConfigManager.Instance.GetBarcodePrefix() + barcode + ConfigManager.Instance.GetBarcodeSuffix())
            {
                form.KeyEventManager.KeyPressEvent(form, new KeyPressEventArgs(key));
            }
        }

        /// <summary>
        /// An answer run after the helper's tick, for an answer whose closing opens a dialog of its own (closing runs at
        /// once, inside the tick, and the helper's timer does not tick again until the tick returns).
        /// </summary>
        static Action<Form> Later(Action<Form> answer)
        {
            // BeginInvoke queues the answer on the message loop, so it runs after the tick returns
            // and a dialog it opens can be answered by the helper's next tick.
            return dialog => dialog.BeginInvoke((MethodInvoker)(() => answer(dialog)));
        }

        /// <summary>
        /// Answers a dialog that was answered once and stays open, when it comes back to the top (the shared helper
        /// answers each dialog once), from a timer of its own; returns at once.
        /// </summary>
        static void Again(Form dialog, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                // Waits until the dialog is again the last visible modal form; a disposed dialog
                // stops the timer without an answer.
                if (!dialog.IsDisposed && Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal && form.Visible) != dialog) return;
                timer.Stop();
                timer.Dispose();
                if (!dialog.IsDisposed) answer(dialog);
            };
            timer.Start();
        }

        static T Get<T>(object owner, string name)
        {
            // Private members declared on a base class are not found through the derived type, so
            // each base type is searched in turn, fields before properties at each level.
            for (Type type = owner.GetType(); null != type; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (null != field) return (T)field.GetValue(owner);
                PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (null != property) return (T)property.GetValue(owner, null);
            }
            // Reaching object without a match throws, naming the owner's type and the member.
            throw new MissingMemberException(owner.GetType().Name, name);
        }

        static void Call(object owner, string method, params object[] arguments)
        {
            // The method is looked up by name alone, so an overloaded name makes GetMethod throw
            // AmbiguousMatchException.
            owner.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(owner, arguments);
        }

        /// <summary>
        /// Points the settings at a copy of the tests' Config.xml with the given key/value pairs changed; returns its path.
        /// </summary>
        static string UseConfigCopy(params string[] keyValues)
        {
            // A unique name keeps each test's copy apart.
            string copy = Path.Combine(StandIn.Folder, "Config-" + Guid.NewGuid().ToString("N") + ".xml");
            File.Copy(Path.Combine(StandIn.Folder, ConfigManager.ExpectedConfigName), copy);
            ConfigManager.Instance.ConfigFileFullPath = copy;
            ConfigManager.Instance.ReloadConfigurationFile();
            // Arguments are read in pairs, key at the even index and value after it; an odd count
            // throws at the last key.
            for (int i = 0; i < keyValues.Length; i += 2) ConfigManager.Instance.SetValueInConfigFile(keyValues[i], keyValues[i + 1]);
            // Saving then reloading makes the settings read back as they stand in the copy.
            ConfigManager.Instance.SaveXML();
            ConfigManager.Instance.ReloadConfigurationFile();
            return copy;
        }

        static void RestoreConfig()
        {
            ConfigManager.Instance.ConfigFileFullPath = Path.Combine(StandIn.Folder, ConfigManager.ExpectedConfigName);
            ConfigManager.Instance.ReloadConfigurationFile();
            // Loading from the server again undoes values that tests changed in memory, such as
            // the company set by a configuration barcode.
            ConfigManager.Instance.LoadFromNAV();
            UserManager.LogOut();
        }

        static string Repository()
        {
            // The repository root is three folders above the test assembly's base directory.
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", ".."));
        }

        static int FreePort()
        {
            // Port 0 lets the system pick a free loopback port, which is read back and released
            // for the caller.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static bool Listening(int port)
        {
            try
            {
                // A connection that opens means the port is listening; a SocketException means it
                // is not yet.
                using (new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }
    }
}
