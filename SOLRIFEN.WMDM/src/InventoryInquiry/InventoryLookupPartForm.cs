/*
 * Shows stock details for one item on a handheld screen, starting from an item barcode.
 * getItemData fetches a data set through InventoryInquiryDataManager, binds its bins and
 * transactions tables to two grids, and fills the labels and menu states from the first row of the
 * item table. The Current* properties hold the item, variant, lot and serial in force.
 * determineItemVariantLotSerialToUse merges them with the selected transaction row to feed
 * FormContext and the lot info menu. Later item scans reload this same form, while BinBarcode and
 * LPBarcode scans are stored in NextScreenBarcode and close it. The picture tab loads the item
 * image only when opened, on a thread pool thread, and tracks it through LastLoadedPictureItem.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using log4net;
using Microsoft.WindowsMobile.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Properties;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.InventoryInquiry
{
	/// <summary>
	/// This screen is called by either Item of Bin.  It shows details about quantity
	/// on hand of the item or bin.
	/// </summary>
	public class InventoryLookupPartForm : WMDMStandardFormBase, IStartNextScreenWithBarcode
    {
	    /// <summary>
	    /// Created once in the constructor and used for every fetch in this form: the item data
	    /// set, printing, and lot or serial availability.
	    /// </summary>
	    private InventoryInquiryDataManager m_mgr = null;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Label lblItemDescription;
		private System.Windows.Forms.Label lblItemNumber;
		private System.Windows.Forms.TabControl tcTabs;
		private System.Windows.Forms.TabPage tabDetails;
		private System.Windows.Forms.TabPage tabTransactions;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem miClose;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem miWhseEntries;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem miPrint;
		private System.Windows.Forms.DataGrid dgTransactions;
		private System.Windows.Forms.TabPage tabPicture;
		private System.Windows.Forms.PictureBox pbItemPicture;
		private System.Windows.Forms.Label pictureLoadingLabel;
		private System.Windows.Forms.MenuItem miLotInfo;
		private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.DataGrid dgBins;
        private Panel panel2;
        private Panel pnlQOH;
        private Label lblQtyLocKey;
        private Panel panel1;
        private Label lblQtyLNSNKey;
        private Panel pnlSerial;
        private Label lblLotSerialNumber;
        private Label lblLotSerialKey;
		private System.Windows.Forms.MenuItem miShowLotSerial;
		private System.Windows.Forms.MenuItem menuItem4;
        private Label lblUOM2;
        private Label lblQtyLotSerial;
        private Label lblUOM;
        private Label lblQtyLocation;

		private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The most recent scan that the barcode factory recognised, including bin and LPBarcode
        /// scans. doShowLotSerialNumbers may overwrite its lot or serial number with the user's
        /// choice, and doPrint reads those values back.
        /// </summary>
        public SOLRIFEN.WMDM.Common.Barcode.Barcode LastBarcode { get; set; }
        /// <summary>
        /// Item number of the last picture load attempt, set by the worker thread in its finally
        /// block whether or not the load succeeded.
        /// </summary>
        public string LastLoadedPictureItem { get; set; }
        /// <summary>
        /// Set to string.Empty at the start of every getItemData call and filled only when the item
        /// table has a row.
        /// </summary>
        public string CurrentItemNo { get; set; }
        public string CurrentLotNo { get; set; }
        public string CurrentSerialNo { get; set; }
        public string CurrentVariantCode { get; set; }
        /// <summary>
        /// Set only for BinBarcode and LPBarcode scans, just before the form closes, so it can be
        /// read after the close.
        /// </summary>
        public SOLRIFEN.WMDM.Common.Barcode.Barcode NextScreenBarcode { get; set; }

        /// <summary>
        /// The wait cursor is restored at the end of the constructor. The standard menu is set up
        /// after the data load, so menu setup can use the loaded data and FormContext.
        /// </summary>
        public InventoryLookupPartForm(ItemBarcode obarcode)
        {
            CommonFunctions.ShowWaitCursor();
            InitializeComponent();
            MenuFormContext = MenuForm.InventoryInquiry;

            this.LastBarcode = obarcode;

            ConfigManager m_appMgr = ConfigManager.Instance;
            m_mgr = new InventoryInquiryDataManager();

            // Stays off until dgBins_CurrentCellChanged finds a selected bin row and
            // BinsAreRequired is true.
            miWhseEntries.Enabled = false;

            // common functionality configuration (normally this must come
            // just after InitializeComponent() and before anything else in a windows form
            ConfigureCommon(m_appMgr);
            // Runs the first data load. LastBarcode has already been set above, so doPrint and
            // doWhseEntries see this barcode.
            getItemData(obarcode);

            // next thing is to initialize the forms standard menu:
            try
            {
                // A failure here is logged and the form still opens. In that case DocumentDataGrid
                // is left unset until one of the grid handlers sets it.
                this.InitializeStandardMenu(string.Empty, false);
                this.DocumentDataGrid = dgBins;
            }
            catch (Exception ex)
            {
                Loggy.Log.Error("Could not automatically configure a menu in item inquiry. ");
                Loggy.Log.Error(ex);
            }
            CommonFunctions.ShowDefaultCursor();
        }

		/// <summary>
		/// Blanks every value label and turns off lot info, so that a reload whose item table is
		/// empty shows nothing from the previous item.
		/// </summary>
		private void initializeDisplay()
        {
            lblItemNumber.Text = "";
            lblItemDescription.Text = "";
            lblQtyLocation.Text = "";
            lblLotSerialNumber.Text = "";
            miLotInfo.Enabled = false;
            lblQtyLotSerial.Text = "";
            lblLotSerialNumber.Text = "";
            lblUOM.Text = "";
            lblUOM2.Text = "";
        }

        /// <summary>
        /// Set from the first item row in getItemData. They decide whether the lot/serial quantity
        /// is shown, which menus are enabled and which availability list doShowLotSerialNumbers
        /// fetches.
        /// </summary>
        private bool isSerialTracked = false;
        private bool isLotTracked = false;

        /// <summary>
        /// Replaces DataSetFromNav and rebinds both grids on every call, so the same form can be
        /// reused for each new item scan. Lot and serial values come from the barcode, not the data
        /// set. The item row only decides whether they apply.
        /// </summary>
        private void getItemData(ItemBarcode bc)
        {
            initializeDisplay();
            this.DataSetFromNav = m_mgr.getItemInfo(bc.ItemNumber, bc.SerialNumber, bc.LotNumber, bc.VariantCode);
            // Cleared first so that an empty item table leaves no item current, and an item that is
            // not lot or serial tracked keeps no lot or serial of the item before. Labels then stay
            // blank from initializeDisplay.
            CurrentItemNo = string.Empty;
            CurrentLotNo = string.Empty;
            CurrentSerialNo = string.Empty;

            // Grid views are rebuilt from the table schema before the table is bound as the data
            // source. OnClosed later disposes what CreateGridView built.
            DataGridManager.CreateGridView((NavTable)DataSetFromNav.Tables["bins"], dgBins);
            dgBins.DataSource = DataSetFromNav.Tables["bins"];

            DataGridManager.CreateGridView((NavTable)DataSetFromNav.Tables["transactions"], dgTransactions);
            dgTransactions.DataSource = DataSetFromNav.Tables["transactions"];

            NavTable itemTable = DataSetFromNav.ItemTable;

			// the assumption is that this table will contain just 1 row:
            if (itemTable.Rows.Count > 0)
			{
                DataRow row      = itemTable.Rows[0];
                string  itemNo   = NavTable.GetItem(row);
                string variant   = NavTable.GetVariant(row);
                CurrentItemNo    = itemNo;
                CurrentVariantCode = variant;
                // The label shows the scanned barcode's variant after the item number, while
                // CurrentVariantCode takes the variant from the item row.
                this.lblItemNumber.Text = string.Format("{0} {1}", itemNo, bc.VariantCode);
                isSerialTracked = requiresSerialNumbers(row);
                isLotTracked = requirelotNumbers(row);

                this.lblItemDescription.Text = 
                        NavTable.GetDescription(row);

                // QOH
                this.lblQtyLocation.Text = NavTable.GetStringValue(row, "LocationQty");
                // The lot/serial quantity is filled only for tracked items. Otherwise it stays
                // blank from initializeDisplay.
                if (isSerialTracked || isLotTracked)
                {
                    this.lblQtyLotSerial.Text = NavTable.GetStringValue(row, "LotSerialQty");
                }

                // UOM:
                string uom = NavTable.GetUOM(row);
                if (!string.IsNullOrEmpty(uom))
                    this.lblUOM.Text = uom;

                // If the row has no unit of measure, lblUOM is still blank from initializeDisplay,
                // so both unit labels stay empty.
                lblUOM2.Text = lblUOM.Text;

                lblLotSerialKey.Text = resn.inv_mgmt_item_1;
                miShowLotSerial.Enabled = false;
                
                // When the item is both serial and lot tracked, the label shows "serial / lot",
                // for example "S100 / L7". Both values are kept as current.
                if (isSerialTracked && isLotTracked)
                {
                    lblLotSerialNumber.Text = 
                            string.Format("{0} / {1}",
                                          bc.SerialNumber,
                                          bc.LotNumber);
                    miShowLotSerial.Enabled = true;
                    CurrentLotNo = bc.LotNumber;
                    CurrentSerialNo = bc.SerialNumber;

                }
                else
                {
                    if (isLotTracked)
                    {
                        this.lblLotSerialNumber.Text = bc.LotNumber;
                        CurrentLotNo = bc.LotNumber;
                        miShowLotSerial.Enabled = true;
                    }
                    else if (isSerialTracked)
                    {
                        this.lblLotSerialNumber.Text = bc.SerialNumber; 
                        miShowLotSerial.Enabled = true;
                        CurrentSerialNo = bc.SerialNumber;
                    }
                }
                // Example: a lot tracked item scanned with lot L7 enables lot info, while the same
                // item scanned without a lot keeps it disabled until a transaction row with a lot
                // is selected.
                miLotInfo.Enabled =
                        isLotTracked &&
                        !string.IsNullOrEmpty(bc.LotNumber);
                // Must run after the Current* values are set, because FormContext is built from
                // them.
                updateFormContextWithItemDetails();
            }
		}

        /// <summary>
        /// The barcode factory gets this form as context when it parses the text. A null result is
        /// ignored and leaves the screen unchanged.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
        {
            SOLRIFEN.WMDM.Common.Barcode.Barcode bscan = BarcodeFactory.getBarcodeWithContext(barcode, this);

            if (null != bscan)
            {
                Loggy.LogBarcode(bscan);
                // Set before the type check, so a bin or LPBarcode scan also replaces LastBarcode
                // just before the form closes.
                this.LastBarcode = bscan;

                if (bscan is ItemBarcode)
                {
                    try
					{
                        getItemData(bscan as ItemBarcode);
                        // Index 2 is tabPicture, the third page added to tcTabs. The picture is
                        // refreshed right away only when that tab is showing. Otherwise
                        // tcTabs_SelectedIndexChanged loads it later.
                        if (tcTabs.SelectedIndex == 2)
                        {
                            updatePictureIfNeeded();
                        }
                    }
					catch (Exception err)
					{
						ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
					}
                }
                else if (bscan is BinBarcode)
                {
                    NextScreenBarcode = bscan;
                    this.Close();
                }
                else if (bscan is LPBarcode)
                {
                    NextScreenBarcode = bscan;
                    this.Close();
                }
            }
        }

        private void lvBins_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

        /// <summary>
        /// Opens a generic list of entries for the selected bin. Nothing happens when no bin row is
        /// selected. The item number comes from LastBarcode, while the bin and variant come from
        /// the grid row. The unit of measure is sent as an empty string.
        /// </summary>
        private void doWhseEntries()
        {
            try
            {
                DataRow row = DataGridManager.GetSelectedRow(this.dgBins);
                if (null != row)
                {
                    Hashtable context = new Hashtable();
                    context["bin_code"] = NavTable.GetBin(row);
                    context["item_number"] = ((ItemBarcode)this.LastBarcode).ItemNumber;
                    context["variant_code"] = NavTable.GetVariant(row);
                    context["uom"] = "";

                    GenericListForm.ConfigureBasicList(
                            NavGenEventID.WMDMInvInquiryMgmt_getWhseEntries,
                            context, resn.inv_mgmt_item_2);
                }
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(err, Loggy.Log);
            }
        }

		private void miClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		private void miWhseEntries_Click(object sender, System.EventArgs e)
		{
			doWhseEntries();
		}

        private void miPrint_Click(object sender, EventArgs e)
        {
            doPrint();
        }

        /// <summary>
        /// Prints with the values held in LastBarcode, so a lot or serial number chosen through
        /// doShowLotSerialNumbers is included. A non-item LastBarcode prints nothing.
        /// </summary>
        private void doPrint()
        {
            try
            {
                if (LastBarcode is ItemBarcode)
                {
                    ItemBarcode ib = LastBarcode as ItemBarcode;
                    
                    m_mgr.doItemPrint(
                            ib.ItemNumber,
                            ib.VariantCode,
                            ib.LotNumber,
                            ib.SerialNumber);
                }
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(
                    err, Loggy.Log);
            }
        }

        private void llblShowSN_GotFocus(object sender, EventArgs e)
        {
            this.dgBins.Focus();
        }

        /// <summary>
        /// Both tracking checks delegate to the item row's flags. getItemData uses them to set
        /// isLotTracked and isSerialTracked.
        /// </summary>
        public override bool requirelotNumbers(DataRow row)
        {
            return NavTable.GetIsAnyLotTracking(row);
        }

        public override bool requiresSerialNumbers(DataRow row)
        {
            return NavTable.GetIsAnySerialTracking(row);
        }

        /// <summary>
        /// Selects the whole current row and makes the bins grid the document grid for the standard
        /// menu. Errors are logged only, so a failed cell change never interrupts the user.
        /// </summary>
        private void dgBins_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                this.dgBins.Select(this.dgBins.CurrentRowIndex);
                DocumentDataGrid = dgBins;
                // FormContext is rebuilt here as well, but determineItemVariantLotSerialToUse
                // reads the transactions grid's selection, not the bins grid row.
                updateFormContextWithItemDetails();
                DataRow row = DataGridManager.GetSelectedRow(dgBins);
                // don't allow bins if not required:
                miWhseEntries.Enabled = (null != row)
                                        && BinsAreRequired;


            }
            catch (Exception err)
            {
                Loggy.LogError(err);
            }
            
        }

        /// <summary>
        /// Publishes the resolved item, variant, lot and serial under fixed keys in FormContext. It
        /// is refreshed after each load and each bins grid cell change.
        /// </summary>
        private void updateFormContextWithItemDetails()
        {
                string          item, variant, lot, sn;

                determineItemVariantLotSerialToUse(out item, out variant, out lot, out sn);

                FormContext["item_number"] = item;
                FormContext["variant_code"] = variant;
                FormContext["lot_number"] = lot;
                FormContext["serial_number"] = sn;
        }

        /// <summary>
        /// Makes the transactions grid the document grid. Lot info is enabled only while the
        /// selected transaction carries a lot number.
        /// </summary>
        private void dgTransactions_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                this.dgTransactions.Select(this.dgTransactions.CurrentRowIndex);
                DocumentDataGrid = dgTransactions;

                DataRow row = DataGridManager.GetSelectedRow(dgTransactions);

                string lot = NavTable.GetLot(row);
                if (!string.IsNullOrEmpty(lot))
                {
                    miLotInfo.Enabled = true;
                }
                else
                {
                    miLotInfo.Enabled = false;
                }

            }
            catch (Exception err)
            {
                Loggy.LogError(err);
            }
        }

        #region | Picture Stuff |

        /// <summary>
        /// Shows the hourglass and a loading message on the UI thread, then hands the actual load
        /// to a thread pool worker. If queuing fails, the no-image picture is shown instead.
        /// </summary>
        private void requestItemPicture(string itemNo)
        {
            try
            {
                this.pictureLoadingLabel.Text =
                    string.Format("Loading picture for item {0}...", 
                                  itemNo);
                this.pbItemPicture.Image = SOLRIFEN.WMDM.Common.Properties.Resources.hourglass;
                System.Threading.ThreadPool.QueueUserWorkItem(LoadItemImageInTabAsync, itemNo);
            }
            catch(Exception err)
            {
                Loggy.Log.Error(err);
                this.pbItemPicture.Image = SOLRIFEN.WMDM.Common.Properties.Resources.no_image;
            }
        }

        /// <summary>
        /// Runs on a thread pool thread, so every control access goes through the thread safe get
        /// and set helpers. The lock makes queued loads run one at a time. Without it, two loads
        /// could both dispose and replace the shown image at once.
        /// </summary>
        protected void LoadItemImageInTabAsync(Object itemNoAsObj)
        {
            string itemNo = string.Empty;
            try
            {
                lock(itemLoadingLockingObject)
                {
                    // A non-string argument becomes an empty item number. LastLoadedPictureItem is
                    // then recorded as empty in the finally block.
                    itemNo = (itemNoAsObj is string) ? itemNoAsObj as String : string.Empty;
                    SetControlPropertyThreadSafe(this.pictureLoadingLabel, "Visible", true);
                    
                    if(null != this.pbItemPicture.Image)
                    {
                        // Releases the previous bitmap once the control no longer shows it.
                        Image previous = this.pbItemPicture.Image;
                        SetControlPropertyThreadSafe(this.pbItemPicture, "Image", null);
                        previous.Dispose();
                    }

                    if(PictureManager.CheckImageDownloadIfNeeded(itemNo))
                    {
                        // Width and Height go through Convert.ToUInt16, so a size above 65535
                        // would throw. The catch then shows the no-image picture.
                        uint width = Convert.ToUInt16(
                            GetControlPropertyThreadSafe(this.pbItemPicture, "Width"));
                        uint height = Convert.ToUInt16(
                            GetControlPropertyThreadSafe(this.pbItemPicture, "Height"));

                        Bitmap itemPicture = PictureManager.GetLocalItemPicture(itemNo, width, height);
                        if(null == itemPicture)
                        {
                            SetControlPropertyThreadSafe(
                                this.pbItemPicture, 
                                "Image", 
                                SOLRIFEN.WMDM.Common.Properties.Resources.no_image);
                        }
                        else
                        {
                            // The control is given its own copy of the bitmap that PictureManager
                            // returned.
                            SetControlPropertyThreadSafe(
                                this.pbItemPicture,
                                "Image", 
                                new Bitmap(itemPicture));
                        }
                    }
                    else //no picture!!!
                    {
                        SetControlPropertyThreadSafe(
                            this.pbItemPicture,
                            "Image",
                            SOLRIFEN.WMDM.Common.Properties.Resources.no_image);                        
                    }
                }
            }
            catch (Exception err)
            {
                Loggy.Log.Error(err);
                SetControlPropertyThreadSafe(
                    this.pbItemPicture, 
                    "Image",
                    SOLRIFEN.WMDM.Common.Properties.Resources.no_image);
            }
            finally
            {
                // Recorded even after a failure, so updatePictureIfNeeded will not retry the same
                // item. Reopening the tab before this line runs queues another load of that item,
                // which waits on the lock.
                LastLoadedPictureItem = itemNo;
                SetControlPropertyThreadSafe(
                    this.pictureLoadingLabel, "Visible", false);
            }
        }

        #endregion

        private void tcTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tcTabs.SelectedIndex == 2)
            {
                // is a picture?
                updatePictureIfNeeded();
            }
        }

        /// <summary>
        /// Example: item A is loaded once the tab opens. Reopening the tab with A still current
        /// does nothing. After scanning B, the next visit to the tab loads B.
        /// </summary>
        private void updatePictureIfNeeded()
        {
            // is a picture?
            if (CurrentItemNo != LastLoadedPictureItem)
            {
                requestItemPicture(CurrentItemNo);
            }

        }

        /// <summary>
        /// Lot information needs a lot number. If neither the selected transaction nor the current
        /// item supplies one, an error message is shown instead.
        /// </summary>
        private void miLotInfo_Click(object sender, EventArgs e)
        {
            try
            {
			    string item, variant, lotNumberToUse, snToUse;

                determineItemVariantLotSerialToUse(out item, out variant, out lotNumberToUse, out snToUse);

                if(string.IsNullOrEmpty(lotNumberToUse))
                {
                    HelperFunctions.ShowError(resn.common_sn_dlg_lot_required);
                }
                else
                {
                    ShowLotSerialInformation(item,
                                             variant,
                                             lotNumberToUse,
                                             snToUse,
                                             true);
                }
            }
            catch (Exception err)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(err);
            }
        }

        /// <summary>
        /// Method exists to centralize how this determined across the (several) screens that need it
        /// </summary>
        private void determineItemVariantLotSerialToUse(out string itemToUse, out string variantToUse, out string lotNumberToUse, out string snToUse)
        {
            // The item always comes from the current item. Only the variant, lot and serial can
            // come from a transaction row.
            itemToUse = CurrentItemNo;
            variantToUse = string.Empty;
            lotNumberToUse = string.Empty;
            snToUse = string.Empty;

            // For Lot #:
            DataRow row = DataGridManager.GetSelectedRow(this.dgTransactions);
            // The transactions grid's selected row is consulted whichever grid triggered the call.
            // A null row falls back to the current values.
            lotNumberToUse =
                null == row
                ? string.Empty
                : NavTable.GetLot(row);
            // when a transaction with a lot is selected
            // we use the transaction record,
            // otherwise we use the item's lot number
            if (!string.IsNullOrEmpty(lotNumberToUse))
            {
                // The variant follows the lot's source: it is taken from the transaction row only
                // when that row supplies the lot.
                variantToUse = NavTable.GetVariant(row);
            }
            else
            {
                lotNumberToUse = CurrentLotNo;
                variantToUse = CurrentVariantCode;
            }

            // For Serial #:
            snToUse = null == row
                      ? string.Empty
                      : NavTable.GetSerial(row);
            // we have to jump between item and row (transaction selected)
            // so if the grid is empty, we'll set values to item as a
            // fall-through...
            if (string.IsNullOrEmpty(snToUse))
            {
                snToUse = CurrentSerialNo;
            }
    
        }

        /// <summary>
        /// Opens the bin inquiry through a new InventoryInquiryMainForm. Any exception goes to the
        /// shared exception handler.
        /// </summary>
        public override void ShowBinInquiry(BinBarcode binBarcode)
        {
            try
            {
                InventoryInquiryMainForm bin = new InventoryInquiryMainForm();
                bin.showBinForm(binBarcode);
            }
            catch (Exception err)
            {
                ExceptionHandler eh = ExceptionHandler.GetExceptionHandler();
                eh.HandleException(err);
            }
        }
        /// <summary>
        /// Pairs the lot and serial from the given line row with the current item and variant. A
        /// null row does nothing.
        /// </summary>
        public override void HandleLotSerialInformation(DataRow lineRow)
        {
            if (null != lineRow)
            {
                string lotNo = NavTable.GetLot(lineRow);
                string sNo = NavTable.GetSerial(lineRow);

                ShowLotSerialInformation(
                    CurrentItemNo,
                    CurrentVariantCode,
                    lotNo,
                    sNo,
                    true);
            }
        }

        /// <summary>
        /// When focus leaves the transactions grid, lot info is turned off unless the item itself
        /// has a current lot. Otherwise its state is left as the last transaction selection set it.
        /// </summary>
        private void dgTransactions_LostFocus(object sender, EventArgs e)
        {
            try
            {
            if (string.IsNullOrEmpty(CurrentLotNo))
            {
                if(null != this.miLotInfo)
                    this.miLotInfo.Enabled = false;
            }
                }
            catch (Exception err)
            {
                Loggy.LogError(err);
            }
        }

        /// <summary>
        /// Release all unmanaged resources
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            // Releases the grid views that getItemData built, before the base close logic runs.
            DataGridManager.DisposeGridView(dgBins);
            DataGridManager.DisposeGridView(dgTransactions);
            base.OnClosed(e);
        }
		/// <summary>
		/// Lets the user pick a lot or serial number from an availability list and then reloads the
		/// screen with it. It works only when LastBarcode is an item barcode and the item is
		/// tracked.
		/// </summary>
		private void doShowLotSerialNumbers()
		{
            if (this.LastBarcode is ItemBarcode &&
                (isSerialTracked || isLotTracked))
			{
                ItemBarcode ibarcode = (ItemBarcode)this.LastBarcode;

                ArrayList snAvailability;

                // Very common that we get a barcode scan before
                // doing this - but we can also get here form
                // the menu (options)....

                if (this.isSerialTracked)
                    // Item UOM?
                    snAvailability = m_mgr.getItemSNAvailability(ibarcode.ItemNumber);
                else
                    // Item UOM?
                    snAvailability = m_mgr.getItemLotAvailability(ibarcode.ItemNumber);

                // The reload is deferred until after the dialog has been disposed. It happens only
                // when the user confirmed a choice.
                bool newItemAssigned = false;
                SerialAvailabilityForm snAvailabilityForm =
                    new SerialAvailabilityForm(ibarcode.ItemNumber, this.lblItemDescription.Text,
                                               snAvailability, 
                                               ConfigManager.Instance.GetValue("loc_name"));
                    if (DialogResult.OK == snAvailabilityForm.ShowEnvironmentAwareDialog(
                        this))
                    {
                        if (this.LastBarcode is ItemBarcode)
                        {
                            newItemAssigned = true;
                            ItemBarcode ib = (ItemBarcode)this.LastBarcode;

                            // The barcode object is updated in place and kept as LastBarcode.
                            // Later prints and reloads therefore use the chosen value.
                            if (!this.isSerialTracked)
                                ib.LotNumber = snAvailabilityForm.getSelectedLotSerial();
                            else
                                ib.SerialNumber = snAvailabilityForm.getSelectedLotSerial();
                            this.LastBarcode = ib;
                        }
                    }

                snAvailabilityForm.Dispose();

                snAvailabilityForm = null;
                if(newItemAssigned)
                    getItemData((ItemBarcode)this.LastBarcode);
            }
		}

        /// <summary>
        /// Wired to miShowLotSerial in InitializeComponent.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            doShowLotSerialNumbers();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// Container components are disposed only on an explicit Dispose call, not during
			// finalization.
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
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(InventoryInquiry.InventoryLookupPartForm));
			this.pnlTop = new System.Windows.Forms.Panel();
			this.lblItemDescription = new System.Windows.Forms.Label();
			this.lblItemNumber = new System.Windows.Forms.Label();
			this.tcTabs = new System.Windows.Forms.TabControl();
			this.tabDetails = new System.Windows.Forms.TabPage();
			this.dgBins = new System.Windows.Forms.DataGrid();
			this.panel2 = new Panel();
			this.pnlQOH = new Panel();
			this.lblQtyLocation = new Label();
			this.lblUOM2 = new Label();
			this.lblQtyLocKey = new Label();
			this.panel1 = new Panel();
			this.lblQtyLotSerial = new Label();
			this.lblUOM = new Label();
			this.lblQtyLNSNKey = new Label();
			this.pnlSerial = new Panel();
			this.lblLotSerialNumber = new Label();
			this.lblLotSerialKey = new Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.tabTransactions = new System.Windows.Forms.TabPage();
			this.dgTransactions = new System.Windows.Forms.DataGrid();
			this.tabPicture = new System.Windows.Forms.TabPage();
			this.pictureLoadingLabel = new System.Windows.Forms.Label();
			this.pbItemPicture = new System.Windows.Forms.PictureBox();
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.miClose = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.miWhseEntries = new System.Windows.Forms.MenuItem();
			this.miLotInfo = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miShowLotSerial = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.miPrint = new System.Windows.Forms.MenuItem();
			this.pnlTop.SuspendLayout();
			this.tcTabs.SuspendLayout();
			this.tabDetails.SuspendLayout();
            this.panel2.SuspendLayout();
            this.pnlQOH.SuspendLayout();
            this.panel1.SuspendLayout();
            this.pnlSerial.SuspendLayout();
			this.tabTransactions.SuspendLayout();
			this.tabPicture.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTop
			// 
            resources.ApplyResources(this.pnlTop, "pnlTop");
			this.pnlTop.Controls.Add(this.lblItemDescription);
			this.pnlTop.Controls.Add(this.lblItemNumber);
			this.pnlTop.Name = "pnlTop";
			// 
			// lblItemDescription
			// 
            resources.ApplyResources(this.lblItemDescription, "lblItemDescription");
			this.lblItemDescription.Name = "lblItemDescription";
			// 
			// lblItemNumber
			// 
            resources.ApplyResources(this.lblItemNumber, "lblItemNumber");
			this.lblItemNumber.Name = "lblItemNumber";
			// 
			// tcTabs
			// 
            resources.ApplyResources(this.tcTabs, "tcTabs");
			this.tcTabs.Controls.Add(this.tabDetails);
			this.tcTabs.Controls.Add(this.tabTransactions);
			this.tcTabs.Controls.Add(this.tabPicture);
			this.tcTabs.Name = "tcTabs";
			this.tcTabs.SelectedIndex = 0;
			this.tcTabs.SelectedIndexChanged += new System.EventHandler(this.tcTabs_SelectedIndexChanged);
			// 
			// tabDetails
			// 
            resources.ApplyResources(this.tabDetails, "tabDetails");
            this.tabDetails.Controls.Add(this.dgBins);
            this.tabDetails.Controls.Add(this.panel2);
            this.tabDetails.Controls.Add(this.splitter1);
			this.tabDetails.Name = "tabDetails";
			// 
            // dgBins
			// 
            resources.ApplyResources(this.dgBins, "dgBins");
            this.dgBins.BackgroundColor = System.Drawing.Color.White;
            this.dgBins.GridLineStyle = DataGridLineStyle.None;
            this.dgBins.Name = "dgBins";
            this.dgBins.RowHeadersVisible = false;
            this.dgBins.SelectionForeColor = System.Drawing.Color.White;
            this.dgBins.CurrentCellChanged += new System.EventHandler(this.dgBins_CurrentCellChanged);

            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.pnlQOH);
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.pnlSerial);
            this.panel2.Name = "panel2";
            // 
            // pnlQOH
            // 
            resources.ApplyResources(this.pnlQOH, "pnlQOH");
            this.pnlQOH.Controls.Add(this.lblQtyLocation);
            this.pnlQOH.Controls.Add(this.lblUOM2);
            this.pnlQOH.Controls.Add(this.lblQtyLocKey);
            this.pnlQOH.Name = "pnlQOH";
            // 
            // lblQtyLocation
            // 
            resources.ApplyResources(this.lblQtyLocation, "lblQtyLocation");
            this.lblQtyLocation.Name = "lblQtyLocation";
            // 
            // lblUOM2
            // 
            resources.ApplyResources(this.lblUOM2, "lblUOM2");
            this.lblUOM2.Name = "lblUOM2";
            // 
            // lblQtyLocKey
            // 
            resources.ApplyResources(this.lblQtyLocKey, "lblQtyLocKey");
            this.lblQtyLocKey.Name = "lblQtyLocKey";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.lblQtyLotSerial);
            this.panel1.Controls.Add(this.lblUOM);
            this.panel1.Controls.Add(this.lblQtyLNSNKey);
            this.panel1.Name = "panel1";
            // 
            // lblQtyLotSerial
            // 
            resources.ApplyResources(this.lblQtyLotSerial, "lblQtyLotSerial");
            this.lblQtyLotSerial.Name = "lblQtyLotSerial";
            // 
            // lblUOM
            // 
            resources.ApplyResources(this.lblUOM, "lblUOM");
            this.lblUOM.Name = "lblUOM";
            // 
            // lblQtyLNSNKey
            // 
            resources.ApplyResources(this.lblQtyLNSNKey, "lblQtyLNSNKey");
            this.lblQtyLNSNKey.Name = "lblQtyLNSNKey";
            // 
            // pnlSerial
            // 
            resources.ApplyResources(this.pnlSerial, "pnlSerial");
            this.pnlSerial.Controls.Add(this.lblLotSerialNumber);
            this.pnlSerial.Controls.Add(this.lblLotSerialKey);
            this.pnlSerial.Name = "pnlSerial";
            // 
            // lblLotSerialNumber
            // 
            resources.ApplyResources(this.lblLotSerialNumber, "lblLotSerialNumber");
            this.lblLotSerialNumber.Name = "lblLotSerialNumber";
            // 
            // lblLotSerialKey
            // 
            resources.ApplyResources(this.lblLotSerialKey, "lblLotSerialKey");
            this.lblLotSerialKey.Name = "lblLotSerialKey";
			// 
			// splitter1
			// 
            resources.ApplyResources(this.splitter1, "splitter1");
			this.splitter1.Name = "splitter1";
			// 
			// tabTransactions
			// 
            resources.ApplyResources(this.tabTransactions, "tabTransactions");
			this.tabTransactions.Controls.Add(this.dgTransactions);
			this.tabTransactions.Name = "tabTransactions";
			// 
			// dgTransactions
			// 
            resources.ApplyResources(this.dgTransactions, "dgTransactions");
            this.dgTransactions.BackgroundColor = System.Drawing.Color.White;
            this.dgTransactions.GridLineStyle = DataGridLineStyle.None;
            this.dgTransactions.Name = "dgTransactions";
            this.dgTransactions.RowHeadersVisible = false;
            this.dgTransactions.SelectionForeColor = System.Drawing.Color.White;
			this.dgTransactions.LostFocus += new System.EventHandler(this.dgTransactions_LostFocus);
            this.dgTransactions.CurrentCellChanged += new System.EventHandler(this.dgTransactions_CurrentCellChanged);

			// 
			// tabPicture
			// 
            resources.ApplyResources(this.tabPicture, "tabPicture");
			this.tabPicture.Controls.Add(this.pictureLoadingLabel);
			this.tabPicture.Controls.Add(this.pbItemPicture);
			this.tabPicture.Name = "tabPicture";
			// 
			// pictureLoadingLabel
			// 
            resources.ApplyResources(this.pictureLoadingLabel, "pictureLoadingLabel");
			this.pictureLoadingLabel.Name = "pictureLoadingLabel";
			// 
			// pbItemPicture
			// 
            resources.ApplyResources(this.pbItemPicture, "pbItemPicture");
			this.pbItemPicture.Name = "pbItemPicture";
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.miClose);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			// 
			// miClose
			// 
            resources.ApplyResources(this.miClose, "miClose");
			this.miClose.Click += new System.EventHandler(this.miClose_Click);
			// 
			// menuItem2
			// 
            resources.ApplyResources(this.menuItem2, "menuItem2");
			this.menuItem2.MenuItems.Add(this.miWhseEntries);
			this.menuItem2.MenuItems.Add(this.miLotInfo);
			this.menuItem2.MenuItems.Add(this.menuItem1);
			this.menuItem2.MenuItems.Add(this.miShowLotSerial);
			this.menuItem2.MenuItems.Add(this.menuItem4);
			this.menuItem2.MenuItems.Add(this.miPrint);
			// 
			// miWhseEntries
			// 
            resources.ApplyResources(this.miWhseEntries, "miWhseEntries");
			this.miWhseEntries.Click += new System.EventHandler(this.miWhseEntries_Click);
			// 
			// miLotInfo
			// 
            resources.ApplyResources(this.miLotInfo, "miLotInfo");
			this.miLotInfo.Click += new System.EventHandler(this.miLotInfo_Click);
			// 
			// menuItem1
			// 
            resources.ApplyResources(this.menuItem1, "menuItem1");
			// 
			// miShowLotSerial
			// 
            resources.ApplyResources(this.miShowLotSerial, "miShowLotSerial");
			this.miShowLotSerial.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// menuItem4
			// 
            resources.ApplyResources(this.menuItem4, "menuItem4");
			// 
			// miPrint
			// 
            resources.ApplyResources(this.miPrint, "miPrint");
			this.miPrint.Click += new System.EventHandler(this.miPrint_Click);
			this.KeyPreview = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
			this.Controls.Add(this.tcTabs);
			this.Controls.Add(this.pnlTop);
			this.ControlBox = false;
			this.Menu = this.mainMenu1;
			this.Name = "InventoryLookupPartForm";
			this.pnlTop.ResumeLayout(false);
			this.tcTabs.ResumeLayout(false);
            this.tabDetails.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.pnlQOH.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.pnlSerial.ResumeLayout(false);
			this.tabTransactions.ResumeLayout(false);
			this.tabPicture.ResumeLayout(false);
			this.ResumeLayout(false);
        }
		#endregion
    }
}
