/*
 * Defines a Realm-persisted record of one serial-numbered stock unit, holding its item, bin and
 * warehouse location, quantity and weight, links to related serials, audit fields and a set of
 * status flags. It is plain data with no logic. Realm reads and writes it through the public
 * auto-properties and creates instances through the parameterless constructor.
 */
using System;
using Realms;

namespace RenlaLor.RealmModels
{
    [Preserve(AllMembers = true)] // for releasing release APK dlls
    public class RealmItemSerial : RealmObject
    {
        /// <summary>
        /// Each property repeats Preserve so the linker keeps it, and DoNotNotify keeps the
        /// PropertyChanged weaver from adding change events. ItemSerialId is the primary key, so
        /// Realm holds at most one row per id; adding a second object with the same id fails unless
        /// it is added with update enabled, which replaces the stored row.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        [PrimaryKey]
        public long ItemSerialId { get; set; }

        /// <summary>
        /// The id and the code are separate values, and nothing in this class keeps them in step.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public int? ItemMasterId { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string ItemMasterCode { get; set; }

        /// <summary>
        /// BinId and WarehouseId are not nullable, so an unset location reads as 0 rather than
        /// null.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public int BinId { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string BinCode { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string WarehouseCode { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int WarehouseId { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string Batch { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string Serial { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string EncodedEpc { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string RegradedSerial { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int? RegradedItemMasterId { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int? ItemUomId { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int? Packages { get; set; }

        /// <summary>
        /// Realm stores decimal values as Decimal128, so Qty and Weight keep exact decimal
        /// fractions.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public decimal Qty { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public decimal Weight { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public string Remark { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsPallet { get; set; }

        //For check sync of fabric pallet with new API
        [Preserve, PropertyChanged.DoNotNotify]
        public bool HasChild { get; set; }

        /// <summary>
        /// These hold ids of other serial rows as plain numbers, not Realm links, so deleting the
        /// referenced row leaves the value in place.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public long? OriginalSerialId { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public long? ParentSerialId { get; set; }

        /// <summary>
        /// Plain counters that start at 0 on a new object.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public int PrintedCount { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int SplitCount { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsActive { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int CreatedBy { get; set; }

        /// <summary>
        /// Realm stores DateTimeOffset as a UTC instant, so a value read back has offset zero even
        /// if it was written with another offset.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public DateTimeOffset? CreatedDate { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int? ReceivedBy { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public DateTimeOffset? ReceivedDate { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public DateTimeOffset? RegradedDate { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public int? RegradedBy { get; set; }

        /// <summary>
        /// Each status is its own flag, and nothing in this class keeps them mutually exclusive.
        /// </summary>
        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsReceived { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsQC { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsReserved { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsPicked { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsIssued { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsTransferTransit { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsMissing { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsDisposalTransit { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsDisposed { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsWriteOffTransit { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsWriteOff { get; set; }

        [Preserve, PropertyChanged.DoNotNotify]
        public bool IsLoanTransit { get; set; }

        /// <summary>
        /// Realm needs a public parameterless constructor to build objects when reading, and
        /// Preserve keeps the linker from removing it.
        /// </summary>
        [Preserve]
        public RealmItemSerial()
        {
        }
    }

}
