/*
 * Collects string constants that name parameters, mostly as lowercase snake_case text; one, a lone
 * asterisk, is a value rather than a name. Since they are const, callers embed the literal text
 * when compiled, so editing a value has no effect on code that is not rebuilt. The text is exact:
 * a change in case, spacing or spelling gives a different string.
 */
using System;

namespace SOLRIFEN.WMDM.Common
{
  public static class NavParameters
  {
    /// <summary>
    /// LocationCode and PlaceOrNewLocationCode differ only by a new_ prefix, the same pattern the
    /// two bin keys below use.
    /// </summary>
    public const string LocationCode = "location";
    public const string LocationName = "loc_name";
    public const string PlaceOrNewLocationCode = "new_location";

    public const string BinCode = "bin_code";
    public const string PlaceOrNewBinCode = "new_bin_code";

    public const string Barcode = "barcode";
    public const string TableId = "table_id";
    public const string TableFilter = "table_filter";
    public const string TableFields = "table_fields";
    /// <summary>
    /// The text lookupformat has no underscore, unlike the keys around it.
    /// </summary>
    public const string LookupBarcodeFormat = "lookupformat";
    public const string ActionResult = "action_result";

    public const string BatchCode = "batch";
    
    /// <summary>
    /// The requirement keys share the req_ prefix, except DirectedPicksAndPutAways, whose text is
    /// just directed.
    /// </summary>
    public const string BinsAreRequired = "req_bins";
    public const string RequiresReceive = "req_receive";
    public const string RequireShipment = "req_ship";
    public const string RequirePutAways = "req_put";
    public const string RequirePicks = "req_pick";
    public const string DirectedPicksAndPutAways = "directed";
    
    public const string LineNumber = "line_number";

    /// <summary>
    /// A lone asterisk, the only constant here that is not word-like key text; its name marks it as
    /// a special location value.
    /// </summary>
    public const string SpecialCaseIgnoreLocationValue = "*";
    public const string ItemNumber = "item_number";
    public const string VariantCode = "variant_code";
    public const string LotNumber = "lot_number";
    /// <summary>
    /// The text Document Type has a space and capitals, unlike the lowercase snake_case keys around
    /// it such as doc_num below.
    /// </summary>
    public const string DocumentType = "Document Type";
    public const string DocumentNumber = "doc_num";
    public const string SerialNumber = "serial_number";

    public const string CompanyName = "company_name";
    public const string UserName = "user_name";
    public const string PdaHostName = "pda_hostname";
    public const string PdaVersion = "pda_version";

    public const string DecisionSupport = "decision_support";

    public const string PreviousItemNo = "prev_itemno";
    /// <summary>
    /// MenuId maps to the text form_id, not menu_id, so code that matches on the text must use
    /// form_id.
    /// </summary>
    public const string MenuId = "form_id";
    public const string Workflow = "workflow";

    public const string PreviousVariantNo = "prev_variant";

    public const string PreviousSerial = "prev_serial";
    public const string PreviousLot = "prev_lot"; 
    
    public const string ProductionActionType = "prod_action_type";

    public const string DisplayItemPicture = "display_item_picture";
    public const string PictureDisplayTime = "picture_display_time";

    public const string ItemInquiryShortcut = "item_inquiry_shortcut";
    public const string BinInquiryShortcut = "bin_inquiry_shortcut";

    public const string SheetName = "sheet_name";
    public const string TagNumber = "tag_number";

    public const string ExtensibilityDll = "extensible_dll";
    public const string ExtensibilityCodeUnit = "extensible_cu";

    public const string SetUnitOfMeasure = "set_uom";

    public const string ScannerCulture = "pda_culture";
    
    /// <summary>
    /// The four set-record keys are abbreviated with no underscores: settable, setview, setexprec
    /// and setfld.
    /// </summary>
    public const string SetRecordValueSetTable = "settable";
    public const string SetRecordValueSetView = "setview";
    public const string SetRecordValueExpectedRecords = "setexprec";
    public const string SetRecordValueSetField = "setfld";

