using Realms;
using PropertyChanged;

namespace RenlaLor.RealmModels
{
    /// <summary>
    /// RealmSkuBarcode class
    /// DateCreated: 2020-06-20 03:43:31
    /// Summary: creates SkuBarcode RealmObject class
    /// </summary>
    [Preserve(AllMembers = true)]
    public class RealmSkuBarcode : RealmObject
    {
        /// <summary>
        /// Gets or sets the SkuBarcodeMapId
        /// </summary>
        [PrimaryKey]
        [DoNotNotify]
        public int SkuBarcodeMapId { get; set; }

        /// <summary>
        /// Gets or sets the ItemMasterCode
        /// </summary>
        [DoNotNotify]
        public string ItemMasterCode { get; set; }

        /// <summary>
        /// Gets or sets the ItemMasterId
        /// </summary>
        [DoNotNotify]
        public int ItemMasterId { get; set; }

        /// <summary>
        /// Gets or sets the Barcode
        /// </summary>
        [DoNotNotify]
        public string Barcode { get; set; }

        /// <summary>
        /// Gets or sets the IsRfid
        /// </summary>
        [DoNotNotify]
        public bool? IsRfid { get; set; }

        /// <summary>
        /// Gets or sets the IsActive
        /// </summary>
        [DoNotNotify]
        public bool IsActive { get; set; }
    }
}
