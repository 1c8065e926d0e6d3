/*
 * Keeps an in-memory copy of delivery orders, loaded with their related child records, and of all
 * item rows from the shared SQLite connection in GlobalVariables.DBConn, and answers reads from
 * that copy. The constructor makes sure both tables exist and fills the collections. Each write
 * (save, update, delete, purge) changes the database first and then reloads both collections, so
 * an instance's cache only picks up writes made through that same instance. Reads filter by
 * GlobalVariables.LoginAuth.CompanyId at call time.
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
    public class DeliveryOrderDataAccess
    {
        /// <summary>
        /// Static, so writes are serialized across every instance of this class, but not against
        /// SalesOrderDataAccess, which holds a lock of its own.
        /// </summary>
        private static Object collisionLock = new Object();

        private int OrderId;

        public ObservableCollection<DeliveryOrderModel> DeliveryOrders { get; set; }
        public ObservableCollection<ItemData> Items { get; set; }


        public DeliveryOrderDataAccess()
        {
            // Both tables are created before the collections are loaded so that the first read
            // does not fail on a missing table.
            GlobalVariables.DBConn.database.CreateTable<DeliveryOrderModel>();
            GlobalVariables.DBConn.database.CreateTable<ItemData>();

            DeliveryOrders = new ObservableCollection<DeliveryOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<DeliveryOrderModel>());
            Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
        }

        public DeliveryOrderModel GetDeliveryOrder(int orderId)
        {
            try
            {
                // An order must match both the id and the logged-in company, so another company's
                // order with the same id yields null; any exception also returns null, which looks
                // the same as no match.
                return DeliveryOrders.FirstOrDefault(x => x.OrderId.Equals(orderId) && x.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
            catch
            {
                return null;
            }

        }

        public List<DeliveryOrderModel> GetDeliveryOrders()
        {
            try
            {
                // Returns a new list, so callers can change it without touching the cached
                // collection; on an exception it returns null rather than an empty list.
                return DeliveryOrders.Where(x => x.CompanyId == GlobalVariables.LoginAuth.CompanyId).ToList();
            }
            catch
            {
                return null;
            }
        }

        public void SaveDeliveryOrder(DeliveryOrderModel order)
        {
            try
            {
                lock (collisionLock)
                {
                    // The true flag makes the insert recursive, so related child objects are
                    // stored along with the order before its relationships are written by the
                    // update.
                    GlobalVariables.DBConn.database.InsertWithChildren(order, true);
                    GlobalVariables.DBConn.database.UpdateWithChildren(order);

                    DeliveryOrders = null; Items = null;
                    // New collection objects replace the old ones, so code still holding the
                    // previous DeliveryOrders or Items reference keeps the contents from before
                    // the save.
                    DeliveryOrders = new ObservableCollection<DeliveryOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<DeliveryOrderModel>());
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());

                    OrderId = order.OrderId;
                }

            }
            catch (Exception ex) { throw; }

        }

        public int GetLastSavedId()
        {
            try
            {
                // Not filtered by company, it takes the last element of the cached list; with no
                // orders, LastOrDefault gives null, the property access throws, and the catch
                // returns 0.
                return DeliveryOrders.LastOrDefault().OrderId;
            }
            catch
            {
                return 0;
            }

        }

        public void UpdateDeliveryOrder(DeliveryOrderModel order)
        {
            try
            {
                lock (collisionLock)
                {
                    // Inserts the order when its key is not yet stored and replaces the existing
                    // row otherwise, with children written recursively.
                    GlobalVariables.DBConn.database.InsertOrReplaceWithChildren(order, true);

                    DeliveryOrders = null; Items = null;
                    DeliveryOrders = new ObservableCollection<DeliveryOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<DeliveryOrderModel>());
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }

            }
            catch (Exception ex) { throw; }

        }

        public void DeleteDeliveryOrder(DeliveryOrderModel order)
        {
            try
            {
                lock (collisionLock)
                {
                    // The true flag asks the extensions library to delete the order's related
                    // children as well.
                    GlobalVariables.DBConn.database.Delete(order, true);

                    DeliveryOrders = null; Items = null;
                    DeliveryOrders = new ObservableCollection<DeliveryOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<DeliveryOrderModel>());
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }

            }
            catch (Exception ex) { throw; }

        }

        public void PurgeAllDeliveryOrders()
        {
            try
            {
                lock (collisionLock)
                {
                    // Dropping and recreating leaves the order table empty but keeps the item
                    // table, so after the reload GetDeliveryOrders returns an empty list and
                    // GetLastSavedId returns 0.
                    GlobalVariables.DBConn.database.DropTable<DeliveryOrderModel>();
                    GlobalVariables.DBConn.database.CreateTable<DeliveryOrderModel>();
                }

                DeliveryOrders = null; Items = null;
                DeliveryOrders = new ObservableCollection<DeliveryOrderModel>(GlobalVariables.DBConn.database.GetAllWithChildren<DeliveryOrderModel>());
                Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
            }
            catch (Exception ex) { throw; }
        }

    }
}
