/*
 * Dialog that lists a license plate's entries with checkboxes and lets the user tick which entries
 * to transfer, either by scanning item barcodes or from the menu, adjusting each ticked entry's
 * quantity and unit in a pluggable quantity dialog. The constructor rejects unbuilt plates, starts
 * every entry at its full quantity, lets the extensibility converter prepare the document, and
 * then fills the list. Scans arrive through the KeyEventManager barcode event, and
 * handleItemBarcodeScan finds the matching row, enforces the current tick or untick mode, flips
 * the checkbox and may open the quantity dialog through doChangeQty and confirmQuantity. doOK
 * zeroes the selected quantities of unticked entries, records a default unit and quantity for
 * ticked entries never edited, and closes with OK; getDocument, UserSelectedUOM and
 * UserInputQuantity expose the results. A running count of ticked rows, kept by the ItemCheck
 * handler, feeds the status bar.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common.ItemControl;

using SOLRIFEN.WMDM.Resources;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;

namespace SOLRIFEN.WMDM.LicensePlating
{
	/// <summary>
	/// Summary description for frmLPTransferSelect.
	/// </summary>
	public class frmLPTransferSelect : EnvironmentAwareForm
	{
		private MainMenu mainMenu1;
		/// <summary>
		/// Plate whose entries the list shows; each row's Tag holds one of these entry objects, so
		/// quantities set on a row's entry change this document.
		/// </summary>
		private LPDocument m_navDoc = null;

        private MenuItem miCancel;
        private MenuItem miMenu;
        private Label lblIntro;
        private System.Windows.Forms.Splitter splitter1;
        private MenuItem miChangeQty;
        private MenuItem menuItem2;
        private MenuItem miSelectAll;
        private MenuItem miUnselectAll;
        private MenuItem menuItem1;
        private MenuItem miSelect;
        private MenuItem miCheckMode;
        private MenuItem menuItem3;
        private MenuItem miUncheckMode;
        private Label lblCheckMode;
        private Panel pnlStatusBar;
        private Label lblNumSelected;
        private Label lblLPNumber;
        private Label lblDescription;
        private ListView lvPlateLines;
        private ColumnHeader colInclude;
        private ColumnHeader colItemNumber;
        private ColumnHeader colQty;
        private ColumnHeader colItemTracking;
        private ColumnHeader colUOM;
        /// <summary>
        /// Unit chosen in the quantity dialog per entry; null until doChangeQty or doOK creates it,
        /// and doOK treats an entry's presence here as "already edited in the dialog".
        /// </summary>
        Dictionary<LPEntryBase, string> m_UserSelectedUOM;
        public Dictionary<LPEntryBase, string> UserSelectedUOM
        {
            get { return m_UserSelectedUOM; }
            set { m_UserSelectedUOM = value; }
        }
        /// <summary>
        /// Quantity the dialog reports as typed, per entry; doChangeQty and doOK fill it in step
        /// with m_UserSelectedUOM.
        /// </summary>
        Dictionary<LPEntryBase, decimal> m_UserSelectedQuantity;
        public Dictionary<LPEntryBase, decimal> UserInputQuantity
        {
            get { return m_UserSelectedQuantity; }
            set { m_UserSelectedQuantity = value; }
        }

        private bool m_bCheckMode = false;
        /// <summary>
        /// True means a scan ticks its row, false means it unticks it; the setter keeps both menu
        /// checkmarks and the mode label in step, so set the property rather than the field.
        /// </summary>
        private bool CheckMode
        {
            get { return m_bCheckMode; }
            set
            {
                m_bCheckMode = value;
                miCheckMode.Checked = m_bCheckMode;
                miUncheckMode.Checked = !m_bCheckMode;

                if (m_bCheckMode)
                    lblCheckMode.Text = resn.lp_transferitem_selectmode;
                else
                    lblCheckMode.Text = resn.lp_transferitem_deselectmode;
            }
        }
        /// <summary>
        /// Count of ticked rows, adjusted only in lvPlateLines_ItemCheck rather than recounted from
        /// the list.
        /// </summary>
        private int m_iNumChecked = 0;

		private System.ComponentModel.IContainer components = null;

		public frmLPTransferSelect(LPDocument lpDoc)
		{
            Loggy.LogFunctionEnter("frmLPTransferSelect");

            CommonFunctions.ShowWaitCursor();
            this.InitializeComponent();

            // Unbuilt plates are rejected before the barcode handler is subscribed or any entry is
            // touched.
            if (lpDoc.Status == LPDocument.LicensePLateStatus.UNBUILT)
                throw new Exception("The License Plate cannot be used while the status is: " + lpDoc.getStatusText());

            ConfigManager config = ConfigManager.Instance;

            // Routes scanned barcodes to OnBarcodeEntered.
            KeyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(this.OnBarcodeEntered);

            m_navDoc = lpDoc;

			// Every entry starts at its full quantity, so ticking a row without editing it
			// transfers everything on it; doOK later zeroes the entries left unticked.
			foreach (LPEntry entry in m_navDoc.Entries)
			{
                entry.SelectedQty = entry.Quantity;
				entry.AltQuantity = entry.AltQuantity;
                entry.SelectedAltQty = entry.AltQuantity;
			}

            // Runs before initDisplay so the list shows whatever values the converter sets on the
            // entries.
            IWMDMLPEntryConverter convert = ExtensibilityManager.Instance.GetCustomLPEntryConverter();
            convert.SetLPEntriesForTransfer(m_navDoc);

            initDisplay();
            // Set after the list is built so the mode label and menu checkmarks show tick mode
            // when the form opens.
            CheckMode = true;

            CommonFunctions.ShowDefaultCursor();

            Loggy.LogFunctionLeave("frmLPTransferSelect");
        }


        /// <summary>
        /// Rebuilds the list with one row per entry: an empty first cell for the checkbox, then
        /// item number, selected quantity, unit and tracking text, matching the column order; each
        /// row starts unticked and carries its entry in Tag, which the other handlers cast back.
        /// </summary>
        void initDisplay()
        {
            lblDescription.Text = "";
            lvPlateLines.BeginUpdate();
            lvPlateLines.Items.Clear();

            foreach (LPEntry entry in m_navDoc.Entries)
            {
                ListViewItem navItem = new ListViewItem("");
                // Every entry is made selectable here; doSelectAll, the scan handler and the menu
                // popup all consult CanSelect.
                entry.CanSelect = true;
                navItem.SubItems.Add(entry.ItemNumber);
                navItem.SubItems.Add(entry.SelectedQty.ToString());
                // A scanned unit, when present, is shown instead of the entry's base unit.
                if (!string.IsNullOrEmpty(entry.ScannedUnitOfMeasure))
                {
                    navItem.SubItems.Add(entry.ScannedUnitOfMeasure);
                }
                else
                {
                    navItem.SubItems.Add(entry.UnitOfMeasure);
                }

                // Serial and lot together show as "serial / lot", e.g. serial S1 and lot L7 give
                // "S1 / L7"; with neither, no tracking cell is added.
                if (entry.LotNumber != "" && entry.SerialNumber != "")
                    navItem.SubItems.Add(string.Format("{0} / {1}", entry.SerialNumber, entry.LotNumber));
                else if (entry.LotNumber != "")
                    navItem.SubItems.Add(entry.LotNumber);
                else if (entry.SerialNumber != "")
                    navItem.SubItems.Add(entry.SerialNumber);

                // Rows start unticked, which matches m_iNumChecked starting at zero.
                navItem.Checked = false;
                navItem.Tag = entry;

                lvPlateLines.Items.Add(navItem);
            }

            lvPlateLines.EndUpdate();
            // Columns are sized after all rows exist, and the status bar is refreshed so the plate
            // number and tick count appear at once.
            ListViewHelpers.AdjustListViewColumnsWidth(lvPlateLines);
            UpdateStatusBar();
            ListViewHelpers.SelectFirstItem(lvPlateLines);
        }

        /// <summary>
        /// Acts on the first row whose entry matches the scanned item and returns; showNotOnLPError
        /// is reached only when no row matches.
        /// </summary>
        void handleItemBarcodeScan(ItemBarcode bcItem)
        {
            Loggy.LogFunctionEnter("handleItemBarcodeScan");
            Loggy.Log.Debug(string.Format("LP Transfer. Item No.: {0}, Lot No.: {1}, Serial No.: {2}",
                bcItem.ItemNumber,
                bcItem.LotNumber,
                bcItem.SerialNumber));

            //Loop thru each ListViewItem to find a matching barcode
            foreach (ListViewItem navItem in lvPlateLines.Items)
            {
                if (navItem.Tag is LPEntry)
                {
                    LPEntry entry = (LPEntry)navItem.Tag;
                    bool match = false;

                    //first match on item number, then lot and serial
                    if (entry.ItemNumber == bcItem.ItemNumber)
                    {
                        // Matching tightens with the item's tracking: serial and lot both tracked
                        // need both equal, one tracked needs only that one, neither needs only the
                        // item number; comparisons ignore case, so a lot-tracked scan of lot l7
                        // matches an entry with lot L7.
                        if ((bcItem.SerialTracked || bcItem.SerialSaleTrackedOut) && bcItem.LotTracked)
                        {
                            if (bcItem.SerialNumber.Equals(entry.SerialNumber, StringComparison.InvariantCultureIgnoreCase) &&
                                bcItem.LotNumber.Equals(entry.LotNumber, StringComparison.InvariantCultureIgnoreCase))
                                match = true;
                        }
                        else if (bcItem.SerialTracked || bcItem.SerialSaleTrackedOut)
                        {
                            if (bcItem.SerialNumber.Equals(entry.SerialNumber, StringComparison.InvariantCultureIgnoreCase))
                                match = true;
                        }
                        else if (bcItem.LotTracked)
                        {
                            if (bcItem.LotNumber.Equals(entry.LotNumber, StringComparison.InvariantCultureIgnoreCase))
                                match = true;
                        }
                        else
                        {
                            match = true;
                        }
                    }

                    if (match)
                    {
                        Loggy.Log.Debug("Found match");

                        // A scan that would repeat the current mode's action, such as ticking an
                        // already ticked row in tick mode, is reported and ends the search, even
                        // if a later row would also match.
                        if (CheckMode && navItem.Checked)
                        {
                            HelperFunctions.ShowError(string.Format(resn.case_checked, entry.ItemNumber));
                            return;
                        }
                        else if (!CheckMode && !navItem.Checked)
                        {
                            HelperFunctions.ShowError(string.Format(resn.case_unchecked, entry.ItemNumber));
                            return;
                        }
                        else
                        {
                            navItem.Selected = true;
                            // Flips the tick, except that a row whose entry cannot be selected
                            // always ends unticked; changing Checked raises ItemCheck, which
                            // updates the count.
                            navItem.Checked = !navItem.Checked && entry.CanSelect;
                            ListViewHelpers.SelectItem(lvPlateLines, navItem.Index);

                            // Newly ticked rows that are not serial tracked go straight to the
                            // quantity dialog, and since this row was just selected, doChangeQty
                            // edits this row; serial-tracked rows keep their current quantity.
                            if (navItem.Checked)
                            {
                                Loggy.Log.Debug(string.Format("Checked selection.  Index: {0}", navItem.Index));

                                //Change quantity?  Only if not serial or serial sale tracked
                                if (!bcItem.SerialTracked && !bcItem.SerialSaleTrackedOut)
                                    doChangeQty();
                            }
                            else
                            {
                                Loggy.Log.Debug(string.Format("Unchecked selection.  Index: {0}", navItem.Index));
                            }


                            return;
                        }

                    }
                }
            }

            // Reached only when no row matched; the earlier returns skip the leave log.
            showNotOnLPError(bcItem);
            Loggy.LogFunctionLeave("handleItemBarcodeScan");
        }

        /// <summary>
        /// Ignores barcodes the factory cannot parse and any barcode that is not an item barcode.
        /// </summary>
        private void OnBarcodeEntered(object sender, string sBarCode)
        {
            Barcode bc = BarcodeFactory.getBarcode(sBarCode);

            if (null == bc)
            {
                return;
            }

            if (bc is ItemBarcode)
                handleItemBarcodeScan((ItemBarcode)bc);
        }

        private void handleKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Every key goes to the shared KeyEventManager first; Escape then cancels the form.
            KeyEventManager.KeyDownEvent(sender, e);

            if (e.KeyCode == Keys.Escape)
            {
                doCancel();
                return;
            }
        }

        private void handleKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            KeyEventManager.KeyPressEvent(sender, e);
        }

        private void miSelectAll_Click(object sender, System.EventArgs e)
        {
            doSelectAll(true);
        }

        private void miUnselectAll_Click(object sender, System.EventArgs e)
        {
            doSelectAll(false);
        }

        private void miOK_Click(object sender, System.EventArgs e)
        {
            doOK();
        }

        private void miChangeQty_Click(object sender, System.EventArgs e)
        {
            doChangeQty();
        }

        private void miCancel_Click(object sender, System.EventArgs e)
        {
            doCancel();
        }

        /// <summary>
        /// Ticks every selectable row, or unticks all rows when bChecked is false; rows whose entry
        /// cannot be selected are unticked in both cases.
        /// </summary>
        private void doSelectAll(bool bChecked)
        {
            foreach (ListViewItem item in lvPlateLines.Items)
            {
                LPEntryBase entry = (LPEntryBase)item.Tag;
                if (bChecked && entry.CanSelect)
                    item.Checked = true;
                else
                    item.Checked = false;
            }
        }

        private void lvPlateLines_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Shows the selected entry's two description parts joined with no separator, or leaves
            // the label empty when nothing is selected.
            lblDescription.Text = "";

            ListViewItem selectedItem = ListViewHelpers.GetSelectedItem(lvPlateLines);
            if (selectedItem != null)
            {
                LPEntryBase entry = (LPEntryBase)selectedItem.Tag;
                lblDescription.Text = entry.Description + entry.Description2;
            }
         }

        /// <summary>
        /// ItemCheck fires before the tick changes, so navItem.Checked still holds the old state: a
        /// row that was ticked is being unticked and the count drops, otherwise it rises.
        /// </summary>
        private void lvPlateLines_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListViewItem navItem = lvPlateLines.Items[e.Index];

            if (navItem != null)
            {
                LPEntryBase entry = (LPEntryBase)navItem.Tag;
            }

            if (navItem.Checked)
                m_iNumChecked--;
            else
                m_iNumChecked++;

            UpdateStatusBar();
        }


        /// <summary>
        /// Opens the quantity dialog for the selected row and, on OK, updates the quantity cell,
        /// colours the row when the quantity now differs from the plate quantity, and records the
        /// chosen unit and typed quantity for the entry; any exception goes to the shared exception
        /// handler.
        /// </summary>
        void doChangeQty()
        {
            try
            {
                ListViewItem selectedItem = ListViewHelpers.GetSelectedItem(lvPlateLines);
                if (selectedItem != null)
                {
                    LPEntryBase entry = (LPEntryBase)selectedItem.Tag;
                    string userSelectedUOM = string.Empty;
                    decimal decInput = new decimal(0);

                    DialogResult result = confirmQuantity(this, entry, m_navDoc, ref userSelectedUOM, ref decInput);

                    if (result == DialogResult.OK)
                    {
                        // SubItems[2] is the quantity column: index 0 is the checkbox column and
                        // index 1 the item number.
                        selectedItem.SubItems[2].Text = Convert.ToString(entry.SelectedQty);

                        // Only ever sets blue; nothing here restores the default colour.
                        if (entry.SelectedQty != entry.Quantity)
                        {
                            selectedItem.ForeColor = System.Drawing.Color.Blue;
                        }

                        // Created on first use unless the public setters already supplied them.
                        if (null == UserSelectedUOM)
                        {
                            UserSelectedUOM = new Dictionary<LPEntryBase, string>();
                        }
                        if (null == UserInputQuantity)
                        {
                            UserInputQuantity = new Dictionary<LPEntryBase, decimal>();
                        }
                        UserSelectedUOM[entry] = userSelectedUOM;
                        UserInputQuantity[entry] = decInput;
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
        }


        /// <summary>
        /// Commits the selection: unticked entries get zero selected and alternate quantity, ticked
        /// entries never edited in the dialog get their base unit and current selected quantity
        /// recorded, then the form closes with OK.
        /// </summary>
        void doOK()
        {
            Loggy.LogFunctionEnter("doOK");
            Loggy.Log.Debug("Checking for unchecked items");

            if (null == UserSelectedUOM)
            {
                UserSelectedUOM = new Dictionary<LPEntryBase, string>();
            }
            if(null == UserInputQuantity)
            {
                UserInputQuantity = new Dictionary<LPEntryBase, decimal>();
            }

            foreach (ListViewItem item in lvPlateLines.Items)
            {
                LPEntryBase entry = (LPEntryBase)item.Tag;

                if (!item.Checked)
                {
                    entry.SelectedQty = new decimal(0);
                    entry.SelectedAltQty = new decimal(0);
                    Loggy.Log.Debug(string.Format("Item: {0} not checked. Setting quantity to 0.", entry.ItemNumber));
                }
                else
                {
                    // An entry missing from UserSelectedUOM was never edited in the dialog; for
                    // example, a ticked entry of 10 left unedited records its base unit and 10.
                    if (!UserSelectedUOM.ContainsKey(entry))
                    {
                        UserSelectedUOM[entry] = entry.UnitOfMeasure;
                        UserInputQuantity[entry] = entry.SelectedQty;
                    }
                }
            }

            Loggy.Log.Debug("Setting dialog result to OK");
            this.DialogResult = DialogResult.OK;
            Loggy.LogFunctionLeave("doOK");
            this.Close();
        }

        /// <summary>
        /// Closes with Cancel without resetting entries, so quantities already changed through the
        /// dialog remain on the entry objects.
        /// </summary>
        void doCancel()
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Change Qty is enabled only when a row is selected and its entry can be selected.
        /// </summary>
        private void miMenu_Popup(object sender, System.EventArgs e)
        {
            ListViewItem selectedItem = ListViewHelpers.GetSelectedItem(lvPlateLines);

            //Enable / disable Change Qty menu item
            miChangeQty.Enabled = false;
            if (selectedItem != null)
            {
                LPEntryBase entry = (LPEntryBase)selectedItem.Tag;
                miChangeQty.Enabled = entry.CanSelect;
            }
        }

        public LPDocument getDocument()
        {
            return m_navDoc;
        }

        private void miCheckMode_Click(object sender, EventArgs e)
        {
            CheckMode = true;
        }

        private void miUncheckMode_Click(object sender, EventArgs e)
        {
            CheckMode = false;
        }

        /// <summary>
        /// Shows the plate number and the tick count from m_iNumChecked through the resource format
        /// string.
        /// </summary>
        private void UpdateStatusBar()
        {
            lblLPNumber.Text = m_navDoc.LicenseNumber;
            lblNumSelected.Text = String.Format(resn.lp_checked, getNumSelected());
        }

        private int getNumSelected()
        {
            return m_iNumChecked;
        }

        /// <summary>
        /// Show an message box telling the user the selected item is
        /// not on the current license plate.  It may or may not be located
        /// on a different license plate.
        /// </summary>
        /// <param name="bcItem"></param>
        private void showNotOnLPError(ItemBarcode bcItem)
        {
            // Asks the data manager which plate holds the item; an empty answer gives the short
            // message, otherwise the other plate is named; any exception goes to the shared
            // handler.
            try
            {
                LPDataManager dm = LPDataManager.getInstance();
                string lp = dm.findUsage(bcItem);

                if (lp == "")
                {
                    HelperFunctions.ShowError(
                        String.Format("Caisse {0} n’est pas sur {1}.",
                        bcItem.ItemNumber,
                        m_navDoc.LicenseNumber)
                        );
                }
                else
                {
                    HelperFunctions.ShowError(
                        String.Format("Caisse {0} n’est pas sur {1}, mais est sur {2}.",
                        bcItem.ItemNumber,
                        m_navDoc.LicenseNumber,
                        lp)
                        );
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(e, Loggy.Log);
            }
        }

        /// <summary>
        /// Refreshes the plate number and tick count once the list has been validated.
        /// </summary>
        private void lvPlateLines_Validated(object sender, EventArgs e)
        {
            UpdateStatusBar();
        }

        /// <summary>
        /// Fills a parameter table through the converter, shows the quantity dialog chosen by the
        /// extensibility manager, and on OK writes the new selected and alternate quantities into
        /// the entry, runs any custom transfer check, and returns the chosen unit and typed
        /// quantity through the ref parameters.
        /// </summary>
        private DialogResult confirmQuantity(EnvironmentAwareForm originalForm,
            LPEntryBase eEntry, LPDocument lpDoc, ref string userSelectedUOM, ref decimal inputQuantity)
        {
            // Shared parameter table: the converter fills it from the entry, the dialog receives
            // it, and after OK the converter reads it back into a scratch entry to obtain the
            // alternate quantity.
            Hashtable h = new Hashtable();
            ItemBarcode bcItem = eEntry.GetBarcodeFromEntry(true);

            // Stays the result unless the dialog supports units and returns OK.
            userSelectedUOM = eEntry.UnitOfMeasure; //Default.

            IWMDMLPEntryConverter convert = ExtensibilityManager.Instance.GetCustomLPEntryConverter();
            convert.SetLPEntryQuantityForTransfer(eEntry, h);

            // Find correct enter quantity dialog to provide
            IWMDMEnterQuantityForm eqDialog =
                ExtensibilityManager.Instance.GetEnterQuantityDialog(
                    eEntry.ItemNumber,
                    eEntry.Description + eEntry.Description2,
                    ConfigManager.Instance.GetAllowDecimals(),
                    null,
                    h,
                    bcItem);

            // Dialog opens at the current selection and accepts 0 up to the full plate quantity,
            // e.g. an entry of 12 with 5 selected opens at 5 and allows 0 to 12.
            eqDialog.Quantity = eEntry.SelectedQty;
            eqDialog.MinValue = 0;
            eqDialog.MaxValue = eEntry.Quantity;

            //Set the original UOM so the dialog shows all possible units for transfer
            if (eqDialog is IWMDMUnitOfMeasureSupport)
            {
                (eqDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = eEntry.UnitOfMeasure;
            }

            DialogResult result = eqDialog.ShowEnvironmentAwareDialog(originalForm);

            if (result == DialogResult.OK)
            {
                // Scratch entry holding values read back from the table; only its AltQuantity is
                // used.
                LPEntry entry = new LPEntry();
                convert.SetLPEntryFromParameters(entry, h);

                eEntry.SelectedQty = eqDialog.Quantity;
                eEntry.SelectedAltQty = entry.AltQuantity;

                //Optional client side checking of license plate transfer quantity
                //and/or alt qty.  Post checking only.
                IWMDMCheckLPTransfer checker = ExtensibilityManager.Instance.GetCustomLPTransferChecking();
                // The check runs after the entry has been updated, so it sees the new quantities;
                // it is skipped when no checker is configured.
                if (null != checker)
                {
                    checker.PerformLPEntryCheck(originalForm, lpDoc, eEntry, h);
                }

                // Defaults to the dialog quantity; a unit-aware dialog replaces both this and the
                // unit with its own values.
                inputQuantity = eqDialog.Quantity;
                if (eqDialog is IWMDMUnitOfMeasureSupport)
                {
                    userSelectedUOM = (eqDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    inputQuantity = (eqDialog as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                }
            }

            // Only dialogs that are forms are disposed here, after their values have been read.
            if (eqDialog is EnvironmentAwareForm)
            {
                (eqDialog as EnvironmentAwareForm).Dispose();
            }

            return result;
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes designer components only on explicit disposal, then lets the base form
			// release its own resources.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLPTransferSelect));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miCancel = new System.Windows.Forms.MenuItem();
            this.miMenu = new System.Windows.Forms.MenuItem();
            this.miChangeQty = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.miCheckMode = new System.Windows.Forms.MenuItem();
            this.miUncheckMode = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.miSelectAll = new System.Windows.Forms.MenuItem();
            this.miUnselectAll = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.miSelect = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.lblDescription = new System.Windows.Forms.Label();
            this.pnlStatusBar = new System.Windows.Forms.Panel();
            this.lblNumSelected = new System.Windows.Forms.Label();
            this.lblLPNumber = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.lblCheckMode = new System.Windows.Forms.Label();
            this.lvPlateLines = new System.Windows.Forms.ListView();
            this.colInclude = new System.Windows.Forms.ColumnHeader();
            this.colItemNumber = new System.Windows.Forms.ColumnHeader();
            this.colQty = new System.Windows.Forms.ColumnHeader();
            this.colUOM = new System.Windows.Forms.ColumnHeader();
            this.colItemTracking = new System.Windows.Forms.ColumnHeader();
            this.pnlStatusBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miCancel);
            this.mainMenu1.MenuItems.Add(this.miMenu);
            // 
            // miCancel
            // 
            resources.ApplyResources(this.miCancel, "miCancel");
            this.miCancel.Click += new System.EventHandler(this.miCancel_Click);
            // 
            // miMenu
            // 
            resources.ApplyResources(this.miMenu, "miMenu");
            this.miMenu.MenuItems.Add(this.miChangeQty);
            this.miMenu.MenuItems.Add(this.menuItem2);
            this.miMenu.MenuItems.Add(this.miCheckMode);
            this.miMenu.MenuItems.Add(this.miUncheckMode);
            this.miMenu.MenuItems.Add(this.menuItem3);
            this.miMenu.MenuItems.Add(this.miSelectAll);
            this.miMenu.MenuItems.Add(this.miUnselectAll);
            this.miMenu.MenuItems.Add(this.menuItem1);
            this.miMenu.MenuItems.Add(this.miSelect);
            this.miMenu.Popup += new System.EventHandler(this.miMenu_Popup);
            // 
            // miChangeQty
            // 
            resources.ApplyResources(this.miChangeQty, "miChangeQty");
            this.miChangeQty.Click += new System.EventHandler(this.miChangeQty_Click);
            // 
            // menuItem2
            // 
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // miCheckMode
            // 
            resources.ApplyResources(this.miCheckMode, "miCheckMode");
            this.miCheckMode.Click += new System.EventHandler(this.miCheckMode_Click);
            // 
            // miUncheckMode
            // 
            resources.ApplyResources(this.miUncheckMode, "miUncheckMode");
            this.miUncheckMode.Click += new System.EventHandler(this.miUncheckMode_Click);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // miSelectAll
            // 
            resources.ApplyResources(this.miSelectAll, "miSelectAll");
            this.miSelectAll.Click += new System.EventHandler(this.miSelectAll_Click);
            // 
            // miUnselectAll
            // 
            resources.ApplyResources(this.miUnselectAll, "miUnselectAll");
            this.miUnselectAll.Click += new System.EventHandler(this.miUnselectAll_Click);
            // 
            // menuItem1
            // 
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // miSelect
            // 
            resources.ApplyResources(this.miSelect, "miSelect");
            this.miSelect.Click += new System.EventHandler(this.miOK_Click);
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // pnlStatusBar
            // 
            resources.ApplyResources(this.pnlStatusBar, "pnlStatusBar");
            this.pnlStatusBar.Controls.Add(this.lblNumSelected);
            this.pnlStatusBar.Controls.Add(this.lblLPNumber);
            this.pnlStatusBar.Name = "pnlStatusBar";
            // 
            // lblNumSelected
            // 
            resources.ApplyResources(this.lblNumSelected, "lblNumSelected");
            this.lblNumSelected.Name = "lblNumSelected";
            // 
            // lblLPNumber
            // 
            resources.ApplyResources(this.lblLPNumber, "lblLPNumber");
            this.lblLPNumber.Name = "lblLPNumber";
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // lblCheckMode
            // 
            resources.ApplyResources(this.lblCheckMode, "lblCheckMode");
            this.lblCheckMode.ForeColor = System.Drawing.Color.Crimson;
            this.lblCheckMode.Name = "lblCheckMode";
            // 
            // lvPlateLines
            // 
            resources.ApplyResources(this.lvPlateLines, "lvPlateLines");
            this.lvPlateLines.CheckBoxes = true;
            this.lvPlateLines.Columns.Add(this.colInclude);
            this.lvPlateLines.Columns.Add(this.colItemNumber);
            this.lvPlateLines.Columns.Add(this.colQty);
            this.lvPlateLines.Columns.Add(this.colUOM);
            this.lvPlateLines.Columns.Add(this.colItemTracking);
            this.lvPlateLines.FullRowSelect = true;
            // One selected row, as on the device, so a scan's row is the one whose quantity changes.
            this.lvPlateLines.MultiSelect = false;
            this.lvPlateLines.Name = "lvPlateLines";
            this.lvPlateLines.View = System.Windows.Forms.View.Details;
            this.lvPlateLines.Validated += new System.EventHandler(this.lvPlateLines_Validated);
            this.lvPlateLines.SelectedIndexChanged += new System.EventHandler(this.lvPlateLines_SelectedIndexChanged);
            this.lvPlateLines.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvPlateLines_ItemCheck);
            this.lvPlateLines.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.lvPlateLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // colInclude
            // 
            resources.ApplyResources(this.colInclude, "colInclude");
            // 
            // colItemNumber
            // 
            resources.ApplyResources(this.colItemNumber, "colItemNumber");
            // 
            // colQty
            // 
            resources.ApplyResources(this.colQty, "colQty");
            // 
            // colUOM
            // 
            resources.ApplyResources(this.colUOM, "colUOM");
            // 
            // colItemTracking
            // 
            resources.ApplyResources(this.colItemTracking, "colItemTracking");
            // 
            // frmLPTransferSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.lvPlateLines);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.pnlStatusBar);
            this.Controls.Add(this.lblCheckMode);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.Name = "frmLPTransferSelect";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.pnlStatusBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion
	}
}
