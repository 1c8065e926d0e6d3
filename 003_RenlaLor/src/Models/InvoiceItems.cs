/*
 * Holds one line item of an invoice. SQLite-net stores it in the InvoiceItems table, and OrderId
 * points at the parent InvoiceModel row. Each public property except OrderId raises
 * PropertyChanged from its setter, so data-bound controls pick up every assignment. Setters write
 * only their own backing field, so no total, balance or price is derived here. Fresh instances
 * carry empty strings, zero quantities, false flags, DateTime.MinValue dates and a RequestedQty of
 * 1.
 */
using System;
using System.ComponentModel;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RenlaLor.Models
{
    /// <summary>
    /// Fixes the table name, so the stored rows stay in InvoiceItems even if the class is renamed.
    /// </summary>
    [Table("InvoiceItems")]
    public class InvoiceItems : INotifyPropertyChanged
    {
        private int _id;
        private int companyId;

        /// <summary>
        /// Text fields begin as string.Empty rather than null, though any setter still accepts
        /// null.
        /// </summary>
        private string itemCode = string.Empty;

        private string description = string.Empty;

        private string desc2 = string.Empty;

        private string furtherDescription = string.Empty;

        private string itemGroup = string.Empty;

        private string itemType = string.Empty;

        private string salesUOM = string.Empty;
        /// <summary>
        /// Dates left unassigned stay DateTime.MinValue and are written to the database that way.
        /// </summary>
        private DateTime lastModified;
        private DateTime createdTimeStamp;
        private bool isActive;
        private DateTime lastUpdate;
        private string globalCode = string.Empty;

        private string itemBrand = string.Empty;

        private string itemModel = string.Empty;

        private string baseUOM = string.Empty;
        /// <summary>
        /// Decimal quantities allow fractions, unlike the int RequestedQty and DeliveredQty further
        /// down.
        /// </summary>
        private decimal orderQty;
        private decimal balQty;
        private decimal balUOMQty;
        private decimal minQty;
        private decimal maxQty;

        private string remark1 = string.Empty;

        private string remark2 = string.Empty;

        private string barcode = string.Empty;
        private decimal reOrderLvl;
        private decimal reOrderQty;
        private decimal countedQty;
        private string location = string.Empty;
        /// <summary>
        /// Defaults to 1, so a new line asks for one unit, and assigning 1 to a fresh instance
        /// raises no event.
        /// </summary>
        private int _requestedQty = 1;
        private decimal _sellingPrice;
        private int _deliveredQty;
        private bool _isExpanded;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Invokes PropertyChanged only when someone subscribes. Most callers pass literal names,
        /// so each literal must match its property, or listeners never hear the change.
        /// </summary>
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// The database assigns the value on insert, and SQLite-net stores it back through this
        /// setter, which also notifies listeners.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get => _id;
            set { _id = value; OnPropertyChanged("Id"); }
        }
        /// <summary>
        /// Links the line to the OrderId of its InvoiceModel. As an auto-property, it raises no
        /// change notification.
        /// </summary>
        [ForeignKey(typeof(InvoiceModel))]
        public int OrderId { get; set; }
        public int CompanyId
        {
            get => companyId;
            set { companyId = value; OnPropertyChanged("CompanyId"); }
        }


        public string ItemCode
        {
            get => itemCode;
            set { itemCode = value; OnPropertyChanged("ItemCode"); }
        }

        public string Description
        {
            get => description;
            set { description = value; OnPropertyChanged("Description"); }
        }

        public string Desc2
        {
            get => desc2;
            set { desc2 = value; OnPropertyChanged("Desc2"); }
        }

        public string FurtherDescription
        {
            get => furtherDescription;
            set { furtherDescription = value; OnPropertyChanged("FurtherDescription"); }
        }

        public string ItemGroup
        {
            get => itemGroup;
            set { itemGroup = value; OnPropertyChanged("ItemGroup"); }
        }

        public string ItemType
        {
            get => itemType;
            set { itemType = value; OnPropertyChanged("ItemType"); }

        }
        public string SalesUOM
        {
            get => salesUOM;
            set { salesUOM = value; OnPropertyChanged("SalesUOM"); }
        }
        public DateTime LastModified
        {
            get => lastModified;
            set { lastModified = value; OnPropertyChanged("LastModified"); }
        }

        public DateTime CreatedTimeStamp
        {
            get => createdTimeStamp;
            set { createdTimeStamp = value; OnPropertyChanged("CreatedTimeStamp"); }
        }

        public bool IsActive
        {
            get => isActive;
            set { isActive = value; OnPropertyChanged("IsActive"); }

        }

        public DateTime LastUpdate
        {
            get => lastUpdate;
            set { lastUpdate = value; OnPropertyChanged("LastUpdate"); }
        }

        public string GlobalCode
        {
            get => globalCode;
            set { globalCode = value; OnPropertyChanged("GlobalCode"); }
        }
        public string ItemBrand
        {
            get => itemBrand;
            set { itemBrand = value; OnPropertyChanged("ItemBrand"); }
        }

        public string ItemModel
        {
            get => itemModel;
            set { itemModel = value; OnPropertyChanged("ItemModel"); }
        }

        public string BaseUOM
        {
            get => baseUOM;
            set { baseUOM = value; OnPropertyChanged("BaseUOM"); }
        }

        public decimal OrderQty
        {
            get => orderQty;
            set { orderQty = value; OnPropertyChanged("OrderQty"); }
        }

        public decimal BalQty
        {
            get => balQty;
            set { balQty = value; OnPropertyChanged("BalQty"); }
        }

        public decimal BalUOMQty
        {
            get => balUOMQty;
            set { balUOMQty = value; OnPropertyChanged("BalUOMQty"); }
        }

        public decimal MinQty
        {
            get => minQty;
            set { minQty = value; OnPropertyChanged("MinQty"); }
        }
        public decimal MaxQty
        {
            get => maxQty;
            set { maxQty = value; OnPropertyChanged("MaxQty"); }
        }

        public string Remark1
        {
            get => remark1;
            set { remark1 = value; OnPropertyChanged("Remark1"); }
        }

        public string Remark2
        {
            get => remark2;
            set { remark2 = value; OnPropertyChanged("Remark2"); }
        }

        public string Barcode
        {
            get => barcode;
            set { barcode = value; OnPropertyChanged("Barcode"); }
        }

        public decimal ReOrderLvl
        {
            get => reOrderLvl;
            set { reOrderLvl = value; OnPropertyChanged("ReOrderLvl"); }
        }

        public decimal ReOrderQty
        {
            get => reOrderQty;
            set { reOrderQty = value; OnPropertyChanged("ReOrderQty"); }
        }

        public decimal CountedQty
        {
            get => countedQty;
            set { countedQty = value; OnPropertyChanged("CountedQty"); }
        }

        public string Location
        {
            get => location;
            set { location = value; OnPropertyChanged("Location"); }
        }
        /// <summary>
        /// The only setter that checks for equality. Writing the same number again, for example 2
        /// over 2, changes nothing and fires no event, so a two-way binding doesn't loop back on
        /// itself.
        /// </summary>
        public int RequestedQty
        {
            get => _requestedQty;
            set
            {
                if (_requestedQty != value)
                {
                    _requestedQty = value;
                    OnPropertyChanged(nameof(RequestedQty));
                }
            }
        }

        /// <summary>
        /// Notifies on every assignment, even an unchanged price. Line totals are not computed in
        /// this class.
        /// </summary>
        public decimal SellingPrice
        {
            get => _sellingPrice;
            set
            {
                _sellingPrice = value;
                OnPropertyChanged(nameof(SellingPrice));
            }
        }

        /// <summary>
        /// Held as an int, so only whole units count as delivered. No check ties it to RequestedQty
        /// or OrderQty.
        /// </summary>
        public int DeliveredQty
        {

            get => _deliveredQty;
            set
            {
                _deliveredQty = value;
                OnPropertyChanged(nameof(DeliveredQty));
            }
        }

        /// <summary>
        /// Without an [Ignore] attribute, SQLite-net persists this flag as a column like the rest.
        /// </summary>
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
            }
        }
    }
}
