/*
 * Mirrors the delivery order store for sales orders: it caches sales orders with their children,
 * along with every item row, from the shared SQLite connection. After the constructor creates the
 * tables and loads the cache, reads filter that cache by the logged-in company. Each write method
 * updates the database and then rebuilds both collections from it. One static lock, shared by all
 * instances, keeps the write-and-reload steps from interleaving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using SQLiteNetExtensions.Extensions;
using RenlaLor.Models;
using System.Collections.ObjectModel;

namespace RenlaLor.Data
{
    public class SalesOrderDataAccess
    {
        /// <summary>
        /// This lock is separate from the one in DeliveryOrderDataAccess, so a sales order write
        /// and a delivery order write can run at the same time.
        /// </summary>
        private static Object collisionLock = new Object();

        private int salesOrderId;

        public ObservableCollection<SalesOrderModel> SalesOrders { get; set; }
        public ObservableCollection<ItemData> Items { get; set; }


        public SalesOrderDataAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<SalesOrderModel>();
            GlobalVariables.DBConn.database.CreateTable<ItemData>();

            // GetAllWithChildren loads each sales order together with its related records, so a
            // cached order can be used without further queries.
            SalesOrders = new ObservableCollection<SalesOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<SalesOrderModel>());
            Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
        }

        public SalesOrderModel GetSalesOrder(int soId)
        {
            try
            {
                // Both conditions must hold: a matching id that belongs to another company returns
                // null, just as a missing id or an exception does.
                return SalesOrders.FirstOrDefault(x => x.SalesOrderId.Equals(soId) && x.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
            catch
            {
                return null;
            }

        }

        public List<SalesOrderModel> GetSalesOrders()
        {
            try
            {
                // A copy is returned; an exception returns null instead of an empty list, so
                // callers must handle both.
                return SalesOrders.Where(x => x.CompanyId == GlobalVariables.LoginAuth.CompanyId).ToList();
            }
            catch
            {
                return null;
            }
        }

        public void SaveSalesOrder(SalesOrderModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // The recursive insert stores the order and its children, and the update that
                    // follows writes the order's relationships.
                    GlobalVariables.DBConn.database.InsertWithChildren(so, true);
                    GlobalVariables.DBConn.database.UpdateWithChildren(so);

                    SalesOrders = null; Items = null;
                    SalesOrders = new ObservableCollection<SalesOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<SalesOrderModel>());
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());

                    // Read after the insert, so it holds the id carried by the stored order
                    // object.
                    salesOrderId = so.SalesOrderId;
                }

            }
            catch (Exception ex) { throw; }

        }

        public int GetLastSavedId()
        {
            try
            {
                // Looks at the last cached order across all companies; an empty cache makes the
                // property access throw, and the catch turns that into 0.
                return SalesOrders.LastOrDefault().SalesOrderId;
            }
            catch
            {
                return 0;
            }

        }

        public void UpdateSalesOrder(SalesOrderModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // Adds the order if its key is new, otherwise overwrites the stored row, with
                    // children written recursively.
                    GlobalVariables.DBConn.database.InsertOrReplaceWithChildren(so, true);

                    SalesOrders = null; Items = null;
                    SalesOrders = new ObservableCollection<SalesOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<SalesOrderModel>());
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }

            }
            catch (Exception ex) { throw; }

        }

        public void DeleteSalesOrder(SalesOrderModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // Passing true deletes the order's related children too, and the reload below
                    // drops it from the cache.
                    GlobalVariables.DBConn.database.Delete(so, true);

                    SalesOrders = null; Items = null;
                    SalesOrders = new ObservableCollection<SalesOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<SalesOrderModel>());
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }

            }
            catch (Exception ex) { throw; }

        }

        public void PurgeAllSalesOrders()
        {
            try
            {
                lock (collisionLock)
                {
                    // Only the sales order table is emptied; the Items rows stay, so the Items
                    // collection reloads them unchanged.
                    GlobalVariables.DBConn.database.DropTable<SalesOrderModel>();
                    GlobalVariables.DBConn.database.CreateTable<SalesOrderModel>();
                }

                SalesOrders = null; Items = null;
                SalesOrders = new ObservableCollection<SalesOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<SalesOrderModel>());
                Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
            }
            catch (Exception ex) { throw; }
        }

    }
}
