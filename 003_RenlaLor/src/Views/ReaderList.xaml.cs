/*
 * Shows the list of readers, colours each entry by whether it is selected and lets the user pick
 * one. The constructor builds the view model, sets it as the binding context and does a first
 * colouring pass. A tap hands the item to the view model under a loading dialog, then recolours
 * the list. Appearing and disappearing pair the view model's UpdateIn and UpdateOut calls.
 */
using Acr.UserDialogs;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Rg.Plugins.Popup.Services;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReaderList : ContentPage
    {
        /// <summary>
        /// The same instance is the BindingContext, so tap handling and colouring act on the items
        /// the list shows.
        /// </summary>
        private ReaderListViewModel viewmodel;

        protected IUserDialogs _Dialogs { get; }

        public ReaderList(string fromPage)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;

            BindingContext = viewmodel = new ReaderListViewModel();

            Title = "Readers List";
            // The caller's page name is passed to the view model unchanged.
            viewmodel.FromPage = fromPage;

            // Only a non-empty list swaps visibility; with no items, lvMenu and NoReaderMsg keep
            // the visibility set in XAML.
            if (viewmodel.AllItems.Count > 0)
            {
                lvMenu.IsVisible = true;
                NoReaderMsg.IsVisible = false;
            }

            foreach (var item in viewmodel.AllItems)
            {
                if (item.IsSelected)
                {
                    item.BackgroundColor = Color.FromHex("#0085FF");
                }
                else
                {
                    item.BackgroundColor = Color.FromHex("#303030");
                }
            }

        }

        private async void lvMenu_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Disabling the page blocks further taps until ItemSelected finishes and the list is
            // recoloured.
            this.IsEnabled = false;
            object loadingText;
            Application.Current.Resources.TryGetValue("ConnectingText", out loadingText);
            // Disposing the handle when the using block ends closes the loading dialog after the
            // awaited selection completes.
            using (_Dialogs.Loading(loadingText.ToString(), null, null, true))
            {
                await viewmodel.ItemSelected(e.Item);
            }

            // Selection may have changed during ItemSelected, so every item's colour is recomputed
            // from IsSelected.
            foreach (var item in viewmodel.AllItems)
            {
                if (item.IsSelected)
                {
                    item.BackgroundColor = Color.FromHex("#0085FF");
                }
                else
                {
                    item.BackgroundColor = Color.FromHex("#303030");
                }
            }

            this.IsEnabled = true;
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            this.IsEnabled = false;
            object loadingText;
            Application.Current.Resources.TryGetValue("LoadingText", out loadingText);
            using (_Dialogs.Loading(loadingText.ToString(), null, null, true))
            {
                await Navigation.PopAsync(false);
            }
            this.IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The list is refreshed on each appearance, before UpdateIn.
            viewmodel.UpdateReaderList();
            viewmodel.UpdateIn();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewmodel.UpdateOut();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press: it closes the top popup if one is open,
            // otherwise it pops this page without animation.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAsync();
            }
            else { Navigation.PopAsync(false); }
            return true;
        }
    }
}
