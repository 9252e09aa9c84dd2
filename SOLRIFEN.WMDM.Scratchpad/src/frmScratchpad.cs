/*
 * Keeps a local scratch list of scanned barcodes, grouped by a category index and a job string,
 * saved to scratch.xml next to the assembly and sent on through ScratchDataManager. A scan enters
 * through OnBarcodeEntered: document-type barcodes pick a category and create or select a job, bin
 * and tag barcodes set the current bin, and item-like barcodes add an entry to the current job.
 * Choosing a category fills the job combo from m_htCategoryMap, choosing a job fills the entry
 * list from m_oScratchDocument, and selecting an entry fills the quantity and comment details.
 * Category, Job, CurrentBinBarcode, the category map and the loaded document are shared by all
 * handlers, and each add, edit or delete of an entry ends with save().
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using System.Data;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using Loggy = SOLRIFEN.WMDM.Common.Loggy;

namespace SOLRIFEN.WMDM.Scratchpad
{
    /// <summary>
    /// Scratchpad screen built on the standard form base, which supplies CurrentBinBarcode,
    /// FormContext and the default-quantity helpers used below.
    /// </summary>
    public class frmScratchpad : WMDMStandardFormBase
    {
        private System.ComponentModel.IContainer components;
        private MainMenu mainMenu1;
        private MenuItem miClose;
        private MenuItem miMenu;
        private Panel pnlHeader;
        private Panel pnlCategory;
        private Label lblCategoryKey;
        private Panel pnlDetails;
        private Splitter splitter1;
        private Panel pnlJob;
        private Panel pnlQuantity;
        private Label lblQuantity;
        private Button btnChangeQuantity;
        private Label lblQuantityKey;
        private ComboBox cmbCategories;
        private Label lblJobKey;
        private ComboBox cmbJobs;
        private ListView lvEntries;
        private ColumnHeader colBarcode;
        private ColumnHeader colBin;
        private Button btnNewJob;
        private Panel pnlCurrentBin;
        private Label lblBinKey;
        private LinkLabel llblBin;
        /// <summary>
        /// Job string currently selected in cmbJobs; empty means no job is selected and scans or
        /// manual entries are refused.
        /// </summary>
        private string m_sCurrentJob = "";
        private string m_sScratchFileName = "";
        /// <summary>
        /// Placeholder text shown in llblComment when the selected entry has no comment or nothing
        /// is selected.
        /// </summary>
        private string m_sDefaultComment = resn.scratch_1;
        /// <summary>
        /// Placeholder shown in llblBin when the bin is set to an empty value.
        /// </summary>
        private string m_sDefaultBinText = resn.scratch_2;
        /// <summary>
        /// Maps a category index (the cmbCategories position, 0 to Count-1) to an ArrayList of job
        /// strings known for that category.
        /// </summary>
        private Hashtable m_htCategoryMap = new Hashtable();
        private LinkLabel llblComment;
        private MenuItem miNewEntry;
        private MenuItem miTransmit;
        private MenuItem menuItem1;
        private MenuItem menuItem3;
        private MenuItem miDeleteLine;
        private ScratchDataManager m_mgr = null;
        private ScratchDocument m_oScratchDocument;
        /// <summary>
        /// Index of the selected category; entries, job lists and created jobs are all keyed by
        /// this number.
        /// </summary>
        private int m_iCurrentCategory;

		public frmScratchpad()
		{
            // The hourglass is reset in finally, so it is cleared whether construction succeeds or
            // fails.
            CommonFunctions.ShowWaitCursor(); // show hourglass
            try
            {
                //
                // Required for Windows Form Designer support
                //
                InitializeComponent();
                ConfigManager cm = ConfigManager.Instance;
                // Resolved once here; getScratchDocument reloads from this path each time it runs.
                m_sScratchFileName = CommonFunctions.GetFileInAssemblyLocation("scratch.xml");
                m_mgr = new ScratchDataManager();


                // With login required and no user logged in, transmitting is disabled while local
                // scanning still works.
                if (cm.GetValueAsBool("user_login", false) && UserManager.UserID == "")
                {
                    miTransmit.Enabled = false;
                }
                // false rebuilds the category map and selects category 6, which cascades into the
                // job list and entry list.
                this.getScratchDocument(false);
            }
            catch (Exception ex)
            {
                CommonFunctions.ShowDefaultCursor(); 
                Loggy.Log.Error(ex);
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            finally
            {
                CommonFunctions.ShowDefaultCursor(); // this change cursor from hourglass back to default
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmScratchpad));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miNewEntry = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miDeleteLine = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miTransmit = new System.Windows.Forms.MenuItem();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.pnlJob = new System.Windows.Forms.Panel();
            this.btnNewJob = new System.Windows.Forms.Button();
            this.cmbJobs = new System.Windows.Forms.ComboBox();
            this.lblJobKey = new System.Windows.Forms.Label();
            this.pnlCategory = new System.Windows.Forms.Panel();
            this.cmbCategories = new System.Windows.Forms.ComboBox();
            this.lblCategoryKey = new System.Windows.Forms.Label();
            this.pnlDetails = new System.Windows.Forms.Panel();
            this.llblComment = new System.Windows.Forms.LinkLabel();
            this.pnlCurrentBin = new System.Windows.Forms.Panel();
            this.llblBin = new System.Windows.Forms.LinkLabel();
            this.lblBinKey = new System.Windows.Forms.Label();
            this.pnlQuantity = new System.Windows.Forms.Panel();
            this.lblQuantity = new System.Windows.Forms.Label();
            this.btnChangeQuantity = new System.Windows.Forms.Button();
            this.lblQuantityKey = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lvEntries = new System.Windows.Forms.ListView();
            this.colBarcode = new System.Windows.Forms.ColumnHeader();
            this.colBin = new System.Windows.Forms.ColumnHeader();
            this.pnlHeader.SuspendLayout();
            this.pnlJob.SuspendLayout();
            this.pnlCategory.SuspendLayout();
            this.pnlDetails.SuspendLayout();
            this.pnlCurrentBin.SuspendLayout();
            this.pnlQuantity.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miClose);
            this.mainMenu1.MenuItems.Add(this.miMenu);
            // 
            // miClose
            // 
            resources.ApplyResources(this.miClose, "miClose");
            this.miClose.Click += new System.EventHandler(this.miClose_Click);
            // 
            // miMenu
            // 
            this.miMenu.MenuItems.Add(this.miNewEntry);
            this.miMenu.MenuItems.Add(this.menuItem3);
            this.miMenu.MenuItems.Add(this.miDeleteLine);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.miTransmit);
            resources.ApplyResources(this.miMenu, "miMenu");
            // 
            // miNewEntry
            // 
            resources.ApplyResources(this.miNewEntry, "miNewEntry");
            this.miNewEntry.Click += new System.EventHandler(this.miNewEntry_Click);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // miDeleteLine
            // 
            resources.ApplyResources(this.miDeleteLine, "miDeleteLine");
            this.miDeleteLine.Click += new System.EventHandler(this.miDeleteLine_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miTransmit
            // 
            resources.ApplyResources(this.miTransmit, "miTransmit");
            this.miTransmit.Click += new System.EventHandler(this.miTransmit_Click);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.pnlJob);
            this.pnlHeader.Controls.Add(this.pnlCategory);
            resources.ApplyResources(this.pnlHeader, "pnlHeader");
            this.pnlHeader.Name = "pnlHeader";
            // 
            // pnlJob
            // 
            this.pnlJob.Controls.Add(this.btnNewJob);
            this.pnlJob.Controls.Add(this.cmbJobs);
            this.pnlJob.Controls.Add(this.lblJobKey);
            resources.ApplyResources(this.pnlJob, "pnlJob");
            this.pnlJob.Name = "pnlJob";
            // 
            // btnNewJob
            // 
            resources.ApplyResources(this.btnNewJob, "btnNewJob");
            this.btnNewJob.Name = "btnNewJob";
            this.btnNewJob.Click += new System.EventHandler(this.btnNewJob_Click);
            // 
            // cmbJobs
            // 
            resources.ApplyResources(this.cmbJobs, "cmbJobs");
            this.cmbJobs.Name = "cmbJobs";
            this.cmbJobs.SelectedIndexChanged += new System.EventHandler(this.cmbJobs_SelectedIndexChanged);
            // 
            // lblJobKey
            // 
            resources.ApplyResources(this.lblJobKey, "lblJobKey");
            this.lblJobKey.Name = "lblJobKey";
            // 
            // pnlCategory
            // 
            this.pnlCategory.Controls.Add(this.cmbCategories);
            this.pnlCategory.Controls.Add(this.lblCategoryKey);
            resources.ApplyResources(this.pnlCategory, "pnlCategory");
            this.pnlCategory.Name = "pnlCategory";
            // 
            // cmbCategories
            // 
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items1"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items2"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items3"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items4"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items5"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items6"));
            this.cmbCategories.Items.Add(resources.GetString("cmbCategories.Items7"));
            resources.ApplyResources(this.cmbCategories, "cmbCategories");
            this.cmbCategories.Name = "cmbCategories";
            this.cmbCategories.SelectedIndexChanged += new System.EventHandler(this.cmbCategories_SelectedIndexChanged);
            // 
            // lblCategoryKey
            // 
            resources.ApplyResources(this.lblCategoryKey, "lblCategoryKey");
            this.lblCategoryKey.Name = "lblCategoryKey";
            // 
            // pnlDetails
            // 
            this.pnlDetails.Controls.Add(this.llblComment);
            this.pnlDetails.Controls.Add(this.pnlCurrentBin);
            this.pnlDetails.Controls.Add(this.pnlQuantity);
            resources.ApplyResources(this.pnlDetails, "pnlDetails");
            this.pnlDetails.Name = "pnlDetails";
            // 
            // llblComment
            // 
            resources.ApplyResources(this.llblComment, "llblComment");
            this.llblComment.Name = "llblComment";
            this.llblComment.Click += new System.EventHandler(this.llblComment_Click);
            // 
            // pnlCurrentBin
            // 
            this.pnlCurrentBin.Controls.Add(this.llblBin);
            this.pnlCurrentBin.Controls.Add(this.lblBinKey);
            resources.ApplyResources(this.pnlCurrentBin, "pnlCurrentBin");
            this.pnlCurrentBin.Name = "pnlCurrentBin";
            // 
            // llblBin
            // 
            resources.ApplyResources(this.llblBin, "llblBin");
            this.llblBin.Name = "llblBin";
            this.llblBin.Click += new System.EventHandler(this.llblBin_Click);
            // 
            // lblBinKey
            // 
            resources.ApplyResources(this.lblBinKey, "lblBinKey");
            this.lblBinKey.Name = "lblBinKey";
            // 
            // pnlQuantity
            // 
            this.pnlQuantity.Controls.Add(this.lblQuantity);
            this.pnlQuantity.Controls.Add(this.btnChangeQuantity);
            this.pnlQuantity.Controls.Add(this.lblQuantityKey);
            resources.ApplyResources(this.pnlQuantity, "pnlQuantity");
            this.pnlQuantity.Name = "pnlQuantity";
            // 
            // lblQuantity
            // 
            resources.ApplyResources(this.lblQuantity, "lblQuantity");
            this.lblQuantity.Name = "lblQuantity";
            // 
            // btnChangeQuantity
            // 
            resources.ApplyResources(this.btnChangeQuantity, "btnChangeQuantity");
            this.btnChangeQuantity.Name = "btnChangeQuantity";
            this.btnChangeQuantity.Click += new System.EventHandler(this.btnChangeQuantity_Click);
            this.btnChangeQuantity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.btnChangeQuantity.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // lblQuantityKey
            // 
            resources.ApplyResources(this.lblQuantityKey, "lblQuantityKey");
            this.lblQuantityKey.Name = "lblQuantityKey";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // lvEntries
            // 
            this.lvEntries.Columns.Add(this.colBarcode);
            this.lvEntries.Columns.Add(this.colBin);
            resources.ApplyResources(this.lvEntries, "lvEntries");
            this.lvEntries.FullRowSelect = true;
            this.lvEntries.Name = "lvEntries";
            this.lvEntries.View = System.Windows.Forms.View.Details;
            this.lvEntries.SelectedIndexChanged += new System.EventHandler(this.lvEntries_SelectedIndexChanged);
            this.lvEntries.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.lvEntries.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // colBarcode
            // 
            resources.ApplyResources(this.colBarcode, "colBarcode");
            // 
            // colBin
            // 
            resources.ApplyResources(this.colBin, "colBin");
            // 
            // frmScratchpad
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lvEntries);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.pnlDetails);
            this.Controls.Add(this.pnlHeader);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "frmScratchpad";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmScratchpad_Closing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlHeader.ResumeLayout(false);
            this.pnlJob.ResumeLayout(false);
            this.pnlCategory.ResumeLayout(false);
            this.pnlDetails.ResumeLayout(false);
            this.pnlCurrentBin.ResumeLayout(false);
            this.pnlQuantity.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Only the category combo's handler sets this, so it always mirrors
        /// cmbCategories.SelectedIndex.
        /// </summary>
        public int Category
        {
            get { return m_iCurrentCategory; }
            private set { m_iCurrentCategory = value; }
        }

        /// <summary>
        /// Set by the job combo's handler and reset to empty whenever the job combo is cleared.
        /// </summary>
        public string Job
        {
            get { return m_sCurrentJob; }
            private set { m_sCurrentJob = value; }
        }

        #region KeyEvent Overrides
        /// <summary>
        /// Dispatches a scan by barcode type; the category must be set before createJob, because
        /// createJob adds the job to whatever category is current.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string sBarCode)
        {
            SOLRIFEN.WMDM.Common.Barcode.Barcode oBarcode = null;

            try
            {
                try
                {
                    // A factory failure is only logged; the raw text then falls through to the
                    // ItemBarcode fallback below.
                    oBarcode = BarcodeFactory.getBarcode(sBarCode, null, MenuForm.SCRATCHPAD, false, false);
                }
                catch (Exception e)
                {
                    Loggy.Log.Error(e);
                }

                if (oBarcode == null)
                {
                    // Unrecognised input is treated as an item, so past this point oBarcode is
                    // never null.
                    oBarcode = new ItemBarcode(sBarCode);
                }

                if (oBarcode != null)
                {
                    Loggy.LogBarcode(oBarcode);
                    if (oBarcode is ItemBarcode || oBarcode is LPBarcode || oBarcode is TextOnlyBarcode)
                    {
                        // Item-like scans need a job to attach to; without one the user sees an
                        // error and nothing is recorded.
                        if (String.IsNullOrEmpty(Job))
                        {
                            HelperFunctions.ShowError(resn.scratch_3);
                            return;
                        }
                        this.handleItemOrUnknownBarcode(oBarcode);
                    }
                    else if (oBarcode is BinBarcode)
                    {
                        CurrentBinBarcode = (BinBarcode)oBarcode;
                        llblBin.Text = CurrentBinBarcode.BinNumber;
                    }
                    else if (oBarcode is TagBarcode)
                    {
                        // A tag scan only moves the current bin to the tag's bin code; no entry is
                        // created.
                        CurrentBinBarcode = new BinBarcode(((TagBarcode)oBarcode).BinCode);
                        llblBin.Text = CurrentBinBarcode.BinNumber;
                    }
                    else if (oBarcode is ActivityBarcode)
                    {
                        ActivityBarcode oActivity = (ActivityBarcode)oBarcode;

                        // Activity types map to categories 3, 4, 5, or 6 for any other type;
                        // setting SelectedIndex fires the category handler, which refreshes
                        // Category and the job list before createJob runs.
                        if (oActivity.Type == ActivityBarcode.ActivityType.Consumption || oActivity.Type == ActivityBarcode.ActivityType.PriceLabelSLT)
                        {
                            cmbCategories.SelectedIndex = 3;
                        }
                        else if (oActivity.Type == ActivityBarcode.ActivityType.ActivityCount || oActivity.Type == ActivityBarcode.ActivityType.Transfer)
                        {
                            cmbCategories.SelectedIndex = 4;
                        }
                        else if (oActivity.Type == ActivityBarcode.ActivityType.Pick)
                        {
                            cmbCategories.SelectedIndex = 5;
                        }
                        else
                        {
                            cmbCategories.SelectedIndex = 6;
                        }

                        // The activity number is formatted to a string because jobs are stored as
                        // strings.
                        this.createJob(String.Format("{0}", oActivity.ActivityNumber));
                    }
                    else if (oBarcode is ProductionBarcode)
                    {
                        ProductionBarcode oProduction = (ProductionBarcode)oBarcode;

                        cmbCategories.SelectedIndex = 2;
                        // Serial-tracked production orders get a job of order and serial joined by
                        // a space, e.g. order P100 with serial S7 gives "P100 S7".
                        if (oProduction.SerialTracked)
                            this.createJob(String.Format("{0} {1}", oProduction.ProdOrderNumber, oProduction.SerialNumber));
                        else
                            this.createJob(oProduction.ProdOrderNumber);
                    }
                    else if (oBarcode is ReceiptBarcode)
                    {
                        ReceiptBarcode oReceipt = (ReceiptBarcode)oBarcode;
                        cmbCategories.SelectedIndex = 1;
                        this.createJob(oReceipt.ReceiptNumber);
                    }
                    else if (oBarcode is PurchaseBarcode)
                    {
                        PurchaseBarcode oPurchase = (PurchaseBarcode)oBarcode;
                        cmbCategories.SelectedIndex = 1;
                        this.createJob(oPurchase.PurchaseNumber);
                    }
                    else if (oBarcode is ShipmentBarcode)
                    {
                        ShipmentBarcode oShipment = (ShipmentBarcode)oBarcode;
                        cmbCategories.SelectedIndex = 0;
                        this.createJob(oShipment.ShipmentNumber);
                    }
                    else if (oBarcode is CountBarcode)
                    {
                        CountBarcode oCount = (CountBarcode)oBarcode;
                        cmbCategories.SelectedIndex = 7;
                        this.createJob(oCount.SheetNumber);
                    }
                    else if (cmbCategories.SelectedIndex != 0 && cmbCategories.SelectedIndex != 1)
                    {
                        HelperFunctions.ShowInfo(resn.scratch_5);
                    }
                    else if (oBarcode is SalesBarcode)
                    {
                        SalesBarcode oSales = (SalesBarcode)oBarcode;
                        this.createJob(oSales.SalesNumber);
                    }
                    else if (oBarcode is TransferBarcode)
                    {
                        TransferBarcode oTransfer = (TransferBarcode)oBarcode;
                        this.createJob(oTransfer.TransferNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }
        #endregion

        #region Private Methods
        private void frmScratchpad_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaches the scan handler from KeyEventManager so scans stop reaching this form once
            // it is closing.
            KeyEventManager.BarcodeEntered -= new BarcodeEnteredEventHandler(OnBarcodeEntered);
        }
        /// <summary>
        /// Reloads the document from disk and resets the entry list and details; keepCategoryJobs
        /// true leaves the category map and job combo as they are in memory.
        /// </summary>
        private void getScratchDocument(bool keepCategoryJobs)
        {
            this.lvEntries.BeginUpdate();
            // Cleared before the reload so no list item keeps a Tag that points at an entry of the
            // previous document.
            this.lvEntries.Items.Clear();
            this.lvEntries.EndUpdate();
            this.lblQuantity.Text = "";
            this.llblComment.Text = this.m_sDefaultComment;

            try
            {
                // On failure the exception is reported and m_oScratchDocument keeps whatever it
                // held before.
                m_oScratchDocument = ScratchDocument.normalize(this.m_sScratchFileName);
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
            this.generateCategoryMap(keepCategoryJobs);

            // The saved last bin is restored only when no bin is current yet, so a bin already set
            // in this session is kept.
            if (!String.IsNullOrEmpty(m_oScratchDocument.LastUsedBin) && CurrentBinBarcode == null)
            {
                CurrentBinBarcode = new BinBarcode(m_oScratchDocument.LastUsedBin);
                this.llblBin.Text = CurrentBinBarcode.BinNumber;
            }
            
            this.SetEnabledStates();
        }

        /// <summary>
        /// Rebuilds the category-to-jobs map from the document, one ArrayList per combo position.
        /// </summary>
        private void generateCategoryMap(bool keepCategoryJobs)
        {

            if (!keepCategoryJobs)
            {
                // Hashtable.Add throws on an existing key, so the map must be emptied before it is
                // refilled.
                m_htCategoryMap.Clear();
                this.cmbJobs.Items.Clear();
                this.Job = "";
                if (m_oScratchDocument != null)
                {
                    for (int i = 0; i < this.cmbCategories.Items.Count; i++)
                    {
                        ArrayList lJobs = m_oScratchDocument.getJobListByCategory(i);
                        m_htCategoryMap.Add(i, lJobs);
                    }

                    // Selecting index 6 fires the category handler, which fills the job combo and
                    // then the entry list.
                    if (this.cmbCategories.Items.Count > 0)
                        this.cmbCategories.SelectedIndex = 6;
                }
            }
        }

        /// <summary>
        /// Fills the job combo for the current category and selects the first job, which fires the
        /// job handler and loads its entries; with no jobs, Job stays empty and the list stays
        /// blank.
        /// </summary>
        private void populateJobList()
        {
            this.cmbJobs.Items.Clear();
            this.Job = "";
            if (m_oScratchDocument != null && this.m_htCategoryMap.ContainsKey(this.Category))
            {
                ArrayList lJobs = (ArrayList)this.m_htCategoryMap[this.Category];

                foreach (string s in lJobs)
                {
                    this.cmbJobs.Items.Add(s);
                }
                if (this.cmbJobs.Items.Count > 0)
                    this.cmbJobs.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Adds sJob to the current category if it is new, then selects it; the duplicate check is
        /// ArrayList.Contains, an exact, case-sensitive string match.
        /// </summary>
        private void createJob(string sJob)
        {
            if (this.m_htCategoryMap.ContainsKey(this.Category))
            {
                ArrayList lJobs = (ArrayList)this.m_htCategoryMap[this.Category];
                if (!lJobs.Contains(sJob))
                {
                    lJobs.Add(sJob);
                    // The map list and the combo are appended together so combo positions match
                    // the list order.
                    this.cmbJobs.Items.Add(sJob);
                }

                // Selecting the job fires cmbJobs_SelectedIndexChanged, which sets Job and loads
                // that job's entries.
                this.cmbJobs.SelectedIndex = this.cmbJobs.Items.IndexOf(sJob);
            }
            this.SetEnabledStates();
        }

        /// <summary>
        /// Shows the document entries whose category equals iCategory and whose job matches sJob
        /// ignoring case, e.g. job "po-1" also lists entries saved under "PO-1".
        /// </summary>
        public void populateEntries(int iCategory, string sJob)
        {
            this.lvEntries.BeginUpdate();
            this.lvEntries.Items.Clear();
            if (m_oScratchDocument != null)
            {
                foreach (ScratchEntry oEntry in m_oScratchDocument.Entries)
                {
                    if (oEntry.Category == iCategory && oEntry.Job.Equals(sJob, StringComparison.InvariantCultureIgnoreCase))
                    {
                        ListViewItem li = new ListViewItem(oEntry.BarcodeData);
                        li.SubItems.Add(oEntry.Bin);
                        // The Tag keeps the ScratchEntry so quantity, comment and delete actions
                        // can edit the document object directly.
                        li.Tag = oEntry;

                        this.lvEntries.Items.Add(li);
                    }
                }
            }
            this.lvEntries.EndUpdate();
            ListViewHelpers.SelectFirstItem(this.lvEntries);
        }

        private void handleKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void handleKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Creates a scratch entry for the current category, job and bin from an item,
        /// licence-plate or text-only scan, adds it to the list, selects it and saves.
        /// </summary>
        private void handleItemOrUnknownBarcode(SOLRIFEN.WMDM.Common.Barcode.Barcode oBarcode)
        {
            if (CurrentBinBarcode == null)
            {
                // With no bin chosen, an empty-bin BinBarcode is used so entries are stored with
                // an empty bin.
                CurrentBinBarcode = new BinBarcode(String.Empty);
            }

            ScratchEntry oNewEntry = null;

            if (oBarcode is TextOnlyBarcode)
            {
                // Text-only scans are rewrapped as ItemBarcode from their raw text so they follow
                // the item path below.
                oBarcode = new ItemBarcode(oBarcode.OriginalBarcode);
            }

            if (oBarcode is ItemBarcode)
            {
                ItemBarcode barcode = (ItemBarcode)oBarcode;
                // The lot/serial dialog appears only when the item is tracked and the value is
                // still empty; if it is cancelled, the entry is still created with the empty
                // values.
                if ((barcode.LotTracked && barcode.LotNumber.Equals("")) ||
                    (barcode.SerialTracked && barcode.SerialNumber.Equals("")))
                {
                    EnterLotSerialForm enterForm = new EnterLotSerialForm(barcode, barcode.LotTracked, barcode.SerialTracked);
                    if (enterForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                    {
                        barcode.SerialNumber = enterForm.SerialNumber;
                        barcode.LotNumber = enterForm.LotNumber;
                        barcode.ExpirationDate = enterForm.ExpirationDate;
                    }

                    enterForm.Dispose();
                    enterForm = null;
                }

                oNewEntry = m_oScratchDocument.createEntry(this.Category, 
                    this.Job, 
                    CurrentBinBarcode != null ? 
                    CurrentBinBarcode.BinNumber : "", 
                    (ItemBarcode)oBarcode);
            }
            else
            {
                // Non-item barcodes, such as licence plates, are stored by their original text
                // only.
                oNewEntry = m_oScratchDocument.createEntry(this.Category, 
                    this.Job, 
                    CurrentBinBarcode != null ? 
                    CurrentBinBarcode.BinNumber : "", 
                    oBarcode.OriginalBarcode);
            }

            ListViewItem lviNewEntry = new ListViewItem(oNewEntry.BarcodeData);
            lviNewEntry.SubItems.Add(oNewEntry.Bin);
            lviNewEntry.Tag = oNewEntry;
            this.lvEntries.Items.Add(lviNewEntry);
            ListViewHelpers.SelectItem(lvEntries, lviNewEntry);
            // save() wraps any failure in an IOException, which the calling scan handler reports.
            save();
        }

        /// <summary>
        /// Shows the selected entry's quantity and comment, or blanks both when nothing is
        /// selected.
        /// </summary>
        private void setDetailInfo()
        {
            this.lblQuantity.Text = "";
            this.llblComment.Text = "";

            ListViewItem li = ListViewHelpers.GetSelectedItem(this.lvEntries);
            if (li != null)
            {
                ScratchEntry oEntry = (ScratchEntry)li.Tag;
                this.lblQuantity.Text = oEntry.Quantity.ToString();

                if (oEntry.Comment == "")
                {
                    this.llblComment.Text = this.m_sDefaultComment;
                }
                else
                {
                    this.llblComment.Text = oEntry.Comment;
                }
            }
        }

        /// <summary>
        /// Quantity, comment and delete actions all act on the selected entry, so each is enabled
        /// only when one is selected.
        /// </summary>
        protected override void SetEnabledStates()
        {
            ListViewItem li = ListViewHelpers.GetSelectedItem(this.lvEntries); ;
            this.btnChangeQuantity.Enabled = li != null;
            this.llblComment.Enabled = li != null;

            this.miDeleteLine.Enabled = li != null;
        }

        private void doTransmit()
        {
            CommonFunctions.ShowWaitCursor();
            try
            {
                // Yes sends the whole document, No sends only the current category and job, and
                // any other answer sends nothing.
                DialogResult result = HelperFunctions.ShowConfirm(resn.scratch_6);
                if (result == DialogResult.Yes)
                {
                    m_mgr.send(m_oScratchDocument);
                    // Reloading with true keeps the in-memory job lists and the job combo, so the
                    // current jobs stay selectable after sending.
                    getScratchDocument(true);
                }
                else if (result == DialogResult.No)
                {
                    m_mgr.sendJob(m_oScratchDocument, Category, Job);
                    getScratchDocument(true);
                }
            }
            catch (Exception ex)
            {
                // Failures are reported here, so the wait cursor reset below still runs.
                ExceptionHandler.GetExceptionHandler().HandleException(ex, resn.scratch_7, false, Loggy.Log);
            }
            CommonFunctions.ShowDefaultCursor();
        }
        #endregion

        #region Event Handlers
        private void miTransmit_Click(object sender, EventArgs e)
        {
            try
            {
                this.doTransmit();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, resn.scratch_7, false, Loggy.Log);
            }
        }

        private void llblComment_Click(object sender, System.EventArgs e)
        {
            try
            {
                ListViewItem li = ListViewHelpers.GetSelectedItem(this.lvEntries);
                if (li != null)
                {
                    ScratchEntry oEntry = (ScratchEntry)li.Tag;
                    InputTextForm frm = new InputTextForm();
                    frm.Title = resn.scratch_8;
                    frm.Prompt = resn.scratch_9;
                    // Comments are limited to 250 characters by the input form.
                    frm.MaxLength = 250;
                    frm.Value = oEntry.Comment;
                    if (frm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                    {
                        oEntry.Comment = frm.Value;
                        this.llblComment.Text = oEntry.Comment;



                        // Saved only when the dialog returns OK; cancelling leaves the entry
                        // unchanged.
                        save();
                    }
                    // An empty comment shows the placeholder rather than a blank link.
                    if (this.llblComment.Text == "")
                        this.llblComment.Text = this.m_sDefaultComment;

                    frm.Dispose();
                    frm = null;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }
        
        private void cmbCategories_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Category follows the combo index; the entry list is cleared before the job list
                // reloads so entries of the old category do not linger when the new one has no
                // jobs.
                this.Category = this.cmbCategories.SelectedIndex;
                this.lvEntries.Items.Clear();
                this.populateJobList();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void cmbJobs_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Uses the combo's text as the job key, which is the same string createJob added.
                this.Job = this.cmbJobs.Text;
                this.populateEntries(this.Category, this.Job);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void lvEntries_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Details are refreshed before enabled states so both reflect the new selection.
                this.setDetailInfo();
                SetEnabledStates();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Prompts for a job name and adds it to the current category via createJob; focus then
        /// returns to the entry list.
        /// </summary>
        private void btnNewJob_Click(object sender, System.EventArgs e)
        {
            try
            {
                InputTextForm oForm = new InputTextForm();
                oForm.Title = resn.scratch_10;
                oForm.Prompt = resn.scratch_11;
                oForm.MaxLength = 250;
                oForm.Value = "";
                if (oForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                    this.createJob(oForm.Value);
                }

                this.lvEntries.Focus();

                oForm.Dispose();
                oForm = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        private void btnChangeQuantity_Click(object sender, System.EventArgs e)
        {
            try
            {
                ListViewItem li = ListViewHelpers.GetSelectedItem(this.lvEntries);
                if (li != null)
                {
                    ScratchEntry oEntry = (ScratchEntry)li.Tag;
                    // The quantity dialog comes from the extensibility manager, so its concrete
                    // type varies and is disposed below only when it is an EnvironmentAwareForm.
                    IWMDMEnterQuantityForm frm = ExtensibilityManager.Instance.GetEnterQuantityDialog(
                        oEntry.BarcodeData, "", ConfigManager.Instance.GetAllowDecimals(), null, base.FormContext, null);

                    ItemBarcode oItemBarcode = new ItemBarcode(oEntry.BarcodeData);

                    // Item details are loaded first because the default form behaviour and default
                    // quantity are worked out from them.
                    MiscDataManager.getInstance().UpdateItemDetails(oItemBarcode);
                    //overwrite default form behavior with Scratch Form settings.
                    QuantityFormDefaultValues defaultFormBehavior = base.GetDefaultFormBehavior(oItemBarcode);
                    // The dialog opens with the computed default quantity, not the entry's stored
                    // quantity.
                    frm.Quantity = GetDefaultQuantityForScan(defaultFormBehavior, oItemBarcode, null, "");

                    if (frm is IWMDMQuantityValidation)
                    {
                        WMDMStandardFormBase.SetupQuantityValidationBehavior(this, frm as IWMDMQuantityValidation);
                    }

                    if (frm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                    {
                        oEntry.Quantity = frm.Quantity;
                        this.lblQuantity.Text = oEntry.Quantity.ToString();
                        // A quantity of 0 offers to remove the entry; answering No keeps it with
                        // quantity 0.
                        if (frm.Quantity == 0)
                        {
                            if (HelperFunctions.ShowConfirm(resn.scratch_12) == DialogResult.Yes)
                            {
                                lvEntries.Items.Remove(li);
                                // Removed from both the list view and the document so the saved
                                // file matches the screen.
                                m_oScratchDocument.Entries.Remove(oEntry);
                            }
                        }

                        save();
                    }

                    if (frm is EnvironmentAwareForm)
                    {
                        (frm as EnvironmentAwareForm).Dispose();
                        frm = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

            this.lvEntries.Focus();
        }

        /// <summary>
        /// Adds a typed-in entry (up to 250 characters) to the current job, with the current bin or
        /// an empty bin, then selects it and saves.
        /// </summary>
        private void doNewEntry()
        {
            if (this.Job == "")
            {
                HelperFunctions.ShowError(resn.scratch_13);
                return;
            }

            InputTextForm oForm = new InputTextForm();
            oForm.Title = resn.scratch_14;
            oForm.Prompt = resn.scratch_15;
            oForm.MaxLength = 250;
            oForm.Value = "";
            if (oForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
            {
                ScratchEntry oNewEntry = m_oScratchDocument.createEntry(this.Category, this.Job, CurrentBinBarcode != null ? CurrentBinBarcode.BinNumber : "", oForm.Value);
                ListViewItem lviNewEntry = new ListViewItem(oNewEntry.BarcodeData);
                lviNewEntry.SubItems.Add(oNewEntry.Bin);
                lviNewEntry.Tag = oNewEntry;
                this.lvEntries.Items.Add(lviNewEntry);
                ListViewHelpers.SelectItem(lvEntries, lviNewEntry);
                save();
            }
            oForm.Dispose();
            oForm = null;
        }

        private void llblBin_Click(object sender, System.EventArgs e)
        {
            try
            {
                InputTextForm oForm = new InputTextForm();
                oForm.Title = resn.scratch_16;
                oForm.Prompt = resn.scratch_17;
                oForm.MaxLength = 250;
                oForm.Value = "";
                // The dialog is prefilled with the current bin so it can be edited rather than
                // retyped.
                if (CurrentBinBarcode != null)
                {
                    oForm.Value = CurrentBinBarcode.BinNumber;
                }

                if (oForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                    // The new bin is kept in memory only; it reaches the file as LastUsedBin at
                    // the next save().
                    CurrentBinBarcode = new BinBarcode(oForm.Value);
                    this.llblBin.Text = oForm.Value;
                }

                if (this.llblBin.Text == "")
                    this.llblBin.Text = this.m_sDefaultBinText;

                oForm.Dispose();
                oForm = null;
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Records the current bin as LastUsedBin, then writes the document to disk; a null
        /// document is skipped.
        /// </summary>
        private void save()
        {
            try
            {
                if (m_oScratchDocument != null)
                {
                    string sBinCode = String.Empty;
                    if (CurrentBinBarcode != null)
                    {
                        sBinCode = CurrentBinBarcode.BinNumber;
                    }
                    m_oScratchDocument.LastUsedBin = sBinCode;

                    m_oScratchDocument.serialize();
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as an IOException carrying the original as its inner
                // exception, for the caller's handler to report.
                throw new System.IO.IOException("Could not save scratch document", ex);
            }
        }

        private void miNewEntry_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.doNewEntry();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        private void miClose_Click(object sender, System.EventArgs e)
        {
            // Closing fires frmScratchpad_Closing, which detaches the scan handler.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void miSendToFTP_Click(object sender, System.EventArgs e)
        {
        }

        private void miDeleteLine_Click(object sender, System.EventArgs e)
        {
            try
            {
                deleteLine();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// After confirmation, removes the selected entry from the list view and from the document,
        /// then saves.
        /// </summary>
        private void deleteLine()
        {
            ListViewItem li = ListViewHelpers.GetSelectedItem(this.lvEntries);
            if (li != null)
            {
                DialogResult result = HelperFunctions.ShowConfirm(resn.lp_20);
                if (result == DialogResult.Yes)
                {
                    ScratchEntry oEntry = (ScratchEntry)li.Tag;
                    lvEntries.Items.Remove(li);
                    m_oScratchDocument.Entries.Remove(oEntry);
                    save();
                }
            }
        }
        #endregion
    }
}
