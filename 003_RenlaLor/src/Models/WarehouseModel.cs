/*
 * Defines four SQLite table rows that double as bindable models: warehouses, bins, item quantities
 * per bin, and serialised items with their EPC. Each class keeps private fields behind properties.
 * Each setter stores the value and then raises PropertyChanged with the property's name, so a view
 * bound to a row refreshes when code changes it. Ids are SQLite auto-increment primary keys.
 * ItemSerial also carries a foreign key to TransactionModel for the extension library's
 * relationship handling. The classes only hold data; nothing here loads, saves or validates
 * values.
 */
using System.ComponentModel;

namespace RenlaLor.Models
{
    /// <summary>
    /// Row for one warehouse; WarehouseId is an int separate from the auto-increment Id, and
    /// nothing in this class links the two.
    /// </summary>
    public class WarehouseModel : INotifyPropertyChanged
    {
        private int id;
        private int companyId;
        private int warehouseId;
        /// <summary>
        /// Strings start empty rather than null, so a new row binds and saves without null text.
        /// </summary>
        private string name = string.Empty;
        private string description = string.Empty;
        /// <summary>
        /// Defaults to false, so a new warehouse is inactive until the flag is set.
        /// </summary>
        private bool isActive;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The ?. reads the event field once, so a handler removed between the check and the call
        /// can't cause a null reference; with no subscribers the call is skipped.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// AutoIncrement lets SQLite assign the key, so a new object keeps 0 here until it is
        /// inserted.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id
        {
            get { return id; }
            // Setters raise the event even when the value is unchanged; setting Id to 5 twice
            // notifies twice.
            set { id = value; OnPropertyChanged("Id"); }
        }
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; OnPropertyChanged("CompanyId"); }
        }
        public int WarehouseId
        {
            get { return warehouseId; }
            set { warehouseId = value; OnPropertyChanged("WarehouseId"); }
        }
        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }
        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; OnPropertyChanged("IsActive"); }
        }


    }

    /// <summary>
    /// Row for one bin; Parent and IsParent are set independently of each other.
    /// </summary>
    public class ItemBin : INotifyPropertyChanged
    {
        private int id;
        private int companyId;
        private string code = string.Empty;
        /// <summary>
        /// An unset EPC is empty text, not null.
        /// </summary>
        private string epcTag = string.Empty;
        /// <summary>
        /// Region, Warehouse and Parent start null, unlike the empty-string fields above, so code
        /// reading them must allow null until they are set.
        /// </summary>
        private string region;
        private string warehouse;
        private string description = string.Empty;
        private string parent;
        /// <summary>
        /// Both flags default to false on a new bin.
        /// </summary>
        private bool isActive;
        private bool isParent;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; OnPropertyChanged("CompanyId"); }
        }
        public string Region
        {
            get { return region; }
            set { region = value; OnPropertyChanged("Region"); }
        }
        public string Warehouse
        {
            get { return warehouse; }
            set { warehouse = value; OnPropertyChanged("Warehouse"); }
        }
        public string Code
        {
            get { return code; }
            // The name string must match the property exactly, or bindings on Code won't refresh;
            // renaming a property means changing its string too.
            set { code = value; OnPropertyChanged("Code"); }
        }
        public string EpcTag
        {
            get { return epcTag; }
            set { epcTag = value; OnPropertyChanged("EpcTag"); }
        }
        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }
        public string Parent
        {
            get { return parent; }
            set { parent = value; OnPropertyChanged("Parent"); }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; OnPropertyChanged("IsActive"); }
        }
        public bool IsParent
        {
            get { return isParent; }
            set { isParent = value; OnPropertyChanged("IsParent"); }
        }

    }

    /// <summary>
    /// Quantity of one item in one bin; it holds both the numeric ids and the codes of the bin and
    /// the item, and each is set on its own.
    /// </summary>
    public class ItemBinQty : INotifyPropertyChanged
    {
        private int id;
        private int companyId;
        private int binId;
        private string binCode = string.Empty;
        private int itemId;
        private string itemCode = string.Empty;
        /// <summary>
        /// decimal keeps quantities such as 0.1 exact, where binary floating types would round
        /// them.
        /// </summary>
        private decimal qty;
        private string uom = string.Empty;
        /// <summary>
        /// Same decimal type as Qty, so multiplying the two needs no conversion: Qty 2.5 times cost
        /// 4.00 gives exactly 10.000.
        /// </summary>
        private decimal mostRecentCost;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; OnPropertyChanged("CompanyId"); }
        }
        public int BinId
        {
            get { return binId; }
            set { binId = value; OnPropertyChanged("BinId"); }
        }
        public int ItemId
        {
            get { return itemId; }
            set { itemId = value; OnPropertyChanged("ItemId"); }
        }
        public string BinCode
        {
            get { return binCode; }
            set { binCode = value; OnPropertyChanged("BinCode"); }
        }
        public string ItemCode
        {
            get { return itemCode; }
            set { itemCode = value; OnPropertyChanged("ItemCode"); }
        }
        public decimal Qty
        {
            get { return qty; }
            set { qty = value; OnPropertyChanged("Qty"); }
        }
        public string UOM
        {
            get { return uom; }
            set { uom = value; OnPropertyChanged("UOM"); }
        }
        public decimal MostRecentCost
        {
            get { return mostRecentCost; }
            set { mostRecentCost = value; OnPropertyChanged("MostRecentCost"); }
        }

    }

    /// <summary>
    /// One serialised unit tied to an EPC number; every property raises PropertyChanged except
    /// TransactionId.
    /// </summary>
    public class ItemSerial : INotifyPropertyChanged
    {
        private int id;
        private int caseId;
	    private int companyId;
        /// <summary>
        /// Warehouse, Bin and Location start null, while the other strings start empty.
        /// </summary>
        private string warehouse;
        private string bin;
        private string location;
        private string serialNo = string.Empty;
        private bool rowCheck;
        private string epcNo = string.Empty;
        private string orderNo = string.Empty;
        private string sLoc = string.Empty;
        private string aisleCode = string.Empty;
        private string aisleBinCode = string.Empty;
        private string description = string.Empty;
        private string itemCode = string.Empty;
        private string uom = string.Empty;
        private string remark = string.Empty;
        /// <summary>
        /// Decimal, matching ItemBinQty.Qty, so quantities move between the two without conversion.
        /// </summary>
        private decimal qty;
        private bool isActive;
        /// <summary>
        /// InWarehouse, InOutlet, IsSold and IsConsign are independent flags; nothing here stops
        /// more than one of them from being true at once.
        /// </summary>
        private bool inWarehouse;
        private bool inOutlet;
        private bool isSold;
        private bool isConsign;

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id
        {
            get { return id; }
            set { id = value; OnPropertyChanged("Id"); }
        }
        public int CaseId
        {
            get { return caseId; }
            set { caseId = value; OnPropertyChanged("CaseId"); }
        }
        /// <summary>
        /// Marks TransactionId as the key SQLiteNetExtensions follows to TransactionModel; as an
        /// auto-property it raises no PropertyChanged, so a view bound to it won't update when it
        /// changes.
        /// </summary>
        [SQLiteNetExtensions.Attributes.ForeignKey(typeof(TransactionModel))]
        public int TransactionId { get; set; }
        public int CompanyId
        {
            get { return companyId; }
            set { companyId = value; OnPropertyChanged("CompanyId"); }
        }
        public string Warehouse
        {
            get { return warehouse; }
            set { warehouse = value; OnPropertyChanged("Warehouse"); }
        }
        public string Bin
        {
            get { return bin; }
            set { bin = value; OnPropertyChanged("Bin"); }
        }
        public string Location
        {
            get { return location; }
            set { location = value; OnPropertyChanged("Location"); }
        }
        /// <summary>
        /// Starts empty, like EpcNo; a serial and an EPC can each be set without the other.
        /// </summary>
        public string SerialNo
        {
            get { return serialNo; }
            set { serialNo = value; OnPropertyChanged("SerialNo"); }
        }
        public bool RowCheck
        {
            get { return rowCheck; }
            set { rowCheck = value; OnPropertyChanged("RowCheck"); }
        }
        public string EpcNo
        {
            get { return epcNo; }
            set { epcNo = value; OnPropertyChanged("EpcNo"); }
        }
        public string OrderNo
        {
            get { return orderNo; }
            set { orderNo = value; OnPropertyChanged("OrderNo"); }
        }
        public string SLoc
        {
            get { return sLoc; }
            set { sLoc = value; OnPropertyChanged("SLoc"); }
        }
        public string AisleCode
        {
            get { return aisleCode; }
            set { aisleCode = value; OnPropertyChanged("AisleCode"); }
        }
        public string AisleBinCode
        {
            get { return aisleBinCode; }
            set { aisleBinCode = value; OnPropertyChanged("AisleBinCode"); }
        }
        public string Description
        {
            get { return description; }
            set { description = value; OnPropertyChanged("Description"); }
        }
        public string ItemCode
        {
            get { return itemCode; }
            set { itemCode = value; OnPropertyChanged("ItemCode"); }
        }
        public string UOM
        {
            get { return uom; }
            set { uom = value; OnPropertyChanged("UOM"); }
        }
        public string Remark
        {
            get { return remark; }
            set { remark = value; OnPropertyChanged("Remark"); }
        }
        public decimal Qty
        {
            get { return qty; }
            set { qty = value; OnPropertyChanged("Qty"); }
        }
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; OnPropertyChanged("IsActive"); }
        }
        public bool InWarehouse
        {
            get { return inWarehouse; }
            set { inWarehouse = value; OnPropertyChanged("InWarehouse"); }
        }
        public bool InOutlet
        {
            get { return inOutlet; }
            set { inOutlet = value; OnPropertyChanged("InOutlet"); }
        }
        public bool IsSold
        {
            get { return isSold; }
            set { isSold = value; OnPropertyChanged("IsSold"); }
        }
        public bool IsConsign
        {
            get { return isConsign; }
            // Adding a property follows the same pattern as the others here: a backing field, a
            // setter that stores and then notifies, and a name string equal to the property name.
            set { isConsign = value; OnPropertyChanged("IsConsign"); }
        }

    }
}
