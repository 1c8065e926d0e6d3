/*
 * Creates the page with no arguments and builds its layout from XAML.
 */
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    public partial class ScanningPowerPage : ContentPage
    {
        public ScanningPowerPage()
        {
            // Named XAML controls stay null until this call creates them.
            InitializeComponent();
        }
    }
}
