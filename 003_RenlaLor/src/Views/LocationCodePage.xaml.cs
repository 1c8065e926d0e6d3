/*
 * Shows a page for picking a warehouse location, with the full list and the most recently used
 * location taken from LocationCodeViewModel. Label and list visibility is set from those two
 * values in the parameterless constructor and again in OnAppearing. Tapping a location, or the
 * recent one, writes a new JsonLocation into GlobalVariables.LoginAuth.Location before AboutPage
 * is pushed. The search box filters the list by description or entity. Back and sign-out both open
 * a confirmation popup whose action clears the token and returns to the login page.
 */
using Acr.UserDialogs;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using JsonDataClass;

namespace RenlaLor.Views
{ 
    public partial class LocationCodePage : ContentPage
    {
        /// <summary>
        /// Also the page's BindingContext; the tap handlers update its Location and RecentLocation,
        /// which OnAppearing reads again.
        /// </summary>
        LocationCodeViewModel viewModel;
        protected IUserDialogs _Dialogs { get; }

        public LocationCodePage()
        {
            InitializeComponent();

            // Only this constructor sets up visibility itself; the other two rely on OnAppearing,
            // which repeats the same checks.
            BindingContext = viewModel = new LocationCodeViewModel(false);
            _Dialogs = UserDialogs.Instance;
            if (viewModel.RecentLocation != null)
            {
                RecentlyAccessLabel.IsVisible = true;
                RecentAccessListView.IsVisible = true;
                RecentAccessDescription.Text = viewModel.RecentLocation.Description;
                RecentAccessEntity.Text = viewModel.RecentLocation.Entity;
            }
            if (viewModel.Locations != null && viewModel.Locations.Count > 0)
            {
                AllWarehouseLabel.IsVisible = true;
                GroupsListView.IsVisible = true;
                // Each row gets 90 units of height, so 5 locations request 450.
                GroupsListView.HeightRequest = 90 * viewModel.Locations.Count;
            }
            else
            {
                NoWarehouseMsg.IsVisible = true;

            }
        }

        public LocationCodePage(bool IsOutlet)
        {
            InitializeComponent();
            BindingContext = viewModel = new LocationCodeViewModel(IsOutlet);
            _Dialogs = UserDialogs.Instance;
        }

        public LocationCodePage(List<JsonLocation> warehouseList)
        {
            InitializeComponent();
            BindingContext = viewModel = new LocationCodeViewModel(warehouseList);
            _Dialogs = UserDialogs.Instance;
        }

        async void OnItemTapped(object sender, EventArgs args)
        {
            // Blocks further taps while navigating; it is restored at the end whether navigation
            // succeeds or lands in the catch.
            IsEnabled = false;
            try
            {
                var sendCell = sender as Frame;

                // The tapped Frame carries the ItemLocation as its BindingContext; a null sender
                // or another type throws here and is caught below.
                var item = (RenlaLor.Models.ItemLocation)sendCell.BindingContext;
                if (item != null)
                {
                    // Copies code, warehouse id and entity only; if item is null the previous
                    // LoginAuth.Location stays in place and its Code is used below.
                    GlobalVariables.LoginAuth.Location = new JsonDataClass.JsonLocation
                    {
                        Code = item.Code,
                        WarehouseId = item.WarehouseId,
                        Entity = item.Entity
                    };
                }

                object romName;
                // The LocationText resource becomes AboutPage's argument; if it is absent, romName
                // stays null, ToString throws and the error popup is shown.
                Application.Current.Resources.TryGetValue("LocationText", out romName);

                await Navigation.PushAsync(new AboutPage(romName.ToString()), false);

                viewModel.Location = GlobalVariables.LoginAuth.Location.Code;
                // Remembering the tapped item lets OnAppearing fill the recent-access labels with
                // its description and entity when the page is shown again.
                viewModel.RecentLocation = item;
                RecentlyAccessLabel.IsVisible = true;
                RecentAccessListView.IsVisible = true;

                AllWarehouseLabel.IsVisible = true;
                GroupsListView.IsVisible = true;
            }
            catch (Exception ex)
            {
                var popup = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
            }
            IsEnabled = true;
        }

        async void RecentItemTapped(object sender, EventArgs args)
        {
            IsEnabled = false;
            try
            {
                // Unlike the list tap, this path also carries LocationTypeId from the remembered
                // location.
                GlobalVariables.LoginAuth.Location = new JsonDataClass.JsonLocation
                {
                    Code = viewModel.RecentLocation.Code,
                    WarehouseId = viewModel.RecentLocation.WarehouseId,
                    Entity = viewModel.RecentLocation.Entity,
                    LocationTypeId= viewModel.RecentLocation.LocationTypeId
                };

                object romName;
                Application.Current.Resources.TryGetValue("LocationText", out romName);

                await Navigation.PushAsync(new AboutPage(romName.ToString()), false);

                viewModel.Location = GlobalVariables.LoginAuth.Location.Code;
            }
            catch (Exception ex)
            {
                var popup = new ErrorPopupPage(ex.Message, true);
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
            }
            IsEnabled = true;
        }

