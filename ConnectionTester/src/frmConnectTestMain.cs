/*
 * Runs a connection diagnostic form with three checks: a repeated ICMP ping of a server, an echo
 * call to a web service, and a chain of server-side event requests named NAS. On load it reads
 * option key/value pairs from Config.xml into a shared table, fills each tab's inputs from that
 * table, then runs the connectivity, web service and NAS tests once inside a progress dialog. The
 * ping test runs on a worker thread that snapshots the server and interval, then marshals every
 * result and its own stop request back to the UI thread through Invoke. The web service and NAS
 * tests run synchronously on the UI thread and build a fresh DataServer from the current text
 * boxes. Each test turns a result panel green or red and keeps the failure text for its Details
 * button.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.Net.NetworkInformation;
using log4net;



//=========================================================================================================

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Common.Troubleshoot;



namespace ConnectionTester
{
    //=========================================================================================================
	public class frmConnectTestMain : WMDMStandardFormBase
    //=========================================================================================================
    {
        #region Private Enumerations

        //=========================================================================================================
        private enum Frequencies
        //=========================================================================================================
        {
            /// <summary>
            /// Declaration order matters: Frequency casts cmbFrequency.SelectedIndex straight to
            /// this enum, so the six items loaded into the combo box must follow this same order,
            /// with index 0 meaning a single ping.
            /// </summary>
            ONCE,
            ONE_SECOND,
            FIVE_SECOND,
            TEN_SECOND,
            ONE_MINUTE,
            TEN_MINUTE
        }

        #endregion

        /// <summary>
        /// Invoked from the ping worker thread so that stopPingTest runs on the UI thread, where it
        /// may touch the Start/Stop button.
        /// </summary>
        private delegate void stopPing();
        /// <summary>
        /// Signature of addPingResult, so the worker thread can hand each reply to the UI thread
        /// through Control.Invoke with the arguments boxed in an object array.
        /// </summary>
        private delegate void updatePingResults(long roundtriptime, string result, bool success);

		/// <summary>
		/// Designer container, released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tsPingTest;
        private System.Windows.Forms.TabPage tsWebService;
        private System.Windows.Forms.TabPage tsNAS;
        private System.Windows.Forms.Panel pnlResults;
        private System.Windows.Forms.Panel pnlControls;
        private System.Windows.Forms.Panel pnlIP;
        private System.Windows.Forms.TextBox edtIP;
        private System.Windows.Forms.Label lblIP;
        private System.Windows.Forms.Label lblSpacer1;
        private System.Windows.Forms.Panel pnlFrequency;
        private System.Windows.Forms.ComboBox cmbFrequency;
        private System.Windows.Forms.Label lblFrequency;
        private System.Windows.Forms.CheckBox cbLogResults;
        private System.Windows.Forms.CheckBox cbFailuresOnly;
        private System.Windows.Forms.Label lblSpacer2;
        private System.Windows.Forms.ListView lvResults;
        private System.Windows.Forms.ColumnHeader colResult;
        private System.Windows.Forms.ColumnHeader colTime;
        private System.Windows.Forms.Panel pnlSummary;
        private System.Windows.Forms.Label lblFailureCount;
        private System.Windows.Forms.Label lblSuccessCount;
        private System.Windows.Forms.Panel pnlStartStop;
        private System.Windows.Forms.Button btnStartStop;
        private System.Windows.Forms.ColumnHeader colTimeStamp;
        private System.Windows.Forms.ContextMenu cxPingMenu;
        private System.Windows.Forms.MenuItem miClear;
        private System.Windows.Forms.Label lblNASNote;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel pnlPDACode;
        private System.Windows.Forms.TextBox edtPDACode;
        private System.Windows.Forms.Label lblPDAConfig;
        private System.Windows.Forms.Label lblSpacer4;
        private System.Windows.Forms.Panel pnlNavCompany;
        private System.Windows.Forms.TextBox edtNavCompany;
        private System.Windows.Forms.Label lblCompanyName;
        private System.Windows.Forms.Label lblSpacer3;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Label lblSpacer5;
        private System.Windows.Forms.Label lblSpacer8;
        private System.Windows.Forms.Button btnTestNAS;
        private System.Windows.Forms.Label llblSpacer6;
        private System.Windows.Forms.Label lblSpacer7;
        private System.Windows.Forms.Panel pnlWindowsAuth;
        private System.Windows.Forms.Label lblSpacer11;
        private System.Windows.Forms.Panel pnlUsername;
        private System.Windows.Forms.TextBox edtUsername;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.CheckBox cbWindowsAuth;
        private System.Windows.Forms.Label lblSpacer10;
        private System.Windows.Forms.Panel pnlWebService;
        private System.Windows.Forms.TextBox edtWebServiceURL;
        private System.Windows.Forms.Label lblWebServiceURL;
        private System.Windows.Forms.Label lblSpacer9;
        private System.Windows.Forms.Panel pnlDomain;
        private System.Windows.Forms.TextBox edtDomain;
        private System.Windows.Forms.Label lblDomain;
        private System.Windows.Forms.Label lblSpacer12;
        private System.Windows.Forms.Panel pnlPassword;
        private System.Windows.Forms.TextBox edtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.Panel pnlWebServiceResults;
        private System.Windows.Forms.Label lblSpacer14;
        private System.Windows.Forms.Button btnTestWebService;
        private System.Windows.Forms.Label lblSpacer13;
        private System.Windows.Forms.Splitter splitter3;
        private System.Windows.Forms.Button btnWebServiceDetails;
        private System.Windows.Forms.Label lblWebServiceResult;
        private System.Windows.Forms.Panel pnlNASResults;
        private System.Windows.Forms.Button btnNASDetails;
        private System.Windows.Forms.Label lblNASResults;
        private System.Windows.Forms.TabPage basicTabPage;
        private System.Windows.Forms.Button getDetailsButton;
        private System.Windows.Forms.TextBox detailsTextBox;
        private System.Windows.Forms.TabPage helpPage;
        private System.Windows.Forms.PictureBox CALDEVIOWorks;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.MenuItem miClose;
        /// <summary>
        /// Static, so it is shared by every instance of the form; it is assigned in the
        /// constructor, after log4net has been configured.
        /// </summary>
        private static log4net.ILog _log;

        /// <summary>
        /// Run flag shared by both threads: the UI thread sets and clears it, and the ping worker's
        /// do/while loop reads it after each sleep to decide whether to ping again.
        /// </summary>
        private bool m_bPingStarted;
        /// <summary>
        /// Worker thread for the ping loop. It is null while no test runs, and stopPingTest sets it
        /// back to null.
        /// </summary>
        private System.Threading.Thread m_pingThread;
        /// <summary>
        /// Copy of Frequency taken in startPingTest, so the worker never reads the combo box from
        /// its own thread.
        /// </summary>
        private Frequencies m_ThreadFrequency;
        /// <summary>
        /// Running tallies. They change only in addPingResult, which runs on the UI thread, and
        /// clearPingResultCount resets them when a new test starts.
        /// </summary>
        private int m_iSuccessCount;
        private int m_iFailureCount;
        /// <summary>
        /// Config.xml options keyed by lower-cased key, holding the raw string values. The three
        /// reset methods read it to pre-fill their tabs.
        /// </summary>
        private Hashtable m_htConfigResults = new Hashtable();
        /// <summary>
        /// Copy of edtIP.Text taken in startPingTest for the worker thread to ping.
        /// </summary>
        private string m_ThreadServerIP = "";
        /// <summary>
        /// Failure text from the last web service test. It is empty after a reset or a success, and
        /// the Details button shows it.
        /// </summary>
        private string m_sWebServiceResult = "";
        /// <summary>
        /// Failure text from the last NAS test, shown by the NAS Details button, on the same
        /// pattern as the web service result.
        /// </summary>
        private string m_sNASResult = "";

		//---------------------------------------------------------------------------------------------------------


		public frmConnectTestMain()
		{
            // Configure Logging
            log4net.Config.XmlConfigurator.Configure(new System.IO.FileInfo(SOLRIFEN.WMDM.Common.CommonFunctions.GetFileInAssemblyLocation("ConnectionLogConfig.xml")));
            // log4net is configured from ConnectionLogConfig.xml next to the assembly before the
            // logger is fetched, so the launch message below already uses that configuration.
            _log = log4net.LogManager.GetLogger(typeof(frmConnectTestMain));


            //
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Unobtrusive
            SetAllControlStates(false);         
            // The false passed above is switched back to true only at the end of
            // loadAndStartTests, and only when every step before it completes without throwing.
            _log.Info("Connection Testing Application Launched");
		}


        //---------------------------------------------------------------------------------------------------------
        protected override void Dispose( bool disposing )
        //---------------------------------------------------------------------------------------------------------
        {
            // Standard designer disposal: the components are released only on an explicit Dispose,
            // not on the finalizer path, and the base form is always disposed.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. Tabs are added in the order ping, web service, NAS, basic details,
        /// help, so the NAS tab sits at index 2, which frmConnectTestMain_Load relies on. The
        /// LimeGreen and Red backgrounds set here are replaced with the window colour by the clear
        /// methods as soon as the pages are reset. Start/Stop, the test buttons, the Details
        /// buttons, the Windows auth checkbox, Clear, Close, Load and Closing are all wired here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConnectTestMain));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tsPingTest = new System.Windows.Forms.TabPage();
            this.pnlResults = new System.Windows.Forms.Panel();
            this.lvResults = new System.Windows.Forms.ListView();
            this.colTimeStamp = new System.Windows.Forms.ColumnHeader();
            this.colResult = new System.Windows.Forms.ColumnHeader();
            this.colTime = new System.Windows.Forms.ColumnHeader();
            this.cxPingMenu = new System.Windows.Forms.ContextMenu();
            this.miClear = new System.Windows.Forms.MenuItem();
            this.pnlSummary = new System.Windows.Forms.Panel();
            this.lblFailureCount = new System.Windows.Forms.Label();
            this.lblSuccessCount = new System.Windows.Forms.Label();
            this.pnlStartStop = new System.Windows.Forms.Panel();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.pnlControls = new System.Windows.Forms.Panel();
            this.cbLogResults = new System.Windows.Forms.CheckBox();
            this.cbFailuresOnly = new System.Windows.Forms.CheckBox();
            this.lblSpacer2 = new System.Windows.Forms.Label();
            this.pnlFrequency = new System.Windows.Forms.Panel();
            this.cmbFrequency = new System.Windows.Forms.ComboBox();
            this.lblFrequency = new System.Windows.Forms.Label();
            this.lblSpacer1 = new System.Windows.Forms.Label();
            this.pnlIP = new System.Windows.Forms.Panel();
            this.edtIP = new System.Windows.Forms.TextBox();
            this.lblIP = new System.Windows.Forms.Label();
            this.tsWebService = new System.Windows.Forms.TabPage();
            this.pnlWebServiceResults = new System.Windows.Forms.Panel();
            this.btnWebServiceDetails = new System.Windows.Forms.Button();
            this.lblWebServiceResult = new System.Windows.Forms.Label();
            this.lblSpacer14 = new System.Windows.Forms.Label();
            this.btnTestWebService = new System.Windows.Forms.Button();
            this.lblSpacer13 = new System.Windows.Forms.Label();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.pnlWindowsAuth = new System.Windows.Forms.Panel();
            this.pnlDomain = new System.Windows.Forms.Panel();
            this.edtDomain = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.lblSpacer12 = new System.Windows.Forms.Label();
            this.pnlPassword = new System.Windows.Forms.Panel();
            this.edtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.lblSpacer11 = new System.Windows.Forms.Label();
            this.pnlUsername = new System.Windows.Forms.Panel();
            this.edtUsername = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.cbWindowsAuth = new System.Windows.Forms.CheckBox();
            this.lblSpacer10 = new System.Windows.Forms.Label();
            this.pnlWebService = new System.Windows.Forms.Panel();
            this.edtWebServiceURL = new System.Windows.Forms.TextBox();
            this.lblWebServiceURL = new System.Windows.Forms.Label();
            this.lblSpacer9 = new System.Windows.Forms.Label();
            this.tsNAS = new System.Windows.Forms.TabPage();
            this.pnlNASResults = new System.Windows.Forms.Panel();
            this.btnNASDetails = new System.Windows.Forms.Button();
            this.lblNASResults = new System.Windows.Forms.Label();
            this.lblSpacer7 = new System.Windows.Forms.Label();
            this.btnTestNAS = new System.Windows.Forms.Button();
            this.llblSpacer6 = new System.Windows.Forms.Label();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.lblSpacer5 = new System.Windows.Forms.Label();
            this.pnlPDACode = new System.Windows.Forms.Panel();
            this.edtPDACode = new System.Windows.Forms.TextBox();
            this.lblPDAConfig = new System.Windows.Forms.Label();
            this.lblSpacer4 = new System.Windows.Forms.Label();
            this.pnlNavCompany = new System.Windows.Forms.Panel();
            this.edtNavCompany = new System.Windows.Forms.TextBox();
            this.lblCompanyName = new System.Windows.Forms.Label();
            this.lblSpacer3 = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lblNASNote = new System.Windows.Forms.Label();
            this.lblSpacer8 = new System.Windows.Forms.Label();
            this.basicTabPage = new System.Windows.Forms.TabPage();
            this.detailsTextBox = new System.Windows.Forms.TextBox();
            this.getDetailsButton = new System.Windows.Forms.Button();
            this.helpPage = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.CALDEVIOWorks = new System.Windows.Forms.PictureBox();
            this.tabControl1.SuspendLayout();
            this.tsPingTest.SuspendLayout();
            this.pnlResults.SuspendLayout();
            this.pnlSummary.SuspendLayout();
            this.pnlStartStop.SuspendLayout();
            this.pnlControls.SuspendLayout();
            this.pnlFrequency.SuspendLayout();
            this.pnlIP.SuspendLayout();
            this.tsWebService.SuspendLayout();
            this.pnlWebServiceResults.SuspendLayout();
            this.pnlWindowsAuth.SuspendLayout();
            this.pnlDomain.SuspendLayout();
            this.pnlPassword.SuspendLayout();
            this.pnlUsername.SuspendLayout();
            this.pnlWebService.SuspendLayout();
            this.tsNAS.SuspendLayout();
            this.pnlNASResults.SuspendLayout();
            this.pnlPDACode.SuspendLayout();
            this.pnlNavCompany.SuspendLayout();
            this.basicTabPage.SuspendLayout();
            this.helpPage.SuspendLayout();
            this.SuspendLayout();
            // mainMenu1
            this.mainMenu1.MenuItems.Add(this.miClose);
            // miClose
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // tabControl1
            this.tabControl1.Controls.Add(this.tsPingTest);
            this.tabControl1.Controls.Add(this.tsWebService);
            this.tabControl1.Controls.Add(this.tsNAS);
            this.tabControl1.Controls.Add(this.basicTabPage);
            this.tabControl1.Controls.Add(this.helpPage);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // tsPingTest
            this.tsPingTest.Controls.Add(this.pnlResults);
            this.tsPingTest.Controls.Add(this.pnlControls);
            resources.ApplyResources(this.tsPingTest, "tsPingTest");
            this.tsPingTest.Name = "tsPingTest";
            // pnlResults
            this.pnlResults.Controls.Add(this.lvResults);
            this.pnlResults.Controls.Add(this.pnlSummary);
            this.pnlResults.Controls.Add(this.pnlStartStop);
            resources.ApplyResources(this.pnlResults, "pnlResults");
            this.pnlResults.Name = "pnlResults";
            // lvResults
            this.lvResults.Columns.Add(this.colTimeStamp);
            this.lvResults.Columns.Add(this.colResult);
            this.lvResults.Columns.Add(this.colTime);
            this.lvResults.ContextMenu = this.cxPingMenu;
            resources.ApplyResources(this.lvResults, "lvResults");
            this.lvResults.FullRowSelect = true;
            this.lvResults.Name = "lvResults";
            this.lvResults.View = System.Windows.Forms.View.Details;
            // colTimeStamp
            resources.ApplyResources(this.colTimeStamp, "colTimeStamp");
            // colResult
            resources.ApplyResources(this.colResult, "colResult");
            // colTime
            resources.ApplyResources(this.colTime, "colTime");
            // cxPingMenu
            this.cxPingMenu.MenuItems.Add(this.miClear);
            // miClear
            resources.ApplyResources(this.miClear, "miClear");
            this.miClear.Click += new System.EventHandler(this.miClear_Click);
            // pnlSummary
            this.pnlSummary.Controls.Add(this.lblFailureCount);
            this.pnlSummary.Controls.Add(this.lblSuccessCount);
            resources.ApplyResources(this.pnlSummary, "pnlSummary");
            this.pnlSummary.Name = "pnlSummary";
            // lblFailureCount
            resources.ApplyResources(this.lblFailureCount, "lblFailureCount");
            this.lblFailureCount.Name = "lblFailureCount";
            // lblSuccessCount
            resources.ApplyResources(this.lblSuccessCount, "lblSuccessCount");
            this.lblSuccessCount.Name = "lblSuccessCount";
            // pnlStartStop
            this.pnlStartStop.Controls.Add(this.btnStartStop);
            resources.ApplyResources(this.pnlStartStop, "pnlStartStop");
            this.pnlStartStop.Name = "pnlStartStop";
            // btnStartStop
            resources.ApplyResources(this.btnStartStop, "btnStartStop");
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // pnlControls
            this.pnlControls.Controls.Add(this.cbLogResults);
            this.pnlControls.Controls.Add(this.cbFailuresOnly);
            this.pnlControls.Controls.Add(this.lblSpacer2);
            this.pnlControls.Controls.Add(this.pnlFrequency);
            this.pnlControls.Controls.Add(this.lblSpacer1);
            this.pnlControls.Controls.Add(this.pnlIP);
            resources.ApplyResources(this.pnlControls, "pnlControls");
            this.pnlControls.Name = "pnlControls";
            // cbLogResults
            resources.ApplyResources(this.cbLogResults, "cbLogResults");
            this.cbLogResults.Name = "cbLogResults";
            // cbFailuresOnly
            resources.ApplyResources(this.cbFailuresOnly, "cbFailuresOnly");
            this.cbFailuresOnly.Name = "cbFailuresOnly";
            // lblSpacer2
            resources.ApplyResources(this.lblSpacer2, "lblSpacer2");
            this.lblSpacer2.Name = "lblSpacer2";
            // pnlFrequency
            this.pnlFrequency.Controls.Add(this.cmbFrequency);
            this.pnlFrequency.Controls.Add(this.lblFrequency);
            resources.ApplyResources(this.pnlFrequency, "pnlFrequency");
            this.pnlFrequency.Name = "pnlFrequency";
            // cmbFrequency
            resources.ApplyResources(this.cmbFrequency, "cmbFrequency");
            this.cmbFrequency.Items.Add(resources.GetString("cmbFrequency.Items"));
            this.cmbFrequency.Items.Add(resources.GetString("cmbFrequency.Items1"));
            this.cmbFrequency.Items.Add(resources.GetString("cmbFrequency.Items2"));
            this.cmbFrequency.Items.Add(resources.GetString("cmbFrequency.Items3"));
            this.cmbFrequency.Items.Add(resources.GetString("cmbFrequency.Items4"));
            this.cmbFrequency.Items.Add(resources.GetString("cmbFrequency.Items5"));
            this.cmbFrequency.Name = "cmbFrequency";
            // lblFrequency
            resources.ApplyResources(this.lblFrequency, "lblFrequency");
            this.lblFrequency.Name = "lblFrequency";
            // lblSpacer1
            resources.ApplyResources(this.lblSpacer1, "lblSpacer1");
            this.lblSpacer1.Name = "lblSpacer1";
            // pnlIP
            this.pnlIP.Controls.Add(this.edtIP);
            this.pnlIP.Controls.Add(this.lblIP);
            resources.ApplyResources(this.pnlIP, "pnlIP");
            this.pnlIP.Name = "pnlIP";
            // edtIP
            resources.ApplyResources(this.edtIP, "edtIP");
            this.edtIP.Name = "edtIP";
            // lblIP
            resources.ApplyResources(this.lblIP, "lblIP");
            this.lblIP.Name = "lblIP";
            // tsWebService
            this.tsWebService.Controls.Add(this.pnlWebServiceResults);
            this.tsWebService.Controls.Add(this.lblSpacer14);
            this.tsWebService.Controls.Add(this.btnTestWebService);
            this.tsWebService.Controls.Add(this.lblSpacer13);
            this.tsWebService.Controls.Add(this.splitter3);
            this.tsWebService.Controls.Add(this.pnlWindowsAuth);
            this.tsWebService.Controls.Add(this.cbWindowsAuth);
            this.tsWebService.Controls.Add(this.lblSpacer10);
            this.tsWebService.Controls.Add(this.pnlWebService);
            this.tsWebService.Controls.Add(this.lblSpacer9);
            resources.ApplyResources(this.tsWebService, "tsWebService");
            this.tsWebService.Name = "tsWebService";
            // pnlWebServiceResults
            this.pnlWebServiceResults.BackColor = System.Drawing.Color.LimeGreen;
            this.pnlWebServiceResults.Controls.Add(this.btnWebServiceDetails);
            this.pnlWebServiceResults.Controls.Add(this.lblWebServiceResult);
            resources.ApplyResources(this.pnlWebServiceResults, "pnlWebServiceResults");
            this.pnlWebServiceResults.Name = "pnlWebServiceResults";
            // btnWebServiceDetails
            resources.ApplyResources(this.btnWebServiceDetails, "btnWebServiceDetails");
            this.btnWebServiceDetails.Name = "btnWebServiceDetails";
            this.btnWebServiceDetails.Click += new System.EventHandler(this.btnWebServiceDetails_Click);
            // lblWebServiceResult
            resources.ApplyResources(this.lblWebServiceResult, "lblWebServiceResult");
            this.lblWebServiceResult.Name = "lblWebServiceResult";
            // lblSpacer14
            resources.ApplyResources(this.lblSpacer14, "lblSpacer14");
            this.lblSpacer14.Name = "lblSpacer14";
            // btnTestWebService
            resources.ApplyResources(this.btnTestWebService, "btnTestWebService");
            this.btnTestWebService.Name = "btnTestWebService";
            this.btnTestWebService.Click += new System.EventHandler(this.btnTestWebService_Click);
            // lblSpacer13
            resources.ApplyResources(this.lblSpacer13, "lblSpacer13");
            this.lblSpacer13.Name = "lblSpacer13";
            // splitter3
            resources.ApplyResources(this.splitter3, "splitter3");
            this.splitter3.Name = "splitter3";
            // pnlWindowsAuth
            this.pnlWindowsAuth.Controls.Add(this.pnlDomain);
            this.pnlWindowsAuth.Controls.Add(this.lblSpacer12);
            this.pnlWindowsAuth.Controls.Add(this.pnlPassword);
            this.pnlWindowsAuth.Controls.Add(this.lblSpacer11);
            this.pnlWindowsAuth.Controls.Add(this.pnlUsername);
            resources.ApplyResources(this.pnlWindowsAuth, "pnlWindowsAuth");
            this.pnlWindowsAuth.Name = "pnlWindowsAuth";
            // pnlDomain
            this.pnlDomain.Controls.Add(this.edtDomain);
            this.pnlDomain.Controls.Add(this.lblDomain);
            resources.ApplyResources(this.pnlDomain, "pnlDomain");
            this.pnlDomain.Name = "pnlDomain";
            // edtDomain
            resources.ApplyResources(this.edtDomain, "edtDomain");
            this.edtDomain.Name = "edtDomain";
            // lblDomain
            resources.ApplyResources(this.lblDomain, "lblDomain");
            this.lblDomain.Name = "lblDomain";
            // lblSpacer12
            resources.ApplyResources(this.lblSpacer12, "lblSpacer12");
            this.lblSpacer12.Name = "lblSpacer12";
            // pnlPassword
            this.pnlPassword.Controls.Add(this.edtPassword);
            this.pnlPassword.Controls.Add(this.lblPassword);
            resources.ApplyResources(this.pnlPassword, "pnlPassword");
            this.pnlPassword.Name = "pnlPassword";
            // edtPassword
            resources.ApplyResources(this.edtPassword, "edtPassword");
            this.edtPassword.Name = "edtPassword";
            // lblPassword
            resources.ApplyResources(this.lblPassword, "lblPassword");
            this.lblPassword.Name = "lblPassword";
            // lblSpacer11
            resources.ApplyResources(this.lblSpacer11, "lblSpacer11");
            this.lblSpacer11.Name = "lblSpacer11";
            // pnlUsername
            this.pnlUsername.Controls.Add(this.edtUsername);
            this.pnlUsername.Controls.Add(this.lblUserName);
            resources.ApplyResources(this.pnlUsername, "pnlUsername");
            this.pnlUsername.Name = "pnlUsername";
            // edtUsername
            resources.ApplyResources(this.edtUsername, "edtUsername");
            this.edtUsername.Name = "edtUsername";
            // lblUserName
            resources.ApplyResources(this.lblUserName, "lblUserName");
            this.lblUserName.Name = "lblUserName";
            // cbWindowsAuth
            resources.ApplyResources(this.cbWindowsAuth, "cbWindowsAuth");
            this.cbWindowsAuth.Name = "cbWindowsAuth";
            this.cbWindowsAuth.Click += new System.EventHandler(this.cbWindowsAuth_Click);
            // lblSpacer10
            resources.ApplyResources(this.lblSpacer10, "lblSpacer10");
            this.lblSpacer10.Name = "lblSpacer10";
            // pnlWebService
            this.pnlWebService.Controls.Add(this.edtWebServiceURL);
            this.pnlWebService.Controls.Add(this.lblWebServiceURL);
            resources.ApplyResources(this.pnlWebService, "pnlWebService");
            this.pnlWebService.Name = "pnlWebService";
            // edtWebServiceURL
            resources.ApplyResources(this.edtWebServiceURL, "edtWebServiceURL");
            this.edtWebServiceURL.Name = "edtWebServiceURL";
            // lblWebServiceURL
            resources.ApplyResources(this.lblWebServiceURL, "lblWebServiceURL");
            this.lblWebServiceURL.Name = "lblWebServiceURL";
            // lblSpacer9
            resources.ApplyResources(this.lblSpacer9, "lblSpacer9");
            this.lblSpacer9.Name = "lblSpacer9";
            // tsNAS
            this.tsNAS.Controls.Add(this.pnlNASResults);
            this.tsNAS.Controls.Add(this.lblSpacer7);
            this.tsNAS.Controls.Add(this.btnTestNAS);
            this.tsNAS.Controls.Add(this.llblSpacer6);
            this.tsNAS.Controls.Add(this.splitter2);
            this.tsNAS.Controls.Add(this.lblSpacer5);
            this.tsNAS.Controls.Add(this.pnlPDACode);
            this.tsNAS.Controls.Add(this.lblSpacer4);
            this.tsNAS.Controls.Add(this.pnlNavCompany);
            this.tsNAS.Controls.Add(this.lblSpacer3);
            this.tsNAS.Controls.Add(this.splitter1);
            this.tsNAS.Controls.Add(this.lblNASNote);
            this.tsNAS.Controls.Add(this.lblSpacer8);
            resources.ApplyResources(this.tsNAS, "tsNAS");
            this.tsNAS.Name = "tsNAS";
            // pnlNASResults
            this.pnlNASResults.BackColor = System.Drawing.Color.Red;
            this.pnlNASResults.Controls.Add(this.btnNASDetails);
            this.pnlNASResults.Controls.Add(this.lblNASResults);
            resources.ApplyResources(this.pnlNASResults, "pnlNASResults");
            this.pnlNASResults.Name = "pnlNASResults";
            // btnNASDetails
            resources.ApplyResources(this.btnNASDetails, "btnNASDetails");
            this.btnNASDetails.Name = "btnNASDetails";
            this.btnNASDetails.Click += new System.EventHandler(this.btnNASDetails_Click);
            // lblNASResults
            resources.ApplyResources(this.lblNASResults, "lblNASResults");
            this.lblNASResults.Name = "lblNASResults";
            // lblSpacer7
            resources.ApplyResources(this.lblSpacer7, "lblSpacer7");
            this.lblSpacer7.Name = "lblSpacer7";
            // btnTestNAS
            resources.ApplyResources(this.btnTestNAS, "btnTestNAS");
            this.btnTestNAS.Name = "btnTestNAS";
            this.btnTestNAS.Click += new System.EventHandler(this.btnTestNAS_Click);
            // llblSpacer6
            resources.ApplyResources(this.llblSpacer6, "llblSpacer6");
            this.llblSpacer6.Name = "llblSpacer6";
            // splitter2
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            // lblSpacer5
            resources.ApplyResources(this.lblSpacer5, "lblSpacer5");
            this.lblSpacer5.Name = "lblSpacer5";
            // pnlPDACode
            this.pnlPDACode.Controls.Add(this.edtPDACode);
            this.pnlPDACode.Controls.Add(this.lblPDAConfig);
            resources.ApplyResources(this.pnlPDACode, "pnlPDACode");
            this.pnlPDACode.Name = "pnlPDACode";
            // edtPDACode
            resources.ApplyResources(this.edtPDACode, "edtPDACode");
            this.edtPDACode.Name = "edtPDACode";
            // lblPDAConfig
            resources.ApplyResources(this.lblPDAConfig, "lblPDAConfig");
            this.lblPDAConfig.Name = "lblPDAConfig";
            // lblSpacer4
            resources.ApplyResources(this.lblSpacer4, "lblSpacer4");
            this.lblSpacer4.Name = "lblSpacer4";
            // pnlNavCompany
            this.pnlNavCompany.Controls.Add(this.edtNavCompany);
            this.pnlNavCompany.Controls.Add(this.lblCompanyName);
            resources.ApplyResources(this.pnlNavCompany, "pnlNavCompany");
            this.pnlNavCompany.Name = "pnlNavCompany";
            // edtNavCompany
            resources.ApplyResources(this.edtNavCompany, "edtNavCompany");
            this.edtNavCompany.Name = "edtNavCompany";
            // lblCompanyName
            resources.ApplyResources(this.lblCompanyName, "lblCompanyName");
            this.lblCompanyName.Name = "lblCompanyName";
            // lblSpacer3
            resources.ApplyResources(this.lblSpacer3, "lblSpacer3");
            this.lblSpacer3.Name = "lblSpacer3";
            // splitter1
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // lblNASNote
            resources.ApplyResources(this.lblNASNote, "lblNASNote");
            this.lblNASNote.Name = "lblNASNote";
            // lblSpacer8
            resources.ApplyResources(this.lblSpacer8, "lblSpacer8");
            this.lblSpacer8.Name = "lblSpacer8";
            // basicTabPage
            this.basicTabPage.Controls.Add(this.detailsTextBox);
            this.basicTabPage.Controls.Add(this.getDetailsButton);
            resources.ApplyResources(this.basicTabPage, "basicTabPage");
            this.basicTabPage.Name = "basicTabPage";
            // detailsTextBox
            resources.ApplyResources(this.detailsTextBox, "detailsTextBox");
            this.detailsTextBox.Name = "detailsTextBox";
            this.detailsTextBox.ReadOnly = true;
            // getDetailsButton
            resources.ApplyResources(this.getDetailsButton, "getDetailsButton");
            this.getDetailsButton.Name = "getDetailsButton";
            this.getDetailsButton.Click += new System.EventHandler(this.getDetailsButton_Click);
            // helpPage
            this.helpPage.Controls.Add(this.label5);
            this.helpPage.Controls.Add(this.label4);
            this.helpPage.Controls.Add(this.label3);
            this.helpPage.Controls.Add(this.label2);
            this.helpPage.Controls.Add(this.label1);
            this.helpPage.Controls.Add(this.CALDEVIOWorks);
            resources.ApplyResources(this.helpPage, "helpPage");
            this.helpPage.Name = "helpPage";
            this.helpPage.Tag = "";
            // label5
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // label4
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // label3
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // label2
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // CALDEVIOWorks
            resources.ApplyResources(this.CALDEVIOWorks, "CALDEVIOWorks");
            this.CALDEVIOWorks.Name = "CALDEVIOWorks";
            // frmConnectTestMain
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Menu = this.mainMenu1;
            this.Name = "frmConnectTestMain";
            this.Load += new System.EventHandler(this.frmConnectTestMain_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmConnectTestMain_Closing);
            this.tabControl1.ResumeLayout(false);
            this.tsPingTest.ResumeLayout(false);
            this.pnlResults.ResumeLayout(false);
            this.pnlSummary.ResumeLayout(false);
            this.pnlStartStop.ResumeLayout(false);
            this.pnlControls.ResumeLayout(false);
            this.pnlFrequency.ResumeLayout(false);
            this.pnlIP.ResumeLayout(false);
            this.tsWebService.ResumeLayout(false);
            this.pnlWebServiceResults.ResumeLayout(false);
            this.pnlWindowsAuth.ResumeLayout(false);
            this.pnlDomain.ResumeLayout(false);
            this.pnlPassword.ResumeLayout(false);
            this.pnlUsername.ResumeLayout(false);
            this.pnlWebService.ResumeLayout(false);
            this.tsNAS.ResumeLayout(false);
            this.pnlNASResults.ResumeLayout(false);
            this.pnlPDACode.ResumeLayout(false);
            this.pnlNavCompany.ResumeLayout(false);
            this.basicTabPage.ResumeLayout(false);
            this.helpPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion


        //---------------------------------------------------------------------------------------------------------
        private Frequencies Frequency
        //---------------------------------------------------------------------------------------------------------
        {
            // If nothing is selected, SelectedIndex is -1, which is not a named value.
            // getFrequencySleepTimeMS then returns 0 and ONCE does not match, so resetPingPage
            // selects index 0 before any test can start.
            get { return (Frequencies)cmbFrequency.SelectedIndex; }
        }


        //---------------------------------------------------------------------------------------------------------
        private bool LogPingResults
        //---------------------------------------------------------------------------------------------------------
        {
            // Pass-through to the Log results checkbox. addPingResult reads it to decide whether
            // each result is written to the log.
            get { return cbLogResults.Checked; }
            set { cbLogResults.Checked = value; }
        }


        //---------------------------------------------------------------------------------------------------------
        private bool ShowPingSuccesses
        //---------------------------------------------------------------------------------------------------------
        {
            // Inverted view of the Failures only checkbox: true means successful pings are also
            // listed. Setting it true unchecks the box.
            get { return !cbFailuresOnly.Checked; }
            set { cbFailuresOnly.Checked = !value; }
        }


        //---------------------------------------------------------------------------------------------------------
        private void loadAndStartTests()
        //---------------------------------------------------------------------------------------------------------
        {
            // The dialog is shown before any work and hidden in the finally block, so it
            // disappears even when a step throws.
            ProgressDialog.Reset();
            ProgressDialog.ShowProgress();
            try
            {
                ProgressDialog.SetPercentComplete(0.1, "Loading config...");

                // Must come first, because the three reset methods read m_htConfigResults and the
                // tests read the text boxes those resets fill.
                parseWMDMConfigFile();
                ProgressDialog.SetPercentComplete(0.20);

                //Default entry text
                resetPingPage();
            
                //Default entry text
                resetWebServicePage();
            
                //Default entry text
                resetNASPage();

                // Success
                _log.Info("Initialization complete");
            
                // Testing
                ProgressDialog.SetPercentComplete(0.5, "Test basic connectivity...");
                // Fills the details tab. testWebService and testNAS also call this, so it runs
                // several times during startup.
                testBasicConnectivity();

                ProgressDialog.SetPercentComplete(0.6, "Test web service...");
                // testWebService and testNAS catch their own exceptions and only colour their
                // result panels, so a failing service does not stop the startup sequence from
                // reaching SetAllControlStates(true).
                testWebService();
            
                ProgressDialog.SetPercentComplete(0.7, "Test NAS...");
                // Runs the NAS chain once while its tab still exists; frmConnectTestMain_Load
                // removes the NAS tab right after this method returns.
                testNAS();
            
                ProgressDialog.SetPercentComplete(0.8, "Success...");
                // Only reached when parsing, the resets and the connectivity step did not throw,
                // since any exception jumps straight to the catch and leaves the state set in the
                // constructor.
                SetAllControlStates(true);

                // If errors make sure auto-send is set
                SOLRIFEN.WMDM.Common.Troubleshoot.UploadLogsHelper.SetAutoSendFlagAndAttemptSend();
            }
            catch(Exception ex)
            {
                // Failure
                _log.Error("initialization failed.", ex);
            }
            finally
            {
                // Runs on both the success and the failure path.
                ProgressDialog.HideProgress();
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void parseWMDMConfigFile()
        //---------------------------------------------------------------------------------------------------------
        {
            // Reads Config.xml from the assembly folder and copies every CONFIG/OPTION element's
            // key and value attributes into m_htConfigResults.
            _log.Debug("Parsing WMDM Config File");
            XmlDocument oDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities named in the
            // file.
            oDoc.XmlResolver = null;

            string file = SOLRIFEN.WMDM.Common.CommonFunctions.GetFileInAssemblyLocation("Config.xml");
            oDoc.Load(file);
            _log.DebugFormat("Loaded: {0}", file);

            // An XPath with no leading slash, evaluated from the document node, so it matches
            // OPTION children of a root element named CONFIG. Other layouts yield an empty list
            // and leave the table empty.
            XmlNodeList elementNodes = oDoc.SelectNodes("CONFIG/OPTION");
            foreach(XmlNode itemNode in elementNodes)
            {
                // Keys are lower-cased so lookups such as "webservice" and "login_mode" ignore
                // case in the file. An OPTION missing either attribute makes the indexer return
                // null and this line throw NullReferenceException.
                string key = (itemNode.Attributes["key"].Value).ToString().ToLower();
                string val = (itemNode.Attributes["value"].Value).ToString();

                // Hashtable.Add throws ArgumentException on a repeated key, including two keys
                // that differ only in case. That exception ends loadAndStartTests before any page
                // is reset.
                m_htConfigResults.Add(key, val);
                _log.DebugFormat("[{0}] ==> [{1}]", key, val);
            }
        }



        //--------------------------------------------------------
        public SOLRIFEN.WMDM.Common.DataServer getWebService()
        //--------------------------------------------------------
        {
            // Debugging stuff
            _log.Info("Creating Webservice");

            // Built fresh from the current text box values on every call, so edits to URL,
            // company, PDA code or credentials take effect on the next test without reloading the
            // config.
            DataServer oService = new DataServer(edtWebServiceURL.Text, edtNavCompany.Text, "", edtUsername.Text, edtPassword.Text, edtDomain.Text, edtPDACode.Text, cbWindowsAuth.Checked);

            // More debugging stuff
            _log.InfoFormat("URL: {0}", edtWebServiceURL.Text);
            // Only the URL, user name and domain are logged; the password goes to the constructor
            // but is never written to the log.
            if (cbWindowsAuth.Checked)
            {
                _log.Info("Using windows authentication");
                _log.InfoFormat("Username: {0}", edtUsername.Text);
                _log.InfoFormat("Domain: {0}", edtDomain.Text);
            }

            _log.Info("Webservice created");

            return oService;
        }


        //--------------------------------------------------------
        public string getWebExceptionStatusString(WebException e)                
        //--------------------------------------------------------
        {
            // Maps a WebException status to readable text for failure messages. A status not
            // listed below keeps this generic default.
            string statusString = "Web connection error";
            switch(e.Status)
            {
                case WebExceptionStatus.ConnectFailure:
                    statusString= "Connect Failure";
                    break;
                case WebExceptionStatus.ConnectionClosed:
                    statusString= "Connectin Closed";
                    break;
                case WebExceptionStatus.KeepAliveFailure:
                    statusString= "Keep Alive Failure";
                    break;
                case WebExceptionStatus.NameResolutionFailure:
                    statusString= "Name Resolution Failure";
                    break;
                case WebExceptionStatus.Pending:
                    statusString= "Pending";
                    break;
                case WebExceptionStatus.PipelineFailure:
                    statusString= "Pipeline Failure";
                    break;
                case WebExceptionStatus.ProtocolError:
                    statusString= "Protocol Error";
                    break;
                case WebExceptionStatus.ProxyNameResolutionFailure:
                    statusString= "Proxy Name Resolution Failure";
                    break;
                case WebExceptionStatus.ReceiveFailure:
                    statusString= "Receive Failure";
                    break;
                case WebExceptionStatus.RequestCanceled:
                    statusString= "Request Canceled";
                    break;
                case WebExceptionStatus.SecureChannelFailure:
                    statusString= "Secure Channel Failure";
                    break;
                case WebExceptionStatus.SendFailure:
                    statusString= "Send Failure";
                    break;
                case WebExceptionStatus.ServerProtocolViolation:
                    statusString= "Server Protocol Violation";
                    break;
                case WebExceptionStatus.Success:
                    statusString= "Success";
                    break;
                case WebExceptionStatus.Timeout:
                    statusString= "Timeout";
                    break;
                case WebExceptionStatus.TrustFailure:
                    statusString= "Trust Failure";
                    break;
            }
            return statusString;
        }


        //=========================================================================================================
        #region PING PAGE
        //=========================================================================================================

        //---------------------------------------------------------------------------------------------------------
        private void resetPingPage()
        //---------------------------------------------------------------------------------------------------------
        {
            try
            {
                // Cleared first, so the box stays empty when the config has no webservice entry.
                edtIP.Text = "";
        
                // The ping target is not stored separately; it is taken from the host part of the
                // configured web service URL.
                if( m_htConfigResults.ContainsKey("webservice"))
                {
                    // Parse webservice url
                    string webservice = m_htConfigResults["webservice"].ToString();
                    _log.DebugFormat("[PING] ==> Webservice from config: {0}", webservice);

                    System.Uri wsURL = new System.Uri(webservice);
                    edtIP.Text = wsURL.Host;
                    _log.DebugFormat("[PING] ==> Set initial server IP to: {0}", edtIP.Text);
                }

                // Index 0 is Frequencies.ONCE, so the default run sends a single ping.
                cmbFrequency.SelectedIndex = 0;
            
                // Default is to list every result and log every result.
                ShowPingSuccesses = true;
                LogPingResults = true;
                // Shows the current tallies, which are 0 before any ping has run.
                updatePingResultCounts();
            }
            catch(Exception e) 
            {
                _log.Error(e);
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void btnStartStop_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Refreshes the network details tab on every Start or Stop press, before the toggle.
            testBasicConnectivity();

            // The same button toggles between starting and stopping, keyed on the shared flag
            // rather than on its caption.
            if (m_bPingStarted)
            {
                stopPingTest();
            }
            else
            {
                startPingTest();
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void stopPingTest()
        //---------------------------------------------------------------------------------------------------------
        {
            // Stop.
            _log.Info("[PING] ==> Test stopped");
            // The totals are logged before any state changes, so they reflect every result
            // delivered so far.
            _log.InfoFormat("[PING] ==> Total Successes: {0}", m_iSuccessCount);
            _log.InfoFormat("[PING] ==> Total Failures: {0}", m_iFailureCount);
            try
            {
                // Cleared before waiting, so the worker's loop condition fails at its next check
                // and the loop can end on its own.
                m_bPingStarted = false;

                // Stop thread.
                if( m_pingThread != null )
                {
                    // Waits at most 500 ms for the worker to finish. Abort then ends it if it is
                    // still sleeping or inside Send, and the worker swallows the
                    // ThreadAbortException.
                    m_pingThread.Join(500);
                    m_pingThread.Abort();
                }
                // Nulling the field lets a later startPingTest create a fresh thread. The ONCE
                // path also reaches here through Invoke from the worker itself.
                m_pingThread = null;
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            // Change button text.
            btnStartStop.Text = "Start";
        }


        //---------------------------------------------------------------------------------------------------------
        private void startPingTest()
        //---------------------------------------------------------------------------------------------------------
        {
            // Debugging stuff
            _log.Info("[PING] ==> Test started");
            // The target and interval are read from the controls here, on the UI thread, and
            // logged before the snapshot below.
            _log.InfoFormat("[PING] ==> Server: {0}", edtIP.Text);
            _log.InfoFormat("[PING] ==> Frequency: {0}", getFrequencyString(Frequency));
            // Clear past results.
            clearPingResultCount();
            // Counts and the list are both reset, so each run's tallies start at zero. miClear
            // only clears the list.
            clearPingResults();

            // Indicate state.
            m_bPingStarted = true;

            // Change button text.
            btnStartStop.Text = "Stop";

            // The target and interval are copied into fields, so the worker thread reads plain
            // values and never touches the text box or combo box.
            m_ThreadServerIP = edtIP.Text;
            m_ThreadFrequency = this.Frequency;

            // Create thread.
            ThreadStart ts = new ThreadStart(pingServerThread);
            // A new thread is made per run, because a started Thread cannot be restarted.
            m_pingThread = new Thread( ts );

            // Start thread.
            m_pingThread.Start();
        }


        //---------------------------------------------------------------------------------------------------------
        private void pingServerThread()
        //---------------------------------------------------------------------------------------------------------
        {
            // Worker body: ping, post the result to the UI, then sleep for the chosen interval,
            // repeating while m_bPingStarted stays true.
            Ping oPing = new Ping();
            // Control.Invoke blocks this thread until the delegate has run on the UI thread, so
            // results are added in order, one at a time.
            updatePingResults updateResults = new updatePingResults(addPingResult);
            // For ONCE, stopPingTest must run on the UI thread because it changes the button text,
            // so it is marshalled like the results.
            stopPing stop = new stopPing(stopPingTest);  // this is so we always stop after a ping once
            
            try
            {
                // A do/while, so at least one ping is sent even if the flag is cleared before the
                // first check.
                do
                {
                    // Per-ping handling: an exception from Send or Invoke, such as an unknown host
                    // name, becomes a failed row with round-trip 0 and the exception message, and
                    // the loop continues.
                    try
                    {
                        // Ping the server.
                        PingReply oReply = oPing.Send(m_ThreadServerIP);
                        // Update UI with ping result.
                        Invoke(updateResults, new object[] { oReply.RoundtripTime, getResultText(oReply), (oReply.Status == IPStatus.Success) });
                    }
                    catch(System.Threading.ThreadAbortException)
                    {
                        // Do nothing
                    }
                    catch(Exception e)
                    {
                        // Should not see these very often, PC did not respond
                        // Update UI with ping result.
                        Invoke(updateResults, new object[] { 0, e.Message, false });
                    }

                    // If the timer is set to immediate we just stop
                    if( m_ThreadFrequency == Frequencies.ONCE)
                    {
                        // stopPingTest clears m_bPingStarted, so after the sleep below, which is 0
                        // ms for ONCE, the while condition ends the loop.
                        Invoke(stop, null);
                    }

                    // The interval comes from the snapshot taken at start. Example: TEN_SECOND
                    // gives 10000 ms between pings, so changing the combo box has no effect until
                    // the next start.
                    Thread.Sleep( getFrequencySleepTimeMS(m_ThreadFrequency) );
                } while( m_bPingStarted );
            }
            catch(System.Threading.ThreadAbortException)
            {
                // Do nothing
            }
            catch(Exception e)
            {
                // Reached only for exceptions escaping the inner handler; abort exceptions are
                // caught just above and do nothing.
                MessageBox.Show(e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                _log.Error(String.Format("[PING] ==> {0}", e.Message));
            }
            finally
            {
                // Runs on every exit from the loop, adding two seconds before the thread ends.
                Thread.Sleep(2000);
            }
        }

        
        //---------------------------------------------------------------------------------------------------------
        private void clearPingResultCount()
        //---------------------------------------------------------------------------------------------------------
        {
            // Resets both tallies and refreshes the labels at once, so the display matches the
            // zeros.
            m_iSuccessCount = 0;
            m_iFailureCount = 0;
            updatePingResultCounts();
        }


        //---------------------------------------------------------------------------------------------------------
        private void clearPingResults()
        //---------------------------------------------------------------------------------------------------------
        {
            // Clear results.
            lvResults.BeginUpdate();
            // BeginUpdate and EndUpdate bracket the clear so the list redraws once.
            lvResults.Items.Clear();
            lvResults.EndUpdate();
        }


        //---------------------------------------------------------------------------------------------------------
        private string getResultText(PingReply reply)
        //---------------------------------------------------------------------------------------------------------
        {
            // Turns each IPStatus into spaced words for the Result column and the log. Any status
            // not listed here falls to the default text.
            string sResult = "";

            switch (reply.Status)
            {
                case IPStatus.Unknown:
                    sResult = "Unknown";
                    break;

                case IPStatus.Success:
                    sResult = "Success";
                    break;

                case IPStatus.BadDestination:
                    sResult = "Bad Destination";
                    break;

                case IPStatus.BadHeader:
                    sResult = "Bad Header";
                    break;
                
                case IPStatus.BadOption:
                    sResult = "Bad Option";
                    break;

                case IPStatus.BadRoute:
                    sResult = "Bad Route";
                    break;

                case IPStatus.DestinationHostUnreachable:
                    sResult = "Destination Host Unreachable";
                    break;

                case IPStatus.DestinationNetworkUnreachable:
                    sResult = "Destination Network Unreachable";
                    break;

                case IPStatus.DestinationPortUnreachable:
                    sResult = "Destination Port Unreachable";
                    break;

                case IPStatus.DestinationProhibited:
                    sResult = "Destination Prohibited";
                    break;

                case IPStatus.DestinationScopeMismatch:
                    sResult = "Destination Scope Mismatch";
                    break;

                case IPStatus.DestinationUnreachable:
                    sResult = "Destination Unreachable";
                    break;

                case IPStatus.HardwareError:
                    sResult = "Hardware Error";
                    break;

                case IPStatus.IcmpError:
                    sResult = "Icmp Error";
                    break;

                case IPStatus.NoResources:
                    sResult = "No Resources";
                    break;

                case IPStatus.PacketTooBig:
                    sResult = "Packet Too Big";
                    break;

                case IPStatus.ParameterProblem:
                    sResult = "Parameter Problem";
                    break;

                case IPStatus.SourceQuench:
                    sResult = "Source Quench";
                    break;

                case IPStatus.TimedOut:
                    sResult = "Timed Out";
                    break;

                case IPStatus.TimeExceeded:
                    sResult = "Time Exceeded";
                    break;

                case IPStatus.TtlExpired:
                    sResult = "Ttl Expired";
                    break;

                case IPStatus.TtlReassemblyTimeExceeded:
                    sResult = "Ttl Reassembly Time Exceeded";
                    break;

                case IPStatus.UnrecognizedNextHeader:
                    sResult = "Unrecognized Next Header";
                    break;

                // Covers IPStatus values that have no case above.
                default:
                    sResult = "Unknown response";
                    break;
            }

            // Return result.
            return sResult;
        }

        
        //---------------------------------------------------------------------------------------------------------
        private void addPingResult(long roundtriptime, string result, bool success)
        //---------------------------------------------------------------------------------------------------------
        {
            // If only show failures.
            if (this.ShowPingSuccesses || !success)
            {
                // Make sure we did not go over max entries.
                if (lvResults.Items.Count == 600)
                {
                    // Remove one entry.
                    lvResults.Items.RemoveAt(599);
                }

                // Add result to list.
                ListViewItem item = new ListViewItem();
                // Each row holds the local time, the result text and the round-trip ms. Rows are
                // inserted at index 0, so the newest is on top and the cap above removes index
                // 599, the oldest. With 600 rows, a new result drops row 599 and then inserts,
                // keeping the list at 600. Successes are not listed when Failures only is checked,
                // but they are still logged and counted below.
                item.Text = DateTime.Now.ToLongTimeString();
                item.SubItems.Add(result);
                item.SubItems.Add(roundtriptime.ToString());

                // If failure highlight in red.
                if (!success)
                {
                    // Failures are drawn in red so they stand out among success rows.
                    item.ForeColor = Color.Red;
                }

                // Display results.
                lvResults.Items.Insert(0, item);
            }

            // If logging results.
            if (this.LogPingResults)
            {
                // Logging ignores the Failures only filter: with Log results checked, successes
                // are logged at Info and failures at Error.
                if (!success)
                {
                    _log.ErrorFormat("[PING] ==> Failure: {0}", result);
                }
                else
                {
                    _log.InfoFormat("[PING] ==> {0}", result);
                }
            }

            // Update counts.
            if (success)
            {
                // Counts are kept whatever the display and logging filters are set to, so the
                // labels always reflect every ping sent.
                m_iSuccessCount++;
            }
            else
            {
                m_iFailureCount++;
            }
            // Runs on the UI thread, since this method is reached through Invoke, so the labels
            // can be set directly.
            updatePingResultCounts();
        }


        //---------------------------------------------------------------------------------------------------------
        private int getFrequencySleepTimeMS(Frequencies freq)
        //---------------------------------------------------------------------------------------------------------
        {
            // ONCE matches no case and keeps 0, so the worker does not sleep before ending.
            // Example: TEN_MINUTE gives 10 * 60 * 1000 = 600000 ms.
            int iMS = 0;
            switch (freq)
            {
                case Frequencies.ONE_SECOND:
                    iMS = 1000;
                    break;

                case Frequencies.FIVE_SECOND:
                    iMS = 5 * 1000;
                    break;

                case Frequencies.TEN_SECOND:
                    iMS = 10 * 1000;
                    break;

                case Frequencies.ONE_MINUTE:
                    iMS = 60 * 1000;
                    break;

                case Frequencies.TEN_MINUTE:
                    iMS = 10 * 60 * 1000;
                    break;
            }
            // The result goes straight to Thread.Sleep, so 0 means no wait.
            return iMS;
        }


        //---------------------------------------------------------------------------------------------------------
        private void frmConnectTestMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Stop thread.
            if (m_bPingStarted && m_pingThread != null)
            {
                // Ends a running ping loop when the form closes, without waiting for the current
                // Send or sleep to finish.
                m_pingThread.Abort();
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void updatePingResultCounts()
        //---------------------------------------------------------------------------------------------------------
        {
            // Display current tallies.
            lblFailureCount.Text = String.Format("Failures: {0}", m_iFailureCount);
            // Called after every result and on each reset or clear of the counts.
            lblSuccessCount.Text = String.Format("Successes: {0}", m_iSuccessCount);
        }


        //---------------------------------------------------------------------------------------------------------
        private void miClear_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Clears only the rows; the success and failure totals keep counting.
            clearPingResults();
        }


        //---------------------------------------------------------------------------------------------------------
        private string getFrequencyString(Frequencies freq)
        //---------------------------------------------------------------------------------------------------------
        {
            // Text for the start log line. A value outside the enum returns an empty string.
            string sFreq = "";
            switch (freq)
            {
                case Frequencies.ONCE:
                    sFreq = "one time";
                    break;

                case Frequencies.ONE_SECOND:
                    sFreq = "1 second intervals";
                    break;

                case Frequencies.FIVE_SECOND:
                    sFreq = "5 second intervals";
                    break;

                case Frequencies.TEN_SECOND:
                    sFreq = "10 second intervals";
                    break;

                case Frequencies.ONE_MINUTE:
                    sFreq = "1 minute intervals";
                    break;

                case Frequencies.TEN_MINUTE:
                    sFreq = "10 minute intervals";
                    break;
            }
            return sFreq;
        }

        #endregion


        //=========================================================================================================
        #region WEBSERVICE PAGE
        //=========================================================================================================
        //---------------------------------------------------------------------------------------------------------
        private void resetWebServicePage()
        //---------------------------------------------------------------------------------------------------------
        {
            // Cleared first, so the field is empty when the config has no webservice entry.
            edtWebServiceURL.Text = "";

            if ( m_htConfigResults.ContainsKey("webservice"))
            {
                // The full configured URL is used as is; the ping tab uses only its host.
                edtWebServiceURL.Text = m_htConfigResults["webservice"].ToString();
                _log.DebugFormat("[WebService] ==> Set initial webservice to: {0}", edtWebServiceURL.Text);
            }

            // The defaults are no Windows authentication and empty credentials, unless login_mode
            // says otherwise.
            cbWindowsAuth.Checked = false;

            edtUsername.Text = "";
            edtPassword.Text = "";
            edtDomain.Text = "";

            // Only login_mode 2 turns on Windows authentication; any other number leaves the
            // defaults above.
            if ( m_htConfigResults.ContainsKey("login_mode"))
            {
                // Convert.ToInt32 throws FormatException for non-numeric text. That ends
                // loadAndStartTests' try before the NAS page is reset.
                int iLoginMode = Convert.ToInt32(m_htConfigResults["login_mode"]);
                if (iLoginMode == 2)
                {
                    // Windows mode
                    cbWindowsAuth.Checked = true;
                    // With login_mode 2, the config must also hold default_user, default_password
                    // and default_domain. A missing one makes its lookup return null and ToString
                    // throw, which again stops startup here.
                    edtUsername.Text = m_htConfigResults["default_user"].ToString();
                    edtPassword.Text = m_htConfigResults["default_password"].ToString();
                    edtDomain.Text = m_htConfigResults["default_domain"].ToString();

                    _log.Debug("[WebService] ==> Set initial windows authentication to true");
                    _log.DebugFormat("[WebService] ==> Set Login User: {0}", edtUsername.Text);
                    _log.DebugFormat("[WebService] ==> Set Domain: {0}", edtDomain.Text);

                }
            }

            // The enabled state of the credential boxes must match the checkbox set above, since
            // the Click handler does not fire for changes made in code.
            setWindowsAuthenticationState();
            // Leaves the result panel blank and hides Details until a test runs.
            clearWebServiceTestResult();
        }

        
        //---------------------------------------------------------------------------------------------------------
        private void cbWindowsAuth_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Keeps the credential boxes in step with the checkbox after each user click.
            setWindowsAuthenticationState();
        }


        //---------------------------------------------------------------------------------------------------------
        private void setWindowsAuthenticationState()
        //---------------------------------------------------------------------------------------------------------
        {
            // The values stay in the boxes when disabled, and getWebService still passes them
            // along with the checkbox state.
            edtUsername.Enabled = cbWindowsAuth.Checked;
            edtPassword.Enabled = cbWindowsAuth.Checked;
            edtDomain.Enabled = cbWindowsAuth.Checked;
        }


        //---------------------------------------------------------------------------------------------------------
        private void clearWebServiceTestResult()
        //---------------------------------------------------------------------------------------------------------
        {
            // Resets the stored failure text too, so Details can never show an earlier run's
            // message.
            m_sWebServiceResult = "";
            lblWebServiceResult.Text = "";
            pnlWebServiceResults.BackColor = SystemColors.Window;												
            btnWebServiceDetails.Visible = false;
            btnWebServiceDetails.Enabled = false;
        }


        //---------------------------------------------------------------------------------------------------------
        private void btnTestWebService_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // The same test runs once at startup and again on each button press.
            testWebService();
        }


        //---------------------------------------------------------------------------------------------------------
        private void testWebService()
        //---------------------------------------------------------------------------------------------------------
        {
            // Start
            _log.Info("[WebService] ==> Test started");

            // Make sure the result is reset
            clearWebServiceTestResult();
            // Disabled for the duration of the synchronous test, so repeated clicks cannot start
            // overlapping runs. The finally block enables it again.
            btnTestWebService.Enabled = false;

            // Success means EchoOnWebService returned exactly the message sent. An empty reply or
            // a different text is thrown as an exception and reported as a failure.
            try
            {
                // Test connectivity
                testBasicConnectivity();

                // Login
                DataServer oService = getWebService();
                // 1000 ms, and the same figure is passed to the echo call below.
                oService.SetTimeout(1000);

                // Echo Request
                string sMsg = "hello world";
                _log.Debug("Sending  Echo request");

                Hashtable ocollDateTimePing = new Hashtable();
                ocollDateTimePing["ping"] = new DateTime().ToString();
                ocollDateTimePing["pda_hostname"] = "unknown";
                ocollDateTimePing["pda_hostip"] = "unknown";

                // Host name and IP lookups are each wrapped in an empty catch, so an error in
                // either does not fail the web service test.
                try
                {
                    ocollDateTimePing["hostname"] = DataServer.DeterminePdaHostName();
                }
                catch
                {
                }

                // The IP is stored only when the lookup returns a non-empty string.
                try
                {
                    string sIP = DataServer.DetermineIPAddress();
                    if (string.IsNullOrEmpty(sIP) == false) ocollDateTimePing["hostip"] = sIP;
                }
                catch
                {
                }
  

                // Runs on the UI thread and blocks the form until it returns or fails.
                string sResult = oService.EchoOnWebService(sMsg, 1000);

                // A null or empty reply is treated as no connection, and the thrown message
                // reaches the generic catch below.
                if ( string.IsNullOrEmpty(sResult))
                {
                    throw new Exception("Can not connect to web service.");
                }
                else if (sResult.Equals(sMsg))
                {
                    // Success
                    setWebServiceTestSuccess();
                }
                else
                {
                    // Failure
                    throw new Exception(sMsg);
                }
            }
            catch(System.Net.WebException e1)
            {
                // Example: a 404 reply gives "Message: ..., Status: Protocol Error, Code:
                // NotFound, Description: Not Found", where the last two parts come from the branch
                // below.
                string sMsg = string.Format("Message: {0}, Status: {1}", e1.Message, getWebExceptionStatusString(e1));
                if (e1.Status == WebExceptionStatus.ProtocolError)
                {
                    // The code and description are appended only for ProtocolError, where the
                    // server sent an HTTP error response.
                    sMsg += string.Format(", Code: {0}, Description: {1}", ((HttpWebResponse) e1.Response).StatusCode, ((HttpWebResponse) e1.Response).StatusDescription);
                }
                setWebServiceTestFailure(sMsg);
            }
            catch(Exception e2)
            {
                // Any other exception, including those thrown above for an empty or mismatched
                // echo, is reported with just its message.
                setWebServiceTestFailure(e2.Message);
            }
            finally
            {
                // Runs whether the test passed or failed.
                btnTestWebService.Enabled = true;
            }

            _log.Info("[WebService] ==> Test finished");
        }


        //---------------------------------------------------------------------------------------------------------
        private void setWebServiceTestSuccess()
        //---------------------------------------------------------------------------------------------------------
        {
            // m_sWebServiceResult is left empty here because clearWebServiceTestResult already
            // reset it at the start of the test.
            lblWebServiceResult.Text = "Succeeded";
            pnlWebServiceResults.BackColor = Color.LimeGreen;
            btnWebServiceDetails.Visible = false;
            btnWebServiceDetails.Enabled = false;

            _log.Info("[WebService] ==> Succeeded");
        }


        //---------------------------------------------------------------------------------------------------------
        private void setWebServiceTestFailure(string message)
        //---------------------------------------------------------------------------------------------------------
        {
            // Stored for the Details button, which is made visible only on failure.
            m_sWebServiceResult = message;
            
            lblWebServiceResult.Text = "Failed";
            pnlWebServiceResults.BackColor = Color.Red;
            btnWebServiceDetails.Visible = true;
            btnWebServiceDetails.Enabled = true;

            _log.Error(string.Format("[WebService] ==> Failed: {0}", message));
        }


        //---------------------------------------------------------------------------------------------------------
        private void btnWebServiceDetails_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Shows the text stored by the last failure. Details is hidden after a reset or a
            // success.
            MessageBox.Show( m_sWebServiceResult);
        }

        #endregion    


        //=========================================================================================================
        #region NAS PAGE
        //=========================================================================================================
        //---------------------------------------------------------------------------------------------------------
        private void resetNASPage()
        //---------------------------------------------------------------------------------------------------------
        {
            // Pre-fills the company from the config's company key, or leaves it empty.
            edtNavCompany.Text = "";
            if ( m_htConfigResults.ContainsKey("company"))
            {
                edtNavCompany.Text = m_htConfigResults["company"].ToString();
                _log.DebugFormat("[NAS] ==> Set initial company to: {0}", edtNavCompany.Text);
            }
            edtPDACode.Text = "";
            // Pre-fills the device code from the pda_id key, or leaves it empty.
            if ( m_htConfigResults.ContainsKey("pda_id"))
            {
                edtPDACode.Text = m_htConfigResults["pda_id"].ToString();   
                _log.DebugFormat("[NAS] ==> Set initial PDA ID to: {0}", edtPDACode.Text);
            }

            // Clears the result panel so it shows no outcome until the test runs.
            clearNASTestResult();
        }


        //---------------------------------------------------------------------------------------------------------
        private void clearNASTestResult()
        //---------------------------------------------------------------------------------------------------------
        {
            // Same reset pattern as the web service tab: empty text, window colour and a hidden
            // Details button.
            m_sNASResult = "";
            lblNASResults.Text = "";
            pnlNASResults.BackColor = SystemColors.Window;												
            btnNASDetails.Visible = false;
            btnNASDetails.Enabled = false;
        }


        //---------------------------------------------------------------------------------------------------------
        private void btnTestNAS_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Runs the full three-step chain on each press.
            testNAS();
        }


        //---------------------------------------------------------------------------------------------------------
        private void testNAS()
        //---------------------------------------------------------------------------------------------------------
        {
            // Start
            _log.Info("[NAS] ==> Test started");

            // Make sure the result is reset
            clearNASTestResult();
            // Disabled while the synchronous chain runs; the finally block enables it again.
            btnTestNAS.Enabled = false;

            // Called outside the try, which is possible because testBasicConnectivity catches its
            // own exceptions.
            testBasicConnectivity();

            // Names the step in progress, so the failure message says which one threw. Example: if
            // the company step throws "Company not found", the message is "Company Name Test
            // Failed: Company not found".
            string sTest = "";
            try
            {
                DataServer oService = getWebService();
                oService.SetTimeout(1000);
                // These calls block the UI thread, so DoEvents between steps lets the form repaint
                // and process input.
                Application.DoEvents();


                // Echo
                sTest = "Echo";
                // The steps run in order, and the first exception skips the rest and goes to the
                // catch.
                testNASEcho(oService);
                Application.DoEvents();

                // Company name
                sTest = "Company Name";
                // Sends the company name from the text box and passes if the reply is non-empty
                // and has no error element.
                testNASCompany(oService);
                Application.DoEvents();

                // Device ID (pda_id, Config ID, Image ID ...)
                sTest = "Config ID";
                // Sends both company and device code and passes on the same reply rules as the
                // company step.
                testNASConfigID(oService);
                Application.DoEvents();
 


                // End
                setNASTestSuccess();
            }
            catch(Exception e)
            {
                // A single failure message covers whichever step threw, using the step name held
                // in sTest.
                setNASTestFailure(string.Format("{0} Test Failed: {1}", sTest, e.Message));
            }
            finally
            {
                // Runs on both success and failure.
                btnTestNAS.Enabled = true;
            }
            _log.Info("[NAS] ==> Test finished");
        }


        //----------------------------------------------------------------
        private void testNASEcho(DataServer service)
        //----------------------------------------------------------------
        {
            _log.Info("[NAS] ==> Testing Echo");
            // The same text is sent and must come back as the first value of the reply.
            string sMsg = "hello world";
            Hashtable ocollEcho = new Hashtable();
            ocollEcho["message"] = sMsg;

            // Sends event code -100 with the message table and receives the raw reply string.
            string unparsedResult = service.GenerateEvent(-100, ocollEcho);
            _log.DebugFormat("[NAS] ==> Result: {0}", unparsedResult);

            // Runs before the comparison, so an empty or error reply fails with the server's own
            // message rather than a mismatch.
            checkNASResponse(unparsedResult);

            // Just sending back the same thing, that should be enough
            string sResult = CommonFunctions.GetFirstValueInDocument(unparsedResult);
            // A case-sensitive exact match is required, and the error text shows both values.
            if (sResult.Equals(sMsg) == false)
            {
                throw new Exception(string.Format("Output from Echo: {0} did not match input: {1}", sResult, sMsg));
            }
            _log.Info("[NAS] ==> Echo Test: Passed");
        }


        //---------------------------------------------------------------------------------------------------------
        private void testNASCompany(DataServer service)
        //---------------------------------------------------------------------------------------------------------
        {
            _log.Info("[NAS] ==> Testing Company Name");
            Hashtable oColl = new Hashtable();
            // The value is taken straight from the text box, so edits apply to the next run.
            oColl["company_name"] = edtNavCompany.Text;
            _log.InfoFormat("[NAS] ==> Company name: {0}", edtNavCompany.Text);
            // Sends event code -101. Only an empty or error reply fails this step; the reply's
            // content is not checked further.
            string unparsedResult = service.GenerateEvent(-101, oColl);
            _log.DebugFormat("[NAS] ==> Result: {0}", unparsedResult);

            // Throws on an empty reply or an error element, and the caller reports that as
            // "Company Name Test Failed".
            checkNASResponse(unparsedResult);
            _log.Info("[NAS] ==> Company Name Test: Passed");
        }


        //---------------------------------------------------------------------------------------------------------
        private void testNASConfigID(DataServer service)
        //---------------------------------------------------------------------------------------------------------
        {
            _log.Info("[NAS] ==> Testing Config ID");
            Hashtable oColl = new Hashtable();
            // Both fields come from the text boxes, which resetNASPage filled from the config.
            oColl["company_name"] = edtNavCompany.Text;
            oColl["pda_id"] = edtPDACode.Text;
            _log.InfoFormat("[NAS] ==> Company name: {0}", edtNavCompany.Text);
            _log.InfoFormat("[NAS] ==> Config ID: {0}", edtPDACode.Text);
            // Sends event code -102, checked with the same rules as the company step.
            string unparsedResult = service.GenerateEvent(-102, oColl);
            _log.DebugFormat("[NAS] ==> Result: {0}", unparsedResult);

            checkNASResponse(unparsedResult);
            _log.Info("[NAS] ==> Config ID Test: Passed");
        }


        //---------------------------------------------------------------------------------------------------------
        private void setNASTestSuccess()
        //---------------------------------------------------------------------------------------------------------
        {
            // m_sNASResult stays empty because clearNASTestResult reset it when the test began.
            lblNASResults.Text = "Succeeded";
            pnlNASResults.BackColor = Color.LimeGreen;
            btnNASDetails.Visible = false;
            btnNASDetails.Enabled = false;

           _log.Info("[NAS] ==> Succeeded");
        }


        //---------------------------------------------------------------------------------------------------------
        private void setNASTestFailure(string message)
        //---------------------------------------------------------------------------------------------------------
        {
            // Kept for the NAS Details button, which becomes visible only here.
            m_sNASResult = message;

            lblNASResults.Text = "Failed";
            pnlNASResults.BackColor = Color.Red;
            btnNASDetails.Visible = true;
            btnNASDetails.Enabled = true;

            _log.Error(string.Format("[NAS] ==> Failed: {0}", message));
        }


        //---------------------------------------------------------------------------------------------------------
        public void checkNASResponse(string sResult)
        //---------------------------------------------------------------------------------------------------------
        {
            // Throw exception if null or empty
            if (sResult == null || sResult.Trim() == string.Empty)
            {
                // A null, empty or whitespace-only reply counts as no answer.
                throw new WMDMEmptyException("No data returned from NAS");
            }

            // Throw exception if error
            if ( sResult != null && sResult.ToLower().Contains("<error>") )
            {
                // String.Contains is case-sensitive, so the reply is lower-cased first to catch
                // <ERROR> or <Error> as well.
                XmlDocument oDoc = new XmlDocument();
                oDoc.XmlResolver = null;
                // The reply is parsed only when it holds an error tag. Malformed XML makes LoadXml
                // throw XmlException in place of the error message.
                oDoc.LoadXml(sResult);
                throw new WMDMException(
                    XmlTools.GetText(oDoc, "ERROR/MSG") );
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void btnNASDetails_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Shows the text stored by the last NAS failure.
            MessageBox.Show( m_sNASResult );
        }

        #endregion
        //---------------------------------------------------------------------------------------------------------


        //---------------------------------------------------------------------------------------------------------
        private void getDetailsButton_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Refreshes the details text on demand, using the same routine the tests call first.
            testBasicConnectivity();            
        }


        //---------------------------------------------------------------------------------------------------------
        private void testBasicConnectivity()
        //---------------------------------------------------------------------------------------------------------
        {
            // Get basic device/network info
            try
            {
                // Collects the current device and network details into the read-only text box and
                // writes the same text to the log.
                StringBuilder sb = new StringBuilder();
                // The helper appends into the builder passed in, and its text replaces the box's
                // earlier contents.
                SOLRIFEN.WMDM.Common.Troubleshoot.SupportHelper.BuildCurrentNetworkDetails(sb);
                detailsTextBox.Text = sb.ToString();
                _log.Info(detailsTextBox.Text);
            }
            catch(Exception e)
            {
                // Any exception is treated as no network: a fixed message replaces the details,
                // and the exception is logged.
                detailsTextBox.Text = "Please connect to the network.";
                _log.Error(e);
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void frmConnectTestMain_Load(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            try
            {
                // Runs the whole startup sequence on Load, so the first tests happen once the
                // form's controls exist.
                loadAndStartTests();
                // Index 2 is the NAS tab in the designer's order, so it is removed after its
                // startup test has run. The empty catch also hides any error from this removal.
                tabControl1.TabPages.RemoveAt(2);
            }
            catch
            {
            }
        }


        //---------------------------------------------------------------------------------------------------------
        private void miClose_Click(object sender, System.EventArgs e)
        //---------------------------------------------------------------------------------------------------------
        {
            // Close
            this.Close();
        }
	}
}
