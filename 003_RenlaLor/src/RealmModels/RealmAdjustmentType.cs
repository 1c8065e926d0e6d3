/*
 * Defines an adjustment type record stored in Realm, keyed by an integer id and holding a code, a
 * description and two flags.
 */
using Realms;

namespace RenlaLor.RealmModels
{
    public class RealmAdjustmentType : RealmObject
    {
        /// <summary>
        /// Realm allows only one stored object per primary key value.
        /// </summary>
        [PrimaryKey]
        [Preserve]
        public int AdjustmentTypeId { get; set; }
        [Preserve]
        public string Code { get; set; }
        [Preserve]
        public string Description { get; set; }
        [Preserve]
        public bool IsActive { get; set; }
        [Preserve]
        public bool IsAdjustIn { get; set; }
    }
}
