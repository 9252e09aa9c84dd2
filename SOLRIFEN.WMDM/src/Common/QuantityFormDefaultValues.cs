/*
 * A plain holder for the settings that shape a quantity-entry form for one scanned item: which
 * configuration and form they belong to, which screen, item category and product group, the item,
 * variant and description, and the chosen behaviour for each of five aspects of quantity entry. It
 * has no logic, and every property reads and writes its own backing field with no checks, so any
 * value, null included, is kept as given. In the license-plate controller,
 * View.GetDefaultFormBehavior returns one of these, and its ScanQuantityBehavior and
 * ManualQuantityBehavior steer how a scanned or edited line gets its quantity.
 */
namespace SOLRIFEN.WMDM.Common
{
    public class QuantityFormDefaultValues
    {
        private string myPDAConfigID;
        private global::SOLRIFEN.WMDM.Common.FormForScanQuantity myFormD;

        private string myAppScreen;
        private string myItemCategoryCode;
        private string myProductGroupCode;

        private string myItemNo;
        private string myVariantCode;
        private string myDesc;        
        
        /// <summary>
        /// Until they are set, the five behaviour fields hold the default value of their type, and
        /// the properties below hand that value back unchanged.
        /// </summary>
        private ScanQuantityBehavior myScanQuantityBehavior;
        private DefaultUnitOfMeasureBehavior myDefaultUnitOfMeasureBehavior;
        private ScanRequiredBehavior myScanRequiredBehavior;
        private ManualQuantityBehavior myManualQuantityBehavior;
        private QuantityValidationBehavior myQuantityValidationBehavior;
        
        public string PDAConfigID { get { return myPDAConfigID; }  set { myPDAConfigID = value; } }
        public FormForScanQuantity FormD { get { return myFormD; } set { myFormD = value; } }

        public string ApplicationScreen { get { return myAppScreen; }  set { myAppScreen = value; }  }
        public string ItemCategoryCode { get { return myItemCategoryCode; }  set { myItemCategoryCode = value; } }
        public string ProductGroupCode { get { return myProductGroupCode; }  set { myProductGroupCode = value; } }
        
        public string ItemNo { get { return myItemNo; } set { myItemNo = value; } }
        public string VariantCode { get { return myVariantCode; } set { myVariantCode = value; } }
        public string Description { get { return myDesc; } set { myDesc = value; } }
        public ScanQuantityBehavior ScanQuantityBehavior { get { return myScanQuantityBehavior; }  set { myScanQuantityBehavior = value; }  }
        public DefaultUnitOfMeasureBehavior DefaultUnitOfMeasureBehavior { get { return myDefaultUnitOfMeasureBehavior; }  set { myDefaultUnitOfMeasureBehavior = value; }  }
        public ScanRequiredBehavior ScanRequiredBehavior { get { return myScanRequiredBehavior; }  set { myScanRequiredBehavior = value; }  }
        public ManualQuantityBehavior ManualQuantityBehavior { get { return myManualQuantityBehavior; }  set { myManualQuantityBehavior = value; }  }
        public QuantityValidationBehavior QuantityValidationBehavior { get { return myQuantityValidationBehavior; }  set { myQuantityValidationBehavior = value; }  }
    }
}
