using RenlaLor.ViewModels;
using RenlaLor.ViewModels.ViewInterface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanningPowerPage : ContentPage
    {
        public ScanningPowerPage()
        {
            // Builds the XAML tree, so every Tapped handler the markup names must exist on this
            // class.
            InitializeComponent();
        }
    }
}
