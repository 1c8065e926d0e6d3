/*
 * Three delivery document kinds, numbered 0 to 2 in declaration order.
 */
namespace JsonDataClass
{
    public enum DeliveryDocType
    {
        Auto,
        Picking,
        Issuance
    }
}
