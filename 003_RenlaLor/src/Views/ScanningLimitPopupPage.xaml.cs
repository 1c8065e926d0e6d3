/*
 * Shows the shared scanning limit and steps it by 1000 on minus or plus taps, updating the label
 * after each change.
 */
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Pages;
using RenlaLor.Helpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanningLimitPopupPage : PopupPage
    {
        public ScanningLimitPopupPage()
        {
            InitializeComponent();

            ScanningLimit.Text = GlobalSettings.ScanningLimit.ToString();
        }

        void MinusTapped(object sender, EventArgs e)
        {
            // Subtracts only while above 1000, so from 2000 one tap leaves 1000 and later taps do
            // nothing.
            if (GlobalSettings.ScanningLimit > 1000)
            {
                GlobalSettings.ScanningLimit -= 1000;

                ScanningLimit.Text = GlobalSettings.ScanningLimit.ToString();
            }
        }

        void PlusTapped(object sender, EventArgs e)
        {
            // Adds only while below 10000, so from 9000 one tap reaches 10000.
            if (GlobalSettings.ScanningLimit < 10000)
            {
                GlobalSettings.ScanningLimit += 1000;

                ScanningLimit.Text = GlobalSettings.ScanningLimit.ToString();
            }
        }
    }
}
