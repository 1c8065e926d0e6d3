/*
 * Holds the details entered for issuing a set of orders: the order list, four text values and two
 * flags. Each property setter raises PropertyChanged so bound views refresh. ShowBtn is derived:
 * it is true when either flag is set, and both flag setters recompute it.
 */
using JsonDataClass;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenlaLor.ViewModels
{
    public class IssuanceInfoViewModel : INotifyPropertyChanged
    {
        string _lorryNumber;
        string _containerNumber;
        string _sealNumber;
        string _innerSealNumber;
        bool _isExport;
        bool _isLocal;
        /// <summary>
        /// Cached derived value that only the IsExport and IsLocal setters keep in step; assigning
        /// ShowBtn directly stays in effect until a flag next changes.
        /// </summary>
        bool _showBtn;

        public IssuanceInfoViewModel(List<JsonItemOrder> orderList)
        {
            OrderList = orderList;
            // Both flags still hold their default false here, so ShowBtn starts false; their
            // setters recompute it.
            ShowBtn = IsExport || IsLocal; 
        }
        /// <summary>
        /// Raises no change event, so replacing the list after binding does not refresh views.
        /// </summary>
        public List<JsonItemOrder> OrderList { get; set; }

        public string LorryNumber
        {
            get { return _lorryNumber; }
            set
            {
                _lorryNumber = value;
                OnPropertyChanged("LorryNumber");
            }
        }

        public string ContainerNumber
        {
            get { return _containerNumber; }
            set
            {
                _containerNumber = value;
                OnPropertyChanged("ContainerNumber");
            }
        }

        public string SealNumber
        {
            get { return _sealNumber; }
            set
            {
                _sealNumber = value;
                OnPropertyChanged("SealNumber");
            }
        }

        public string InnerSealNumber
        {
            get { return _innerSealNumber; }
            set
            {
                _innerSealNumber = value;
                OnPropertyChanged("InnerSealNumber");
            }
        }

        public bool IsExport  
        {
            get { return _isExport; }
            set
            {
                _isExport = value;
                OnPropertyChanged("IsExport");
                // Runs after the IsExport event, so listeners see that change before ShowBtn's;
                // with IsExport true and IsLocal false, ShowBtn becomes true.
                ShowBtn = IsExport || IsLocal;
            }
        }
        public bool IsLocal    
        {
            get { return _isLocal; }
            set
            {
                _isLocal = value;
                OnPropertyChanged("IsLocal");
                // Clearing IsLocal while IsExport is true leaves ShowBtn true.
                ShowBtn = IsExport || IsLocal;
            }
        }

        public bool ShowBtn     
        {
            get { return _showBtn; }
            set
            {
                // There is no equality check, so every assignment raises the event, even when the
                // value is unchanged.
                _showBtn = value;
                OnPropertyChanged("ShowBtn");
            }
        }

        #region INotifyPropertyChanged Implementation  
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name passed must match the property name exactly, or bound views ignore it; nothing
        /// is raised while there are no subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
