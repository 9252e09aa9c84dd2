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
    /// Base form for shipping sales orders.
    /// </summary>
    public class SalesOrderBaseForm : WMDMStandardFormBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SalesOrderBaseForm()
        {
            // The controller is created before any derived constructor runs, so InitForm can be
            // called on it right after the controls are built.
            Controller = new SalesOrderController(this);
        }

        /// <summary>
        /// Initialisation of this base class.
        /// </summary>
        /// <param name="lineDetails"></param>
        /// <param name="headerControl"></param>
        /// <param name="remainingQuantity"></param>
        /// <param name="statusBar"></param>
        /// <param name="bindingSource"></param>
        public void InitSalesBaseForm(ILineDetailsControl lineDetails, DynamicHeaderControl headerControl, RemainingQuantityControl remainingQuantity,
            StatusBar statusBar,  BindingSource bindingSource)
        {
            // These names must match the sales line table columns. "Quantity Shipped" here differs
            // from "Qty. Shipped" on warehouse shipments.
            CommonLineFields TheCommonFields = new CommonLineFields();
            TheCommonFields.LineNumberColumn = "Line No.";
            TheCommonFields.QuantityAllReadyProcessedColumn = "Quantity Shipped";
            TheCommonFields.QuantityToProcessColumn = "Qty. to Ship";
            TheCommonFields.TotalQuantityColumn = "Quantity";
            CommonFields = TheCommonFields;

            // Shared by Square and Standard
            StatusBar = statusBar;
            LineDetailsControl = lineDetails;
            // LineDetailsControl is assigned just above and must not be null, because its caption
            // is set straight away.
            LineDetailsControl.QuantityCaptionLabel.Text = resn.shipping_qty_to_ship;
            HeaderDetailsControl = headerControl;
            RemainingQuantityControl = remainingQuantity;
            BindingSource = bindingSource;
        }

        /// <summary>
        /// Common handling for key down event between Standard & Square.
        /// </summary>
        /// <param name="e"></param>
        protected void SalesShippingHandleKeyDown(KeyEventArgs e)
        {
            if (null == e)
            {
                return;
            }

            if (IsDesignTime)
            {
                return;
            }

            // Keys already handled elsewhere are ignored. Enter edits the selected line's quantity
            // and Escape closes the form.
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
        /// Common handling for change quantity event between Standard & Square.
        /// </summary>
        protected void SalesShippingChangeQuantityHandler()
        {
            if (IsDesignTime)
            {
                return;
            }

            try
            {
                Controller.ChangeQuantityOnSelectedLine();
                // Focus goes back to the grid so the next Enter or Escape reaches its KeyDown
                // handler.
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
        protected void SalesShippingCurrentCellChangedHandler()
        {

            if ( IsDesignTime )
            {
                return;
            }
            
            try 
            {
                // Highlights the whole current row before the details are refreshed. Any exception
                // from either step is swallowed, so moving the cursor never shows an error.
                DocumentDataGrid.Select(DocumentDataGrid.CurrentRowIndex);
                OnRowSelect();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Identifies Serial Controlled Item
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requiresSerialNumbers(DataRow row)
        {
            // Either flag is enough: serial specific tracking on the item, or SN sales outbound
            // tracking on its tracking code.
            return NavTable.GetIsSerialSpecificTracking(row) || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "SN Sales Outbound Tracking");
        }

        /// <summary>
        /// Identifies Lot Controlled Item
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public override bool requirelotNumbers(DataRow row)
        {
            // Either flag is enough: lot specific tracking on the item, or lot sales outbound
            // tracking on its tracking code.
            return NavTable.GetIsLotSpecificTracking(row) || ItemTrackingCodeManagement.Instance.GetTrackingDetail(row, "Lot Sales Outbound Tracking");
        }

        /// <summary>
        /// Get filter condition for hiding zero quantity records.
        /// </summary>
        /// <returns></returns>
        public override string GetFilterForHideOption()
        {
            string filterForHideOption = string.Empty;
            string FieldForHideOtions = "Outstanding Quantity";
            // With no data set, no line table or no such column, an empty filter is returned and
            // no lines are hidden.
            if ((DataSetFromNav != null) && (DataSetFromNav.LineTable != null))
            {
                if (DataSetFromNav.LineTable.Columns.Contains(FieldForHideOtions))
                {
                    // This gives "[Outstanding Quantity]>0". The brackets are needed because the
                    // name has a space, and lines at zero or below are hidden.
                    filterForHideOption = "[" + FieldForHideOtions + "]>0";
                }
            }

            return filterForHideOption;
        }
    }
}
