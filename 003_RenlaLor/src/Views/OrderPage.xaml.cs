/*
 * Lists orders and opens the screen for the current operation mode when one is tapped. The
 * mode-taking constructor stores the mode in a shared global, and each tap reads that global again
 * to choose RfidPairingPage, RfidUnpairPage or PairingPage. The view model holds the list: it
 * reloads whenever the page appears or the list is pulled to refresh, and the search box filters
 * it as the text changes. A scanned QR code or the search button runs the view model's tag query.
 */
using JsonDataClass.HHT;
using Plugin.Connectivity;
using RenlaLor.CustomRenderer;
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.ViewModels;
using Rg.Plugins.Popup.Services;
using System;
using System.Diagnostics;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        /// <summary>
        /// Set only by the two-argument constructor, and every handler and OnAppearing use it, so
        /// the page must be built through that constructor.
        /// </summary>
        OrderViewModel _viewModel;

        public OrderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lists the receiving orders of the mode the home tile chose; tapping one opens that
        /// mode's screen.
        /// </summary>
        public OrderPage(OperationMode mode, string fromPage)
        {
            InitializeComponent();
            GlobalVariables.OpMode = mode;
            // OrderItemTemplate is a property that builds a new DataTemplate each time it is read,
            // so it is read once here.
            AllList.ItemTemplate = OrderItemTemplate;
            BindingContext = _viewModel = new OrderViewModel(Content);
            _viewModel.FromPage = fromPage;
        }

        private async void AddOrderTapped(object sender, EventArgs e)
        {
            // Disabling the page stops a second tap from pushing another screen while this push is
            // still running.
            IsEnabled = false;
            // The sender is the card Frame built in OrderItemTemplate, whose binding context is
            // that row's JsonOrder.
            var order = (JsonOrder)((Frame)sender).BindingContext;
            switch (GlobalVariables.OpMode)
            {
                case OperationMode.RfidPairing:
                    await Navigation.PushAsync(new RfidPairingPage(order), false);
                    break;
                case OperationMode.RfidUnPair:
                    await Navigation.PushAsync(new RfidUnpairPage(order), false);
                    break;
                // Every mode other than the two RFID modes opens PairingPage.
                default:
                    await Navigation.PushAsync(new PairingPage(order), false);
                    break;
            }
            IsEnabled = true;
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            IsEnabled = false;
            await Navigation.PopAsync(false);
            IsEnabled = true;
        }

        private void HandleTextChanged(object sender, TextChangedEventArgs e)
        {
            _viewModel.Filter(e.NewTextValue);
        }

        private async void RefreshingEvent(object sender, EventArgs e)
        {
            await _viewModel.GetOrders();
        }

        private async void QrClicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            var sw = Stopwatch.StartNew();
            var scanPage = new ZXingScannerPage()
            {
                Style = Application.Current.Resources["PageStyle"] as Style
            };
            await Navigation.PushAsync(scanPage, false);
            // The handler is attached after the push and can fire many times, but it only acts on
            // results that arrive after the first second.
            scanPage.OnScanResult += (result) =>
            {
                // As on the home screen, what the camera sees in its first second is dropped.
                if (sw.Elapsed.TotalMilliseconds > 1000)
                {
                    scanPage.IsScanning = false;
                    // The result arrives off the UI thread, so the pop and the view model update
                    // are sent to the main thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);
                        // The scanned text is stored on the view model first, and then the same
                        // query as the search button runs.
                        _viewModel.EpcNo = result.Text;
                        await _viewModel.QueryTagAsync();
                    });
                }
            };
            // The page is enabled again as soon as the scanner is shown, not when a code is read.
            IsEnabled = true;
        }

        private async void SearchClicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            await _viewModel.QueryTagAsync();
            IsEnabled = true;
        }

        private async void UploadClicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            // TakePhoto is handed to the popup as its action, and the page is enabled again once
            // the popup is shown, before the user answers.
            var popupView = new ConfirmPopupPage("Would you like to update SKU image?", _viewModel.TakePhoto);
            await PopupNavigation.Instance.PushAsync(popupView);
            IsEnabled = true;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await _viewModel.GetOrders();
        }

        protected override bool OnBackButtonPressed()
        {
            // Back closes the topmost popup if there is one, and otherwise pops this page;
            // returning true stops the default back handling.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                Navigation.PopAsync(false);
            }
            return true;
        }

        private DataTemplate OrderItemTemplate => new DataTemplate(() =>
        {
            var orderLabel = new Label { FontSize = 18 };
            orderLabel.SetBinding(Label.TextProperty, "OrderNo");
            // The row's text colour binds to its Label property, and the card's background binds
            // to its Background property.
            orderLabel.SetBinding(Label.TextColorProperty, "Label");

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += AddOrderTapped;

            var card = new Frame
            {
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 10),
                Padding = new Thickness(15, 10),
                Content = orderLabel
            };
            card.SetBinding(VisualElement.BackgroundColorProperty, "Background");
            card.GestureRecognizers.Add(tapGesture);

            var outerFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Content = card
            };
            // A dynamic resource makes the outer frame follow later changes to PageBackground.
            outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackground");

            return new ViewCell { View = outerFrame };
        });
    }
}
