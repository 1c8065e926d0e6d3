/*
 * Keeps a single settings row in the shared SQLite connection, with a copy of it in the setting
 * property. The constructor creates the table, inserts a default row when the table is empty, then
 * loads the first row. GetSetting, SaveSetting and DeleteSetting read and write that row, and
 * ClearAllData wipes the app's temp and documents folders.
 */
using System;
using System.Linq;
using RenlaLor.Models;
using System.Collections.ObjectModel;
using SQLite;
using System.IO;

namespace RenlaLor.Data
{
    public class SettingAccess
    {
        static object collisionLock = new object();
        public Settings setting { get; set; }
        public SettingAccess()
        {


            GlobalVariables.DBConn.database.CreateTable<Settings>();
            if (GlobalVariables.DBConn.database.Table<Settings>().Any() == false)
                AddNewSettings();
            // AddNewSettings ensures there is at least one row, so index 0 exists; the object
            // AddNewSettings stored in setting is replaced by a fresh copy read back from the
            // table.
            setting = new ObservableCollection<Settings>(GlobalVariables.DBConn.database.Table<Settings>())[0];
        }
        public void AddNewSettings()
        {
            // LastSync is set ten years before the current local time.
            setting = new Settings { LastSync = DateTime.Now.AddYears(-10), ServerIp = "http:////localhost", ServerCredential = "Credential" };

            SaveSetting(setting);
        }
        /// <summary>
        /// Get the stored settings
        /// </summary>
        /// <returns>Settings</returns>
        public Settings GetSetting()
        {
            lock (collisionLock)
            {
                var _SettingsList = GlobalVariables.DBConn.database.Table<Settings>();
                return _SettingsList.FirstOrDefault();
            }
            
        }
        /// <summary>
        /// Save settings
        /// </summary>
        /// <param name="setting"></param>
        /// <returns>Settings id</returns>
        public int SaveSetting(Settings setting)
        {
            lock (collisionLock)
            {
                if (setting.Id != 0)
                {
                    GlobalVariables.DBConn.database.Update(setting);
                    return setting.Id;
                }
                else
                {
                    // An Id of 0 marks an unsaved settings object, which is inserted and the Id it
                    // holds afterward returned; any other Id updates that row.
                    GlobalVariables.DBConn.database.Insert(setting);
                    return setting.Id;
                }
            }
        }


        /// <summary>
        /// Delete settings
        /// </summary>
        /// <param name="setting"></param>
        /// <returns>Settings id</returns>
        public int DeleteSetting(Settings setting)
        {
            var SettingsId = setting.Id;
            if (SettingsId != 0)
            {
                lock (collisionLock)
                {
                    GlobalVariables.DBConn.database.Delete<Settings>(SettingsId);
                }
            }
            // The cached property is cleared even when Id is 0 and nothing was deleted.
            this.setting = null;
            return SettingsId;
        }

        public void ClearAllData()
        {
            try
            {
                var path = System.IO.Path.GetTempPath();
                if (Directory.Exists(path))
                {
                    // Both folders are deleted recursively and then recreated empty; any exception
                    // is swallowed, so a failure partway through stops the remaining steps and is
                    // not reported.
                    Directory.Delete(path, true);
                }
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                var sd = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                if (Directory.Exists(sd))
                {
                    Directory.Delete(sd, true);
                }
                if (!Directory.Exists(sd))
                    Directory.CreateDirectory(sd);
            }
            catch (Exception)
            {
            }
        }
    }
}
