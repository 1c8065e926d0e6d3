/*
 * Gives each local model type an accessor whose constructor calls CreateTable on the shared
 * connection in GlobalVariables.DBConn. In sqlite-net, CreateTable makes the table when it is
 * missing and adds any columns the model has gained, leaving existing rows in place, so
 * constructing an accessor any number of times is harmless. The accessors hold no state and no
 * other members; building one is only a way to make sure its table exists before other code uses
 * it.
 */
using RenlaLor.Models;

namespace RenlaLor.Data
{
    /// <summary>
    /// Local tables that RefreshDatabase rebuilds; each accessor only makes sure its table exists.
    /// </summary>
    public class ItemDataAccess
    {
        /// <summary>
        /// Must run after GlobalVariables.DBConn is set, since it reaches the connection directly.
        /// </summary>
        public ItemDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemData>();
        }
    }

    public class ItemUomAccess
    {
        public ItemUomAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemUOM>();
        }
    }

    public class ItemBinAccess
    {
        public ItemBinAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemBin>();
        }
    }

    public class ItemAisleBinAccess
    {
        public ItemAisleBinAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemAisleBin>();
        }
    }

    public class ItemStorageBinAccess
    {
        public ItemStorageBinAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemStorageBin>();
        }
    }

    /// <summary>
    /// WarehouseModel and WarehouseMapModel below are separate model types, each given its own
    /// CreateTable call.
    /// </summary>
    public class WarehouseAccess
    {
        public WarehouseAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<WarehouseModel>();
        }
    }

    public class ItemLocationQtyAccess
    {
        public ItemLocationQtyAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemLocationQty>();
        }
    }

    public class TransactionDataAccess
    {
        public TransactionDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<TransactionModel>();
        }
    }

    /// <summary>
    /// The three stock-count accessors each create the table for their own model type; constructing
    /// one does not create the others.
    /// </summary>
    public class StockCountItemDataAccess
    {
        public StockCountItemDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<StockCountItemData>();
        }
    }

    public class StockCountSNItemDataAccess
    {
        public StockCountSNItemDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<StockCountSNItemData>();
        }
    }

    public class BlindStockCountSNItemDataAccess
    {
        public BlindStockCountSNItemDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<BlindStockCountSNItemData>();
        }
    }

    public class CustomerDataAccess
    {
        public CustomerDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<Customer>();
        }
    }

    public class SupplierDataAccess
    {
        public SupplierDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<Supplier>();
        }
    }

    /// <summary>
    /// Like the rest, this holds no query methods, only the table check.
    /// </summary>
    public class DeliveryRequestAccess
    {
        public DeliveryRequestAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<DeliveryRequestModel>();
        }
    }

    public class RepairReasonAccess
    {
        public RepairReasonAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<RepairReasonModel>();
        }
    }

    public class WriteOffReasonAccess
    {
        public WriteOffReasonAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<WriteOffReasonModel>();
        }
    }

    /// <summary>
    /// A column removed from UserModel is not dropped by CreateTable; the old column stays in the
    /// file.
    /// </summary>
    public class UserAccess
    {
        public UserAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<UserModel>();
        }
    }

    public class UserMapAccess
    {
        public UserMapAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<UserMapModel>();
        }
    }

    public class WarehouseMapAccess
    {
        public WarehouseMapAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<WarehouseMapModel>();
        }
    }
}
