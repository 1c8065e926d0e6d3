/*
 * Runs a page that pairs scanned serials, read by RFID or by barcode, against the lines of one
 * order. The constructor builds the view model from the order and sets up three repeating timers.
 * Showing the page loads order lines if there are none, starts the scanner for the current mode
 * and starts the timers; hiding the page stops them all. Scans reach the view model either inside
 * its own RFID and Bluetooth paths or through the resolved IScanner event, which passes trimmed
 * text to CheckScan. Tap handlers show confirm, error and selection popups, and picking an SKU
 * copies that order line's ids and quantities into the view model.
 */
using System;
using System.Linq;
using Acr.UserDialogs;
using JsonDataClass.HHT;
using Com.Zebra.Rfid.Api3;
using FreshMvvm;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace RenlaLor.Views
{
	public partial class RfidPairingPage : ContentPage
	{
		readonly RfidPairingViewModel _viewModel;
		protected IUserDialogs _Dialogs { get; }
		/// <summary>
		/// System.Timers.Timer raises Elapsed on thread-pool threads, so any handler here that
		/// touches the UI must post back to the main thread.
		/// </summary>
		System.Timers.Timer queryListProducerTimer, queryListConsumerTimer, checkConnectivityTimer;

		public RfidPairingPage(JsonOrder order)
		{
			InitializeComponent();
			_Dialogs = UserDialogs.Instance;
			BindingContext = _viewModel = new RfidPairingViewModel(order);

			// As on the quantity check page: reads queue up while the page is shown, and the
			// consumer checks each batch against the server.
			queryListProducerTimer = new System.Timers.Timer(1000) { AutoReset = true };
			queryListProducerTimer.Elapsed += (s, e) => _viewModel.QueueProduce();
			queryListConsumerTimer = new System.Timers.Timer(1300) { AutoReset = true };
			queryListConsumerTimer.Elapsed += (s, e) => _viewModel.QueueConsume();
			// Connectivity is polled every 1.5 seconds to keep the offline tag current.
			checkConnectivityTimer = new System.Timers.Timer(1500) { AutoReset = true };
			checkConnectivityTimer.Elapsed += (s, e) => CheckConnectivity();
		}

		async void BackTapped(object sender, EventArgs e)
		{
			// Disabling the page blocks repeat taps while the pop runs, and false turns off the
			// animation.
			IsEnabled = false;
			await Navigation.PopAsync(false);
			IsEnabled = true;
		}

		void SkuTapped(object sender, EventArgs e)
		{
			SelectSku();
		}

		async void ChangeModeTapped(object sender, EventArgs e)
		{
			// A non-empty message is shown in a popup and the scanners are left as they were.
			string msg = _viewModel.SwitchMode();
			if (!string.IsNullOrEmpty(msg))
			{
				await PopupNavigation.Instance.PushAsync(new InfoPopupPage(msg), true);
				return;
			}
			// ScanMode is read after the switch, so it names the new mode, and the old source is
			// stopped before the new one starts.
			if (_viewModel.ScanMode == "Barcode")
			{
				StopRFID();
				StartBarcode();
			}
			else
			{
				StopBarcode();
				StartRFID();
			}
		}

		async void ClearTapped(object sender, EventArgs e)
		{
			Application.Current.Resources.TryGetValue("ConfirmClearText", out object message);
			// ClearAll is handed to the popup rather than called here, so clearing is left to the
			// popup.
			await PopupNavigation.Instance.PushAsync(new ConfirmPopupPage(message.ToString(), _viewModel.ClearAll), true);
		}

		async void QueryTapped(object sender, EventArgs e)
		{
			IsEnabled = false;
			Application.Current.Resources.TryGetValue("LoadingText", out object message);
			JsonSkuResponse resp;
			using (_Dialogs.Loading(message.ToString()))
			{
				// ToList gives the query its own list, separate from the live offline collection.
				resp = await _viewModel.QueryScan(_viewModel.OfflineScanList.ToList());
			}
			// Offline scans are cleared only on success; after a failure they stay for another
			// query.
			if (resp.Success)
			{
				_viewModel.ClearOfflineScan();
			}
			else
			{
				await PopupNavigation.Instance.PushAsync(new ErrorPopupPage(resp.Message, true), true);
			}
			IsEnabled = true;
		}

		async void SubmitTapped(object sender, EventArgs e)
		{
			Application.Current.Resources.TryGetValue("ConfirmSubmitText", out object message);
			var confirm = new ConfirmPopupPage(message.ToString());
			await PopupNavigation.Instance.PushAsync(confirm, true);
			// If the popup result is false, nothing is submitted and the page was never disabled.
			if (!await confirm.PagePopupTask)
				return;

			IsEnabled = false;
			Application.Current.Resources.TryGetValue("LoadingText", out object loading);
			JsonDataClass.Dorvanix.V2.JsonResponse resp;
			using (_Dialogs.Loading(loading.ToString()))
			{
				resp = await _viewModel.Submit();
			}
			if (resp.Success)
			{
				Application.Current.Resources.TryGetValue("PostingSuccessText", out object success);
				await PopupNavigation.Instance.PushAsync(new SuccessPopupPage(success.ToString()), true);
				// After a successful submit, the scan state is cleared and the order data is
				// fetched again; the result of that fetch is not checked.
				_viewModel.ClearAll();
				await _viewModel.GetData();
			}
			else
			{
				await PopupNavigation.Instance.PushAsync(new ErrorPopupPage(resp.Message, true), true);
			}
			IsEnabled = true;
		}

		private void ScannedDataCollected(object sender, StatusEventArgs a_status)
		{
			// Scanner text is trimmed so stray whitespace or line endings do not reach the match.
			_viewModel.CheckScan(a_status.Data.Trim());
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();
			// Data is fetched only when no lines are loaded, so a later appearance keeps the
			// loaded lines.
			if (_viewModel.OrderDetailList.Count == 0)
			{
				var resp = await _viewModel.GetData();
				if (!resp.Success)
				{
					await PopupNavigation.Instance.PushAsync(new ErrorPopupPage(resp.Message, true), true);
				}
			}
			if (_viewModel.ScanMode == "Barcode")
			{
				StartBarcode();
			}
			else
			{
				StartRFID();
			}
			// The immediate check sets the offline tag before the first timer tick, 1.5 seconds
			// later.
			CheckConnectivity();
			queryListProducerTimer.Start();
			queryListConsumerTimer.Start();
			checkConnectivityTimer.Start();
		}

		protected override void OnDisappearing()
		{
			queryListProducerTimer.Stop();
			queryListConsumerTimer.Stop();
			checkConnectivityTimer.Stop();
			// RFID is stopped in both modes, but the barcode scanner only in barcode mode.
			StopRFID();
			if (_viewModel.ScanMode == "Barcode")
			{
				StopBarcode();
			}
			base.OnDisappearing();
		}

		public async void SelectSku()
        {
			Application.Current.Resources.TryGetValue("SkuText", out var titleObj);

			// Secondary must be built exactly as in the match below, or the lookup finds no line.
			ListPopupPage popupView = new ListPopupPage(titleObj.ToString(), _viewModel.OrderDetailList.Select(x =>
			{
				return new ListItemModel
				{
					Primary = x.ItemMasterCode,
					Secondary = string.IsNullOrEmpty(x.Batch) ? x.ItemMasterDesc : (x.Batch + " – " + x.ItemMasterDesc)
				};
			}).ToList(), PopupMode.ReturnSelection);

			await PopupNavigation.Instance.PushAsync(popupView);

			// The result is null when the popup closes without a selection.
			var result = (ListItemModel)await popupView.PagePopupTask;

			if (result != null)
			{
				var itemSelected = result;

				// Matching is by item code and the batch and description shown, so of two lines
				// sharing a code the one picked is chosen.
				_viewModel.SelectedOrderDetail = _viewModel.OrderDetailList.FirstOrDefault(x => x.ItemMasterCode == itemSelected.Primary && (string.IsNullOrEmpty(x.Batch) ? x.ItemMasterDesc : (x.Batch + " – " + x.ItemMasterDesc)) == itemSelected.Secondary);

				_viewModel.SelectedItemMasterId = _viewModel.SelectedOrderDetail.ItemMasterId;
				_viewModel.SelectedItemMasterCode = _viewModel.SelectedOrderDetail.ItemMasterCode;
				_viewModel.SelectedItemUomId = _viewModel.SelectedOrderDetail.ItemUomId;
				// The quantities are cast to int, which drops any fraction. For example, OrderQty
				// 10 and PendingQty 6 give 10 ordered and 4 completed.
				_viewModel.OrderSerialCount = (int)_viewModel.SelectedOrderDetail.OrderQty;
				_viewModel.CompletedSerialCount = (int)(_viewModel.SelectedOrderDetail.OrderQty - _viewModel.SelectedOrderDetail.PendingQty);
				// When nothing remains to pair, progress is forced to 100 so there is no division
				// by zero.
				if (_viewModel.OrderSerialCount - _viewModel.CompletedSerialCount > 0)
				{
					// Progress counts only the quantity still outstanding. For example, OrderQty
					// 10 and PendingQty 6 give a base of 6, so 3 valid serials show 50. Integer
					// division truncates, and the result can pass 100 if more serials are valid
					// than remain.
					_viewModel.ScanningProgress = 100 * _viewModel.ValidSerialCount / (_viewModel.OrderSerialCount - _viewModel.CompletedSerialCount);
				}
				else
				{
					_viewModel.ScanningProgress = 100;
				}
				
			}
		}
		async void InvalidReceivedTapped(object sender, EventArgs args)
		{
			// Scanning is paused while the list is shown, and the finally block re-enables the
			// page on every path.
			this.IsEnabled = false;
			try
			{
				if (_viewModel.ScanMode == "Barcode")
				{
					StopBarcode();
				}
				else
				{
					StopRFID();
				}
				Application.Current.Resources.TryGetValue("ReceivedBeforeText", out var titleObj);

				// Each entry is copied, with a null Remark replaced by an empty string, and the
				// list is sorted by Serial.
				SerialPopupPage popupView = new SerialPopupPage(titleObj.ToString(), _viewModel.InvalidReceivedList.Select(x =>
					 new JsonDataClass.HHT.JsonOrderSerial{ Serial = x.Serial, EPC = x.EPC, Remark = x.Remark ?? "" }).OrderBy(x => x.Serial).ToList(), _viewModel.TransportType, _viewModel, false, PopupMode.Search, false);

				await PopupNavigation.Instance.PushAsync(popupView);

				await popupView.PagePopupTask;


				if (_viewModel.ScanMode == "Barcode")
                {
					StartBarcode();
				} else
                {
					StartRFID();
				}
			}
			catch (Exception ex)
			{
				ErrorPopupPage pageError = new ErrorPopupPage(ex.Message, true);
				await PopupNavigation.Instance.PushAsync(pageError);
			}
			finally
			{
				this.IsEnabled = true;
			}
		}
		private void CheckConnectivity()
		{
			// Both branches post to the main thread because this method also runs from the timer
			// thread.
			if (CrossConnectivity.Current.IsConnected)
			{
				MainThread.BeginInvokeOnMainThread(() => {
					offlineTag.IsVisible = false;
				});
			}
			else
			{
				MainThread.BeginInvokeOnMainThread(() => {
					offlineTag.IsVisible = true;
				});
			}
		}

		private void StartRFID()
		{
			_viewModel.UpdateIn();
		}

		private void StopRFID()
		{
			_viewModel.UpdateOut();
		}
		private void StartBarcode()
		{
			// The transport is compared as a string with the enum name.
			if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
			{
				_viewModel.UpdateBarcodeIn();
			} else
            {
				IScanner barcodeScanner = FreshIOC.Container.Resolve<IScanner>();
				barcodeScanner.Enable();
				// StopBarcode removes this same handler, so each start must be matched by a stop.
				barcodeScanner.OnScanDataCollected += ScannedDataCollected;
				// UPC-E0 and UPC-E1 symbologies are turned off for this page.
				ZebraScannerConfig zebraConfig = new ZebraScannerConfig() { IsUPCE0 = false, IsUPCE1 = false };
				barcodeScanner.SetConfig(zebraConfig);
			}

		}
		private void StopBarcode()
		{
			if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
			{
				_viewModel.UpdateBarcodeOut();
			} else
            {
				IScanner zebraBarcodeScanner = FreshIOC.Container.Resolve<IScanner>();
				// The null check lets stopping proceed quietly when the container yields no
				// scanner.
				if (zebraBarcodeScanner != null)
				{
					zebraBarcodeScanner.Disable();
					zebraBarcodeScanner.OnScanDataCollected -= ScannedDataCollected;
				}
			}

		}
	}
}
