/*
 * Main screen of the application: it loads configuration, logs the user on, builds the icon menu
 * and routes menu clicks, keys and scanned barcodes. The constructor sets the culture and shows
 * the progress dialog. The first Activated event calls reloadConfiguration, which repeats
 * attemptLoadConfiguration while the user asks to try again. It then enables the controls, checks
 * for updates if NAV loading worked, and resets MiscDataManager. A configuration barcode, the
 * reload menu item and an accepted configuration tool all go back through reloadConfiguration. The
 * flags loadFromNavWorked and reloadFromMenu carry state between these methods.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ConnectionTester;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Resources;
using System.Globalization;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using System.Collections;

using WMDMConfigurationTool = SOLRIFEN.WMDM.Config.ConfigurationForm;
using SOLRIFEN.WMDM.Common.Config;


namespace SOLRIFEN.WMDM.UI
{

    public class MainForm : WMDM.Common.WMDMStandardFormBase
    {
      private System.ComponentModel.IContainer components;
      private System.Windows.Forms.PictureBox pbLogo;
      private System.Windows.Forms.MainMenu mainMenu1;
      private System.Windows.Forms.MenuItem miClose;
      private System.Windows.Forms.MenuItem menuItem1;
      private System.Windows.Forms.MenuItem reloadConfigMenuItem;
      private System.Windows.Forms.MenuItem troubleshootMenuItem;
      private System.Windows.Forms.MenuItem configureMenuItem;
      private System.Windows.Forms.MenuItem menuItem3;
      private System.Windows.Forms.MenuItem aboutMenuItem;
      private Common.MenuManagement.MenuControl menuControl1;
      private StatusBar sbStatus;
        /// <summary>
        /// Singleton instance, read again in each load attempt after ResetDataManagers.
        /// </summary>
        private ConfigManager _configManager;

        /// <summary>
        /// Source of the icon menu's items and of the numbered shortcuts. It holds the offline
        /// default menu until a successful login replaces it with the standard menu.
        /// </summary>
        private MainMenu ConfigurableMainMenu { get; set; }

        private Common.MenuManagement.IMenuControl iconMenu1
        {
            get { return this.menuControl1; }
        }

        /// <summary>
        /// True from construction until the first Activated event, so the automatic load runs only
        /// once.
        /// </summary>
        bool m_bLoading;
        /// <summary>
        /// Cleared at the start of every attempt and set only when the NAV load completes, so
        /// reloadConfiguration checks for updates only after a fully successful attempt.
        /// </summary>
        bool loadFromNavWorked = false;
        /// <summary>
        /// Once the reload menu item sets this, it stays true, so that load and every later one
        /// skip fetching menu images from the server.
        /// </summary>
        bool reloadFromMenu = false;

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
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
          this.pbLogo = new System.Windows.Forms.PictureBox();
          this.mainMenu1 = new System.Windows.Forms.MainMenu();
          this.miClose = new System.Windows.Forms.MenuItem();
          this.menuItem1 = new System.Windows.Forms.MenuItem();
          this.reloadConfigMenuItem = new System.Windows.Forms.MenuItem();
          this.troubleshootMenuItem = new System.Windows.Forms.MenuItem();
          this.configureMenuItem = new System.Windows.Forms.MenuItem();
          this.menuItem3 = new System.Windows.Forms.MenuItem();
          this.aboutMenuItem = new System.Windows.Forms.MenuItem();
          this.menuControl1 = new Common.MenuManagement.MenuControl();
          this.sbStatus = new System.Windows.Forms.StatusBar();
          this.SuspendLayout();
          // 
          // pbLogo
          // 
          resources.ApplyResources(this.pbLogo, "pbLogo");
          this.pbLogo.Name = "pbLogo";
          // 
          // mainMenu1
          // 
          this.mainMenu1.MenuItems.Add(this.miClose);
          this.mainMenu1.MenuItems.Add(this.menuItem1);
          // 
          // miClose
          // 
          resources.ApplyResources(this.miClose, "miClose");
          this.miClose.Click += new System.EventHandler(this.miClose_Click);
          // 
          // menuItem1
          // 
          this.menuItem1.MenuItems.Add(this.reloadConfigMenuItem);
          this.menuItem1.MenuItems.Add(this.troubleshootMenuItem);
          this.menuItem1.MenuItems.Add(this.configureMenuItem);
          this.menuItem1.MenuItems.Add(this.menuItem3);
          this.menuItem1.MenuItems.Add(this.aboutMenuItem);
          resources.ApplyResources(this.menuItem1, "menuItem1");
          // 
          // reloadConfigMenuItem
          // 
          resources.ApplyResources(this.reloadConfigMenuItem, "reloadConfigMenuItem");
          this.reloadConfigMenuItem.Click += new System.EventHandler(this.reloadConfigMenuOption_Click);
          // 
          // troubleshootMenuItem
          // 
          resources.ApplyResources(this.troubleshootMenuItem, "troubleshootMenuItem");
          this.troubleshootMenuItem.Click += new System.EventHandler(this.troubleshootMenuItem_Click);
          // 
          // configureMenuItem
          // 
          resources.ApplyResources(this.configureMenuItem, "configureMenuItem");
          this.configureMenuItem.Click += new System.EventHandler(this.configureMenuItem_Click);
          // 
          // menuItem3
          // 
          resources.ApplyResources(this.menuItem3, "menuItem3");
          this.menuItem3.Click += new System.EventHandler(this.miCheckUpdates_Click);
          // 
          // aboutMenuItem
          // 
          resources.ApplyResources(this.aboutMenuItem, "aboutMenuItem");
          this.aboutMenuItem.Click += new System.EventHandler(this.aboutMenuItem_Click);
          // 
          // menuControl1
          // 
          resources.ApplyResources(this.menuControl1, "menuControl1");
          this.menuControl1.Name = "menuControl1";
          // 
          // sbStatus
          // 
          resources.ApplyResources(this.sbStatus, "sbStatus");
          this.sbStatus.Name = "sbStatus";
          // 
          // MainForm
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
          resources.ApplyResources(this, "$this");
          this.BackColor = System.Drawing.Color.White;
          this.ControlBox = false;
          this.Controls.Add(this.menuControl1);
          this.Controls.Add(this.sbStatus);
          this.Controls.Add(this.pbLogo);
          this.KeyPreview = true;
          this.Menu = this.mainMenu1;
          this.MinimizeBox = false;
          this.Name = "MainForm";
          this.Activated += new System.EventHandler(this.MainForm_Activated);
          this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
          this.Resize += new System.EventHandler(this.MainForm_Resize);
          this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
          this.ResumeLayout(false);

      }
      #endregion

      public MainForm()
      {
          //call before form init, wmdmformbase will start barcodemanager
          _configManager = ConfigManager.Instance;
          CultureInfo ci = _configManager.GetSpecificDecimalCulture();

          if (ci != null)
          {
              Loggy.Log.DebugFormat("Setting culture to: {0}", ci.Name);
              SetDefaultCulture(ci);
          }

          m_bLoading = true;

          // The main form shows the root menu, so menu lookups in InitializeStandardMenu use this
          // context.
          MenuFormContext = MenuForm.RootMenu;

          ProgressDialog.Reset();
          ProgressDialog.SetLevelOneDetails("SOLRIFEN");
          ProgressDialog.SetLevelTwoDetails("Warehouse Mobile Data Module");
          ProgressDialog.ShowProgress();
            
         
         InitializeComponent();
         
         // Clicks on the icon menu arrive here rather than through the form's MainMenu.
         menuControl1.MenuItemClick += new EventHandler(wmdmBigMenuControl_MenuItemClick);

      }

      /// <summary>
      /// There is no retry limit: the loop ends only when an attempt returns false, which happens
      /// unless the user picked "try again" in the error dialog.
      /// </summary>
      private void loadConfigurationWrapper()
      {
          while (attemptLoadConfiguration())
          {
              Loggy.Log.ErrorFormat("Reloading configuration.");
          }
      }

      /// <summary>
      /// Attempt to load configurartion once
      /// </summary>
      /// <returns></returns>
      private bool attemptLoadConfiguration()
      {
            ProgressDialog.Reset();
            ProgressDialog.SetLevelTwoDetails("Warehouse Mobile Data Module");
            ProgressDialog.ShowProgress();
      	
         // Only the catch block can set this to true, from the error dialog's choice; a failed
         // login still returns false and ends the loop.
         bool doLoadAgain=false;
		 this.loadFromNavWorked = false;
		
         try
			{
                // The icon menu stays disabled while loading, so the user can't start a module
                // against half-loaded data.
                iconMenu1.SetReady(false);
                ConfigManager.IsApplicationRunning = true;
                
                ProgressDialog.SetPercentComplete(0.1, resn.load_starting);
                ProgressDialog.SetLevelThreeDetails( Common.Troubleshoot.SupportHelper.GetCachedVersionString());
                ProgressDialog.SetLevelTwoDetails("www.vendor.example");
                
                ConfigManager.ResetDataManagers();

                // Instance is read again after ResetDataManagers, so the field refers to the
                // instance that is current after the reset.
                _configManager = ConfigManager.Instance;
                
                ProgressDialog.SetPercentComplete(0.2, resn.load_loading_settings);

                _configManager.ReloadConfigurationFile();

                CultureInfo ci = _configManager.GetSpecificDecimalCulture();

                if (ci != null)
                {
                    Loggy.Log.DebugFormat("Setting culture to: {0}", ci.Name);
                    SetDefaultCulture(ci);
                }
                Loggy.Log.DebugFormat("Current culture: {0}", System.Globalization.CultureInfo.CurrentCulture.Name);


                if (!this.reloadFromMenu)
                {
                    _configManager.GetMenuImagesFromServer();
                }

                // The offline menu is built before login, so the form has a menu even if login or
                // the NAV load fails.
                ConfigurableMainMenu = FormMenuManager.SetupDefaultOfflineMainMenu();

                SetupMenuControl();

                // SetupMenuControl has just enabled the control, so it is disabled again until the
                // NAV load succeeds.
                iconMenu1.SetReady(false);

                log4net.Config.XmlConfigurator.Configure(new FileInfo(
                                            CommonFunctions.GetFileInAssemblyLocation("LogConfig.xml")));

                Loggy.Log.Debug("Application Start");
                
                ProgressDialog.SetPercentComplete(0.3);

                ProgressDialog.SetPercentComplete(0.5, resn.load_login);
                UserManager.LogOn(this);
                
                ProgressDialog.ShowProgress();
                ProgressDialog.SetPercentComplete(0.6, resn.load_configuring_from_NAV);
                ProgressDialog.SetLevelThreeDetails( Common.Troubleshoot.SupportHelper.GetCachedVersionString());

                // When login fails, the offline menu stays loaded with the icon menu disabled, and
                // the method returns false.
                if (UserManager.LoggedIn)
                {

                    sbStatus.Visible = false;
                    // The status bar shows the user only when a user ID is known; otherwise it is
                    // hidden.
                    if (!String.IsNullOrEmpty(UserManager.UserID))
                    {
                        sbStatus.Visible = true;
                        sbStatus.Text = resn.current_user + " " + UserManager.UserID;
                    }
                
                    _configManager.LoadFromNAV();
                    
                  
                    DataSetFromNav = _configManager.GetPseudoDataSet();
                    
                    ProgressDialog.SetPercentComplete(0.7, resn.load_success);

                    //load menu
                    UnattachStandardMenu();
                    // The offline menu is detached and replaced with the standard menu.
                    // SetupMenuControl then reloads the icon menu from the new
                    // ConfigurableMainMenu.
                    InitializeStandardMenu();
                    SetupMenuControl();

                    iconMenu1.SetReady(true);
                    loadCustomLogo();
                    ProgressDialog.SetPercentComplete(0.8, resn.load_success);
                    Common.ItemControl.ItemTrackingCodeManagement.Instance.UpdateItemTracking(true);
                    ProgressDialog.SetPercentComplete(0.9, resn.load_success);
                    this.loadFromNavWorked = true;
                }
                else
                {
                    Loggy.Log.Error("Not logged in");
                }

                Common.Troubleshoot.UploadLogsHelper.AttemptAutoSendIfNeeded();
   			}
			catch (Exception ex)
			{
                Loggy.Log.Error(ex);

                ProgressDialog.HideProgress();
                HelperFunctions.ShowDefaultCursor();

                // For the placeholder pda_id, the configuration tool opens instead of the error
                // dialog. doLoadAgain stays false, but an accepted tool reloads through
                // doConfigure.
                if (_configManager.GetValue("pda_id", "").Equals("YOURCONFIG", StringComparison.InvariantCultureIgnoreCase))
                {
                    doConfigure();
                }
                else
                {
                    // A WMDMEmptyException is shown as a resource text instead of its own message.
                    // An empty message falls back to a generic one.
                    string errorMsg = ex is WMDMEmptyException
                                ? resn.common_null_on_config
                                : ex.Message;

                    if (string.IsNullOrEmpty(errorMsg))
                        errorMsg = resn.main_form_error_verify_config;

                    string friendlyErrorMessage = resn.main_form_error_no_config;
                    // The headline text becomes a connectivity message when the raw error looks
                    // like a network failure. The raw message is still passed as the detail.
                    if (HelperFunctions.IsNetworkConnectivityError(errorMsg))
                        friendlyErrorMessage = HelperFunctions.GetFriendlyConnectivityMessage();

                    ConfigurationErrorForm ce = new ConfigurationErrorForm(friendlyErrorMessage, errorMsg);
                    ce.ShowEnvironmentAwareDialog(this);

                    doLoadAgain = ce.TryConfigurationAgain;

                    // The connection tester opens before the next attempt, so its result can
                    // inform whether the retry succeeds.
                    if (ce.NeedsTroubleshooting)
                    {
                        frmConnectTestMain connForm = new frmConnectTestMain();
                        connForm.ShowEnvironmentAwareDialog(this);
                        connForm.Dispose();
                        connForm = null;
                    }

                    ce.Dispose();
                    ce = null;

                    Common.Troubleshoot.UploadLogsHelper.SetAutoSendFlagAndAttemptSend();
                }
			}
			finally
			{
				// Runs on success too, so the dialog is hidden before returning to
				// loadConfigurationWrapper.
				ProgressDialog.HideProgress();
			}
			
			return doLoadAgain;
      }

      /// <summary>
      /// Replaces ConfigurableMainMenu with the menu for this form's context and the given
      /// workflow, and routes FormMenuManager clicks to DefaultOnMenuClick.
      /// </summary>
      public override void InitializeStandardMenu(string specificWorkflow)
      {
          ConfigurableMainMenu = FormMenuManager.GetMenu(this.MenuFormContext, specificWorkflow);

          FormMenuManager.MenuClickEvent += this.DefaultOnMenuClick;

          this._hasStandardMenuInitialized = true;
      }

        /// <summary>
        /// Must run after ConfigurableMainMenu is assigned, because it loads that menu's current
        /// items into the icon control.
        /// </summary>
        private void SetupMenuControl()
        {
            iconMenu1.SetReady(true);
            iconMenu1.LoadMenuItems(ConfigurableMainMenu.MenuItems);
        }   

 

      /// <summary>
      /// Shows a logo and sizes it. Configured logo bytes are used only when there are more than
      /// one byte. Any decode error is shown to the user, and logo.gif next to the assembly is used
      /// as a fallback. The height comes from logo_height with a default of 0, which leaves the
      /// picture box with no height. The cached logo is removed afterwards.
      /// </summary>
      private void loadCustomLogo()
      {
          byte[] logoBytes;
          MemoryStream ms;

          try
          {
              logoBytes = this._configManager.GetCustomLogoBytes();

              if (logoBytes != null && logoBytes.Length > 1)
              {
                  ms = new MemoryStream(logoBytes);
                  this.pbLogo.Image = new Bitmap(ms);
              }
          }
          catch (Exception ex)
          {
              HelperFunctions.ShowError(ex.Message);
          }

          if (this.pbLogo.Image == null)
          {
              var path = CommonFunctions.GetFileInAssemblyLocation("logo.gif");
              if (File.Exists(path))
              {
                  this.pbLogo.Image = new Bitmap(path);
              }
          }

          int logoHeight = this._configManager.GetValueAsInt("logo_height", 0);
          this.pbLogo.Height = logoHeight;

          this._configManager.RemoveCachedLogo();
      }

      private void MainForm_Activated(object sender, System.EventArgs e)
      {
         try
         {
            // The flag is cleared before loading. Activated fires again when dialogs opened during
            // the load close, and this keeps those events from starting a second load.
            if (m_bLoading)
            {
               m_bLoading = false;
               // Lets the form finish painting before the blocking load starts.
               Application.DoEvents();
               reloadConfiguration();

            }
         }
         catch (Exception ex)
         {
               HelperFunctions.ShowError(ex.Message);
         }
      }

      /// <summary>
      /// Runs after every reload, whatever its outcome, and re-enables all controls.
      /// </summary>
      private void autoConfigureOptions()
      {
	        this.SetAllControlStates(true);
            return;
	   }

      private void wmdmBigMenuControl_MenuItemClick(object sender, EventArgs e)
      {
         try
         {
            // Only WMDMMenuItem senders are acted on. Any other sender becomes an exception passed
            // to the shared handler.
            var currentMenuItem = sender as WMDMMenuItem;
            if (currentMenuItem != null)
                DefaultOnMenuClick(currentMenuItem, e);
            else
            {
                throw new WMDMNotConfiguredException("The source of the menu action isn't a menu!");
            }
         }
         catch (Exception ex)
         {
             ExceptionHandler.GetExceptionHandler().HandleException(ex);
         }
      }

      /// <summary>
      /// Flushes and stops logging. On Windows CE, doClose relies on this because it only closes
      /// the form.
      /// </summary>
      private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
      {
          Loggy.Log.Debug("Application Close");
          log4net.LogManager.Shutdown();
      }

      private void miClose_Click(object sender, System.EventArgs e)
      {
          try
          {
              doClose();
          }
          catch (Exception ex)
          {
              Loggy.Log.Error(ex);
          }
      }

      private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
      {
          if (e.KeyCode == System.Windows.Forms.Keys.Escape)
              this.doClose();
          // The numbered shortcuts belong to the icon menu, which is not the form's Menu. The digits
          // of a barcode being scanned are no shortcuts.
          else if (!e.Handled && !KeyEventManager.IsTrackingBarcode)
              MenuManager.CheckShortcut(e, ConfigurableMainMenu, this);

      }

      /// <summary>
      /// Only an OK result reloads the configuration and rescales the form. Errors are logged, not
      /// shown.
      /// </summary>
      private void doConfigure()
      {
          try
          {
              WMDMConfigurationTool ct = new WMDMConfigurationTool();
              DialogResult dr = ct.ShowEnvironmentAwareDialog(this);

              if (dr == DialogResult.OK)
              {
                  reloadConfiguration();
                  this.PerformAutoScale();
              }

              ct.Dispose();
              ct = null;
          }
          catch (Exception ex)
          {
              Loggy.Log.Error(ex);
          }
      }

      private void configureMenuItem_Click(object sender, EventArgs e)
      {
          doConfigure();
      }

      /// <summary>
      /// The flag stays set after this, so later loads also skip fetching menu images.
      /// </summary>
      private void reloadConfigMenuOption_Click(object sender, EventArgs e)
      {
          try
          {
              this.reloadFromMenu = true;
              reloadConfiguration();
              HelperFunctions.ShowInfo(resn.main_form_reloaded_config);
          }
          catch (Exception ex)
          {
              Loggy.Log.Error(ex);
          }

      }

      /// <summary>
      /// The order matters: load until no retry is requested, enable controls, check updates only
      /// if the NAV load worked, then reset MiscDataManager.
      /// </summary>
      private void reloadConfiguration()
      {
          loadConfigurationWrapper();
          autoConfigureOptions();

          if (this.loadFromNavWorked)
          {
              CheckForAvailableUpdates(false);
          }

          MiscDataManager.Reset();
      }

      /// <summary>
      /// Startup passes false; the "check updates" menu item passes true.
      /// </summary>
      public static void CheckForAvailableUpdates(bool showMessage)
      {
          UpdateManagement um = new UpdateManagement();
          um.PromptAndInstallUpdateIfAvailable(showMessage);
      }

      /// <summary>
      /// Prefixes are matched case-insensitively, but the rest keeps its case. For example,
      /// "WORKFLOWPick" starts workflow "Pick", since Substring(8) is applied to the original text.
      /// </summary>
      public override void OnBarcodeEntered(object sender, string barcode)
      {
          try
          {
              
             
              if (barcode.ToLower().StartsWith("workflow"))
              {
                  ModuleManagement.StartWorkflow(this, barcode.Substring("workflow".Length), new Hashtable(), new DocumentBarcode(barcode));
                  return;
              }

              if (barcode.ToLower().StartsWith("menu"))
              {
                  // A "menu" barcode opens the big menu at the root, with actions started on this
                  // form.
                  WMDMBigMenuScreen wbms = new WMDMBigMenuScreen(MenuForm.RootMenu);
                  wbms.MenuActionReturnType = WMDMBigMenuScreen.BigMenuActionReturnType.StartMenuItemWithContext;
                  wbms.PerformMenuActionOnScreen = this;

                  wbms.ShowEnvironmentAwareDialog(this);
                  wbms.Dispose();
                  wbms = null;
                  return;
              }

              // Other barcodes are parsed from the key manager's last scan with its case kept, not
              // from the barcode argument. A null result from the factory is ignored.
              Barcode potentialBarcode = BarcodeFactory.getBarcode(this.KeyEventManager.LastScannedBarcodeWithCase);

              if (potentialBarcode != null)
              {
                  this.HandleBarcode(potentialBarcode);
              }
          }
          catch (Exception ex)
          {
              Loggy.Log.Error(ex);
              HelperFunctions.ShowError(ex.Message);
          }
      }

      /// <summary>
      /// Handles the user scanning the barcode.
      /// </summary>
      /// <param name="potentialBarcode">The barcode object of the barcode scanned.</param>
      private void HandleBarcode(Barcode potentialBarcode)
      {
          try
          {

              // An empty property table is passed to every module started from a barcode.
              Hashtable properties = new Hashtable();

              if (potentialBarcode != null)
              {
                  Loggy.LogBarcode(potentialBarcode);

                  if (potentialBarcode is ConfigurationBarcode)
                  {
                      // A reload happens only when applying the configuration barcode reports a
                      // change. The progress dialog is hidden afterwards even if the reload
                      // throws.
                      if ((potentialBarcode as ConfigurationBarcode).UpdateConfiguration())
                      {
                          try
                          {
                              ProgressDialog.Reset();
                              ProgressDialog.ShowProgress();
                              ProgressDialog.SetLevelOneDetails("Changing configuration...");
                              reloadConfiguration();
                          }
                          finally
                          {
                              ProgressDialog.HideProgress();
                          }
                      }
                  }
                  else
                  {
                      ModuleManagement.StartModuleFromBarcode(potentialBarcode, this, properties);
                  }
              }
          }
          catch (Exception ex)
          {
              ExceptionHandler.GetExceptionHandler().HandleException(ex);
          }
      }
      #region Connection Troubleshooter


      private void troubleshootMenuItem_Click(object sender, EventArgs e)
      {
          try
          {                    
              frmConnectTestMain connForm = new frmConnectTestMain();
              connForm.ShowEnvironmentAwareDialog(this);
              connForm.Dispose();
              connForm = null;
          }
          catch (Exception ex)
          {
              Loggy.Log.Error(ex);
          }
      }

      #endregion


      private void aboutMenuItem_Click(object sender, EventArgs e)
      {
          try
          {
              EnvironmentAwareForm aboutScreen = new Common.Troubleshoot.AboutWMDM();             
              aboutScreen.ShowEnvironmentAwareDialog(this);
              aboutScreen.Dispose();
              aboutScreen = null;
          }
          catch (Exception ex)
          {
              ExceptionHandler.GetExceptionHandler().HandleException(ex);
          }

      }

      /// <summary>
      /// The icon control lays itself out again for the new form size. Errors are only logged.
      /// </summary>
      private void MainForm_Resize(object sender, EventArgs e)
      {
          try
          {
              iconMenu1.ForceResize();

          }
          catch (Exception ex)
          {
              Loggy.LogError(ex);
          }
      }

      private void miCheckUpdates_Click(object sender, EventArgs e)
      {
          try
          {
              MainForm.CheckForAvailableUpdates(true);
          }
          catch (Exception ex)
          {
              ExceptionHandler.GetExceptionHandler().HandleException(ex);
          }
      }
      /// <summary>
      /// Sets CultureInfo's private static default culture and default UI culture fields through
      /// reflection. Two field-name forms are tried, each in its own try, so failure of the first
      /// pair doesn't stop the second. All errors are swallowed, so the culture may stay unchanged.
      /// </summary>
      public void SetDefaultCulture(CultureInfo culture)
      {
          Type type = typeof(CultureInfo);
          try
          {
              type.InvokeMember("s_userDefaultCulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, culture, new object[] { culture });
              type.InvokeMember("s_userDefaultUICulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, culture, new object[] { culture });
          }
          catch { }
          try
          {
              type.InvokeMember("m_userDefaultCulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, culture, new object[] { culture });
              type.InvokeMember("m_userDefaultUICulture", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Static, null, culture, new object[] { culture });
          }
          catch { }
      }

      /// <summary>
      /// On Windows CE only the form is closed, which ends Application.Run. Elsewhere, logging is
      /// shut down here because the process is ended before MainForm_Closing would run.
      /// </summary>
      private void doClose()
      {
          if (Environment.OSVersion.Platform == PlatformID.WinCE)
          {
              this.Close();
              return;
          }

          Loggy.Log.Debug("Application Close");
          log4net.LogManager.Shutdown();
          Application.Exit();
          // Under Mono the message loop ends only when the main form's HandleDestroyed handlers run,
          // and EnvironmentAwareForm.OnClosing has disposed them, so the process is ended here.
          Environment.Exit(0);
      }

   }

}
