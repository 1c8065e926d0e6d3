/*
 * A page that takes scanner data from scan events, wraps each read in a Barcode and passes its
 * text to ScanBarcode. Messages are shown through Acr.UserDialogs alerts. List cells get striped
 * backgrounds as they appear. A tapped cell is highlighted blue and the previously tapped cell
 * gets its earlier color back. The hardware back button is swallowed.
 */
using System;
using Acr.UserDialogs;
using RenlaLor.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RfidStockCount : ContentPage
    {
        bool PageClosed = false;
        Barcode data;
        /// <summary>
        /// Flips on every cell appearance, so a row's stripe follows the order in which cells
        /// appear, not the item's index.
        /// </summary>
        private bool isRowEven;
        /// <summary>
        /// The currently highlighted cell and its color before highlighting, kept so the next tap
        /// can undo it.
        /// </summary>
        private ViewCell _previousCell;
        private Color _previousColor;
        ActivityIndicator ai;
        Label label;
        StackLayout sl;
        public RfidStockCount()
        {
            InitializeComponent();
            Title = "";
            // Result uses this singleton to show alerts.
            Dialogs = UserDialogs.Instance;
        }
        private async void IsDataOutdated()
        {
        }

        private async void CheckPreviousData()
        {
        }

        private async void Clear_Clicked(object sender, EventArgs e)
        {
        }

        private async void OnMissingButtonClicked(object sender, EventArgs e)
        {
        }

        private async void ScanBarcode_OnOnChanged(object sender, EventArgs e)
        {
        }

        private void ScannedDataCollected(object sender, StatusEventArgs a_status)
        {
            // A new Barcode replaces the previous one in the field on each scan event.
            data = new Barcode();
            data.Data = a_status.Data;
            data.Type = a_status.BarcodeType;

            Console.WriteLine(data.Data);
            ScanBarcode(data.Data);
        }

        private void ScannedStatusChanged(object sender, string a_message)
        {

        }

        private async void ServerSync_Clicked(object sender, EventArgs e)
        {
        }

        protected IUserDialogs Dialogs { get; }

        protected virtual void Result(string msg)
        {
            Dialogs.Alert(msg);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the hardware back button does not pop
            // this page.
            return true;
        }

        private async void BarcodeScan_Clicked(object sender, EventArgs e)
        {
        }

        private async void ScanBarcode(string barcode)
        {
        }

        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            if (viewCell.View != null)
            {
                // Only cells still at the default color get a stripe, so a cell that was already
                // colored, such as a highlighted one, keeps its color.
                if (viewCell.View.BackgroundColor == Color.Default)
                {
                    if (isRowEven)
                    {
                        viewCell.View.BackgroundColor = Color.LightGray;
                    }
                    else
                    {
                        viewCell.View.BackgroundColor = Color.Transparent;
                    }
                }
            }
            // Toggled even when the cell has no view, so the parity still advances.
            isRowEven = !isRowEven;
        }

        private void ViewCell_Tapped(object sender, EventArgs e)
        {
            // Restored before the new cell's color is recorded. Tapping cell A twice first
            // restores A's stripe, then records that stripe again and re-highlights A.
            if (_previousCell != null)
                _previousCell.View.BackgroundColor = _previousColor;

            var viewCell = (ViewCell)sender;

            if (viewCell.View != null)
            {
                _previousColor = viewCell.View.BackgroundColor;
                _previousCell = viewCell;
                viewCell.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }

        private async void OnQueryTagClicked(object sender, EventArgs e)
        {
            IsEnabled = false;
            IsEnabled = true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
