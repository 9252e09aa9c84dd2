/*
 * Holds the shared behaviour of the warehouse shipment forms for square and standard screens. The
 * constructor installs a WarehouseShipmentController. A subclass constructor then calls
 * InitSalesBaseForm to hand over its controls and column names, and only after that calls
 * Controller.InitForm. UpdateDetailView shows the line's source document type and number, either
 * in the header's document-number row or in the two source labels, depending on the
 * "use_source_doc_shipping" setting. The serial and lot checks look first at the item's own
 * tracking flag and then at the tracking code for the line's source document.
 */
using System;
using System.Data;
using System.Windows.Forms;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;




namespace SOLRIFEN.WMDM.Shipping
{
    /// <summary>
    /// Base form for warehouse shipments.
    /// </summary>
    public class WarehouseShipmentBaseForm : WMDMStandardFormBase
    {
        /// <summary>
        /// Label shown as description for document number label.
        /// </summary>
        protected System.Windows.Forms.Label _lblSourceDocKey;

        /// <summary>
        /// Document number form label.
        /// </summary>
        protected System.Windows.Forms.Label _lblSourceDoc;

        

        /// <summary>
        /// Constructor
        /// </summary>
        public WarehouseShipmentBaseForm()
        {
            // The base constructor runs before the subclass constructor body, so Controller
            // already exists when the subclass calls Controller.InitForm.
            Controller = new WarehouseShipmentController(this);
        }

        /// <summary>
        /// Also handle extra header control -- is different from standard behaviour.
        /// </summary>
        public override void UpdateDetailView()
        {
            // The base view is refreshed first, and the source document information is then
            // written over it.
            base.UpdateDetailView();

            // When no row is selected, the base refresh still happens but the source labels are
            // left as they are.
            DataRow aRow = DataGridManager.GetSelectedRow(DocumentDataGrid);

            // Header Sales and Purchase
            if (null != aRow)
            {
                string strAnswerSales = String.Empty;
                
                // A "Source Document" code that has no case here leaves strAnswerSales empty. The
                // labels then show only the source number, and the key label shows just ":".
                switch ( Convert.ToInt32(aRow["Source Document"]) ) 
                {
                    case 1:
                        strAnswerSales = resn.ship_12;
                        break;
                    case 4:
                        strAnswerSales = resn.ship_13;
                        break;	
                    case 5:
                        strAnswerSales = resn.ship_14;
                        break;
                    case 8:
                        strAnswerSales = resn.ship_15;
                        break;
                    case 10:
                        strAnswerSales = resn.ship_16;
                        break;
                }                 

                UseSourceDocShippingOption useSourceDocShipping = getUseSourceDocShippingOption() ;
                
                // The setting is read again on every refresh, so a change to it takes effect on
                // the next row selection.
                if( useSourceDocShipping == UseSourceDocShippingOption.Yes )
                {
                    // Using dynamic header control, update the first row.
                    if ((HeaderDetailsControl != null) && (HeaderDetailsControl is DynamicHeaderControl))
                    {
                        SimpleHeaderLabel documentNoRow = (HeaderDetailsControl as DynamicHeaderControl).GetDocumentNoRow();
                        if (documentNoRow != null)
                        {
                            // The row's current value is copied into _lblSourceDoc before
                            // SetKeyValue overwrites it. The document number moves into the source
                            // labels, and the header row shows the source type and the "Source
                            // No." instead.
                            _lblSourceDoc.Text = documentNoRow.ValueLabelValue;
                            _lblSourceDocKey.Text = resn.shipment_number;
                            documentNoRow.SetKeyValue(strAnswerSales, Convert.ToString(aRow["Source No."]));
                        }
                    }
                }
                else
                {
                    // When the option is not Yes, the header row is left unchanged and the labels
                    // show, for example, the type text followed by ":" and the row's "Source No.".
                    _lblSourceDocKey.Text = strAnswerSales + ":";
                    _lblSourceDoc.Text = Convert.ToString(aRow["Source No."]);
                }
            }
        }

        /// <summary>
        /// Also clear lblSourceDoc..
        /// </summary>
        public override void ClearDisplay()
        {
            base.ClearDisplay();
            // Only the number label is cleared here; the key label keeps its last text.
            _lblSourceDoc.Text = "";
        }

        /// <summary>
        /// Additional initialisation after calling the InitForm from the base class.
        /// </summary>
        /// <param name="statusBar"></param>
        /// <param name="sourceDocumentKey"></param>
        /// <param name="sourceDocument"></param>
        public void InitSalesBaseForm(ILineDetailsControl lineDetails, IHeaderDetailsControl headerDetails, RemainingQuantityControl remainingQuantity,
            StatusBar statusBar, Label sourceDocumentKey, Label sourceDocument,
            BindingSource bindingSource)
        {
            // This must be called before UpdateDetailView or ClearDisplay runs, because both use
            // _lblSourceDoc. lineDetails must not be null, because its caption label is set here.
            HeaderDetailsControl = headerDetails;
            RemainingQuantityControl = remainingQuantity;
            LineDetailsControl = lineDetails;
            LineDetailsControl.QuantityCaptionLabel.Text = resn.shipping_qty_to_ship;
            StatusBar = statusBar;
            _lblSourceDocKey = sourceDocumentKey;
            _lblSourceDoc = sourceDocument;
            BindingSource = bindingSource;

            CommonLineFields TheCommonFields = new CommonLineFields();
            TheCommonFields.LineNumberColumn = "Line No.";
            // These column names differ from the sales order form, which uses "Quantity Shipped"
            // for the processed quantity.
            TheCommonFields.QuantityAllReadyProcessedColumn = "Qty. Shipped";
            TheCommonFields.QuantityToProcessColumn = "Qty. to Ship";
            TheCommonFields.TotalQuantityColumn = "Quantity";
            CommonFields = TheCommonFields;
        }

