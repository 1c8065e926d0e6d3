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

        private bool _closed;

        /// <summary>
        /// Fire-and-forget loop: the constructor cannot await it. It ends after the popup has
        /// closed; each hold scan opens a new popup.
        /// </summary>
        private async void AnimateIcon()
        {
            while (!_closed)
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
            _closed = true;
            base.OnDisappearing();
        }
    }
}
