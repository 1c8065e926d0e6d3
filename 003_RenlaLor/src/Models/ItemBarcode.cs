/*
 * Holds one barcode row for sqlite-net: a database-assigned key, a company id, and the barcode,
 * item code and UOM strings. Each setter stores the value and then raises PropertyChanged with
 * that property's name, so bound views refresh. There is no equality check, so assigning the same
 * value still raises the event.
 */
using SQLite;
using System.ComponentModel;

namespace RenlaLor.Models
{
    public class ItemBarcode : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising the event when no handler is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        private int _id;
        /// <summary>
        /// These sqlite-net attributes make Id the table key, numbered by the database on insert.
        /// </summary>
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

        /// <summary>
        /// The string fields start empty rather than null, so a new instance reads as blank until
        /// assigned.
        /// </summary>
        string barcode = string.Empty;
        public string Barcode

        {
            get { return barcode; }
            set
            {
                barcode = value;
                OnPropertyChanged(nameof(Barcode));
            }
        }

        string itemCode = string.Empty;
        public string ItemCode
        {
            get { return itemCode; }
            set
            {
                itemCode = value;
                OnPropertyChanged(nameof(ItemCode));
            }
        }

        string uom = string.Empty;
        public string UOM
        {
            get { return uom; }
            set
            {
                uom = value;
                OnPropertyChanged(nameof(UOM));
            }
        }


    }
}
