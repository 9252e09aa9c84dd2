namespace SOLRIFEN.WMDM.Common.MenuManagement
{
  /// <summary>
  /// Values are explicit and uneven: mostly steps of three, but also the pairs 33 and 34, and 37
  /// and 38. Keep existing numbers when adding actions, and never assume consecutive codes. Zero is
  /// Undefined, so an unset action reads as Undefined.
  /// </summary>
  public enum StandardMenuAction
  {
    Undefined = 0,

    Close = 1,

    ChangeQuantity = 2,         // Show the change quantity dialog
    CustomQuantity = 3,         // Show a custom (prior to 3.1) quantity dialog
    CustomText = 4,             // Show a custom (prior to 3.1) text entry dialog

    LicensePlateShow = 5,       // Shows the LP (if exists) for the scanned document
    LicensePlateCreate = 6,     // Begins to create an LP (if one doesn't exists) for the scanned document
    LicensePlateAuto = 7,       // Performs NavHelper.performAutomaticLicensePlateBasedOnScreenResult with (PreventDoubles = false)

    LookupToBarcode = 9,        // This option is depricated
    PromptToBarcode = 12,       // This option is depricated

    BinInquiry = 15,            // Shows Bin Inquiry
    ItemInquiry = 18,           // Shows Item Inquiry
    ItemPicture = 21,           // Shows the Item Picture

    CustomForm = 24,            // Loads a custom form
    LookupList = 27,            // Performs a lookup and selects the first line of the result

    HideCompleted = 30,         // Toggles the visibility of completed lines of a screen.

    TakePicture = 33,           // Performs a take picture action
    ChoosePicture = 34,         // Performs a choose picture action

    StartModule = 37,           // The requested NAV control unit creates a WorkflowNextStep blob which is used to determine the next step of a workflow

    /// <summary>
    /// Has no comment of its own and sits at 38, directly after StartModule.
    /// </summary>
    CustomEvent = 38,

    ItemTransfer = 39,

  }
}
