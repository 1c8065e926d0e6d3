/*
 * Code-behind for a Xamarin.Forms pairing page that hands user actions to a PairingViewModel built
 * from an order. Each handler disables the page, then pushes a confirmation popup, a ZXing scanner
 * page or a picker popup. Each confirmation popup is given the callback it should invoke: Back,
 * Submit, ClearData or TakePhoto. Scanned text goes to the view model, either as a start or end
 * serial through SearchSerial, or as EpcNo followed by QueryTagAsync. The hardware back button is
 * intercepted so that it closes the top popup or asks before leaving.
 */
using System;
using System.Drawing;
using System.Linq;

using JsonDataClass.HHT;
using JsonDataClass.V2;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

using Rg.Plugins.Popup.Services;

using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

using Color = Xamarin.Forms.Color;
using Result = ZXing.Result;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PairingPage : ContentPage
    {
        /// <summary>
        /// This is also the binding context, so every value the handlers set on it shows up in the
        /// bound controls.
        /// </summary>
        private PairingViewModel _viewModel;

        public PairingPage(JsonOrder order)
        {
            InitializeComponent();

            // set binding context
            BindingContext = _viewModel = new PairingViewModel(order);
        }

        private async void BackTapped(object sender, EventArgs e)
        {
            // This blocks repeated taps while the popup is being pushed. The page is enabled again
            // once PushAsync completes, not when the user answers the popup.
            IsEnabled = false;

            ConfirmPopupPage popupView = new ConfirmPopupPage(Application.Current.Resources["LeaveMessage"] as string, Back);
            await PopupNavigation.Instance.PushAsync(popupView);

            IsEnabled = true;
        }

        private async void Back()
        {
            // The page is popped without animation.
            await Navigation.PopAsync(false);
        }

        private async void StartQrClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            // The stopwatch starts before the scanner opens. The callback drops any result read
            // within the first 1000 ms, so a code read at 400 ms is ignored and scanning goes on.
            var sw = System.Diagnostics.Stopwatch.StartNew();
            var scanPage = new ZXingScannerPage();
            scanPage.Style = Application.Current.Resources["PageStyle"] as Style;

            await Navigation.PushAsync(scanPage);
        
            // The handler is attached only after the scanner page has been pushed.
            scanPage.OnScanResult += (Result result) =>
            {
                if (sw.Elapsed.TotalMilliseconds > 1000)
                {
                    // Scanning is stopped so that later frames do not repeat the lookup.
                    scanPage.IsScanning = false;
                    // Popping the page and starting the lookup are marshalled onto the main
                    // thread, since navigation is UI work.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);

                        // Passing true marks this as the start serial. EndQrClicked passes false
                        // for the same flow.
                        ScanBarcode(result.Text.Trim(), true);
                    });
                }
            };

            IsEnabled = true;
        }

        private async void EndQrClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            var sw = System.Diagnostics.Stopwatch.StartNew();
            var scanPage = new ZXingScannerPage();
            scanPage.Style = Application.Current.Resources["PageStyle"] as Style;

            await Navigation.PushAsync(scanPage);

            scanPage.OnScanResult += (Result result) =>
            {
                if (sw.Elapsed.TotalMilliseconds > 1000)
                {
                    scanPage.IsScanning = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);

                        // Passing false marks this as the end serial.
                        ScanBarcode(result.Text.Trim(), false);
                    });
                }
            };

            IsEnabled = true;
        }

        /// <summary>
        /// Null and empty input is skipped. Callers trim first, so whitespace-only text also ends
        /// up being ignored.
        /// </summary>
        private void ScanBarcode(string barcode, bool isStart)
        {
            if (!string.IsNullOrEmpty(barcode))
            {
                _viewModel.SearchSerial(barcode.Trim(), isStart);
            }
        }

        private async void ConfirmClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            ConfirmPopupPage popupView = new ConfirmPopupPage(Application.Current.Resources["SubmitMessage"] as string, Submit);
            await PopupNavigation.Instance.PushAsync(popupView);

            IsEnabled = true;
        }

        private async void ClearClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            ConfirmPopupPage popupView = new ConfirmPopupPage(Application.Current.Resources["ClearMessage"] as string, _viewModel.ClearData);
            await PopupNavigation.Instance.PushAsync(popupView);

            IsEnabled = true;
        }

        private async void Submit()
        {
            // The page is left only when UploadData returns false. When it returns true, the user
            // stays on the page.
            if (!await _viewModel.UploadData())
            {
                await Navigation.PopAsync(false);

                return;
            }
        }

        private async void DetailsClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            try
            {
                // Outside pairing mode this handler does nothing except re-enable the page.
                if (GlobalVariables.OpMode == OperationMode.Pairing)
                {
                    if (_viewModel.Details != null && _viewModel.Details.Count > 0)
                    {
                        // The picker receives a list copied from Details.
                        var popupView = new SearchPickerPopupPage(_viewModel.Details.ToList());

                        // DidClose stores the chosen item. The awaited PopupClosedTask result then
                        // decides whether the labels below are refreshed.
                        popupView.DidClose += (item) =>
                        {
                            _viewModel.SelectedDetail = item;
                        };

                        await PopupNavigation.Instance.PushAsync(popupView);

                        var isClosed = await popupView.PopupClosedTask;

                        if (isClosed && _viewModel.SelectedDetail != null)
                        {
                            // For example, code A100 with description Bolt gives the button text
                            // "A100 - Bolt".
                            _viewModel.BtnText = _viewModel.SelectedDetail.ItemMasterCode + " - " + _viewModel.SelectedDetail.Description;

                            // The int casts drop any fractional part of the order and generated
                            // quantities.
                            _viewModel.DetailCount = (int)_viewModel.SelectedDetail.OrderQty;
                            _viewModel.RegisteredCount = (int)_viewModel.SelectedDetail.GeneratedQty;
                            _viewModel.StartEpcEnabled = true;
                        }
                    }
                    else
                    {
                        ErrorPopupPage popupView = new ErrorPopupPage("Details not found", true);
                        await PopupNavigation.Instance.PushAsync(popupView);
                    }
                }
            }
            catch { }
            finally
            {
                // Because this runs in finally, the page is enabled again even when the picker
                // flow throws.
                IsEnabled = true;
            }
        }

        private async void QrClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            var sw = System.Diagnostics.Stopwatch.StartNew();
            var scanPage = new ZXingScannerPage();
            scanPage.Style = Application.Current.Resources["PageStyle"] as Style;

            await Navigation.PushAsync(scanPage);
        
            scanPage.OnScanResult += (Result result) =>
            {
                if (sw.Elapsed.TotalMilliseconds > 1000)
                {
                    scanPage.IsScanning = false;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PopAsync(false);

                        // Unlike the start and end scans, this raw text is not trimmed before it
                        // is stored.
                        _viewModel.EpcNo = result.Text;
                        Search();
                    });
                }
            };

            IsEnabled = true;
        }

        public void SearchClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            // Search is async void and is not awaited, so the page is enabled again before
            // QueryTagAsync has finished.
            Search();

            IsEnabled = true;
        }

        public async void UploadClicked(object sender, EventArgs e)
        {
            IsEnabled = false;

            ConfirmPopupPage popupView = new ConfirmPopupPage("Would you like to update SKU image?", _viewModel.TakePhoto);
            await PopupNavigation.Instance.PushAsync(popupView);

            IsEnabled = true;
        }

        private async void Search()
        {
            await _viewModel.QueryTagAsync();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Close any open popup page
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                // Only the topmost popup is closed, and the call is not awaited.
                PopupNavigation.Instance.PopAsync();
            }
            else
            {
                Application.Current.Resources.TryGetValue("ConfirmBackText", out object msg);

                // Confirming runs Back, which pops this page.
                ConfirmPopupPage popupView = new ConfirmPopupPage(msg.ToString(), Back);
                PopupNavigation.Instance.PushAsync(popupView);
            }

            // Returning true marks the press as handled, so the platform does not pop the page
            // itself.
            return true;
        }
    }
}
