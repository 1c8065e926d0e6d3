/*
 * Runs a serial search through the view model and shows an alert for a successful print or for a
 * failure that carries a message.
 */
using System;
using Xamarin.Forms;

namespace RenlaLor.Views {
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PrintPage : global::Xamarin.Forms.ContentPage {
		public RenlaLor.ViewModels.PrintPageViewModel _viewModel;

		public PrintPage() {
			InitializeComponent();
			BindingContext = _viewModel = new RenlaLor.ViewModels.PrintPageViewModel();
		}

		private async void Search_Clicked(object sender, EventArgs e) {
			// Disabling the page blocks repeat taps while the search is awaited.
			IsEnabled = false;
			
			var response = await _viewModel.SearchSerial();
			
			if (response.Success) {
				await DisplayAlert("Success", "Selected labels successfully printed", "OK");
			}
			else if(!response.Success && !String.IsNullOrEmpty(response.Message)) {
				// A failed response with a null or empty message shows no alert.
				await DisplayAlert("Error", response.Message, "OK");
			}

			IsEnabled = true;
		}
	}
}
