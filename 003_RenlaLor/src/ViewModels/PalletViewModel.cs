using System.Threading.Tasks;
using RenlaLor.Models;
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

        /// <summary>
        /// The pallet page leaves what UploadData answers unread, so a failure is shown here, with
        /// the merge flow's texts.
        /// </summary>
        public new async Task<ResponseMessage> UploadData()
        {
            var resp = await base.UploadData();
            if (!resp.Success)
                await Application.Current.MainPage.DisplayAlert("Error", resp.Message, "OK");
            return resp;
        }
    }
}
