/*
 * Mutable settings that the activity forms share through ConfigurationMode: flags, the current
 * activity type and a bin-handling option for take and for place. ShowTakes starts true and the
 * other fields start at their defaults.
 */
using System.Windows.Forms;
using SOLRIFEN.WMDM.Common.Barcode;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
    public class WarehouseActivityModeConfiguration
    {
        
        public bool UpdateShipOnPick;
        public bool AutoHandleOnTake;
        public bool AutoHandleOnPlace;
        public bool PostedManually;
        
        public SOLRIFEN.WMDM.Common.Barcode.ActivityBarcode.ActivityType CurrentActivityType;
        public SOLRIFEN.WMDM.Common.BinHandlingOptions TakeModeBinHandlingOption;
        public SOLRIFEN.WMDM.Common.BinHandlingOptions PlaceModeBinHandlingOption;
        public bool ShowTakes = true;
    }

}
