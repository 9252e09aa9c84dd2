/*
 * Shows what a warehouse bin holds, in a contents grid and a licence plate grid, or what a shelf
 * holds, in the contents grid only. The two constructors pick the mode: the bin one loads through
 * getBinData and sets m_bBinsRequired, while the shelf one loads through getShelfData. Key presses
 * from the form, the tab control and both grids go to a KeyEventManager, which raises
 * OnBarcodeEntered. A bin scan reloads this screen. An item or licence plate scan is stored in
 * NextScreenBarcode and the form closes. Menu actions work from the selected grid row together
 * with LastBarcode and m_navDS.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using N = SOLRIFEN.WMDM.Resources;

using log4net;

namespace SOLRIFEN.WMDM.InventoryInquiry
{
	/// <summary>
	/// Shows the contents of a bin or shelf.
	/// </summary>
	public class frmInventoryLookupBin : WMDMStandardFormBase, SOLRIFEN.WMDM.Common.Extensibility.IStartNextScreenWithBarcode
	{
		// Class-level constants.
		public enum BlockType
		{
			/// <summary>
			/// Order matters: getBinData casts the integer Block Movement cell to this enum, so 0
			/// is NONE, 1 INBOUND, 2 OUTBOUND and 3 BOTH.
			/// </summary>
			NONE,
			INBOUND,
			OUTBOUND,
			BOTH
		};

		// Member variables.
		private KeyEventManager m_keyEventManager;

		private System.Windows.Forms.Label lblBinDescription;
		private System.Windows.Forms.Panel pnlBlocked;
		private System.Windows.Forms.Label lblBlocked;
		private System.Windows.Forms.Label lblBlockedKey;
		private System.Windows.Forms.Panel pnlType;
		private System.Windows.Forms.Label lblType;
		private System.Windows.Forms.Label lblTypeKey;
		private System.Windows.Forms.Label lblBinCode;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
		private System.Windows.Forms.MenuItem miMenu;
		private System.Windows.Forms.MenuItem miShowLicensePlate;
		private System.Windows.Forms.MenuItem miWhseEntries;
		private System.Windows.Forms.MenuItem miAdjustInventory;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.DataGrid dgBinContents;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.DataGrid dgLicensePlates;
		private System.Windows.Forms.MenuItem menuItem5;
        /// <summary>
        /// Set by the bin constructor and by every scan that parses, including item and licence
        /// plate scans that close the form; null when the form was opened for a shelf.
        /// </summary>
        private Barcode m_LastBarcode;
        /// <summary>
        /// Stays null unless an item or licence plate scan closed the form.
        /// </summary>
        private Barcode m_NextScreenBarcode;

        public Barcode LastBarcode
        {
            get {return m_LastBarcode;}
            set { m_LastBarcode = value;}
        }
        public Barcode NextScreenBarcode
        {
            get { return m_NextScreenBarcode; }
            set { m_NextScreenBarcode = value; }
        }
        /// <summary>
        /// Fetches the bin and shelf data sets and runs the bin print.
        /// </summary>
        private InventoryInquiryDataManager m_mgr = null;
		/// <summary>
		/// True only for the bin constructor; UpdateControls needs it before it enables the
		/// warehouse entries item.
		/// </summary>
		private bool m_bBinsRequired = false;
	    /// <summary>
	    /// The last loaded data set, handed to the adjustment form so it can use the same bin data.
	    /// </summary>
	    private NavDataSet m_navDS = null;

        public frmInventoryLookupBin(BinBarcode oBarcode)
        {
            CommonFunctions.ShowWaitCursor();
            InitializeComponent();

            // STARTUP.
            LastBarcode = oBarcode;

            // Use a keypress manager to filter out any invalid scans
            m_keyEventManager = new KeyEventManager();
            // The manager gets raw key presses through handleKeyPress and raises BarcodeEntered
            // with the scanned text.
            m_keyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(this.OnBarcodeEntered);

			// Initializations.
            ConfigManager cfgMgr = ConfigManager.Instance;

			m_mgr = new InventoryInquiryDataManager();

			m_bBinsRequired = true;

			// Starts disabled; UpdateControls enables it only once a contents row is focused and
			// selected.
			miWhseEntries.Enabled = false;

			// Reset the screen.
			pnlBlocked.Visible = cfgMgr.GetDirectedPicksAndPutAways();	// Don't show these for environments without Bins.
			// The type panel follows the blocked panel, so both show only when the configuration
			// enables directed picks and put-aways.
			pnlType.Visible = pnlBlocked.Visible;
			// There is no try/catch here, so a failure while loading the bin leaves the
			// constructor with that exception.
			getBinData(oBarcode);

            CommonFunctions.ShowDefaultCursor();
		}

		// Given a shelf number instead of a barcode, show the form for a shelf.
        public frmInventoryLookupBin(string sShelfNo)
        {
            CommonFunctions.ShowWaitCursor();
            InitializeComponent();

            // STARTUP.
            LastBarcode = null;

            // Use a keypress manager to filter out any invalid scans
            m_keyEventManager = new KeyEventManager();
            m_keyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(this.OnBarcodeEntered);

			// Initializations.
            ConfigManager cfgMgr = ConfigManager.Instance;

			m_mgr = new InventoryInquiryDataManager();

			// Reset the screen.

			miWhseEntries.Enabled = false;
			// Nothing re-enables adjustment later, and m_bBinsRequired false keeps UpdateControls
			// from enabling warehouse entries for a shelf.
			miAdjustInventory.Enabled = false;
			m_bBinsRequired = false;

			getShelfData(sShelfNo);

            CommonFunctions.ShowDefaultCursor();
		}

		//-------------------------------------------------------------------------
		// Methods
		//-------------------------------------------------------------------------
		private void initializeDisplay()
		{
			// Clears the header labels so no value from a previous bin or shelf stays on screen.
			lblBinCode.Text = "";
			lblBinDescription.Text = "";
			lblBlocked.Text = "";
			lblType.Text = "";
		}

		// Fetch the new bin data and show it.
		private void getBinData(BinBarcode bc)
		{
			initializeDisplay();

			// Fetch the bin data.
			m_navDS = m_mgr.getBinInfo(bc.BinNumber);

			// This data set has 2 tables, so we need to comnfigure 2 grids and data sources for each.
			// Bin contents.
			DataGridManager.CreateGridView(m_navDS, "contents", dgBinContents);
			// The grid view is built for the named table before the grid is bound to that table.
			dgBinContents.DataSource = m_navDS.getTableByName("contents");

			// Licence plates.
			DataGridManager.CreateGridView(m_navDS, "licenseplates", dgLicensePlates);
			dgLicensePlates.DataSource = m_navDS.getTableByName("licenseplates");


			// Show the bin detail lines. (Should only be 1 anyway.)
			lblBinCode.Text = m_navDS.getTableCellValue("bin", 0, "Code");
			// Only row 0 of the bin table is read; any further rows are ignored.
			lblBinDescription.Text = m_navDS.getTableCellValue("bin", 0, "Description");
			lblType.Text = m_navDS.getTableCellValue("bin", 0, "Bin Type Code");

			// Depending on whether it's blocked or not, translate the code to a value.
			BlockType iBlock = (BlockType) Convert.ToInt32(m_navDS.getTableCellValue("bin", 0, "Block Movement"));
			// A value outside 0 to 3 matches no case, so lblBlocked stays empty from
			// initializeDisplay; a cell that is not numeric makes Convert.ToInt32 throw.
			switch (iBlock)
			{
				case BlockType.NONE:
					lblBlocked.Text = "";
					break;
				case BlockType.INBOUND:
					lblBlocked.Text = N.resn.inv_mgmt_bin_1;	// "Inbound"
					break;
				case BlockType.OUTBOUND:
					lblBlocked.Text = N.resn.inv_mgmt_bin_2;	// "Outbound"
					break;
				case BlockType.BOTH:
					lblBlocked.Text = N.resn.inv_mgmt_bin_3;	// "In & Outbound"
					break;
			}
		}

		// Fetch the new shelf data and show it.
		private void getShelfData(string shelfNumber)
		{
			initializeDisplay();

			// Fetch the shelf data.
			m_navDS = m_mgr.getShelfInfo(shelfNumber);

			// 1 table, so we need to comnfigure 1 grids and data sources for.
			DataGridManager.CreateGridView(m_navDS, "contents", dgBinContents);
			// The licence plate grid is not rebound for a shelf.
			dgBinContents.DataSource = m_navDS.getTableByName("contents");

			// Show the shelf detail lines.
			lblBinCode.Text = shelfNumber;
			lblBinDescription.Text = "";
			// A shelf has no bin type, so a resource text stands in for the type.
			lblType.Text = N.resn.inv_mgmt_bin_4;	// "[None]"

			lblBlocked.Text = "";	// No assigned bin, so no block.
		}

		//-------------------------------------------------------------------------
		// Barcode Events
		//-------------------------------------------------------------------------
		private void OnBarcodeEntered(object sender, string barcode)
		{
			// An unrecognised scan yields null and is dropped, leaving LastBarcode and the screen
			// unchanged.
			Barcode b = BarcodeFactory.getBarcode(barcode);
			if (null == b)
				return;

			Loggy.LogBarcode(b);
			// Set before the type checks, so a parsed barcode of any other type replaces
			// LastBarcode while the screen keeps showing the previous bin.
			LastBarcode = b;

            if (b is BinBarcode)
            {
                try
                {
                    // Got a new bin. Get the screen data.
                    getBinData((BinBarcode)b);
                }
                catch (Exception ex)
                {
                    // A failed reload is logged and reported, and the form stays open;
                    // initializeDisplay has already cleared the labels by then.
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, SOLRIFEN.WMDM.Common.Loggy.Log);
                }
            }
            else if (b is ItemBarcode)
            {
                // User scanned an item (No extensions). Pass along the barcode to the next screen and close this one.
                NextScreenBarcode = b;
                // Only the barcode is handed on; opening the next screen is left to the code that
                // reads NextScreenBarcode.
                this.Close();
            }
            else if (b is LPBarcode)
            {
                // User scanned a licence plate. Pass along the barcode to the next screen and close this one.
                NextScreenBarcode = b;
                this.Close();
            }
		}

		//---------------------------------------------
		// Event Handlers.
		//---------------------------------------------
		private void handleKeyDown(object sender, KeyEventArgs e)
		{
			// Keys that another handler already processed are skipped.
			if (e.Handled)
				return;

			if (e.KeyCode == Keys.Escape)
			{
				// Escape closes the form without setting NextScreenBarcode.
				this.Close();
			}
		}

		private void handleKeyPress(object sender, KeyPressEventArgs e)
		{
			// Every key press goes to the manager, which puts scanned characters together into a
			// barcode.
			m_keyEventManager.KeyPressEvent(sender, e);
		}

		private void doShowWhseEntries()
		{
			try
			{
				DataRow row = DataGridManager.GetSelectedRow(dgBinContents);
				// With no selected row nothing happens and no message is shown.
				if (null != row)
				{
					Hashtable criteria = new Hashtable();
					// The bin comes from LastBarcode and the item from the row; variant and unit
					// of measure are passed as empty strings.
					criteria["bin_code"] = ((BinBarcode)LastBarcode).BinNumber;
					criteria["item_number"] = NavTable.GetItem(row);
					criteria["variant_code"] = "";
					criteria["uom"] = "";

					GenericListForm.ConfigureBasicList(NavGenEventID.WMDMInvInquiryMgmt_getWhseEntries, criteria, N.resn.inv_mgmt_bin_5);	// "Warehouse Entries"
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex, SOLRIFEN.WMDM.Common.Loggy.Log);
			}
		}

		private void miClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void miWhseEntries_Click(object sender, System.EventArgs e)
		{
			doShowWhseEntries();
		}

		private void miAdjustInventory_Click(object sender, System.EventArgs e)
		{
			showAdjustForm();
		}

		// Show the inventory adjustment form for the selected line, or for the whole bin if no line is selected.
		private void showAdjustForm()
		{
			// Get the ID of the line selected (if any).
			DataRow row = DataGridManager.GetSelectedRow(dgBinContents);

			// Show a form (either type).
			frmInventoryAdjust adjForm = null;
			// With a selected row the item and variant are filled in; with none, empty strings
			// make the form work on the whole bin.
			if (null != row)
				adjForm = new frmInventoryAdjust(
					new BinBarcode(this.LastBarcode.OriginalBarcode),
					NavTable.GetItem(row),
					NavTable.GetVariant(row),
					m_navDS);
			else	// No line selected
				adjForm = new frmInventoryAdjust(
					new BinBarcode(this.LastBarcode.OriginalBarcode),
					string.Empty,
					string.Empty,
					m_navDS);

			// Shown modally, so the reload below runs only after the adjustment form returns.
			adjForm.ShowEnvironmentAwareDialog(this);

			// Reloads the bin so any adjustments appear, then the dialog is disposed.
			getBinData((BinBarcode)LastBarcode);
			this.Refresh();
			adjForm.Dispose();
			adjForm = null;
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			doPrint();
		}

		/// <summary>
		/// The user has asked us to print the screen.  Print the contents.
		/// </summary>
		public void doPrint()
		{
			try
			{
				BinBarcode bc = (BinBarcode)LastBarcode;

				// The data manager prints by bin number; any error goes to the exception handler,
				// which tells the user.
				m_mgr.doBinPrint(bc.BinNumber);
			}
			catch (Exception ex)
			{
				// Log exception and let the user know about the problem.
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}

		private void dgBinContents_CurrentCellChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Selects the whole current row so the highlight follows the cell before the menu
				// state is worked out again.
				dgBinContents.Select(dgBinContents.CurrentRowIndex);
				UpdateControls();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}

		private void dgLicensePlates_CurrentCellChanged(object sender, System.EventArgs e)
		{
			try
			{
				dgLicensePlates.Select(dgLicensePlates.CurrentRowIndex);
				UpdateControls();
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}

		// When the currently selected line changes, update the menu accordingly.
		private void UpdateControls()
		{
			try
			{
				// Enable or disable the lookup detail menu item.
				miShowLicensePlate.Enabled = false;
				// The grid must be visible, focused and on a row; CurrentRowIndex is -1 when there
				// is no current row.
				if (dgLicensePlates.Visible && dgLicensePlates.Focused && dgLicensePlates.CurrentRowIndex >= 0)
				{
					miShowLicensePlate.Enabled = true;
				}
				else
				{
					miShowLicensePlate.Enabled = false;
				}

				// Update the "show warehouse entries" menu item.
				if (dgBinContents.Visible && dgBinContents.Focused && dgBinContents.CurrentRowIndex >= 0)
				{
					// We selected a line in the non-license-plate bins. Bin code should exist.
					DataRow row = DataGridManager.GetSelectedRow(dgBinContents);
					// Needs a resolvable row and bin mode; a shelf never enables warehouse
					// entries.
					miWhseEntries.Enabled = ((row != null) && m_bBinsRequired);
				}
				else
				{
					miWhseEntries.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}

		//--------------
		// miShowLicensePlateClick()
		//
		// Lookup information about a licence plate the user has selected.
		//--------------
		private void miShowLicensePlate_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Get the actual selected source row to return.
				DataRow row = DataGridManager.GetSelectedRow(dgLicensePlates);

				// Asks the user to pick a line first.
				if (null == row)
				{
					HelperFunctions.ShowInfo(SOLRIFEN.WMDM.Resources.resn.common_select_line_first);
					return;
				}

				// Get the licence plate from the row.
				string licencePlate = NavTable.GetLicencePlate(row);
				// When the row has no licence plate value, the document column is used instead.
				if (string.IsNullOrEmpty(licencePlate))
				{
					licencePlate = NavTable.GetDocument(row);
				}

				// If both are empty the same prompt is shown; otherwise the value goes through
				// OnBarcodeEntered as if scanned, so the scan handling decides the next step.
				if (string.IsNullOrEmpty(licencePlate))
				{
					HelperFunctions.ShowInfo(SOLRIFEN.WMDM.Resources.resn.common_select_line_first);
					return;
				}

				// Pretend someone scanned the barcode.  OnBarcodeEntered will handle the form behaviour.
				OnBarcodeEntered(this, "%LP%" + licencePlate);
			}
			catch (Exception ex)
			{
				ExceptionHandler.GetExceptionHandler().HandleException(ex);
			}
		}

		/// <summary>
		/// Switching tabs changes which grid is visible, so the menu items are worked out again.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Update the menu based on the current control state.
			UpdateControls();
		}

		//-------------------------------------------------------------------------
		// Overrides
		//-------------------------------------------------------------------------

		protected override void OnClosed(EventArgs e)
		{
			// The grid views set up by DataGridManager are released before the base close handling
			// runs.
			DataGridManager.DisposeGridView(dgBinContents);
			DataGridManager.DisposeGridView(dgLicensePlates);

			base.OnClosed(e);
		}

        /// <summary>
        /// Container for designer components; Dispose releases it along with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmInventoryLookupBin));
            this.lblBinDescription = new System.Windows.Forms.Label();
            this.pnlBlocked = new System.Windows.Forms.Panel();
            this.lblBlocked = new System.Windows.Forms.Label();
            this.lblBlockedKey = new System.Windows.Forms.Label();
            this.pnlType = new System.Windows.Forms.Panel();
            this.lblType = new System.Windows.Forms.Label();
            this.lblTypeKey = new System.Windows.Forms.Label();
            this.lblBinCode = new System.Windows.Forms.Label();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miClose = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miAdjustInventory = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miWhseEntries = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miShowLicensePlate = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.dgBinContents = new System.Windows.Forms.DataGrid();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.dgLicensePlates = new System.Windows.Forms.DataGrid();
            this.pnlBlocked.SuspendLayout();
            this.pnlType.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblBinDescription
            // 
            resources.ApplyResources(this.lblBinDescription, "lblBinDescription");
            this.lblBinDescription.Name = "lblBinDescription";
            // 
            // pnlBlocked
            // 
            resources.ApplyResources(this.pnlBlocked, "pnlBlocked");
            this.pnlBlocked.Controls.Add(this.lblBlocked);
            this.pnlBlocked.Controls.Add(this.lblBlockedKey);
            this.pnlBlocked.Name = "pnlBlocked";
            // 
            // lblBlocked
            // 
            resources.ApplyResources(this.lblBlocked, "lblBlocked");
            this.lblBlocked.Name = "lblBlocked";
            // 
            // lblBlockedKey
            // 
            resources.ApplyResources(this.lblBlockedKey, "lblBlockedKey");
            this.lblBlockedKey.Name = "lblBlockedKey";
            // 
            // pnlType
            // 
            resources.ApplyResources(this.pnlType, "pnlType");
            this.pnlType.Controls.Add(this.lblType);
            this.pnlType.Controls.Add(this.lblTypeKey);
            this.pnlType.Name = "pnlType";
            // 
            // lblType
            // 
            resources.ApplyResources(this.lblType, "lblType");
            this.lblType.Name = "lblType";
            // 
            // lblTypeKey
            // 
            resources.ApplyResources(this.lblTypeKey, "lblTypeKey");
            this.lblTypeKey.Name = "lblTypeKey";
            // 
            // lblBinCode
            // 
            resources.ApplyResources(this.lblBinCode, "lblBinCode");
            this.lblBinCode.Name = "lblBinCode";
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
            resources.ApplyResources(this.miMenu, "miMenu");
            this.miMenu.MenuItems.Add(this.miAdjustInventory);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.miWhseEntries);
            this.miMenu.MenuItems.Add(this.menuItem2);
            this.miMenu.MenuItems.Add(this.miShowLicensePlate);
            this.miMenu.MenuItems.Add(this.menuItem5);
            this.miMenu.MenuItems.Add(this.menuItem3);
            // 
            // miAdjustInventory
            // 
            resources.ApplyResources(this.miAdjustInventory, "miAdjustInventory");
            this.miAdjustInventory.Click += new System.EventHandler(this.miAdjustInventory_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miWhseEntries
            // 
            resources.ApplyResources(this.miWhseEntries, "miWhseEntries");
            this.miWhseEntries.Click += new System.EventHandler(this.miWhseEntries_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // miShowLicensePlate
            // 
            resources.ApplyResources(this.miShowLicensePlate, "miShowLicensePlate");
            this.miShowLicensePlate.Click += new System.EventHandler(this.miShowLicensePlate_Click);
            // 
            // menuItem5
            // 
            resources.ApplyResources(this.menuItem5, "menuItem5");
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.tabControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.dgBinContents);
            this.tabPage1.Name = "tabPage1";
            // 
            // dgBinContents
            // 
            resources.ApplyResources(this.dgBinContents, "dgBinContents");
            this.dgBinContents.BackgroundColor = System.Drawing.Color.White;
            this.dgBinContents.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgBinContents.Name = "dgBinContents";
            this.dgBinContents.RowHeadersVisible = false;
            this.dgBinContents.SelectionForeColor = System.Drawing.Color.White;
            this.dgBinContents.CurrentCellChanged += new System.EventHandler(this.dgBinContents_CurrentCellChanged);
            this.dgBinContents.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.dgBinContents.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Controls.Add(this.dgLicensePlates);
            this.tabPage2.Name = "tabPage2";
            // 
            // dgLicensePlates
            // 
            resources.ApplyResources(this.dgLicensePlates, "dgLicensePlates");
            this.dgLicensePlates.BackgroundColor = System.Drawing.Color.White;
            this.dgLicensePlates.GridLineStyle = System.Windows.Forms.DataGridLineStyle.None;
            this.dgLicensePlates.Name = "dgLicensePlates";
            this.dgLicensePlates.RowHeadersVisible = false;
            this.dgLicensePlates.SelectionForeColor = System.Drawing.Color.White;
            this.dgLicensePlates.CurrentCellChanged += new System.EventHandler(this.dgLicensePlates_CurrentCellChanged);
            this.dgLicensePlates.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.dgLicensePlates.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // frmInventoryLookupBin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.pnlType);
            this.Controls.Add(this.pnlBlocked);
            this.Controls.Add(this.lblBinDescription);
            this.Controls.Add(this.lblBinCode);
            this.Menu = this.mainMenu1;
            this.Name = "frmInventoryLookupBin";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlBlocked.ResumeLayout(false);
            this.pnlType.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
