/*
 * Reads and writes ItemBinQty rows through the shared SQLite connection in GlobalVariables.DBConn,
 * and most queries keep only rows whose CompanyId matches the logged-in company. Constructing an
 * instance creates the table, so that must happen before the other calls. Writes and the raw SQL
 * queries take one static lock shared by every instance, while the LINQ Table queries run without
 * it. BeginTransaction and Commit let a caller group many writes into one transaction, and
 * SaveAllItemBinQtys joins that transaction or opens its own, then commits either way.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;

namespace RenlaLor.Data
{
    public class ItemBinQtyAccess
    {
        /// <summary>
        /// Static, so callers using separate instances still serialize on one lock for the one
        /// shared connection.
        /// </summary>
        private static readonly object collisionLock = new object();
        public ItemBinQtyAccess()
        {
            // CreateTable creates the table if it is missing, so reads and writes through this
            // class find it in place.
            GlobalVariables.DBConn.database.CreateTable<ItemBinQty>();

        }
        public IEnumerable<ItemBinQty> GetAllItemBinQtys()
        {
            // AsEnumerable keeps the table query deferred, so the SELECT runs only when the caller
            // enumerates it, outside any lock.
            return (from qty in GlobalVariables.DBConn.database.Table<ItemBinQty>() where qty.CompanyId == GlobalVariables.LoginAuth.CompanyId select qty).AsEnumerable();
        }

        public IEnumerable<ItemBinQty> GetFilteredItemBinQtys(string itemCode, string locationCode, string uom)
        {
            // Matches the bin through BinCode, while the SQL overloads below test a LocationCode
            // column with the same argument.
            return (from qty in GlobalVariables.DBConn.database.Table<ItemBinQty>() where qty.ItemCode == itemCode && qty.BinCode == locationCode && qty.CompanyId == GlobalVariables.LoginAuth.CompanyId && qty.UOM == uom select qty).AsEnumerable();
        }
        public IEnumerable<ItemBinQty> GetFilteredItemBinQtys(string itemCode, string locationCode)
        {
            return (from qty in GlobalVariables.DBConn.database.Table<ItemBinQty>() where qty.ItemCode == itemCode && qty.BinCode == locationCode && qty.CompanyId == GlobalVariables.LoginAuth.CompanyId select qty).AsEnumerable();
        }
        public IEnumerable<ItemBinQty> GetFilteredItemBinQtySQL(string itemCode, string locationCode, string uom)
        {
            lock (collisionLock)
            {
                // Query builds the full result list while the lock is held, so the read is
                // finished before other locked work can start.
                return GlobalVariables.DBConn.database.Query<ItemBinQty>("SELECT * FROM ItemBinQty WHERE ItemCode = ? AND LocationCode = ? AND UOM = ? AND CompanyId = ?", itemCode, locationCode, uom, GlobalVariables.LoginAuth.CompanyId).AsEnumerable();
            }
        }
        public IEnumerable<ItemBinQty> GetFilteredItemBinQtySQL(string itemCode, string locationCode)
        {
            lock (collisionLock)
            {
                return GlobalVariables.DBConn.database.Query<ItemBinQty>("SELECT * FROM ItemBinQty WHERE ItemCode = ? AND LocationCode = ? AND CompanyId = ?", itemCode, locationCode, GlobalVariables.LoginAuth.CompanyId).AsEnumerable();
            }
        }
        public ItemBinQty GetItemBinQty(string itemCode, string locationCode, string uom)
        {
                return GlobalVariables.DBConn.database.Table<ItemBinQty>().FirstOrDefault(i => i.ItemCode == itemCode && i.BinCode == locationCode && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.UOM == uom);
        }
        public ItemBinQty GetItemBinQty(int itemId, int locationId, string uom)
        {
            return GlobalVariables.DBConn.database.Table<ItemBinQty>().FirstOrDefault(i => i.ItemId == itemId && i.BinId == locationId && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.UOM == uom);
        }
        public decimal GetItemBinCount(int itemId, int locationId, string uom)
        {
            // Gives the Qty of the first matching row, or 0 when there is none: with no row for
            // item 5 in bin 2, the ?. yields null and ?? turns it into 0.
            return GlobalVariables.DBConn.database.Table<ItemBinQty>().FirstOrDefault(i => i.ItemId == itemId && i.BinId == locationId && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.UOM == uom)?.Qty ?? 0;
        }
        public ItemBinQty GetItemBinQty(int id)
        {
            // Looks up by Id alone, with no CompanyId filter, unlike the other lookups.
            return GlobalVariables.DBConn.database.Table<ItemBinQty>().FirstOrDefault(i => i.Id == id);
        }
        public List<ItemBinQty> GetAllItemBinQty()
        {
            return GlobalVariables.DBConn.database.Table<ItemBinQty>().Where(i => i.CompanyId == GlobalVariables.LoginAuth.CompanyId).ToList();
        }
        
        public int SaveItemBinQty(ItemBinQty itemInstance)
        {
            lock (collisionLock)
            {
                // An Id of 0 marks a row not yet stored, so it is inserted, and any other Id
                // updates the existing row.
                if (itemInstance.Id != 0)
                {

                    GlobalVariables.DBConn.database.Update(itemInstance);
                    return itemInstance.Id;
                }
                else
                {
                    GlobalVariables.DBConn.database.Insert(itemInstance);
                    return itemInstance.Id;
                }
            }

        }

        public void SaveAllItemBinQtys()
        {
            lock (collisionLock)
            {
                // Joins a transaction already opened by BeginTransaction instead of starting a
                // second one, but the Commit below still ends it.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                {
                    GlobalVariables.DBConn.database.BeginTransaction();
                }

                // Walks the rows already in the table for every company and writes each one back.
                foreach (var entry in GlobalVariables.DBConn.database.Table<ItemBinQty>())
                {
                    if (entry.Id != 0)
                    {
                        GlobalVariables.DBConn.database.Update(entry);
                    }
                    else
                    {
                        GlobalVariables.DBConn.database.Insert(entry);
                    }
                }


                GlobalVariables.DBConn.database.Commit();
            }
        }

        public int DeleteItem(ItemBinQty itemInstance)
        {
            // An Id of 0 deletes nothing and returns 0.
            int id = itemInstance.Id;
            if (id != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<ItemBinQty>(id);
                }
            }
            return id;
        }
        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                // Removes only the current company's rows, because CompanyId is placed straight
                // into the SQL text.
                GlobalVariables.DBConn.database.Execute("DELETE FROM ItemBinQty WHERE CompanyId = " + GlobalVariables.LoginAuth.CompanyId);
            }

        }

        public void DeleteAllItemsPurge()
        {
            lock (collisionLock)
            {
                // Dropping and recreating the table clears the rows of every company, unlike
                // DeleteAllItems.
                GlobalVariables.DBConn.database.DropTable<ItemBinQty>();
                GlobalVariables.DBConn.database.CreateTable<ItemBinQty>();
            }
        }

        //you should put all sqlite commands in between this on a long sync operation
        //to speed things up hugely
        public void BeginTransaction()
        {
            lock (collisionLock)
            {
                // Checks IsInTransaction first, so calling this twice does not try to open a
                // second transaction.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                {
                    GlobalVariables.DBConn.database.BeginTransaction();
                }
            }
        }

        public void Commit()
        {
            lock (collisionLock)
            {
                // Commits whatever transaction is open on the shared connection, including one
                // opened elsewhere.
                GlobalVariables.DBConn.database.Commit();
            }
        }
    }
}
