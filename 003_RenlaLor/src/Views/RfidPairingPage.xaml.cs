using System;
using System.Linq;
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
		public async void SelectSku()
        {
			Application.Current.Resources.TryGetValue("SkuText", out var titleObj);

			ListPopupPage popupView = new ListPopupPage(titleObj.ToString(), _viewModel.OrderDetailList.Select(x =>
			{
				return new ListItemModel
				{
					Primary = x.ItemMasterCode,
					Secondary = string.IsNullOrEmpty(x.Batch) ? x.ItemMasterDesc : (x.Batch + " – " + x.ItemMasterDesc)
				};
			}).ToList(), PopupMode.ReturnSelection);

			await PopupNavigation.Instance.PushAsync(popupView);

			var result = (ListItemModel)await popupView.PagePopupTask;

			if (result != null)
			{
				var itemSelected = result;

				// Matching is by item code alone, so when two lines share a code but differ in
				// batch, the first line is always chosen.
				_viewModel.SelectedOrderDetail = _viewModel.OrderDetailList.FirstOrDefault(x => x.ItemMasterCode == itemSelected.Primary);

				_viewModel.SelectedItemMasterId = _viewModel.SelectedOrderDetail.ItemMasterId;
				_viewModel.SelectedItemMasterCode = _viewModel.SelectedOrderDetail.ItemMasterCode;
				_viewModel.SelectedItemUomId = _viewModel.SelectedOrderDetail.ItemUomId;
				_viewModel.OrderSerialCount = (int)_viewModel.SelectedOrderDetail.OrderQty;
				_viewModel.CompletedSerialCount = (int)_viewModel.SelectedOrderDetail.PendingQty;
				// When nothing remains, or PendingQty is at least OrderQty, progress is forced to
				// 100 so there is no division by zero.
				if (_viewModel.OrderSerialCount - _viewModel.CompletedSerialCount > 0)
				{
					// Progress counts only the quantity still outstanding. For example, OrderQty
					// 10 and PendingQty 4 give a base of 6, so 3 valid serials show 50. Integer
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
			// The page is disabled while the popup is open so a second tap cannot open another
			// popup or toggle scanning twice. The finally block re-enables it even after an error.
			this.IsEnabled = false;
			try
			{
				// Scanning is stopped before the popup opens and restarted after it closes, so
				// reads are not taken while the list is shown.
				if (_viewModel.ScanMode == "Barcode")
				{
					StopBarcode();
				}
				else
				{
					StopRFID();
				}
				Application.Current.Resources.TryGetValue("ReceivedBeforeText", out var titleObj);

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
			// Visibility changes are posted to the main thread because connectivity can be checked
			// from other threads.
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
			if (_viewModel.TransportType == ENUM_TRANSPORT.Bluetooth.ToString())
			{
				_viewModel.UpdateBarcodeIn();
			} else
            {
				IScanner barcodeScanner = FreshIOC.Container.Resolve<IScanner>();
				barcodeScanner.Enable();
				// The handler is attached on every start. StopBarcode detaches it, so the two
				// calls must stay paired or each scan fires the handler more than once.
				barcodeScanner.OnScanDataCollected += ScannedDataCollected;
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
				if (zebraBarcodeScanner != null)
				{
					zebraBarcodeScanner.Disable();
					zebraBarcodeScanner.OnScanDataCollected -= ScannedDataCollected;
				}
			}

		}
	}
}
