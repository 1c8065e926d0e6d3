using System;
using System.IO;
using RenlaLor.Data;
using RenlaLor.Droid.Services;
using SQLite;
using Xamarin.Forms;

[assembly: Dependency(typeof(DatabaseConnection))]
namespace RenlaLor.Droid.Services
{
    /// <summary>
    /// Opens the app's database file in the personal folder.
    /// </summary>
    public class DatabaseConnection : IDatabaseConnection
    {
        public SQLiteConnection DbConnection()
        {
            return new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), DBConn.DatabaseFile));
        }
    }
}
