/*
 * Collects serial numbers from three sources and passes each one, trimmed, to the view model's
 * serial search: a typed prompt, a camera scanner page, and a hardware scanner resolved from the
 * container. Confirm uploads the collected data and shows any failure message, and Clear can send
 * the user back a page. The hardware scanner is enabled and subscribed in OnAppearing and released
 * in OnDisappearing, so its scans reach the page only while it is shown.
 */
using System;
using FreshMvvm;
using Acr.UserDialogs;
using ZXing.Net.Mobile.Forms;
using RenlaLor.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenlaLor.ViewModels;
using RenlaLor.Models;
using RenlaLor.Services;

namespace RenlaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SplitPage : ContentPage
	{
		MergeSplitViewModel _viewModel;

		protected IUserDialogs Dialogs { get; }

		Barcode data;

		public SplitPage()
		{
			InitializeComponent();

			// The view model gets this page's Navigation and is also the binding context, so the
			// XAML bindings and the click handlers use the same instance.
			BindingContext = _viewModel = new MergeSplitViewModel(Navigation);

			Dialogs = UserDialogs.Instance;

			SetButtonGrid();
		}

        public void SetButtonGrid()
        {
			Button keyInBtn = new Button
			{
				Text = "Key In",
				Style = Application.Current.Resources["RedBtnStyle"] as Style
            };
			keyInBtn.Clicked += KeyInClicked;

			Button ConfirmBtn = new Button
			{
				Text = "Confirm",
				Style = Application.Current.Resources["RedBtnStyle"] as Style
			};
			ConfirmBtn.Clicked += Confirm_Clicked;
			Button ClearBtn = new Button
			{
				Text = "Clear",
				Style = Application.Current.Resources["GreyBtnStyle"] as Style
			}; 
			ClearBtn.Clicked += Clear_Clicked;

			// The grid has two auto-height rows and two equal star columns. Key In spans both
			// columns of row 0, and Confirm and Clear share row 1.
			ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

			Grid.SetRow(keyInBtn,0);
			Grid.SetColumnSpan(keyInBtn, 2);
			ButtonGrid.Children.Add(keyInBtn);

			ButtonGrid.Children.Add(ConfirmBtn,0, 1);
			ButtonGrid.Children.Add(ClearBtn, 1, 1); 
			
		}

		async void Confirm_Clicked(object sender, EventArgs e)
		{
			// Disabling the whole page blocks repeat taps while the upload is awaited. It is
			// enabled again whether or not the upload succeeded.
			IsEnabled = false;

			var response = await _viewModel.UploadData();

			if (!response.Success)
			{
				await DisplayAlert("Error", response.Message, "OK");
			}

			IsEnabled = true;
		}

		async void Clear_Clicked(object sender, EventArgs e)
		{
			IsEnabled = false;

			// When ClearData returns false, the page is popped instead of staying open.
			if (!(await _viewModel.ClearData()))
			{
				await Navigation.PopAsync();
			}
			
			IsEnabled = true;
		}

		async void KeyInClicked(object sender, EventArgs e)
		{
			IsEnabled = false;

			string result = await this.DisplayPromptAsync("Serial Input", "Please input serial number");
			// An empty answer or a cancelled prompt, which returns null, skips the search.
			if (!string.IsNullOrEmpty(result))
			{
				ScanBarcode(result);
			}
			IsEnabled = true;
		}

		async void BarcodeScan_Clicked(object sender, EventArgs e)
		{
			string scannedCode = string.Empty;
			try
			{
				ZXingScannerPage scanPage = new ZXingScannerPage();
				await Navigation.PushAsync(scanPage);

				// The handler is attached after the push; the first scan stops the scanner and pops
				// its page on the main thread before searching, since the result arrives off the UI
				// thread.
				scanPage.OnScanResult += (result) =>
				{
					scanPage.IsScanning = false;
					Device.BeginInvokeOnMainThread(async () =>
					{
						await Navigation.PopAsync();
						scannedCode = result.Text;

						ScanBarcode(scannedCode);
					});
				};
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", ex.Message.ToString(), "OK");
			}
		}

		async void ScanBarcode(string barcode)
		{
			// Trimming means a value such as " A12 " is searched as "A12".
			_viewModel.SearchSerial(barcode.Trim());
		}

		private void ScannedDataCollected(object sender, StatusEventArgs a_status)
		{
			data = new Barcode();
			data.Data = a_status.Data;
			data.Type = a_status.BarcodeType;

			Console.WriteLine(data.Data);
			ScanBarcode(data.Data);
		}

		private void ScannedStatusChanged(object sender, string a_message)
        {
			
        }

		bool IsNumeric(string input)
		{
			return int.TryParse(input, out _);
		}

		protected override void OnAppearing()
		{
			// The scanner is enabled and subscribed on every appearance, with UPC-E0 and UPC-E1
			// switched off in its config.
			var scanner = FreshIOC.Container.Resolve<IScanner>();
			scanner.Enable();
			scanner.OnScanDataCollected += ScannedDataCollected;
			scanner.OnStatusChanged += ScannedStatusChanged;

			var config = new ZebraScannerConfig
			{
				IsUPCE0 = false,
				IsUPCE1 = false
			};
			scanner.SetConfig(config);

			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			// The handlers are removed here because OnAppearing adds them again on the next
			// appearance. Without this, one scan would run the search more than once.
			var scanner = FreshIOC.Container.Resolve<IScanner>();
			if (scanner != null)
			{
				scanner.Disable();
				scanner.OnScanDataCollected -= ScannedDataCollected;
				scanner.OnStatusChanged -= ScannedStatusChanged;
			}
			base.OnDisappearing();
		}
    }
}
