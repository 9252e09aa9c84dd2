using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;
using SOLRIFEN.WMDM.Common.Config;

namespace SOLRIFEN.WMDM.Receiving
{
    /// <summary>
    /// Picks the receiving form from the barcode type, the req_receive setting and the device
    /// screen type.
    /// </summary>
    class ReceiptScreenFactory
    {
        public ReceiptScreenFactory()
        { }

        public WMDMStandardFormBase GetReceiptScreen(Barcode barcode)
        {
            WMDMStandardFormBase aForm = null;
            ConfigManager instance = ConfigManager.Instance;
            // If the setting is missing, warehouse receipts are treated as required.
            bool bUseWhseReceipt = instance.GetValueAsBool("req_receive", true);
            ScreenType deviceScreenType = instance.GetDeviceScreenType(false);
            DisplayMode displayMode = (DisplayMode)(instance.GetValueAsInt("display_mode", (int)DisplayMode.GridView));

            // A receipt always opens the warehouse receipt. When receipts are required, a source
            // document (purchase, transfer, sales) opens the receipt made from it.
            if (barcode is ReceiptBarcode || (bUseWhseReceipt && barcode is DocumentBarcode))
            {
                if (deviceScreenType == ScreenType.Square)
                {
                    aForm = new WarehouseReceiptSquareForm((DocumentBarcode)barcode);
                }
                else
                {
                    aForm = new WarehouseReceiptForm((DocumentBarcode)barcode);
                }
            }
            else if (barcode is PurchaseBarcode)
            {
                aForm = new ReceivePurchaseForm((PurchaseBarcode)barcode);
            }
            else if (barcode is TransferBarcode)
            {
                aForm = new ReceiveTransferForm((TransferBarcode)barcode);
            }

            // In card view a card form wraps the grid form and shares its data set, common fields
            // and controller; the caller receives the card form.
            if (displayMode == DisplayMode.CardView && aForm != null)
            {
                WMDMStandardFormBase cardform = new WMDMCardViewLinesForm(aForm.MenuFormContext,
                                                                     aForm.CurrentFormForQuantityBehavior,
                                                                     aForm.DataSetFromNav,
                                                                     aForm.CommonFields,
                                                                     aForm.Controller);
                cardform.DisplayMode = displayMode;
                aForm.CardViewForm = cardform;
                aForm.DisplayMode = displayMode;
                aForm.Menu = null;
                ((WMDMCardViewLinesForm)cardform).GridViewForm = aForm;
                ((WMDMCardViewLinesForm)cardform).SetFormTitle(aForm.Text);
                aForm = cardform;
            }
            return aForm;
        }
    }
}
