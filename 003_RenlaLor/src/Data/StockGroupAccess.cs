/*
 * Reads and writes StockGroup rows through the shared SQLite connection in GlobalVariables.DBConn.
 * Most lookups are limited to the company in GlobalVariables.LoginAuth and to rows with IsActive
 * set, while GetEveryGroups also returns inactive groups and the deletes remove rows outright.
 * Writes, the raw-SQL lookup and the transaction helpers share a static lock that belongs to this
 * class alone. The LINQ reads return deferred queries that run without the lock when they are
 * enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using SQLite;

namespace RenlaLor.Data
{
    public class StockGroupAccess
    {
        /// <summary>
        /// Shared only by instances of this class; ItemBarcodeAccess locks on its own object around
        /// the same connection.
        /// </summary>
        static object collisionLock = new object();

        public StockGroupAccess()
        {
            // Only creates the table if it is missing; unlike ItemBarcodeAccess, no seeding method
            // is called here.
            GlobalVariables.DBConn.database.CreateTable<StockGroup>();

        }
        public void AddNewStockGroups()
        {
        }
        /// <summary>
        /// Get the active stock groups of the current company matching a name.
        /// </summary>
        /// <param name="stockGroupName"></param>
        /// <returns></returns>
        public IEnumerable<StockGroup> GetFilteredStockGroups(string stockGroupName)
        {
            {
                // Needs an exact name match, the current company and IsActive, so an inactive
                // group with this name is not returned.
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Table<StockGroup>().Where(cust => cust.StockGroupName == stockGroupName && 
                cust.CompanyId == GlobalVariables.LoginAuth.CompanyId && cust.IsActive);
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            }
        }
        public IEnumerable<StockGroup> GetFilteredStockGroupsSQL(String stockGroupName)
        {
            lock (collisionLock)
            {
                
                // Matches on the name only, so groups of every company, active or not, are
                // returned; Query runs at once inside the lock.
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Query<StockGroup>("SELECT * FROM StockGroup WHERE StockGroupName = ?",
                     stockGroupName);
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            }
        }
        /// <summary>
        /// Get all stockgroups of the current company.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<StockGroup> GetEveryGroups()
        {
            {
                // Includes inactive groups, unlike GetAllGroups below, which keeps only active
                // ones.
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Table<StockGroup>().Where(i => i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            }
        }
        public IEnumerable<StockGroup> GetAllGroups()
        {
            {
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Table<StockGroup>().Where(i => i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive == true);
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            }
        }
        /// <summary>
        /// Get an active stockgroup of the current company by id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public StockGroup GetStockGroup(int id)
        {

            // Returns null when the id belongs to another company or to an inactive group, as well
            // as when no such row exists.
            var itemInstance = GlobalVariables.DBConn.database.Table<StockGroup>().FirstOrDefault(i => i.Id == id && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive == true);
            return itemInstance; ;

        }
        /// <summary>
        /// Get an active stockgroup of the current company by name.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public StockGroup GetStockGroup(string group)
        {

            // Returns null for inactive groups; if one company has duplicate names, the first row
            // SQLite returns is used.
            var itemInstance = GlobalVariables.DBConn.database.Table<StockGroup>().FirstOrDefault(i => i.StockGroupName == group && i.CompanyId == GlobalVariables.LoginAuth.CompanyId && i.IsActive == true);
            return itemInstance; ;

        }

        /// <summary>
        /// Save a StockGroup.
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        public int SaveStockGroup(StockGroup itemInstance)
        {
            lock (collisionLock)
            {
                // Id 0 means a new group, which is inserted and the Id the object holds afterward
                // returned; any other Id updates that row and returns the same Id.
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

        /// <summary>
        /// Save all StockGroups.
        /// </summary>
        public void SaveAllStockGroups()
        {
            lock (collisionLock)
            {
                // Writes back every stored group of every company inside one transaction; the
                // Commit also ends any transaction opened through BeginTransaction.
                if (GlobalVariables.DBConn.database.IsInTransaction == false)
                    GlobalVariables.DBConn.database.BeginTransaction();
                foreach (var _SalesBarcodeGroup in GlobalVariables.DBConn.database.Table<StockGroup>())
                {
                    if (_SalesBarcodeGroup.Id != 0)
                    {
                        GlobalVariables.DBConn.database.Update(_SalesBarcodeGroup);
                    }
                    else
                    {
                        GlobalVariables.DBConn.database.Insert(_SalesBarcodeGroup);
                    }
                }
                GlobalVariables.DBConn.database.Commit();
            }
        }
        /// <summary>
        /// Delete a StockGroup record.
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        public int DeleteItem(StockGroup itemInstance)
        {
            var Id = itemInstance.Id;
            // Deletes by key regardless of company or IsActive; an Id of 0 skips the delete and
            // returns 0.
            if (Id != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<StockGroup>(Id);
                }
            }
            return Id;
        }

        /// <summary>
        /// Delete all StockGroup records of the current company.
        /// </summary>
        public void DeleteAllStockGroups()
        {
            lock (collisionLock)
            {
                // For company 12 this runs DELETE FROM StockGroup WHERE CompanyId = 12 and leaves
                // other companies' groups in place.
                GlobalVariables.DBConn.database.Execute("DELETE FROM StockGroup WHERE CompanyId = " +
                    GlobalVariables.LoginAuth.CompanyId.ToString());
                return;
            }
        }
        /// <summary>
        /// Drop and recreate the StockGroup table.
        /// </summary>
        public void DeleteAllStockGroupsPurge()
        {
            lock (collisionLock)
            {
                // Removes the groups of every company and leaves an empty table with the current
                // schema.
                GlobalVariables.DBConn.database.DropTable<StockGroup>();
                GlobalVariables.DBConn.database.CreateTable<StockGroup>();
                return;
            }
        }
        public void BeginTransaction()
        {
            lock (collisionLock)
            {
                // Opens a transaction only if none is open, so nested calls share the outer
                // transaction until Commit.
                if (GlobalVariables.DBConn.database.IsInTransaction == false)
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
    }
}
