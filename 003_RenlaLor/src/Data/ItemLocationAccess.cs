/*
 * Reads, writes and clears the ItemLocation table on the shared connection in
 * GlobalVariables.DBConn; the constructor creates the table if it is missing.
 */
using System.Collections.Generic;
using RenlaLor.Models;

namespace RenlaLor.Data
{
    public class ItemLocationAccess
    {
        /// <summary>
        /// Static, so every instance locks the same object, and calls from different threads run
        /// one at a time.
        /// </summary>
        static object collisionLock = new object();

        public ItemLocationAccess()
        {
            GlobalVariables.DBConn.database.CreateTable<ItemLocation>();
        }

        public IEnumerable<ItemLocation> GetAll()
        {
            lock (collisionLock)
            {
                // ToList runs inside the lock, so the query finishes before another call can touch
                // the table.
                return GlobalVariables.DBConn.database.Table<ItemLocation>().ToList();
            }
        }

        public void SaveAll(IEnumerable<ItemLocation> locations)
        {
            lock (collisionLock)
            {
                GlobalVariables.DBConn.database.InsertAll(locations);
            }
        }

        public void DeleteAllItemsPurge()
        {
            lock (collisionLock)
            {
                // Drops the locations of every user; the table is recreated at once, empty.
                GlobalVariables.DBConn.database.DropTable<ItemLocation>();
                GlobalVariables.DBConn.database.CreateTable<ItemLocation>();
            }
        }
    }
}
