/*
 * Holds the stored settings row: a database-assigned key, last sync time, server address, user
 * name, password, token, device id, server credential and a transfer segment number. Each setter
 * writes its field and raises PropertyChanged with the property's name, so bound settings screens
 * update on every assignment. The event fires even when the value is unchanged.
 */
using SQLite;
using System;
using System.ComponentModel;

namespace RenlaLor.Models
{
    /// <summary>
    /// The Table attribute fixes the sqlite-net table name as "Settings", whatever the class is
    /// named.
    /// </summary>
    [Table("Settings")]
    public class Settings: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
        /// <summary>
        /// LastSync stays DateTime.MinValue until it is assigned.
        /// </summary>
        private DateTime _lastSync;
        public DateTime LastSync
        {
            get { return _lastSync; }
            set
            {
                _lastSync = value;
                OnPropertyChanged(nameof(LastSync));
            }
        }

        //ServerIp
        private string _serverIp;
        /// <summary>
        /// These string settings have no initialiser, so each reads null until set. This differs
        /// from the empty-string defaults in the other models.
        /// </summary>
        public string ServerIp
        {
            get { return _serverIp; }
            set
            {
                _serverIp = value;
                OnPropertyChanged(nameof(ServerIp));
            }
        }


        //USer Name
        private string _username;
        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged(nameof(Username));
            }
        }


        //Password
        private string _password;
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }


        //Token
        private string _token;
        public string Token
        {
            get { return _token; }
            set
            {
                _token = value;
                OnPropertyChanged(nameof(Token));
            }
        }

        //DeviceId
        private string _deviceId;
        public string DeviceId
        {
            get { return _deviceId; }
            set
            {
                _deviceId = value;
                OnPropertyChanged(nameof(DeviceId));
            }
        }

        //ServerCredential
        private string _serverCredential;
        public string ServerCredential
        {
            get { return _serverCredential; }
            set
            {
                _serverCredential = value;
                OnPropertyChanged(nameof(ServerCredential));
            }
        }

        //TransferSegment
        private int _transferSegment;
        /// <summary>
        /// TransferSegment starts at 0, and nothing here limits its range.
        /// </summary>
        public int TransferSegment
        {
            get { return _transferSegment; }
            set
            {
                _transferSegment = value;
                OnPropertyChanged(nameof(TransferSegment));
            }
        }
    }
}
