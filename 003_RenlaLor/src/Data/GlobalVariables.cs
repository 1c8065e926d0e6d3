/*
 * Static holder of process-wide state shared by the rest of the app: settings, login data, sync
 * flags, the database connection holder, one data-access object per table group, and session
 * values such as the chosen customer, location and operation mode. Because every member is static,
 * each value is set once somewhere and then read directly by other classes. The data-access
 * classes below read DBConn.database and LoginAuth.CompanyId from here, so DBConn must hold an
 * object before any of them is constructed, and LoginAuth must be set before their
 * company-filtered reads can return rows.
 */
using JsonDataClass;
using RenlaLor.Models;
using System;

namespace RenlaLor.Data
{
    public class GlobalVariables
    {
        public static Settings AppSetting { get; set; } = null;
        /// <summary>
        /// Starts null; while it stays null, the GetGrn, GetGrns, GetInvoice and GetInvoices
        /// lookups throw inside their lambdas and return null.
        /// </summary>
        public static JsonAuth LoginAuth { get; set; } = null;
        public static Boolean BusySync { get; set; } = false;
        public static Boolean NeedSync { get; set; } = false;
        /// <summary>
        /// None of the data-access properties has an initializer, so each stays null until
        /// assigned.
        /// </summary>
        public static ItemDataAccess ItemDb { get; set; }
        public static ItemUomAccess ItemUomDb { get; set; }
        public static ItemBarcodeAccess BarcodeDb { get; set; }
        /// <summary>
        /// GrnDataAccess assigns DBConn.database but never creates DBConn itself, so a null DBConn
        /// makes every data-access constructor throw.
        /// </summary>
        public static DBConn DBConn { get; set; }
        public static ItemBinAccess BinDb { get; set; }
        public static ItemAisleBinAccess AisleBinDb { get; set; }
        public static ItemStorageBinAccess StorageBinDb { get; set; }
        public static ItemBinQtyAccess BinQtyDb { get; set; }
        public static ItemLocationAccess LocationDb { get; set; }
        public static WarehouseAccess WarehouseDb { get; set; }
        public static ItemLocationQtyAccess LocationQtyDb { get; set; }
        public static ItemModelAccess ItemModelDb { get; set; }
        public static ItemTypeAccess ItemTypeDb { get; set; }
        public static SalesOrderDataAccess SalesOrderDb { get; set; }
        public static TransactionDataAccess TransactionDb { get; set; }
        public static DeliveryOrderDataAccess DeliveryOrderDb { get; set; }
        public static InvoiceDataAccess InvoiceDb { get; set; }
        public static GrnDataAccess GrnDb { get; set; }
        public static StockCountItemDataAccess StockCountItemDb { get; set; }
        public static StockCountSNItemDataAccess StockCountSNItemDb { get; set; }
        public static BlindStockCountSNItemDataAccess BlindStockCountSNItemDb { get; set; }
        public static StockGroupAccess StockGroupDb { get; set; }
        public static CustomerDataAccess CustomerDb { get; set; }
        public static SupplierDataAccess SupplierDb { get; set; }
        public static DeliveryRequestAccess CaseDb { get; set; }
        public static RepairReasonAccess RepairReasonDb { get; set; }
        public static WriteOffReasonAccess WriteOffReasonDb { get; set; }
        public static UserAccess UserDb { get; set; }
        public static UserMapAccess UserMapDb { get; set; }
        public static WarehouseMapAccess WarehouseMapDb { get; set; }

        public static string SelectedCustomer { get; set; }
        public static string NewPallet { get; set; }
        public static string ExPallet { get; set; }
        public static Boolean IsPosted { get; set; } = false;
        public static Boolean IsComplier { get; set; } = false;
        public static Boolean IsHq { get; set; } = false;
        public static Boolean IsWait { get; set; } = false;
        public static Boolean IsError { get; set; } = false;

        public static string SelectedLocation { get; set; }
        /// <summary>
        /// Neither mode has an initializer, so both start at the type's default value until
        /// assigned.
        /// </summary>
        public static OperationMode OpMode { get; set; }
        public static OperationMode PreviousOpMode { get; set; }

        public static DeviceModel DeviceModel { get; set; }
        public static string Manufacturer { get; set; }
        public static Boolean IsGoogle { get; set; } = false;

    }
}
