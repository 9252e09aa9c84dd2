using SOLRIFEN.WMDM.Common;

namespace SOLRIFEN.WMDM.WarehouseActivities
{
    #region Enumerations
    // Summary:
    //     Provides the type of source documents.
    public enum SourceDocumentType
    {
        /// <summary>
        /// The numbers skip 2, 3, 6 and 7, and existing values must stay fixed because integers map
        /// by value. Casting an unlisted integer such as 2 gives an unnamed value, not Unknown.
        /// Unknown is also the default of an unset field.
        /// </summary>
        Unknown = 0,

        // Summary:
        //     Specifies a sales order.
        SalesOrder = 1,

        // Summary:
        //     Specifies a sales return order.
        SalesReturnOrder = 4,

        // Summary:
        //     Specifies a purchase order.
        PurchaseOrder = 5,

        // Summary:
        //     Specifies a purchase return order.
        PurchaseReturnOrder = 8,

        // Summary:
        //     Specifies an inbound transfer.
        InboundTransfer = 9,

        // Summary:
        //     Specifies an outbound transfer.
        OutboundTransfer = 10,

        // Summary:
        //     Specifies a production consumption.
        ProductionConsumption = 11,

        // Summary:
        //     Specifies a production output.
        ProductionOutput = 12,

        Sales = SalesOrder,
    }

    // Summary:
    //     Provides the type of warehouse document.
    public enum WhseDocumentType
    {
        // Summary:
        //     Specifies that no warehouse document type applies.
        NONE = 0,

        // Summary:
        //     Specifies a warehouse receipt document.
        RECEIPT = 1,

        // Summary:
        //     Specifies a warehouse shipment document.
        SHIPMENT = 2,

        // Summary:
        //     Specifies a put away document.
        INTERNAL_PUT_AWAY = 3,

        // Summary:
        //     Specifies a pick document.
        INTERNAL_PICK = 4,

        // Summary:
        //     Specifies a warehouse production output document.
        PRODUCTION = 5,

        // Summary:
        //     Specifies a warehouse movement worksheet.
        MOVEMENT_WORKSHEET = 6,

        Shipment = SHIPMENT,
    }

    /// <summary>
    /// Put-away and pick each come in a Warehouse and an Inventory form, while move has only a
    /// Warehouse form.
    /// </summary>
    public enum HeaderDocumentType
    {
        /// <summary>
        /// Default of an unset field.
        /// </summary>
        None = 0,
        WarehousePutAway = 1,
        WarehousePick = 2,
        WarehouseMove = 3,
        InventoryPutAway = 4,
        InventoryPick = 5
    }

    /// <summary>
    /// The line's "Action Type": blank, Take or Place.
    /// </summary>
    public enum WhseActionType
    {
        None = 0,
        Take = 1,
        Place = 2
    }
    #endregion

}
