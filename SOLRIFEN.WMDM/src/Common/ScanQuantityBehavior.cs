namespace SOLRIFEN.WMDM.Common
{
  /// <summary>
  /// Determines the default quantity to show to the user when prompting for a quantity on scan of a line
  /// </summary>
  public enum ScanQuantityBehavior
  {
    /// <summary>
    /// The default quantity will be zero
    /// </summary>
    DefaultToZero = 0,
    /// <summary>
    /// The default quantity will be one
    /// </summary>
    DefaultToOne = 1,
    /// <summary>
    /// The quantity on the line is based on the remaining amount left to scan, and is changed as scans occur
    /// </summary>
    DefaultToRemaining = 2,
    /// <summary>
    /// Will prompt for scanning quantity and embed the value in the barcode itself when generating a barcode
    /// If no quantity is embedded in the barcode this will behave as DefaultToOne
    /// </summary>
    DeafultToBarcodeQuantity = 3,
    /// <summary>
    /// The default quantity will be the quantity in the bin
    /// </summary>
    DefaultToBinQuantity = 4,
    /// <summary>
    /// Will prompt for the quantity and embed it in the resulting barcode, however will not actually generate a dialog on scans, and default to one
    /// </summary>
    NoDialogDefaultToOne = 5,
    /// <summary>
    /// Will prompt for a quantity based on the total quantity on the line.
    /// </summary>
    DefaultToLineQuantity = 6,
    /// <summary>
    /// Will prompt for a quantity based on the lot number quantity in the DocumentRow or AdditionalParameters
    /// </summary>
    DefaultToLotQuantity = 7,
    Convert = DefaultToRemaining,
    PromptWithConvertedMaxQuantity = DefaultToLineQuantity,
    ReplaceWithValidationQuantitySet = DefaultToLineQuantity,
    SalesReceiveToShip = DefaultToLineQuantity,
    NoPrompt = NoDialogDefaultToOne,
    NoQuantity = DefaultToZero,
    QuantityDefaultsToOne = DefaultToOne,
    QuantityDefaultsToCardCode = DefaultToRemaining,
    QuantityDefaultsToBarcodeQuantity = DeafultToBarcodeQuantity,
    QuantityDefaultsToBinContentsQuantity = DefaultToBinQuantity,
    QuantityDefaultsToOneAlways = NoDialogDefaultToOne,
    QuantityDefaultsToConsumptionLine = DefaultToLineQuantity,
    QuantityDefaultsToConfiguredLotSerial = DefaultToLotQuantity,
    HoldOff = DefaultToZero,
    OneAtATime = DefaultToOne,
    ContinuousOutput = DefaultToRemaining,
    Optional = 3,
    CoffeeHouseDialog = 4,
    CoffeeHousePrint = NoDialogDefaultToOne,
    NoDefault = DefaultToZero,
    Quantity = DefaultToOne,
    RemainQuantityMinTakeQty = DefaultToRemaining,
    BarcodeQuantity = DeafultToBarcodeQuantity,
    BinContentQuantity = DefaultToBinQuantity,
    DefaultValueIsOne = NoDialogDefaultToOne,
    LineQty = DefaultToLineQuantity,
    LotSerialQuantityBinContent = DefaultToLotQuantity,
    Hide = NoDialogDefaultToOne,
    QuantityFormDefaultsToOne = DefaultToLineQuantity,
    RequestQuantity = DefaultToRemaining,
    DefaultMaximumQuantityUOM = DefaultToRemaining,
    NoDefaultMaximumQuantityUOM = DefaultToLineQuantity,
    CounterEntireLine = DefaultToLineQuantity,
    NoPromptQtyOne = NoDialogDefaultToOne,
    DefaultQuantity = NoDialogDefaultToOne,
    CounterOneUp = DefaultToOne,
  }
}
