/*
 * Shows the device's stored settings on a set of tabs, lets the user edit them, and writes them
 * back when the form closes. The constructor calls setControlsFromValues, which reads each key
 * from the ConfigManager singleton into a control. Scanned configuration barcodes can then
 * overwrite some of those controls. On close, OnClosing asks whether to save; on Yes it calls
 * setConfiguration, which writes the controls back under the same keys, and then SaveXML. The
 * controls themselves hold the edited values, and the string properties read and write the text
 * boxes directly.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Troubleshoot;
using Welmefen.Mobile.UI;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Config {

    /// <summary>
    /// Overrides OnBarcodeEntered from WMDMStandardFormBase so that scans reach this form while it
    /// is open, and OnClosing so that every close goes through the save prompt.
    /// </summary>
    public class ConfigurationForm : WMDMStandardFormBase {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TabPage tabSystem;
        private System.Windows.Forms.TabControl tcConfigTabs;
        private System.Windows.Forms.TabPage tabLogins;
        private System.Windows.Forms.TabPage tabPageAdv;
        private System.Windows.Forms.TabPage tabMisc;
        private System.Windows.Forms.OpenFileDialog chooseItemPictureFolderDialog;
        /// <summary>
        /// Its Click handler only sets DialogResult to OK. On a form shown with ShowDialog that
        /// closes the form, so the save prompt in OnClosing decides what is kept.
        /// </summary>
        public MenuItem closeMenuItem;
        private TabPage tabLanguage;
        private Label lblCultureInstructions;
        private ComboBox decimalCultureComboBox;
        private TabPage tabDevice;
        private TabPage tabBarcode;
        private CheckBox removeNonPrintableCheckbox;
        private TabPage tabNetwork;
        private Panel networkDataPanel;
        private Label networkDataLabel;
        private CheckBox usePrefix;
        private TextBox keystrokeInterval;
        private Label lbKeystrokeInterval;

        #region "Custom config properties"

        /// <summary>
        /// The URL of the NAV WebService on our LAN/PDAs.
        /// </summary>
        public string WebServiceURL {
            // The getter returns whatever is typed in the box at that moment, not the stored
            // value. setConfiguration saves through this getter, so unsaved edits and barcode
            // scans are what get written.
            get { return edtWebService.Text; }
            set { edtWebService.Text = value; }
        }

        /// <summary>
        /// The URL of the NAV Web Service on our public/internet WAN
        /// This URL is not used by many since it is really only applicable to domains that
        /// use Active Directory and where the NAV is outside a firewall.
        /// </summary>
        public string NavSoapURL {
            get { return optionalNavSoapTextbox.Text; }
            set { optionalNavSoapTextbox.Text = value; }
        }

        /// <summary>
        /// This is the name of the company that the WAN/LAN URLs are pointing to.  The system retrieves
        /// objects specific to this Company name.
        /// </summary>
        public string CompanyName {
            get { return edtCompanyName.Text; }
            set { edtCompanyName.Text = value; }
        }

        /// <summary>
        /// A unique ID for this PDA.
        /// </summary>
        public string PDA {
            get {
                return edtPDA.Text;
            }
            set {
                edtPDA.Text = value;
            }
        }

        /// <summary>
        /// The username we'll use for the NAV login
        /// </summary>
        public string UserName {
            get { return edtUserName.Text; }
            set { edtUserName.Text = value; }
        }

        /// <summary>
        /// The password we'll supply for the NAV login
        /// </summary>
        public string UserPassword {
            get { return edtUserPassword.Text; }
            set { edtUserPassword.Text = value; }
        }

        /// <summary>
        /// The domain we'll pass for the NAV login
        /// </summary>
        public string UserDomain {
            get { return edtUserDomain.Text; }
            set { edtUserDomain.Text = value; }
        }

        /// <summary>
        /// Prefix used by the barcode scanners.
        /// </summary>
        public string BarcodePrefix { get; set; }

        /// <summary>
        /// Suffix used by the barcode scanner.
        /// </summary>
        public string BarcodeSuffix { get; set; }

        #endregion
        /// <summary>
        /// Holds the pda_id key. Barcodes keyed either pda_id or pda_config both land here, but it
        /// is only ever saved back as pda_id.
        /// </summary>
        private TextBox edtPDA;
        private Label label1;
        private Button browseIEButton;
        private Button pasteWSButton;
        private Button copyWSButton;
        private TextBox edtWebService;
        private Label lblWebService;
        private Button pasteCMPButton;
        private Button copyCMPButton;
        private TextBox edtCompanyName;
        private Label lblCompanyName;
        private TextBox edtUserPassword;
        private Label label3;
        private TextBox edtUserName;
        private Label label4;
        private Panel panel4;
        /// <summary>
        /// SelectedIndex is the UserManager.LoginMode value cast to int, so the three designer
        /// items must stay in enum order. Any change of index, including the ones made in code,
        /// clears the three credential boxes.
        /// </summary>
        private ComboBox cmbLoginMethod;
        private Label label2;
        private TextBox edtUserDomain;
        private Label label5;
        private Panel panel9;
        private Label label7;
        private Label label6;
        private Label label11;
        private Label label10;
        private Label label9;
        private TextBox ftpPasswordTextBox;
        private TextBox ftpUserTextBox;
        private TextBox ftpHostTextBox;
        private Label label8;
        private Button webTestSOAPButton;
        private Button pasteSoapButton;
        private Button copySoapButton;
        private TextBox optionalNavSoapTextbox;
        private CheckBox cbSaveItemPictureLocal;
        private Panel panel13;
        private Button defaultPictureButton;
        private Button browseImageFolderButton;
        private Button pasteItemPictureButton;
        private Button copyItemPictureButton;
        private TextBox itemPictureFoldertextBox;
        private Label label12;
        private Panel panel14;
        private CheckBox cbAutoScale;
        private CheckBox cbAlwaysMaximize;
        private Label label14;
        private ComboBox screenTypeDropdown;
        private Label lblScreenScaling;
        private ComboBox screenModeDropdown;
        private Label lblYScale;
        private ComboBox yscaleOverrideDropdown;
        private Label lblXScale;
        private ComboBox xscaleOverrideDropdown;
        private Label label13;
        private Panel panel19;
        private Label label15;
        /// <summary>
        /// The designer sets Increment 3000 and Maximum 99999999 and leaves Minimum at the
        /// control's default. The value is cast to int when saved.
        /// </summary>
        private NumericUpDown networkTimeoutControl;
        private Panel panel3;
        private TextBox tbSuffix;
        private TextBox tbPrefix;
        private Label lbSuffix;
        private Label lbPrefix;
        private Label DecimalPlacesLabel;
        private ComboBox DecimalPlacesCombo;
        private Label label16;
        /// <summary>
        /// The designer limits this box to 1..16 through MinValue and MaxValue. It is read and
        /// written through IntValue under the stack_size key.
        /// </summary>
        private WelmefenNumericTextBox tbStackSize;
        private Label label17;

        #region Constructor

        /// <summary>
        /// The finally block restores the default cursor even if building or filling the controls
        /// throws.
        /// </summary>
        public ConfigurationForm() {
            try {
                CommonFunctions.ShowWaitCursor();
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                // Must run after InitializeComponent, because every control it fills is created
                // there.
                setControlsFromValues();
            }
            finally {
                CommonFunctions.ShowDefaultCursor();
            }
        }

        #endregion

        #region Misc Functions

        /// <summary>
        /// Use the current ConfigManager object to set our controls from our variable properties generated from
        /// the existing config values.
        /// </summary>
        private void setControlsFromValues() {
            ConfigManager c = ConfigManager.Instance;

            // A stored value that cannot be read is only logged and leaves just its own control at
            // the designer default: each step that can fail has its own try block (the stack size,
            // read last, has the outer one), so a failure there does not stop the rest.
            try {
                WebServiceURL = c.GetValue("webservice");
                CompanyName = c.GetValue("company");
                PDA = c.GetValue("pda_id");
                try {
                    // Falls back to LoginMode.NONE when the key is absent. The result is applied
                    // only when it is below the item count: with three items a stored 2 selects
                    // the third entry, while a stored 3 is skipped and the designer selection
                    // stays.
                    int loginMode = c.GetValueAsInt("login_mode",
                        Convert.ToInt32(UserManager.LoginMode.NONE)
                    );

                    if (loginMode < cmbLoginMethod.Items.Count) {
                        cmbLoginMethod.SelectedIndex = loginMode;
                    }
                }
                catch (Exception ex) {
                    Loggy.LogError(ex);
                }
                // These three assignments must follow the login-mode selection. Setting
                // SelectedIndex raises cmbLoginMethod_SelectedIndexChanged, which empties these
                // boxes, so filling them earlier would lose the stored credentials.
                UserName = c.GetValue("default_user");
                UserPassword = c.GetValue("default_password");
                UserDomain = c.GetValue("default_domain");
                NavSoapURL = c.GetValue("navsoap");
                ftpHostTextBox.Text = c.GetValue("ftp");
                ftpUserTextBox.Text = c.GetValue("ftpu");
                ftpPasswordTextBox.Text = c.GetValue("ftpp");
                cbSaveItemPictureLocal.Checked = c.GetSaveItemPictureChecked();
                itemPictureFoldertextBox.Text = c.GetItemPictureFolder();
                try {
                    DecimalPlacesCombo.Text = c.GetDecimalPlaces().ToString();
                }
                catch (Exception ex) {
                    Loggy.LogError(ex);
                }

                // On Windows CE the culture list is neither filled nor selected, so its Text stays
                // as the designer resources left it. Saving then leaves the three format keys as
                // stored.
                if (Environment.OSVersion.Platform == PlatformID.WinCE) {
                    this.decimalCultureComboBox.Enabled = false;
                } else {
                    // Off CE the list is rebuilt with exactly four culture names. The stored
                    // culture's Name becomes the Text, for example "fr-CA", and setConfiguration
                    // later writes that same Text to all three format keys.
                    this.decimalCultureComboBox.Items.Clear();
                    decimalCultureComboBox.Items.Add("en-US");
                    decimalCultureComboBox.Items.Add("fr-CA");
                    decimalCultureComboBox.Items.Add("es-MX");
                    decimalCultureComboBox.Items.Add("es-ES");
                    try {
                        System.Globalization.CultureInfo ci = c.GetSpecificDecimalCulture();
                        if (ci != null) {
                            this.decimalCultureComboBox.Text = ci.Name;
                        }
                    }
                    catch (Exception ex) {
                        Loggy.LogError(ex);
                    }
                }


                //
                // Scaling Parameters.
                try {
                    // Each enum is turned into an index, so the dropdown items must follow the
                    // enum order. An index out of range throws, and because both dropdowns share
                    // one try block, a failure on the scaling mode also leaves the screen type
                    // unset.
                    SOLRIFEN.WMDM.Common.Config.ScalingMode MyScale = c.GetScreenScalingMode();
                    screenModeDropdown.SelectedIndex = Convert.ToInt32(MyScale);

                    SOLRIFEN.WMDM.Common.Config.ScreenType MyType = c.GetDeviceScreenType(true);
                    screenTypeDropdown.SelectedIndex = Convert.ToInt32(MyType);
                }
                catch (Exception ex) {
                    Loggy.LogError(ex);
                }

                //
                // Overrides - Populate even if the override is turned off -- simplest to do.
                //
                try {
                    // Values go into Text rather than SelectedIndex, so a stored scale that is not
                    // one of the eight designer items still shows. setConfiguration saves the Text
                    // back unchanged.
                    this.xscaleOverrideDropdown.Text = Convert.ToString(c.GetScreenScalingX());
                    this.yscaleOverrideDropdown.Text = Convert.ToString(c.GetScreenScalingY());
                }
                catch (Exception ex) {
                    Loggy.LogError(ex);
                }

                this.cbAlwaysMaximize.Checked = c.GetIsAlwaysMaximized();
                this.cbAutoScale.Checked = c.GetPerformAutoScaling();

                //
                // Barcoding
                removeNonPrintableCheckbox.Checked = c.GetIgnoreNonPrintableCharacters();
                // The dependent controls are not updated by this assignment. The two calls below
                // bring the keystroke box and the prefix and suffix boxes in line with the loaded
                // checkbox state.
                usePrefix.Checked                   = c.GetUsePrefix();
                try {
                    keystrokeInterval.Text          = Convert.ToString(c.GetKeystrokeInterval());
                }
                catch (Exception ex) {
                    Loggy.LogError(ex);
                }

                // Runs after the interval text is loaded, so a box that ends up disabled still
                // shows the stored interval.
                setKeyStrokenInterval();

                setPrefixAndSuffix();


                // NumericUpDown throws when Value lies outside Minimum..Maximum (designer maximum
                // 99999999).
                try {
                    networkTimeoutControl.Value = c.GetNetworkTimeout();
                }
                catch (Exception ex) {
                    Loggy.LogError(ex);
                }


                //
                // Networking
                try {
                    StringBuilder sb = new StringBuilder();

                    // BuildCurrentNetworkDetails appends a description of the current network to
                    // the builder. On any failure the label keeps its designer text, and nothing
                    // is logged.
                    SupportHelper.BuildCurrentNetworkDetails(sb);
                    networkDataLabel.Text = sb.ToString();
                }
                catch {
                    // Ignore.
                }


                tbStackSize.IntValue = c.GetStackSize();
            }
            catch (Exception e) {
                Loggy.LogError(e);
            }
        }

        /// <summary>
        /// The barcode argument is not used; the scan is parsed again from
        /// KeyEventManager.LastScannedBarcodeWithCase. Scans that do not parse to a
        /// ConfigurationBarcode are ignored apart from logging. Any exception, such as a
        /// non-numeric or out-of-range login_mode value, is shown to the user through ShowError
        /// rather than logged.
        /// </summary>
        public override void OnBarcodeEntered(Object sender, string barcode) {
            try {
                Barcode barcodeObj = BarcodeFactory.getBarcode(KeyEventManager.LastScannedBarcodeWithCase);

                if (barcodeObj != null) {
                    Loggy.LogBarcode(barcodeObj);

                    if (barcodeObj is ConfigurationBarcode) {
                        ConfigurationBarcode configurationBarcode = barcodeObj as ConfigurationBarcode;

                        switch (configurationBarcode.KeySetting) {
                            case "webservice":
                                edtWebService.Text = configurationBarcode.ValueSetting;
                                break;

                            case "pda_id":
                            case "pda_config":
                                edtPDA.Text = configurationBarcode.ValueSetting;
                                break;

                            case "company":
                                edtCompanyName.Text = configurationBarcode.ValueSetting;
                                break;

                            case "default_user":
                                edtUserName.Text = configurationBarcode.ValueSetting;
                                break;

                            case "default_password":
                                edtUserPassword.Text = configurationBarcode.ValueSetting;
                                break;

                            case "default_domain":
                                edtUserDomain.Text = configurationBarcode.ValueSetting;
                                break;

                            case "login_mode":
                                // Changing the index triggers the handler that clears user,
                                // password and domain. Scanned in the order user, password, then
                                // login_mode, the earlier scans are wiped, so login_mode has to be
                                // scanned first.
                                cmbLoginMethod.SelectedIndex = Convert.ToInt32(configurationBarcode.ValueSetting);
                                break;

                            default:
                                // A key not matched above only shows a message naming the key and
                                // value, and no control changes.
                                MessageBox.Show(string.Format("Not sure how to handle setting {0} with a value of {1}",
                                    configurationBarcode.KeySetting,
                                    configurationBarcode.ValueSetting)
                                );
                                break;
                        }

                        // Repaints the form so the value just written is visible at once.
                        this.Refresh();
                    }
                }
            }
            catch (Exception ex) {
                HelperFunctions.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Saves the configuration(s)
        /// </summary>
        private void setConfiguration() {
            // Writes each control back under the key it was loaded from. OnClosing follows this
            // with SaveXML to persist the result. The non-FTP writes are not guarded, so an
            // exception here reaches OnClosing before SaveXML runs.
            ConfigManager c = ConfigManager.Instance;

            c.SetValueInConfigFile("webservice", this.WebServiceURL);
            c.SetValueInConfigFile("company", this.CompanyName);
            c.SetValueInConfigFile("pda_id", this.PDA);
            c.SetValueInConfigFile("default_user", this.UserName);
            c.SetValueInConfigFile("default_password", this.UserPassword);
            c.SetValueInConfigFile("default_domain", this.UserDomain);
            // With nothing selected this writes -1. When loaded again, -1 passes the count check
            // and leaves the combo with no selection.
            c.SetValueInConfigFile("login_mode", this.cmbLoginMethod.SelectedIndex);
            c.SetValueInConfigFile("navsoap", this.NavSoapURL);
            // Boolean.ToString gives "True" or "False".
            c.SetValueInConfigFile("picture_on_device", cbSaveItemPictureLocal.Checked.ToString());
            c.SetValueInConfigFile("item_picture_folder", itemPictureFoldertextBox.Text);
            // Saved as the combo's Text, so a typed value is stored as typed.
            c.SetValueInConfigFile("decimal_places", DecimalPlacesCombo.Text);

            //
            // We had to add the following defensive code to get config.exe updated on the pock
            //     pc when the config.exe is installed for the first time on older versions of the pocket software
            //     Specifically, we saw the application bomb on the save when the ftpHost control is unknown
            //     since the XML does not have that control yet.
            //     Safest to try, and then log
            try {
                c.SetValueInConfigFile("ftp", ftpHostTextBox.Text);
                c.SetValueInConfigFile("ftpu", ftpUserTextBox.Text);
                c.SetValueInConfigFile("ftpp", ftpPasswordTextBox.Text);
            }
            catch (Exception exc) {
                Loggy.LogError(exc);
            }

            if (Environment.OSVersion.Platform != PlatformID.WinCE) {
                c.SetValueInConfigFile("decimal_format", this.decimalCultureComboBox.Text);
                c.SetValueInConfigFile("double_format", this.decimalCultureComboBox.Text);
                c.SetValueInConfigFile("datetime_format", this.decimalCultureComboBox.Text);
            }

            // An index of -1 means nothing is selected, and in that case the stored key is left as
            // it was instead of being overwritten.
            if (screenModeDropdown.SelectedIndex >= 0) {
                c.SetValueInConfigFile("scaling_mode", screenModeDropdown.SelectedIndex);
            }

            if (screenTypeDropdown.SelectedIndex >= 0) {
                c.SetValueInConfigFile("screentype", screenTypeDropdown.SelectedIndex);
            }

            c.SetValueInConfigFile("always_maximize", Convert.ToString(cbAlwaysMaximize.Checked));
            c.SetValueInConfigFile("doautoscale", Convert.ToString(cbAutoScale.Checked));

            // The override scales are saved on every close, even when overriding is off, mirroring
            // how they are loaded.
            c.SetValueInConfigFile("xscale", this.xscaleOverrideDropdown.Text);
            c.SetValueInConfigFile("yscale", this.yscaleOverrideDropdown.Text);

            //
            // Barcodes.
            c.SetIgnoreNonPrintableCharacters(removeNonPrintableCheckbox.Checked);

            c.SetValueInConfigFile("barcode_useprefix",          usePrefix.Checked.ToString());
            // The interval text is saved as typed; this method does not check that it is a number.
            c.SetValueInConfigFile("barcode_keystroke_interval", keystrokeInterval.Text);
        
            // The cast drops any fraction, so 3000.0 is saved as "3000".
            c.SetValueInConfigFile("network_timeout", ((int)networkTimeoutControl.Value).ToString());

            // Trim means " # " is saved as "#". With usePrefix unchecked, the boxes hold "<" and
            // ">" from setPrefixAndSuffix, and those defaults are what get saved.
            c.SetValueInConfigFile("barcode_prefix",      tbPrefix.Text.Trim());
            c.SetValueInConfigFile("barcode_suffix",      tbSuffix.Text.Trim());

            c.SetValueInConfigFile("stack_size",          tbStackSize.IntValue);


        }

        #endregion

        #region "User-Interface"

        /// <summary>
        /// The copy and paste handlers for these fields log clipboard failures rather than showing
        /// them.
        /// </summary>
        private void copyWSButton_Click(object sender, EventArgs e) {
            try {
                Clipboard.SetDataObject(edtWebService.Text);
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        private void copyCMPButton_Click(object sender, EventArgs e) {
            try {
                Clipboard.SetDataObject(edtCompanyName.Text);
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        private void pasteWSButton_Click(object sender, EventArgs e) {
            try {
                IDataObject obj = Clipboard.GetDataObject();

                if(obj != null) {
                    // Asks for text with conversion allowed. When the clipboard holds no text,
                    // GetData returns null and Convert.ToString turns it into an empty string, so
                    // the field is cleared.
                    edtWebService.Text = Convert.ToString(obj.GetData("text", true));
                }
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        private void pasteCMPButton_Click(object sender, EventArgs e) {
            try {
                IDataObject obj = Clipboard.GetDataObject();
                if (obj != null) {
                    edtCompanyName.Text = Convert.ToString(obj.GetData("text", true));
                }
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        /// <summary>
        /// If browse IE button is clicked try launching IE with what is in the webservice edit box
        /// </summary>
        private void browseIEButton_Click(object sender, EventArgs e) {
            try {
                // Passes the URL text to the shell with no arguments, so the system's handler for
                // that address opens it. A failure to start is only logged.
                System.Diagnostics.Process.Start(edtWebService.Text, string.Empty);
            }
            catch(Exception error) {
                Loggy.LogError(error);
            }
        }

        /// <summary>
        /// Runs for every index change, including those made while loading and by barcodes. The
        /// credential boxes stay enabled for every mode except NONE.
        /// </summary>
        private void cmbLoginMethod_SelectedIndexChanged(object sender, EventArgs e) {
            UserManager.LoginMode _loginMode = (UserManager.LoginMode)cmbLoginMethod.SelectedIndex;
            edtUserName.Text = string.Empty;
            edtUserPassword.Text = string.Empty;
            edtUserDomain.Text = string.Empty;

            edtUserName.Enabled = ( _loginMode != UserManager.LoginMode.NONE );
            edtUserPassword.Enabled = edtUserName.Enabled;
            edtUserDomain.Enabled = edtUserName.Enabled;
        }

        /// <summary>
        /// Tries launching the browser with what is in the NAV SOAP edit box
        /// </summary>
        private void webTestSOAPButton_Click(object sender, EventArgs e) {
            try {
                System.Diagnostics.Process.Start(optionalNavSoapTextbox.Text, string.Empty);
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        /// <summary>
        /// Copies text to the clipboard from the NAV SOAP textbox
        /// </summary>
        private void copySoapButton_Click(object sender, EventArgs e) {
            Clipboard.SetDataObject(optionalNavSoapTextbox.Text);
        }

        /// <summary>
        /// Pastes what's in the clipboard to the text field
        /// </summary>
        private void pasteSoapButton_Click(object sender, EventArgs e) {
            // As with the other paste buttons, a clipboard with no text clears the field.
            IDataObject obj = Clipboard.GetDataObject();
            if (obj != null) {
                optionalNavSoapTextbox.Text = Convert.ToString(obj.GetData("text", true));
            }

        }

        private void browseImageFolderButton_Click(object sender, EventArgs e) {
            // The browser opens at the current path, and the box changes only when the user
            // confirms with OK. The form is disposed either way.
            FolderBrowserForm oFolderBrowserForm = new FolderBrowserForm(itemPictureFoldertextBox.Text);
            if (DialogResult.OK == oFolderBrowserForm.ShowEnvironmentAwareDialog(this)) {
                itemPictureFoldertextBox.Text = oFolderBrowserForm.SelectedPath;
            }
            oFolderBrowserForm.Dispose();
            oFolderBrowserForm = null;
        }

        private void copyItemPictureButton_Click(object sender, EventArgs e) {
            try {
                Clipboard.SetDataObject(itemPictureFoldertextBox.Text);
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        private void pasteItemPictureButton_Click(object sender, EventArgs e) {
            try {
                IDataObject obj = Clipboard.GetDataObject();
                if (obj != null) {
                    itemPictureFoldertextBox.Text = Convert.ToString(obj.GetData("text", true));
                }
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }

        private void closeMenuItem_Click(object sender, EventArgs e) {
            try {
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }
        }


        private void defaultPictureButton_Click(object sender, EventArgs e) {
            try {
                // Fills in ConfigManager's default folder. It is only saved when the form closes
                // with Yes.
                itemPictureFoldertextBox.Text = ConfigManager.Instance.GetDefaultPictureFolder();
            }
            catch (Exception error) {
                Loggy.LogError(error);
            }

        }

        /// <summary>
        /// Yes or OK saves and closes with DialogResult OK. No closes with Cancel and writes
        /// nothing. Cancel sets e.Cancel so the form stays open. Any other result lets the close go
        /// ahead without saving, and base.OnClosing is called in every case.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            DialogResult dr = HelperFunctions.ShowYesNoCancel("Do you wish to save your settings?");

            if (dr == DialogResult.Yes || dr == DialogResult.OK) {
                // The controls must be copied into ConfigManager before SaveXML, or the file would
                // hold the values read at load.
                setConfiguration();

                // Save it to disk.
                ConfigManager.Instance.SaveXML();

                this.DialogResult = DialogResult.OK;
            }
            else if (dr == DialogResult.No) {
                this.DialogResult = DialogResult.Cancel;
            }
            else if (dr == DialogResult.Cancel) {
                e.Cancel = true;
            }

            base.OnClosing(e);
        }


        #endregion

        /// <summary>
        /// Checking the box reloads the stored prefix and suffix, so anything typed in those boxes
        /// earlier in the session is replaced.
        /// </summary>
        private void usePrefix_Click(Object sender, EventArgs e) {
            try {
                setPrefixAndSuffix();
                setKeyStrokenInterval();
            }
            catch (Exception ex) {
                Loggy.LogError(ex);
            }
        }

        /// <summary>
        /// When checked, the boxes are enabled and filled from ConfigManager; when unchecked, they
        /// are disabled and set to "&lt;" and "&gt;". An empty stored value also falls back to
        /// "&lt;" or "&gt;": for example, a stored prefix of "" becomes "&lt;". Each Text
        /// assignment raises TextChanged, so checkPrefixAndSuffix runs partway through and reports
        /// an error if the stored prefix equals the stored suffix.
        /// </summary>
        private void setPrefixAndSuffix() {
            ConfigManager c = ConfigManager.Instance;

            if (usePrefix.Checked) {
                tbPrefix.Enabled = true;
                tbSuffix.Enabled = true;

                tbPrefix.Text = c.GetBarcodePrefix();
                tbSuffix.Text = c.GetBarcodeSuffix();
            }
            else {
                tbPrefix.Enabled = false;
                tbSuffix.Enabled = false;

                tbPrefix.Text = "<";
                tbSuffix.Text = ">";
            }
            
            if(string.IsNullOrEmpty(tbPrefix.Text)) {
                tbPrefix.Text = "<";
            }

            if(string.IsNullOrEmpty(tbSuffix.Text)) {
                tbSuffix.Text = ">";
            }

            // These properties change only here, not when the user types. setConfiguration saves
            // from the text boxes instead.
            BarcodePrefix = tbPrefix.Text;
            BarcodeSuffix = tbSuffix.Text;
        }

        /// <summary>
        /// The keystroke interval can be edited only while prefix mode is off; the two settings are
        /// mutually exclusive on screen.
        /// </summary>
        private void setKeyStrokenInterval() {
            if (usePrefix.Checked) {
                keystrokeInterval.Enabled = false;
            }
            else {
                keystrokeInterval.Enabled = true;
            }
        }

        private void tbPrefix_TextChanged(object sender, EventArgs e) {
            checkPrefixAndSuffix();
        }

        private void tbSuffix_TextChanged(object sender, EventArgs e) {
            checkPrefixAndSuffix();
        }

        /// <summary>
        /// The two boxes are compared case-sensitively and only when both are non-empty. When they
        /// match, the error is shown and only the focused box is reset. For example, typing "&lt;"
        /// as the suffix while the prefix is "&lt;" resets the suffix to "&gt;". If neither box has
        /// focus, both keep their text.
        /// </summary>
        private void checkPrefixAndSuffix() {
            try {
                if (!string.IsNullOrEmpty(tbPrefix.Text) &&
                    !string.IsNullOrEmpty(tbSuffix.Text) &&
                    tbPrefix.Text.Equals(tbSuffix.Text)) {

                    HelperFunctions.ShowError(resn.same_prefix_suffix);

                    if (tbPrefix.Focused){
                        tbPrefix.Text = "<";
                    }
                    else {
                        if (tbSuffix.Focused) {
                            tbSuffix.Text = ">";
                        }
                    }
                }
            }
            catch (Exception ex){
                Loggy.LogError(ex);
            }
        }

        private void edtQuantity_GotFocus(object sender, EventArgs e) {

        }

        private void edtQuantity_TextChanged(object sender, EventArgs e) {

        }

        private void edtQuantity_KeyDown(object sender, KeyEventArgs e) {

        }

        private void numericTextBox_TextChanged(object sender, System.EventArgs e) {

        }

        private void frmInputQty_KeyDown(object sender, KeyEventArgs e) {

        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // The components container is disposed only on an explicit dispose, while base.Dispose
            // runs in both cases.
            if( disposing ) {
                if(components != null) {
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
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigurationForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.closeMenuItem = new System.Windows.Forms.MenuItem();
            this.tabSystem = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.copyCMPButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.edtPDA = new System.Windows.Forms.TextBox();
            this.lblWebService = new System.Windows.Forms.Label();
            this.edtWebService = new System.Windows.Forms.TextBox();
            this.copyWSButton = new System.Windows.Forms.Button();
            this.pasteWSButton = new System.Windows.Forms.Button();
            this.browseIEButton = new System.Windows.Forms.Button();
            this.pasteCMPButton = new System.Windows.Forms.Button();
            this.edtCompanyName = new System.Windows.Forms.TextBox();
            this.lblCompanyName = new System.Windows.Forms.Label();
            this.tcConfigTabs = new System.Windows.Forms.TabControl();
            this.tabLogins = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.cmbLoginMethod = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.edtUserName = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.edtUserPassword = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.edtUserDomain = new System.Windows.Forms.TextBox();
            this.tabPageAdv = new System.Windows.Forms.TabPage();
            this.panel9 = new System.Windows.Forms.Panel();
            this.label8 = new System.Windows.Forms.Label();
            this.ftpHostTextBox = new System.Windows.Forms.TextBox();
            this.ftpUserTextBox = new System.Windows.Forms.TextBox();
            this.ftpPasswordTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.optionalNavSoapTextbox = new System.Windows.Forms.TextBox();
            this.copySoapButton = new System.Windows.Forms.Button();
            this.pasteSoapButton = new System.Windows.Forms.Button();
            this.webTestSOAPButton = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tabMisc = new System.Windows.Forms.TabPage();
            this.panel13 = new System.Windows.Forms.Panel();
            this.cbSaveItemPictureLocal = new System.Windows.Forms.CheckBox();
            this.defaultPictureButton = new System.Windows.Forms.Button();
            this.browseImageFolderButton = new System.Windows.Forms.Button();
            this.pasteItemPictureButton = new System.Windows.Forms.Button();
            this.copyItemPictureButton = new System.Windows.Forms.Button();
            this.itemPictureFoldertextBox = new System.Windows.Forms.TextBox();
            this.label12 = new System.Windows.Forms.Label();
            this.tabLanguage = new System.Windows.Forms.TabPage();
            this.DecimalPlacesCombo = new System.Windows.Forms.ComboBox();
            this.DecimalPlacesLabel = new System.Windows.Forms.Label();
            this.decimalCultureComboBox = new System.Windows.Forms.ComboBox();
            this.lblCultureInstructions = new System.Windows.Forms.Label();
            this.tabDevice = new System.Windows.Forms.TabPage();
            this.panel14 = new System.Windows.Forms.Panel();
            this.label17 = new System.Windows.Forms.Label();
            this.tbStackSize = new Welmefen.Mobile.UI.WelmefenNumericTextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.cbAlwaysMaximize = new System.Windows.Forms.CheckBox();
            this.cbAutoScale = new System.Windows.Forms.CheckBox();
            this.screenTypeDropdown = new System.Windows.Forms.ComboBox();
            this.label14 = new System.Windows.Forms.Label();
            this.screenModeDropdown = new System.Windows.Forms.ComboBox();
            this.lblScreenScaling = new System.Windows.Forms.Label();
            this.xscaleOverrideDropdown = new System.Windows.Forms.ComboBox();
            this.lblXScale = new System.Windows.Forms.Label();
            this.yscaleOverrideDropdown = new System.Windows.Forms.ComboBox();
            this.lblYScale = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tabBarcode = new System.Windows.Forms.TabPage();
            this.tbSuffix = new System.Windows.Forms.TextBox();
            this.tbPrefix = new System.Windows.Forms.TextBox();
            this.lbSuffix = new System.Windows.Forms.Label();
            this.lbPrefix = new System.Windows.Forms.Label();
            this.keystrokeInterval = new System.Windows.Forms.TextBox();
            this.lbKeystrokeInterval = new System.Windows.Forms.Label();
            this.usePrefix = new System.Windows.Forms.CheckBox();
            this.removeNonPrintableCheckbox = new System.Windows.Forms.CheckBox();
            this.tabNetwork = new System.Windows.Forms.TabPage();
            this.networkDataPanel = new System.Windows.Forms.Panel();
            this.networkDataLabel = new System.Windows.Forms.Label();
            this.panel19 = new System.Windows.Forms.Panel();
            this.label15 = new System.Windows.Forms.Label();
            this.networkTimeoutControl = new System.Windows.Forms.NumericUpDown();
            this.chooseItemPictureFolderDialog = new System.Windows.Forms.OpenFileDialog();
            this.tabSystem.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tcConfigTabs.SuspendLayout();
            this.tabLogins.SuspendLayout();
            this.panel4.SuspendLayout();
            this.tabPageAdv.SuspendLayout();
            this.panel9.SuspendLayout();
            this.tabMisc.SuspendLayout();
            this.panel13.SuspendLayout();
            this.tabLanguage.SuspendLayout();
            this.tabDevice.SuspendLayout();
            this.panel14.SuspendLayout();
            this.tabBarcode.SuspendLayout();
            this.tabNetwork.SuspendLayout();
            this.networkDataPanel.SuspendLayout();
            this.panel19.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.closeMenuItem);
            resources.ApplyResources(this.closeMenuItem, "closeMenuItem");
            this.closeMenuItem.Click += new System.EventHandler(this.closeMenuItem_Click);
            // 
            // tabSystem
            // 
            resources.ApplyResources(this.tabSystem, "tabSystem");
            this.tabSystem.Controls.Add(this.panel3);
            this.tabSystem.Name = "tabSystem";
            // 
            // panel3
            // 
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Controls.Add(this.copyCMPButton);
            this.panel3.Controls.Add(this.label1);
            this.panel3.Controls.Add(this.edtPDA);
            this.panel3.Controls.Add(this.lblWebService);
            this.panel3.Controls.Add(this.edtWebService);
            this.panel3.Controls.Add(this.copyWSButton);
            this.panel3.Controls.Add(this.pasteWSButton);
            this.panel3.Controls.Add(this.browseIEButton);
            this.panel3.Controls.Add(this.pasteCMPButton);
            this.panel3.Controls.Add(this.edtCompanyName);
            this.panel3.Controls.Add(this.lblCompanyName);
            this.panel3.Name = "panel3";
            // 
            // copyCMPButton
            // 
            resources.ApplyResources(this.copyCMPButton, "copyCMPButton");
            this.copyCMPButton.Name = "copyCMPButton";
            this.copyCMPButton.Click += new System.EventHandler(this.copyCMPButton_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // edtPDA
            // 
            resources.ApplyResources(this.edtPDA, "edtPDA");
            this.edtPDA.Name = "edtPDA";
            // 
            // lblWebService
            // 
            resources.ApplyResources(this.lblWebService, "lblWebService");
            this.lblWebService.Name = "lblWebService";
            // 
            // edtWebService
            // 
            resources.ApplyResources(this.edtWebService, "edtWebService");
            this.edtWebService.Name = "edtWebService";
            // 
            // copyWSButton
            // 
            resources.ApplyResources(this.copyWSButton, "copyWSButton");
            this.copyWSButton.Name = "copyWSButton";
            this.copyWSButton.Click += new System.EventHandler(this.copyWSButton_Click);
            // 
            // pasteWSButton
            // 
            resources.ApplyResources(this.pasteWSButton, "pasteWSButton");
            this.pasteWSButton.Name = "pasteWSButton";
            this.pasteWSButton.Click += new System.EventHandler(this.pasteWSButton_Click);
            // 
            // browseIEButton
            // 
            resources.ApplyResources(this.browseIEButton, "browseIEButton");
            this.browseIEButton.Name = "browseIEButton";
            this.browseIEButton.Click += new System.EventHandler(this.browseIEButton_Click);
            // 
            // pasteCMPButton
            // 
            resources.ApplyResources(this.pasteCMPButton, "pasteCMPButton");
            this.pasteCMPButton.Name = "pasteCMPButton";
            this.pasteCMPButton.Click += new System.EventHandler(this.pasteCMPButton_Click);
            // 
            // edtCompanyName
            // 
            resources.ApplyResources(this.edtCompanyName, "edtCompanyName");
            this.edtCompanyName.Name = "edtCompanyName";
            // 
            // lblCompanyName
            // 
            resources.ApplyResources(this.lblCompanyName, "lblCompanyName");
            this.lblCompanyName.Name = "lblCompanyName";
            // 
            // tcConfigTabs
            // 
            this.tcConfigTabs.Controls.Add(this.tabSystem);
            this.tcConfigTabs.Controls.Add(this.tabLogins);
            this.tcConfigTabs.Controls.Add(this.tabPageAdv);
            this.tcConfigTabs.Controls.Add(this.tabMisc);
            this.tcConfigTabs.Controls.Add(this.tabLanguage);
            this.tcConfigTabs.Controls.Add(this.tabDevice);
            this.tcConfigTabs.Controls.Add(this.tabBarcode);
            this.tcConfigTabs.Controls.Add(this.tabNetwork);
            resources.ApplyResources(this.tcConfigTabs, "tcConfigTabs");
            this.tcConfigTabs.Name = "tcConfigTabs";
            this.tcConfigTabs.SelectedIndex = 0;
            // 
            // tabLogins
            // 
            resources.ApplyResources(this.tabLogins, "tabLogins");
            this.tabLogins.Controls.Add(this.panel4);
            this.tabLogins.Name = "tabLogins";
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Controls.Add(this.label2);
            this.panel4.Controls.Add(this.cmbLoginMethod);
            this.panel4.Controls.Add(this.label4);
            this.panel4.Controls.Add(this.edtUserName);
            this.panel4.Controls.Add(this.label3);
            this.panel4.Controls.Add(this.edtUserPassword);
            this.panel4.Controls.Add(this.label5);
            this.panel4.Controls.Add(this.edtUserDomain);
            this.panel4.Name = "panel4";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cmbLoginMethod
            // 
            resources.ApplyResources(this.cmbLoginMethod, "cmbLoginMethod");
            this.cmbLoginMethod.Items.Add(resources.GetString("cmbLoginMethod.Items"));
            this.cmbLoginMethod.Items.Add(resources.GetString("cmbLoginMethod.Items1"));
            this.cmbLoginMethod.Items.Add(resources.GetString("cmbLoginMethod.Items2"));
            this.cmbLoginMethod.Name = "cmbLoginMethod";
            this.cmbLoginMethod.SelectedIndexChanged += new System.EventHandler(this.cmbLoginMethod_SelectedIndexChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // edtUserName
            // 
            resources.ApplyResources(this.edtUserName, "edtUserName");
            this.edtUserName.Name = "edtUserName";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // edtUserPassword
            // 
            resources.ApplyResources(this.edtUserPassword, "edtUserPassword");
            this.edtUserPassword.Name = "edtUserPassword";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // edtUserDomain
            // 
            resources.ApplyResources(this.edtUserDomain, "edtUserDomain");
            this.edtUserDomain.Name = "edtUserDomain";
            // 
            // tabPageAdv
            // 
            resources.ApplyResources(this.tabPageAdv, "tabPageAdv");
            this.tabPageAdv.Controls.Add(this.panel9);
            this.tabPageAdv.Name = "tabPageAdv";
            // 
            // panel9
            // 
            resources.ApplyResources(this.panel9, "panel9");
            this.panel9.Controls.Add(this.label8);
            this.panel9.Controls.Add(this.ftpHostTextBox);
            this.panel9.Controls.Add(this.ftpUserTextBox);
            this.panel9.Controls.Add(this.ftpPasswordTextBox);
            this.panel9.Controls.Add(this.label9);
            this.panel9.Controls.Add(this.label10);
            this.panel9.Controls.Add(this.label11);
            this.panel9.Controls.Add(this.optionalNavSoapTextbox);
            this.panel9.Controls.Add(this.copySoapButton);
            this.panel9.Controls.Add(this.pasteSoapButton);
            this.panel9.Controls.Add(this.webTestSOAPButton);
            this.panel9.Controls.Add(this.label7);
            this.panel9.Controls.Add(this.label6);
            this.panel9.Name = "panel9";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // ftpHostTextBox
            // 
            resources.ApplyResources(this.ftpHostTextBox, "ftpHostTextBox");
            this.ftpHostTextBox.Name = "ftpHostTextBox";
            // 
            // ftpUserTextBox
            // 
            resources.ApplyResources(this.ftpUserTextBox, "ftpUserTextBox");
            this.ftpUserTextBox.Name = "ftpUserTextBox";
            // 
            // ftpPasswordTextBox
            // 
            resources.ApplyResources(this.ftpPasswordTextBox, "ftpPasswordTextBox");
            this.ftpPasswordTextBox.Name = "ftpPasswordTextBox";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // optionalNavSoapTextbox
            // 
            resources.ApplyResources(this.optionalNavSoapTextbox, "optionalNavSoapTextbox");
            this.optionalNavSoapTextbox.Name = "optionalNavSoapTextbox";
            // 
            // copySoapButton
            // 
            resources.ApplyResources(this.copySoapButton, "copySoapButton");
            this.copySoapButton.Name = "copySoapButton";
            this.copySoapButton.Click += new System.EventHandler(this.copySoapButton_Click);
            // 
            // pasteSoapButton
            // 
            resources.ApplyResources(this.pasteSoapButton, "pasteSoapButton");
            this.pasteSoapButton.Name = "pasteSoapButton";
            this.pasteSoapButton.Click += new System.EventHandler(this.pasteSoapButton_Click);
            // 
            // webTestSOAPButton
            // 
            resources.ApplyResources(this.webTestSOAPButton, "webTestSOAPButton");
            this.webTestSOAPButton.Name = "webTestSOAPButton";
            this.webTestSOAPButton.Click += new System.EventHandler(this.webTestSOAPButton_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            this.label7.Tag = "";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tabMisc
            // 
            resources.ApplyResources(this.tabMisc, "tabMisc");
            this.tabMisc.Controls.Add(this.panel13);
            this.tabMisc.Name = "tabMisc";
            // 
            // panel13
            // 
            resources.ApplyResources(this.panel13, "panel13");
            this.panel13.Controls.Add(this.cbSaveItemPictureLocal);
            this.panel13.Controls.Add(this.defaultPictureButton);
            this.panel13.Controls.Add(this.browseImageFolderButton);
            this.panel13.Controls.Add(this.pasteItemPictureButton);
            this.panel13.Controls.Add(this.copyItemPictureButton);
            this.panel13.Controls.Add(this.itemPictureFoldertextBox);
            this.panel13.Controls.Add(this.label12);
            this.panel13.Name = "panel13";
            // 
            // cbSaveItemPictureLocal
            // 
            resources.ApplyResources(this.cbSaveItemPictureLocal, "cbSaveItemPictureLocal");
            this.cbSaveItemPictureLocal.Checked = true;
            this.cbSaveItemPictureLocal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSaveItemPictureLocal.Name = "cbSaveItemPictureLocal";
            // 
            // defaultPictureButton
            // 
            resources.ApplyResources(this.defaultPictureButton, "defaultPictureButton");
            this.defaultPictureButton.Name = "defaultPictureButton";
            this.defaultPictureButton.Click += new System.EventHandler(this.defaultPictureButton_Click);
            // 
            // browseImageFolderButton
            // 
            resources.ApplyResources(this.browseImageFolderButton, "browseImageFolderButton");
            this.browseImageFolderButton.Name = "browseImageFolderButton";
            this.browseImageFolderButton.Click += new System.EventHandler(this.browseImageFolderButton_Click);
            // 
            // pasteItemPictureButton
            // 
            resources.ApplyResources(this.pasteItemPictureButton, "pasteItemPictureButton");
            this.pasteItemPictureButton.Name = "pasteItemPictureButton";
            this.pasteItemPictureButton.Click += new System.EventHandler(this.pasteItemPictureButton_Click);
            // 
            // copyItemPictureButton
            // 
            resources.ApplyResources(this.copyItemPictureButton, "copyItemPictureButton");
            this.copyItemPictureButton.Name = "copyItemPictureButton";
            this.copyItemPictureButton.Click += new System.EventHandler(this.copyItemPictureButton_Click);
            // 
            // itemPictureFoldertextBox
            // 
            resources.ApplyResources(this.itemPictureFoldertextBox, "itemPictureFoldertextBox");
            this.itemPictureFoldertextBox.Name = "itemPictureFoldertextBox";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // tabLanguage
            // 
            resources.ApplyResources(this.tabLanguage, "tabLanguage");
            this.tabLanguage.Controls.Add(this.DecimalPlacesCombo);
            this.tabLanguage.Controls.Add(this.DecimalPlacesLabel);
            this.tabLanguage.Controls.Add(this.decimalCultureComboBox);
            this.tabLanguage.Controls.Add(this.lblCultureInstructions);
            this.tabLanguage.Name = "tabLanguage";
            // 
            // DecimalPlacesCombo
            // 
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items1"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items2"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items3"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items4"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items5"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items6"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items7"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items8"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items9"));
            this.DecimalPlacesCombo.Items.Add(resources.GetString("DecimalPlacesCombo.Items10"));
            resources.ApplyResources(this.DecimalPlacesCombo, "DecimalPlacesCombo");
            this.DecimalPlacesCombo.Name = "DecimalPlacesCombo";
            // 
            // DecimalPlacesLabel
            // 
            resources.ApplyResources(this.DecimalPlacesLabel, "DecimalPlacesLabel");
            this.DecimalPlacesLabel.Name = "DecimalPlacesLabel";
            // 
            // decimalCultureComboBox
            // 
            resources.ApplyResources(this.decimalCultureComboBox, "decimalCultureComboBox");
            this.decimalCultureComboBox.Name = "decimalCultureComboBox";
            // 
            // lblCultureInstructions
            // 
            resources.ApplyResources(this.lblCultureInstructions, "lblCultureInstructions");
            this.lblCultureInstructions.Name = "lblCultureInstructions";
            // 
            // tabDevice
            // 
            resources.ApplyResources(this.tabDevice, "tabDevice");
            this.tabDevice.Controls.Add(this.panel14);
            this.tabDevice.Name = "tabDevice";
            // 
            // panel14
            // 
            resources.ApplyResources(this.panel14, "panel14");
            this.panel14.Controls.Add(this.label17);
            this.panel14.Controls.Add(this.tbStackSize);
            this.panel14.Controls.Add(this.label16);
            this.panel14.Controls.Add(this.cbAlwaysMaximize);
            this.panel14.Controls.Add(this.cbAutoScale);
            this.panel14.Controls.Add(this.screenTypeDropdown);
            this.panel14.Controls.Add(this.label14);
            this.panel14.Controls.Add(this.screenModeDropdown);
            this.panel14.Controls.Add(this.lblScreenScaling);
            this.panel14.Controls.Add(this.xscaleOverrideDropdown);
            this.panel14.Controls.Add(this.lblXScale);
            this.panel14.Controls.Add(this.yscaleOverrideDropdown);
            this.panel14.Controls.Add(this.lblYScale);
            this.panel14.Controls.Add(this.label13);
            this.panel14.Name = "panel14";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // tbStackSize
            // 
            resources.ApplyResources(this.tbStackSize, "tbStackSize");
            this.tbStackSize.MaxValue = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.tbStackSize.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.tbStackSize.Name = "tbStackSize";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // cbAlwaysMaximize
            // 
            resources.ApplyResources(this.cbAlwaysMaximize, "cbAlwaysMaximize");
            this.cbAlwaysMaximize.Name = "cbAlwaysMaximize";
            // 
            // cbAutoScale
            // 
            resources.ApplyResources(this.cbAutoScale, "cbAutoScale");
            this.cbAutoScale.Name = "cbAutoScale";
            // 
            // screenTypeDropdown
            // 
            resources.ApplyResources(this.screenTypeDropdown, "screenTypeDropdown");
            this.screenTypeDropdown.Items.Add(resources.GetString("screenTypeDropdown.Items"));
            this.screenTypeDropdown.Items.Add(resources.GetString("screenTypeDropdown.Items1"));
            this.screenTypeDropdown.Items.Add(resources.GetString("screenTypeDropdown.Items2"));
            this.screenTypeDropdown.Name = "screenTypeDropdown";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // screenModeDropdown
            // 
            resources.ApplyResources(this.screenModeDropdown, "screenModeDropdown");
            this.screenModeDropdown.Items.Add(resources.GetString("screenModeDropdown.Items"));
            this.screenModeDropdown.Items.Add(resources.GetString("screenModeDropdown.Items1"));
            this.screenModeDropdown.Items.Add(resources.GetString("screenModeDropdown.Items2"));
            this.screenModeDropdown.Items.Add(resources.GetString("screenModeDropdown.Items3"));
            this.screenModeDropdown.Name = "screenModeDropdown";
            // 
            // lblScreenScaling
            // 
            resources.ApplyResources(this.lblScreenScaling, "lblScreenScaling");
            this.lblScreenScaling.Name = "lblScreenScaling";
            // 
            // xscaleOverrideDropdown
            // 
            resources.ApplyResources(this.xscaleOverrideDropdown, "xscaleOverrideDropdown");
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items1"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items2"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items3"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items4"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items5"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items6"));
            this.xscaleOverrideDropdown.Items.Add(resources.GetString("xscaleOverrideDropdown.Items7"));
            this.xscaleOverrideDropdown.Name = "xscaleOverrideDropdown";
            // 
            // lblXScale
            // 
            resources.ApplyResources(this.lblXScale, "lblXScale");
            this.lblXScale.Name = "lblXScale";
            // 
            // yscaleOverrideDropdown
            // 
            resources.ApplyResources(this.yscaleOverrideDropdown, "yscaleOverrideDropdown");
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items1"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items2"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items3"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items4"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items5"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items6"));
            this.yscaleOverrideDropdown.Items.Add(resources.GetString("yscaleOverrideDropdown.Items7"));
            this.yscaleOverrideDropdown.Name = "yscaleOverrideDropdown";
            // 
            // lblYScale
            // 
            resources.ApplyResources(this.lblYScale, "lblYScale");
            this.lblYScale.Name = "lblYScale";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // tabBarcode
            // 
            resources.ApplyResources(this.tabBarcode, "tabBarcode");
            this.tabBarcode.Controls.Add(this.tbSuffix);
            this.tabBarcode.Controls.Add(this.tbPrefix);
            this.tabBarcode.Controls.Add(this.lbSuffix);
            this.tabBarcode.Controls.Add(this.lbPrefix);
            this.tabBarcode.Controls.Add(this.keystrokeInterval);
            this.tabBarcode.Controls.Add(this.lbKeystrokeInterval);
            this.tabBarcode.Controls.Add(this.usePrefix);
            this.tabBarcode.Controls.Add(this.removeNonPrintableCheckbox);
            this.tabBarcode.Name = "tabBarcode";
            // 
            // tbSuffix
            // 
            resources.ApplyResources(this.tbSuffix, "tbSuffix");
            this.tbSuffix.Name = "tbSuffix";
            this.tbSuffix.TextChanged += new System.EventHandler(this.tbSuffix_TextChanged);
            // 
            // tbPrefix
            // 
            resources.ApplyResources(this.tbPrefix, "tbPrefix");
            this.tbPrefix.Name = "tbPrefix";
            this.tbPrefix.TextChanged += new System.EventHandler(this.tbPrefix_TextChanged);
            // 
            // lbSuffix
            // 
            resources.ApplyResources(this.lbSuffix, "lbSuffix");
            this.lbSuffix.Name = "lbSuffix";
            // 
            // lbPrefix
            // 
            resources.ApplyResources(this.lbPrefix, "lbPrefix");
            this.lbPrefix.Name = "lbPrefix";
            // 
            // keystrokeInterval
            // 
            resources.ApplyResources(this.keystrokeInterval, "keystrokeInterval");
            this.keystrokeInterval.Name = "keystrokeInterval";
            // 
            // lbKeystrokeInterval
            // 
            resources.ApplyResources(this.lbKeystrokeInterval, "lbKeystrokeInterval");
            this.lbKeystrokeInterval.Name = "lbKeystrokeInterval";
            // 
            // usePrefix
            // 
            resources.ApplyResources(this.usePrefix, "usePrefix");
            this.usePrefix.Name = "usePrefix";
            this.usePrefix.Click += new System.EventHandler(this.usePrefix_Click);
            // 
            // removeNonPrintableCheckbox
            // 
            resources.ApplyResources(this.removeNonPrintableCheckbox, "removeNonPrintableCheckbox");
            this.removeNonPrintableCheckbox.Name = "removeNonPrintableCheckbox";
            // 
            // tabNetwork
            // 
            resources.ApplyResources(this.tabNetwork, "tabNetwork");
            this.tabNetwork.Controls.Add(this.networkDataPanel);
            this.tabNetwork.Controls.Add(this.panel19);
            this.tabNetwork.Name = "tabNetwork";
            // 
            // networkDataPanel
            // 
            this.networkDataPanel.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.networkDataPanel.Controls.Add(this.networkDataLabel);
            resources.ApplyResources(this.networkDataPanel, "networkDataPanel");
            this.networkDataPanel.Name = "networkDataPanel";
            // 
            // networkDataLabel
            // 
            resources.ApplyResources(this.networkDataLabel, "networkDataLabel");
            this.networkDataLabel.Name = "networkDataLabel";
            // 
            // panel19
            // 
            this.panel19.Controls.Add(this.label15);
            this.panel19.Controls.Add(this.networkTimeoutControl);
            resources.ApplyResources(this.panel19, "panel19");
            this.panel19.Name = "panel19";
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // networkTimeoutControl
            // 
            this.networkTimeoutControl.Increment = new decimal(new int[] {
            3000,
            0,
            0,
            0});
            resources.ApplyResources(this.networkTimeoutControl, "networkTimeoutControl");
            this.networkTimeoutControl.Maximum = new decimal(new int[] {
            99999999,
            0,
            0,
            0});
            this.networkTimeoutControl.Name = "networkTimeoutControl";
            // 
            // chooseItemPictureFolderDialog
            // 
            this.chooseItemPictureFolderDialog.FileName = "chooseItemPictureFolderDialog";
            // 
            // ConfigurationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.tcConfigTabs);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "ConfigurationForm";
            this.tabSystem.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tcConfigTabs.ResumeLayout(false);
            this.tabLogins.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.tabPageAdv.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.tabMisc.ResumeLayout(false);
            this.panel13.ResumeLayout(false);
            this.tabLanguage.ResumeLayout(false);
            this.tabDevice.ResumeLayout(false);
            this.panel14.ResumeLayout(false);
            this.tabBarcode.ResumeLayout(false);
            this.tabNetwork.ResumeLayout(false);
            this.networkDataPanel.ResumeLayout(false);
            this.panel19.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
    }
}
