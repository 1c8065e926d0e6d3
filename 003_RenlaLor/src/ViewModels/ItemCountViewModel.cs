/*
 * Holds bindable state for counting one stock item: a quantity kept both as a decimal and as a
 * string, a maximum, busy and refresh flags, a title, and a list of units of measure with the
 * current selection. Every property with a custom setter raises PropertyChanged with its own name.
 * Item and MaxQty are plain auto-properties and raise nothing. The constructor seeds the unit list
 * with a single entry taken from the item.
 */
using RenlaLor.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenlaLor.ViewModels
{
    public class ItemCountViewModel : INotifyPropertyChanged
    {
        private bool isBusy;
        private bool _isRefreshing;
        private ItemUOM selectedUom;
        private List<ItemUOM> itemUoms;
        public StockCountItemData Item { get; set; }

        /// <summary>
        /// Starts at 1 while quantityStr starts at "0". No code here keeps the two in step, so
        /// setting one leaves the other unchanged.
        /// </summary>
        private decimal quantity = decimal.One;
        public decimal Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
                OnPropertyChanged("Quantity");
            }
        }

        private string quantityStr = "0";
        public string QuantityStr
        {
            get
            {
                return quantityStr;
            }
            set
            {
                quantityStr = value;
                OnPropertyChanged("QuantityStr");
            }
        }

        /// <summary>
        /// Defaults to 0, and nothing in this class checks Quantity against it.
        /// </summary>
        public decimal MaxQty { get; set; }

        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        private string title = string.Empty;
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public bool IsRefreshing { get => _isRefreshing; set { _isRefreshing = value; OnPropertyChanged("IsRefreshing"); } }

        public ItemUOM SelectedUom { get => selectedUom; set { selectedUom = value; OnPropertyChanged("SelectedUom"); } }
        /// <summary>
        /// Only assigning a new list raises the event. Adding to the existing list notifies
        /// nothing.
        /// </summary>
        public List<ItemUOM> ItemUoms { get => itemUoms ; set { itemUoms = value; OnPropertyChanged("ItemUoms"); } }

        public ItemCountViewModel(StockCountItemData item = null)
        {
            Title = "Item Qty Count";
            Item = item;
            // Assigns the field directly, so no ItemUoms notification fires during construction.
            itemUoms = new List<ItemUOM>();
            // The object is always created, so the check below always passes and the list always
            // holds this one entry. When item is null, its UOM is null.
            SelectedUom = new ItemUOM { UOM = item?.UOM };

            if (SelectedUom != null)
                ItemUoms.Add(SelectedUom);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setters pass their names explicitly, so the caller-name default is not relied on.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
