/*
 * Whether a reservation order is Auto (0) or Manual (1).
 */
namespace JsonDataClass
{
    public enum ReservationOrderType
    {
        Auto,
        Manual
    }
}
