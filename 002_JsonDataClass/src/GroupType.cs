/*
 * Three nesting levels of grouping, from Group (0) to SubSubGroup (2).
 */
namespace JsonDataClass
{
    public enum GroupType
    {
        Group,
        SubGroup,
        SubSubGroup
    }
}