        async void SettingsTapped(Object sender, EventArgs args)
        {
            IsEnabled = false;
            // Shrinks to 0.9 and back, 100 ms each way, as press feedback before navigating.
            await settingButton.ScaleTo(0.9, 100, Easing.Linear);
            await settingButton.ScaleTo(1, 100, Easing.Linear);

            object romName;
            Application.Current.Resources.TryGetValue("LocationText", out romName);
            await Navigation.PushAsync(new SettingsPage("Location", romName.ToString()), false);
            IsEnabled = true;
        }

        async void SignOutTapped(Object sender, EventArgs args)
        {
            IsEnabled = false;
            await signoutButton.ScaleTo(0.9, 100, Easing.Linear);
            await signoutButton.ScaleTo(1, 100, Easing.Linear);
            // The page is re-enabled before the popup is pushed, so it does not wait on the
            // confirmation.
            IsEnabled = true;

            // SignOut is handed to the popup as its action rather than called here.
            var popup = new ConfirmPopupPage(Application.Current.Resources["LogoutMessage"] as string, SignOut);

            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);
        }

        private void SignOut()
        {
            // Clearing HasToken and then replacing MainPage drops the whole navigation stack in
            // favour of the login page.
            GlobalSettings.HasToken = false;
            Application.Current.MainPage = new LoginAppPage();
        }

        private void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With no locations loaded, typing changes nothing on screen.
            if (viewModel.Locations != null && viewModel.Locations.Count > 0)
            {
                RecentlyAccessLabel.IsVisible = false;
                AllWarehouseLabel.IsVisible = false;
                SearchResultLabel.IsVisible = true;
                RecentAccessListView.IsVisible = false;

                List<ItemLocation> responseCopy = viewModel.Locations;

                // Empty or whitespace text restores the full list, the section labels and, if one
                // exists, the recent entry.
                if (string.IsNullOrWhiteSpace(e.NewTextValue))
                {
                    if (viewModel.RecentLocation != null)
                    {
                        RecentlyAccessLabel.IsVisible = true;
                        RecentAccessListView.IsVisible = true;
                    }

                    AllWarehouseLabel.IsVisible = true;
                    SearchResultLabel.IsVisible = false;
                    NoResultLabel.IsVisible = false;
                    GroupsListView.ItemsSource = responseCopy;
                }
                else
                {
                    // Only the query is uppercased and Contains compares exactly, so typing "ab"
                    // matches "XABY" but not "xaby".
                    GroupsListView.ItemsSource = responseCopy.Where(x => x.Description.Contains(e.NewTextValue.ToUpper()) || x.Entity.Contains(e.NewTextValue.ToUpper()));

                    // Runs the same filter again just to count matches and toggle the no-results
                    // label.
                    if (responseCopy.Where(x => x.Description.Contains(e.NewTextValue.ToUpper()) || x.Entity.Contains(e.NewTextValue.ToUpper())).Count() == 0)
                    {
                        NoResultLabel.IsVisible = true;
                    }
                    else
                    {
                        NoResultLabel.IsVisible = false;
                    }
                }
            }
        }


        protected override bool OnBackButtonPressed()
        {
            // Back first closes the topmost popup if one is open; otherwise it asks for logout
            // confirmation.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Any())
            {
                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();

            }
            else
            {
                Object sysMessage;
                Application.Current.Resources.TryGetValue("ConfirmLogoutText", out sysMessage);
                // If ConfirmLogoutText is missing from the resources, sysMessage is null and
                // ToString throws here, outside any try.
                var popup = new ConfirmPopupPage(sysMessage.ToString(), SignOut);

                Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popup);

            }
            // Returning true stops the platform's own back handling, so this page is never popped
            // by the back button.
            return true;
        }

        protected override void OnAppearing()
        {
            // Repeats the constructor's checks so that a recent location chosen during a tap is
            // shown on return.
            if (viewModel.RecentLocation != null)
            {
                RecentlyAccessLabel.IsVisible = true;
                RecentAccessListView.IsVisible = true;
                RecentAccessDescription.Text = viewModel.RecentLocation.Description;
                RecentAccessEntity.Text = viewModel.RecentLocation.Entity;
            }
            if (viewModel.Locations != null && viewModel.Locations.Count > 0)
            {
                AllWarehouseLabel.IsVisible = true;
                GroupsListView.IsVisible = true;
                GroupsListView.HeightRequest = 90 * viewModel.Locations.Count;
            }
            else
            {
                NoWarehouseMsg.IsVisible = true;
            }

            base.OnAppearing();
        }

    }
}
