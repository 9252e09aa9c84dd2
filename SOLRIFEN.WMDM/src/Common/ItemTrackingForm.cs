/*
 * Shows the lot and serial reservation entries of one document line in a list view and lets the
 * user add, edit and remove them, from menu commands or by scanning barcodes. Initialize reads
 * quantities and tracking flags from the document row and passes them to Configure, which stores
 * the state, trims the list columns to the tracking mode, fills the list, and sets the totals and
 * menu states. The form does not create or delete reservations itself. Adding goes through the
 * AddReservationEvent handler, and removal and quantity edits go through RemoveReservationEvent
 * and ChangeQuantityEvent. The form updates _reservationEntries and the list only when the handler
 * accepts the change. Displayed quantities are base quantities divided by _quantityPerUom, and
 * after each change checkTotal and setEnabledStates refresh the labels and the menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Controls;
using SOLRIFEN.WMDM.Common.Exceptions;
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.Common
{
    /// <summary>
    /// Item Tracking form provides basic lot/serial number reservation functionality, integrated with the BarcodeManager
    /// which uses rule-based criteria to determine whether the user has scanned barcodes appropriate to continue.
    /// This form is designed to accomodate being scanned to as well as manually entered from, with functionality
    /// available through common touch and keyboard/stylus interaction with hosting defices (i.e. some locations tap on
    /// elements, others press hard keys).
    /// </summary>
    public partial class ItemTrackingForm : EnvironmentAwareForm, IWMDMItemTrackingManagementForm, IWMDMItemInformation, IWMDMUnitOfMeasureSupport
    {
        /// <summary>
        /// Backs IsDirty; Configure sets it to false once the entries are loaded.
        /// </summary>
        protected bool _dirty = false;
        /// <summary>
        /// Whether the document line counts as scanned; it gates Add, Remove and Lot information in
        /// setEnabledStates, which also forces it to true when the parent's scan-required behaviour
        /// is Never.
        /// </summary>
        protected bool _scanned = false;
        /// <summary>
        /// Backing fields for AllowDelete, AllowAdd and AllowEdit; their setters re-run
        /// setEnabledStates so the menu follows immediately.
        /// </summary>
        protected bool _allowDelete = true;
        protected bool _allowAdd = true;
        protected bool _allowEdit = true;
        /// <summary>
        /// Set by Configure to true only when the resolved expiry option is AllowChangingExpiry; it
        /// is passed to the entry dialogs and checked before the expiry date is written in
        /// miEdit_Click.
        /// </summary>
        protected bool _allowEditExpiryDate = false;
        /// <summary>
        /// Divisor that turns base quantities into displayed quantities: QtyToHandleBase 24 with
        /// QtyPerUOM 12 shows as 2. It starts at 1, so division is unchanged until an entry has
        /// been added to the list.
        /// </summary>
        protected decimal _quantityPerUom = 1; //QtyPerUoM of lot/serial. Is updated with the QtyPerUoM of the most recently entered reservation entry
        /// <summary>
        /// Configure replaces this with the list it is given by reference, so later adds and
        /// removes act on that same list object.
        /// </summary>
        protected List<ReservationEntry> _reservationEntries = new List<ReservationEntry>();
        /// <summary>
        /// Stored by Configure and copied into ItemContextBarcode.Description before the item
        /// details are looked up.
        /// </summary>
        protected string _itemDescription = string.Empty;

        /// <summary>
        /// Quantity the entries should add up to; calculateTotalAssigned raises it to the assigned
        /// total when EnforceMax is false.
        /// </summary>
        public decimal TotalExpected { get; set; }

        /// <summary>
        /// Only builds the controls; Initialize or Configure has to supply the item, tracking flags
        /// and entries.
        /// </summary>
        public ItemTrackingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the controls, then runs Initialize with the same arguments so both paths share
        /// one setup.
        /// </summary>
        public ItemTrackingForm(WMDMStandardFormBase formBase, DataRow row, bool enforceMaximum, bool showExpected, SOLRIFEN.WMDM.Common.Extensibility.ExpiryDateOption expiryConfig)
        {
            InitializeComponent();

            Initialize(formBase, row, enforceMaximum, showExpected, expiryConfig);
        }

        /// <summary>
        /// Resolves the expiry option, reads the line's quantities and tracking requirements
        /// through formBase, and hands everything to Configure.
        /// </summary>
        public void Initialize(WMDMStandardFormBase formBase, DataRow row, bool enforceMaximum, bool showExpected, SOLRIFEN.WMDM.Common.Extensibility.ExpiryDateOption expiryConfig)
        {
            // A new table for each Initialize; it is passed unchanged to every dialog this form
            // opens.
            this.AdditionalParameters = new Hashtable();
            this.DocumentRow = row;

            // Off by default; when it is on, doAddEntry asks MiscDataManager for new lot and
            // serial numbers instead of showing the lot/serial entry dialog.
            this.AutoCreateLotSerial = false;

            decimal qty = 0, qtyHandled, qtyToHandle;

            // Stored before the expiry check because that check reads OriginalFormBase.
            this.OriginalFormBase = formBase;

            // Each call to Initialize adds one more subscription, because += appends the handler.
            KeyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(KeyEventManager_BarcodeEntered);

            //Cascade the configuration value of whether we should have field-based exp. date.

            //If it's supposed to be based off barcode values, then obtain this info from the RLB
            if (expiryConfig == ExpiryDateOption.AutoFromBarcode)
            {
                // AutoFromBarcode is turned into one of two concrete options from the last
                // remembered item barcode. The result is AllowChangingExpiry when that barcode
                // needs a manual expiry date, and PreventChangingExpiry otherwise, including when
                // no barcode is remembered. The parent form's barcode is used when there is a
                // parent.
                if (this.OriginalFormBase != null)
                {
                    if (this.OriginalFormBase.LastRememberedItemBarcode != null)
                    {
                        if (OriginalFormBase.LastRememberedItemBarcode.ManualExpirationDateRequired)
                        {
                            expiryConfig = Extensibility.ExpiryDateOption.AllowChangingExpiry;
                        }
                        else
                        {
                            expiryConfig = Extensibility.ExpiryDateOption.PreventChangingExpiry;
                        }
                    }
                    else
                    {
                        expiryConfig = Extensibility.ExpiryDateOption.PreventChangingExpiry;
                    }
                }
                else //If there is no OriginalFormBase, just set expiry to false
                {
                    // Without a parent form, the barcode remembered by this form itself is checked
                    // instead.
                    if (this.LastRememberedItemBarcode != null)
                    {
                        if (LastRememberedItemBarcode.ManualExpirationDateRequired)
                        {
                            expiryConfig = Extensibility.ExpiryDateOption.AllowChangingExpiry;
                        }
                        else
                        {
                            expiryConfig = Extensibility.ExpiryDateOption.PreventChangingExpiry;
                        }
                    }
                    else
                    {
                        expiryConfig = Extensibility.ExpiryDateOption.PreventChangingExpiry;
                    }
                }
            }

            // From here on formBase is dereferenced directly, so this path needs a non-null
            // formBase even though the expiry branch above allows for a missing one.
            formBase.getQuantitiesFromRow(row, out qty, out qtyHandled, out qtyToHandle);
            bool scanned = NavTable.GetScanned(row);
            // The outstanding quantity becomes the expected total: qty 10 with qtyToHandle 4 gives
            // 6.
            decimal qtyOutstanding = qty - qtyToHandle;
            bool requireLot = formBase.requirelotNumbers(row);
            bool requireSerial = formBase.requiresSerialNumbers(row);

            // Entries are read from the parent's line table by line number, and the default number
            // is empty, so populateList selects the first row.
            Configure(NavTable.GetItem(row), NavTable.GetVariant(row), NavTable.GetDescription(row),
                        qtyOutstanding, formBase.DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(row)),
                        string.Empty, scanned, requireLot, requireSerial, enforceMaximum, showExpected, expiryConfig);
        }

        /// <summary>
        /// Configures the behavior of the lot serial number form manager, enabling and disabling options based on [bEnforceMax]
        /// The form provides a workflow of sorts that ensures that users record lot/serial numbers appropriately.  In the
        /// context of a 'receiving' workflow, forcing a lot/serial entry that is greater than the expected quantity might
        /// not make sense.  In the context of a 'picking' workflow, it likely would.  Set [bEnforceMax] to true if you wish
        /// to disallow users from reserving more than are expected.
        /// </summary>
        /// <param name="itemNumber">Item number</param>
        /// <param name="totalExpected">Total expected quantity</param>
        /// <param name="reservationEntries">Collection of reservation entries.</param>
        /// <param name="defaultNumber">Default lot or serial number</param>
        /// <param name="scanned">Boolean represents whether the line is scanned or manual.  Used in timetracking events</param>
        /// <param name="enforceMaximum">Boolean represents whether rows should be limited to the expected quantity; should cascade to the mini-form that</param>
        /// <param name="showExpected">Boolean representing whether to show 0-quantity entries</param>
        public void Configure(string itemNumber, string variantCode, string itemDescription, decimal totalExpected, List<ReservationEntry> reservationEntries, string defaultNumber, bool scanned, bool lotTracking, bool serialTracking, bool enforceMaximum, bool showExpected, SOLRIFEN.WMDM.Common.Extensibility.ExpiryDateOption expiryConfig)
        {
            // The wait cursor shown here is reset in the finally block even if a step below
            // throws.
            try
            {

                CommonFunctions.ShowWaitCursor();

                ItemNumber = itemNumber;
                VariantCode = variantCode;

                _itemDescription = itemDescription;

                TotalExpected = totalExpected; //This is dropped here because user may modify quantity in the mini form, or scanned barcodes overrreport, and then you'll need to re-open
                _scanned = scanned;

                LotTracking = lotTracking;
                SerialTracking = serialTracking;
                EnforceMax = enforceMaximum;

                // The list is taken as given; only the entries that pass the zero-quantity filter
                // in addLine reach the list view.
                _reservationEntries = reservationEntries;
                // Lowercased so that populateList can compare it with lowercased lot and serial
                // numbers; a null value would throw here.
                defaultNumber = defaultNumber.ToLower();

                // Set before populateList so that zero-quantity entries are shown or hidden from
                // the first fill.
                miShowExpected.Checked = showExpected;

                // For lot-only and serial-only lines, the columns left after removal match the
                // subitems that addLine writes for that mode; with both flags set, all four
                // columns stay.
                if (SerialTracking && LotTracking)
                {
                    //Don't remove any fields.
                }
                else
                {
                    if (LotTracking)
                    {
                        lvReservations.Columns.Remove(colSerialNumber);
                    }
                    else
                    {
                        colSerialNumber.Width = 150;
                        lvReservations.Columns.Remove(colLotNumber);
                        lvReservations.Columns.Remove(colExpirationDate);
                    }
                }

                // Must run before checkTotal, because calculateTotalAssigned sums the list view
                // rows, not _reservationEntries.
                populateList(defaultNumber);

                lblItemNumber.Text = itemNumber;
                lblTotalQuantity.Text = TotalExpected.ToString();

                // The variant panel is hidden for an empty or null variant code, so no empty label
                // takes up space.
                if (string.IsNullOrEmpty(variantCode))
                {
                    pnlVariant.Visible = false;
                    variantValueLabel.Text = string.Empty;
                }
                else
                {
                    pnlVariant.Visible = true;
                    variantValueLabel.Text = variantCode;
                }

                // checkTotal refreshes the entered, total and undefined labels; setEnabledStates
                // then sets the menu for the current selection.
                checkTotal();
                setEnabledStates();

                IsDirty = false;

                // have to get blubber from the db if we don't already have it
                ItemContextBarcode = new ItemBarcode(ItemNumber);
                // The description is set before UpdateItemDetails, which fills the remaining item
                // details on the same object.
                ItemContextBarcode.Description = _itemDescription;
                MiscDataManager.getInstance().UpdateItemDetails(ItemContextBarcode);

                // Assigned as the last step of the try block, so if an earlier step throws, the
                // flag keeps its previous value.
                _allowEditExpiryDate = (expiryConfig == SOLRIFEN.WMDM.Common.Extensibility.ExpiryDateOption.AllowChangingExpiry);

            }
            finally
            {
                // Runs on success and on failure, so the wait cursor never stays on.
                CommonFunctions.ShowDefaultCursor();
            }
        }

        /// <summary>
        /// Handles each barcode raised by KeyEventManager. Add's enabled state serves as the gate,
        /// so scanning follows the same rules as the Add menu command. Every exception, including
        /// the refusal below, goes to the ExceptionHandler instead of leaving the handler.
        /// </summary>
        void KeyEventManager_BarcodeEntered(object sender, string barcode)
        {
            try
            {

                //Just return if they're not in a 'greater than 0' CTRL mode.  Maybe they're just browsing.
                if (!miAdd.Enabled)
                {
                    // Thrown to reach the outer catch, which reports it; nothing is added.
                    throw new WMDMException(String.Format("Hello. You have scanned [{0}], however you are not allowed to add lot or serial numbers at this time.", barcode));
                }
                else //They are in a greater than 0 qtyToHandle
                {

                    //Attempt to process the barcode with context; if we fail then it's likely because
                    //the line items were not determined to be lot or serial tracked, in which case we
                    //can assume generic values for the barcode

                    Barcode.Barcode barcodeObj = new TextOnlyBarcode(barcode);
                    try
                    {
                        // If the factory throws, barcodeObj stays a TextOnlyBarcode holding the
                        // raw text. If the factory returns null, the check below skips the
                        // barcode.
                        barcodeObj = SOLRIFEN.WMDM.Common.Barcode.BarcodeFactory.getBarcodeWithContext(barcode, OriginalFormBase, false);
                    }
                    catch { }

                    if (barcodeObj != null)
                    {
                        if (barcodeObj is ItemBarcode)
                        {
                            ItemBarcode ibarcodeObj = barcodeObj as ItemBarcode;

                            //If we don't already have item context, take context from the
                            //scanned barcode
                            if (ItemContextBarcode == null)
                            {
                                ItemContextBarcode = ibarcodeObj;
                            }

                            if (!string.IsNullOrEmpty(ibarcodeObj.ItemNumber))
                            {
                                // string.Compare is case-sensitive, so item numbers that differ
                                // only in case are refused as a different item.
                                if (0 != string.Compare(ItemContextBarcode.ItemNumber, ibarcodeObj.ItemNumber))
                                {
                                    throw new WMDMDataException(string.Format("You are putting item tracking on [{0}], the barcode you scanned is for item [{1}]", ItemContextBarcode.ItemNumber, ibarcodeObj.ItemNumber));
                                }
                            }

                            //Generic 3 of 9 will need a qty of 1, as it's unlimited.
                            doAddEntry(ibarcodeObj.LotNumber, ibarcodeObj.SerialNumber, ibarcodeObj.ExpirationDate, true);
                        }
                        else if (barcodeObj is TextOnlyBarcode)
                        {
                            // Raw text becomes a lot number, opened in the dialog, whenever the
                            // line is lot tracked, even if it is also serial tracked. It becomes a
                            // serial number with quantity 1 and no dialog when the line is only
                            // serial tracked, and it is ignored when neither flag is set.
                            if (LotTracking)
                            {
                                // The dialog opens with the scanned text as the default lot.
                                doAddEntry(barcode, string.Empty, string.Empty, true);
                            }
                            else if (SerialTracking)
                            {
                                // Added directly with quantity 1, since showDialog is false.
                                doAddEntry(string.Empty, barcode, string.Empty, false);
                            }

                        }
                    }


                }
            }
            catch (Exception bcEx)
            {
                // Handles both the refusals thrown above and any failure in doAddEntry's caller
                // chain.
                ExceptionHandler.GetExceptionHandler().HandleException(bcEx);
            }
        }

        /// <summary>
        /// Populate list will populate the reservation list, ensuring that the appropriate quantities are shown,
        /// including empty (0 quantity entries) if they should be displayed.  It will then select appropriately, based
        /// on the passed default key.
        /// </summary>
        /// <param name="sDefaultNo">Default intiem to select, null means first</param>
        private void populateList(string sDefaultNo)
        {
            // BeginUpdate and EndUpdate group the clear and re-add into one redraw.
            lvReservations.BeginUpdate();

            //First, clear existing list
            lvReservations.Items.Clear();

            //Then iterate and add relevant lines
            foreach (ReservationEntry entry in _reservationEntries)
            {
                // Selection compares lowercased numbers; the lot check wins when a line is both
                // lot and serial tracked.
                bool bSelect = false;
                //If this one is to be selected, select it
                if (LotTracking && entry.LotNumber.ToLower() == sDefaultNo) bSelect = true;
                else if (SerialTracking && entry.SerialNumber.ToLower() == sDefaultNo) bSelect = true;

                // addLine may skip the entry when its quantity is zero and Show expected is
                // unchecked.
                addLine(entry, bSelect);
            }

            lvReservations.EndUpdate();
            // Column widths are fitted after every row has been added.
            ListViewHelpers.AdjustListViewColumnsWidth(lvReservations);
            // With no default number, the first row is selected.
            if (string.IsNullOrEmpty(sDefaultNo)) ListViewHelpers.SelectFirstItem(lvReservations);
        }

        /// <summary>
        /// Reports whether a lot or serial number is already in use, ignoring case. Empty values
        /// never match, so a blank lot with a new serial is not a duplicate. All entries are
        /// checked, including zero-quantity ones hidden from the list, and null arguments would
        /// throw on ToLower.
        /// </summary>
        private bool isLNorSNAlreadyEntered(string lot, string serial)
        {
            lot = lot.ToLower();
            serial = serial.ToLower();

            foreach (ReservationEntry entry in _reservationEntries)
            {
                // A match on either the lot or the serial is enough to count as a duplicate.
                if (
                    (lot == entry.LotNumber.ToLower() && !string.IsNullOrEmpty(lot)) ||
                    (serial == entry.SerialNumber.ToLower() && !string.IsNullOrEmpty(serial))
                    )
                    return true;
            }

            // Reached only when no entry matched.
            return false;
        }

        /// <summary>
        /// Adds one entry as a list row and records its QtyPerUOM as the divisor for all displayed
        /// quantities.
        /// </summary>
        private void addLine(ReservationEntry entry, bool bSelect)
        {
            // Abs makes the sign of QtyToHandleBase irrelevant to display and totals.
            decimal qty = Math.Abs(entry.QtyToHandleBase);

            //Update the version level QtyPerUoM; if anything is being reserved from this version number, it should
            //have the correct qty/uom, so this is a way of capturing it.
            _quantityPerUom = entry.QtyPerUOM;

            // Zero-quantity entries are shown only with Show expected checked; example: base 24
            // with QtyPerUOM 12 gives a row reading 2.
            if (miShowExpected.Checked || qty > 0)
            {
                ListViewItem item = new ListViewItem((qty / _quantityPerUom).ToString());

                // Zero rows are greyed so they read as expected but not yet reserved.
                if (qty == 0)
                {
                    item.ForeColor = System.Drawing.Color.Gray;
                }

                //This is the dynamic swap out bit
                if (LotTracking && SerialTracking)
                {
                    // Subitem order must follow the column order left by Configure: quantity,
                    // serial, lot, expiry when both are tracked.
                    item.SubItems.Add(entry.SerialNumber);
                    item.SubItems.Add(entry.LotNumber);
                    item.SubItems.Add(entry.ExpirationDate);

                }
                else
                {
                    if (SerialTracking) item.SubItems.Add(entry.SerialNumber);
                    else
                    {
                        item.SubItems.Add(entry.LotNumber);
                        item.SubItems.Add(entry.ExpirationDate);
                    }
                }

                // The entry object itself is stored on the row; totals, removal and editing read
                // it back from Tag.
                item.Tag = entry;

                lvReservations.Items.Add(item);
                // Selection is applied only when the caller asks for it, for example for the
                // default number or a newly added entry.
                if (bSelect) ListViewHelpers.SelectItem(lvReservations, item);
            }
        }

        /// <summary>
        /// Exact decimal comparison; it also refreshes the quantity labels as a side effect of
        /// calculateTotalAssigned.
        /// </summary>
        private bool isTotalAccountedFor()
        {
            return (calculateTotalAssigned() == TotalExpected);
        }

        /// <summary>
        /// Colours the outstanding label: expected 10 and assigned 7 shows 3 in red, while an exact
        /// match shows it in the normal text colour.
        /// </summary>
        private void checkTotal()
        {
            if (isTotalAccountedFor()) lblUndefined.ForeColor = SystemColors.ControlText;
            else lblUndefined.ForeColor = Color.Red;
        }

        /// <summary>
        /// Sums the displayed quantity of every list row. Hidden rows are always zero-quantity, so
        /// the total does not depend on Show expected. It also writes the entered, total and
        /// undefined labels.
        /// </summary>
        private decimal calculateTotalAssigned()
        {
            decimal qtyAssigned = 0;

            foreach (ListViewItem item in lvReservations.Items)
            {
                ReservationEntry entry = (ReservationEntry)item.Tag;
                qtyAssigned += (Math.Abs(entry.QtyToHandleBase) / _quantityPerUom);
            }

            // Shows the entered total next to the expected total.
            lblQtyEntered.Text = Convert.ToString(qtyAssigned);

            // Without EnforceMax, over-assignment raises the target for good: expected 10 and
            // assigned 12 makes TotalExpected 12 and undefined 0. With EnforceMax, undefined can
            // go negative, for example -2.
            if (!EnforceMax)
            {
                if (qtyAssigned > TotalExpected)
                {
                    TotalExpected = qtyAssigned;
                    lblTotalQuantity.Text = Convert.ToString(TotalExpected);
                }
            }

            // Outstanding quantity is TotalExpected minus qtyAssigned, computed after any raise
            // above.
            lblUndefined.Text = Convert.ToString(TotalExpected - qtyAssigned);

            return qtyAssigned;
        }

        /// <summary>
        /// Turns every command off first, then turns each back on only where its conditions hold.
        /// </summary>
        private void setEnabledStates()
        {
            miRemove.Enabled = false;
            miAdd.Enabled = false;
            miLotInformation.Enabled = false;
            miEdit.Enabled = false;

            // The scan requirement comes from the parent grid's selected row; with no parent, grid
            // or selected row it stays Never.
            WMDMStandardFormBase originalParent = WMDMStandardFormBase.GetWMDMDocumentParent(this);
            ScanRequiredBehavior scanRequired = ScanRequiredBehavior.Never;
            if (originalParent != null && originalParent.DocumentDataGrid != null)
            {
                DataRow SelectedRow = DataGridManager.GetSelectedRow(originalParent.DocumentDataGrid);
                if (SelectedRow != null)
                {
                    scanRequired = originalParent.GetDefaultScanRequiredBehavior(NavTable.GetItem(SelectedRow), NavTable.GetVariant(SelectedRow), NavTable.GetLot(SelectedRow), NavTable.GetSerial(SelectedRow), NavTable.GetBin(SelectedRow));
                }
            }

            // Once set to true here, _scanned stays true for the life of the form.
            if (scanRequired == ScanRequiredBehavior.Never)
            {
                this._scanned = true;
            }


            // Remove, Edit and Lot information need a selected row; Add does not.
            ListViewItem item = ListViewHelpers.GetSelectedItem(lvReservations);
            if (item != null)
            {
                ReservationEntry entry = (ReservationEntry)item.Tag;

                // Removal needs the line to count as scanned as well as permission.
                this.miRemove.Enabled = _scanned && AllowDelete;
                this.miEdit.Enabled = _allowEdit && AllowEdit;

                //The lot information option is only available when lot tracking is true, and serial is false,
                //and of course this entry has a valid lot number from nav
                ReservationEntry reservationEntry = (ReservationEntry)item.Tag;
                // Lot information needs a non-empty lot number on the selected entry as well as
                // the conditions in the comment above.
                if (!string.IsNullOrEmpty(reservationEntry.LotNumber))
                {
                    this.miLotInformation.Enabled = _scanned && LotTracking && !SerialTracking;
                }
            }


            // Add is set last and does not depend on the selection.
            this.miAdd.Enabled = _scanned && AllowAdd;
        }

        #region Events and Access Methods

        /// <summary>
        /// Handlers decide the outcome: Remove returns true to allow the removal, Add returns the
        /// new entry or null, and ChangeQuantity receives the change in displayed units and returns
        /// whether it was accepted.
        /// </summary>
        public event RemoveReservationEventHandler RemoveReservationEvent;
        public event AddReservationEventHandler AddReservationEvent;
        public event ChangeQuantityEventHandler ChangeQuantityEvent;

        /// <summary>
        /// The handler is invoked without a null check, so one has to be attached before Remove is
        /// used.
        /// </summary>
        protected virtual bool OnRemoveReservationEvent(ReservationEntry entry)
        {
            return this.RemoveReservationEvent(this, entry);
        }

        /// <summary>
        /// The handler is invoked without a null check, so one has to be attached before a quantity
        /// is edited.
        /// </summary>
        protected virtual bool OnChangeQuantityEvent(ReservationEntry entry, decimal dChange)
        {
            return this.ChangeQuantityEvent(this, entry, dChange);
        }

        #endregion

        protected bool IsDirty
        {
            get { return this._dirty; }
            set { this._dirty = value; }
        }

        /// <summary>
        /// The setter re-evaluates the menu at once; the same holds for AllowAdd and AllowEdit.
        /// </summary>
        public bool AllowDelete
        {
            get { return this._allowDelete; }
            set { this._allowDelete = value; setEnabledStates(); }
        }

        public bool AllowAdd
        {
            get { return this._allowAdd; }
            set { this._allowAdd = value; setEnabledStates(); }
        }

        public bool AllowEdit
        {
            get { return this._allowEdit; }
            set { this._allowEdit = value; setEnabledStates(); }
        }

        #region Remove

        /// <summary>
        /// Removes the selected entry only if the remove handler returns true. The row is dropped
        /// from the list, and the first entry with the same EntryNumber is dropped from
        /// _reservationEntries.
        /// </summary>
        private void doRemove()
        {
            ListViewItem item = ListViewHelpers.GetSelectedItem(lvReservations);
            if (item != null)
            {
                ReservationEntry entry = (ReservationEntry)item.Tag;

                // If the handler refuses, the list and the entries stay unchanged, but the totals
                // and menu are still refreshed.
                if (OnRemoveReservationEvent(entry))
                {
                    lvReservations.Items.Remove(item);

                    //Remove data row
                    int index = 0;
                    // The loop stops right after RemoveAt because List enumeration throws if the
                    // loop continues after the list has changed.
                    foreach (ReservationEntry temp in _reservationEntries)
                    {
                        if (temp.EntryNumber == entry.EntryNumber)
                        {
                            _reservationEntries.RemoveAt(index); break;
                        }

                        index++;
                    }
                }//end if delete callback

            }//end if item != null

            // Recomputes totals and menu whether or not anything was removed.
            checkTotal();
            setEnabledStates();
        }

        #endregion

        /// <summary>
        /// Wired to the reservations list; the menu depends on the selection.
        /// </summary>
        private void lvBarcodes_SelectedIndexChanged(object sender, EventArgs e)
        {
            setEnabledStates();
        }

        /// <summary>
        /// Closing does not go through any reservation handler.
        /// </summary>
        private void miClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void miRemove_Click(object sender, EventArgs e)
        {
            doRemove();
        }

        /// <summary>
        /// The list is rebuilt with no default, so the selection goes back to the first row.
        /// </summary>
        private void miShowExpected_Click(object sender, EventArgs e)
        {
            miShowExpected.Checked = !miShowExpected.Checked;
            populateList(string.Empty);
        }

        private void miChangeExpDate_Click(object sender, EventArgs e)
        {
            doChangeExpDate();
        }


        /// <summary>
        /// Lets the user pick a new expiry date for the selected entry, writes it through
        /// MiscDataManager, and then updates the entry and its expiry cell.
        /// </summary>
        private void doChangeExpDate()
        {

            ListViewItem editItem = ListViewHelpers.GetSelectedItem(lvReservations);
            if (editItem != null)
            {

                ReservationEntry selectedEntry = (ReservationEntry)editItem.Tag;

                ChooseDateForm expdForm = new ChooseDateForm();

                // Starts at today; a stored date that DateTime.Parse rejects leaves today in
                // place, since the exception is swallowed.
                DateTime selDate = DateTime.Today;
                try
                {
                    if (!string.IsNullOrEmpty(selectedEntry.ExpirationDate.Trim()))
                        selDate = DateTime.Parse(selectedEntry.ExpirationDate);
                    else
                        selDate = DateTime.Today;
                }
                catch { }

                expdForm.SelectedDate = selDate;

                if (DialogResult.OK == expdForm.ShowEnvironmentAwareDialog(this))
                {
                    try
                    {
                        // The change is stored first; the entry and the list cell are updated only
                        // if this call does not throw.
                        MiscDataManager.getInstance().ChangeExpirationDate(
                        selectedEntry.EntryNumber,
                        selectedEntry.IsPositive,
                        selectedEntry.LotNumber,
                        expdForm.SelectedDate.ToShortDateString());
                        selectedEntry.ExpirationDate = expdForm.SelectedDate.ToShortDateString();

                        // The expiry cell is index 3 in the layout with both tracking modes
                        // (quantity, serial, lot, expiry) and index 2 in the lot-only layout
                        // (quantity, lot, expiry).
                        if (SerialTracking)
                        {
                            editItem.SubItems[3].Text = selectedEntry.ExpirationDate;
                        }
                        else
                        {
                            editItem.SubItems[2].Text = selectedEntry.ExpirationDate;
                        }
                    }
                    catch (Exception exc)
                    {
                        // Failures are logged and reported, and the old date stays shown.
                        ExceptionHandler.GetExceptionHandler().HandleException(exc, SOLRIFEN.WMDM.Common.Loggy.Log);
                    }

                }
                // Disposed whether the dialog was accepted or cancelled.
                expdForm.Dispose();
                expdForm = null;
            }
        }

        /// <summary>
        /// Starts a manual add with no default lot, serial or expiry, through the dialog.
        /// </summary>
        private void miAdd_Click(object sender, EventArgs e)
        {
            doAddEntry(string.Empty, string.Empty, string.Empty, true);
        }

        /// <summary>
        /// Shared by the Add menu and scanning. It checks the remaining quantity against
        /// EnforceMax, collects lot, serial, quantity and expiry either from a dialog or from the
        /// defaults, and passes them to the AddReservationEvent handler. A returned entry is
        /// appended and shown.
        /// </summary>
        private void doAddEntry(string defaultLot, string defaultSerial, string defaultExpiry, bool showDialog)
        {
            try
            {
                // Also refreshes the labels; expected 10 and assigned 7 gives 3 remaining.
                decimal dRemaining = TotalExpected - calculateTotalAssigned();
                decimal dMaxQuantity = dRemaining;

                //If we are scanning in as many times as we can, no point in entering in a quantity.
                if (EnforceMax)
                {
                    //Short Circuit - if we've scanned one serial for the first time, but that item is only qty 1, we can't continue
                    // OR - if we've scanned a lot for the first time but the amount remaining is 0
                    if ((SerialTracking && dRemaining < 1) || (LotTracking && dRemaining == 0))
                    {
                        // Serial lines need at least 1 remaining and lot lines need a non-zero
                        // remainder. For example, 0.5 remaining blocks a serial but not a lot.
                        HelperFunctions.ShowError(SOLRIFEN.WMDM.Resources.resn.item_tracking_3);
                        return;
                    }
                }

                #region Retrieve Info From User

                // Stays false unless a dialog is accepted or the no-dialog path is taken, and it
                // decides whether anything is added.
                bool continueAction = false;

                string lotToUse = string.Empty;
                string serialToUse = string.Empty;
                decimal quantityToUse = 0;
                string expirationDateToUse = string.Empty;

                // Only the auto-create path uses this barcode.
                ItemBarcode tempBarcode = new ItemBarcode(ItemNumber);

                // From here dRemaining is the default quantity, while dMaxQuantity keeps the
                // unconverted remainder as the limit. A lot line with DefaultToLineQuantity
                // defaults to 0 with a maximum of 3.
                dRemaining = getConvertedQuantity(dRemaining);

                // Auto-create takes the lot and serial from MiscDataManager and asks only for a
                // quantity.
                if (AutoCreateLotSerial)
                {
                    tempBarcode.LotTracked = this.LotTracking;
                    tempBarcode.SerialTracked = this.SerialTracking;
                    MiscDataManager.getInstance().AutoCreateLotSerialNumbers(ref tempBarcode);

                    lotToUse = tempBarcode.LotNumber;
                    serialToUse = tempBarcode.SerialNumber;

                    if (showDialog)
                        showInputQuantityForm(dMaxQuantity, tempBarcode, ref quantityToUse, ref continueAction);
                    else
                    {
                        // Without a dialog the quantity is fixed at 1, for example for a scanned
                        // serial.
                        quantityToUse = 1;
                        continueAction = true;
                    }

                }
                else
                {
                    // Scanned values arrive as defaults; with showDialog false they are used as
                    // given with quantity 1 and no expiry.
                    if (showDialog)
                        showEnterLotSerialForm(defaultLot, defaultSerial, defaultExpiry, dRemaining, dMaxQuantity, ref continueAction, ref lotToUse, ref serialToUse, ref quantityToUse, ref expirationDateToUse);
                    else
                    {
                        quantityToUse = 1;
                        lotToUse = defaultLot;
                        serialToUse = defaultSerial;
                        continueAction = true;
                    }
                }

                #endregion

                // False after a cancelled dialog or a duplicate lot or serial, so nothing is
                // added.
                if (continueAction)
                {
                    CommonFunctions.ShowWaitCursor();
                    // The handler is invoked directly and must return the created entry, or null
                    // when nothing was created. Lot information can still be shown after a null.
                    ReservationEntry newEntry = AddReservationEvent(this, ItemNumber, VariantCode, lotToUse, serialToUse, quantityToUse, expirationDateToUse);
                    if (newEntry != null)
                    {
                        // The entry is added to the data and to the list together, and its row is
                        // selected.
                        _reservationEntries.Add(newEntry);
                        addLine(newEntry, true);
                        checkTotal();
                    }

                    // Lot information is shown only with a parent form, and only if the item
                    // requires it.
                    if (null != this.OriginalFormBase)
                    {
                        showLotSerialInformationIfRequired(lotToUse, serialToUse);
                    }
                    CommonFunctions.ShowDefaultCursor();
                }

            }
            catch (Exception exc)
            {
                // Resets the cursor here because the reset at the end of the try block is skipped
                // when an exception is thrown.
                CommonFunctions.ShowDefaultCursor();
                ExceptionHandler.GetExceptionHandler().HandleException(exc, SOLRIFEN.WMDM.Common.Loggy.Log);
            }
        }

        /// <summary>
        /// Quantity-only dialog for auto-created lots and serials; despite the parameter name,
        /// dRemaining receives the unconverted maximum.
        /// </summary>
        private void showInputQuantityForm(decimal dRemaining, ItemBarcode itemBarcode, ref decimal quantityToUse, ref bool continueAction)
        {
            // The two descriptions are joined into one text.
            IWMDMEnterQuantityForm enterQuantityDialog = ExtensibilityManager.Instance.GetEnterQuantityDialog(itemBarcode.ItemNumber, itemBarcode.Description + itemBarcode.Description2, ConfigManager.Instance.GetAllowDecimals(), this.DocumentRow, this.AdditionalParameters, itemBarcode);

            // The maximum is the unconverted remainder passed in. The default quantity comes from
            // UserInputQuantity after conversion.
            enterQuantityDialog.MinValue = 0;
            enterQuantityDialog.MaxValue = dRemaining;

            //Obtain a default for the quantity
            decimal defaultQuantity = getConvertedQuantity(this.UserInputQuantity);
            // The default is UserInputQuantity after conversion, not the remainder.
            enterQuantityDialog.Quantity = defaultQuantity;

            //Cascade quantity validation if we have a document parent databound to the grid.
            if (enterQuantityDialog is IWMDMQuantityValidation)
            {
                // Quantity validation is wired only for dialogs that support it.
                WMDMStandardFormBase.SetupQuantityValidationBehavior(this.OriginalFormBase, enterQuantityDialog as IWMDMQuantityValidation);
            }

            if (enterQuantityDialog is IWMDMUnitOfMeasureSupport)
            {
                (enterQuantityDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = this.UserUnitOfMeasure;
            }

            // continueAction and quantityToUse change only when the user accepts.
            if ((DialogResult.OK == enterQuantityDialog.ShowEnvironmentAwareDialog(this)))
            {
                quantityToUse = enterQuantityDialog.Quantity;
                continueAction = true;
            }

            // Disposed only when the dialog is a form.
            if (enterQuantityDialog is EnvironmentAwareForm)
            {
                (enterQuantityDialog as EnvironmentAwareForm).Dispose();
            }
        }

        /// <summary>
        /// Opens the lot/serial/quantity dialog, applies defaults and limits, and rejects a lot or
        /// serial already present in _reservationEntries. On success it returns the entered values
        /// through the ref parameters.
        /// </summary>
        private void showEnterLotSerialForm(string defaultLot, string defaultSerial, string defaultExpiry, decimal defaultQty, decimal dMaxQty, ref bool continueAction, ref string lotToUse, ref string serialToUse, ref decimal quantityToUse, ref string expirationDateToUse)
        {
            IWMDMItemTrackingQuantityForm enterLotSerialAndQuantityDialog = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(this._allowEditExpiryDate, LotTracking, SerialTracking, this.DocumentRow, this.AdditionalParameters, this.ItemContextBarcode);
            enterLotSerialAndQuantityDialog.AllowQtyChange = true;
            enterLotSerialAndQuantityDialog.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
            enterLotSerialAndQuantityDialog.MinValue = 0;

            // Defaults are applied only when they are non-empty, so the dialog's own values are
            // not blanked.
            if (!string.IsNullOrEmpty(defaultLot))
            {
                (enterLotSerialAndQuantityDialog).LotNumber = defaultLot;
            }

            if (!string.IsNullOrEmpty(defaultSerial))
            {
                (enterLotSerialAndQuantityDialog).SerialNumber = defaultSerial;
            }

            // A scanned expiry is applied only when the expiry date may be edited.
            if (!string.IsNullOrEmpty(defaultExpiry) && _allowEditExpiryDate)
            {
                (enterLotSerialAndQuantityDialog).ExpirationDate = defaultExpiry;
            }

            //Set behavior of lot and serial field controls, including read-only and list-based
            WMDMStandardFormBase.SetupCommonEnterLotSerialBehavior(this.OriginalFormBase, SerialTracking, LotTracking, true, enterLotSerialAndQuantityDialog);

            // Setup the properties off the document row
            WMDMStandardFormBase originalParent = WMDMStandardFormBase.GetWMDMDocumentParent(this);
            // Runs after the scanned defaults have been applied.
            WMDMStandardFormBase.SetupDefaultLotSerialFromRow(originalParent, SerialTracking, LotTracking, enterLotSerialAndQuantityDialog);

            if (enterLotSerialAndQuantityDialog is IWMDMQuantityValidation)
            {
                // Quantity validation is wired only for dialogs that support it.
                WMDMStandardFormBase.SetupQuantityValidationBehavior(originalParent, enterLotSerialAndQuantityDialog as IWMDMQuantityValidation);
            }


            //Enforce inventory logic with regards to serial tracking being qty 1
            if (SerialTracking)
                enterLotSerialAndQuantityDialog.MaxValue = 1;
            else if (EnforceMax)
                enterLotSerialAndQuantityDialog.MaxValue = dMaxQty;

            //Set the default qty from parent;
            enterLotSerialAndQuantityDialog.Quantity = defaultQty;

            // The user's unit of measure is passed on so the dialog can work in it.
            if (enterLotSerialAndQuantityDialog is IWMDMUnitOfMeasureSupport)
            {
                (enterLotSerialAndQuantityDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = this.UserUnitOfMeasure;
            }

            // A duplicate leaves continueAction false with an error message, so doAddEntry adds
            // nothing.
            if ((DialogResult.OK == enterLotSerialAndQuantityDialog.ShowEnvironmentAwareDialog(this)))
            {
                //check if lot or serial number is already entered
                if (isLNorSNAlreadyEntered(enterLotSerialAndQuantityDialog.LotNumber, enterLotSerialAndQuantityDialog.SerialNumber))
                {
                    // When the dialog holds a serial, the serial message takes precedence over the
                    // lot message.
                    if (!string.IsNullOrEmpty(enterLotSerialAndQuantityDialog.SerialNumber))
                    {
                        HelperFunctions.ShowError(string.Format(SOLRIFEN.WMDM.Resources.resn.item_tracking_2, enterLotSerialAndQuantityDialog.SerialNumber));
                    }
                    else if (!string.IsNullOrEmpty(enterLotSerialAndQuantityDialog.LotNumber))
                    {
                        HelperFunctions.ShowError(string.Format(SOLRIFEN.WMDM.Resources.resn.item_tracking_1, enterLotSerialAndQuantityDialog.LotNumber));
                    }

                    continueAction = false;
                }
                else
                {
                    // The values are copied out only for a new, accepted entry.
                    serialToUse = enterLotSerialAndQuantityDialog.SerialNumber;
                    lotToUse = enterLotSerialAndQuantityDialog.LotNumber;
                    quantityToUse = enterLotSerialAndQuantityDialog.Quantity;
                    expirationDateToUse = enterLotSerialAndQuantityDialog.ExpirationDate;

                    continueAction = true;
                }
            }

            // Disposed only when the dialog is a form, whatever the result.
            if (enterLotSerialAndQuantityDialog is EnvironmentAwareForm)
            {
                (enterLotSerialAndQuantityDialog as EnvironmentAwareForm).Dispose();
            }
        }

        /// <summary>
        /// Wired to both the form and the list view, so Escape closes the form from either.
        /// </summary>
        private void onKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape) this.Close();
        }


        /// <summary>
        /// Opens lot information for the selected entry; failures are reported, not thrown.
        /// </summary>
        private void miLotInformation_Click(object sender, EventArgs e)
        {
            try
            {
                ListViewItem item = ListViewHelpers.GetSelectedItem(lvReservations);

                if (null != item)
                {
                    ReservationEntry entry = (ReservationEntry)item.Tag;
                    if (null != entry)
                    {
                        // Uses this form's item and variant with the entry's lot and serial.
                        base.ShowLotSerialInformation(this.ItemNumber, this.VariantCode, entry.LotNumber, entry.SerialNumber);
                    }

                }

            }
            catch (Exception exc)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(exc);
            }
        }

        /// <summary>
        /// After an add, fetches the item details again and opens lot information only when the
        /// item flags it as required. It does nothing for an empty lot number.
        /// </summary>
        private void showLotSerialInformationIfRequired(string lotNumber, string serialNumber)
        {
            //Refactored to use a non-specific WMDMItemTrackingForm context for lot number validation.  All values 
            //come from WMDM Web Service so standard from behavior applies.
            if (!string.IsNullOrEmpty(lotNumber))
            {
                ItemBarcode temp = new ItemBarcode(this.ItemNumber);
                MiscDataManager.getInstance().UpdateItemDetails(temp);

                if (temp.LotInfomationOutboundRequired)
                {
                    // doAddEntry has turned the wait cursor on, so it is reset before the
                    // information form opens.
                    CommonFunctions.ShowDefaultCursor();
                    base.ShowLotSerialInformation(this.ItemNumber, this.VariantCode, lotNumber, serialNumber);
                }
            }
        }

        /// <summary>
        /// Edits the quantity of the selected entry, with lot and serial locked. An accepted change
        /// goes through the ChangeQuantityEvent handler and is then stored in base units. When a
        /// parent form and a document row are known, the matching entry's expiry date may also be
        /// updated.
        /// </summary>
        private void miEdit_Click(object sender, EventArgs e)
        {
            ListViewItem editItem = ListViewHelpers.GetSelectedItem(lvReservations);
            if (editItem != null)
            {

                ReservationEntry selectedEntry = (ReservationEntry)editItem.Tag;

                IWMDMItemTrackingQuantityForm form = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(this._allowEditExpiryDate, LotTracking, SerialTracking, this.DocumentRow, this.AdditionalParameters, this.ItemContextBarcode);

                form.AllowQtyChange = true;
                form.LotNumber = selectedEntry.LotNumber;
                form.SerialNumber = selectedEntry.SerialNumber;
                form.ExpirationDate = selectedEntry.ExpirationDate;

                // Starts from the displayed quantity of the entry.
                form.Quantity = (Math.Abs(selectedEntry.QtyToHandleBase) / _quantityPerUom);

                // Only the quantity and the expiry can change here.
                form.AllowSerialChange = false;
                form.AllowLotChange = false;

                // The limit frees this entry's own quantity: expected 10, assigned 7 and entry 2
                // gives a maximum of 5.
                decimal dMaxValue = (TotalExpected - calculateTotalAssigned()) + form.Quantity;
                if (EnforceMax)
                {
                    form.MaxValue = dMaxValue;
                }

                form.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
                form.MinValue = 0;

                //Cascade quantity validation if we have a document parent databound to the grid.
                WMDMStandardFormBase originalParent = WMDMStandardFormBase.GetWMDMDocumentParent(this);
                if (form is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(originalParent, form as IWMDMQuantityValidation);
                }

                // For dialogs with unit-of-measure support, the preset quantity is replaced by the
                // converted UserInputQuantity; the maximum above was computed before this.
                if (form is IWMDMUnitOfMeasureSupport)
                {
                    (form as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = this.UserUnitOfMeasure;

                    decimal defaultQuantity = UserInputQuantity;
                    defaultQuantity = getConvertedQuantity(defaultQuantity);

                    form.Quantity = defaultQuantity;
                }


                if ((DialogResult.OK == form.ShowEnvironmentAwareDialog(this)))
                {
                    try
                    {
                        // The change is measured against the old displayed quantity: old 2 and new
                        // 5 gives +3.
                        decimal dChange = form.Quantity - (Math.Abs(selectedEntry.QtyToHandleBase) / _quantityPerUom);

                        // The handler is invoked directly, so one has to be attached; the entry
                        // changes only if it returns true.
                        bool bChanged = OnChangeQuantityEvent(selectedEntry, dChange);

                        if (bChanged)
                        {
                            // Both base quantities are written back in base units: 5 × 12 = 60.
                            selectedEntry.QtyBase = form.Quantity * _quantityPerUom;
                            selectedEntry.QtyToHandleBase = form.Quantity * _quantityPerUom;
                            editItem.SubItems[0].Text = (selectedEntry.QtyToHandleBase / _quantityPerUom).ToString();
                        }

                        // Refreshes the totals whether or not the change was accepted.
                        checkTotal();

                        //Change the expiration date smartly, if the caller passed us the appropriate context
                        if (this.OriginalFormBase != null && null != this.DocumentRow)
                        {
                            // Reads the entries again from the parent's line table and takes the
                            // first one with the same lot number and IsPositive value; that
                            // entry's EntryNumber is used for the expiry change.
                            List<ReservationEntry> reservationEntries = this.OriginalFormBase.DataSetFromNav.LineTable.getReservationEntries(NavTable.GetLineNo(this.DocumentRow));

                            foreach (ReservationEntry temp in reservationEntries)
                            {
                                if (temp.LotNumber.Equals(selectedEntry.LotNumber) && temp.IsPositive.Equals(selectedEntry.IsPositive))
                                {
                                    //Change the expiration date, if the accepting dialog had the ability to change that.  
                                    if (this._allowEditExpiryDate)
                                    {
                                        MiscDataManager.getInstance().ChangeExpirationDate(
                                        temp.EntryNumber,
                                        selectedEntry.IsPositive,
                                        selectedEntry.LotNumber,
                                        form.ExpirationDate);

                                        selectedEntry.ExpirationDate = form.ExpirationDate;
                                        temp.ExpirationDate = form.ExpirationDate;

                                        if (LotTracking)
                                        {
                                            // The expiry cell is index 3 when serials are also
                                            // tracked and index 2 for lot-only.
                                            editItem.SubItems[SerialTracking ? 3 : 2].Text = selectedEntry.ExpirationDate;
                                        }
                                        else
                                        {
                                            //Just update it in the business logic layer.
                                        }
                                    }
                                    // The loop stops at the first match whether or not the expiry
                                    // was changed.
                                    break;
                                }//end if
                            }//end for
                        }
                    }
                    catch (Exception exc)
                    {
                        // A failure here is logged; the quantity change may already have been
                        // applied.
                        ExceptionHandler.GetExceptionHandler().HandleException(exc, SOLRIFEN.WMDM.Common.Loggy.Log);
                    }

                }

                if (form is EnvironmentAwareForm)
                {
                    (form as EnvironmentAwareForm).Dispose();
                }
            }
        }

        /// <summary>
        /// Attaches key handlers to all child controls at run time only; errors are logged instead
        /// of raised.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            try
            {
                base.OnLoad(e);

                if (this.IsDesignTime)
                {
                    return;
                }

                AddKeyPressEventRecursive(this);
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }
        }

        /// <summary>
        /// Works out a default quantity for the dialogs. Without both a parent form and a document
        /// row, it returns the input unchanged.
        /// </summary>
        private decimal getConvertedQuantity(decimal inputValue)
        {
            decimal outputValue = inputValue;

            if ((this.OriginalFormBase != null) && (this.DocumentRow != null))
            {
                ManualQuantityBehavior qtyBehavior = ManualQuantityBehavior.DefaultToLineQuantity;

                //In the case of multi-part scanning, we'll prefer lot or serial over quantity
                QuantityFormDefaultValues defaultSetting = this.OriginalFormBase.GetDefaultFormBehavior(this.ItemContextBarcode);

                // Tracking overrides the configured behaviour. A lot line with
                // DefaultToLineQuantity defaults to 0, and a serial line not caught by that rule
                // defaults to 1, so a lot-and-serial line with DefaultToBinQuantity gets 1.
                qtyBehavior = defaultSetting.ManualQuantityBehavior;

                if (this.LotTracking && qtyBehavior == ManualQuantityBehavior.DefaultToLineQuantity) qtyBehavior = ManualQuantityBehavior.DefaultToZero;
                else if (this.SerialTracking) qtyBehavior = ManualQuantityBehavior.DefaultToOne;

                switch (qtyBehavior)
                {
                    case ManualQuantityBehavior.DefaultToZero:
                        outputValue = 0;
                        break;
                    case ManualQuantityBehavior.DefaultToOne:
                        outputValue = 1;
                        break;
                    case ManualQuantityBehavior.DefaultToRemaining:
                        // Converts the input from the line's unit of measure to the user's.
                        outputValue = this.OriginalFormBase.GetConvertedQuantity(this.ItemNumber, outputValue, NavTable.GetUOM(this.DocumentRow), this.UserUnitOfMeasure);
                        break;
                    case ManualQuantityBehavior.DeafultToBarcodeQuantity:
                        //Leave as is
                        break;
                    case ManualQuantityBehavior.DefaultToBinQuantity:
                        // Uses the quantity in the line's bin in the user's unit, ignoring the
                        // input.
                        outputValue = this.OriginalFormBase.GetItemBinQtyByUOM(this.ItemNumber, this.VariantCode, NavTable.GetBin(this.DocumentRow), this.UserUnitOfMeasure);
                        break;
                    case ManualQuantityBehavior.NoDialogDefaultToOne:
                        outputValue = 1;
                        break;
                    case ManualQuantityBehavior.DefaultToLineQuantity:
                        outputValue = inputValue;
                        break;
                }
            }

            return outputValue;
        }

        /// <summary>
        /// Set by Configure from the item number; the barcode handler compares scanned item numbers
        /// with it, and the dialogs and GetDefaultFormBehavior receive it.
        /// </summary>
        public SOLRIFEN.WMDM.Common.Barcode.ItemBarcode ItemContextBarcode
        {
            get;
            set;
        }

        /// <summary>
        /// Created by Initialize and passed unchanged to each dialog this form opens.
        /// </summary>
        public System.Collections.Hashtable AdditionalParameters
        {
            get;
            set;
        }

        /// <summary>
        /// Read by doAddEntry to choose between auto-created numbers and the lot/serial dialog.
        /// </summary>
        public bool AutoCreateLotSerial
        {
            get;
            set;
        }

        public string ItemNumber
        {
            get;
            set;
        }

        public string VariantCode
        {
            get;
            set;
        }

        /// <summary>
        /// When true, limits quantities to the expected total and blocks adds when nothing remains;
        /// when false, over-assignment raises TotalExpected.
        /// </summary>
        public bool EnforceMax
        {
            get;
            set;
        }

        public bool LotTracking
        {
            get;
            set;
        }

        public bool SerialTracking
        {
            get;
            set;
        }

        /// <summary>
        /// Parent form given to Initialize. Configure does not set it, so when Configure is called
        /// directly the parent-dependent steps fall back or are skipped.
        /// </summary>
        public WMDMStandardFormBase OriginalFormBase
        {
            get;
            set;
        }

        /// <summary>
        /// The document line this form edits; getConvertedQuantity and the expiry update in
        /// miEdit_Click need it as well as OriginalFormBase.
        /// </summary>
        public DataRow DocumentRow
        {
            get;
            set;
        }

        public UnitOfMeasureBehavior UnitOfMeasureBehavior
        {
            get;
            set;
        }

        /// <summary>
        /// The user's unit of measure, passed to the dialogs and used as the target unit in
        /// getConvertedQuantity.
        /// </summary>
        public string UserUnitOfMeasure
        {
            get;
            set;
        }

        /// <summary>
        /// Quantity supplied from outside; getConvertedQuantity turns it into the default shown in
        /// the quantity dialogs.
        /// </summary>
        public decimal UserInputQuantity
        {
            get;
            set;
        }

        /// <summary>
        /// Key label widths are measured once on first load, after the scaled layout exists.
        /// </summary>
        public override void OnFirstLoad()
        {
            base.OnFirstLoad();

            //The beauty of the label is for it to determine its own width
            //If it is too large to fit contextually, it should auto in a way then bring our
            //attention to it; thus it is best to do this on stretch design time
            this.lblItemNumberKey.Width = ScreenScalingHelpers.GetControlProperWidth(this, this.lblItemNumberKey);
            this.variantKeyLabel.Width = ScreenScalingHelpers.GetControlProperWidth(this, this.variantKeyLabel);
        }

    }
}
