/*
 * Builds a side menu of three entries and binds it, with the current username, to a MenuViewModel
 * before the XAML loads. Tapping an entry marks only that entry blue. It then either clears the
 * stored login state and replaces the app's main page with a login page, or creates the entry's
 * target page by reflection and pushes it. A separate cell handler keeps one cell gray by
 * remembering the last tapped cell.
 */
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {

        /// <summary>
        /// Holds the list built in the constructor; OnItemTapped recolors the entries through its
        /// MenuList.
        /// </summary>
        private MenuViewModel _viewModel;
        /// <summary>
        /// Stays null until a tapped cell has a non-null View.
        /// </summary>
        private ViewCell _lastCell;
        public MasterPage()
        {
            var menuList = new System.Collections.Generic.List<MainMenuModel>();
            var menu1 = new MainMenuModel
            {
                Id = (int)EMenuOptions.Settings,
                Title = "Settings",
                Icon = "setting_grey.png",
                TextColor = Color.Black,
                TargetType = typeof(SettingsPage)
            };
            var menu2 = new MainMenuModel
            {
                Id = (int)EMenuOptions.Logout,
                Title = "Logout",
                Icon = "ic_exit_to_app_black_48dp.png",
                TextColor = Color.Black,
                TargetType = typeof(LoginAppPage)
            };
            var menu3 = new MainMenuModel
            {
                Id = (int)EMenuOptions.Print,
                Title = "Print",
                Icon = "print_icon.png",
                TextColor = Color.Black,
                TargetType = typeof(PrintPage)
            };

            menuList.Add(menu1);
            menuList.Add(menu2);
            menuList.Add(menu3);
            // Set before InitializeComponent so the XAML bindings resolve against this view model
            // when they are created.
            BindingContext = _viewModel = new MenuViewModel(GlobalSettings.Username, menuList);
            InitializeComponent();
        }

        private async void OnItemTapped(object sender, ItemTappedEventArgs args)
        {

            // Blocks further taps while navigating. The page is enabled again afterwards even on
            // error, since the catch does not rethrow.
            IsEnabled = false;

            try
            {
                // A non-MainMenuModel item leaves menu null, so the Id comparison throws and the
                // catch shows an alert.
                var menu = args.Item as MainMenuModel;

                foreach (var m in _viewModel.MenuList)
                {
                    //Showing Other Color to selected Item
                    if (m.Id == menu.Id)
                    {
                        m.TextColor = Color.FromHex("#007BFF");
                    }
                    else
                    {
                        m.TextColor = Color.Black;
                    }
                }

                if (menu.TargetType == typeof(LoginAppPage))
                {
                    GlobalSettings.LoginValid = false;
                    App.IsUserLoggedIn = false;
                    GlobalSettings.AutoLogin = false;
                    GlobalSettings.Password = string.Empty;
                    Application.Current.MainPage = new NavigationPage(new LoginAppPage(null))
                    {
                        Title = "Login"
                    };
                }
                else
                {
                    // The target type must derive from Page and have a parameterless constructor,
                    // or the alert reports the exception.
                    var page = (Page)Activator.CreateInstance(menu.TargetType);

                    await Navigation.PushAsync(page);
                }

            }
            catch (Exception e)
            {
                await this.DisplayAlert("Error", e.Message, "OK");
            }

            IsEnabled = true;
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Resets the previous highlight first, so at most one cell is gray.
            if (_lastCell != null)
                _lastCell.View.BackgroundColor = Color.Transparent;
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                viewCell.View.BackgroundColor = Color.LightGray;
                _lastCell = viewCell;
            }
        }
    }

}
