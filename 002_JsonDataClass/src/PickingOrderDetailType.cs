/*
 * Change kinds for picking order details: Update 0, Add 1, Delete 2.
 */
namespace JsonDataClass
{
    public enum PickingOrderDetailType
    {
        Update,
        Add,
        Delete
    };
}
