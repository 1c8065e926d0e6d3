using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Builds a pallet: serials are scanned and queried as for a merge, then put on the pallet serial
    /// scanned at Confirm (OpMode Palletize).
    /// </summary>
    public class PalletViewModel : MergeSplitViewModel
    {
        public PalletViewModel(INavigation navigation) : base(navigation)
        {
        }
    }
}
