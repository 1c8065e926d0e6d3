using System;
using System.IO;
using SQLite;

namespace RenlaLor.Data
{
    /// <summary>
    /// Holds the shared SQLite connection, opened on the app's database file in the personal folder.
    /// </summary>
    public class DBConn
    {
        public const string DatabaseFile = "RenlaLor.db3";

        public SQLiteConnection database { get; set; }

        public DBConn()
        {
            database = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DatabaseFile));
        }
    }

    /// <summary>
    /// The platform's way to open the app's database, resolved through DependencyService.
    /// </summary>
    public interface IDatabaseConnection
    {
        SQLiteConnection DbConnection();
    }
}
