/*
 * Shows one warehouse activity document (picking, moving or putting away) and switches it between
 * a "take" view and a "place" view. A subclass builds its controls and hands them over through
 * InitWarehouseActivityForm, and a WarehouseActivityController does the loading and quantity
 * changes. UpdateDisplay drives each refresh: it clears the labels, filters the binding source on
 * ConfigurationMode.ShowTakes, selects a row, then calls OnRowSelect, SetEnabledStates,
 * UpdateStatusBar and UpdateTotalQtyRemaining in that order. ShowTakes also decides which action
 * types the line search and the remaining-quantity sum use. The source document code read from
 * each row picks both the caption shown and the tracking-code field checked for serial and lot
 * numbers.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.MenuManagement;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// Summary description for WarehouseActivityBaseForm.	
	/// </summary>
	public class WarehouseActivityBaseForm : WMDMStandardFormBase
	{
		public System.Windows.Forms.BindingSource _bindingSource1;
		protected System.Windows.Forms.Label _lblSourceDocKey;
		protected System.Windows.Forms.Label _lblSourceDocument;
		protected System.Windows.Forms.Label _lblViewState;
        protected System.Windows.Forms.Label _llblChangeView;
        /// <summary>
        /// Never assigned in this class. UpdateDisplay, SetEnabledStates, UpdateTotalQtyRemaining
        /// and GetExtraConditionToFindMatchingLine read it without a null check, so it must be set
        /// before they run; only getBinHandlingOption allows null.
        /// </summary>
        public WarehouseActivityModeConfiguration ConfigurationMode
        {
            get;
            set;
        }

		public WarehouseActivityBaseForm():base()
		{
            // The controller gets this form, and later quantity changes and closing go through it.
            this.Controller = new WarehouseActivityController(this);
        }

		/// <summary>
		/// Must run before any display method, because the label fields and _bindingSource1 used by
		/// those methods are only set here. The same BindingSource goes both to the base property
		/// and to _bindingSource1.
		/// </summary>
		public void InitWarehouseActivityForm(Common.Extensibility.ILineDetailsControl lineDetails, Common.Extensibility.DynamicHeaderControl headerControl, StatusBar statusBar,
			Label lblSourceDocKey, Label lblSourceDocument, Label lblViewState, Label llblChangeView, BindingSource bindingSource1,
			Common.Extensibility.RemainingQuantityControl quantityRemainingControl)
		{
	        this.LineDetailsControl = lineDetails;
            this.StatusBar = statusBar;
            this.HeaderDetailsControl = headerControl;
            this.RemainingQuantityControl = quantityRemainingControl;
            this.BindingSource = bindingSource1;

            _lblSourceDocKey = lblSourceDocKey;
			_lblSourceDocument = lblSourceDocument;
            _lblViewState = lblViewState;
            _llblChangeView = llblChangeView;
            _bindingSource1 = bindingSource1;

            // Starts with completed lines visible: UpdateDisplay adds the "[Qty. Outstanding]>0"
            // clause only when this is true.
            HideCompleted = false;
          
            // Maps the column names of this document's line table to the generic line fields used
            // elsewhere.
            Common.Extensibility.CommonLineFields cf = new Common.Extensibility.CommonLineFields();
            cf.LineNumberColumn = "Line No.";
            cf.TotalQuantityColumn = "Quantity";
            cf.QuantityToProcessColumn = "Qty. to Handle";
            cf.QuantityAllReadyProcessedColumn = "Qty. Handled";
            this.CommonFields = cf;

        }

		/// <summary>
		/// The cast needs the sender to be a WMDMMenuItem. Only the five warehouse menu apps are
		/// forwarded, together with the selected row, which may be null; any other menu app is
		/// ignored.
		/// </summary>
		public void onMenuClick(object sender, EventArgs e)
		{
			WMDMMenuItem mi = (WMDMMenuItem)sender;
			switch (mi.MenuApp)
			{
				case MenuForm.WarehousePicking:
                case MenuForm.WarehouseMovement:
                case MenuForm.WarehouseReceiving:
                case MenuForm.WarehouseShipment:
                case MenuForm.WarehousePutaway:
					DataRow currentRow = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
					ProcessMenuClick(mi, currentRow);
					break;
				default:
					break;
			}
		}

		public override void UpdateDetailView()
		{			
			base.UpdateDetailView();
			// Cleared first, so the source number stays blank when no row is selected; the key
			// caption then keeps its earlier text.
			_lblSourceDocument.Text = "";
			DataRow row = DataGridManager.GetSelectedRow(this.DocumentDataGrid);
			if (row != null)
			{
				int sourceDoc = GetSourceDocument(row);
				// An unmatched code, through default, leaves the key caption as it was. Inbound
				// and outbound transfers share one caption.
				switch (sourceDoc)
				{
					case (int)SourceDocumentType.Unknown:
						_lblSourceDocKey.Text = "";
						break;
					case (int)SourceDocumentType.SalesOrder:
						_lblSourceDocKey.Text = resn.whse_act_10;
						break;
					case (int)SourceDocumentType.SalesReturnOrder:
						_lblSourceDocKey.Text = resn.whse_act_11;
						break;
					case (int)SourceDocumentType.PurchaseOrder:
						_lblSourceDocKey.Text = resn.whse_act_12;
						break;
					case (int)SourceDocumentType.PurchaseReturnOrder:
						_lblSourceDocKey.Text = resn.whse_act_13;
						break;
					case (int)SourceDocumentType.InboundTransfer:
						_lblSourceDocKey.Text = resn.whse_act_14;
						break;
					case (int)SourceDocumentType.OutboundTransfer:
						_lblSourceDocKey.Text = resn.whse_act_14;
						break;
					case (int)SourceDocumentType.ProductionConsumption:
						_lblSourceDocKey.Text = resn.whse_act_15;
						break;
					case (int)SourceDocumentType.ProductionOutput:
						_lblSourceDocKey.Text = resn.whse_act_16;
						break;
					case 18:
						_lblSourceDocKey.Text = resn.service_order;
						break;
					default:
						break;
				}
                // Convert.ToString turns DBNull into an empty string, so a missing source number
                // shows as blank.
                _lblSourceDocument.Text = Convert.ToString(row["Source No."]);
			}
		}

        /// <summary>
        /// The change-view link is enabled only when a document is loaded and its activity type is
        /// neither PickNoRouting nor PutAwayNoRouting.
        /// </summary>
        protected override void SetEnabledStates()
        {
            base.SetEnabledStates();
            _llblChangeView.Enabled = (DataSetFromNav != null);

            if (DataSetFromNav != null)
            {
                if (ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.PickNoRouting || ConfigurationMode.CurrentActivityType == ActivityBarcode.ActivityType.PutAwayNoRouting)
                {
                    _llblChangeView.Enabled = false;
                }
            }
        }

		/// <summary>
		/// Each later rule overwrites the text, so a license plate message beats the bin message,
		/// which beats the default text. Example: with mandatory bins, bins required and no bin
		/// scanned, the bar asks for a bin scan unless LicensePlateAddTo is set.
		/// </summary>
		public override void UpdateStatusBar()
		{
			StatusBar.Text = resn.whse_act_17;
			BinHandlingOptions binmode=getBinHandlingOption();
            if (binmode == BinHandlingOptions.MandatoryBins && BinsAreRequired)
            {
                if (CurrentBinBarcode != null)
                {
                    StatusBar.Text = string.Format(resn.common_current_bin, CurrentBinBarcode.BinNumber);
                }
                else
                {
                    StatusBar.Text = resn.common_bin_scan;
                }
            }
            if (LicensePlateAddTo != null)
            {
                StatusBar.Text = string.Format(resn.lp_1, LicensePlateAddTo.LicenseNumber);
            }
        }


        /// <summary>
        /// Returns MandatoryBins when no configuration is set. Otherwise the take or place option
        /// is used, following the current view.
        /// </summary>
        private BinHandlingOptions getBinHandlingOption()
        {
            BinHandlingOptions binmode = BinHandlingOptions.MandatoryBins;
            if(this.ConfigurationMode != null)
            {
                if (this.ConfigurationMode.ShowTakes)
                {
                    binmode = this.ConfigurationMode.TakeModeBinHandlingOption;
                }
                else
                {
                    binmode = this.ConfigurationMode.PlaceModeBinHandlingOption;
                }
            }
            return binmode;
        }

		/// <summary>
		/// Skipped in the designer. A failure goes to the shared exception handler instead of
		/// propagating, and the grid is refocused only after a successful change.
		/// </summary>
		public void WarehouseActivityChangeQuantityHandler()
		{
			if(IsDesignTime)
			{
				return;
			}

            try
            {
                this.Controller.ChangeQuantityOnSelectedLine();
                this.DocumentDataGrid.Focus();
            }
            catch (Exception ex)
            {
                ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
		}

		/// <summary>
		/// Sums over every row of the line table, not only the filtered binding view, so
		/// HideCompleted does not change the total. When DataSetFromNav is null, the message still
		/// shows 0.
		/// </summary>
		public override void UpdateTotalQtyRemaining()
		{
			if(RemainingQuantityControl != null)
			{
				decimal qtyRemaining = 0;
                if (DataSetFromNav != null)
                {
                    foreach (DataRow row in DataSetFromNav.LineTable.Rows)
                    {
                        int actionType = GetActionType(row);
                        // The take view counts action types below Place, and the place view counts
                        // only Place.
                        if ((actionType < (int)WhseActionType.Place && ConfigurationMode.ShowTakes) ||
                            (actionType == (int)WhseActionType.Place && !ConfigurationMode.ShowTakes))
                        {
                            decimal totalQuantity, totalQuantityToProcess, totalQuantityOutstanding;
                            getQuantitiesFromRow(row, out totalQuantity, out totalQuantityToProcess, out totalQuantityOutstanding);
                            // Example: Quantity 10, to-process 3 and outstanding 5 add 10 - (3 +
                            // 5) = 2 to the total.
                            qtyRemaining += (totalQuantity - (totalQuantityToProcess + totalQuantityOutstanding));
                        }
                    }
                }
				RemainingQuantityControl.SetMessage(string.Format(totalRemainingMessage, qtyRemaining));
			}
		}
		/// <summary>
		/// The row's own serial flag decides first. When it is false, the tracking-code field is
		/// picked by source document. An unmatched code keeps false, and GetSourceDocument can
		/// throw FormatException.
		/// </summary>
		public override bool requiresSerialNumbers(DataRow row)
		{
			bool snrequired = NavTable.GetIsSerialSpecificTracking(row);
            // If serial number is not defined at group code, get defined at item tracking code
			if (snrequired == false)
			{
				int sourceDoc = GetSourceDocument(row);
				switch (sourceDoc)
				{
					case (int)SourceDocumentType.SalesOrder:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Sales Outbound Tracking");
						break;
					case (int)SourceDocumentType.PurchaseOrder:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Purchase Inbound Tracking");
						break;
					case (int)SourceDocumentType.PurchaseReturnOrder:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Purchase Outbound Tracking");
						break;
					case (int)SourceDocumentType.InboundTransfer:
					case (int)SourceDocumentType.OutboundTransfer:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Transfer Tracking");
						break;
					case (int)SourceDocumentType.ProductionConsumption:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Manuf. Outbound Tracking");
						break;
					case (int)SourceDocumentType.ProductionOutput:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Manuf. Inbound Tracking");
						break;
					case 18:
						snrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Sales Outbound Tracking");
						break;
					default:
						break;
				}
			}

			return snrequired;
		}

		/// <summary>
		/// Parses the "Source Document" column as text with the invariant culture. DBNull becomes
		/// an empty string, which fails to parse and is rethrown as a FormatException that names
		/// the value. An out-of-range number throws OverflowException, which is not caught.
		/// </summary>
		static public int GetSourceDocument(DataRow row)
		{
			int sourceDocument = 0;
			try
			{
                sourceDocument = Convert.ToInt32(Convert.ToString(row["Source Document"]), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch(FormatException ex)
			{
				throw new FormatException(string.Format("Invalid source Document [{0}]", row["Source Document"]), ex);
			}
			return sourceDocument;
		}

		/// <summary>
		/// Works like GetSourceDocument, but on the "Action Type" column.
		/// </summary>
		static public int GetActionType(DataRow row)
		{
			int iActionType = 0;
			try
			{
				iActionType = Convert.ToInt32((row["Action Type"]).ToString(), System.Globalization.CultureInfo.InvariantCulture);
			}
			catch(FormatException ex)
			{
				throw new FormatException(string.Format("Invalid action type [{0}]", row["Action Type"]), ex);
			}
			return iActionType;
		}

		/// <summary>
		/// Mirrors requiresSerialNumbers, but uses the lot flag and the lot tracking-code fields.
		/// </summary>
		public override bool requirelotNumbers(DataRow row)
		{
			bool lotrequired = NavTable.GetIsLotSpecificTracking(row);
            // If lot number is not defined at group code, get defined at item tracking code
			if(lotrequired==false)
			{
				int sourceDoc = GetSourceDocument(row);
				switch (sourceDoc)
				{
					case (int)SourceDocumentType.SalesOrder:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Sales Outbound Tracking");
						break;
					case (int)SourceDocumentType.PurchaseOrder:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Purchase Inbound Tracking");
						break;
					case (int)SourceDocumentType.PurchaseReturnOrder:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Purchase Outbound Tracking");
						break;
					case (int)SourceDocumentType.InboundTransfer:
					case (int)SourceDocumentType.OutboundTransfer:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Transfer Tracking");
						break;
					case (int)SourceDocumentType.ProductionConsumption:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Manuf. Outbound Tracking");
						break;
					case (int)SourceDocumentType.ProductionOutput:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Manuf. Inbound Tracking");
						break;
					case 18:
						lotrequired = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Sales Outbound Tracking");
						break;
					default:
						break;
				}
			}

			return lotrequired;
		}

		/// <summary>
		/// A negative iLineNumber means "reselect LastSelectedLineNo". Zero, or a line the current
		/// filter hides, selects the first row. When a card view is open, only the card view and
		/// header are refreshed.
		/// </summary>
		public override void UpdateDisplay(int iLineNumber)
		{
            if (CardViewForm != null)
            {
                CardViewForm.UpdateDisplay(iLineNumber);
                this.HeaderDetailsControl.UpdateDisplay();
                return;
            }

            ClearDisplay();
            
            // set the ignore bin flag if this is the controller
            if (this.Controller is WarehouseActivityController)
            {
                (this.Controller as WarehouseActivityController).SetupIgnoreBinFlag();
            }

			// Returns after ClearDisplay, so with no document the labels stay at their cleared
			// defaults.
			if (DataSetFromNav == null)
			{
				return;
			}

			string filter = "";
            
            
			if (this.ConfigurationMode.ShowTakes)
			{
				// Must cover the same action types as GetExtraConditionToFindMatchingLine and
				// UpdateTotalQtyRemaining, or the selected, searched and counted lines would
				// differ.
				filter = "[Action Type] = 0 or [Action Type]=1";
			}
            else
            {
                filter = "[Action Type] = 2";
            }
			if (HideCompleted)
			{
				filter += " and [Qty. Outstanding]>0";
			}
			_bindingSource1.Filter = filter;

            // Any other activity type keeps the previous window title.
            switch (ConfigurationMode.CurrentActivityType)
            {
                case ActivityBarcode.ActivityType.PICK:
                case ActivityBarcode.ActivityType.PickNoRouting:
					this.Text ="Picking";
                    break;
                case ActivityBarcode.ActivityType.Move:
						this.Text ="Moving";
                    break;
                case ActivityBarcode.ActivityType.PutAway:
                case ActivityBarcode.ActivityType.PutAwayNoRouting:
						this.Text ="Putting Away";
                    break;
            }
			this.HeaderDetailsControl.UpdateDisplay();
                                                                      
			_lblViewState.Text = ConfigurationMode.ShowTakes ? resn.whse_act_3 : resn.whse_act_7;
            _llblChangeView.Text = ConfigurationMode.ShowTakes ? resn.whse_act_4 : resn.whse_act_8;
			LineDetailsControl.QuantityCaptionLabel.Text = ConfigurationMode.ShowTakes ? resn.whse_act_5 : resn.whse_act_9;

			// Example: UpdateDisplay(-1) after the view is toggled reselects the last line if it
			// is still visible in the new view; otherwise the first row is selected.
			if (iLineNumber < 0)
			{
				iLineNumber = LastSelectedLineNo;
			}

			if (iLineNumber > 0)
			{
				int position = DataGridManager.GetIndexByLineNumber(_bindingSource1, iLineNumber);
				if (position >= 0)
				{
					DataGridManager.SelectRow(this.DocumentDataGrid, position);
				}
				else
				{
					DataGridManager.SelectFirstRow(this.DocumentDataGrid);
				}
			}
			else
			{
				DataGridManager.SelectFirstRow(this.DocumentDataGrid);
			}

			// Selection comes first, so enabled states, status text and the remaining total are
			// computed for the newly selected row.
			this.OnRowSelect();
            SetEnabledStates();
			UpdateStatusBar();
			UpdateTotalQtyRemaining();
		}

		/// <summary>
		/// Delegates to the controller, which gets the event args and so can cancel the close.
		/// </summary>
		protected void handleClosing(CancelEventArgs e)
		{
			this.Controller.HandleClosing(e);
		}

		/// <summary>
		/// Resets the labels to the take-view captions and the default key caption, whatever view
		/// is active; UpdateDisplay then sets the real captions.
		/// </summary>
		public override void ClearDisplay()
		{
			base.ClearDisplay();

			_lblSourceDocument.Text="";
			_lblViewState.Text=resn.whse_act_3 ;
            _llblChangeView.Text = resn.whse_act_4;
            _lblSourceDocKey.Text = resn.whse_act_6 ;
		}

		/// <summary>
		/// Ignores events already handled. Enter changes the selected line's quantity through the
		/// controller, and Escape closes the form.
		/// </summary>
		protected void WarehouseActivityHandleKeyDown(KeyEventArgs e)
		{
			if (!e.Handled)
			{
                if (e.KeyCode == Keys.Enter)
				{
					this.Controller.ChangeQuantityOnSelectedLine();
					return;
				}
                else if (e.KeyCode == Keys.Escape)
                {
                    this.Close();
                }
			}
		}


        /// <summary>
        /// Selects the whole row of the current cell before notifying. A failure here is only
        /// logged, not shown to the user.
        /// </summary>
        protected void WarehouseActivityCurrentCellChangedHandler()
        {
            if (IsDesignTime)
            {
                return;
            }

            try
            {
                this.DocumentDataGrid.Select(this.DocumentDataGrid.CurrentRowIndex);
                this.OnRowSelect();
            }
            catch (Exception ex)
            {
                Loggy.LogError(ex);
            }
        }

		/// <summary>
		/// Appended to a line search so that it only matches lines of the current view; here the
		/// action types are compared as quoted strings.
		/// </summary>
		public override string GetExtraConditionToFindMatchingLine()
		{
			string cond = string.Empty;
			if (ConfigurationMode.ShowTakes)
			{
				cond = " AND ([Action Type]='0' OR [Action Type]='1')";
			}
			else
			{
				cond = " AND [Action Type]='2'";
			}

			return cond;
		}
 	
	}
}
