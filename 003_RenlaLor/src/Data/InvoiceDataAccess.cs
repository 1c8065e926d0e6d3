/*
 * Keeps invoices in SQLite and holds an in-memory copy of every InvoiceModel row, with its
 * children, plus every ItemData row. Unlike GrnDataAccess, the constructor does not get a
 * connection itself, so GlobalVariables.DBConn.database must already be assigned before this class
 * is created. Reads filter the in-memory copy by the logged-in company without locking. Saves,
 * updates, deletes and purges write under a static lock, then rebuild both collections as new
 * objects. The ItemData table is shared with GrnDataAccess, but each class keeps its own Items
 * copy, so a write through one class leaves the other's Items as they were.
 */
using RenlaLor.Models;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenlaLor.Data
{
    public class InvoiceDataAccess
    {
        /// <summary>
        /// A separate lock from GrnDataAccess, so an invoice write and a GRN write are not
        /// serialized against each other.
        /// </summary>
        private static object collisionLock = new object();
        public ObservableCollection<InvoiceModel> Invoices { get; set; }
        public ObservableCollection<ItemData> Items { get; set; }

        /// <summary>
        /// Set only after a successful SaveInvoice; no method in this class reads it back.
        /// </summary>
        private int OrderId;

        public InvoiceDataAccess()
        {
            // CreateTable leaves an existing table and its rows in place, so building this object
            // again keeps stored invoices.
            GlobalVariables.DBConn.database.CreateTable<InvoiceModel>();
            GlobalVariables.DBConn.database.CreateTable<ItemData>();
            Invoices = new ObservableCollection<InvoiceModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<InvoiceModel>(GlobalVariables.DBConn.database));
            Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
        }

        public InvoiceModel GetInvoice(int soId)
        {
            try
            {
                // Gives null both when no invoice matches the order id and the current company,
                // and when the lookup throws, for example if LoginAuth is null.
                return Invoices.FirstOrDefault(x => x.OrderId.Equals(soId) && x.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            }
            catch
            {
                return null;
            }
        }

        public List<InvoiceModel> GetInvoices()
        {
            try
            {
                // Gives an empty list when nothing matches, and null only if the filter throws.
                return Invoices.Where(x => x.CompanyId == GlobalVariables.LoginAuth.CompanyId).ToList();
            }
            catch
            {
                return null;
            }
        }

        public void SaveInvoice(InvoiceModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // Inserts the invoice together with its children; on failure the exception is
                    // rethrown unchanged and the caches keep their previous contents.
                    GlobalVariables.DBConn.database.InsertWithChildren(so, true);
                    GlobalVariables.DBConn.database.UpdateWithChildren(so);

                    Invoices = null;
                    Items = null;

                    Invoices = new ObservableCollection<InvoiceModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<InvoiceModel>(GlobalVariables.DBConn.database));
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());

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
                // Gives the OrderId of the last cached invoice, whatever its company. With an
                // empty cache, reading OrderId on the null result throws and 0 comes back.
                return Invoices.LastOrDefault().OrderId;
            }
            catch
            {
                return 0;
            }
        }

        public void UpdateInvoice(InvoiceModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // Overwrites the row that has the same primary key, or adds a new one,
                    // together with its children.
                    GlobalVariables.DBConn.database.InsertOrReplaceWithChildren(so, true);

                    Invoices = null;
                    Items = null;

                    Invoices = new ObservableCollection<InvoiceModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<InvoiceModel>(GlobalVariables.DBConn.database));
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void DeleteInvoice(InvoiceModel so)
        {
            try
            {
                lock (collisionLock)
                {
                    // Deletes recursively, so children configured for cascade deletion are removed
                    // too.
                    GlobalVariables.DBConn.database.Delete(so, true);

                    Invoices = null;
                    Items = null;

                    Invoices = new ObservableCollection<InvoiceModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<InvoiceModel>(GlobalVariables.DBConn.database));
                    Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void PurgeAllInvoices()
        {
            try
            {
                lock (collisionLock)
                {
                    // Drop-and-create clears invoices for all companies; cached Items still hold
                    // every ItemData row afterwards.
                    GlobalVariables.DBConn.database.DropTable<InvoiceModel>();
                    GlobalVariables.DBConn.database.CreateTable<InvoiceModel>();
                }

                Invoices = null;
                Items = null;

                // This reload runs after the lock is released.
                Invoices = new ObservableCollection<InvoiceModel>(SQLiteNetExtensions.Extensions.ReadOperations.GetAllWithChildren<InvoiceModel>(GlobalVariables.DBConn.database));
                Items = new ObservableCollection<ItemData>(GlobalVariables.DBConn.database.Table<ItemData>());
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
