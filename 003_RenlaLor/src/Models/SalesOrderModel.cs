/*
 * Defines a sales order header and a bindable line type mapped to a table. SalesOrderModel has the
 * same fields as DeliveryOrderModel, keyed by SalesOrderId and dated by SalesOrderDate, and its
 * cascading SelectedItems list holds ItemData entries. SalesOrderItems maps to the SalesOrderItems
 * table. It repeats ItemData's fields except InOutlet and IsSold, and adds SalesOrderId marked as
 * a foreign key to SalesOrderModel. Its setters store the value and then raise PropertyChanged;
 * RequestedQty is the only setter that first checks for a change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    /// <summary>
    /// The Table attribute names the table SalesOrderItems explicitly. Each row carries its parent
    /// order's key in SalesOrderId.
    /// </summary>
    [SQLite.Table("SalesOrderItems")]
    public class SalesOrderItems : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Private, so only this class raises its notifications. Nothing is invoked when no handler
        /// is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
        /// <summary>
        /// Zero until sqlite-net's insert fills in the generated key.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// Foreign key for SQLite-Net Extensions relationships. As a plain auto-property, it raises
        /// no PropertyChanged when assigned, unlike the bindable fields around it.
        /// </summary>
        [SQLiteNetExtensions.Attributes.ForeignKey(typeof(SalesOrderModel))]
        public int SalesOrderId { get; set; }
        private int companyId;

        public int CompanyId
        {
            get { return companyId; }
            set
            {
                companyId = value;
                OnPropertyChanged(nameof(CompanyId));
            }
        }

        /// <summary>
        /// Empty string rather than null by default, like every string field in this class.
        /// </summary>
        private string itemCode = string.Empty;
        public string ItemCode
        {
            get { return itemCode; }
            set
            {
                itemCode = value;
                OnPropertyChanged(nameof(ItemCode));
            }
        }

        private string description = string.Empty;

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string desc2 = string.Empty;

        public string Desc2
        {
            get { return desc2; }
            set
            {
                desc2 = value;
                OnPropertyChanged(nameof(Desc2));
            }
        }

        private string furtherDescription = string.Empty;

        public string FurtherDescription
        {
            get { return furtherDescription; }
            set
            {
                furtherDescription = value;
                OnPropertyChanged(nameof(FurtherDescription));
            }
        }

        private string itemGroup = string.Empty;

        public string ItemGroup
        {
            get { return itemGroup; }
            set
            {
                itemGroup = value;
                OnPropertyChanged(nameof(ItemGroup));
            }
        }

        private string itemType = string.Empty;

        public string ItemType
        {
            get { return itemType; }
            set
            {
                itemType = value;
                OnPropertyChanged(nameof(ItemType));
            }
        }

        private string salesUOM = string.Empty;

        public string SalesUOM
        {
            get { return salesUOM; }
            set
            {
                salesUOM = value;
                OnPropertyChanged(nameof(SalesUOM));
            }
        }

        /// <summary>
        /// This and the other DateTime fields start at DateTime.MinValue and are never stamped by
        /// this class.
        /// </summary>
        private DateTime lastModified;

        public DateTime LastModified
        {
            get { return lastModified; }
            set
            {
                lastModified = value;
                OnPropertyChanged(nameof(LastModified));
            }
        }

        private DateTime createdTimeStamp;

        public DateTime CreatedTimeStamp
        {
            get { return createdTimeStamp; }
            set
            {
                createdTimeStamp = value;
                OnPropertyChanged(nameof(CreatedTimeStamp));
            }
        }

        private bool isActive;

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        private DateTime lastUpdate;

        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set
            {
                lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }

        private string globalCode = string.Empty;

        public string GlobalCode
        {
            get { return globalCode; }
            set
            {
                globalCode = value;
                OnPropertyChanged(nameof(GlobalCode));
            }
        }

        private string itemBrand = string.Empty;

        public string ItemBrand
        {
            get { return itemBrand; }
            set
            {
                itemBrand = value;
                OnPropertyChanged(nameof(ItemBrand));
            }
        }

        private string itemModel = string.Empty;

        public string ItemModel
        {
            get { return itemModel; }
            set
            {
                itemModel = value;
                OnPropertyChanged(nameof(ItemModel));
            }
        }

        private string baseUOM = string.Empty;

        public string BaseUOM
        {
            get { return baseUOM; }
            set
            {
                baseUOM = value;
                OnPropertyChanged(nameof(BaseUOM));
            }
        }

        /// <summary>
        /// A decimal, so fractional quantities are kept exactly. RequestedQty and DeliveredQty
        /// below are int.
        /// </summary>
        private decimal orderQty;

        public decimal OrderQty
        {
            get { return orderQty; }
            set
            {
                orderQty = value;
                OnPropertyChanged(nameof(OrderQty));
            }
        }

        /// <summary>
        /// Stored independently of BalUOMQty. Setting one leaves the other unchanged.
        /// </summary>
        private decimal balQty;

        public decimal BalQty
        {
            get { return balQty; }
            set
            {
                balQty = value;
                OnPropertyChanged(nameof(BalQty));
            }
        }

        private decimal balUOMQty;

        public decimal BalUOMQty
        {
            get { return balUOMQty; }
            set
            {
                balUOMQty = value;
                OnPropertyChanged(nameof(BalUOMQty));
            }
        }

        /// <summary>
        /// No ordering between MinQty and MaxQty is enforced; both accept any decimal.
        /// </summary>
        private decimal minQty;

        public decimal MinQty
        {
            get { return minQty; }
            set
            {
                minQty = value;
                OnPropertyChanged(nameof(MinQty));
            }
        }

        private decimal maxQty;

        public decimal MaxQty
        {
            get { return maxQty; }
            set
            {
                maxQty = value;
                OnPropertyChanged(nameof(MaxQty));
            }
        }

        private string remark1 = string.Empty;

        public string Remark1
        {
            get { return remark1; }
            set
            {
                remark1 = value;
                OnPropertyChanged(nameof(Remark1));
            }
        }

        private string remark2 = string.Empty;

        public string Remark2
        {
            get { return remark2; }
            set
            {
                remark2 = value;
                OnPropertyChanged(nameof(Remark2));
            }
        }


        /// <summary>
        /// Plain text stored as given, empty by default.
        /// </summary>
        private string barcode = string.Empty;

        public string Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        /// <summary>
        /// Stored as given. Nothing here compares it with BalQty or acts on the reorder values.
        /// </summary>
        private decimal reOrderLvl;
        public decimal ReOrderLvl
        {
            get { return reOrderLvl; }
            set
            {
                reOrderLvl = value;
                OnPropertyChanged(nameof(ReOrderLvl));
            }
        }

        private decimal reOrderQty;

        public decimal ReOrderQty
        {
            get { return reOrderQty; }
            set
            {
                reOrderQty = value;
                OnPropertyChanged(nameof(ReOrderQty));
            }
        }

        private decimal countedQty;

        public decimal CountedQty
        {
            get { return countedQty; }
            set
            {
                countedQty = value;
                OnPropertyChanged(nameof(CountedQty));
            }
        }

        private string location = string.Empty;

        public string Location
        {
            get { return location; }
            set
            {
                location = value;
                OnPropertyChanged(nameof(Location));
            }
        }

        /// <summary>
        /// New lines start at a requested quantity of 1.
        /// </summary>
        private int _requestedQty = 1;

        public int RequestedQty
        {
            get { return _requestedQty; }
            set
            {
                // Only a differing value is stored and announced. Reassigning the current value,
                // for example 1 on a new line, does nothing and raises no event.
                if (_requestedQty != value)
                {
                    _requestedQty = value;
                    OnPropertyChanged(nameof(RequestedQty));
                }

            }
        }

        /// <summary>
        /// Unit price, 0 until set, with no link to SalesOrderModel's totals in this file.
        /// </summary>
        private decimal _sellingPrice;

        public decimal SellingPrice
        {
            get { return _sellingPrice; }
            set
            {
                _sellingPrice = value;
                OnPropertyChanged(nameof(SellingPrice));
            }
        }

        /// <summary>
        /// Whole-number quantity. Its setter notifies even when the value is unchanged.
        /// </summary>
        private int _deliveredQty;

        public int DeliveredQty
        {
            get { return _deliveredQty; }
            set
            {
                _deliveredQty = value;
                OnPropertyChanged(nameof(DeliveredQty));

            }
        }

        /// <summary>
        /// Persisted like the other properties because nothing marks it with Ignore.
        /// </summary>
        private bool _isExpanded;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }
    }

    /// <summary>
    /// Order header whose totals are plain stored values. Setting TotalQty, NettTotal, TaxTotal or
    /// GrandTotal does not recompute anything from the lines, and these auto-properties raise no
    /// change notification.
    /// </summary>
    public class SalesOrderModel
    {
        /// <summary>
        /// sqlite-net writes the generated key here on insert; the value is zero beforehand.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int SalesOrderId { get; set; }
        /// <summary>
        /// Takes the local time at construction. A row read back from the database has it replaced
        /// with the stored value.
        /// </summary>
        public DateTime SalesOrderDate { get; set; } = DateTime.Now;
        /// <summary>
        /// CreatedDate and UpdatedDate have no initializer and stay DateTime.MinValue until set.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        public string SelectedCustomer { get; set; }
        public int TotalQty { get; set; }
        public decimal NettTotal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal GrandTotal { get; set; }
        public string Agent { get; set; }

        public string DocNo { get; set; }
        public string Description { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string Addr3 { get; set; }
        public string Addr4 { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Fax1 { get; set; }
        public string Fax2 { get; set; }
        public string Note { get; set; }
        public string Remarks { get; set; }


        /// <summary>
        /// The cascade flags make SQLite-Net Extensions include this list in its recursive read,
        /// insert and delete operations. The list itself is not a column of this table.
        /// </summary>
        [SQLiteNetExtensions.Attributes.OneToMany(CascadeOperations = SQLiteNetExtensions.Attributes.CascadeOperation.CascadeRead | SQLiteNetExtensions.Attributes.CascadeOperation.CascadeInsert | SQLiteNetExtensions.Attributes.CascadeOperation.CascadeDelete)]
        public List<ItemData> SelectedItems { get; set; }


        public int CompanyId { get; set; }

        public DateTime UpdatedDate { get; set; }

        /// <summary>
        /// False on a new instance. Nothing in this class sets it.
        /// </summary>
        public bool SyncDone { get; set; }

    }



    

}
