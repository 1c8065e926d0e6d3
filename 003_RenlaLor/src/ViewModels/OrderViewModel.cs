/*
 * Loads the receiving orders for the current operation mode from the server into a full list, and
 * shows a filtered copy of it. GetOrders replaces the full list and then reapplies the last search
 * text through Filter, so a refresh keeps the user's search. Filter builds a new shown collection
 * each time, which also raises the two visibility properties.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JsonDataClass;
using JsonDataClass.HHT;
using Rg.Plugins.Popup.Services;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.Views;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The receiving orders of the current mode, with a search over their numbers; the query tab
    /// is the home screen's tag query.
    /// </summary>
    public class OrderViewModel : AboutViewModel
    {
        /// <summary>
        /// The full server list; Filter builds OrderList from it and never changes it.
        /// </summary>
        List<JsonOrder> _orders = new List<JsonOrder>();
        ObservableCollection<JsonOrder> _orderList = new ObservableCollection<JsonOrder>();
        /// <summary>
        /// The last text given to Filter, kept so GetOrders can apply it again; null until then,
        /// which shows every order.
        /// </summary>
        string _searchText;
        bool _isRefreshing;

        public OrderViewModel(View content) : base(content)
        {
            RefreshCommand = new Command(async () => await GetOrders());
        }

        public ICommand RefreshCommand { get; }

        public ObservableCollection<JsonOrder> OrderList
        {
            get { return _orderList; }
            set
            {
                _orderList = value;
                OnPropertyChanged("OrderList");
                // Both visibility properties are computed from OrderList's count, so they are
                // raised whenever a new collection is set.
                OnPropertyChanged("AllListVisible");
                OnPropertyChanged("EmptyListMsgVisible");
            }
        }

        public bool AllListVisible => OrderList.Count > 0;
        public bool EmptyListMsgVisible => OrderList.Count == 0;

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { _isRefreshing = value; OnPropertyChanged("IsRefreshing"); }
        }

        /// <summary>
        /// Printed tag ranges are paired to "Generate" orders and RFID tags to "Pairing" orders;
        /// the unpair modes ask for the orders that have tags paired.
        /// </summary>
        public async Task GetOrders()
        {
            IsRefreshing = true;
            var mode = GlobalVariables.OpMode;
            // Example: RfidUnPair asks for Pairing orders with the paired flag true, UnPair asks
            // for Generate orders with it true, and any other mode asks for Generate orders with
            // it false.
            var type = mode == OperationMode.RfidPairing || mode == OperationMode.RfidUnPair ? ReceivingDocType.Pairing : ReceivingDocType.Generate;
            var resp = await SyncService.GetReceivingOrders(type.ToString(), mode == OperationMode.UnPair || mode == OperationMode.RfidUnPair);
            if (resp.Success)
            {
                _orders = resp.Orders;
                Filter(_searchText);
            }
            else
            {
                // On failure the previous list stays shown, and IsRefreshing is still cleared
                // below.
                await PopupNavigation.Instance.PushAsync(new ErrorPopupPage(resp.Message, true));
            }
            IsRefreshing = false;
        }

        public void Filter(string text)
        {
            _searchText = text;
            // Case-insensitive: both sides are upper-cased and the text is trimmed, so " ab1 "
            // matches order "AB123". Whitespace-only text shows all orders.
            OrderList = new ObservableCollection<JsonOrder>(string.IsNullOrWhiteSpace(text)
                ? _orders
                : _orders.Where(x => x.OrderNo.ToUpper().Contains(text.Trim().ToUpper())));
        }
    }
}
