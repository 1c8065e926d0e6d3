/*
 * Tracks one tag reading for display: item code, serial number, description, consign flag, integer
 * quantity, a physical quantity kept as a string, RSSI and a relative distance. Every property
 * except Description raises PropertyChanged from its setter, passing its name as a string literal.
 * No equality check is made, so repeated assignments fire repeatedly. The class carries no
 * sqlite-net attributes, unlike the stored models.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenlaLor.Models
{
    public class TagItem : INotifyPropertyChanged
    {
        int _count;
        int _rssi;
        int _rdistance;
        string _itemcode;
        string _serialno;
        bool _isconsign;
        string phyQty;

        public string ItemCode
        {
            get
            {
                return _itemcode;
            }
            set
            {
                _itemcode = value;
                OnPropertyChanged("ItemCode");
            }
        }
        public string SerialNo
        {
            get
            {
                return _serialno;
            }
            set
            {
                _serialno = value;
                OnPropertyChanged("SerialNo");
            }
        }
        /// <summary>
        /// Description is an auto-property and raises no change notification.
        /// </summary>
        public string Description { get; set; }
        public bool IsConsign
        {
            get
            {
                return _isconsign;
            }
            set
            {
                _isconsign = value;
                OnPropertyChanged("IsConsign");
            }
        }
        /// <summary>
        /// Qty is backed by the _count field.
        /// </summary>
        public int Qty
        {
            get
            {
                return _count;
            }
            set
            {
                _count = value;
                OnPropertyChanged("Qty");
            }
        }
        /// <summary>
        /// PhyQty is a string, unlike the integer Qty, so no numeric format is enforced on it.
        /// </summary>
        public string PhyQty
        {
            get
            {
                return phyQty;
            }
            set
            {
                phyQty = value;
                OnPropertyChanged("PhyQty");
            }
        }
        public int RSSI
        {
            get
            {
                return _rssi;
            }
            set
            {
                _rssi = value;
                OnPropertyChanged("RSSI");
            }
        }
        public int RelativeDistance
        {
            get
            {
                return _rdistance;
            }
            set
            {
                _rdistance = value;
                OnPropertyChanged("RelativeDistance");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would supply the caller's name if none were passed, but every setter
        /// here passes one explicitly. The method is virtual, so a subclass can change how the
        /// event is raised.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
