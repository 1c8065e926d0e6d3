using RenlaLor.Models;
using RenlaLor.ViewModels;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    public partial class SettingsPage : ContentPage
    {
        /// <summary>
        /// The layout and any bindings come from the compiled XAML; this class adds no behaviour of
        /// its own.
        /// </summary>
        public SettingsPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SettingsViewModel();
        }
    }
}
