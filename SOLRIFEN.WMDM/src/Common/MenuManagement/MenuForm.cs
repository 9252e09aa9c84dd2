/*
 * Identifies each menu screen by number, and many names are aliases that share a value with an
 * earlier name. A switch can list only one name per value, and ToString on a shared value may give
 * any of its names.
 */
namespace SOLRIFEN.WMDM.Common.MenuManagement
{
  public enum MenuForm
  {
    SalesOrder = 0,
    SALES_ORDER = SalesOrder,
    WarehouseShipment = 1,
    TransferOutbound = 2,
    TransferShipScreenForm = TransferOutbound,
    PurchaseOrder = 3,
    PURCHASE_RECEIPT = PurchaseOrder,
    WarehouseReceipt = 4,
    WarehouseReceiving = WarehouseReceipt,
    WAREHOUSE_RECEIPT = WarehouseReceipt,
    Receiving = WarehouseReceipt,
    TransferInbound = 5,
    Transfer = TransferInbound,
    PutAway = 6,
    WarehouseActivityTake = PutAway,
    WarehousePutaway = PutAway,
    Pick = 7,
    WarehouseActivityTakePlace = Pick,
    WarehousePicking = Pick,
    Movement = 8,
    WarehouseActivityPut = Movement,
    WarehouseMovement = Movement,
    InventoryPutAway = 9,
    WarehouseActivityPick = InventoryPutAway,
    InventoryPick = 10,
    WarehouseActivityPickDeliver = InventoryPick,
    ADHocMovement = 11,
    Reclass = ADHocMovement,
    /// <summary>
    /// Undefined is 12, not zero, so an unset MenuForm field defaults to SalesOrder.
    /// </summary>
    Undefined = 12,
    InventoryCount = 13,
    /// <summary>
    /// Values jump from here on: 14, 15, 17, 18, 20, 21, 25 and 26 are unused.
    /// </summary>
    Consumption = 16,
    ContextProductionConsumption = Consumption,
    Output = 19,
    OUTPUT = Output,
    ConsumptionOutput = Output,
    InventoryInquiry = 22,
    WarehouseReclass = 23,
    WhseReclassScreen = WarehouseReclass,
    CustomWorkflowScreen = 24,
    CustomMainMenu = 27,
    RootMenu = CustomMainMenu,
    Scratchpad = 28,
    SCRATCHPAD = Scratchpad,
    LicensePlate = 29
  }
}
