/*
 * Reads and writes ItemBrand rows directly in SQLite through the shared
 * GlobalVariables.DBConn.database connection, with no in-memory copy. Writes, the SQL-text query
 * and the transaction helpers run under a static lock, while the LINQ lookups run without it.
 * BeginTransaction and Commit let a caller group several saves into one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using SQLite;

namespace RenlaLor.Data
{
    public class ItemBrandAccess
    {
        private static object collisionLock = new object();

        public ItemBrandAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemBrand>();
        }
        public void AddNewItemBrands()
        {
        }

        public IEnumerable<ItemBrand> GetFilteredItemBrands(string itemBrandName)
        {
            // sqlite-net turns this Where into SQL, but the query is deferred and only runs when
            // the result is enumerated.
            return GlobalVariables.DBConn.database.Table<ItemBrand>().Where(cust => cust.ItemBrandName == itemBrandName).AsEnumerable();
        }

        public IEnumerable<ItemBrand> GetFilteredItemBrandsSQL(string itemBrandName)
        {
            lock (collisionLock)
            {
                // Query runs at once inside the lock and returns a filled list; the ? placeholder
                // binds itemBrandName as a parameter.
                return GlobalVariables.DBConn.database.Query<ItemBrand>("SELECT * FROM ItemBrand WHERE ItemBrandName = ?", itemBrandName);
            }
        }

        public ItemBrand GetItemBrand(string brand)
        {
            // Returns null when no brand has this exact name.
            return GlobalVariables.DBConn.database.Table<ItemBrand>().FirstOrDefault(i => i.ItemBrandName == brand);
        }

        public ItemBrand GetItemBrand(int id)
        {
            return GlobalVariables.DBConn.database.Table<ItemBrand>().FirstOrDefault(i => i.Id == id);
        }

        public int SaveItemBrand(ItemBrand itemInstance)
        {
            lock (collisionLock)
            {
                // An Id of 0 marks a brand that is not yet stored, so it is inserted; any other Id
                // updates the existing row.
                if (itemInstance.Id != 0)
                {
                    GlobalVariables.DBConn.database.Update(itemInstance);
                    return itemInstance.Id;
                }
                else
                {
                    GlobalVariables.DBConn.database.Insert(itemInstance);
                    // sqlite-net writes the new key back into itemInstance when the key is
                    // auto-increment, so the returned Id reflects the inserted row.
                    return itemInstance.Id;
                }
            }
        }

        public void SaveAllItemBrands()
        {
            lock (collisionLock)
            {
                // Joins a transaction already opened through BeginTransaction instead of starting
                // a second one, and the Commit below then ends that outer transaction as well.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                {
                    GlobalVariables.DBConn.database.BeginTransaction();
                }

                // Every row here is read back from the table itself and written again, so rows
                // with a non-zero Id are simply updated in place.
                foreach (var item in GlobalVariables.DBConn.database.Table<ItemBrand>())
                {
                    if (item.Id != 0)
                    {
                        GlobalVariables.DBConn.database.Update(item);
                    }
                    else
                    {
                        GlobalVariables.DBConn.database.Insert(item);
                    }
                }

                GlobalVariables.DBConn.database.Commit();
            }
        }

        public int DeleteItem(ItemBrand itemInstance)
        {
            var id = itemInstance.Id;

            // With an Id of 0 nothing is deleted and 0 is returned; otherwise the row is removed
            // by primary key and its Id returned.
            if (id != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<ItemBrand>(id);
                }
            }
            return id;
        }

        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                // Removes every brand and leaves an empty table.
                GlobalVariables.DBConn.database.DropTable<ItemBrand>();
                GlobalVariables.DBConn.database.CreateTable<ItemBrand>();
            }
        }

        public void BeginTransaction()
        {
            // Shares the lock with the writes so a transaction is not opened in the middle of
            // another write.
            lock (collisionLock)
            {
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
                GlobalVariables.DBConn.database.Commit();
            }
        }
    }
}
