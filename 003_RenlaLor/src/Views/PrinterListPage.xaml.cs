/*
 * Lists Bluetooth devices and connects the Zebra printer service to the one tapped. Discover fills
 * the list from the platform Bluetooth service. A tap asks for confirmation, connects behind a
 * loading dialog, offers calibration and then returns to the previous page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenlaLor.Views {
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PrinterListPage : global::Xamarin.Forms.ContentPage {
		private global::RenlaLor.ViewModels.PrinterListViewModel _viewModel;
		protected Acr.UserDialogs.IUserDialogs _Dialogs { get; }
		public PrinterListPage() {
			InitializeComponent();
			BindingContext = _viewModel = new RenlaLor.ViewModels.PrinterListViewModel();
			_Dialogs = Acr.UserDialogs.UserDialogs.Instance;
		}
		private void Discover_Clicked(object sender, EventArgs args) {
			var devices = DependencyService.Get<Services.IBluetoothService>().GetDiscoveredDevices();
			Device_List.ItemsSource = devices;
		}
		private async void Item_Tapped(object sender, ItemTappedEventArgs args) {
			var data = args.Item as Models.BluetoothModel;
			bool connected = false;
			if (await DisplayAlert("Alert", "Wish to connect " + data.DeviceName + "?", "Yes", "No")) {
				// The connect runs in a background task; the loading dialog closes when the using
				// block ends, before the result is checked.
				await Task.Run(async () => {
					using (_Dialogs.Loading("Connecting to selected printer...")) {
						connected = await Services.ZebraPrinterService.Connect(data.DeviceAddress);
					}
				});

				if (connected) {
					if (await DisplayAlert("Alert", "Wish to calibrate the printer?", "Yes", "No")) {
						await Services.ZebraPrinterService.Calibrate();
					}

					// Only a successful connection leaves the page.
					await Navigation.PopAsync();
				}
				else {
					// On failure the page stays open so another device can be tapped.
					await DisplayAlert("Error", "Failed to connect " + data.DeviceName, "OK");
				}
			}
		}
	}
}
