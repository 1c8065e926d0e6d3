/*
 * Bindable sqlite-net row for the StockCountItems table. It holds an item's identity, descriptive
 * text, dates, balance quantities and a counted quantity at a location. Every setter stores its
 * value and then raises PropertyChanged through a private helper, whether or not the value
 * changed. Compared with ItemData, it adds SerialNo and UOM and drops the order, pricing and
 * reorder fields.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    /// <summary>
    /// Table name set explicitly rather than taken from the class name.
    /// </summary>
    [SQLite.Table("StockCountItems")]
    public class StockCountItemData : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Private, so a derived class cannot raise notifications through it.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
        /// <summary>
        /// Zero until the insert assigns the auto-increment key.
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
        /// Public field behind SerialNo. Assigning SerialNo raises PropertyChanged, while writing
        /// this field directly does not. sqlite-net maps properties, so only SerialNo becomes a
        /// column.
        /// </summary>
        public String serialNo = string.Empty;
        public String SerialNo
        {
            get { return serialNo; }
            set
            {
                serialNo = value;
                OnPropertyChanged(nameof(SerialNo));
            }
        }

        /// <summary>
        /// Counting unit, kept apart from BaseUOM. No conversion between the two happens in this
        /// class.
        /// </summary>
        private String uom = string.Empty;
        public String UOM
        {
            get { return uom; }
            set
            {
                uom = value;
                OnPropertyChanged(nameof(UOM));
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
        /// LastModified, CreatedTimeStamp and LastUpdate default to DateTime.MinValue until
        /// assigned.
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
        /// BalQty and BalUOMQty are stored separately. Neither setter touches the other.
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
        /// Starts at 0. Nothing here compares it with BalQty or computes a variance.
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
        /// Location text, empty by default like the other string fields.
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
    }



    

}
