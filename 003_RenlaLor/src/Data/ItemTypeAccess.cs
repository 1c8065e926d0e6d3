/*
 * Reads and writes ItemType rows in the shared SQLite connection from GlobalVariables.DBConn,
 * limited to the logged-in company's CompanyId. Lookups by name or id return null or an empty
 * sequence when nothing matches. Saves insert or update depending on the Id. Deletes work by one
 * Id, by company, or by rebuilding the whole table. Writes run under a static lock, and
 * BeginTransaction and Commit let a caller wrap several writes in one transaction.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;

namespace RenlaLor.Data
{
    public class ItemTypeAccess
    {
        /// <summary>
        /// Creates the ItemType table if needed so the queries below have a table to run against.
        /// </summary>
        public ItemTypeAccess()
        {
           
            GlobalVariables.DBConn.database.CreateTable<ItemType>();
        }

        public void AddNewItemTypes()
        {
        }

        /// <summary>
        /// Matches the type name exactly and restricts results to the current company.
        /// </summary>
        public IEnumerable<ItemType> GetFilteredItemTypes(string itemTypeName)
        {
            // The query stays deferred and runs when the caller enumerates it, using the CompanyId
            // in effect at that moment.
            return (from cust in GlobalVariables.DBConn.database.Table<ItemType>()
                    where cust.ItemTypeName == itemTypeName && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId
                    select cust).AsEnumerable();
        }

        /// <summary>
        /// Lists every type of the current company. The result is deferred, like the filtered
        /// query.
        /// </summary>
        public IEnumerable<ItemType> GetAllItemTypes()
        {
            return (from cust in GlobalVariables.DBConn.database.Table<ItemType>()
                    where cust.CompanyId == GlobalVariables.LoginAuth.CompanyId
                    select cust).AsEnumerable();
        }

        public IEnumerable<ItemType> GetFilteredItemTypesSQL(string itemTypeName)
        {
            lock (collisionLock)
            {
                // Query runs immediately with both values bound as parameters and returns the
                // loaded rows.
                return GlobalVariables.DBConn.database.Query<ItemType>("SELECT * FROM ItemType WHERE ItemTypeName = ? AND CompanyId = ?",
                    itemTypeName, GlobalVariables.LoginAuth.CompanyId).AsEnumerable();
            }
        }


        public ItemType GetItemType(int id)
        {
            // Returns null when the id is absent or belongs to another company.
            return GlobalVariables.DBConn.database.Table<ItemType>().Where(i => i.Id == id && i.CompanyId == GlobalVariables.LoginAuth.CompanyId).FirstOrDefault();
        }

        public ItemType GetItemType(string type)
        {
            return GlobalVariables.DBConn.database.Table<ItemType>().Where(i => i.ItemTypeName == type && i.CompanyId == GlobalVariables.LoginAuth.CompanyId).FirstOrDefault();
        }

        public int SaveItemType(ItemType itemInstance)
        {
            lock (collisionLock)
            {
                // Id 0 means the row was never stored. Id 12 is updated and returns 12, while Id 0
                // is inserted.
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

        public void SaveAllItemTypes()
        {
            lock (collisionLock)
            {
                // Joins a transaction the caller already began rather than starting a new one.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                    GlobalVariables.DBConn.database.BeginTransaction();
                foreach (ItemType item in GlobalVariables.DBConn.database.Table<ItemType>())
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

                // Commits the open transaction, which includes any writes the caller made after
                // BeginTransaction.
                GlobalVariables.DBConn.database.Commit();
            }
        }

        public int DeleteItem(ItemType itemInstance)
        {
            var id = itemInstance.Id;
            // Id 0 skips the delete and returns 0, so a caller can tell an unsaved item apart.
            if (id != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<ItemType>(id);
                }
            }

            return id;
        }

        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                // Only rows of the logged-in company are removed.
                GlobalVariables.DBConn.database.Execute("DELETE FROM ItemType WHERE CompanyId = ?", GlobalVariables.LoginAuth.CompanyId);
                return;
            }
        }

        public void DeleteAllItemsPurge()
        {
            lock (collisionLock)
            {
                // Drops rows for all companies, then recreates an empty table so later queries
                // still find it.
                GlobalVariables.DBConn.database.DropTable<ItemType>();
                GlobalVariables.DBConn.database.CreateTable<ItemType>();
                return;
            }
        }

        public void BeginTransaction()
        {
            lock (collisionLock)
            {
                // Skips starting a transaction when one is already open on the connection.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                    GlobalVariables.DBConn.database.BeginTransaction();
            }
        }

        public void Commit()
        {
            lock (collisionLock)
            {
                // Commits the transaction opened by BeginTransaction or by a save routine.
                GlobalVariables.DBConn.database.Commit();
            }
        }

        #region Synchronous Class methods
        /// <summary>
        /// One static lock shared by all ItemTypeAccess instances, separate from the lock in
        /// ItemModelAccess.
        /// </summary>
        static object collisionLock = new object();
        #endregion
    }
}
