/*
 * Change kinds for reservation order details: Update 0, Add 1, Delete 2.
 */
namespace JsonDataClass
{
    public enum ReservationOrderDetailType
    {
        Update,
        Add,
        Delete
    };
}
