/*
 * Keeps goods-received records in SQLite and holds an in-memory copy of every GrnModel row, with
 * its children, plus every ItemData row, for fast lookups. The constructor gets a connection from
 * the platform DependencyService, stores it in the shared GlobalVariables.DBConn.database, creates
 * both tables and loads the two collections. The read methods filter that in-memory copy by the
 * logged-in company and take no lock. Each write runs under a lock shared by all instances of this
 * class, then rebuilds both collections as new objects. Code holding an earlier collection
 * reference therefore keeps the old contents and must read the property again after a write.
 */
using FreshMvvm;
using RenlaLor.Models;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace RenlaLor.Data
{
    public class GrnDataAccess
    {
        /// <summary>
        /// Static, so it serializes writes from every instance of this class, but not writes made
        /// through other data-access classes.
        /// </summary>
        private static object collisionLock = new object();
        public ObservableCollection<GrnModel> Grns { get; set; }
        public ObservableCollection<ItemData> Items { get; set; }

        /// <summary>
        /// Written only by SaveGrn; GetLastSavedId reads the cached list, not this field.
        /// </summary>
        private int OrderId;

        public GrnDataAccess()
        {
            // This overwrites the shared connection, so every other data-access class that reads
            // GlobalVariables.DBConn.database uses this connection from now on.
            GlobalVariables.DBConn.database = DependencyService.Get<IDatabaseConnection>().DbConnection();
            GlobalVariables.DBConn.database.CreateTable<GrnModel>();
            GlobalVariables.DBConn.database.CreateTable<ItemData>();
            // GetAllWithChildren also loads each GRN's related objects, so the cached GRNs come
            // with their children filled in.
            Grns = new ObservableCollection<GrnModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<GrnModel>(GlobalVariables.DBConn.database));
            Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
        }

        public GrnModel GetGrn(int soId)
        {
            try
            {
                // Returns null when no GRN matches both the order id and the company, and also
                // when the lookup throws, for example while LoginAuth is null.
                return Grns.FirstOrDefault(x => x.OrderId.Equals(soId) && x.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
            catch
            {
                return null;
            }
        }

        public List<GrnModel> GetGrns()
        {
            try
            {
                // Gives an empty list when the company has no GRNs, and null only when the filter
                // throws.
                return Grns.Where(x => x.CompanyId == GlobalVariables.LoginAuth.CompanyId).ToList();
            }
            catch
            {
                return null;
            }
        }

        public void SaveGrn(GrnModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // With recursive set to true, the related children are inserted as well. If
                    // this throws, for example on a duplicate key, the catch rethrows and the
                    // cached collections are left as they were.
                    GlobalVariables.DBConn.database.InsertWithChildren(so, true);
                    GlobalVariables.DBConn.database.UpdateWithChildren(so);

                    Grns = null;
                    Items = null;

                    Grns = new ObservableCollection<GrnModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<GrnModel>(GlobalVariables.DBConn.database));
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());

                    // OrderId is set only when the insert and reload succeed; any exception goes on
                    // to the caller.
                    OrderId = so.OrderId;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public int GetLastSavedId()
        {
            try
            {
                // Takes the last cached row across all companies, in the order the table returned
                // it: if the cached orders are 3 and 7, this returns 7. With an empty cache
                // LastOrDefault gives null, and reading OrderId on it throws, so 0 is returned.
                return Grns.LastOrDefault().OrderId;
            }
            catch
            {
                return 0;
            }
        }

        public void UpdateGrn(GrnModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // Replaces the stored row that has the same primary key, or inserts it if none
                    // exists; children are written too because recursive is true.
                    GlobalVariables.DBConn.database.InsertOrReplaceWithChildren(so, true);

                    Grns = null;
                    Items = null;

                    Grns = new ObservableCollection<GrnModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<GrnModel>(GlobalVariables.DBConn.database));
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void DeleteGrn(GrnModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // The true argument asks SQLiteNetExtensions to delete recursively, so
                    // children marked for cascade deletion go with the GRN.
                    GlobalVariables.DBConn.database.Delete(so, true);

                    Grns = null;
                    Items = null;

                    Grns = new ObservableCollection<GrnModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<GrnModel>(GlobalVariables.DBConn.database));
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void PurgeAllGrns()
        {
            try
            {
                lock (collisionLock)
                {
                    // Dropping and recreating the table removes the GRNs of every company, not
                    // only the logged-in one; the ItemData table is untouched.
                    GlobalVariables.DBConn.database.DropTable<GrnModel>();
                    GlobalVariables.DBConn.database.CreateTable<GrnModel>();
                }

                Grns = null;
                Items = null;

                // Unlike the other writes, this reload runs outside the lock.
                Grns = new ObservableCollection<GrnModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<GrnModel>(GlobalVariables.DBConn.database));
                Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
