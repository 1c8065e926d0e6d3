using Realms;
using PropertyChanged;

namespace RenlaLor.RealmModels
{
    /// <summary>
    /// RealmItemUom class
    /// DateCreated: 2020-06-25 12:37:04
    /// Summary: creates ItemUom RealmObject class
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RealmItemUom : RealmObject
    {
        /// <summary>
        /// Gets or sets the ItemUomId PrimaryKey
        /// </summary>
        [PrimaryKey]
        [DoNotNotify]
        public int ItemUomId { get; set; }

        /// <summary>
        /// Gets or sets the Code
        /// </summary>
        [DoNotNotify]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the IsActive
        /// </summary>
        [DoNotNotify]
        public bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the ItemMasterId
        /// </summary>
        [DoNotNotify]
        public int ItemMasterId { get; set; }

        /// <summary>
        /// Gets or sets the IsBase
        /// </summary>
        [DoNotNotify]
        public bool IsBase { get; set; }

        /// <summary>
        /// Gets or sets the IsDefaultInbound
        /// </summary>
        [DoNotNotify]
        public bool IsDefaultInbound { get; set; }

        /// <summary>
        /// Gets or sets the IsDefaultOutbound
        /// </summary>
        [DoNotNotify]
        public bool IsDefaultOutbound { get; set; }
        
        /// <summary>
        /// Gets or sets the Multiplier
        /// </summary>
        [DoNotNotify]
        public decimal Multiplier { get; set; }
    }
}
