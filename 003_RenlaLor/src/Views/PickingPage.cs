using System.Collections.Generic;
using JsonDataClass;
using RenlaLor.ViewModels;

namespace RenlaLor.Views
{
    /// <summary>
    /// The serials that can be picked for the ticked lines of a picking order, on the issuance
    /// page; Confirm picks the scanned ones to the order.
    /// </summary>
    public class PickingPage : IssuancePage
    {
        public PickingPage(List<JsonItemSerial> serialList, List<JsonItemOrderDetails> details, string orderNo)
            : base(new IssuanceViewModel(serialList, details, orderNo))
        {
            Title = "Picking";
        }

        public PickingPage(List<JsonItemOrderDetails> details, string orderNo)
            : this(new List<JsonItemSerial>(), details, orderNo)
        {
        }
    }
}
