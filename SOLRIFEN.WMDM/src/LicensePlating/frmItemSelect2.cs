/*
 * Lets the user choose how much of each license plate line to use against a source document, and
 * records what should happen to the rest. The constructor takes the plate, an optional map of
 * needed quantities per item and variant, and the calling form. initDisplay then fills the action
 * combo box, a Summary list that merges plate lines by item and variant, and a Details list with
 * one row per plate line. Scans and manual entries go from OnBarcodeEntered to
 * handleItemBarcodeScan, and quantity edits go through doChangeQty; each changes an LPEntry's
 * SelectedQty, then refreshes its details row and the matching summary row. Quantities are stored
 * in the plate's unit but shown in the unit of a matching source-document row when one is found.
 * doOK writes the chosen UpdatingAction onto the document and closes with OK, and the caller reads
 * it back through getDocument.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Collections.Generic;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Resources;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;

namespace SOLRIFEN.WMDM.LicensePlating
{
	/// <summary>
	/// Both list views keep their model objects in each ListViewItem's Tag: LPEntry for details
	/// rows and LPSummaryEntry for summary rows. Every handler casts Tag back to those types, so
	/// rows must not be added without one.
	/// </summary>
	public class frmItemSelect2 : EnvironmentAwareForm
	{
		private MainMenu mainMenu1;
		private MenuItem miMenuRight;
		private Label lblIntro;
		private TabControl tabControl1;
		private TabPage tabSummary;
		private ListView lvSummary;
        private TabPage tabDetails;
        private ListView lvPlateLines;
		private Splitter splitter1;
        private Label lblDescription;
		private ColumnHeader colItemNumber;
		private ColumnHeader colLPQty;
        private ColumnHeader colLPUsedQty;
        private ColumnHeader colDocQty;
		private ColumnHeader columnHeader1;
		private ColumnHeader colSerialNumber;
		private ColumnHeader colLotNumber;
        private ColumnHeader colDetailsUsing;
        public MenuItem miMainLeft;
        private MenuItem menuItem3;
        private MenuItem miChangeQty;
        private MenuItem menuItem5;
        private MenuItem menuItem7;
        private MenuItem menuItem9;
        private MenuItem menuItem8;
        /// <summary>
        /// Calling form whose grid and line table supply each item's display unit and remaining
        /// quantity. It may be null, and then quantities are shown in the plate's own units without
        /// conversion.
        /// </summary>
        private WMDMStandardFormBase m_sourceForm;
        private ColumnHeader colUOM;
        private ComboBox cbActionBehavior;
        private Label lbChooseAction;
        private ColumnHeader colDetailsUOM;
        private Splitter splitter2;
        private ColumnHeader colVariantCode;
        /// <summary>
        /// Set in the constructor before initDisplay, which reads it through the unit conversion
        /// helpers; doOK also passes it to the configuration lookup.
        /// </summary>
        public WMDMStandardFormBase SourceForm
        {
            get { return m_sourceForm; }
            set { m_sourceForm = value; }
        }
        private ColumnHeader colDetailVariant;

		#region Instance Variables

        /// <summary>
        /// The plate being worked on. Its LPEntry objects are changed in place, so getDocument
        /// returns this same instance carrying the new SelectedQty values and UpdatingAction.
        /// </summary>
        LPDocument m_navDS = null;
        /// <summary>
        /// This variable is really only used if we don't use all lines in the document, 
        /// otherwise we just pulse through the nav document.
        /// </summary>
        Dictionary<ItemVariantPair, decimal> _neededItems = new Dictionary<ItemVariantPair, decimal>();

        #region New Variables
        /// <summary>
        /// Holds a list of the ListViewItems that are in the Summary list view.
        /// </summary>
        ArrayList m_htSummaryItems = new ArrayList();
        /// <summary>
        /// Holds the same list view items, but being the target enties, and the corresponding list view
        /// false so that they don't have to be looked up every time.
        /// </summary>
        Dictionary<LPSummaryEntry, ListViewItem> cachedListViewItems = new Dictionary<LPSummaryEntry, ListViewItem>();
        /// <summary>
        /// Whether or not to use the item line's need to calculate "needed." If false, it uses the _neededItems
        /// dictionary for the needed line, and defaults to zero for an item if not found.
        /// </summary>
        bool m_bUseNeedAll = false;
        #endregion

		/// <summary>
		/// Designer component container, released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

        /// <summary>
        /// neededItems may be null, which switches the form into need-all mode: every plate line is
        /// selectable, and each summary row's needed quantity is built from the plate quantities
        /// themselves.
        /// </summary>
        public frmItemSelect2(LPDocument lpDoc, Dictionary<ItemVariantPair, decimal> neededItems, WMDMStandardFormBase sourceForm)
        {
            SourceForm = sourceForm;
            CommonFunctions.ShowWaitCursor();

            InitializeComponent();

            // An UNBUILT plate is rejected with an exception; this check runs after the controls
            // have been created.
            if (lpDoc.Status == LPDocument.LicensePLateStatus.UNBUILT)
                throw new Exception(
                    string.Format(resn.lp_9, lpDoc.LicenseNumber, lpDoc.getStatusText()));

            // Scans reach this form through its own KeyEventManager, fed by its key handlers.
            KeyEventManager.BarcodeEntered += new BarcodeEnteredEventHandler(OnBarcodeEntered);

            this.m_navDS = lpDoc;

            _neededItems = neededItems;

            // If nothing is passed in as needed items, derive that
            // information from the line table of the nav document.
            if (_neededItems == null)
            {
                // An empty map keeps later lookups away from null. With m_bUseNeedAll set,
                // isInItemList finds nothing, so createNewEntry and populateDetailsListView take
                // their need-all branches instead.
                _neededItems = new Dictionary<ItemVariantPair, decimal>();
                m_bUseNeedAll = true;
            }

            // Must come after _neededItems and m_bUseNeedAll are final, because selectability and
            // needed quantities are fixed while the rows are built.
            initDisplay();

            CommonFunctions.ShowDefaultCursor();
        }       
		private void initDisplay()
        {

            lblDescription.Text = "";

            // Setting the combo's SelectedIndex in here raises
            // cbActionBehavior_SelectedIndexChanged, which writes the action description into
            // lblDescription; the summary selection made afterwards may replace that text.
            populateActionBehavior();

            // This populates the summary list view AND fills out the _neededItems with the line table of the nav document.  If this isn't done, every 
            // item appears in red, can't scan tallies to LPs, and can't build.
            populateSummaryListView();

            // Both lists walk m_navDS.Entries in the same order, but they share no rows: summary
            // rows merge lines, while details rows map one to one.
            populateDetailsListView();
		}

        #region Summary List View
        /// <summary>
        /// This method refreshed the Summary List View
        /// </summary>
        private void populateSummaryListView()
        {
            // The row list and the control are cleared together, so the merge search in
            // createSummaryEntry only sees rows built in this pass.
            m_htSummaryItems.Clear();
            lvSummary.Items.Clear();

            if (m_navDS != null)
            {
                // Each plate line either starts a summary row or is merged into the row for its
                // item and variant. Three lines of one item and variant therefore give one row
                // whose plate quantity is their sum.
                foreach (LPEntry eEntry in m_navDS.Entries)
                {
                    createSummaryEntry(eEntry);
                }
                ListViewHelpers.SelectFirstItem(lvSummary); // Do not need to check for nulls inside.
            }
        }


        /// <summary>
        /// Colours are checked in order: red when more is selected than needed, grey when the row
        /// cannot be selected, blue when only part of the plate quantity is selected, and normal
        /// text otherwise. For example, Quantity 10, NeededQty 8 and SelectedQty 10 is red even
        /// though the whole plate is used, while SelectedQty 6 with NeededQty 8 is blue.
        /// </summary>
        private void setSummaryLineColor(LPSummaryEntry entry, ListViewItem item)
        {
            if (entry.SelectedQty > entry.NeededQty)
            {
                item.ForeColor = Color.Red;
            }
            else if (!entry.CanSelect)
            {
                item.ForeColor = SystemColors.GrayText;
            }
            else if (entry.SelectedQty != entry.Quantity)
            {
                item.ForeColor = Color.Blue;
            }
            else
            {
                item.ForeColor = SystemColors.WindowText;
            }
        }

        /// <summary>
        /// This method takes the document entry passed in and either adds the quantity to 
        /// an existing entry or creates a new item in the summary listview's table.
        /// </summary>
        /// <param name="eEntryBase"></param>
        private void createSummaryEntry(LPEntryBase eEntryBase)
        {

            // Attempt to look up a perfect match, the detailsQty is from the LP itself,
            // the docQty is from the document being plated, the displayQty is from the LP
            // changed to the document quantity
            LPSummaryEntry summaryEntry = null;
            // Starts in the plate line's own unit; the update path and the create path both
            // convert it to the row unit before using it.
            decimal displayQuantity = eEntryBase.Quantity;

            // Built once per plate line and passed down, so whichever path runs converts with that
            // item's unit data.
            ItemUnitOfMeasureManagement itemUOMManagement = new ItemUnitOfMeasureManagement(eEntryBase.ItemNumber);

            bool matchFound = false;
            if (m_htSummaryItems != null && m_htSummaryItems.Count > 0)
            {
                // Linear scan over the rows built so far. Item number and variant are compared
                // ignoring case, so lines that differ only in letter case merge into one row.
                foreach (ListViewItem item in m_htSummaryItems)
                {
                    LPSummaryEntry entry = (LPSummaryEntry)item.Tag;
                    if (eEntryBase.ItemNumber.Equals(entry.ItemNumber, StringComparison.OrdinalIgnoreCase) &&
                        eEntryBase.VariantCode.Equals(entry.VariantCode, StringComparison.OrdinalIgnoreCase))
                    {
                        summaryEntry = entry;
                        matchFound = true;
                        break;
                    }
                }
            }

            if (matchFound)
                updateExistingEntry(eEntryBase, summaryEntry, displayQuantity, itemUOMManagement);
            else
                createNewEntry(eEntryBase, displayQuantity, itemUOMManagement);
        }

        /// <summary>
        /// This method takes the summary entry passed in and updates its already existing list view item.
        /// </summary>
        /// <param name="eEntryBase"></param>
        /// <param name="summaryEntry"></param>
        /// <param name="displayQuantity"></param>
        private void updateExistingEntry(LPEntryBase eEntryBase, LPSummaryEntry summaryEntry, decimal displayQuantity,
            ItemUnitOfMeasureManagement itemUOMManagement)
        {
            //this unit of measure is used for the new Syspro UOM
            string uomToShow = string.Empty;
            // The row comes from the cache, and its Tag is then taken as the entry to update,
            // which keeps the list view row and the merged totals tied together.
            ListViewItem summaryItem = cachedListViewItems[summaryEntry];
            summaryEntry = (LPSummaryEntry)summaryItem.Tag;
            // Converts from the unit of the plate line being merged into the row.
            displayQuantity = convertQuantityToUOMOnTheRow(displayQuantity,
                itemUOMManagement, eEntryBase.UnitOfMeasure, ref uomToShow);
            // The converted quantity always adds to the plate total. SelectedQty grows only for
            // selectable rows, and NeededQty grows only in need-all mode, where needed means
            // everything on the plate. Example: in need-all mode, lines of 5 and then 3 give a
            // NeededQty of 5 and then 8.
            summaryEntry.Quantity += displayQuantity;
            if (summaryEntry.CanSelect)
                summaryEntry.SelectedQty += displayQuantity;
            if (m_bUseNeedAll)
                summaryEntry.NeededQty += displayQuantity;
            // Sub-item positions 1 to 5 follow the lvSummary column order set in
            // InitializeComponent: variant, plate quantity, selected, needed, unit.
            summaryItem.SubItems[1].Text = summaryEntry.VariantCode;
            summaryItem.SubItems[2].Text = Convert.ToString(summaryEntry.Quantity);
            summaryItem.SubItems[3].Text = Convert.ToString(summaryEntry.SelectedQty);
            summaryItem.SubItems[4].Text = Convert.ToString(summaryEntry.NeededQty);
            //this unit of measure is used for the new Syspro UOM
            summaryItem.SubItems[5].Text = uomToShow;
            // Recoloured after the totals change, because a merge can push SelectedQty above
            // NeededQty or away from Quantity.
            setSummaryLineColor(summaryEntry, summaryItem);
        }

        /// <summary>
        /// This method creates a new list view line item based upon the entry passed in and appends it to the list.
        /// </summary>
        /// <param name="eEntryBase"></param>
        /// <param name="displayQuantity"></param>
        private void createNewEntry(LPEntryBase eEntryBase, decimal displayQuantity,
            ItemUnitOfMeasureManagement itemUOMManagement)
        {
            //this unit of measure is used for the new Syspro UOM
            string uomToShow = string.Empty;
            // Converted before the entry is built, so summary entries hold quantities in the row
            // unit while the LPEntry objects stay in the plate unit.
            displayQuantity = convertQuantityToUOMOnTheRow(displayQuantity,
                itemUOMManagement, eEntryBase.UnitOfMeasure, ref uomToShow);

            // Create our entry from the LicensePlate Entry
            LPSummaryEntry summaryEntry = new LPSummaryEntry(eEntryBase.ItemNumber, eEntryBase.VariantCode, eEntryBase.Description, eEntryBase.Description2,
                displayQuantity, eEntryBase.ISLotTracked, eEntryBase.ISSerialTracked, eEntryBase.UnitOfMeasure, eEntryBase.QtyPerUOM,
                eEntryBase.ExpirationDate);

            // Can we use the quantity or not?
            ItemVariantPair itemVariantPair = null; // out param
            // The needed quantity is the matched key's value. Without a match it is the plate
            // quantity in need-all mode and 0 otherwise; together with CanSelect false, that makes
            // the row grey rather than red.
            bool bItemInList = isInItemList(summaryEntry.ItemNumber, summaryEntry.VariantCode, out itemVariantPair);
            if (itemVariantPair != null)
                summaryEntry.NeededQty = _neededItems[itemVariantPair];
            else
                summaryEntry.NeededQty = m_bUseNeedAll ? displayQuantity : 0;
            // In need-all mode every row is selectable. Otherwise only items and variants listed
            // in _neededItems are, and the rest have SelectedQty forced to 0.
            summaryEntry.CanSelect = m_bUseNeedAll ? true : bItemInList;
            if (!summaryEntry.CanSelect)
                summaryEntry.SelectedQty = 0;

            // Create the list view item
            ListViewItem item = new ListViewItem(eEntryBase.ItemNumber);
            item.SubItems.Add(summaryEntry.VariantCode);
            item.SubItems.Add(summaryEntry.Quantity.ToString());
            item.SubItems.Add(summaryEntry.SelectedQty.ToString());
            item.SubItems.Add(summaryEntry.NeededQty.ToString());
            //this unit of measure is used for the new Syspro UOM
            item.SubItems.Add(uomToShow);
            // updateSummaryLine and setSummaryLineColor read the entry back through this Tag.
            item.Tag = summaryEntry;

            // Add it to the list view
            lvSummary.Items.Add(item);
            setSummaryLineColor(summaryEntry, item);

            // Add it to the local hash table as well
            cachedListViewItems[summaryEntry] = item;
            // This ordered list drives the merge and update searches, while cachedListViewItems
            // maps a found entry back to its row.
            m_htSummaryItems.Add(item);
        }

        /// <summary>
        /// Returns the unit on the source-form row chosen for the item. It returns an empty string
        /// when there is no source form or no usable row, and callers treat empty as keeping the
        /// plate unit.
        /// </summary>
        private string getUnitOfMeasureCodeFromRow(string itemNumber)
        {
            string unitOfMeasure = string.Empty;

            // Without a source form there are no nav datasets to look up the unit of measure from.
            if (null != SourceForm)
            {
                DataRow row = getDataRowFromSourceFormForItem(itemNumber);
                if (null != row)
                {
                    unitOfMeasure = NavTable.GetUOM(row);
                }
            }
            return unitOfMeasure;
        }

        /// <summary>
        /// Picks the display unit and converts into it. uomToShow starts as the plate line's unit.
        /// If a source row gives a unit, that becomes the display unit, and the quantity is
        /// converted into it from the plate unit, or from the item's base unit when the plate line
        /// has none. Example: if ConvertValue turns 12 of the plate's EA into 1 BOX and the row
        /// unit is BOX, a line of 24 EA shows as 2 BOX.
        /// </summary>
        private decimal convertQuantityToUOMOnTheRow(decimal quantityToChange, ItemUnitOfMeasureManagement itemUOMManagement, string lpUOM,
            ref string uomToShow)
        {
            uomToShow = lpUOM;
            string nearestUOM = getUnitOfMeasureCodeFromRow(itemUOMManagement.ItemNumber);
            if (!string.IsNullOrEmpty(nearestUOM))
            {
                uomToShow = nearestUOM;
                if (!string.IsNullOrEmpty(lpUOM))
                {
                    quantityToChange = itemUOMManagement.ConvertValue(lpUOM,
                        nearestUOM, quantityToChange);
                }
                else
                {
                    ItemUnitOfMeasure uom = itemUOMManagement.GetBaseUnitOfMeasure();
                    quantityToChange = itemUOMManagement.ConvertValue(uom.UnitOfMeasure,
                        nearestUOM, quantityToChange);
                }
            }
            return quantityToChange;
        }

        /// <summary>
        /// Prefers the row selected in the source form's grid when it holds the same item (ignoring
        /// case) and still has quantity left. Otherwise it returns the first line-table row for the
        /// item with quantity left, or null if there is none. It needs SourceForm to be set, which
        /// getUnitOfMeasureCodeFromRow checks first.
        /// </summary>
        private DataRow getDataRowFromSourceFormForItem(string itemNumber)
        {
            DataRow dataRowFromSourceForm = null;
            DataRow currentRow = DataGridManager.GetSelectedRow(SourceForm.DocumentDataGrid);
            string checkItem = string.Empty;
            if (null != currentRow)
            {
                checkItem = NavTable.GetItem(currentRow);
            }

            if (string.Equals(itemNumber, checkItem, StringComparison.OrdinalIgnoreCase) &&
                            hasRemainingQuantity(currentRow))
            {
                dataRowFromSourceForm = currentRow;
            }
            else
            {
                if (null != SourceForm.DataSetFromNav.LineTable && SourceForm.DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    NavTable dtLineTable = SourceForm.DataSetFromNav.LineTable;
                    foreach (DataRow row in dtLineTable.Rows)
                    {
                        checkItem = NavTable.GetItem(row);
                        if (string.Equals(itemNumber, checkItem, StringComparison.OrdinalIgnoreCase) &&
                            hasRemainingQuantity(row))
                        {
                            dataRowFromSourceForm = row;
                            break;
                        }
                    }
                }
            }
            return dataRowFromSourceForm;
        }

        /// <summary>
        /// A row has quantity left only when ordered exceeds put away plus picked. Ordered 10, put
        /// away 4 and picked 6 gives false; ordered 10 with 4 and 5 gives true.
        /// </summary>
        private bool hasRemainingQuantity(DataRow row)
        {
            decimal orderedQty = 0;
            decimal putawayQty = 0;
            decimal pickedQty = 0;
            SourceForm.getQuantitiesFromRow(row, out orderedQty, out putawayQty, out pickedQty);

            return (orderedQty > putawayQty + pickedQty);
        }
        #endregion

        #region Parts List View
        /// <summary>
        /// This method adds all entries of the document to the details list view.
        /// </summary>
        private void populateDetailsListView()
        {
            // Rebuilt from scratch. Rows map one to one to plate lines, duplicate items included,
            // with the LPEntry in each Tag.
            lvPlateLines.Items.Clear();

            if (m_navDS == null)
                return;

            foreach (LPEntry eEntry in m_navDS.Entries)
            {
                ListViewItem item = new ListViewItem(eEntry.ItemNumber);
                item.SubItems.Add(eEntry.VariantCode);

                ItemVariantPair itemVariantPair = null;
                // Selectability is written onto the LPEntry itself, and a non-selectable line
                // loses any SelectedQty it had, so the document handed back carries 0 on those
                // lines.
                eEntry.CanSelect = m_bUseNeedAll ? true : isInItemList(eEntry.ItemNumber, eEntry.VariantCode, out itemVariantPair);
                if (!eEntry.CanSelect)
                    eEntry.SelectedQty = 0;

                decimal selectedQuantity = eEntry.SelectedQty;

                ItemUnitOfMeasureManagement itemUOMManagement = new ItemUnitOfMeasureManagement(eEntry.ItemNumber);
                //this unit of measure is used for the new Syspro UOM
                string uomToShow = string.Empty;
                // Only the selected quantity is shown, converted to the row unit; the stored
                // SelectedQty stays in the plate unit.
                selectedQuantity = convertQuantityToUOMOnTheRow(selectedQuantity,
                    itemUOMManagement, eEntry.UnitOfMeasure, ref uomToShow);
                item.SubItems.Add(Convert.ToString(selectedQuantity));
                item.SubItems.Add(eEntry.SerialNumber);
                item.SubItems.Add(eEntry.LotNumber);
                //this unit of measure is used for the new Syspro UOM
                item.SubItems.Add(uomToShow);
                item.Tag = eEntry;
                if (!eEntry.CanSelect)
                    item.ForeColor = SystemColors.GrayText;
                lvPlateLines.Items.Add(item);

                // Scanned is cleared for every line on each rebuild and is set again only in
                // handleItemBarcodeScan.
                eEntry.Scanned = false;
            }

            // Select the first item
            ListViewHelpers.SelectFirstItem(lvPlateLines);
        }
        #endregion
        #region Events 
        /// <summary>
        /// Barcode handling. Item Barcodes Only.
        /// If the item barcode is found, then it updates the selected and summary listviews.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="barcode"></param>
        void OnBarcodeEntered(object sender, string barcode)
        {
            // Input that BarcodeFactory cannot parse, or that parses to a non-item barcode, is
            // ignored without any message.
            Barcode bcBarcode = BarcodeFactory.getBarcode(barcode);
            if (null != bcBarcode)
            {
                if (bcBarcode is ItemBarcode)
                    handleItemBarcodeScan(bcBarcode as ItemBarcode);
            }
        }

        /// <summary>
        /// Finds the details row for a scanned item and applies the scan. Item numbers are compared
        /// with ==, so case matters here, unlike in the summary searches. A serial-tracked scan
        /// whose serial matches stops the search at once. Otherwise, a row whose BarcodeData
        /// matches is final only if its SelectedQty is not 0; a zero-quantity match is kept as a
        /// fallback while the search goes on. Example: row A matches with SelectedQty 0, then row B
        /// matches with 4, so B is used. If every match has 0, the last one seen is used.
        /// </summary>
        private void handleItemBarcodeScan(ItemBarcode bcItem)
        {
            int index = 0;
            bool found = false;
            // Old code used a dictionary, which was great, but it screwed up everything for blind receiving,
            // where duplicate items can appear!  Thus, we went with a list.
            ListViewItem foundItem = null;

            while (index < lvPlateLines.Items.Count && !found)
            {
                ListViewItem item = lvPlateLines.Items[index];
                LPEntry entry = (LPEntry)item.Tag;
                if (entry.ItemNumber == bcItem.ItemNumber)
                {
                    // serial numbers are unique
                    if (bcItem.SerialTracked && bcItem.SerialNumber.Equals(entry.SerialNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        foundItem = item;
                        found = true;
                    }
                    else if (bcItem.OriginalBarcode.Equals(entry.BarcodeData, StringComparison.OrdinalIgnoreCase))
                    {
                        if (entry.SelectedQty != 0)
                        {
                            found = true;
                            foundItem = item;
                        }
                        else
                        { // this is a tentative match.  Save it, but don't break yet.  Continue searching.
                            foundItem = item;
                        }
                    }
                }
                ++index;
            }

            // If we found something.
            if (foundItem != null)
            {
                // A non-selectable row only raises an error, and nothing is changed.
                LPEntry entry = (LPEntry)(foundItem.Tag);

                // If we can't select it, show that, and don't enter the barcode.
                if (!entry.CanSelect)
                {
                    HelperFunctions.ShowError(string.Format(resn.lp_10, bcItem.OriginalBarcode));
                }

                    // Otherwise, switch to it, and change the quantity (after the tab is switched).
                else
                {
                    entry.Scanned = true;
                    tabControl1.SelectedIndex = 1;

                    if (bcItem.SerialTracked)
                    {
                        foundItem.Selected = true;
                        // Serial-tracked lines toggle between 0 and 1 on each scan, so scanning
                        // the same serial twice unselects it. The change, +1 or -1, goes to the
                        // summary in the plate line's unit without conversion.
                        decimal oldQuantity = entry.SelectedQty;
                        if (entry.SelectedQty == 1)
                            entry.SelectedQty = 0;
                        else
                            entry.SelectedQty = 1;
                        updateSummaryLine(entry, entry.SelectedQty - oldQuantity);
                    }
                    else
                    {
                        foundItem.Selected = true;
                        // doChangeQty takes its row from the lvPlateLines selection, so the found
                        // row is selected first. It then updates the summary itself if the user
                        // confirms.
                        doChangeQty();
                    }
                    // The details row is refreshed in both branches, including after a cancelled
                    // quantity dialog.
                    updateDetailLine(foundItem);
                }
            }
            else
            {
                // No row carried this item, serial or barcode.
                HelperFunctions.ShowError(string.Format(resn.lp_11, bcItem.OriginalBarcode));
            }
        }

        /// <summary>
        /// Escape cancels, and Enter or F3 confirms. The two checks are separate ifs, and each one
        /// closes the form.
        /// </summary>
        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                doCancel();
            }
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.F3)
            {
                doOK();
            }
        }
        /// <summary>
        /// Keys go to the form's KeyEventManager, which raises BarcodeEntered for scans. An
        /// exception from it is logged and swallowed, so it does not leave the key handler.
        /// </summary>
        private void handleKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                KeyEventManager.KeyPressEvent(sender, e);
            }
            catch (Exception x)
            {
                Loggy.LogError(x);
            }
        }
        private void miOK_Click(object sender, System.EventArgs e)
        {
            doOK();
        }

        private void miChangeQty_Click(object sender, System.EventArgs e)
        {
            doChangeQty();
        }

        private void lvPlateLines_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            updateDescriptionFromSelectedRow();
        }

        /// <summary>
        /// The label shows Description followed directly by Description2, with no separator. Any
        /// exception goes to the shared handler instead of out of the event.
        /// </summary>
        private void updateDescriptionFromSelectedRow()
        {
            try
            {
                lblDescription.Text = "";
                ListViewItem selectedItem = ListViewHelpers.GetSelectedItem(lvPlateLines);
                if (selectedItem != null)
                {
                    LPEntryBase lpentry = (LPEntryBase)selectedItem.Tag;
                    lblDescription.Text = lpentry.Description + lpentry.Description2;
                }
            }
            catch (Exception x)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(x, Loggy.Log);
            }
        }
        /// <summary>
        /// Updates the details list view item with the information in the line item passed in. The
        /// updating is only calculated from the selected qty.
        /// </summary>
        /// <param name="item"></param>
        private void updateDetailLine(ListViewItem item)
        {
            // Only column 2 (the selected quantity, converted to the row unit) and the colour
            // change. The colour compares the stored plate-unit values, so blue means part of the
            // line is unused, whatever the display unit.
            if (item != null)
            {
                // Set the new quantity in the UI and color the line
                LPEntry eEntry = (LPEntry)item.Tag;
                decimal selectedQuantity = eEntry.SelectedQty;
                ItemUnitOfMeasureManagement itemUOMManagement = new ItemUnitOfMeasureManagement(eEntry.ItemNumber);
                //this unit of measure is used for the new Syspro UOM
                string uomToShow = string.Empty;
                selectedQuantity = convertQuantityToUOMOnTheRow(selectedQuantity,
                    itemUOMManagement, eEntry.UnitOfMeasure, ref uomToShow);
                item.SubItems[2].Text = Convert.ToString(selectedQuantity);
                if (eEntry.SelectedQty != eEntry.Quantity)
                {
                    item.ForeColor = Color.Blue;
                }
                else
                {
                    item.ForeColor = SystemColors.WindowText;
                }
            }
        }

        /// <summary>
        /// This method grabs the summary entry of the item passed in and updates the summary line 
        /// with the appropriate quantities. The dSummaryChange is how much to change the already
        /// existing quntity. (+/-)
        /// </summary>
        /// <param name="eEntry"></param>
        /// <param name="dSummaryChange"></param>
        private void updateSummaryLine(LPEntry eEntry, decimal dSummaryChange)
        {
            // Find the foreach item easily
            ListViewItem summaryItem = null;
            // dSummaryChange must already be in the summary row's unit, because it is added
            // straight to SelectedQty. The row is found by item and variant ignoring case; if none
            // exists, nothing happens. Only the selected column and the colour are refreshed.
            LPSummaryEntry summaryEntry = null;
            foreach (ListViewItem i in m_htSummaryItems)
            {
                LPSummaryEntry entry = (LPSummaryEntry)i.Tag;
                if (eEntry.ItemNumber.Equals(entry.ItemNumber, StringComparison.OrdinalIgnoreCase) &&
                    eEntry.VariantCode.Equals(entry.VariantCode, StringComparison.OrdinalIgnoreCase))
                {
                    summaryEntry = entry;
                    break;
                }
            }

            // If we had an item, then update the values
            if (summaryEntry != null)
            {
                // Update the reference list view time
                summaryItem = cachedListViewItems[summaryEntry];

                // Update the values in the entry
                summaryEntry.SelectedQty = summaryEntry.SelectedQty + dSummaryChange;

                // Set the new line contents
                summaryItem.SubItems[3].Text = summaryEntry.SelectedQty.ToString();

                // Change its color
                setSummaryLineColor(summaryEntry, summaryItem);
            }
        }

        /// <summary>
        /// This method will change the selected quantity of the part as well as update its color.
        /// </summary>
        private void doChangeQty()
        {
            // Opens the quantity dialog for the selected details row and applies the answer to
            // both lists. The current value and the maximum are converted to the row unit, so the
            // dialog works in that unit with bounds of 0 up to the converted line quantity. On OK,
            // the answer is converted back to the plate unit before it is stored in SelectedQty.
            ListViewItem selectedItem = ListViewHelpers.GetSelectedItem(lvPlateLines);
            if (selectedItem != null)
            {

                LPEntry eEntry = (LPEntry)selectedItem.Tag;
                if (!eEntry.CanSelect)
                {
                    HelperFunctions.ShowError(string.Format(resn.lp_12, eEntry.ItemNumber));
                    return;
                }

                ItemUnitOfMeasureManagement itemUOMManagement = new ItemUnitOfMeasureManagement(eEntry.ItemNumber);
                decimal eEntryQuantity = eEntry.SelectedQty;
                decimal entryQuantity = eEntry.Quantity;
                //this unit of measure is used for the new Syspro UOM
                string uomToShow = eEntry.UnitOfMeasure;
                // Both calls set uomToShow; for the same item and source row they end with the
                // same display unit.
                eEntryQuantity = convertQuantityToUOMOnTheRow(eEntryQuantity,
                    itemUOMManagement, eEntry.UnitOfMeasure, ref uomToShow);
                entryQuantity = convertQuantityToUOMOnTheRow(entryQuantity,
                    itemUOMManagement, eEntry.UnitOfMeasure, ref uomToShow);

                // The dialog comes from ExtensibilityManager, so it may or may not support units;
                // the unit-aware branches below run only when it implements
                // IWMDMUnitOfMeasureSupport.
                IWMDMEnterQuantityForm taskDialog = ExtensibilityManager.Instance.GetEnterQuantityDialog(
                    eEntry.ItemNumber,
                    eEntry.Description + eEntry.Description2,
                    ConfigManager.Instance.GetAllowDecimals(),
                    null,
                    FormContext,
                    null);

                taskDialog.Quantity = eEntryQuantity;
                taskDialog.MinValue = 0;
                taskDialog.MaxValue = entryQuantity;
                //this unit of measure is used for the new Syspro UOM
                if (taskDialog is IWMDMUnitOfMeasureSupport)
                {
                    (taskDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = uomToShow;
                }

                if (taskDialog.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                    decimal oldQuantity = eEntry.SelectedQty;
                    // Without unit support, uomToChangeFrom stays empty, and the dialog's Quantity
                    // is the value passed on for conversion.
                    decimal newQuantity = taskDialog.Quantity;
                    //this unit of measure is used for the new Syspro UOM
                    string uomToChangeFrom = string.Empty;
                    if (taskDialog is IWMDMUnitOfMeasureSupport)
                    {

                        newQuantity = (taskDialog as IWMDMUnitOfMeasureSupport).UserInputQuantity;
                        uomToChangeFrom = (taskDialog as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure;
                    }
                    // The stored SelectedQty is kept in the plate line's unit, whatever unit the
                    // user typed in.
                    newQuantity = convertQuantityBetweenUOM(uomToChangeFrom, eEntry.UnitOfMeasure, newQuantity,
                        itemUOMManagement);
                    eEntry.SelectedQty = newQuantity;
                    updateDetailLine(selectedItem);
                    decimal dSummaryChange = eEntry.SelectedQty - oldQuantity;
                    // The summary holds row-unit quantities, so its change is worked out in that
                    // unit. If the user kept the display unit, the change is the dialog's Quantity
                    // minus the converted old value. Otherwise the plate-unit change is converted
                    // to the display unit. Example: shown 2 BOX, the user enters 3 BOX, and the
                    // summary grows by 1.
                    if (uomToShow.Equals(uomToChangeFrom, StringComparison.OrdinalIgnoreCase))
                    {
                        dSummaryChange = taskDialog.Quantity - eEntryQuantity;
                    }
                    else
                    {
                        dSummaryChange = convertQuantityBetweenUOM(eEntry.UnitOfMeasure, uomToShow, dSummaryChange,
                            itemUOMManagement);
                    }
                    updateSummaryLine(eEntry, dSummaryChange);
                }
                // Dialogs that are EnvironmentAwareForm are disposed here whether or not OK was
                // pressed.
                if (taskDialog is EnvironmentAwareForm)
                {
                    (taskDialog as EnvironmentAwareForm).Dispose();
                    taskDialog = null;
                }
            }
        }

        /// <summary>
        /// Thin wrapper over ConvertValue that keeps the argument order of the callers in
        /// doChangeQty: from unit, to unit, then quantity.
        /// </summary>
        private decimal convertQuantityBetweenUOM(string fromUOM, string toUOM,
            decimal quantityToChange, ItemUnitOfMeasureManagement itemUOMManagement)
        {
            quantityToChange = itemUOMManagement.ConvertValue(fromUOM,
                toUOM, quantityToChange);
            return quantityToChange;
        }

        /// <summary>
        /// This method applies the changes to the LP Table as well as closes the form.
        /// </summary>
        private void doOK()
        {
            // Set the action for the document based on combobox where we ask what to do when surplus/shortage exists.
            // Unless the user set the "always allow editing of source doc" config in which no question is asked.
            SourceDocumentAllowUpdate allowUpdatingSourceDocument =
                ConfigManager.Instance.GetAllowUpdatingSourceDocumentOnSurplus(SourceForm);
            // When configuration allows editing the source document, the combo box choice is
            // ignored and that action is used instead.
            if (allowUpdatingSourceDocument == SourceDocumentAllowUpdate.AllowUpdatingSourceDocument)
            {
                m_navDS.UpdatingAction = LPDocument.UpdateAction.UpdateSourceDocument;
            }
            else
            {
                // Maps combo indices to actions. With no selection (index -1) no case matches, and
                // UpdatingAction keeps whatever value it had.
                switch (cbActionBehavior.SelectedIndex)
                {
                    case 0: // Build New License Plate
                        m_navDS.UpdatingAction = LPDocument.UpdateAction.MOVE_EXCESS;
                        break;
                    case 1: // Remove items used
                        m_navDS.UpdatingAction = LPDocument.UpdateAction.REMOVE_EXCESS;
                        break;
                    case 2: // Unbuild
                        m_navDS.UpdatingAction = LPDocument.UpdateAction.UNBUILD;
                        break;
                    case 3: // Remove License Plate
                        m_navDS.UpdatingAction = LPDocument.UpdateAction.REMOVE;
                        break;
                }
            }
            // DialogResult is set before Close, so the caller's dialog call returns OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }


        /// <summary>
        /// This method handles the action of cancelling. It sets the dialog result to
        /// cancel and closes the form.
        /// </summary>
        private void doCancel()
        {
            // Same closing order as doOK, but the caller sees Cancel, and UpdatingAction is not
            // touched.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion

        /// <summary>
        /// Returns the first key matching the item and variant, ignoring case, through the out
        /// parameter. Keys are scanned one by one, so a key that differs only in letter case is
        /// still found. An empty or null map gives false and a null out value.
        /// </summary>
        private bool isInItemList(string itemNumber, string variantCode, out ItemVariantPair itemVariantPair)
        {
            bool bIsInItemList = false;
            itemVariantPair = null;
            if (_neededItems != null && _neededItems.Count > 0)
            {
                foreach (ItemVariantPair itemCheck in _neededItems.Keys)
                {
                    if (itemNumber.Equals(itemCheck.ItemNumber, StringComparison.OrdinalIgnoreCase) &&
                        variantCode.Equals(itemCheck.VariantCode, StringComparison.OrdinalIgnoreCase))
                    {
                        bIsInItemList = true;
                        itemVariantPair = itemCheck;
                        break;
                    }
                }
            }
            return bIsInItemList;
        }
        /// <summary>
        /// Change Quantity is enabled only while the Details tab is showing and its selected row is
        /// selectable.
        /// </summary>
        private void miMenu_Popup(object sender, System.EventArgs e)
        {
            ListViewItem item = ListViewHelpers.GetSelectedItem(lvPlateLines);
            miChangeQty.Enabled = false;
            if (item != null)
            {
                LPEntry line = (LPEntry)item.Tag;
                miChangeQty.Enabled = line.CanSelect && tabControl1.SelectedIndex == 1;
            }
        }

        /// <summary>
        /// Returns the same LPDocument passed to the constructor, with any SelectedQty changes and
        /// the UpdatingAction written by doOK.
        /// </summary>
        public LPDocument getDocument()
        {
            return m_navDS;
        }

        /// <summary>
        /// Summary rows show the same description text as details rows, and no selection clears the
        /// label.
        /// </summary>
        private void lvSummary_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ListViewItem selectedItem = ListViewHelpers.GetSelectedItem(lvSummary);
            if (selectedItem != null)
            {
                LPSummaryEntry lpentry = (LPSummaryEntry)selectedItem.Tag;
                lblDescription.Text = lpentry.Description + lpentry.Description2;
            }
            else
            {
                lblDescription.Text = "";
            }
        }

        /// <summary>
        /// Hands focus to the list on the current tab, so arrow keys and the shared key handlers
        /// act on that list.
        /// </summary>
        private void tabControl1_GotFocus(object sender, System.EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                lvSummary.Focus();
            }
            else
            {
                lvPlateLines.Focus();
            }
        }

        /// <summary>
        /// Shows the plate's number, description and status in the properties dialog. The dialog's
        /// result is not used, and the dialog is disposed afterwards; exceptions go to the shared
        /// handler.
        /// </summary>
        private void updateCharacteristics()
        {

            try
            {
                if (null == m_navDS)
                    return;
                LicensePlatePropertiesForm propForm = new LicensePlatePropertiesForm(m_navDS.LicenseNumber,
                    m_navDS.Description, m_navDS.Status);
                if (propForm.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                {
                }
                propForm.Dispose();
                propForm = null;

            }
            catch (Exception x)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(x, Loggy.Log);
            }
        }
        private void miChangeCharacteristic_Click(object sender, System.EventArgs e)
        {
            updateCharacteristics();
        }
        private void miEnterItem_Click(object sender, System.EventArgs e)
        {
            enterItem();
        }
        /// <summary>
        /// Typed barcodes go through OnBarcodeEntered, so they follow the same matching rules as
        /// scans. An empty entry does nothing.
        /// </summary>
        private void enterItem()
        {
            try
            {
                string manualBarcode = WMDMStandardFormBase.PromptForManualItemBarcode(this);
                if (!string.IsNullOrEmpty(manualBarcode))
                {
                    OnBarcodeEntered(this, manualBarcode);
                }
            }
            catch (Exception x)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(x);
            }
        }

        /// <summary>
        /// Menu entry that opens the same manual barcode prompt as miEnterItem_Click.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            enterItem();
        }

        /// <summary>
        /// Wired to miChangeQty in InitializeComponent.
        /// </summary>
        private void menuItem4_Click(object sender, EventArgs e)
        {
            doChangeQty();
        }

        /// <summary>
        /// Menu entry that closes the form with Cancel, the same as the Escape key.
        /// </summary>
        private void menuItem7_Click(object sender, EventArgs e)
        {
            doCancel();
        }

        /// <summary>
        /// Menu entry that opens the license plate properties dialog.
        /// </summary>
        private void menuItem5_Click(object sender, EventArgs e)
        {
            updateCharacteristics();
        }

        /// <summary>
        /// Wired to the right-hand main menu item; confirms the same way as Enter or F3.
        /// </summary>
        private void miMenu_Click(object sender, EventArgs e)
        {
            doOK();
        }

        /// <summary>
        /// The order in which items are added defines the indices that doOK and
        /// showDescriptionForAction switch on. The configured default is cast straight to a combo
        /// index.
        /// </summary>
        private void populateActionBehavior()
        {
            lbChooseAction.Text = resn.choose_action;
            cbActionBehavior.Items.Add(resn.lp_action_create_new);
            cbActionBehavior.Items.Add(resn.lp_action_remove_excess);
            cbActionBehavior.Items.Add(resn.lp_action_unbuild);
            cbActionBehavior.Items.Add(resn.lp_action_remove_used);

            LPUsageActionBehavior actionBehavior = getLPUsageActionBehavior();
            cbActionBehavior.SelectedIndex = (int)actionBehavior;
        }
        /// <summary>
        /// Gets the action behavior for selecting from the UI perspective, it needs to be 
        /// within the range of the indices of the action combo box.
        /// </summary>
        /// <returns></returns>
        private LPUsageActionBehavior getLPUsageActionBehavior()
        {
            // Reads lp_usage_action_behavior with a default of 1. A value outside 0 to 3 makes the
            // SelectedIndex assignment in populateActionBehavior throw.
            return (LPUsageActionBehavior)ConfigManager.Instance.GetValueAsInt("lp_usage_action_behavior", 1);
        }
        private void cbActionBehavior_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            showDescriptionForAction();
        }

        /// <summary>
        /// An index with no case, such as -1, clears the label.
        /// </summary>
        private void showDescriptionForAction()
        {
            try
            {
                string desc = string.Empty;
                switch (cbActionBehavior.SelectedIndex)
                {
                    case 0:
                        desc = resn.lp_action_create_new_desc;
                        break;
                    case 1:
                        desc = resn.lp_action_remove_excess_desc;
                        break;
                    case 2:
                        desc = resn.lp_action_unbuild_desc;
                        break;
                    case 3:
                        desc = resn.lp_action_remove_used_desc;
                        break;
                }
                lblDescription.Text = desc;
            }
            catch (Exception x)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(x, Loggy.Log);
            }
        }

        /// <summary>
        /// Shows the action description again when the combo regains focus, since list selections
        /// may have replaced the label text.
        /// </summary>
        private void cbActionBehavior_GotFocus(object sender, EventArgs e)
        {
            showDescriptionForAction();
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Releases the designer components, then the base form.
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

        /// <summary>
        /// Builds the controls, takes texts and layout from the form's resources, and wires the
        /// event handlers. The tab control, both lists and the form share handleKeyDown and
        /// handleKeyPress, so keys are handled whichever of them has focus.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmItemSelect2));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.miMainLeft = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem9 = new System.Windows.Forms.MenuItem();
            this.miChangeQty = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.miMenuRight = new System.Windows.Forms.MenuItem();
            this.lblIntro = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabSummary = new System.Windows.Forms.TabPage();
            this.lvSummary = new System.Windows.Forms.ListView();
            this.colItemNumber = new System.Windows.Forms.ColumnHeader();
            this.colVariantCode = new System.Windows.Forms.ColumnHeader();
            this.colLPQty = new System.Windows.Forms.ColumnHeader();
            this.colLPUsedQty = new System.Windows.Forms.ColumnHeader();
            this.colDocQty = new System.Windows.Forms.ColumnHeader();
            this.colUOM = new System.Windows.Forms.ColumnHeader();
            this.lblDescription = new System.Windows.Forms.Label();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.lbChooseAction = new System.Windows.Forms.Label();
            this.cbActionBehavior = new System.Windows.Forms.ComboBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.tabDetails = new System.Windows.Forms.TabPage();
            this.lvPlateLines = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.colDetailVariant = new System.Windows.Forms.ColumnHeader();
            this.colDetailsUsing = new System.Windows.Forms.ColumnHeader();
            this.colSerialNumber = new System.Windows.Forms.ColumnHeader();
            this.colLotNumber = new System.Windows.Forms.ColumnHeader();
            this.colDetailsUOM = new System.Windows.Forms.ColumnHeader();
            this.tabControl1.SuspendLayout();
            this.tabSummary.SuspendLayout();
            this.tabDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.miMainLeft);
            this.mainMenu1.MenuItems.Add(this.miMenuRight);
            resources.ApplyResources(this.miMainLeft, "miMainLeft");
            this.miMainLeft.MenuItems.Add(this.menuItem3);
            this.miMainLeft.MenuItems.Add(this.menuItem9);
            this.miMainLeft.MenuItems.Add(this.miChangeQty);
            this.miMainLeft.MenuItems.Add(this.menuItem5);
            this.miMainLeft.MenuItems.Add(this.menuItem8);
            this.miMainLeft.MenuItems.Add(this.menuItem7);
            this.miMainLeft.Popup += new System.EventHandler(this.miMenu_Popup);
            // 
            // menuItem3
            // 
            resources.ApplyResources(this.menuItem3, "menuItem3");
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem9
            // 
            resources.ApplyResources(this.menuItem9, "menuItem9");
            // 
            // miChangeQty
            // 
            resources.ApplyResources(this.miChangeQty, "miChangeQty");
            this.miChangeQty.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem5
            // 
            resources.ApplyResources(this.menuItem5, "menuItem5");
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
            // 
            // menuItem8
            // 
            resources.ApplyResources(this.menuItem8, "menuItem8");
            // 
            // menuItem7
            // 
            resources.ApplyResources(this.menuItem7, "menuItem7");
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // miMenuRight
            // 
            resources.ApplyResources(this.miMenuRight, "miMenuRight");
            this.miMenuRight.Click += new System.EventHandler(this.miMenu_Click);
            // 
            // lblIntro
            // 
            resources.ApplyResources(this.lblIntro, "lblIntro");
            this.lblIntro.Name = "lblIntro";
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabSummary);
            this.tabControl1.Controls.Add(this.tabDetails);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.GotFocus += new System.EventHandler(this.tabControl1_GotFocus);
            this.tabControl1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.tabControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // tabSummary
            // 
            resources.ApplyResources(this.tabSummary, "tabSummary");
            this.tabSummary.Controls.Add(this.lvSummary);
            this.tabSummary.Controls.Add(this.lblDescription);
            this.tabSummary.Controls.Add(this.splitter2);
            this.tabSummary.Controls.Add(this.lbChooseAction);
            this.tabSummary.Controls.Add(this.cbActionBehavior);
            this.tabSummary.Controls.Add(this.splitter1);
            this.tabSummary.Name = "tabSummary";
            // 
            // lvSummary
            // 
            resources.ApplyResources(this.lvSummary, "lvSummary");
            this.lvSummary.Columns.Add(this.colItemNumber);
            this.lvSummary.Columns.Add(this.colVariantCode);
            this.lvSummary.Columns.Add(this.colLPQty);
            this.lvSummary.Columns.Add(this.colLPUsedQty);
            this.lvSummary.Columns.Add(this.colDocQty);
            this.lvSummary.Columns.Add(this.colUOM);
            this.lvSummary.FullRowSelect = true;
            this.lvSummary.Name = "lvSummary";
            this.lvSummary.View = System.Windows.Forms.View.Details;
            this.lvSummary.SelectedIndexChanged += new System.EventHandler(this.lvSummary_SelectedIndexChanged);
            this.lvSummary.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.lvSummary.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // colItemNumber
            // 
            resources.ApplyResources(this.colItemNumber, "colItemNumber");
            // 
            // colVariantCode
            // 
            resources.ApplyResources(this.colVariantCode, "colVariantCode");
            // 
            // colLPQty
            // 
            resources.ApplyResources(this.colLPQty, "colLPQty");
            // 
            // colLPUsedQty
            // 
            resources.ApplyResources(this.colLPUsedQty, "colLPUsedQty");
            // 
            // colDocQty
            // 
            resources.ApplyResources(this.colDocQty, "colDocQty");
            // 
            // colUOM
            // 
            resources.ApplyResources(this.colUOM, "colUOM");
            // 
            // lblDescription
            // 
            resources.ApplyResources(this.lblDescription, "lblDescription");
            this.lblDescription.Name = "lblDescription";
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            // 
            // lbChooseAction
            // 
            resources.ApplyResources(this.lbChooseAction, "lbChooseAction");
            this.lbChooseAction.Name = "lbChooseAction";
            // 
            // cbActionBehavior
            // 
            resources.ApplyResources(this.cbActionBehavior, "cbActionBehavior");
            this.cbActionBehavior.Name = "cbActionBehavior";
            this.cbActionBehavior.SelectedIndexChanged += new System.EventHandler(this.cbActionBehavior_SelectedIndexChanged);
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            // 
            // tabDetails
            // 
            resources.ApplyResources(this.tabDetails, "tabDetails");
            this.tabDetails.Controls.Add(this.lvPlateLines);
            this.tabDetails.Name = "tabDetails";
            // 
            // lvPlateLines
            // 
            resources.ApplyResources(this.lvPlateLines, "lvPlateLines");
            this.lvPlateLines.Columns.Add(this.columnHeader1);
            this.lvPlateLines.Columns.Add(this.colDetailVariant);
            this.lvPlateLines.Columns.Add(this.colDetailsUsing);
            this.lvPlateLines.Columns.Add(this.colSerialNumber);
            this.lvPlateLines.Columns.Add(this.colLotNumber);
            this.lvPlateLines.Columns.Add(this.colDetailsUOM);
            this.lvPlateLines.FullRowSelect = true;
            // One selected row, as on the device, so a scan's row is the one whose quantity changes.
            this.lvPlateLines.MultiSelect = false;
            this.lvPlateLines.Name = "lvPlateLines";
            this.lvPlateLines.View = System.Windows.Forms.View.Details;
            this.lvPlateLines.SelectedIndexChanged += new System.EventHandler(this.lvPlateLines_SelectedIndexChanged);
            this.lvPlateLines.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.lvPlateLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // colDetailVariant
            // 
            resources.ApplyResources(this.colDetailVariant, "colDetailVariant");
            // 
            // colDetailsUsing
            // 
            resources.ApplyResources(this.colDetailsUsing, "colDetailsUsing");
            // 
            // colSerialNumber
            // 
            resources.ApplyResources(this.colSerialNumber, "colSerialNumber");
            // 
            // colLotNumber
            // 
            resources.ApplyResources(this.colLotNumber, "colLotNumber");
            // 
            // colDetailsUOM
            // 
            resources.ApplyResources(this.colDetailsUOM, "colDetailsUOM");
            // 
            // frmItemSelect2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.lblIntro);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "frmItemSelect2";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.handleKeyPress);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.handleKeyDown);
            this.tabControl1.ResumeLayout(false);
            this.tabSummary.ResumeLayout(false);
            this.tabDetails.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

    }
}
