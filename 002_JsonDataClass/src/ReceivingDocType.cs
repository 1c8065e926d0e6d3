/*
 * Two receiving document kinds: Generate is 0 and Pairing is 1.
 */
namespace JsonDataClass
{
    public enum ReceivingDocType
    {
        Generate,
        Pairing,
    }
}
