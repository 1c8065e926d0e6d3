/*
 * Staging kinds: Default is 0, then Receiving, Issuance and Picking as 1 to 3.
 */
namespace JsonDataClass.Standard
{
    public enum StagingType
    {
        Default,
        Receiving,
        Issuance,
        Picking
    }
}
