using System.Collections.Generic;
using JsonDataClass;
using RenlaLor.ViewModels;

namespace RenlaLor.Views
{
    /// <summary>
    /// The serials of the ticked lines of receiving orders, on the issuance page; in Print mode the
    /// ticked ones are printed. Pairing opens it on one line of an order, with no serials yet.
    /// </summary>
    public class ReceivingPage : IssuancePage
    {
        public ReceivingPage(List<JsonItemSerial> serialList, List<string> orderNos, List<JsonItemOrderDetails> details)
            : base(new IssuanceViewModel(serialList, orderNos, details))
        {
            Title = "Receiving";
        }

        public ReceivingPage(string orderNo, JsonItemOrderDetails detail)
            : base(new IssuanceViewModel(new List<JsonItemSerial>(), new List<string> { orderNo }, new List<JsonItemOrderDetails> { detail }))
        {
            Title = "Receiving";
        }
    }
}