    /// <summary>
    /// The known keys run their words together with no separator, unlike the prev_ keys above.
    /// </summary>
    public const string KnownSerial = "knownserial";
    public const string KnownLot = "knownlot";
    public const string KnownItem = "knownitem";
    public const string KnownVariant = "knownvariant";
    
    public const string TransferOrderSurplus = "transfer_order_surplus";
    public const string QuantityRequired = "quantity_required";
    
    public const string LicensePlateSourceDocument = "lp_source_doc";
    public const string LicensePlateSourceDocumentDate = "lp_source_date";

    public const string ExpiryDate = "exp_date";
    public const string QuantityBehavior = "quantity_behavior";
    /// <summary>
    /// The text is long and exact and ends in if_exits; every sender and reader must use this same
    /// literal.
    /// </summary>
    public const string EnforceLotInfoIfExists = "enforce_show_lotserialinfo_if_exits";

    public const string LicensePlateNo = "lp_number";
    public const string ProcessState = "process_state";
    /// <summary>
    /// The text lp_template_Name mixes a capital N into an otherwise lowercase key.
    /// </summary>
    public const string LicensePlateName = "lp_template_Name";

    public const string FromUOM = "from_uom";
    public const string ToUOM = "to_uom";
    public const string ValueToConvert = "value_to_convert";
    public const string NeedsItemTrackingUpdate = "need_itemtracking";

    /// <summary>
    /// The text of MagicBlob is just blob.
    /// </summary>
    public const string MagicBlob = "blob";

    public const string DialogResult = "dialog_result";
    /// <summary>
    /// DialogResultInt has its own text, so it does not collide with the DialogResult key.
    /// </summary>
    public const string DialogResultInt = "dialog_result_int";
    public const string Quantity = "quantity";

    public const string WMDMDateFormat = "wmdm_date_format";

    public const string IgnoreBinShip = "ignore_bin_ship";
    public const string OverrideBinShip = "override_bin_shipping";

    public const string WMDMDataSet = "wmdm_dataset";

    //PDA Information Variables
    public const string PDAScreenWidth = "screen_width";
    /// <summary>
    /// The screen and device keys have no pda_ prefix, unlike PdaHostName, PdaVersion and
    /// ScannerCulture, whose texts start with pda_.
    /// </summary>
    public const string PDAScreenHeight = "screen_height";
    public const string PDAMACAddress = "mac_address";
    public const string PDADeviceID = "device_id";
    public const string PDAUniqueGUID = "unique_guid";
    public const string PDAIPAddress = "ip_address";
    public const string PDAOperationSystem = "operation_system";

    //UOM New variables
    public const string OriginalInputQuantity = "Original_Input_Quantity";
    /// <summary>
    /// UnitOfMeasure uses the short text uom, which the other unit keys build on, as in user_uom
    /// and selected_uom.
    /// </summary>
    public const string UnitOfMeasure = "uom";
    public const string UserUnitOfMeasure = "user_uom";
    public const string UserInputQuantity = "user_input_quantity";
    public const string SelectedUnitOfMeasure = "selected_uom";
    public const string InputQuantity = "input_quantity";

    public const string UseSourceDocReceiving = "use_source_doc_receiving";
    public const string UseSourceDocShipping = "use_source_doc_shipping";

    public const string EnforceBOM = "enforce_bom";
    public const string DisplayMode = "display_mode";
    /// <summary>
    /// Custom1 and Custom2 contain spaces and capitals, like Document Type.
    /// </summary>
    public const string Custom1 = "Custom 1";
    public const string Custom2 = "Custom 2";

    public const string SourceEventID = "source_event";
    /// <summary>
    /// The text LoginMode is camel case with no underscore, unlike almost every other key here.
    /// </summary>
    public const string LoginMode = "LoginMode";

    public const string ImageFileName = "image_file_name";
  }
}
