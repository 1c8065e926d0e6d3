/*
 * Two document kinds: SIA is 0 and Normal is 1.
 */
namespace JsonDataClass
{
    public enum DocType
    {
        SIA,
        Normal
    }
}
