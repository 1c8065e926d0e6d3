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
        /// InitializeComponent builds the layout; its switches bind to the SettingsViewModel set
        /// here.
        /// </summary>
        public SettingsPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new SettingsViewModel();
        }
    }
}
