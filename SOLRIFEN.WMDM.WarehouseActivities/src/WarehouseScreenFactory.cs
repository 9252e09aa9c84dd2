/*
 * Picks the activity form that fits the device's screen type: the square form for 240x320, the
 * standard form for 320x240, and null for any other type. If the display_mode setting, which
 * defaults to 0, equals GridvasCard, the chosen form is wrapped in a card-view form built from its
 * context, quantity-behavior form, data set, common fields and Controller. That card-view form is
 * returned in place of the grid form. The two forms are linked both ways through CardViewForm and
 * GridViewForm, and the grid form loses its menu.
 */
using SOLRIFEN.WMDM.Common;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
	/// <summary>
	/// Summary description for WarehouseScreenFactory.
	/// </summary>
	public class WarehouseScreenFactory
	{
        public WMDMStandardFormBase GetWarehouseScreen(SOLRIFEN.WMDM.Common.Barcode.Barcode barcode)
        {
            SOLRIFEN.WMDM.Common.WMDMStandardFormBase wmdmStandardFormBase = null;

            ConfigManager cfg = ConfigManager.Instance;
            SOLRIFEN.WMDM.Common.Config.ScreenType deviceScreenType = cfg.GetDeviceScreenType(false);
            // The stored integer is cast straight to DisplayMode, so only the value matching
            // GridvasCard turns on the card view.
            DisplayMode iCardView = (DisplayMode)cfg.GetValueAsInt("display_mode", 0);

            switch (deviceScreenType)
            {
                case Common.Config.ScreenType.UI240x320:
                    wmdmStandardFormBase = new WarehouseActivitySquareForm(barcode);
                    break;

                case Common.Config.ScreenType.UI320x240:
                    wmdmStandardFormBase = new WarehouseActivityForm(barcode);
                    break;
            }

            // The card view needs a grid form, so it is skipped when the screen type produced
            // none.
            if ((iCardView == DisplayMode.GridvasCard) && (wmdmStandardFormBase != null))
            {
                var cardViewForm = new WMDMCardViewLinesForm(wmdmStandardFormBase.MenuFormContext, 
                                                            wmdmStandardFormBase.CurrentFormForQuantityBehavior, 
                                                            wmdmStandardFormBase.DataSetFromNav, 
                                                            wmdmStandardFormBase.CommonFields, 
                                                            wmdmStandardFormBase.Controller);

                cardViewForm.DisplayMode = iCardView;
                wmdmStandardFormBase.CardViewForm = cardViewForm;
                wmdmStandardFormBase.DisplayMode = iCardView;
                wmdmStandardFormBase.Menu = null;
                
                cardViewForm.GridViewForm = wmdmStandardFormBase;
                // The card-view form takes the grid form's title, which the grid form's
                // constructor has already set.
                cardViewForm.SetFormTitle(wmdmStandardFormBase.Text);
                return cardViewForm;
            }

            // Without the card view the caller gets the grid form, or null for an unhandled screen
            // type.
            return wmdmStandardFormBase;
        } 
	}


}
