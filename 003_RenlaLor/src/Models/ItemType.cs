/*
 * Describes an item type record for sqlite-net: a database-assigned key, a company id, name, short
 * code, two descriptions, an image string, a note and a last-update time. Every property follows
 * the same pattern. The setter writes the backing field and then raises PropertyChanged with the
 * property's name, even when the value is unchanged. Bindings therefore see each assignment in the
 * order the setters are called.
 */
using SQLite;
using System;
using System.ComponentModel;

namespace RenlaLor.Models
{
    public class ItemType : INotifyPropertyChanged
    {
        /// <summary>
        /// The string fields are initialised empty, so a freshly created type returns "" instead of
        /// null. A setter can still store null.
        /// </summary>
        string itemTypeName = string.Empty;
        string shortCode = string.Empty;
        string description = string.Empty;
        string description2 = string.Empty;
        string image = string.Empty;
        string note = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is private, so only this class raises the event. It does nothing when no
        /// handler is attached.
        /// </summary>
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
        /// CompanyId has no sqlite-net attribute, so it is stored as an ordinary column and starts
        /// at 0.
        /// </summary>
        private int companyId;
        public int CompanyId
        {
            get { return companyId; }
            set
            {
                companyId = value;
                OnPropertyChanged(nameof(CompanyId));
            }
        }

        public string ItemTypeName
        {
            get { return itemTypeName; }
            set
            {
                itemTypeName = value;
                OnPropertyChanged(nameof(ItemTypeName));
            }
        }


        public string ShortCode
        {
            get { return shortCode; }
            set
            {
                shortCode = value;
                OnPropertyChanged(nameof(ShortCode));
            }
        }


        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }



        public string Description2
        {
            get { return description2; }
            set
            {
                description2 = value;
                OnPropertyChanged(nameof(Description2));
            }
        }
    

        public string Image
        {
            get { return image; }
            set
            {
                image = value;
                OnPropertyChanged(nameof(Image));
            }
        }


        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }
        /// <summary>
        /// Until it is assigned, lastUpdate keeps default(DateTime), which is DateTime.MinValue.
        /// </summary>
        private DateTime lastUpdate;
        public DateTime LastUpdate
        {
            get { return lastUpdate; }
            set
            {
                lastUpdate = value;
                OnPropertyChanged(nameof(LastUpdate));
            }
        }

    }

}
