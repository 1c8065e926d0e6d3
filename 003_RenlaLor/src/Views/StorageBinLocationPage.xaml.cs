/*
 * Shows a list of storage bin locations from a view model built from the bin list and type passed
 * in. Tapping a bin fetches that bin's serial numbers from the server and opens a stock-take page
 * for it. Typing in the search box filters the list by bin code, ignoring case. Cell handlers
 * shade alternate rows and highlight the tapped row. While the page is visible it receives
 * "ScanBarcode" messages from App.
 */
using Acr.UserDialogs;
using JsonDataClass;
using RestSharp;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StorageBinLocationPage : ContentPage
	{
		private StoreBinLocationViewModel _viewModel;
		private String CountMethod = "Standard";

		public StorageBinLocationPage(List<JsonLocation> bin,String type)
		{
			InitializeComponent();
			BindingContext = _viewModel = new StoreBinLocationViewModel(bin, type);
			Dialogs = UserDialogs.Instance;

		}
		void OnSelection(object sender, SelectedItemChangedEventArgs e)
		{

			if (e.SelectedItem == null)
			{
				return;
			}

			DisplayAlert("Item Selected", e.SelectedItem.ToString(), "Ok");
		}

		protected IUserDialogs Dialogs { get; }
		async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
		{
			// Clearing the selection lets the same row be selected again on its next tap.
			GroupsListView.SelectedItem = null;
		}

		async void OnItemTapped(object sender, ItemTappedEventArgs args)
		{			
			try 
			{
				var item = args.Item as JsonLocation;
				// The page stays disabled during the request to block further taps. It is
				// re-enabled after success, an error response or an exception.
				this.IsEnabled = false;
				var resp = new JsonItemSerialResponse();
				
				// The request runs on a thread-pool task. The loading dialog shows for the whole
				// call and is disposed when the call finishes.
				await Task.Run(async () => 
				{
					using (Dialogs.Loading("Query data from server..."))
						resp = await SyncService.GetAllSerialsByBin(_viewModel.Type,item.Code);

				});
								

				if (resp.Success)
				{
					await Navigation.PushAsync(new StockTakePage(resp.SerialNos, item.Code, _viewModel.Type));
				}
				else
				{
					await DisplayAlert("Error", resp.Message, "OK");
				}
			}
			catch (Exception ex)
			{
				await DisplayAlert("Error", ex.Message, "OK");
			}
			this.IsEnabled = true;
		}		

		async void AddItem_Clicked(object sender, EventArgs e)
		{
			var sync = new SyncService();
			sync.StartSync();
		}

		async void ScanBarcode(string barcode)
		{
			var result = _viewModel.Bins.FirstOrDefault(x => x.Code == barcode);			
		}

		async void Handle_TextChanged(object sender, TextChangedEventArgs e)
		{
			var vm = BindingContext as StoreBinLocationViewModel;
			if (string.IsNullOrWhiteSpace(e.NewTextValue))
			{				
				GroupsListView.ItemsSource = vm.Bins;
			}
			else
			{
				// For example, typing "a1" keeps the codes "A12" and "BA1".
				GroupsListView.ItemsSource = vm.Bins.Where(x => x.Code.ToLower().Contains(e.NewTextValue.ToLower()));
			}

		}

		/// <summary>
		/// Flips on each appearing cell. Only cells with no background set yet get shaded, so a
		/// cell that appears again keeps its first color.
		/// </summary>
		private bool isRowEven;

		private void Cell_OnAppearing(object sender, EventArgs e)
		{
			var viewCell = (ViewCell)sender;

			if (viewCell.View != null)
			{
				if (viewCell.View.BackgroundColor == default(Color))
				{
					viewCell.View.BackgroundColor = isRowEven ? Color.LightGray : Color.Transparent;
				}
			}

			isRowEven = !isRowEven;
		}

		private ViewCell _previousCell = null;
		private Color _previousColor;

		private void ViewCell_Tapped(object sender, EventArgs e)
		{
			// Restores the previous row's own color before the new row takes the highlight.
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

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Paired with the Unsubscribe in OnDisappearing, so scans reach this page only while
			// it is shown.
			MessagingCenter.Subscribe<App, string>(this, "ScanBarcode", (sender, arg) =>
			{
				ScanBarcode(arg);
			});
		}

		protected override void OnDisappearing()
		{
			MessagingCenter.Unsubscribe<App, string>(this, "ScanBarcode");
			base.OnDisappearing();
		}
	}
}
