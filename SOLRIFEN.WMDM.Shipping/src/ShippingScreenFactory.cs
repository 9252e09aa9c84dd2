/*
 * Chooses and builds the shipping screen for a scanned barcode. The choice depends on the
 * barcode's runtime type and, for shipment and sales barcodes, on the device screen type read from
 * ConfigManager. When the configured display mode is OneToMany, the chosen form is wrapped in a
 * card view form, and the card view form is returned instead.
 */
using System;

using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Config;
using SOLRIFEN.WMDM.Common.Extensibility;
using SOLRIFEN.WMDM.Common.ItemControl;
using SOLRIFEN.WMDM.Resources;
using System.Windows.Forms;




namespace SOLRIFEN.WMDM.Shipping
{
    public class ShippingScreenFactory
    {
        /// <summary>
        /// Returns null when the barcode is null or is none of the three handled barcode types,
        /// because aForm stays null and the card view wrapping is skipped for null.
        /// </summary>
        public WMDMStandardFormBase GetShippingScreen(Barcode barcode)
        {
            WMDMStandardFormBase aForm = null;
            ConfigManager instance = ConfigManager.Instance;
            Boolean bAsk4ShipmentLines = instance.GetValueAsBool("req_ship", false);
            ScreenType deviceScreenType = instance.GetDeviceScreenType(false);
            // When "display_mode" is not set, it defaults to OneToOne, which leaves the grid form
            // unwrapped.
            DisplayMode displayMode = (DisplayMode)(instance.GetValueAsInt("display_mode", (int)DisplayMode.OneToOne));

            if (barcode != null)
            {
                if (barcode is ShipmentBarcode)
                {
                    if (deviceScreenType == ScreenType.Square)
                    {
                        aForm = new WarehouseShipmentSquareForm((ShipmentBarcode)barcode);
                    }
                    else
                    {
                        aForm = new WarehouseShipmentForm((ShipmentBarcode)barcode);
                    }
                }
                else
                {
                    if (barcode is TransferBarcode)
                    {
                        // Transfer orders get the same form on every screen type; the square or
                        // standard choice applies only to shipment and sales barcodes.
                        aForm = new frmTransferOrder((TransferBarcode)barcode);
                    }
                    else
                    {
                        if (barcode is SalesBarcode)
                        {
                            if (deviceScreenType == ScreenType.Square)
                            {
                                aForm = new SalesOrderSquareForm((SalesBarcode)barcode);
                            }
                            else
                            {
                                aForm = new SalesOrderForm((SalesBarcode)barcode);
                            }
                        }
                    }
                }
            }

            // The card view form takes the grid form's context, data set, common fields and
            // controller, so both views work on the same data and the same controller. The two
            // forms are then linked both ways: aForm.CardViewForm and GridViewForm.
            if (displayMode == DisplayMode.OneToMany && aForm != null)
            {
                WMDMStandardFormBase cardform = new WMDMCardViewLinesForm(aForm.MenuFormContext,
                                                                     aForm.CurrentFormForQuantityBehavior,
                                                                     aForm.DataSetFromNav,
                                                                     aForm.CommonFields,
                                                                     aForm.Controller);
                cardform.DisplayMode = displayMode;
                aForm.CardViewForm = cardform;
                aForm.DisplayMode = displayMode;
                // The grid form's menu is cleared and the card form is returned, so the caller
                // shows the card view first.
                aForm.Menu = null;
                ((WMDMCardViewLinesForm)cardform).GridViewForm = aForm;
                ((WMDMCardViewLinesForm)cardform).SetFormTitle(aForm.Text);
                aForm = cardform;

            }
            return aForm;
        }
    }
}
