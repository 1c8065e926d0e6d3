/*
 * Scopes of a stock count, numbered 0 (WholeWarehouse) to 7 (Blind) by position.
 */
namespace JsonDataClass
{
    public enum StockCountType
    {
        WholeWarehouse,
        SelectedBin,
        MovementTransaction,
        SelectedSKU,
        SelectedCategory,
        SelectedSubCategory,
        SelectedSubCategory2,
        Blind
    }
}
