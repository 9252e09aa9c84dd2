namespace SOLRIFEN.WMDM.Common.Extensibility
{
  /// <summary>
  /// An enumeration of possible behaviors when handling an expiry date change.
  /// </summary>
  public enum ExpiryDateOption
  {
    /// <summary>
    /// Will not allow the expiry date to be changed
    /// </summary>
    PreventChangingExpiry = 0,

    /// <summary>
    /// Will allow the expiry date to be changed
    /// </summary>
    AllowChangingExpiry = 1,
    
    /// <summary>
    /// Will automatically change the expiry date based on the barcode
    /// </summary>
    AutoFromBarcode = 2,
    Mandatory = AllowChangingExpiry,
    ShowHHZero_IfDefaulted = AutoFromBarcode,
    Skip = PreventChangingExpiry,

    ReadDatabase = PreventChangingExpiry,
    PickActivity = AllowChangingExpiry,
    PlaceActivity = PreventChangingExpiry
  }
}
