using System;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HoldScanPopupPage : PopupPage
    {
        public HoldScanPopupPage()
        {
            InitializeComponent();
            AnimateIcon();
        }

        /// <summary>
        /// Fire-and-forget loop: the constructor cannot await it, and nothing ever stops it, so the
        /// pulse continues for as long as the page object lives.
        /// </summary>
        private async void AnimateIcon()
        {
            while (true)
            {
                // One cycle shrinks to 75% over 900 ms, then returns to full size over 300 ms.
                await HoldScanIcon.ScaleTo(0.75, 900);
                await HoldScanIcon.ScaleTo(1, 300);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
