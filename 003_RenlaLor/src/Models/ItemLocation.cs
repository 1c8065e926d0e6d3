namespace RenlaLor.Models
{
    /// <summary>
    /// A warehouse location the signed-in user may work in, as kept in the local ItemLocation table.
    /// </summary>
    public class ItemLocation
    {
        public string Code { get; set; }
        public int WarehouseId { get; set; }
        public string Entity { get; set; }
        public string Description { get; set; }
        public int LocationTypeId { get; set; }
    }
}
