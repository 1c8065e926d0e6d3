/*
 * Lets a caller await a quantity typed on a pushed page. GetQty pushes the page and awaits a
 * TaskCompletionSource that only the OK handler completes. The plus and minus buttons parse the
 * view model's quantity text, step it by one and write it back. OK accepts only a number above
 * zero, pops the page, then completes the task with that value.
 */
using System;
using System.Threading.Tasks;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemCountPage : ContentPage
    {
        ItemCountViewModel viewModel;

        public decimal Quantity;
        public string UOM;

        public Task PageClosedTask { get { return tcs.Task; } }
        /// <summary>
        /// Completed with the confirmed quantity once the user taps OK with valid input.
        /// </summary>
        TaskCompletionSource<decimal> tcs { get; set; }
        public ItemCountPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ItemCountViewModel(null);
            tcs = new TaskCompletionSource<Decimal>();
        }
        public ItemCountPage(ItemCountViewModel viewModel)
        {
            InitializeComponent();
            BindingContext = this.viewModel = viewModel;
            tcs = new TaskCompletionSource<Decimal>();
        }

        /// <summary>
        /// Example: the user types "3" and taps OK, so the returned task yields 3.
        /// </summary>
        public async static Task<decimal> GetQty(INavigation navigation, ItemCountViewModel viewModel)
        {
            var page = new ItemCountPage(viewModel);
            await navigation.PushAsync(page);
            // Waits for the user to save, and returns the quantity saved.
            return await page.tcs.Task;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public async Task PopAwaitableAsync()
        {
        }
        protected override bool OnBackButtonPressed()
        {
            // The alert is queued on the main thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await App.Current.MainPage.DisplayAlert(
                    "Alert!",
                    "Please save instead", "OK");

            });
            return false;
        }

        async void BtnAdd_ClickedAsync(object sender, EventArgs e)
        {
            // Example: text "2" gives 2, stepped to 3, shown as "3". Unparseable text leaves
            // Quantity at 0, so the result is 1.
            decimal.TryParse(viewModel.QuantityStr, out Quantity);
            viewModel.Quantity = Quantity;
            viewModel.Quantity += 1;
            Quantity += 1;
            viewModel.QuantityStr = viewModel.Quantity.ToString();
        }

        async void BtnMinus_ClickedAsync(object sender, EventArgs e)
        {
            // Values can step to zero or below; the OK handler rejects those.
            decimal.TryParse(viewModel.QuantityStr, out Quantity);
            viewModel.Quantity = Quantity;
            viewModel.Quantity -= 1;
            Quantity -= 1;
            viewModel.QuantityStr = viewModel.Quantity.ToString();
        }

        async void BtnOK_ClickedAsync(object sender, EventArgs e)
        {
            ValidationLabel.Text = "";
            var strQty = viewModel.QuantityStr;
            UOM = viewModel.SelectedUom.UOM;
            if (decimal.TryParse(strQty, out Quantity))
            {
                if(Quantity > 0)
                {
                    // Disabling the page blocks repeat taps while the pop is awaited. TrySetResult
                    // also ignores any later completion.
                    IsEnabled = false;
                    await Navigation.PopAsync();
                    tcs.TrySetResult(Quantity);
                }
                else
                {
                    ValidationLabel.Text = "Value must be numeric greater than 0!";
                }
            }
            else
            {
                ValidationLabel.Text = "Value must be numeric greater than 0!";
            }
        }
    }
}
