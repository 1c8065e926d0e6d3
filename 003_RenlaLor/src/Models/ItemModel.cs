/*
 * Bindable sqlite-net record for an item model: a key, a company id, a name, a note, two
 * descriptions and a last-update time. Each setter stores its value and then raises
 * PropertyChanged, even when the new value equals the old one, so bound views refresh on every
 * assignment. With no Table attribute, sqlite-net names the table after the class.
 */
using JsonDataClass;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    public class ItemModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private int _id;
        /// <summary>
        /// Zero until an insert assigns the auto-increment key.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.AutoIncrement]
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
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

        /// <summary>
        /// Backing field for ItemModelName. All string fields here start empty rather than null.
        /// </summary>
        private string itemModeName = string.Empty;

        public string ItemModelName
        {
            get { return itemModeName; }
            set
            {
                itemModeName = value;
                OnPropertyChanged(nameof(ItemModelName));
            }
        }

        private string note = string.Empty;

        public string Note
        {
            get { return note; }
            set
            {
                note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        private string description = string.Empty;

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        private string description2 = string.Empty;

        public string Description2
        {
            get { return description2; }
            set
            {
                description2 = value;
                OnPropertyChanged(nameof(Description2));
            }
        }

        /// <summary>
        /// DateTime.MinValue until assigned. Nothing here stamps it automatically.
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
