/*
 * Reads and writes ItemModel rows in the shared SQLite connection held by GlobalVariables.DBConn,
 * scoped to the logged-in company. Reads build table queries filtered by name, id or CompanyId.
 * Writes choose insert or update from the Id. Writes and explicit transaction calls take a static
 * lock. Callers can group several writes by calling BeginTransaction, then the save or delete
 * methods, then Commit.
 */
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;

namespace RenlaLor.Data
{
    public class ItemModelAccess
    {
        /// <summary>
        /// Ensures the ItemModel table exists before any read or write through this instance.
        /// </summary>
        public ItemModelAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemModel>();
        }

        public void AddNewItemModels()
        {
        }

        /// <summary>
        /// Returns only rows whose name matches exactly and whose CompanyId equals the logged-in
        /// company's.
        /// </summary>
        public IEnumerable<ItemModel> GetFilteredItemModels(string ItemModelName)
        {

            // AsEnumerable keeps the query deferred, so it runs against the database only when the
            // caller enumerates the result.
            return (from cust in GlobalVariables.DBConn.database.Table<ItemModel>()
                     where cust.ItemModelName == ItemModelName && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId
                     select cust).AsEnumerable();


        }

        public IEnumerable<ItemModel> GetFilteredItemModelsSQL(string ItemModelName)
        {
            lock (collisionLock)
            {
                return GlobalVariables.DBConn.database.Query<ItemModel>("SELECT * FROM ItemModel WHERE ItemModel = ? AND CompanyId = ?", ItemModelName, GlobalVariables.LoginAuth.CompanyId).AsEnumerable();
            }
        }

        /// <summary>
        /// Returns null when no row has this id for the current company, even if another company's
        /// row has it.
        /// </summary>
        public ItemModel GetItemModel(int id)
        {
          return GlobalVariables.DBConn.database.Table<ItemModel>().Where(i => i.Id == id && i.CompanyId == GlobalVariables.LoginAuth.CompanyId).FirstOrDefault();
        }

        public ItemModel GetItemModel(string itemModel)
        {
            return GlobalVariables.DBConn.database.Table<ItemModel>().Where(i => i.ItemModelName == itemModel && i.CompanyId == GlobalVariables.LoginAuth.CompanyId).FirstOrDefault();
        }

        /// <summary>
        /// ToList runs the query at once, unlike the deferred filtered reads above.
        /// </summary>
        public List<ItemModel> GetAllItemModel()
        {
            return (from i in GlobalVariables.DBConn.database.Table<ItemModel>()  where i.CompanyId == GlobalVariables.LoginAuth.CompanyId select i).ToList();
        }

        public int SaveItemModel(ItemModel itemInstance)
        {
            lock (collisionLock)
            {
                // An Id of 0 marks a new row. Id 5 updates row 5 and returns 5, while Id 0 is
                // inserted and returns whatever Id holds afterward.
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

        public void SaveAllItemModels()
        {
            lock (collisionLock)
            {
                // Reuses a transaction the caller already opened instead of starting a second one.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                    GlobalVariables.DBConn.database.BeginTransaction();
                foreach (ItemModel item in GlobalVariables.DBConn.database.Table<ItemModel>())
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

                // Commits whatever transaction is open, including one started earlier through
                // BeginTransaction.
                GlobalVariables.DBConn.database.Commit();
            }
        }

        public int DeleteItem(ItemModel itemInstance)
        {
            var id = itemInstance.Id;
            // An Id of 0 has no stored row, so nothing is deleted and 0 is returned.
            if (id != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<ItemModel>(id);
                }
            }
            return id;
        }

        public void DeleteAllItems()
        {
            lock (collisionLock)
            {
                // Removes only the current company's rows and leaves other companies' data in
                // place.
                GlobalVariables.DBConn.database.Execute("DELETE FROM ItemModel WHERE CompanyId = ?", GlobalVariables.LoginAuth.CompanyId);
                return;
            }
        }
        public void DeleteAllItemsPurge()
        {
            lock (collisionLock)
            {
                // Dropping the table removes rows for every company, and recreating it leaves the
                // table empty with the same schema.
                GlobalVariables.DBConn.database.DropTable<ItemModel>();
                GlobalVariables.DBConn.database.CreateTable<ItemModel>();
                return;
            }
        }

        public void BeginTransaction()
        {
            lock (collisionLock)
            {
                // Does nothing if a transaction is already open, so repeated calls before Commit
                // are harmless.
                if (!GlobalVariables.DBConn.database.IsInTransaction)
                    GlobalVariables.DBConn.database.BeginTransaction();
            }
        }

        public void Commit()
        {
            lock (collisionLock)
            {
                GlobalVariables.DBConn.database.Commit();
            }
        }

        #region Synchronous Class methods
        /// <summary>
        /// Static, so every ItemModelAccess instance uses this one lock. ItemTypeAccess has its
        /// own, so the two classes do not block each other.
        /// </summary>
        static object collisionLock = new object();
        #endregion
    }
}
