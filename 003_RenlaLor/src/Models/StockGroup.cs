/*
 * Models a stock group record for sqlite-net: a database-assigned key, a company id, name, short
 * code, two descriptions, sale code, note, last-update time, an image string and an active flag.
 * Each setter writes its field and raises PropertyChanged with the property's name, even when the
 * value is unchanged. StockGroupImg extends the record with an ImageSource property for display.
 * That property does not raise the event, so its value should be in place before a view binds to
 * it.
 */
using SQLite;
using System;
using System.ComponentModel;
using Xamarin.Forms;

namespace RenlaLor.Models
{
    public class StockGroup : INotifyPropertyChanged
    {
        string stockGroupName = string.Empty;
        string shortCode = string.Empty;
        string description = string.Empty;
        string description2 = string.Empty;
        string saleCode = string.Empty;
        string note = string.Empty;
        /// <summary>
        /// Like the other strings, the image string starts empty rather than null.
        /// </summary>
        string imageBinStr = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// This method is protected, unlike the private helpers in the other models, so subclasses
        /// such as StockGroupImg can raise the event too.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName)); }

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

        public string StockGroupName
        {
            get { return stockGroupName; }
            set
            {
                stockGroupName = value;
                OnPropertyChanged(nameof(StockGroupName));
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

        public string SaleCode
        {
            get { return saleCode; }
            set
            {
                saleCode = value;
                OnPropertyChanged(nameof(SaleCode));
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
        public string ImageBinStr
        {
            get { return imageBinStr; }
            set
            {
                imageBinStr = value;
                OnPropertyChanged(nameof(ImageBinStr));
            }
        }

        /// <summary>
        /// isActive starts false, so a new group is inactive until the flag is set.
        /// </summary>
        private bool isActive;
        #region Publics
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }

        #endregion
    }
    /// <summary>
    /// Inherits every stored field and its notification, and adds only a display-side image source.
    /// </summary>
    public class StockGroupImg : StockGroup
    {
        /// <summary>
        /// This initialiser relies on Xamarin.Forms' implicit string-to-ImageSource conversion. The
        /// field therefore starts as a source built from the empty string, not null.
        /// </summary>
        private ImageSource imageBinSource = string.Empty;
        public ImageSource ImageBinSource
        {
            get { return imageBinSource; }
            // This setter raises no PropertyChanged, so bindings do not see a replaced source.
            set
            {
                imageBinSource = value;
            }
        }
    }
}
