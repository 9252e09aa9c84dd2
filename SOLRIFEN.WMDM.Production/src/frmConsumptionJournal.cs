/*
 * Records component consumption against a production order. A production barcode, either passed to
 * the constructor or scanned, becomes the active order and loads its consumption journal into
 * DataSetFromNav; item scans then add journal entries through ConsumptionDataManager. The form
 * switches between a component grid (dgBOM, filled from getProdComponents) and a list view of
 * journal lines, and UpdateDisplay is the one refresh path: it rebuilds whichever view is active,
 * then sets panel visibility, button state, the header label and the status text.
 * m_bcLastProdBarcode, m_bShowBOM, CurrentConsumptionRow and the inherited CurrentBinBarcode are
 * shared across the handlers. Item scans and posting are refused until an order has been handled,
 * and the BOM lookups search dataSetForBOM, which is only filled while the BOM view is being
 * displayed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Data;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.Production
{
	/// <summary>
	/// Summary description for frmConsumptionJournal.
	/// </summary>
	public class frmConsumptionJournal : WMDMStandardFormBase
	{
		/// <summary>
		/// Created in the constructor once configuration has been read; every journal edit (add,
		/// update, delete, post) and the component fetch for the grid goes through it, so it must
		/// exist before any scan or menu handler runs.
		/// </summary>
		private ConsumptionDataManager m_DataManager;
		/// <summary>
		/// The active order. It is null until handleProductionOrderBarcode runs, and item scans and
		/// posting show an error instead of proceeding while it is null. Its serial, lot, line
		/// number and operation are sent with each journal reload.
		/// </summary>
		private ProductionBarcode m_bcLastProdBarcode = null;
        /// <summary>
        /// Read from config key "change_qty" (default true); OnMenuChangeQuantity allows a quantity
        /// edit only when this is set and the journal view is showing.
        /// </summary>
        private bool m_bAllowQtyChange = true;
        /// <summary>
        /// Read from "neg_cons" (default false); while false, every quantity dialog opened by this
        /// form gets MinValue 0.
        /// </summary>
        private bool m_bAllowNegConsumption = false;
		/// <summary>
		/// Batch name from "cons_batch"; it is sent both in the journal request and with each new
		/// consumption entry.
		/// </summary>
		private string m_sBatchName = "";
        /// <summary>
        /// Stays false within this class, so the last argument passed to getDataSet when loading
        /// the journal is always true.
        /// </summary>
        private bool m_bScanningRequired = false;
        /// <summary>
        /// True shows the component grid, false the journal list view. The view button toggles it,
        /// each new production order forces it back to true, and remove, change quantity and change
        /// variant are refused while it is true.
        /// </summary>
        private bool m_bShowBOM = true;

        /// <summary>
        /// Button captions: while the BOM is shown the button carries m_sShowUsageText, otherwise
        /// m_sShowBOMText.
        /// </summary>
        private string m_sShowBOMText = resn.production_show_BOM;
        private string m_sShowUsageText = resn.production_show_usage;
        /// <summary>
        /// Component lines of the current order, reloaded each time the BOM view is displayed. Both
        /// tryFindItemInTheBom overloads search it, so they return null until the BOM view has been
        /// shown at least once.
        /// </summary>
        private NavDataSet dataSetForBOM = null; 

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.StatusBar sbStatusBar;
		private System.Windows.Forms.Panel pnlConsumption;

		private System.Windows.Forms.ListView lvJournalLines;
		private System.Windows.Forms.ColumnHeader colItemNumber;
		private System.Windows.Forms.ColumnHeader colQty;
		private System.Windows.Forms.ColumnHeader colHeat;
		private System.Windows.Forms.Panel pnlBOM;

        private System.Windows.Forms.Panel pnlBOMDetails;
        private System.Windows.Forms.Label lblBOMItemDescription;

        private System.Windows.Forms.Panel pnlNoShowAllView;
        private System.Windows.Forms.Label lblNoShowAll;
        private System.Windows.Forms.Panel pnlViews;
        private System.Windows.Forms.Label lblActiveTargetNumber;
		
		private System.Windows.Forms.Button btnViewBOM;

        private System.Windows.Forms.DataGrid dgBOM;
        
        /// <summary>
        /// From "clear_bin_prod"; when true, a production or item scan that succeeds resets
        /// CurrentBinBarcode, so the next entry needs a new bin.
        /// </summary>
        private bool clearBinOnScan = false;

        /// <summary>
        /// The journal row treated as current: displayBOMView highlights its consumed item in the
        /// grid and the inquiries fall back to it. It is set from the list selection and after each
        /// new entry is added.
        /// </summary>
        public DataRow CurrentConsumptionRow { get; set; }

        /// <summary>
        /// Builds the form, wires the controller, reads configuration and, when a production
        /// barcode is supplied, loads that order straight away; otherwise the empty placeholder
        /// state is shown. The finally block hides the progress dialog and restores the cursor even
        /// when loading throws.
        /// </summary>
        public frmConsumptionJournal(ProductionBarcode productionOrderBarcode)
			: base()
		{
            CommonFunctions.ShowWaitCursor();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            MenuFormContext = MenuForm.ContextProductionConsumption;
            CurrentFormForQuantityBehavior = FormForScanQuantity.ProductionBOMForm;

            // The base form uses dgBOM as its document grid.
            DocumentDataGrid = dgBOM;  //set this up for supporting expand and contract.

            try
            {
                Controller = new ProductionController(this );

                Controller.InitForm(productionOrderBarcode);

                // Progress runs 10% at start, 30% while building the menu, then 90% when an order
                // is loaded or 80% when finishing without one.
                ProgressDialog.Reset();
                ProgressDialog.ShowProgress();
                ProgressDialog.SetLevelOneDetails("Starting...");
                ProgressDialog.SetPercentComplete(.10);

			    //set up the UI to reflect the settings we have
				ConfigManager cm = ConfigManager.Instance;
				ConfigureCommon(cm);

                m_sBatchName = cm.GetValue("cons_batch");
                m_bAllowQtyChange = cm.GetValueAsBool("change_qty", true);
                m_bAllowNegConsumption = cm.GetValueAsBool("neg_cons", false);

                clearBinOnScan = cm.GetValueAsBool("clear_bin_prod", false);

                // The data manager must exist before handleProductionOrderBarcode below, because
                // loading the order ends in UpdateDisplay, which fetches components through it.
                m_DataManager = new ConsumptionDataManager();
                 
                // set controls up for correct resizing behavior when hiding / unhiding sip input
                pnlConsumption.Dock = DockStyle.Fill;
                pnlNoShowAllView.Dock = DockStyle.Fill;
                pnlBOM.Dock = DockStyle.Fill;
                
                #region Usage menu

                // set up the menu
                try 
				{
					// A menu failure is only logged, so the form still opens without a menu.
					ProgressDialog.SetLevelOneDetails("Loading Menu...");
					ProgressDialog.SetPercentComplete(.30);

					InitializeStandardMenu();
				} 
				catch(Exception ex) 
				{
					Loggy.Log.Error("Could not automatically configure a menu");
					Loggy.Log.Error(ex);
				}

                #endregion

                #region Initial Usage barcode

                // Unlike the menu step, a failure here is logged and rethrown, so construction
                // fails instead of showing a half-loaded order.
                try
                {
                    // if a parameter was passed into this screen, then handle it
                    if (productionOrderBarcode != null)
                    {
                        ProgressDialog.SetLevelOneDetails("Loading Production Order...");
                        ProgressDialog.SetPercentComplete(.90);

                        // if going in right away clicking on this menu item, 
                        // then handle the order number
                        handleProductionOrderBarcode(productionOrderBarcode);
                    }
                    else
                    {
                        ProgressDialog.SetLevelOneDetails("Finishing...");
                        ProgressDialog.SetLevelTwoDetails("No barcode provided.");
                        ProgressDialog.SetPercentComplete(.80);

                        // Refresh panels, button and status text so they match whatever journal
                        // state the form has; -1 is only compared against journal line numbers if
                        // the list view is rebuilt.
                        UpdateDisplay(-1);
                    }
                }
                catch (Exception ex)
                {
                    Loggy.Log.Error("Could not automatically start with a production order.");
                    Loggy.Log.Error(ex);
                    throw;
                }

                #endregion
            }
            finally 
            {
                ProgressDialog.HideProgress();
                CommonFunctions.ShowDefaultCursor();
            }
		}

 
        /// <summary>
        /// Requests the consumption journal for one order, serial, lot, order line and operation
        /// and replaces DataSetFromNav with the result, then redraws. The request also carries the
        /// batch name and the current bin, or "" when no bin has been scanned. Example: an order
        /// with no bin scanned sends ht["bin"] = "".
        /// </summary>
        public void GetConsumptionJournalAndRefreshScreen(string sSerialNumber, string sLotNumber,
            string sProdOrderNumber, int iProdOrderLineNumber, string operation)
        {
            Hashtable ht = new Hashtable();
            ht["batch"] = m_sBatchName;
            ht["serial_number"] = sSerialNumber;
            ht["lot_number"] = sLotNumber;
            ht["prod_number"] = sProdOrderNumber;
            ht["prod_line_number"] = iProdOrderLineNumber;
            ht["oper"] = operation; 
            ht["bin"] = (this.CurrentBinBarcode == null ? "" : this.CurrentBinBarcode.BinNumber);
            // With m_bScanningRequired false the last argument is true.
            DataSetFromNav = MiscDataManager.getInstance().getDataSet(NavGenEventID.WMDMProductionMgmt_getConsumptionJournal, ht, !m_bScanningRequired);
            // -1 means the list view falls back to selecting its first item.
            UpdateDisplay(-1);
        }

        /// <summary>
        /// Enables the view button only once a journal is loaded and copies the selected list row,
        /// if any, into CurrentConsumptionRow. With nothing selected CurrentConsumptionRow is left
        /// as it was, so it keeps pointing at the last selected or added row.
        /// </summary>
        public void setButtonEnabledStates()
        {
            btnViewBOM.Enabled = false;   //don't let us view BOM till we have an order

            if (DataSetFromNav != null)
            {
                //if just a line selected, have to use the line selected for consumption by the "selectedRow"
                ListViewItem lviSelected = ListViewHelpers.GetSelectedItem(lvJournalLines);
                // The type test skips items whose Tag is not a DataRow, such as the placeholder
                // item added in InitializeComponent.
                if ((lviSelected != null) && lviSelected.Tag is DataRow)
                {
                    DataRow selectedConsRow = (DataRow)lviSelected.Tag;
                    if (selectedConsRow != null)
                    {
                        CurrentConsumptionRow = selectedConsRow;
                    }
                }
                btnViewBOM.Enabled = true;
            }

        }

        /// <summary>
        /// Builds the header label from the active order: the order number, then serial and/or lot
        /// according to which tracking flags the production barcode reports. Example: order P100
        /// with serial S5 and lot L7, both tracked, gives "P100-S5 L7"; lot tracking only gives
        /// "P100-L7". It also sets the view button's caption.
        /// </summary>
        private void setViewLabelText()
        {
            lblActiveTargetNumber.Text = "";
            if (DataSetFromNav != null)
            {
                if(m_bcLastProdBarcode.SerialTracked && m_bcLastProdBarcode.LotTracked)
                    lblActiveTargetNumber.Text = String.Format("{0}-{1} {2}", m_bcLastProdBarcode.ProdOrderNumber, 
                                                                               m_bcLastProdBarcode.SerialNumber,
                                                                               m_bcLastProdBarcode.LotNumber);
                else if (m_bcLastProdBarcode.SerialTracked)
                    lblActiveTargetNumber.Text = String.Format("{0}-{1}", m_bcLastProdBarcode.ProdOrderNumber, 
                                                                          m_bcLastProdBarcode.SerialNumber);
                else if (m_bcLastProdBarcode.LotTracked)
                    lblActiveTargetNumber.Text = String.Format("{0}-{1}", m_bcLastProdBarcode.ProdOrderNumber,
                                                                          m_bcLastProdBarcode.LotNumber);
                else
                    lblActiveTargetNumber.Text = m_bcLastProdBarcode.ProdOrderNumber;
            }

            // In BOM view an empty label falls back to the order number alone.
            if (m_bShowBOM)
            {
                if (string.IsNullOrEmpty(lblActiveTargetNumber.Text) && m_bcLastProdBarcode != null)
                {
                    lblActiveTargetNumber.Text = m_bcLastProdBarcode.ProdOrderNumber;
                }
                btnViewBOM.Text = m_sShowUsageText;
            }
            else
            {
                btnViewBOM.Text = m_sShowBOMText;
            }

        }

        /// <summary>
        /// Escape closes the form from either the list view or the grid, unless an earlier handler
        /// already marked the key as handled.
        /// </summary>
        private void handleKeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Handled)
            {
                if (e.KeyCode == Keys.Escape)
                {
                    Close();
                }
            }
        }

        private void handleKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Passes focus on from the view button to the control of the active view.
        /// </summary>
        private void llblViewBOM_GotFocus(object sender, EventArgs e)
        {
            setFocusToListview();
        }

        /// <summary>
        /// Focuses the control of the current view so its KeyDown handler receives Escape.
        /// </summary>
        private void setFocusToListview()
        {
            if (m_bShowBOM)
            {
                dgBOM.Focus();
            }
            else
            {
                lvJournalLines.Focus();
            }
        }

        /// <summary>
        /// Flips between BOM and journal view and rebuilds through UpdateDisplay(-1); the finally
        /// block restores the cursor even if something throws.
        /// </summary>
        private void llblViewBOM_Click(object sender, EventArgs e)
        {
            try
            {
                m_bShowBOM = !m_bShowBOM;  //just toggle the selection

                HelperFunctions.ShowWaitCursor();
                // UpdateDisplay sets focus again at its end, after the panels have changed
                // visibility.
                setFocusToListview();
                //refreshes display
                UpdateDisplay(-1);
            }
            finally 
            {
                HelperFunctions.ShowDefaultCursor(); 
            }
               
        }

        /// <summary>
        /// Reloads the order's components into dataSetForBOM, rebuilds the grid columns and binds
        /// the table, selects the first row, then tries to move the selection to the item consumed
        /// by CurrentConsumptionRow. A load failure is reported but the method carries on, so the
        /// grid and dataSetForBOM keep their previous contents.
        /// </summary>
        private void displayBOMView(int consumptionLineNumber)
        {
            // updating the datagrid
            try
            {
                dataSetForBOM = m_DataManager.getProdComponents(m_bcLastProdBarcode);

                DataGridManager.CreateGridView(dataSetForBOM.LineTable, dgBOM);

                //make it easier to process and figure out what to change quickly later.
                dgBOM.DataSource = dataSetForBOM.LineTable;
            }
            catch (Exception ex) 
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            // Stays empty when there is no current row or reading its consumed item fails; the
            // search below then leaves the first-row selection in place unless a BOM line has an
            // empty item number.
            string itemToFind = string.Empty;
            try
            {
                if (CurrentConsumptionRow != null)
                {
                    itemToFind = CurrentConsumptionRow.GetConsumedItem();
                }
            }
            catch (Exception ex)
            {
                Loggy.Log.Error(ex);
            }

            Loggy.Log.DebugFormat("item to find after scan is [{0}]", itemToFind);

            // The first row is selected and described before the search, so the grid has a
            // selection even when no component matches; a match then moves the selection.
            DataGridManager.SelectFirstRow(dgBOM);
            updateRowDescription();
            tryFindItemInTheBom( itemToFind);
        }

        /// <summary>
        /// A new list selection updates CurrentConsumptionRow and the button state.
        /// </summary>
        private void lvJournalLines_SelectedIndexChanged(object sender, EventArgs e)
        {
            setButtonEnabledStates();
        }

		/// <summary>
		/// Rebuilds the active view only when a journal is loaded and selects iLineNumber in the
		/// list view when that view is active. Then exactly one panel is made visible: the
		/// placeholder when there is no journal, pnlBOM when m_bShowBOM is set, otherwise
		/// pnlConsumption. Errors are reported through the exception handler, not thrown.
		/// </summary>
		public override void UpdateDisplay(int iLineNumber)
		{
            try
            {
                if (DataSetFromNav != null)
                {
                    if (m_bShowBOM)
                    {
                        displayBOMView(iLineNumber);
                    }
                    else
                    {
                        displayConsumptionView(iLineNumber);
                    }
                }

                //we will show or hide the default view of No Show All View is based on 
                //if we have a data set to show
                bool bHaveDataSet = DataSetFromNav != null;

                // The placeholder panel, which holds the scan prompt, shows only while no journal
                // is loaded.
                lblNoShowAll.Visible = !bHaveDataSet;   //label has a backcolor we want to not see if not showing this panel.
                pnlNoShowAllView.Visible = !bHaveDataSet;
                pnlNoShowAllView.Enabled = !bHaveDataSet;

                pnlConsumption.Visible = bHaveDataSet && !m_bShowBOM;
                pnlConsumption.Enabled = bHaveDataSet && !m_bShowBOM;
                pnlBOM.Visible = bHaveDataSet && m_bShowBOM;
                pnlBOM.Enabled = bHaveDataSet && m_bShowBOM;

                // The view toggle only appears once there is a journal to view.
                btnViewBOM.Visible = bHaveDataSet;

                // Button state runs after the rebuild so it reads the new list selection;
                // setStatusMessage also rewrites the placeholder label's text.
                setButtonEnabledStates();
                setViewLabelText();
                //update the message below the panel
                setStatusMessage();
                
                setFocusToListview();

            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
		}



		/// <summary>
		/// Rebuilds the list view from the journal's LineTable. Each DataColumn whose "visible"
		/// extended property is true becomes a column with its caption and "width" property, and
		/// each row becomes an item holding those column values. Every column must carry both
		/// extended properties, because the casts to bool and int throw on a missing value.
		/// </summary>
		private void displayConsumptionView(int iLineNumber)
		{
            pnlBOM.Visible = false;
            pnlBOM.Enabled = false;

            // Repainting is suspended while everything is cleared and refilled, and resumes at
            // EndUpdate.
            lvJournalLines.BeginUpdate();
            lvJournalLines.Items.Clear();
            lvJournalLines.Columns.Clear();

            ColumnHeader ch;
            foreach (DataColumn dc in DataSetFromNav.LineTable.Columns)
            {
                if ((bool)(dc.ExtendedProperties["visible"]))
                {
                    ch = new ColumnHeader();
                    ch.Text = dc.Caption;
                    ch.Width = (int)dc.ExtendedProperties["width"];

                    lvJournalLines.Columns.Add(ch);
                }
            }

            foreach (DataRow drItem in DataSetFromNav.LineTable.Rows)
            {
                ListViewItem lvi = new ListViewItem();
                // iPos counts only visible columns, so the first visible column becomes the item
                // text even when hidden columns come before it.
                int iPos = 0;
                foreach (DataColumn dc in DataSetFromNav.LineTable.Columns)
                {
                    if ((bool)(dc.ExtendedProperties["visible"]))
                    {
                        if (iPos == 0)
                        {
                            lvi.Text = drItem[dc.ColumnName].ToString();
                        }
                        else
                        {
                            lvi.SubItems.Add(drItem[dc.ColumnName].ToString());
                        }
                        iPos++;
                    }
                }

                // The DataRow in Tag is what selection, removal, quantity and variant edits read
                // back.
                lvi.Tag = drItem;

                //at this point the .tag has the consumption line item inside of i. 
                // reminder that the lvi != item, but it's tag gets the drItem

                lvJournalLines.Items.Add(lvi);

                // The item whose line number equals the requested one is selected; when none
                // matches (for example -1) the first item is selected below.
                if (iLineNumber == drItem.GetLineNo())
                {
                    ListViewHelpers.SelectItem(lvJournalLines, lvi);
                }
            }

            lvJournalLines.EndUpdate();

            // Column widths are adjusted after EndUpdate, once all items are present.
            ListViewHelpers.AdjustListViewColumnsWidth(lvJournalLines);

            if (ListViewHelpers.GetSelectedItem(lvJournalLines) == null)
            {
                ListViewHelpers.SelectFirstItem(lvJournalLines);
            }
		}

		/// <summary>
		/// Deletes the journal line behind a list item through the data manager, then removes the
		/// item and selects the first remaining one. Items without a DataRow tag are ignored. If
		/// deleteLine throws, the item stays in the list and the error is reported.
		/// </summary>
		private void removeLine(ListViewItem item)
		{
			if (item != null) 
			{
				DataRow drLine = null;
				if (item.Tag is DataRow)
				{
					drLine = item.Tag as DataRow;
				}
				if (drLine == null)
				{
					return;
				}
				try
				{
					int lineNo = drLine.GetLineNo();
					
                    m_DataManager.deleteLine(DataSetFromNav, lineNo);
					lvJournalLines.Items.Remove(item);
					ListViewHelpers.SelectFirstItem(lvJournalLines);
				}
                catch (Exception ex) 
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }

		}

        /// <summary>
        /// Takes the DataRow from the item's Tag and hands it to the quantity prompt; a null item
        /// or tag does nothing. A Tag of another type throws InvalidCastException, which
        /// ChangeQuantityOnSelectedLine reports.
        /// </summary>
        private void promptUserForQuantityAndUpdateConsumptionLine(ListViewItem item)
        {
            if (item != null)
            {
                DataRow consumptionRow = (DataRow)item.Tag;
                if (consumptionRow == null)
                {
                    return;
                }

                promptUserAndUpdateConsumptionRow(consumptionRow);
            }

        }

        /// <summary>
        /// Asks for a new quantity on an existing journal row and writes it back with the row's own
        /// line number, variant and UOM, then redraws with that line selected. Item details are
        /// loaded first so the default behavior, UOM and quantity can be worked out for the item.
        /// When the manual behavior is QuantityDefaultsToLastScanned no dialog appears and 1 is
        /// written; cancelling the dialog leaves the row unchanged.
        /// </summary>
        private void promptUserAndUpdateConsumptionRow(DataRow consumptionRow)
        {
            string itemNumber = consumptionRow.GetItem();
            ItemBarcode itemBarcode = new ItemBarcode(itemNumber);
            MiscDataManager.getInstance().UpdateItemDetails(itemBarcode);

            // This starting value is replaced by the configured behavior just below.
            ManualQuantityBehavior quantityBehavior = ManualQuantityBehavior.QuantityDefaultsToOne;

            QuantityFormDefaultValues quantityFormDefaultValue = GetDefaultFormBehavior(itemBarcode);
            quantityBehavior = quantityFormDefaultValue.ManualQuantityBehavior;
            
            //default for consumption
            string defaultUOM = GetDefaultUOM(quantityFormDefaultValue, itemBarcode, consumptionRow);

            //default quantity. It is the line quantity.
            decimal defaultQuantity = GetDefaultQuantityForManual(
                quantityFormDefaultValue,
                consumptionRow,
                defaultUOM);

            // Starts as the computed default so the dialog opens prefilled with it.
            decimal quantity = defaultQuantity;
            bool bContinueWithChanges = true;

            if (quantityBehavior != ManualQuantityBehavior.QuantityDefaultsToLastScanned)
            {
                //show user entry form    
                IWMDMEnterQuantityForm iqf = ExtensibilityManager.Instance.GetEnterQuantityDialog(consumptionRow.GetItem(), consumptionRow.GetDescription(), ConfigManager.Instance.GetAllowDecimals(), consumptionRow, FormContext, itemBarcode);

                // When negative consumption is allowed, the dialog keeps its own minimum.
                if (!m_bAllowNegConsumption)
                {
                    iqf.MinValue = 0;  //no negative consumption allowed.
                }
                iqf.Quantity = defaultQuantity;

                if (iqf is IWMDMQuantityValidation)
                {
                    WMDMStandardFormBase.SetupQuantityValidationBehavior(this, iqf as IWMDMQuantityValidation);
                }

                // The default UOM only preselects the dialog's unit; the update below sends the
                // row's stored UOM.
                if (iqf is IWMDMUnitOfMeasureSupport)
                {
                    ((IWMDMUnitOfMeasureSupport)iqf).UnitOfMeasureBehavior = UnitOfMeasureBehavior.ShowWithUOM;
                    ((IWMDMUnitOfMeasureSupport)iqf).UserUnitOfMeasure = defaultUOM;
                }
                DialogResult dr = iqf.ShowEnvironmentAwareDialog(this);

                if (dr == DialogResult.OK)
                {
                    quantity = iqf.Quantity;
                }
                else
                {
                    bContinueWithChanges = false;
                }

                // Only dialogs derived from EnvironmentAwareForm are disposed here.
                if (iqf is EnvironmentAwareForm)
                {
                    (iqf as EnvironmentAwareForm).Dispose();
                }
                
            }
            else
            {
                quantity = new decimal(1);
            }

            // A cancelled dialog skips the update and the redraw.
            if (bContinueWithChanges)
            {
                try
                {
                    // The line number read here also selects the line again after the redraw.
                    int iLineNo = consumptionRow.GetLineNo();
                    string sUOM = consumptionRow.GetUOM();
                    m_DataManager.updateLine(DataSetFromNav,
                                             iLineNo,
                                             quantity,
                                             consumptionRow.GetVariant(),
                                             sUOM,
                                             FormContext);
                    UpdateDisplay(iLineNo);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                }
            }
        }
        
        /// <summary>
        /// Builds the status text: the bin number when a bin is scanned, otherwise the bin prompt
        /// when bins are required, followed by the current operation when the order has one. The
        /// same text, after the scan prompt and a line break, is written to the placeholder label.
        /// Example: bin B1 with operation 10 gives a leading space, the bin text, a space and the
        /// operation text.
        /// </summary>
        private void setStatusMessage()
        {
            StringBuilder sbMessage = new StringBuilder();

            if (this.CurrentBinBarcode != null && !string.IsNullOrEmpty(this.CurrentBinBarcode.BinNumber))
            {
                sbMessage.Append(" ");
                sbMessage.AppendFormat(resn.common_bin_only, this.CurrentBinBarcode.BinNumber);
            }
            else if (BinsAreRequired)
            {
                sbMessage.AppendFormat(resn.common_bin_scan);
            }

            //Do we need to show the current operation?
            if (m_bcLastProdBarcode != null && 
                !string.IsNullOrEmpty(m_bcLastProdBarcode.Operation))
            {
                    sbMessage.Append(" ");
                    sbMessage.AppendFormat(resn.common_current_op, m_bcLastProdBarcode.Operation);
            } 
            
            sbStatusBar.Text = sbMessage.ToString();

            //update the panel message as well.
            try
            {
                lblNoShowAll.Text = resn.production_scanbarcode + "\r\n" + sbStatusBar.Text;
                // DoEvents lets both labels repaint at once while the calling handler is still
                // running; any failure in this block is swallowed.
                Application.DoEvents();
            }
            catch
            {
                //swallow, probably shutting down
            }

        }

        /// <summary>
        /// Scanner entry point: parses the raw text into a typed barcode using this form as context
        /// and dispatches on its type. A bin barcode sets the current bin, a production barcode
        /// loads that order, and an item barcode adds a consumption entry. When clear_bin_prod is
        /// set, a successful production or item scan clears the bin. The status text is refreshed
        /// after every scan, even when no barcode was recognised.
        /// </summary>
        public override void OnBarcodeEntered(object sender, string barcode)
		{
            try
            {
                HelperFunctions.ShowWaitCursor();

                Barcode currentBarcode = BarcodeFactory.getBarcodeWithContext(barcode, this);
                if (currentBarcode != null)
                {
                    Loggy.LogBarcode(currentBarcode);

                    // The cursor is reset before the handlers, since they may open dialogs.
                    HelperFunctions.ShowDefaultCursor();

                    if (currentBarcode is BinBarcode)
                    {
                        this.CurrentBinBarcode = (BinBarcode)currentBarcode;
                    }

                    if (currentBarcode is ProductionBarcode)
                    {
                        if (handleProductionOrderBarcode(currentBarcode) && clearBinOnScan)
                        {
                            this.CurrentBinBarcode = null;
                        }
                    }
                    else if (currentBarcode is ItemBarcode)
                    {
                        ItemBarcode itemBarcode = currentBarcode as ItemBarcode;

                        if (handleItemBarcode(itemBarcode) && clearBinOnScan)
                        {
                            this.CurrentBinBarcode = null;
                        }
                    }
                }
                setStatusMessage();
            }
            catch (Exception ex) 
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            finally 
            {
                HelperFunctions.ShowDefaultCursor(); 
            }

        }

        /// <summary>
        /// Adds one consumption entry for a scanned item to the current order and returns true only
        /// once addConsumptionEntry has been called. The steps are: require an order, take the bin
        /// from the barcode, enforce the bin requirement, reuse the line number of a matching BOM
        /// line, work out tracking and the default quantity, prompt where needed, add the entry and
        /// select the newest row.
        /// </summary>
        private bool handleItemBarcode(ItemBarcode itemBarcode)
        {
            bool posted = false;
            string userSelectedUOM = string.Empty;

            if (m_bcLastProdBarcode == null)
            {
                HelperFunctions.ShowError(resn.production_8);
                return posted;
            }

            // A bin carried on the item barcode replaces the current bin and stays current
            // afterwards unless clear_bin_prod clears it.
            if (!string.IsNullOrEmpty(itemBarcode.BinCode))
            {
                this.CurrentBinBarcode = new BinBarcode(itemBarcode.BinCode);
            }

            if (this.CurrentBinBarcode == null && this.BinsAreRequired)
            {
                HelperFunctions.ShowInfo(resn.common_bin_scan);
                return posted;
            }
            
            // Set to the matched BOM line's "Line No." when a match exists; otherwise 0 is passed
            // to addConsumptionEntry.
            int consumptionLineNumber = 0;    //initialize to 0 for new entry
            string binToFind = this.CurrentBinBarcode == null ? "" : this.CurrentBinBarcode.BinNumber; 

            // The lookup also moves dgBOM's selection to the match and prefers a line with
            // quantity still remaining; it returns null while dataSetForBOM has never been loaded.
            DataRow drFoundInBOM = tryFindItemInTheBom(itemBarcode, binToFind);
            if (drFoundInBOM != null)
            {
                consumptionLineNumber = drFoundInBOM.GetIntValue("Line No.");
            }

            // An item counts as tracked when any of the manufacture-out, manufacture-in or
            // warehouse flags for that kind is set.
            bool serialTracked = getIsItemSerialTrackedForConsumption(itemBarcode);
            bool lotTracked = getIsItemLotTrackedForConsumption(itemBarcode);

            // Being under bUnitTracked means not serial tracked, so that branch handles lot-only
            // and untracked items, while serial-tracked items reach the else-if further down.
            bool bUnitTracked = !serialTracked; // if no serial, then just qty tracked item.
            decimal quantity = new decimal(1);
            
            // Example: a lot-tracked item scanned without a lot number gives true; a
            // serial-tracked item whose barcode carries its serial (and lot, if also lot tracked)
            // gives false.
            bool bLotSerialNoNeeded = (lotTracked && string.IsNullOrEmpty(itemBarcode.LotNumber)) ||
                                      (serialTracked && string.IsNullOrEmpty(itemBarcode.SerialNumber));
            decimal maxBinQuantity = decimal.MaxValue;

            // A non-zero bin quantity on the barcode caps the dialogs below; zero means no cap
            // (decimal.MaxValue).
            if (itemBarcode.BinQuantity != 0)
            {
                maxBinQuantity = itemBarcode.BinQuantity;
            }
            else
            {
                maxBinQuantity = decimal.MaxValue;
            }
            
            //if using item number or UPC
            ScanQuantityBehavior scanQuantityBehavior = ScanQuantityBehavior.QuantityDefaultsToCardCode;

            // The configured scan behavior decides both whether a dialog appears and the default
            // quantity.
            QuantityFormDefaultValues quantityFormDefaultValue = GetDefaultFormBehavior(itemBarcode);
            scanQuantityBehavior = quantityFormDefaultValue.ScanQuantityBehavior;
            // drFoundInBOM may be null here when no component matched.
            string defaultUOM = GetDefaultUOM(quantityFormDefaultValue, itemBarcode, drFoundInBOM);
                 
            //resulted scanQuantityBehavior from using item number or UPC format.
            quantity = GetDefaultQuantityForScan(quantityFormDefaultValue,
                                                 itemBarcode,
                                                 null,
                                                 defaultUOM);
                                                
            if (serialTracked)
            {
                quantity = new decimal(1);  //one serial number is one unit.
            }

            bool bContinueWithChanges = false;
            //figure out if we need to do a quantity prompt or if we are ok as
            if (!bLotSerialNoNeeded)
            {
                // A serial-tracked item whose serial is already on the barcode is added without
                // any prompt, with a quantity of 1.
                if (serialTracked)
                {
                    bContinueWithChanges = true;
                }
            }

            // For lot-only items a tracking dialog asks for lot and quantity unless the behavior
            // is QuantityDefaultsToOneAlways, in which case the entry is added with quantity 1 and
            // the barcode's lot as scanned.
            if (bUnitTracked)
            {
                if(serialTracked || lotTracked)
                {
                    if (scanQuantityBehavior != ScanQuantityBehavior.QuantityDefaultsToOneAlways)
                    {
                        IWMDMItemTrackingQuantityForm iif = ExtensibilityManager.Instance.GetItemTrackingQuantityForm(true,
                                                            lotTracked, serialTracked,null, FormContext, itemBarcode);  
                        // The quantity is editable, capped by the bin quantity, floored at 0
                        // unless negative consumption is allowed, and prefilled with the default.
                        iif.AllowQtyChange = true;
                        iif.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();

                        iif.MaxValue = maxBinQuantity;
                        if (!m_bAllowNegConsumption)
                        {
                            iif.MinValue = 0;           //no negative consumption allowed.
                        }
                        iif.Quantity = quantity;
                        if (iif is IWMDMQuantityValidation)
                        {
                            WMDMStandardFormBase.SetupQuantityValidationBehavior(this, iif as IWMDMQuantityValidation);
                        }

                        if (iif is IWMDMUnitOfMeasureSupport)
                        {
                            (iif as IWMDMUnitOfMeasureSupport).UnitOfMeasureBehavior = UnitOfMeasureBehavior.ShowWithUOM;
                            (iif as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                        }
                        
                        DialogResult dr = iif.ShowEnvironmentAwareDialog(this);

                        // On OK the serial, lot and expiration are copied onto the barcode so
                        // addConsumptionEntry receives them; the UOM is read back only from an
                        // EnterLotSerialForm, otherwise userSelectedUOM stays empty. Cancelling
                        // leaves bContinueWithChanges false and nothing is added.
                        if (dr == DialogResult.OK)
                        {
                            itemBarcode.SerialNumber = iif.SerialNumber;
                            itemBarcode.LotNumber = iif.LotNumber;
                            itemBarcode.ExpirationDate = iif.ExpirationDate;
                            quantity = iif.Quantity;
                            bContinueWithChanges = true;
                            if (iif is EnterLotSerialForm)
                            {
                                userSelectedUOM = (iif as EnterLotSerialForm).UserUnitOfMeasure;
                            }
                        }
                        
                        if (iif is EnvironmentAwareForm)
                        {
                            (iif as EnvironmentAwareForm).Dispose();
                        }
                    }
                    else
                    {
                        quantity = new decimal(1);  //hard set it to 1, quantity not needed.
                        bContinueWithChanges = true;
                    }
                }
                else
                {
                    // Untracked items get a plain quantity dialog, with Description and
                    // Description2 joined without a separator as its text, unless the behavior is
                    // QuantityDefaultsToOneAlways.
                    if (scanQuantityBehavior != ScanQuantityBehavior.QuantityDefaultsToOneAlways)
                    {
                        //show user entry form    
                        IWMDMEnterQuantityForm iqf = ExtensibilityManager.Instance.GetEnterQuantityDialog(itemBarcode.ItemNumber, itemBarcode.Description + itemBarcode.Description2, ConfigManager.Instance.GetAllowDecimals(), null, FormContext, itemBarcode);
                        iqf.Quantity = quantity;
                        if (!m_bAllowNegConsumption)
                        {
                            iqf.MinValue = 0;  //no negative consumption allowed.
                        }
                        iqf.MaxValue = maxBinQuantity;
                        if (iqf is IWMDMQuantityValidation)
                        {
                            WMDMStandardFormBase.SetupQuantityValidationBehavior(this, iqf as IWMDMQuantityValidation);
                        }
                        if (iqf is IWMDMUnitOfMeasureSupport)
                        {
                            (iqf as IWMDMUnitOfMeasureSupport).UnitOfMeasureBehavior = UnitOfMeasureBehavior.ShowWithUOM;
                            (iqf as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure = defaultUOM;
                        }
                        DialogResult dr = iqf.ShowEnvironmentAwareDialog(this);

                        // The chosen UOM is read back only when the dialog is an
                        // InputQuantityForm.
                        if (dr == DialogResult.OK)
                        {
                            quantity = iqf.Quantity;
                            bContinueWithChanges = true;
                            if (iqf is InputQuantityForm)
                            {
                                userSelectedUOM = (iqf as InputQuantityForm).UserUnitOfMeasure;
                            }
                        }

                        if (iqf is EnvironmentAwareForm)
                        {
                            (iqf as EnvironmentAwareForm).Dispose();
                        }
                    }
                    else
                    {
                        quantity = new decimal(1);  //hard set it to 1, quantity not needed.
                        bContinueWithChanges = true;
                    }
                }
            }
            else if(bLotSerialNoNeeded)
            {
                // Reached only for serial-tracked items missing their serial, or their lot when
                // also lot tracked. Quantity changes are locked, so the entry keeps the quantity
                // of 1 set above, and only the tracking numbers and UOM are taken from the dialog.
                EnterLotSerialForm eif = new EnterLotSerialForm(itemBarcode, true, lotTracked, serialTracked);
                eif.AllowDecimals = ConfigManager.Instance.GetAllowDecimals();
                eif.AllowQtyChange = false;
                eif.UnitOfMeasureBehavior = UnitOfMeasureBehavior.ShowWithUOM;
                DialogResult dr = eif.ShowEnvironmentAwareDialog(this);

                if (dr == DialogResult.OK)
                {
                    itemBarcode.SerialNumber = eif.SerialNumber;
                    itemBarcode.LotNumber = eif.LotNumber;
                    itemBarcode.ExpirationDate = eif.ExpirationDate;
                    bContinueWithChanges = true;
                    userSelectedUOM = eif.UserUnitOfMeasure;
                }
                // This dialog is disposed whether it was confirmed or cancelled.
                eif.Dispose();
                eif = null;
            }

           
            if (bContinueWithChanges)
            {

                // A bin of null is passed when no bin is current and bins are not required.
                m_DataManager.addConsumptionEntry(DataSetFromNav,
                                m_sBatchName,        //there is a defined consumption batch to use so zap it in
                                m_bcLastProdBarcode,
                                itemBarcode,
                                this.CurrentBinBarcode,
                                quantity,
                                userSelectedUOM,
                                consumptionLineNumber, 
                                FormContext);

                // An exception from addConsumptionEntry skips this, propagates to OnBarcodeEntered
                // to be reported there, and leaves the bin uncleared.
                posted = true;

                if (DataSetFromNav.LineTable.Rows.Count > 0)
                {
                    // The last row of LineTable is taken as the new entry: it becomes
                    // CurrentConsumptionRow and UpdateDisplay selects its line number, or, in BOM
                    // view, highlights its consumed item.
                    DataRow drCurr = DataSetFromNav.LineTable.Rows[DataSetFromNav.LineTable.Rows.Count - 1];

                    if (drCurr != null)
                    {
                        int iCurrConsumptionLineNum = drCurr.GetLineNo();
                        CurrentConsumptionRow = drCurr;
                        UpdateDisplay(iCurrConsumptionLineNum);
                    }
                }

            }
            return posted;
        }

 
        private void findMatchingBOMLine(ItemBarcode itemBarcode)
        {
        }

        private bool getIsItemLotTrackedForConsumption(ItemBarcode itemBarcode)
        {
            // True when any of the three lot flags on the barcode is set.
            return itemBarcode.LotManufactureOut || itemBarcode.LotManufactureIn || itemBarcode.LotWarehouseTracked;
        }

        private bool getIsItemSerialTrackedForConsumption(ItemBarcode itemBarcode)
        {
            // True when any of the three serial flags on the barcode is set.
            return itemBarcode.SerialManufactureOut || itemBarcode.SerialManufactureIn || itemBarcode.SerialWarehouseTracked;
        }


        /// <summary>
        /// Makes the barcode the active order, forces the BOM view and reloads the journal for it.
        /// It returns true whenever the reload does not throw; exceptions go to the caller, which
        /// rethrows in the constructor and reports in OnBarcodeEntered. Both callers pass a
        /// ProductionBarcode, so the cast holds.
        /// </summary>
        private bool handleProductionOrderBarcode(Barcode oBarcode)
        {
            bool posted = false;

            // The order is stored before the reload, so it stays active even if loading the
            // journal then fails.
            m_bcLastProdBarcode = (ProductionBarcode)oBarcode;
            
            //Always show the BOM when we have a new order.
            m_bShowBOM = true;

            GetConsumptionJournalAndRefreshScreen(m_bcLastProdBarcode.SerialNumber,
                                                 m_bcLastProdBarcode.LotNumber,
                                                 m_bcLastProdBarcode.ProdOrderNumber,
                                                 m_bcLastProdBarcode.ProdOrderLineNumber,
                                                 m_bcLastProdBarcode.Operation);

            posted = true;   

            return posted;
        }

        /// <summary>
        /// Opens the quantity prompt for the selected journal item; a failure is reported and also
        /// shown with its message.
        /// </summary>
        public override void ChangeQuantityOnSelectedLine()
        {
            try
            {
                promptUserForQuantityAndUpdateConsumptionLine(ListViewHelpers.GetSelectedItem(lvJournalLines));
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                HelperFunctions.ShowError("Could not update the line." + ex.Message);
            }
        }

        /// <summary>
        /// Removal works only in the journal view; in BOM view an information message is shown
        /// instead. Errors are logged and shown.
        /// </summary>
        private void removeConsumptionLine()
        {
            try
            {
                if (!m_bShowBOM)
                {
                    removeLine(ListViewHelpers.GetSelectedItem(lvJournalLines));
                }
                else
                {
                    HelperFunctions.ShowInfo(resn.not_allow_remove_consumption_line);
                }
            }
            catch (Exception ex)
            {
         
                Loggy.Log.Error(ex);
                HelperFunctions.ShowError("Could not update the line." + ex.Message);
            }
        }

		/// <summary>
		/// A quantity change needs both the journal view and the "change_qty" setting; otherwise an
		/// information message is shown.
		/// </summary>
		public override void OnMenuChangeQuantity(WMDMMenuItem mi, DataRow drLine)
		{
            if (!m_bShowBOM && m_bAllowQtyChange)
            {
                ChangeQuantityOnSelectedLine();
            }
            else
            {
                HelperFunctions.ShowInfo(resn.not_allow_change_qty);
            }
		}

		/// <summary>
		/// Both key handlers are shared with dgBOM.
		/// </summary>
		private void lvJournalLines_KeyPress(object sender, KeyPressEventArgs e)
		{
			handleKeyPress(sender, e);
		}

		private void lvJournalLines_KeyDown(object sender, KeyEventArgs e)
		{
			handleKeyDown(sender, e);
		}

        /// <summary>
        /// Routes item inquiry to the grid or the journal according to the active view; errors,
        /// including the choose-a-line message, go to the exception handler.
        /// </summary>
        public override void HandleItemInquiry(DataRow line)
        {
            try
            {
                if (m_bShowBOM)
                {
                    handleItemInquiryFromBOM();
                }
                else
                {
                    handleItemInquiryFromConsumption();
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// This allows for item inquiry to the form instead of needing to scan to get the item #
        /// </summary>
        private void handleItemInquiryFromConsumption()
        {
            // Source order: the selected list row, else CurrentConsumptionRow, else the last
            // remembered item barcode. A row supplies consumed item, serial and lot, plus the
            // variant when it is non-empty.
            ListViewItem lviSelected = ListViewHelpers.GetSelectedItem(lvJournalLines);
            DataRow drSelectedRow = CurrentConsumptionRow;   //tried to not use a lastscanned, but was not picking up a new line on inquiry.
            ItemBarcode tempItemBarcode = this.LastRememberedItemBarcode;
            if (lviSelected != null && lviSelected.Tag is DataRow)
            {
                drSelectedRow = lviSelected.Tag as DataRow;
            }

            if (drSelectedRow != null)
            {
                string sItemNo = drSelectedRow.GetConsumedItem();
                string sSerialNo = drSelectedRow.GetConsumedSerial();
                string sLotNo = drSelectedRow.GetConsumedLot();
                Loggy.Log.DebugFormat("item inquiry for row [{0}] s[{1}] l[{2}]", sItemNo, sSerialNo, sLotNo);
                tempItemBarcode = new ItemBarcode(sItemNo);
                tempItemBarcode.ItemNumber = sItemNo;
                tempItemBarcode.SerialNumber = sSerialNo;
                tempItemBarcode.LotNumber = sLotNo;
                string sVariant = drSelectedRow.GetVariant();
                if (!string.IsNullOrEmpty(sVariant))
                { tempItemBarcode.VariantCode = sVariant; };
            }

            // Without a row or a remembered barcode there is nothing to inquire about, so the
            // choose-a-line message is thrown.
            if (tempItemBarcode == null)
            {
                throw new Exception(resn.common_chooselinefirst_orscanitem);
            }

            ShowInventoryInquiry(tempItemBarcode);
        }

        /// <summary>
        /// This allows for item inquiry to the form by clicking and selecting a row in the BOM grid
        /// </summary>
        private void handleItemInquiryFromBOM()
        {
            // The selected grid row's item and non-empty variant take precedence over the last
            // remembered item barcode; no serial or lot is taken from the grid.
            DataRow drSelectedBOM = DataGridManager.GetSelectedRow(dgBOM);
            ItemBarcode tempItemBarcode = this.LastRememberedItemBarcode;

            //If we have a row from the BOM, then we are overwriting the last scanned value
            if (drSelectedBOM != null)
            {

                tempItemBarcode = new ItemBarcode(drSelectedBOM.GetItem());
                string sVariant = drSelectedBOM.GetVariant();
                if (!string.IsNullOrEmpty(sVariant))
                {
                    tempItemBarcode.VariantCode = sVariant; 
                }
            }

            if (tempItemBarcode == null)
            {
                throw new Exception(resn.common_chooselinefirst_orscanitem);
            }

            ShowInventoryInquiry(tempItemBarcode);
        }


        /// <summary>
        /// Routes bin inquiry to the grid or the journal according to the active view; errors are
        /// reported, not thrown.
        /// </summary>
        public override void HandleBinInquiry(DataRow line)
        {
            try
            {
                if (m_bShowBOM)
                {
                    handleBinInquiryFromBOM();
                }
                else
                {
                    handleBinInquiryFromConsumption();
                }

            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
        }

        /// <summary>
        /// This allows for bin inquiry to the form instead of needing to scan to get the bin
        /// </summary>
        private void handleBinInquiryFromConsumption()
        {
            // Source order: the bin of the selected list row, else that of CurrentConsumptionRow,
            // else the current bin; a row whose bin is empty falls back to the current bin.
            ListViewItem lviSelected = ListViewHelpers.GetSelectedItem(lvJournalLines);
            DataRow drSelectedRow = CurrentConsumptionRow;   //tried to not use a lastscanned, but was not picking up a new line on inquiry.
            BinBarcode tempBinBarcode = CurrentBinBarcode;
            if (lviSelected != null && lviSelected.Tag is DataRow)
            {
                drSelectedRow = lviSelected.Tag as DataRow;
            }

            if (drSelectedRow != null)
            {
                string sBin = drSelectedRow.GetBin();
                if (!string.IsNullOrEmpty(sBin))
                {
                    tempBinBarcode = new BinBarcode(sBin);
                    tempBinBarcode.BinNumber = sBin;
                }
            }

            // A missing bin, or a bin barcode with an empty number, throws the choose-a-line
            // message.
            if (tempBinBarcode == null || (tempBinBarcode != null && string.IsNullOrEmpty(tempBinBarcode.BinNumber)))
            {
                throw new Exception(resn.common_chooselinefirst_orscanbin);
            }

            ShowBinInquiry(tempBinBarcode);
        }

        /// <summary>
        /// This allows for bin inquiry to the form by clicking and selecting a row in the BOM grid
        /// </summary>
        private void handleBinInquiryFromBOM()
        {
            // The selected grid row's bin takes precedence over the current bin when it is
            // non-empty.
            DataRow drSelectedBOM = DataGridManager.GetSelectedRow(dgBOM);
            BinBarcode tempBinBarcode = CurrentBinBarcode;

            //If we have a row from the BOM, then we are overwriting the last scanned value
            if (drSelectedBOM != null)
            {
                string sBin = drSelectedBOM.GetBin();
                if (!string.IsNullOrEmpty(sBin))
                {
                    tempBinBarcode = new BinBarcode(sBin);
                }
            }

            if (tempBinBarcode == null || (tempBinBarcode != null && string.IsNullOrEmpty(tempBinBarcode.BinNumber)))
            {
                throw new Exception(resn.common_chooselinefirst_orscanbin);
            }

            ShowBinInquiry(tempBinBarcode);
        }

        /// <summary>
        /// Edits the variant of the selected journal line through a text prompt of at most 10
        /// characters, prefilled with the current variant. On OK the line is rewritten with its
        /// existing quantity and UOM plus the new variant, then redrawn with that line selected. In
        /// BOM view an information message is shown instead.
        /// </summary>
        private void changeVariant()
        {
            if (!m_bShowBOM)
            {
                ListViewItem lvi = ListViewHelpers.GetSelectedItem(lvJournalLines);
                if (lvi != null)
                {
                    DataRow drLine = (DataRow)lvi.Tag;
                    if (drLine != null)
                    {
                        InputTextForm itf = new InputTextForm();
                        itf.Title = resn.change_variant_title;
                        itf.Prompt = resn.variant_promt;
                        itf.MaxLength = 10;
                        itf.Value = drLine.GetVariant();

                        if (itf.ShowEnvironmentAwareDialog(this) == DialogResult.OK)
                        {
                            try
                            {
                                int iLineNo = drLine.GetLineNo();
                                decimal quantity = drLine.GetQuantity();
                                string sUOM = drLine.GetUOM();
                                m_DataManager.updateLine(DataSetFromNav, iLineNo, quantity, itf.Value, sUOM, FormContext);
                                UpdateDisplay(iLineNo);
                            }
                            catch (Exception ex)
                            {
                                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
                            }
                        }
                        // The prompt is disposed whether it was confirmed or cancelled.
                        itf.Dispose();
                        itf = null;
                    }
                }
            }
            else
            {
                HelperFunctions.ShowInfo(resn.not_allow_change_variant);
            }
        }

        /// <summary>
        /// postConsumption reports its own errors, so this outer catch only sees failures outside
        /// it.
        /// </summary>
        private void miPost_Click(object sender, EventArgs e)
        {
            try
            {
                postConsumption(); 
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

        }

        /// <summary>
        /// When "allow_post_consumption" is set, posts the journal of the current order through the
        /// data manager, then reloads the journal with the same order values so the screen shows
        /// the state after posting. Without a scanned order an error is shown and nothing is
        /// posted. Errors are reported through the exception handler.
        /// </summary>
        private void postConsumption()
        {
            Loggy.LogFunctionEnter("postConsumption");
            try
            {
                bool bAllowPost = ConfigManager.Instance.GetValueAsBool("allow_post_consumption");

                if (bAllowPost)
                {
                    Loggy.Log.Debug("Posting Consumption...");
                    string productionOrderNumber = string.Empty;

                    if (m_bcLastProdBarcode != null)
                    {
                        productionOrderNumber = m_bcLastProdBarcode.ProdOrderNumber;
                    }
                    else
                    {
                        // Nothing is posted until an order has been scanned.
                        HelperFunctions.ShowError(resn.production_8);
                        return;
                    }
                    // Only the order number is sent for posting.
                    m_DataManager.postConsumption(productionOrderNumber);
                    Loggy.Log.Debug("Consumption posted");

                    //do our regular refresh after posting
                    GetConsumptionJournalAndRefreshScreen(m_bcLastProdBarcode.SerialNumber,
                                                          m_bcLastProdBarcode.LotNumber,
                                                          m_bcLastProdBarcode.ProdOrderNumber,
                                                          m_bcLastProdBarcode.ProdOrderLineNumber,
                                                          m_bcLastProdBarcode.Operation);
                }
                else
                {
                    HelperFunctions.ShowInfo(resn.not_allow_post_consumption);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            Loggy.LogFunctionLeave("postConsumption");
        }

        private void dgBOM_KeyDown(object sender, KeyEventArgs e)
        {
            handleKeyDown(sender, e);
        }

        private void dgBOM_KeyPress(object sender, KeyPressEventArgs e)
        {
            handleKeyPress(sender, e);

        }

        /// <summary>
        /// Keeps the description label in step with the grid's current cell.
        /// </summary>
        private void dgBOM_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                updateRowDescription();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }

        }

        /// <summary>
        /// Shows the selected component's two descriptions joined by ";", for example "Bolt;M8", or
        /// an empty label when no row is selected.
        /// </summary>
        private void updateRowDescription()
        {
            lblBOMItemDescription.Text = "";
            DataRow drSelected = DataGridManager.GetSelectedRow(dgBOM);
            if (drSelected != null)
            {
                string sItemDesc = drSelected.GetDescription(false);
                string sItemDesc2 = drSelected.GetDescription2();
                lblBOMItemDescription.Text = sItemDesc + ";" + sItemDesc2;
            }
        }

        /// <summary>
        /// Runs the form's own action for the known Custom1 texts (compared case-insensitively);
        /// any other item goes straight to the base class. Before the base call, drLine is replaced
        /// with the current selection of the active view, so the base sees the row as it is after
        /// the action. In journal view with nothing selected, the caller's row is kept. It always
        /// returns true; errors are reported.
        /// </summary>
        public override bool ProcessMenuClick(WMDMMenuItem mi, DataRow drLine)
        {
            try
            { 
      
                if (mi.Custom1.Equals("Choose Bin", StringComparison.InvariantCultureIgnoreCase))
                {
                    ChooseBinInCurrentLocation();
                }
                else if (mi.Custom1.Equals("Change Variant", StringComparison.InvariantCultureIgnoreCase))
                {
                    changeVariant();
                }
                else if (mi.Custom1.Equals("Remove", StringComparison.InvariantCultureIgnoreCase))
                {
                    removeConsumptionLine();
                }
                else if (mi.Custom1.Equals("Post", StringComparison.InvariantCultureIgnoreCase))
                {
                    postConsumption();
                }

                //refresh the line
                if (!m_bShowBOM)
                {
                    ListViewItem lvi = ListViewHelpers.GetSelectedItem(lvJournalLines);
                    if (lvi != null && lvi.Tag is DataRow)
                    {
                        drLine = lvi.Tag as DataRow;
                    }
                }
                else
                {
                    //Change this to the BOM
                    drLine = DataGridManager.GetSelectedRow(dgBOM); 
                }
                // The base class handles the menu items this form does not handle itself.
                base.ProcessMenuClick(mi, drLine);
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex, Loggy.Log);
            }
            return true;
        }

 

        #region Default Quantity Method Overrides
        // No base quantity

        public decimal getBarcodeQuantity(ItemBarcode itemBarcode)
        {
            // The quantity carried by the barcode, or 0 for a null barcode; used by
            // QuantityDefaultsToBarcodeQuantity.
            decimal barcodeQuantity = 0;

            if (itemBarcode != null)
            {
                barcodeQuantity = itemBarcode.BarcodeQuantity;
            }

            return barcodeQuantity;
        }

        public decimal getBarcodeBinQty(ItemBarcode itemBarcode)
        {
            // The barcode's bin quantity, or 0 for a null barcode; used by
            // QuantityDefaultsToBinContentsQuantity.
            decimal binQuantity = 0;

            if (itemBarcode != null)
            {
                binQuantity = itemBarcode.BinQuantity;
            }

            return binQuantity;
        }

        public decimal getConsLineQuantity(DataRow row, string itemNumber, string toUOM)
        {
            // Returns the row's quantity expressed in toUOM, or 0 for a null row. It converts only
            // when both UOMs are non-empty, they differ and the quantity is non-zero. Example: a
            // row of 2 in BOX with toUOM PCS is converted through ItemUnitOfMeasureManagement,
            // while the same UOM or an empty toUOM returns 2 unchanged.
            decimal lineQuantity = 0;

            if (row != null)
            {
                lineQuantity = row.GetQuantity();

                //Convert the UOM of the remaining quantity to align with the UOM of the various different item tracking forms
                string fromUOM = row.GetUOM();
                if (fromUOM != "" && toUOM != "" && fromUOM != toUOM && lineQuantity != 0)
                {
                    lineQuantity = ItemUnitOfMeasureManagement.ConvertUnitOfMeasureWithNAV(itemNumber, lineQuantity, fromUOM, toUOM);
                }
            }

            return lineQuantity;
        }

        #endregion Default Quantity Method Overrides


        /// <summary>
        /// figure out the default quantity based on configuration and existing scanned barcode information.
        /// We are updating the dialogs for the default value that is set.
        /// </summary>
        /// <param name="quantityFormDefaultValue">Configured default quantity behavior</param>
        /// <returns>A decimal that is the default quantity to scan</returns>
        public override decimal GetDefaultQuantityForScan(QuantityFormDefaultValues quantityFormDefaultValue,
                                                            ItemBarcode itemBarcode,
                                                            DataRow row,
                                                            string defaultUOM)
        {

            // Item, variant, lot and serial come from the barcode and stay empty for a null
            // barcode; together with the current bin they are only used by
            // QuantityDefaultsToConfiguredLotSerial.
            decimal def_quantity = 0;
            string sItemNumber = string.Empty;
            string sVariant = string.Empty;
            string sLot = string.Empty;
            string sSerial = string.Empty;

            if (itemBarcode != null)
            {
                sItemNumber = itemBarcode.ItemNumber;
                sVariant = itemBarcode.VariantCode;
                sLot = itemBarcode.LotNumber;
                sSerial = itemBarcode.SerialNumber;
            }

            string sBin = string.Empty;
            if (this.CurrentBinBarcode != null)
            {
                sBin = this.CurrentBinBarcode.BinNumber;
            }

            // A null quantityFormDefaultValue is treated as QuantityDefaultsToOne.
            ScanQuantityBehavior scanQuantityBehavior = ScanQuantityBehavior.QuantityDefaultsToOne;

            if (quantityFormDefaultValue == null)
            {
                scanQuantityBehavior = ScanQuantityBehavior.QuantityDefaultsToOne;
            }
            else
            {
                scanQuantityBehavior = quantityFormDefaultValue.ScanQuantityBehavior;
            }

            switch (scanQuantityBehavior)
            {
                case ScanQuantityBehavior.NoQuantity:
                    def_quantity = 0;
                    break;
               case ScanQuantityBehavior.QuantityDefaultsToOne:
                    def_quantity = 1;
                    break;
                // In this form, QuantityDefaultsToCardCode takes the remaining BOM quantity
                // computed by getComsumptionRemainingQuantity.
                case ScanQuantityBehavior.QuantityDefaultsToCardCode:
                    def_quantity = getComsumptionRemainingQuantity(itemBarcode);
                    break;
                case ScanQuantityBehavior.QuantityDefaultsToBarcodeQuantity:
                    def_quantity = getBarcodeQuantity(itemBarcode);
                    break;
                case ScanQuantityBehavior.QuantityDefaultsToBinContentsQuantity:
                    def_quantity = getBarcodeBinQty(itemBarcode);
                    break;
                case ScanQuantityBehavior.QuantityDefaultsToOneAlways:
                    def_quantity = 1;
                    break;
                case ScanQuantityBehavior.QuantityDefaultsToConfiguredLotSerial:
                    // Uses the current bin and the default UOM passed in.
                    def_quantity = GetLotSerialQtyByUOM(sItemNumber, sSerial, sLot, sVariant, sBin, defaultUOM);
                    break;
                case ScanQuantityBehavior.QuantityDefaultsToConsumptionLine:
                    // Gives 0 when row is null, as it is for item scans.
                    def_quantity = getConsLineQuantity(row, sItemNumber, defaultUOM);
                    break;
                // Any other behavior leaves the default at 0.
                default:
                    break;
            }

            return def_quantity;
        }

        private decimal getComsumptionRemainingQuantity(ItemBarcode itemBarcode)
        {
            // Finds the first BOM line with the same item number (any variant or bin), which also
            // moves the grid selection, and returns 0 when there is none. With EnforceQuantity, or
            // no lot on the barcode, the result is remaining minus used, e.g. remaining 10 and
            // used 4 give 6. Otherwise it is the lot's quantity in the bin, taking the line's bin
            // or the current bin when the line has none, with the line's variant and UOM.
            decimal consumption_remaining_qty = 0;

            if (itemBarcode != null)
            {
                //try to find the consumed item in the BOM to get all the default values we need
                DataRow drFoundItemInBOM = tryFindItemInTheBom(itemBarcode.ItemNumber);

                if (drFoundItemInBOM != null)
                {
                    ProductionEnforceBOMOptions enforceOption = getEnforceBOMOption();

                    // Any option other than EnforceQuantity falls through to the lot-in-bin
                    // quantity only when the barcode carries a lot.
                    if (enforceOption == ProductionEnforceBOMOptions.EnforceQuantity || string.IsNullOrEmpty(itemBarcode.LotNumber))
                    {
                        decimal remaining_qty = drFoundItemInBOM.GetRemainingQuantity();
                        decimal used_qty = drFoundItemInBOM.GetUsedQuantity();
                        consumption_remaining_qty = remaining_qty - used_qty;
                    }
                    else
                    {
                        string uom = drFoundItemInBOM.GetUOM();
                        string bin = drFoundItemInBOM.GetBin();
                        if (string.IsNullOrEmpty(bin) && this.CurrentBinBarcode != null)
                        {
                            bin = this.CurrentBinBarcode.BinNumber;
                        }
                        string variant = drFoundItemInBOM.GetVariant();

                        consumption_remaining_qty = GetLotQuantityInTheBin(bin, itemBarcode.ItemNumber, 
                                                                            variant, itemBarcode.LotNumber, uom);
                    }


                }
            }

            return consumption_remaining_qty;
        }


        /// <summary>
        /// Will select the first row in the grid that matches the item number.
        /// </summary>
        /// <param name="itemNoToFind"></param>
        /// <returns></returns>
        private DataRow tryFindItemInTheBom(string itemNoToFind)
        {
            // Matches the item number only, case-insensitively, ignoring variant and bin. The
            // first match is selected in dgBOM and returned; the result is null when nothing
            // matches or the BOM has not been loaded.
            DataRow returnRow = null;

            if (dataSetForBOM != null && dataSetForBOM.LineTable != null)
            {
                foreach (DataRow dr in dataSetForBOM.LineTable.Rows)
                {
                    string sItemNumber = dr.GetItem();
         
                    if (sItemNumber.Equals(itemNoToFind, StringComparison.InvariantCultureIgnoreCase))
                    {
                        DataGridManager.SelectRow(dgBOM, dr);
                        returnRow = dr;
                        break;
                    }
                }
            }
            return returnRow;
        }

        /// <summary>
        /// Will look for a line that matches the item number, variant, bin number if specified.
        /// </summary>
        /// <param name="itemBarcode"></param>
        /// <param name="binCode"></param>
        private DataRow tryFindItemInTheBom(ItemBarcode itemBarcode, string binCode)
        {
            // Two passes over the components. Both require item and variant to match
            // case-insensitively and the bin to match, with binCode "" matching any bin; the first
            // pass also requires "Remaining Quantity" minus "Used" above zero. Example: line A
            // (remaining 5, used 5) and line B (remaining 3, used 0) for the same item choose B;
            // if both are fully used, A is chosen. The chosen row is also selected in dgBOM.
            DataRow returnRow = null;

            if (dataSetForBOM != null && dataSetForBOM.LineTable != null)
            {
                //fist try to find a match with remaining quantity
                foreach (DataRow dr in dataSetForBOM.LineTable.Rows)
                {
                    string sItemNumber = dr.GetItem();
                    string sItemVariant = dr.GetVariant();
                    string sDrBinCode = dr.GetBin();
                    decimal decRemaining = dr.GetDecimalValue("Remaining Quantity") - dr.GetDecimalValue("Used");

                    if (sItemNumber.Equals(itemBarcode.ItemNumber, StringComparison.InvariantCultureIgnoreCase) &&
                        sItemVariant.Equals(itemBarcode.VariantCode, StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (sDrBinCode.Equals(binCode, StringComparison.InvariantCultureIgnoreCase) || binCode == "")
                        {
                            if (decRemaining > 0)
                            {
                                DataGridManager.SelectRow(dgBOM, dr);
                                returnRow = dr;
                                break;
                            }
                        }
                    }
                }

                //if we don't find a row with remaining quantity, then take the first matching line.
                if (returnRow == null)
                {
                    foreach (DataRow dr in dataSetForBOM.LineTable.Rows)
                    {
                        string sItemNumber = dr.GetItem();
                        string sItemVariant = dr.GetVariant();
                        string sDrBinCode = dr.GetBin();

                        if (sItemNumber.Equals(itemBarcode.ItemNumber, StringComparison.InvariantCultureIgnoreCase) &&
                            sItemVariant.Equals(itemBarcode.VariantCode, StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (sDrBinCode.Equals(binCode, StringComparison.InvariantCultureIgnoreCase) || binCode == "")
                            {
                                    DataGridManager.SelectRow(dgBOM, dr);
                                    returnRow = dr;
                                    break;
                            }
                        }
                    }
                }
            }
            return returnRow;
        }

        private ProductionEnforceBOMOptions getEnforceBOMOption()
        {
            // The "enforce_bom" integer is cast straight to the enum, with 0 when the key is
            // absent.
            return (ProductionEnforceBOMOptions)ConfigManager.Instance.GetValueAsInt("enforce_bom", 0);
        }


		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit dispose; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion
		

		#region Windows Form Designer generated code

        /// <summary>
        /// Builds the controls with their layout taken from the form's resource file and wires the
        /// events: list selection to setButtonEnabledStates, the view button to llblViewBOM_Click,
        /// the grid's current-cell change to the description label, and both controls' key events
        /// to the shared handlers. The sample list item added here is removed when
        /// displayConsumptionView clears the list.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmConsumptionJournal));
            System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
            this.sbStatusBar = new System.Windows.Forms.StatusBar();
            this.pnlConsumption = new System.Windows.Forms.Panel();
            this.lvJournalLines = new System.Windows.Forms.ListView();
            this.colItemNumber = new System.Windows.Forms.ColumnHeader();
            this.colQty = new System.Windows.Forms.ColumnHeader();
            this.colHeat = new System.Windows.Forms.ColumnHeader();
            this.pnlBOM = new System.Windows.Forms.Panel();
            this.dgBOM = new System.Windows.Forms.DataGrid();
            this.pnlBOMDetails = new System.Windows.Forms.Panel();
            this.lblBOMItemDescription = new System.Windows.Forms.Label();
            this.pnlNoShowAllView = new System.Windows.Forms.Panel();
            this.lblNoShowAll = new System.Windows.Forms.Label();
            this.pnlViews = new System.Windows.Forms.Panel();
            this.btnViewBOM = new System.Windows.Forms.Button();
            this.lblActiveTargetNumber = new System.Windows.Forms.Label();
            this.pnlConsumption.SuspendLayout();
            this.pnlBOM.SuspendLayout();
            this.pnlBOMDetails.SuspendLayout();
            this.pnlNoShowAllView.SuspendLayout();
            this.pnlViews.SuspendLayout();
            this.SuspendLayout();
            // 
            // sbStatusBar
            // 
            resources.ApplyResources(this.sbStatusBar, "sbStatusBar");
            this.sbStatusBar.Name = "sbStatusBar";
            // 
            // pnlConsumption
            // 
            resources.ApplyResources(this.pnlConsumption, "pnlConsumption");
            this.pnlConsumption.Controls.Add(this.lvJournalLines);
            this.pnlConsumption.Name = "pnlConsumption";
            // 
            // lvJournalLines
            // 
            resources.ApplyResources(this.lvJournalLines, "lvJournalLines");
            this.lvJournalLines.Columns.Add(this.colItemNumber);
            this.lvJournalLines.Columns.Add(this.colQty);
            this.lvJournalLines.Columns.Add(this.colHeat);
            this.lvJournalLines.FullRowSelect = true;
            resources.ApplyResources(listViewItem2, "listViewItem2");
            listViewItem2.Text = resources.GetString("lvJournalLines.Items");
            listViewItem2.SubItems.Add(resources.GetString("lvJournalLines.Items1"));
            listViewItem2.SubItems.Add(resources.GetString("lvJournalLines.Items2"));
            this.lvJournalLines.Items.Add(listViewItem2);
            this.lvJournalLines.Name = "lvJournalLines";
            this.lvJournalLines.View = System.Windows.Forms.View.Details;
            this.lvJournalLines.SelectedIndexChanged += new System.EventHandler(this.lvJournalLines_SelectedIndexChanged);
            this.lvJournalLines.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.lvJournalLines_KeyPress);
            this.lvJournalLines.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lvJournalLines_KeyDown);
            // 
            // colItemNumber
            // 
            resources.ApplyResources(this.colItemNumber, "colItemNumber");
            // 
            // colQty
            // 
            resources.ApplyResources(this.colQty, "colQty");
            // 
            // colHeat
            // 
            resources.ApplyResources(this.colHeat, "colHeat");
            // 
            // pnlBOM
            // 
            resources.ApplyResources(this.pnlBOM, "pnlBOM");
            this.pnlBOM.Controls.Add(this.dgBOM);
            this.pnlBOM.Controls.Add(this.pnlBOMDetails);
            this.pnlBOM.Name = "pnlBOM";
            // 
            // dgBOM
            // 
            resources.ApplyResources(this.dgBOM, "dgBOM");
            this.dgBOM.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dgBOM.Name = "dgBOM";
            this.dgBOM.RowHeadersVisible = false;
            this.dgBOM.CurrentCellChanged += new System.EventHandler(this.dgBOM_CurrentCellChanged);
            this.dgBOM.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.dgBOM_KeyPress);
            this.dgBOM.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgBOM_KeyDown);
            // 
            // pnlBOMDetails
            // 
            resources.ApplyResources(this.pnlBOMDetails, "pnlBOMDetails");
            this.pnlBOMDetails.Controls.Add(this.lblBOMItemDescription);
            this.pnlBOMDetails.Name = "pnlBOMDetails";
            // 
            // lblBOMItemDescription
            // 
            resources.ApplyResources(this.lblBOMItemDescription, "lblBOMItemDescription");
            this.lblBOMItemDescription.Name = "lblBOMItemDescription";
            // 
            // pnlNoShowAllView
            // 
            resources.ApplyResources(this.pnlNoShowAllView, "pnlNoShowAllView");
            this.pnlNoShowAllView.Controls.Add(this.lblNoShowAll);
            this.pnlNoShowAllView.Name = "pnlNoShowAllView";
            // 
            // lblNoShowAll
            // 
            resources.ApplyResources(this.lblNoShowAll, "lblNoShowAll");
            this.lblNoShowAll.Name = "lblNoShowAll";
            // 
            // pnlViews
            // 
            resources.ApplyResources(this.pnlViews, "pnlViews");
            this.pnlViews.Controls.Add(this.btnViewBOM);
            this.pnlViews.Name = "pnlViews";
            // 
            // btnViewBOM
            // 
            resources.ApplyResources(this.btnViewBOM, "btnViewBOM");
            this.btnViewBOM.Name = "btnViewBOM";
            this.btnViewBOM.Click += new System.EventHandler(this.llblViewBOM_Click);
            // 
            // lblActiveTargetNumber
            // 
            resources.ApplyResources(this.lblActiveTargetNumber, "lblActiveTargetNumber");
            this.lblActiveTargetNumber.Name = "lblActiveTargetNumber";
            // 
            // frmConsumptionJournal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pnlNoShowAllView);
            this.Controls.Add(this.pnlBOM);
            this.Controls.Add(this.pnlConsumption);
            this.Controls.Add(this.pnlViews);
            this.Controls.Add(this.sbStatusBar);
            this.Controls.Add(this.lblActiveTargetNumber);
            this.Name = "frmConsumptionJournal";
            this.pnlConsumption.ResumeLayout(false);
            this.pnlBOM.ResumeLayout(false);
            this.pnlBOMDetails.ResumeLayout(false);
            this.pnlNoShowAllView.ResumeLayout(false);
            this.pnlViews.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		#endregion
	}
}
