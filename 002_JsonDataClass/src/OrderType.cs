/*
 * Order kinds, numbered 0 (ReceivingOrder) to 7 (AdjustmentOrder) in declaration order.
 */
namespace JsonDataClass
{
    public enum OrderType
    {
        ReceivingOrder,
        DeliveryOrder,
        ReservationOrder,
        PickingOrder,
        MiscOrder,
        DisposalOrder,
        DiscrepancyOrder,
        AdjustmentOrder
    }
}
