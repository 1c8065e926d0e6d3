/*
 * Represents one serial-numbered entry of a stock count, stored by SQLite-net in the
 * StockCountSNItems table with an auto-assigned Id. Every setter writes its backing field and then
 * raises PropertyChanged unconditionally, so bindings refresh even when the same value is assigned
 * again. No property depends on another. The row carries CompanyId, Location and OrderNo as plain
 * values, with no foreign key attribute tying it to a parent.
 */
using System.ComponentModel;
using SQLite;

namespace RenlaLor.Models
{
    [Table("StockCountSNItems")]
    public class StockCountSNItemData : INotifyPropertyChanged
    {
        private int _id;
        private int companyId;
        /// <summary>
        /// Location, CountMethod, Warehouse and VirtualZone have no initializer, so they read as
        /// null until assigned, unlike the string fields below that start empty.
        /// </summary>
        private string location;
        private string countMethod;
        private string warehouse;
        private string virtualZone;
        /// <summary>
        /// These strings start as string.Empty, so a new entry holds blank text rather than null in
        /// them.
        /// </summary>
        private string serialNo = string.Empty;

        private string epcNo = string.Empty;

        private string orderNo = string.Empty;

        private string sLoc = string.Empty;

        private string aisleCode = string.Empty;
        private string aisleBinCode = string.Empty;

        private string desc = string.Empty;

        private string itemCode = string.Empty;

        private bool isRfid;
        /// <summary>
        /// A long, unlike the int Id and CompanyId, so it can hold serial ids beyond the int range.
        /// </summary>
        private long itemSerialId;

        private string uom = string.Empty;

        private string remark = string.Empty;
        private bool isSealed;
        /// <summary>
        /// Qty and CountedQty are decimal and kept separately. Nothing here compares them or
        /// derives one from the other.
        /// </summary>
        private decimal qty;
        private decimal countedQty;
        /// <summary>
        /// An int, so package counts are whole numbers, while CountedQty allows fractions.
        /// </summary>
        private int packageCountedQty;
        private bool isActive;

        private bool isPallet;
        private bool inOutlet;
        private bool isSold;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Sends the given property name to any subscribers and does nothing when there are none.
        /// The names are string literals, so each must match its property exactly.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// SQLite assigns the Id on insert, and SQLite-net sets it back through this setter, which
        /// also raises a change event.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged("Id"); }
        }
        public int CompanyId
        {
            get => companyId;
            set { companyId = value; OnPropertyChanged("CompanyId"); }
        }
        public string Location
        {
            get => location;
            set { location = value; OnPropertyChanged("Location"); }
        }
        public string CountMethod
        {
            get => countMethod;
            set { countMethod = value; OnPropertyChanged("CountMethod"); }
        }
        public string Warehouse
        {
            get => warehouse;
            set { warehouse = value; OnPropertyChanged("Warehouse"); }
        }

        public string VirtualZone
        {
            get => virtualZone;
            set { virtualZone = value; OnPropertyChanged("VirtualZone"); }
        }

        public string SerialNo
        {
            get => serialNo;
            set { serialNo = value; OnPropertyChanged("SerialNo"); }
        }

        /// <summary>
        /// IsRfid and EpcNo are independent fields, so setting one doesn't clear or fill the other.
        /// </summary>
        public bool IsRfid
        {
            get => isRfid;
            set { isRfid = value; OnPropertyChanged("IsRfid"); }
        }

        public string EpcNo
        {
            get => epcNo;
            set { epcNo = value; OnPropertyChanged("EpcNo"); }
        }


        public string OrderNo
        {
            get => orderNo;
            set { orderNo = value; OnPropertyChanged("OrderNo"); }
        }

        public string SLoc
        {
            get => sLoc;
            set { sLoc = value; OnPropertyChanged("SLoc"); }
        }

        public string AisleCode
        {
            get => aisleCode;
            set { aisleCode = value; OnPropertyChanged("AisleCode"); }
        }


        public string AisleBinCode
        {
            get => aisleBinCode;
            set { aisleBinCode = value; OnPropertyChanged("AisleBinCode"); }
        }

        public string Desc
        {
            get => desc;
            set { desc = value; OnPropertyChanged("Desc"); }
        }


        public string ItemCode
        {
            get => itemCode;
            set { itemCode = value; OnPropertyChanged("ItemCode"); }
        }

        public long ItemSerialId
        {
            get => itemSerialId;
            set { itemSerialId = value; OnPropertyChanged("ItemSerialId"); }
        }


        public string UOM
        {
            get => uom;
            set { uom = value; OnPropertyChanged("UOM"); }
        }


        public string Remark
        {
            get => remark;
            set { remark = value; OnPropertyChanged("Remark"); }
        }


        public bool IsSealed
        {
            get => isSealed;
            set { isSealed = value; OnPropertyChanged("IsSealed"); }
        }


        public decimal Qty
        {
            get => qty;
            set { qty = value; OnPropertyChanged("Qty"); }
        }

        public decimal CountedQty
        {
            get => countedQty;
            set { countedQty = value; OnPropertyChanged("CountedQty"); }
        }

        public int PackageCountedQty
        {
            get => packageCountedQty;
            set { packageCountedQty = value; OnPropertyChanged("PackageCountedQty"); }
        }

        public bool IsActive
        {
            get => isActive;
            set { isActive = value; OnPropertyChanged("IsActive"); }
        }

        public bool IsPallet
        {
            get => isPallet;
            set { isPallet = value; OnPropertyChanged("IsPallet"); }
        }

        public bool InOutlet
        {
            get => inOutlet;
            set { inOutlet = value; OnPropertyChanged("InOutlet"); }
        }
        /// <summary>
        /// IsPallet, InOutlet and IsSold start false, and SQLite-net stores them as integer
        /// columns.
        /// </summary>
        public bool IsSold
        {
            get => isSold;
            set { isSold = value; OnPropertyChanged("IsSold"); }
        }
    }
}
