using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The lines of receiving orders, or of one picking order. Receiving, Print and Picking tick
    /// lines and confirm them; the other modes open a tapped line. A refresh keeps the lines that
    /// still have serials to receive, or quantity to pick.
    /// </summary>
    public class OrderDetailsViewModel : TC20BaseViewModel
    {
        ObservableCollection<JsonItemOrderDetails> _details;
        bool _isBusy;

        public OrderDetailsViewModel(List<string> orderNos, List<JsonItemOrderDetails> details)
        {
            OrderNos = orderNos;
            Details = new ObservableCollection<JsonItemOrderDetails>(details);
            RefreshCommand = new Command(async () => await RefreshData());
        }

        public OrderDetailsViewModel(string orderNo, List<JsonItemOrderDetails> details) : this(new List<string> { orderNo }, details)
        {
            OrderNo = orderNo;
        }

        /// <summary>
        /// Returns false when the lines cannot be fetched or none is left.
        /// </summary>
        public async Task<bool> RefreshData()
        {
            IsBusy = true;
            List<JsonItemOrderDetails> left = null;
            if (GlobalVariables.OpMode == OperationMode.Picking || GlobalVariables.OpMode == OperationMode.TransferPicking)
            {
                var resp = await SyncService.GetPickingOrderDetailsBySku(OrderNo, Details.ToList());
                if (resp.Success)
                    left = resp.Details;
            }
            else
            {
                var resp = await SyncService.GetMultiReceivingOrderSerialsByCode(OrderNos, Details.ToList());
                if (resp.Success)
                    left = Details.Where(x => resp.SerialNos.Any(s => s.ItemMasterCode == x.ItemMasterCode)).ToList();
            }
            if (left != null)
                Details = new ObservableCollection<JsonItemOrderDetails>(left);
            IsBusy = false;
            return left?.Count > 0;
        }

        public ICommand RefreshCommand { get; }
        public List<string> OrderNos { get; }
        public string OrderNo { get; }
        public bool AllSelected { get; set; }
        public bool IsMultiDetail => GlobalVariables.OpMode == OperationMode.Receiving || GlobalVariables.OpMode == OperationMode.Print || GlobalVariables.OpMode == OperationMode.Picking;
        public bool IsSingleDetail => !IsMultiDetail;

        public ObservableCollection<JsonItemOrderDetails> Details
        {
            get { return _details; }
            set { _details = value; OnPropertyChanged("Details"); }
        }

        public bool IsBusy
        {
            get { return _isBusy; }
            set { _isBusy = value; OnPropertyChanged("IsBusy"); }
        }
    }
}
