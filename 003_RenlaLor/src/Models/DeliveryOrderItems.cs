/*
 * Defines one line of a delivery order as a SQLite-net row that also tells bound views when its
 * values change. Each property wraps a private field, and its setter stores the value and then
 * raises PropertyChanged with the property's name, so a bound view refreshes as soon as code
 * assigns a field. OrderId ties the line to a DeliveryOrderModel through the SQLiteNetExtensions
 * foreign-key attribute. The other fields hold item, stock and pricing details stored on the line
 * itself. RequestedQty is the only field that starts at 1, and it skips the event when the value
 * does not change.
 */
using SQLite;
using System;
using System.ComponentModel;
using SQLiteNetExtensions.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// The explicit name keeps the SQLite table called DeliveryOrderItems however the class itself
    /// is named.
    /// </summary>
    [Table("DeliveryOrderItems")]
    public class DeliveryOrderItems : INotifyPropertyChanged
    {
        #region Class properties
        /// <summary>
        /// Backing field for Id. It stays 0 on a new object until SQLite-net fills in the
        /// auto-increment key on insert.
        /// </summary>
        private int _id;
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
                // Raises the event even when the new id equals the old one. Every setter in this
                // class does the same except RequestedQty.
                this.OnPropertyChanged(nameof(Id));
            }
        }

        /// <summary>
        /// SQLiteNetExtensions matches this column to a DeliveryOrderModel key when it resolves
        /// relationships. Unlike the other properties it is a plain auto-property, so changing it
        /// raises no PropertyChanged.
        /// </summary>
        [ForeignKey(typeof(DeliveryOrderModel))]
        public int OrderId { get; set; } // Foreign key linking to the delivery order

        /// <summary>
        /// Company number for the line. It is a plain column with no key or index attribute.
        /// </summary>
        private int companyId;
        public int CompanyId
        {
            get
            {
                return companyId;
            }

            set
            {
                companyId = value;
                this.OnPropertyChanged(nameof(CompanyId));
            }
        }

        /// <summary>
        /// String fields start as string.Empty, so a new line has no null text. The setters still
        /// store null if null is assigned.
        /// </summary>
        private string itemCode = string.Empty;
        public string ItemCode
        {
            get
            {
                return itemCode;
            }
            set
            {
                itemCode = value;
                this.OnPropertyChanged(nameof(ItemCode));
            }
        }

        private string description = string.Empty;
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
                this.OnPropertyChanged(nameof(Description));
            }
        }

        private string desc2 = string.Empty;
        public string Desc2
        {
            get
            {
                return desc2;
            }

            set
            {
                desc2 = value;
                this.OnPropertyChanged(nameof(Desc2));
            }
        }

        private string furtherDescription = string.Empty;
        public string FurtherDescription
        {
            get
            {
                return furtherDescription;
            }

            set
            {
                furtherDescription = value;
                this.OnPropertyChanged(nameof(FurtherDescription));
            }
        }

        private string itemGroup = string.Empty;
        public string ItemGroup
        {
            get
            {
                return itemGroup;
            }

            set
            {
                itemGroup = value;
                this.OnPropertyChanged(nameof(ItemGroup));
            }
        }

        private string itemType = string.Empty;
        public string ItemType
        {
            get
            {
                return itemType;
            }

            set
            {
                itemType = value;
                this.OnPropertyChanged(nameof(ItemType));
            }
        }

        private string salesUOM = string.Empty;
        public string SalesUOM
        {
            get
            {
                return salesUOM;
            }

            set
            {
                salesUOM = value;
                this.OnPropertyChanged(nameof(SalesUOM));
            }
        }

        /// <summary>
        /// DateTime fields default to DateTime.MinValue until assigned. Nothing in this class
        /// stamps LastModified, CreatedTimeStamp or LastUpdate automatically.
        /// </summary>
        private DateTime lastModified;
        public DateTime LastModified
        {
            get
            {
                return lastModified;
            }

            set
            {
                lastModified = value;
                this.OnPropertyChanged(nameof(LastModified));
            }
        }

        private DateTime createdTimeStamp;
        public DateTime CreatedTimeStamp
        {
            get
            {
                return createdTimeStamp;
            }

            set
            {
                createdTimeStamp = value;
                this.OnPropertyChanged(nameof(CreatedTimeStamp));
            }
        }

        /// <summary>
        /// A bool defaults to false, so a new line reads as not active until IsActive is set.
        /// </summary>
        private bool isActive;
        public bool IsActive
        {
            get
            {
                return isActive;
            }

            set
            {
                isActive = value;
                this.OnPropertyChanged(nameof(IsActive));
            }
        }

        private DateTime lastUpdate;
        public DateTime LastUpdate
        {
            get
            {
                return lastUpdate;
            }

            set
            {
                lastUpdate = value;
                this.OnPropertyChanged(nameof(LastUpdate));
            }
        }

        private string globalCode = string.Empty;
        public string GlobalCode
        {
            get
            {
                return globalCode;
            }

            set
            {
                globalCode = value;
                this.OnPropertyChanged(nameof(GlobalCode));
            }
        }

        private string itemBrand = string.Empty;
        public string ItemBrand
        {
            get
            {
                return itemBrand;
            }

            set
            {
                itemBrand = value;
                this.OnPropertyChanged(nameof(ItemBrand));
            }
        }

        private string itemModel = string.Empty;
        public string ItemModel
        {
            get
            {
                return itemModel;
            }

            set
            {
                itemModel = value;
                this.OnPropertyChanged(nameof(ItemModel));
            }
        }

        /// <summary>
        /// OrderQty, BalQty and BalUOMQty are decimal, while RequestedQty and DeliveredQty are int.
        /// Copying between the two kinds needs an explicit cast, which drops any fraction: for
        /// example (int)2.5m gives 2.
        /// </summary>
        private decimal orderQty;
        public decimal OrderQty
        {
            get
            {
                return orderQty;
            }

            set
            {
                orderQty = value;
                this.OnPropertyChanged(nameof(OrderQty));
            }
        }

        private decimal balQty;
        public decimal BalQty
        {
            get
            {
                return balQty;
            }

            set
            {
                balQty = value;
                this.OnPropertyChanged(nameof(BalQty));
            }
        }

        private decimal balUOMQty;
        public decimal BalUOMQty
        {
            get
            {
                return balUOMQty;
            }

            set
            {
                balUOMQty = value;
                this.OnPropertyChanged(nameof(BalUOMQty));
            }
        }

        /// <summary>
        /// BaseUOM and SalesUOM are separate strings. Nothing here converts a quantity from one
        /// unit to the other.
        /// </summary>
        private string baseUOM = string.Empty;
        public string BaseUOM
        {
            get
            {
                return baseUOM;
            }

            set
            {
                baseUOM = value;
                this.OnPropertyChanged(nameof(BaseUOM));
            }
        }

        /// <summary>
        /// MinQty and MaxQty are stored independently. Neither setter checks the other, so a MinQty
        /// of 10 with a MaxQty of 5 is kept as assigned.
        /// </summary>
        private decimal minQty;
        public decimal MinQty
        {
            get
            {
                return minQty;
            }

            set
            {
                minQty = value;
                this.OnPropertyChanged(nameof(MinQty));
            }
        }

        private decimal maxQty;
        public decimal MaxQty
        {
            get
            {
                return maxQty;
            }

            set
            {
                maxQty = value;
                this.OnPropertyChanged(nameof(MaxQty));
            }
        }

        private string remark1 = string.Empty;
        public string Remark1
        {
            get
            {
                return remark1;
            }

            set
            {
                remark1 = value;
                this.OnPropertyChanged(nameof(Remark1));
            }
        }

        private string remark2 = string.Empty;
        public string Remark2
        {
            get
            {
                return remark2;
            }

            set
            {
                remark2 = value;
                this.OnPropertyChanged(nameof(Remark2));
            }
        }

        private string barcode = string.Empty;
        public string Barcode
        {
            get
            {
                return barcode;
            }

            set
            {
                barcode = value;
                this.OnPropertyChanged(nameof(Barcode));
            }
        }

        /// <summary>
        /// The reorder level and reorder quantity are only stored here. No setter compares them
        /// with BalQty or triggers anything when a level is crossed.
        /// </summary>
        private decimal reOrderLvl;
        public decimal ReOrderLvl
        {
            get
            {
                return reOrderLvl;
            }

            set
            {
                reOrderLvl = value;
                this.OnPropertyChanged(nameof(ReOrderLvl));
            }
        }

        private decimal reOrderQty;
        public decimal ReOrderQty
        {
            get
            {
                return reOrderQty;
            }

            set
            {
                reOrderQty = value;
                this.OnPropertyChanged(nameof(ReOrderQty));
            }
        }

        /// <summary>
        /// CountedQty is kept apart from BalQty. Assigning one leaves the other unchanged.
        /// </summary>
        private decimal countedQty;
        public decimal CountedQty
        {
            get
            {
                return countedQty;
            }

            set
            {
                countedQty = value;
                this.OnPropertyChanged(nameof(CountedQty));
            }
        }

        private string location = string.Empty;
        public string Location
        {
            get
            {
                return location;
            }

            set
            {
                location = value;
                this.OnPropertyChanged(nameof(Location));
            }
        }

        /// <summary>
        /// Starts at 1 rather than 0, so a newly created line already requests one unit.
        /// </summary>
        private int _requestedQty = 1;
        public int RequestedQty
        {
            get { return _requestedQty; }
            set
            {
                // The equality check suppresses the event when the same number is assigned again:
                // setting 3 over 3 raises nothing, while setting 4 over 3 raises one event.
                if (_requestedQty != value)
                {
                    _requestedQty = value;
                    OnPropertyChanged(nameof(RequestedQty));
                }
            }
        }

        /// <summary>
        /// The selling price defaults to 0. No total is computed here from it and a quantity.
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
        /// DeliveredQty is not checked against RequestedQty or OrderQty, so any int, including a
        /// negative one, is stored.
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
        /// IsExpanded has no Ignore attribute, so SQLite-net maps it to a column and stores it with
        /// the data fields.
        /// </summary>
        private bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call does nothing when no handler is attached, so setters can run
        /// before any binding exists. Because the method is private, derived classes cannot raise
        /// the event through it.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