        /// <summary>
        /// Identifies Serial Controlled Item
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requiresSerialNumbers(DataRow row)
        {
            // When the item is flagged for serial tracking, true is returned at once. Otherwise
            // the tracking code is checked by source document, and code 9 or any unlisted code
            // stays false.
            Boolean bRetVal = (NavTable.GetIsSerialSpecificTracking(row));

            if (false == bRetVal)
            {
                // "Source Document" is turned into a string and then parsed, so a blank or
                // non-numeric value throws a FormatException.
                int iDocument = Convert.ToInt32(row["Source Document"].ToString());
                switch (iDocument)
                {
                    case 9:
                        break;
                    case 1:  //Sales Integration
                        bRetVal = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Sales Outbound Tracking");
                        break;
                    case 8:      //Purchase Integration
                        bRetVal = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Purchase Outbound Tracking");
                        break;
                    case 10:  //Transfer Integration
                        bRetVal = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Transfer Tracking");
                        break;
                }
            }

            return bRetVal;
        }

        /// <summary>
        /// Identifies Lot Controlled Item
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requirelotNumbers(DataRow row)
        {
            // This follows the same rule as requiresSerialNumbers, using the lot flag and the lot
            // tracking codes.
            Boolean bRetVal = (NavTable.GetIsLotSpecificTracking(row));

            if (false == bRetVal)
            {
                int iDocument = Convert.ToInt32(row["Source Document"].ToString());
                switch (iDocument)
                {
                    case 9:
                        break;
                    case 1:  //Sales Integration
                        bRetVal = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Sales Outbound Tracking");
                        break;
                    case 8:      //Purchase Integration
                        bRetVal = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Purchase Outbound Tracking");
                        break;
                    case 10:  //Transfer Integration
                        bRetVal = ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Transfer Tracking");
                        break;
                }
            }

            return bRetVal;
        }


        /// <summary>
        /// Common handling for change quantity event between Standard & Square.
        /// </summary>
        protected void WarehouseShippingChangeQuantityHandler()
        {
            if (IsDesignTime)
            {
                return;
            }

            try
            {
                // Focus returns to the grid only after the quantity change succeeds. Any exception
                // goes to the shared exception handler, so the form stays open.
                Controller.ChangeQuantityOnSelectedLine();
                DocumentDataGrid.Focus();
            }
            catch (Exception ex)
            {
                    ExceptionHandler.GetExceptionHandler().HandleException(ex);
            }
        }

        /// <summary>
        /// Common handling for current cell changed event between Standard & Square.
        /// </summary>
        protected void WarehouseShippingCurrentCellChangedHandler()
        {

            if ( IsDesignTime )
            {
                return;
            }
            
            try 
            {
                // The current row is highlighted before OnRowSelect refreshes the details. Any
                // exception from either step is ignored.
                DocumentDataGrid.Select(DocumentDataGrid.CurrentRowIndex);
                OnRowSelect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Common handling for key down event between Standard & Square.
        /// </summary>
        /// <param name="e"></param>
        protected void WarehouseShippingHandleKeyDown(KeyEventArgs e)
        {
            if (null == e)
            {
                return;
            }

            if (IsDesignTime)
            {
                return;
            }
            
            // Keys already marked handled are skipped. Enter changes the quantity on the selected
            // line and Escape closes the form. Unlike the button path, an exception from the Enter
            // path is not caught here.
            if (false == e.Handled) 
            {
                if (e.KeyCode == Keys.Enter) 
                {
                    Controller.ChangeQuantityOnSelectedLine();
                }
                else 
                {
                    if(e.KeyCode == Keys.Escape)
                    {
                        Close();
                    }
                }
            }
        }

        /// <summary>
        /// Get filter condition for hiding zero quantity records.
        /// </summary>
        /// <returns></returns>
        public override string GetFilterForHideOption()
        {
            string filterForHideOption = string.Empty;
            string FieldForHideOtions = "Qty. Outstanding";
            if ((DataSetFromNav != null) && (DataSetFromNav.LineTable != null))
            {
                if (DataSetFromNav.LineTable.Columns.Contains(FieldForHideOtions))
                {
                    // The result is a row filter such as "[Qty. Outstanding]>0". When the data
                    // set, line table or column is missing, an empty string is returned.
                    filterForHideOption = "[" + FieldForHideOtions + "]>0";
                }
            }
            
            return filterForHideOption;
        }

        private UseSourceDocShippingOption getUseSourceDocShippingOption()
        {
            // Falls back to No when the setting is absent, so the two-label layout is used.
            return (UseSourceDocShippingOption)(ConfigManager.Instance.GetValueAsInt("use_source_doc_shipping", (int)UseSourceDocShippingOption.No));
        }
    }
}
