/*
 * Holds item records for data binding and storage. ItemData maps to the Items table. Each of its
 * property setters stores the value and then raises PropertyChanged through OnPropertyChanged, so
 * a bound view updates as soon as code assigns a property. ItemdataImg extends ItemData with an
 * image source and reuses the protected raise helper. ItemLocationQty is a separate bindable row
 * that carries location and item ids and codes, with a quantity, unit text and most recent cost.
 */
using JsonDataClass;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    /// <summary>
    /// The Table attribute names the table Items rather than the class name. The same class is the
    /// element type of SelectedItems in both order models.
    /// </summary>
    [SQLite.Table("Items")]
    public class ItemData : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Protected so that ItemdataImg can announce its own property. The null-conditional call
        /// skips raising when no handler is attached, so setting properties on an unbound item
        /// costs only the allocation of the event args.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
        /// <summary>
        /// Zero until sqlite-net's insert fills in the auto-increment key. A key assigned through
        /// this setter also notifies bound views.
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
        /// Every string field in this class starts as string.Empty rather than null, so a freshly
        /// constructed item binds as blank text. Assigning null later is not blocked.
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

        /// <summary>
        /// Unit text kept apart from BaseUOM. Nothing in this class converts quantities between the
        /// two units.
        /// </summary>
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
        /// LastModified, CreatedTimeStamp and LastUpdate default to DateTime.MinValue and are never
        /// stamped automatically by this class.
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

        /// <summary>
        /// Boolean flags such as this one start as false on a new instance.
        /// </summary>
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

        /// <summary>
        /// This flag and IsSold exist here but not in SalesOrderItems or StockCountItemData, so
        /// copying between those types drops them.
        /// </summary>
        private bool inOutlet;

        public bool InOutlet
        {
            get { return inOutlet; }
            set
            {
                inOutlet = value;
                OnPropertyChanged(nameof(InOutlet));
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
        /// A decimal, so fractional amounts such as 2.5 are held exactly. RequestedQty and
        /// DeliveredQty below are int and can hold only whole numbers.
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
        /// BalQty and BalUOMQty are stored independently. Setting one leaves the other unchanged.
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
        /// Nothing checks that MinQty stays at or below MaxQty, so any pair of values is accepted.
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
        /// Plain text stored as given. No format or uniqueness check applies here.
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
        /// Stored as given. Nothing in this class compares it with BalQty or acts on the reorder
        /// values.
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

        /// <summary>
        /// Starts at 0 and is independent of BalQty. No difference between them is computed here.
        /// </summary>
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

        /// <summary>
        /// Free text, empty by default. It is not linked to ItemLocationQty's LocationCode by
        /// anything in this file.
        /// </summary>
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
        /// Defaults to 1, so a new item already carries a requested quantity of one before any user
        /// input.
        /// </summary>
        private int _requestedQty = 1;

        public int RequestedQty
        {
            get { return _requestedQty; }
            set
            {
                // Unlike the other setters, this one raises PropertyChanged only when the value
                // actually differs. Setting 3 when it is already 3 fires nothing, so a two-way
                // binding that writes back the same value does not start another update round.
                if (_requestedQty != value)
                {
                    _requestedQty = value;
                    OnPropertyChanged(nameof(RequestedQty));
                }

            }
        }

        /// <summary>
        /// Unit price, 0 until assigned. Nothing in this class multiplies it by a quantity or feeds
        /// it into an order total.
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
        /// An int like RequestedQty. Its setter raises PropertyChanged on every assignment,
        /// including an unchanged value.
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
        /// Has no Ignore attribute, so sqlite-net maps it to a column like the other public
        /// properties here.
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

        /// <summary>
        /// False on a new instance and stored as a column. No other property's setter changes it.
        /// </summary>
        private bool isSold;

        public bool IsSold
        {
            get { return isSold; }
            set
            {
                isSold = value;
                OnPropertyChanged(nameof(IsSold));
            }
        }
    }

   
    /// <summary>
    /// Builds on ItemData and calls its protected OnPropertyChanged, so one PropertyChanged event
    /// covers both the inherited item fields and the image.
    /// </summary>
    public class ItemdataImg : ItemData
    {
        /// <summary>
        /// The string initializer compiles because Xamarin.Forms defines an implicit conversion
        /// from string to ImageSource.
        /// </summary>
        private ImageSource imageBinSource = string.Empty;
        public ImageSource ImageBinSource
        {
            get { return imageBinSource; }
            set { imageBinSource = value; OnPropertyChanged(nameof(ImageBinSource)); }

        }

    }


    /// <summary>
    /// Has no SQLite.Table attribute, so sqlite-net names its table after the class. Its setters
    /// follow the same store-then-notify pattern as ItemData.
    /// </summary>
    public class ItemLocationQty : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Private here, unlike ItemData's protected helper, so a derived class cannot raise these
        /// notifications itself.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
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
        /// Integer ids and text codes are held side by side below. Nothing keeps the id and the
        /// code of the same location or item in agreement.
        /// </summary>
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

        private int locationId;

        public int LocationId
        {
            get { return locationId; }
            set
            {
                locationId = value;
                OnPropertyChanged(nameof(LocationId));
            }
        }

        private int itemId;

        public int ItemId
        {
            get { return itemId; }
            set
            {
                itemId = value;
                OnPropertyChanged(nameof(ItemId));
            }
        }


        private string locationCode = string.Empty;

        public string LocationCode
        {
            get { return locationCode; }
            set
            {
                locationCode = value;
                OnPropertyChanged(nameof(LocationCode));
            }
        }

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

        /// <summary>
        /// Decimal quantity expressed in the UOM text below. The class performs no unit conversion.
        /// </summary>
        private decimal qty;

        public decimal Qty
        {
            get { return qty; }
            set
            {
                qty = value;
                OnPropertyChanged(nameof(Qty));
            }
        }

        /// <summary>
        /// Empty string by default, like LocationCode and ItemCode.
        /// </summary>
        private string uom = string.Empty;

        public string UOM
        {
            get { return uom; }
            set
            {
                uom = value;
                OnPropertyChanged(nameof(UOM));
            }
        }

        /// <summary>
        /// Starts at 0 and is stored as given. No calculation in this class uses it.
        /// </summary>
        private decimal mostRecentCost;

        public decimal MostRecentCost
        {
            get { return mostRecentCost; }
            set
            {
                mostRecentCost = value;
                OnPropertyChanged(nameof(MostRecentCost));
            }
        }
    }
}
