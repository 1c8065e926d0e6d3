/*
 * Bindable record of one scanned entry: barcode, description, item code, unit text and counted
 * quantity. Each setter stores its value and raises PropertyChanged with the property name passed
 * explicitly. The class carries no sqlite-net attributes and no key field.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenlaLor.Models
{
    public class ScannedItems : INotifyPropertyChanged
    {
        private string barcode = string.Empty;

        public string Barcode
        {
            get { return barcode; }
            set
            {
                barcode = value;
                OnPropertyChanged(nameof(Barcode));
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

        private string itemCode = string.Empty;

        public string ItemCode
        {
            get { return itemCode; }
            set
            {
                itemCode = value;
                OnPropertyChanged(nameof(ItemCode));
            }
        }

        private string uom = string.Empty;

        public string UOM
        {
            get { return uom; }
            set
            {
                uom = value;
                OnPropertyChanged(nameof(UOM));
            }
        }

        /// <summary>
        /// Starts at 0. Being a decimal, it keeps fractional counts exact.
        /// </summary>
        private decimal countedQty;

        public decimal CountedQty
        {
            get { return countedQty; }
            set
            {
                countedQty = value;
                OnPropertyChanged(nameof(CountedQty));
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would supply the calling property's name if the argument were omitted,
        /// but the setters pass nameof explicitly. The method is protected virtual, so a subclass
        /// can change how notifications are raised.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
