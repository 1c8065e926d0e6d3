/*
 * Reads and writes ItemBarcode rows through the shared SQLite connection in
 * GlobalVariables.DBConn, limiting most reads and the bulk delete to the company in
 * GlobalVariables.LoginAuth. Writes, the raw-SQL lookup and the transaction helpers run under a
 * static lock that belongs to this class alone. The LINQ reads return deferred table queries that
 * run without the lock when they are enumerated. Callers can group writes by calling
 * BeginTransaction, then the saves, then Commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenlaLor.Models;
using SQLite;

namespace RenlaLor.Data
{
    public class ItemBarcodeAccess
    {
        /// <summary>
        /// Static, so all instances share it, but it is separate from the locks in the other access
        /// classes that use the same connection.
        /// </summary>
        static object collisionLock = new object();

        public ItemBarcodeAccess()
        {
           // CreateTable creates the table if it is missing; the seeding method called for an
           // empty table has no body, so the table stays empty.
           GlobalVariables.DBConn.database.CreateTable<ItemBarcode>();
            if (GlobalVariables.DBConn.database.Table<ItemBarcode>().Any() == false)
                AddNewItemBarcodes();

        }
        public void AddNewItemBarcodes()
        {
        }
        /// <summary>
        /// Get the item barcodes of the current company matching a barcode.
        /// </summary>
        /// <param name="itemBarcode"></param>
        /// <returns></returns>
        public IEnumerable<ItemBarcode> GetFilteredItemBarcodes(string itemBarcode)
        {
            {
                // Matches both the barcode and the current company; the query runs when the result
                // is enumerated, so CompanyId is read at that moment.
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Table<ItemBarcode>().Where(cust => cust.Barcode == itemBarcode && cust.CompanyId == GlobalVariables.LoginAuth.CompanyId);
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            }
        }
        public IEnumerable<ItemBarcode> GetFilteredItemBarcodesSQL(String barcode)
        {
            lock (collisionLock)
            {
                
                // Unlike GetFilteredItemBarcodes, this matches on barcode only, across all
                // companies, and Query returns a filled list while still inside the lock.
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Query<ItemBarcode>("SELECT * FROM ItemBarcode WHERE Barcode = ?", barcode);
               
                
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            }
        }
        /// <summary>
        /// Get all item barcodes of the current company.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<ItemBarcode> GetAllBarcodes()
        {
            
                var _SalesBarcodeGroupList = GlobalVariables.DBConn.database.Table<ItemBarcode>().Where(i => i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
                return _SalesBarcodeGroupList.AsEnumerable(); ;
            
        }
        /// <summary>
        /// Get an item barcode of the current company by id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ItemBarcode GetItemBarcode(int id)
        {

            // Returns null when no row of the current company has this id.
            var itemInstance = GlobalVariables.DBConn.database.Table<ItemBarcode>().FirstOrDefault(i => i.Id == id && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            return itemInstance; ;

        }

        public ItemBarcode GetItemBarcode(string barcode)
        {

            // Returns null when nothing matches; if several rows share the barcode, the first row
            // SQLite returns is used, since no ordering is applied.
            var itemInstance = GlobalVariables.DBConn.database.Table<ItemBarcode>().FirstOrDefault(i => i.Barcode == barcode && i.CompanyId == GlobalVariables.LoginAuth.CompanyId);
            return itemInstance; ;

        }

        public void BeginTransaction()
        {
            lock (collisionLock)
            {
                // Opens a transaction only when none is open, so repeated calls open just one;
                // Commit makes no such check.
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

        /// <summary>
        /// Save an item barcode.
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        public int SaveItemBarcode(ItemBarcode itemInstance)
        {
            lock (collisionLock)
            {
                // Id 0 marks a new row. For example, Id 0 inserts the row and returns the Id the
                // object holds after the insert, while Id 7 updates row 7 and returns 7.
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
        /// Save all item barcodes.
        /// </summary>
        public void SaveAllItemBarcodes()
        {
            lock (collisionLock)
            {
                // Rewrites every stored row of every company: rows read back from the table are
                // updated by Id, and the insert branch runs only for an Id of 0. The final Commit
                // also ends any transaction opened earlier through BeginTransaction.
                if (GlobalVariables.DBConn.database.IsInTransaction == false)
                    GlobalVariables.DBConn.database.BeginTransaction();
                foreach (var _SalesBarcodeGroup in GlobalVariables.DBConn.database.Table<ItemBarcode>())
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
        /// Delete an item barcode record.
        /// </summary>
        /// <param name="itemInstance"></param>
        /// <returns></returns>
        public int DeleteItem(ItemBarcode itemInstance)
        {
            var Id = itemInstance.Id;
            // An Id of 0 means the row was never saved, so nothing is deleted and 0 is returned;
            // otherwise the row is deleted by key without checking its company.
            if (Id != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<ItemBarcode>(Id);
                }
            }
            return Id;
        }

        /// <summary>
        /// Delete all item barcode records of the current company.
        /// </summary>
        public void DeleteAllItemBarcodes()
        {
            lock (collisionLock)
            {
                // The company id is appended to the SQL text; for company 12 this runs DELETE FROM
                // ItemBarcode WHERE CompanyId = 12 and leaves other companies' rows in place.
                GlobalVariables.DBConn.database.Execute("DELETE FROM ItemBarcode WHERE CompanyId = " +
                    GlobalVariables.LoginAuth.CompanyId.ToString());
                return;
            }
        }
        /// <summary>
        /// Drop and recreate the item barcode table.
        /// </summary>
        public void DeleteAllItemBarcodesPurge()
        {
            lock (collisionLock)
            {
                // Unlike DeleteAllItemBarcodes, this removes the rows of every company and leaves
                // an empty table with the current schema.
                GlobalVariables.DBConn.database.DropTable<ItemBarcode>();
                GlobalVariables.DBConn.database.CreateTable<ItemBarcode>();
                return;
            }

        }
    }
}
