/*
 * Sets up the RFID pairing page so that taps on its buttons run commands on the view model held in
 * BindingContext, and fills its list and labels. The constructor builds the list template, shows
 * or hides the offline tag and attaches the tap handlers. OnAppearing then binds the list and sets
 * the scan mode label. BindingContext must hold a RfidPairingPageViewModel before the page appears
 * or is tapped, because every handler casts it directly.
 */
using RenlaLor.ViewModels;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RfidPairingPage : ContentPage
    {
        public RfidPairingPage()
        {
            InitializeComponent();
            validSerialList.ItemTemplate = CreateItemCodeTemplate();
            // The offline tag shows only when the company's RFM_OFFLINEMODE equals -1; any other
            // value hides it.
            offlineTag.IsVisible =
                -1 == (long)RenlaLor.Services.AccessRightsManager.GetCompany().RFM_OFFLINEMODE;

            queryButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // A 0.3 opacity marks the button as disabled, so taps at that opacity are
                    // ignored.
                    if (queryButton.Opacity != 0.3d)
                        ((RfidPairingPageViewModel)BindingContext).QueryCommand.Execute(null);
                })
            });

            holdScanButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    // Taps are ignored while the button's background is LightBlue.
                    if (holdScanButton.BackgroundColor != Xamarin.Forms.Color.LightBlue)
                        ((RfidPairingPageViewModel)BindingContext).ScanRfidCommand.Execute(null);
                })
            });

            settingsButton.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() =>
                {
                    ((RfidPairingPageViewModel)BindingContext).Reconnect();
                })
            });

            scanningProgressBar.Tapped += (object sender, System.EventArgs e) =>
            {
                var src = new CancellationTokenSource();
                src.Cancel();
            };
        }

        private static DataTemplate CreateItemCodeTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontSize = 14d,
                    Padding = new Thickness(0d, 3d)
                };
                // The "." path binds each item itself, so every row shows the item's string form.
                label.SetBinding(Label.TextProperty, ".");
                return new ViewCell { View = label };
            });
        }

        protected override void OnAppearing()
        {
            var vm= (RfidPairingPageViewModel)base.BindingContext;
            // This runs on every appearance, so the list is rebound to the view model's current
            // collection each time.
            validSerialList.ItemsSource = vm.ValidItemCodes;
            // A null criteria or any operation other than Sales gives "Stock".
            ScanMode.Text = ((null != vm.CurrentSearchCriteria) 
                &&(((Models.RetSearchCriteria)vm.CurrentSearchCriteria).RetailerOperation == Common.RetailerOperations.Sales)) 
                                ? "Sales" : "Stock";
        }
    }
}
