using Realms;
using PropertyChanged;

namespace RenlaLor.RealmModels
{
    /// <summary>
    /// RealmTransferType class
    /// DateCreated: 2020-09-23 12:18:36
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RealmTransferType : RealmObject
    {
        /// <summary>
        /// Gets or sets the TransferTypeId
        /// </summary>
        [PrimaryKey]
        [DoNotNotify]
        public int TransferTypeId { get; set; }

        /// <summary>
        /// Gets or sets the Code
        /// </summary>
        [DoNotNotify]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        [DoNotNotify]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the IsActive
        /// </summary>
        [DoNotNotify]
        public bool IsActive { get; set; }
    }
}
