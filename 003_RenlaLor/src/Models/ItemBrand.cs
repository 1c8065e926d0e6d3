/*
 * Describes an item brand as a SQLite-net row that reports changes. Each setter stores its field
 * and then raises PropertyChanged under the property's name. With no Table attribute, SQLite-net
 * names the table after the class, ItemBrand. Id is the auto-increment primary key, and the text
 * fields start as string.Empty.
 */
using System;
using System.ComponentModel;
using SQLite;

namespace RenlaLor.Models
{
    public class ItemBrand : INotifyPropertyChanged
    {
        #region Class properties
        /// <summary>
        /// Stays 0 on a new object until SQLite-net assigns the key on insert.
        /// </summary>
        private int _id;
        [PrimaryKey, AutoIncrement]
        public int Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
                this.OnPropertyChanged(nameof(Id));
            }
        }

        private int companyId;
        public int CompanyId
        {
            get
            {
                return companyId;
            }

            set
            {
                companyId = value;
                this.OnPropertyChanged(nameof(CompanyId));
            }
        }

        /// <summary>
        /// ItemBrandName has no Unique or Indexed attribute, so two rows may share a name, even
        /// within one CompanyId.
        /// </summary>
        private string itemBrandName = string.Empty;
        public string ItemBrandName
        {
            get
            {
                return itemBrandName;
            }

            set
            {
                itemBrandName = value;
                this.OnPropertyChanged(nameof(ItemBrandName));
            }
        }

        private string description = string.Empty;
        public string Description
        {
            get
            {
                return description;
            }

            set
            {
                description = value;
                this.OnPropertyChanged(nameof(Description));
            }
        }

        private string description2 = string.Empty;
        public string Description2
        {
            get
            {
                return description2;
            }

            set
            {
                description2 = value;
                this.OnPropertyChanged(nameof(Description2));
            }
        }


        private string note = string.Empty;
        public string Note
        {
            get
            {
                return note;
            }

            set
            {
                note = value;
                this.OnPropertyChanged(nameof(Note));
            }
        }

        /// <summary>
        /// LastUpdate defaults to DateTime.MinValue. No setter in this class touches it when
        /// another field changes.
        /// </summary>
        private DateTime lastUpdate;
        public DateTime LastUpdate
        {
            get
            {
                return lastUpdate;
            }

            set
            {
                lastUpdate = value;
                this.OnPropertyChanged(nameof(LastUpdate));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// No check is made for an unchanged value, so assigning the same text again still notifies
        /// listeners. The null-conditional call skips raising when nothing is subscribed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
