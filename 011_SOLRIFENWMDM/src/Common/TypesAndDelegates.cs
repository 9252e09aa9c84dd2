namespace SOLRIFEN.WMDM.Common
{
	public delegate ReservationEntry AddReservationEventHandler(object sender, string itemNumber, string variant, string lot, string serial, decimal userEnteredQuantity, string expiryDate);

	public delegate void BarcodeEnteredEventHandler(object sender, string barcode);

	/// <summary>
	/// Members carry explicit numbers; a new member needs its own unused one.
	/// </summary>
	public enum BinHandlingOptions : int
	{
		Find = 0,
		Overwrite = 1,
		OverwriteIfBlank = 2,
		OverwriteWithPrompt = 3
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

	public enum DisplayMode : int
	{
		GridView,
		CardView
	}

	/// <summary>
	/// Numbered implicitly from 0, so inserting a member shifts every later value.
	/// </summary>
	public enum FormForScanQuantity : int
	{
		Undefined,
		SalesOrder,
		TransferOutbound,
		WarehouseShipment,
		PurchaseOrder,
		TransferInbound,
		WarehouseReceipt,
		PutAway,
		Pick,
		Movement,
		Reclass,
		Consumption,
		Output,
		CustomApplication,
		LicensePlate
	}

	public enum InventoryScanItemBehavior : int
	{
		CreateWhenMissing,
		AlwaysCreateNewLine
	}

	public static class KnownWorkflows
	{
		/// <summary>
		/// A const is copied into every assembly that uses it, so a changed value needs those
		/// assemblies rebuilt.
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
	/// Explicit numbers 0 to 7; a new member needs an unused one.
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
		DefaultToLotQuantity = 7
	}
}
