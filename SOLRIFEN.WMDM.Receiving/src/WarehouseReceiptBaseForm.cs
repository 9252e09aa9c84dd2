using System;
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Resources;
using System.Data;


namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// The base class used for receiving purchase orders, sales orders and transfer orders
    /// </summary>
    public class WarehouseReceiptBaseForm : WMDMStandardFormBase
    {
        /// <summary>
        /// Values are compared with the integer in a line's "Source Document" column. Numbers not
        /// listed here, such as 2 or 3, still cast without error but match no case below.
        /// </summary>
        protected enum SOURCE_DOCUMENT
        {
            NONE = 0,
            SALE_ORDER = 1,
            SALES_RETURN_ORDER = 4,
            PURCHASE_ORDER = 5,
            PURCHASE_RETURN = 8,
            INBOUND_TRANSFER = 9
        }

        #region Private variables
        protected System.Windows.Forms.Label _lblSourceDocument;
        protected System.Windows.Forms.Label _lblSourceDocKey;
        private string m_sBlankVendorShipNum = resn.common_click_here_to_set;
        #endregion

        #region Constructors
        public WarehouseReceiptBaseForm()
        {
            // The controller is created here, so a derived constructor that chains to this one can
            // call Controller.InitForm.
            Controller = new WarehouseReceiptController(this);
        }
		#endregion

        // Initialising
        /// <summary>
        /// Opens the form and sets all the common fields 
        /// </summary>
        /// <param name="lineDetails"></param>
        /// <param name="lblSourceDocument"></param>
        /// <param name="remainingQuantity"></param>
        /// <param name="headerDetails"></param>
        /// <param name="lblSourceDocKey"></param>
        /// <param name="statusBar"></param>
        /// <param name="bindingSource"></param>
		public void InitReceiveBaseForm( ILineDetailsControl lineDetails
                                       , System.Windows.Forms.Label lblSourceDocument
                                       , RemainingQuantityControl remainingQuantity
                                       , IHeaderDetailsControl headerDetails
                                       , System.Windows.Forms.Label lblSourceDocKey
                                       , StatusBar statusBar
                                       , BindingSource bindingSource)
		{
			// These names must match the line table's column headers exactly. The warehouse
			// receipt table uses "Qty. Received", while the purchase form uses "Quantity
			// Received".
			CommonLineFields commonFields = new CommonLineFields();
            commonFields.LineNumberColumn = "Line No.";
            commonFields.TotalQuantityColumn = "Quantity";
            commonFields.QuantityToProcessColumn = "Qty. To Receive";
            commonFields.QuantityAllReadyProcessedColumn = "Qty. Received";

            this.CommonFields = commonFields;

            this.StatusBar = statusBar;
            this.RemainingQuantityControl = remainingQuantity;

            this.HeaderDetailsControl = headerDetails;
            this.LineDetailsControl = lineDetails;

            this.LineDetailsControl.QuantityCaptionLabel.Text = "Qty. To Receive:";

            // These labels are reassigned on every row change in UpdateDetailView, so they must be
            // set before the first row is selected.
            _lblSourceDocument = lblSourceDocument; // vendor ship num
            _lblSourceDocKey = lblSourceDocKey; // receipt num

            BindingSource = bindingSource;


		}

        // Clearing

		/// <summary>
		/// Empty all the labels etc.
		/// </summary>
		public override void ClearDisplay()
		{
			base.ClearDisplay();

			// The document label stays blank until a row is selected and UpdateDetailView fills
			// it.
			_lblSourceDocKey.Text = resn.receive_10; // _("Receipt Number") 
			_lblSourceDocument.Text = "";

		}

		//EventHandling

		/// <summary>
		/// enable all the controls on first load
		/// </summary>
		public override void OnFirstLoad()
		{
            base.SetAllControlStates(true);
		}
		//Other Routines

		/// <summary>
		/// updates the lineDetailView control with details of current row
		/// </summary>
		public override void UpdateDetailView()
		{
			base.UpdateDetailView();

			//change the label
			DataRow row = DataGridManager.GetSelectedRow(DocumentDataGrid);

			// With no selected row the labels keep their previous text.
			if (row != null)
			{
                // In Yes mode the header's document row is used for the source document, and the
                // bottom label shows the receipt value. If the header is not a
                // DynamicHeaderControl or has no document row, neither label is updated.
                UseSourceDocReceivingOption receiveOpt = getUseSourceDocReceivingOption();
                if(receiveOpt==UseSourceDocReceivingOption.Yes)
                {//Show source document
                    if(HeaderDetailsControl!=null && HeaderDetailsControl is DynamicHeaderControl)
                    {
                        SimpleHeaderLabel simpleHeaderLabel=(HeaderDetailsControl as DynamicHeaderControl).GetDocumentNoRow();
                        if(simpleHeaderLabel!=null)
                        {
                            // The header value must be read before SetKeyValue below replaces it
                            // with the source document, or the receipt value is lost.
                            _lblSourceDocument.Text = simpleHeaderLabel.ValueLabelValue; // vendor ship num or whatever mapped in lblControl
                            _lblSourceDocKey.Text = resn.receipt_number;
                            // Here the caption gets ": " with a trailing space, while the other
                            // branch appends ":" only.
                            simpleHeaderLabel.SetKeyValue(Convert.ToString(row["Source Document Caption"] + ": "), Convert.ToString(row["Source No."]));
                            return;
                        }
                    }
                }
                else
                {//Show receipt no.
                    // Any config value other than Yes, including unknown integers, ends up in this
                    // branch.
                    _lblSourceDocument.Text = Convert.ToString(row["Source No."]); // vendor ship num or whatever mapped in lblControl
                    _lblSourceDocKey.Text = Convert.ToString(row["Source Document Caption"] + ":");
                }
			}
		}

        /// <summary>
        /// Routine used to find out if the user needs to scan a lot number depending on 
        /// if the item is lot tracked, or if it's an inbound transfer then does the purchase line
        /// have an item tracking code with a lot specified
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requirelotNumbers(System.Data.DataRow row)
        {
            // The item's own lot flag takes precedence. The tracking code is consulted only when
            // that flag is false, and only for the three source types listed. Sales orders,
            // purchase returns and NONE stay false.
            bool blResult = NavTable.GetIsLotSpecificTracking(row);

            if( blResult == false )
            {
                // The column must hold an integer. A DBNull gives "" and makes Convert.ToInt32
                // throw a FormatException.
                WarehouseReceiptBaseForm.SOURCE_DOCUMENT source = (WarehouseReceiptBaseForm.SOURCE_DOCUMENT)Convert.ToInt32(row["Source Document"].ToString());
                switch(source)
                {
                    case WarehouseReceiptBaseForm.SOURCE_DOCUMENT.PURCHASE_ORDER:
                        blResult = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Purchase Inbound Tracking");
                        break;

                    case WarehouseReceiptBaseForm.SOURCE_DOCUMENT.INBOUND_TRANSFER:
                        blResult = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Transfer Tracking");
                        break;

                    case WarehouseReceiptBaseForm.SOURCE_DOCUMENT.SALES_RETURN_ORDER:
                        blResult = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Sales Inbound Tracking");
                        break;
                }
            }

            return (blResult); 
        }

        /// <summary>
        /// Routine used to find out if the user needs to scan a serial number depending on 
        /// if the item is serial tracked, or if it's an inbound transfer then does the purchase line
        /// have an item tracking code with a serial specified
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requiresSerialNumbers(DataRow row)
        {
            // Same rule as requirelotNumbers, using the serial (SN) tracking fields.
            bool blResult = NavTable.GetIsSerialSpecificTracking(row);

            if( blResult == false )
            {
                WarehouseReceiptBaseForm.SOURCE_DOCUMENT source = (WarehouseReceiptBaseForm.SOURCE_DOCUMENT)Convert.ToInt32(row["Source Document"].ToString());
                switch(source)
                {
                    case WarehouseReceiptBaseForm.SOURCE_DOCUMENT.PURCHASE_ORDER:
                        blResult = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Purchase Inbound Tracking");
                        break;

                    case WarehouseReceiptBaseForm.SOURCE_DOCUMENT.INBOUND_TRANSFER:
                        blResult = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Transfer Tracking");
                        break;

                    case WarehouseReceiptBaseForm.SOURCE_DOCUMENT.SALES_RETURN_ORDER:
                        blResult = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Sales Inbound Tracking");
                        break;
                }
            }

            return (blResult); 
        }

        /// <summary>
        /// Enhanced handling method which understands how to delegate to the correct Item / Lot Tracking screen.
        /// </summary>
        /// <param name="row">The line to process.  Passed as a parameter so that we can be resilient to grid changes.</param>
        public override void ShowItemTrackingForm(DataRow row, bool enforceMaximum, bool showExpected, ExpiryDateOption expiryDateConfig, bool allowAdd, bool allowDelete, bool allowEdit, bool autoCreateLotSerial, decimal defaultQuantity, string defaultUOM)
        {
            // The screen comes from the extensibility manager, so it may be a custom
            // implementation. That is why the type checks below are needed before setting the
            // extra properties.
            IWMDMItemTrackingManagementForm itb = ExtensibilityManager.Instance.GetItemTrackingManagementScreen(this, row, enforceMaximum, showExpected, expiryDateConfig);

            itb.AllowAdd = allowAdd;
            itb.AllowDelete = allowDelete;
            itb.AllowEdit = allowEdit;
            itb.AdditionalParameters = this.FormContext;
            WarehouseReceiptBaseForm.SOURCE_DOCUMENT source = (WarehouseReceiptBaseForm.SOURCE_DOCUMENT)Convert.ToInt32(row["Source Document"].ToString());

            if (source == WarehouseReceiptBaseForm.SOURCE_DOCUMENT.INBOUND_TRANSFER)
            {
                // Inbound transfer is received with no adding/removing tracking ids
                itb.AllowAdd = false;
                itb.AllowDelete = false;
            }
            else
            {
                // The initial value is always overwritten by the lookup below.
                ScanRequiredBehavior defaultScanRequiredBehavior = Common.ScanRequiredBehavior.IGNORE_WMDM_DEFAULT;
                
                // Get the scan behavior that queries the NAV 
                // Need to enforce that we can't add new 
                // tracking ids on screen if we are enforcing scan from batch.
                defaultScanRequiredBehavior = GetDefaultScanRequiredBehavior(NavTable.GetItem(row), NavTable.GetVariant(row), NavTable.GetLot(row),
                                                NavTable.GetSerial(row), NavTable.GetBin(row));

                // Any behaviour other than IGNORE_WMDM_DEFAULT counts as enforced batch scanning.
                // Only AllowAdd is restricted; AllowDelete keeps the caller's value.
                bool enforceScanFromBatch = defaultScanRequiredBehavior != Common.ScanRequiredBehavior.IGNORE_WMDM_DEFAULT;

                itb.AllowAdd = !enforceScanFromBatch;
            }
            
            // The handlers are attached before the dialog opens so that every change made in it
            // reaches this form.
            itb.RemoveReservationEvent += new RemoveReservationEventHandler( this.onRemoveReservation );
            itb.ChangeQuantityEvent += new ChangeQuantityEventHandler( this.onChangeReservationQuantity );
            itb.AddReservationEvent += new AddReservationEventHandler ( this.onAddReservationEntry );

			// The dialog opens only for lot or serial tracked lines. Otherwise the screen is built
			// and then disposed without being shown.
			if ( (itb.SerialTracking == true) || (itb.LotTracking == true) )             
			{
                //if set autoCreateLotSerial to true, when need to scan lot or serial will auto create lot or serial fieldValue If not specified in config
			    if(itb is ItemTrackingForm)
			    {
                    (itb as ItemTrackingForm).AutoCreateLotSerial =autoCreateLotSerial;
			    }

                //Update the UOM to this line's UOM to help determine the roundings (decimals places for Whse/WMDM receiving.)
                if (itb is IWMDMUnitOfMeasureSupport)
                {
                    ((itb as IWMDMUnitOfMeasureSupport).UserUnitOfMeasure) = defaultUOM;
                    ((itb as IWMDMUnitOfMeasureSupport).UserInputQuantity) = defaultQuantity;
                }

				itb.ShowEnvironmentAwareDialog( this );
			}

            // Disposal runs whether or not the dialog was shown, but only for EnvironmentAwareForm
            // implementations.
            if (itb is EnvironmentAwareForm)
            {
                (itb as EnvironmentAwareForm).Dispose();
            }
		}

        /// <summary>
        /// Override getYouHaveAlreadyProcessLotSerialNumbers for receive screen
        /// </summary>
        /// <returns></returns>
        public override string getYouHaveAlreadyProcessedLotSerialNumbers()
        {
            return resn.receive_5;
        }

        /// <summary>
        /// This function is implemented in Receive screen.For Partially Received, hide and show.
        /// </summary>
        /// <returns></returns>
        public override string GetFilterForHideOption()
        {
            // An empty filter is returned when no data is loaded or the column is missing.
            // Otherwise lines with an outstanding quantity of 0, such as 10 ordered and 10
            // received, are hidden.
            string filter = string.Empty;
            string columnName = "Qty. Outstanding";
            if (DataSetFromNav != null && DataSetFromNav.LineTable != null &&
                DataSetFromNav.LineTable.Columns.Contains(columnName))
                filter = "[" + columnName + "]>0";

            return filter;
        }

        public override bool GetNeedToAutoCreateLotSerial()
        {
            // The "gen_ti_rec" setting controls lot and serial auto-creation on receiving screens.
            return ConfigManager.Instance.GetValueAsBool("gen_ti_rec");
        }

        private UseSourceDocReceivingOption getUseSourceDocReceivingOption()
        {
            // A missing setting reads as 0.
            return (UseSourceDocReceivingOption)ConfigManager.Instance.GetValueAsInt("use_source_doc_receiving", 0);
        }
    }
}
