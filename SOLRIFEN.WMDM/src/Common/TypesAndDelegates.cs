/*
 * Shared delegate signatures, option enums, a workflow name constant and a marker interface used
 * across the common code. Most enums give several names to one value: an alias written as Name =
 * Other has the same underlying number, so the names compare equal, can't appear as separate case
 * labels in one switch, and ToString may report either name.
 */
namespace SOLRIFEN.WMDM.Common
{
	public delegate ReservationEntry AddReservationEventHandler(object sender, string itemNumber, string variant, string lot, string serial, decimal userEnteredQuantity, string expiryDate);

	public delegate void BarcodeEnteredEventHandler(object sender, string barcode);

	/// <summary>
	/// NoBins and MandatoryBins both equal Find (0), so code can't tell them apart from Find or
	/// from each other.
	/// </summary>
	public enum BinHandlingOptions : int
	{
		Find = 0,
		Overwrite = 1,
		OverwriteIfBlank = 2,
		OverwriteWithPrompt = 3,
		NoBins = Find,
		MandatoryBins = Find,
		EnforceBins = Overwrite,
		UseBinsWhenEmpty = OverwriteIfBlank,
		PromptToChangeBin = OverwriteWithPrompt
	}

	public enum BinsDecodableOption : int
	{
		No,
		Yes
	}

	public enum CardViewScanBehavior : int
	{
		None,
		AutoAdvance
	}

	public delegate bool ChangeQuantityEventHandler(object sender, ReservationEntry entry, decimal changeBy);

	public enum DefaultUnitOfMeasureBehavior : int
	{
		FromLine,
		FromPutaway,
		FromSales,
		FromBase,
		FromLot,
		FromBarcode
	}

	public delegate void DiscardedKeyCharacter(object sender, System.Windows.Forms.KeyPressEventArgs optionalE, char keyChar);

	/// <summary>
	/// Only two distinct values exist, GridView 0 and CardView 1; every other member maps to one of
	/// them.
	/// </summary>
	public enum DisplayMode : int
	{
		GridView,
		CardView,
		card = CardView,
		WithDetails = CardView,
		OneToOne = GridView,
		OneToMany = CardView,
		Dual = CardView,
		DisplayModeList = GridView,
		DisplayModeCard = CardView,
		GridvasCard = CardView
	}

	/// <summary>
	/// A member without a value takes the previous member's value plus one, aliases included:
	/// RECEIVING repeats PurchaseOrder (4), so TransferInbound is 5 and LicensePlate ends at 14. An
	/// alias placed anywhere but right after its target would shift every implicit value after it.
	/// </summary>
	public enum FormForScanQuantity : int
	{
		Undefined,
		SalesOrder,
		TransferOutbound,
		WarehouseShipment,
		PurchaseOrder,
		RECEIVING = PurchaseOrder,
		TransferInbound,
		Transfer = TransferInbound,
		WarehouseReceipt,
		PutAway,
		Pick,
		Movement,
		Reclass,
		Consumption,
		ProductionBOMForm = Consumption,
		Output,
		OUTPUT = Output,
		CustomApplication,
		LicensePlate,
		SALES_ORDER = SalesOrder,
		Shipping = WarehouseShipment,
		TransferShip = TransferOutbound,
		WarehouseActivityTake = PutAway,
		WarehouseActivityPickDeliver = Pick,
		WarehouseActivityPut = Movement,
		WarehouseReclass = Reclass
	}

	public enum InventoryScanItemBehavior : int
	{
		CreateWhenMissing,
		AlwaysCreateNewLine,
		AlwaysCreateNew = AlwaysCreateNewLine
	}

	public static class KnownWorkflows
	{
		/// <summary>
		/// A const string is copied into each referencing assembly at compile time, so changing it
		/// means rebuilding those callers.
		/// </summary>
		public const string AddCrossReference = "ADDITEMCROSSREF";
	}

	public enum LotSerialBehavior : int
	{
		MustScanOrTypeWhenMissing,
		ChooseFromListOnlyWhenMissing,
		ScanOrTypeOrChoose
	}

	/// <summary>
	/// Values are numbered explicitly from 0 to 9, so reordering members doesn't change them; the
	/// many aliases share those ten numbers.
	/// </summary>
	public enum ManualQuantityBehavior : int
	{
		DefaultToZero = 0,
		DefaultToOne = 1,
		DefaultToRemaining = 2,
		DeafultToBarcodeQuantity = 3,
		DefaultToBinQuantity = 4,
		NoDialogDefaultToOne = 5,
		DefaultToLineQuantity = 6,
		DefaultToLotQuantity = 7,
		PromptForQuantityDefaultedToOutstandingUOE = DefaultToRemaining,
		PromptForQuantityDefaultedToOutstandingUOMTranslation = DefaultToLineQuantity,
		ConvertNoPrompt = DefaultToRemaining,
		PromptWithConvertedMaxQuantity = DefaultToLineQuantity,
		ShipQty = DefaultToRemaining,
		ReceiveToShipQty = DefaultToLineQuantity,
		ChangeQtyNoop = NoDialogDefaultToOne,
		NoPrompt = NoDialogDefaultToOne,
		AllQty = NoDialogDefaultToOne,
		QuantityDefaultsToOne = DefaultToOne,
		QuantityDefaultsToLastScanned = NoDialogDefaultToOne,
		DefaultMaximumQuantityUOM = DefaultToRemaining,
		NoDefaultMaximumQuantityUOM = DefaultToLineQuantity,
		NoPromptQtyOne = NoDialogDefaultToOne,
		OneForEachScan = NoDialogDefaultToOne,
		Hide = NoDialogDefaultToOne,
		FillMaximumValue = NoDialogDefaultToOne,
		UomAllow = DefaultToRemaining,
		UomAllowOneForEachScan = DefaultToLineQuantity,
		FromDefaultForm = 8,
		AlwaysUserDefaultQuantityValue = 9
	}

	/// <summary>
	/// Marks a control whose colours stay as they are when SetAllControlsToLookLikeCE recolours the desktop form.
	/// </summary>
	public interface IPreventDeskopRecoloring
	{
	}
}
