/*
 * Defines an item master record stored in Realm, keyed by ItemMasterId and holding a code, a
 * description, a unit-of-measure id and flags.
 */
using Realms;

namespace RenlaLor.RealmModels
{
    public class RealmItemMaster : RealmObject
    {
        [PrimaryKey]
        [Preserve]
        public int ItemMasterId { get; set; }
        [Preserve]
        public string ItemMasterCode { get; set; }
        [Preserve]
        public string Description { get; set; }
        [Preserve]
        public bool IsActive { get; set; }
        [Preserve]
        public int ItemUomId { get; set; }
        /// <summary>
        /// Being nullable, IsFA and IsRfid can stay unset, while the plain bool flags default to
        /// false.
        /// </summary>
        [Preserve]
        public bool? IsFA { get; set; }
        [Preserve]
        public bool IsStockItem { get; set; }
        [Preserve]
        public bool? IsRfid { get; set; }
    }
}
