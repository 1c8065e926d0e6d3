/*
 * Shows a message in a popup page and closes it when Cancel_Clicked runs.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public InfoPopupPage(string errMsg)
        {
            InitializeComponent();
            // InitializeComponent must run first, because it creates the XAML-named
            // infoDescription.
            infoDescription.Text = errMsg;
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            // The true argument animates the close.
            await PopupNavigation.Instance.PopAsync(true); // dismiss pop up
        }
    }
}
