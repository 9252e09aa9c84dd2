namespace SOLRIFEN.WMDM.Common.MenuManagement
{
  /// <summary>
  /// Numbers are explicit and skip values, so never assume consecutive codes. An unset value is 0,
  /// which is SalesOrder, not Undefined.
  /// </summary>
  public enum MenuForm
  {
    SalesOrder = 0,
    WarehouseShipment = 1,
    TransferOutbound = 2,
    PurchaseOrder = 3,
    WarehouseReceipt = 4,
    TransferInbound = 5,
    PutAway = 6,
    Pick = 7,
    Movement = 8,
    InventoryPutAway = 9,
    InventoryPick = 10,
    ADHocMovement = 11,
    Undefined = 12,
    InventoryCount = 13,
    Consumption = 16,
    Output = 19,
    InventoryInquiry = 22,
    WarehouseReclass = 23,
    CustomWorkflowScreen = 24,
    CustomMainMenu = 27,
    Scratchpad = 28,
    LicensePlate = 29
  }
}
