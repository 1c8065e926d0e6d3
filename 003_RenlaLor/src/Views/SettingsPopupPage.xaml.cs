/*
 * Shows a popup for RFID reader settings. It displays and adjusts the read power for the current
 * operation mode, toggles scan sound and auto query, and tells the caller whether to reconnect the
 * reader. The mode in GlobalVariables.OpMode is mapped to one of six GlobalSettings power values.
 * The plus and minus handlers change that value within the 5 to 30 range and then call SetPower to
 * refresh the label. Each switch writes its value straight into GlobalSettings. Callers await
 * PagePopupTask, which OnDisappearing completes with true after a reconnect tap and with null
 * otherwise.
 */
using System;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using RenlaLor.Models;
using RenlaLor.Data;
using RenlaLor.Helpers;

namespace RenlaLor.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsPopupPage : PopupPage {
		/// <summary>
		/// Created in the constructor and completed in OnDisappearing; it can be completed only
		/// once, because TaskCompletionSource.SetResult throws on a second call.
		/// </summary>
		TaskCompletionSource<object> _taskCompletionSource;
		/// <summary>
		/// The limits are inclusive: plus raises the value only while it is below 30, so pressing
		/// plus at 30 leaves it at 30.
		/// </summary>
		readonly int maxPwr = 30;
		/// <summary>
		/// Minus lowers the value only while it is above 5. A stored value already outside the
		/// range is not clamped: at 3, minus does nothing and plus raises it to 4.
		/// </summary>
		readonly int minPwr = 5;

		/// <summary>
		/// Set by RfidReconnectTapped and read in OnDisappearing to choose the popup result.
		/// </summary>
		bool reconnectReader = false;

		/// <summary>
		/// InitializeComponent must run first, because SetPower and the switch and label
		/// assignments below use the controls it creates.
		/// </summary>
		public SettingsPopupPage(bool IsRFIDConnected) {
			_taskCompletionSource = new TaskCompletionSource<object>();
			InitializeComponent ();

			SetPower();
			ScanSoundSwitch.IsToggled = GlobalSettings.ScanSound;
			AutoQuerySwitch.IsToggled = GlobalSettings.AutoQuery;

			object connectedText;
			object notConnectedText;
			
			if(IsRFIDConnected) {
				// The connection label text comes from the application resource dictionary, looked
				// up by key.
				Application.Current.Resources.TryGetValue("ConnectedText", out connectedText);
				RfidConnectionText.Text = connectedText.ToString();
			}
			else {
				Application.Current.Resources.TryGetValue("NotConnectedText", out notConnectedText);
				RfidConnectionText.Text = notConnectedText.ToString();
			}
		}

		/// <summary>
		/// Set power based on the operation
		/// </summary>
		void SetPower() {
			// The value shown depends only on the mode. The Disposal, Adjustment, Register,
			// FreePairing and TagConversion cases produce the same result as default, and the plus
			// and minus handlers send those modes through default.
			switch(GlobalVariables.OpMode){
				case OperationMode.Receiving:
				case OperationMode.TransferReceiving:
				case OperationMode.Pairing:
				case OperationMode.TransferPairing:
				case OperationMode.FactoryReceiving:
				case OperationMode.ReturnReceiving:
				case OperationMode.OutletDoReceiving:
				case OperationMode.OutletPoReceiving:
				case OperationMode.OutletGiReceiving:
				case OperationMode.ReceivingAmend:
				case OperationMode.RfidPairing:
				case OperationMode.RfidUnPair:
					OpsPower.Text = GlobalSettings.ReceivingPower.ToString();
					break;
				case OperationMode.Putaway:
				case OperationMode.ReceivingPutaway:
				case OperationMode.TransferPutaway:
				case OperationMode.DiscrepancyPutaway:
					OpsPower.Text = GlobalSettings.PutawayPower.ToString();
					break;
				case OperationMode.Picking:
					OpsPower.Text = GlobalSettings.PickingPower.ToString();
					break;
				case OperationMode.Issuance:
				case OperationMode.TransferOutbound:
				case OperationMode.EcommerceOutbound:
				case OperationMode.STOCartonAmend:
				case OperationMode.ECOMMOrderAmend:
				case OperationMode.GICartonAmend:
				case OperationMode.GIOrderAmend:
				case OperationMode.RPOOrderAmend:
				case OperationMode.RDOOutbound:
				case OperationMode.RPOCartonAmend:
					OpsPower.Text = GlobalSettings.IssuancePower.ToString();
					break;
				case OperationMode.StockTake:
					OpsPower.Text = GlobalSettings.StockCountPower.ToString();
					break;
				case OperationMode.Disposal:
				case OperationMode.Adjustment:
				case OperationMode.Register:
				case OperationMode.FreePairing:
				case OperationMode.TagConversion:
					OpsPower.Text = GlobalSettings.OperationPower.ToString();
					break;
				default:
					OpsPower.Text = GlobalSettings.OperationPower.ToString();
					break;

			}
		}

		/// <summary>
		/// Reset RFID connection
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="e">Event arguments.</param>
		async void RfidReconnectTapped(object sender, EventArgs e) {
			// The flag must be set before PopAsync, because the pop triggers OnDisappearing, which
			// reads it to return true.
			reconnectReader = true;
			await PopupNavigation.Instance.PopAsync();
		}

		/// <summary>
		/// Toggle Scan sound
		/// </summary>
		/// <param name="sender">Scan sound switcher</param>
		/// <param name="e">Event args</param>
		void ScanSoundToggled(object sender, ToggledEventArgs e) {
			// Takes effect in GlobalSettings as soon as the switch moves; nothing here saves or
			// reverts it.
			GlobalSettings.ScanSound = e.Value;
		}


		/// <summary>
		/// Toggle Auto Query
		/// </summary>
		/// <param name="sender">Auto query switcher</param>
		/// <param name="e">Event args</param>
		async void AutoQueryToggled(object sender, ToggledEventArgs e) {
			// Detached while this handler runs, so setting AutoQuerySwitch.IsToggled to false
			// below does not call the handler again; it is reattached at the end.
			AutoQuerySwitch.Toggled -= AutoQueryToggled;

			//Ping the server to determine the response time
			if(!GlobalSettings.AutoQuery) {
				using (var pinger = new System.Net.NetworkInformation.Ping()) {
					try {
						if (GlobalSettings.ServerHost.Split(":", StringSplitOptions.RemoveEmptyEntries).Length >= 1) {
							string ipURI = GlobalSettings.ServerHost.Split("//", StringSplitOptions.RemoveEmptyEntries)[1];
							ipURI = ipURI.Split(":", StringSplitOptions.RemoveEmptyEntries)[0];
							// Ping.Send is synchronous and blocks the calling thread until a reply
							// arrives or the 350 ms timeout passes.
							var reply = pinger.Send(ipURI, 350);
							if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) {
								// A reply slower than 100 ms is rejected like a failed ping: an
								// error popup is shown, and both the setting and the switch are
								// turned back off.
								if (reply.RoundtripTime > 100) {
									object responseTime;
									Application.Current.Resources.TryGetValue("HighPingErrorText", out responseTime);
									InfoPopupPage popup = new InfoPopupPage(responseTime.ToString());
									await PopupNavigation.Instance.PushAsync(popup);
									GlobalSettings.AutoQuery = false;
									AutoQuerySwitch.IsToggled = false;
								}
								else {
									// Only a successful reply within 100 ms lets the switch's new
									// value be stored.
									GlobalSettings.AutoQuery = e.Value;
								}
							}
							else {
								// Any ping status other than Success, including a timeout, is
								// treated as an unusable connection.
								object responseTime;
								Application.Current.Resources.TryGetValue("HighPingErrorText", out responseTime);
								InfoPopupPage popup = new InfoPopupPage(responseTime.ToString());
								await PopupNavigation.Instance.PushAsync(popup);
								GlobalSettings.AutoQuery = false;
								AutoQuerySwitch.IsToggled = false;
							}
						}
					}
					catch(Exception) {
						// Any exception from parsing the host, the ping or the popup leaves auto
						// query off.
						GlobalSettings.AutoQuery = false; 
					}
				}
			}
			else {
				GlobalSettings.AutoQuery = e.Value;
			}
			
			AutoQuerySwitch.Toggled += AutoQueryToggled;
		}

		/// <summary>
		/// Uses the same mode grouping as SetPower, so the value lowered is the one on screen;
		/// SetPower then redraws it.
		/// </summary>
		void PowerMinusTapped(object sender, EventArgs e) {
			switch(GlobalVariables.OpMode){
				case OperationMode.Receiving:
				case OperationMode.TransferReceiving:
				case OperationMode.Pairing:
				case OperationMode.TransferPairing:
				case OperationMode.FactoryReceiving:
				case OperationMode.ReturnReceiving:
				case OperationMode.OutletDoReceiving:
				case OperationMode.OutletPoReceiving:
				case OperationMode.OutletGiReceiving:
				case OperationMode.ReceivingAmend:
				case OperationMode.RfidPairing:
				case OperationMode.RfidUnPair:
					if(GlobalSettings.ReceivingPower > minPwr) {
						GlobalSettings.ReceivingPower -= 1;
					}
					break;
				case OperationMode.Putaway:
				case OperationMode.ReceivingPutaway:
				case OperationMode.TransferPutaway:
				case OperationMode.DiscrepancyPutaway:
					if(GlobalSettings.PutawayPower > minPwr) {
						GlobalSettings.PutawayPower -= 1;
					}
					break;
				case OperationMode.Picking:
					if(GlobalSettings.PickingPower > minPwr) {
						GlobalSettings.PickingPower -= 1;
					}
					break;
				case OperationMode.Issuance:
				case OperationMode.TransferOutbound:
				case OperationMode.EcommerceOutbound:
				case OperationMode.STOCartonAmend:
				case OperationMode.ECOMMOrderAmend:
				case OperationMode.GICartonAmend:
				case OperationMode.GIOrderAmend:
				case OperationMode.RPOOrderAmend:
				case OperationMode.RDOOutbound:
				case OperationMode.RPOCartonAmend:
					if(GlobalSettings.IssuancePower > minPwr) {
						GlobalSettings.IssuancePower -= 1;
					}
					break;
				case OperationMode.StockTake:
					if(GlobalSettings.StockCountPower > minPwr) {
						GlobalSettings.StockCountPower -= 1;
					}
					break;
				default:
					if(GlobalSettings.OperationPower > minPwr) {
						GlobalSettings.OperationPower -= 1;
					}
					break;
			}
			SetPower();
		}

		/// <summary>
		/// Mirrors PowerMinusTapped with the upper limit, then redraws the label through SetPower.
		/// </summary>
		void PowerPlusTapped(object sender, EventArgs e) {
			switch(GlobalVariables.OpMode){
				case OperationMode.Receiving:
				case OperationMode.TransferReceiving:
				case OperationMode.Pairing:
				case OperationMode.TransferPairing:
				case OperationMode.FactoryReceiving:
				case OperationMode.ReturnReceiving:
				case OperationMode.OutletDoReceiving:
				case OperationMode.OutletPoReceiving:
				case OperationMode.OutletGiReceiving:
				case OperationMode.ReceivingAmend:
				case OperationMode.RfidPairing:
				case OperationMode.RfidUnPair:
					if(GlobalSettings.ReceivingPower < maxPwr) {
						GlobalSettings.ReceivingPower += 1;
					}
					break;
				case OperationMode.Putaway:
				case OperationMode.ReceivingPutaway:
				case OperationMode.TransferPutaway:
				case OperationMode.DiscrepancyPutaway:
					if(GlobalSettings.PutawayPower < maxPwr) {
						GlobalSettings.PutawayPower += 1;
					}
					break;
				case OperationMode.Picking:
					if(GlobalSettings.PickingPower < maxPwr) {
						GlobalSettings.PickingPower += 1;
					}
					break;
				case OperationMode.Issuance:
				case OperationMode.TransferOutbound:
				case OperationMode.EcommerceOutbound:
				case OperationMode.STOCartonAmend:
				case OperationMode.ECOMMOrderAmend:
				case OperationMode.GICartonAmend:
				case OperationMode.GIOrderAmend:
				case OperationMode.RPOOrderAmend:
				case OperationMode.RDOOutbound:
				case OperationMode.RPOCartonAmend:
					if(GlobalSettings.IssuancePower < maxPwr) {
						GlobalSettings.IssuancePower += 1;
					}
					break;
				case OperationMode.StockTake:
					if(GlobalSettings.StockCountPower < maxPwr) {
						GlobalSettings.StockCountPower += 1;
					}
					break;
				default:
					if(GlobalSettings.OperationPower < maxPwr) {
						GlobalSettings.OperationPower += 1;
					}
					break;
			}

			SetPower();
		}

		//===========================================================================
		//  POP UP EVENT
		//===========================================================================

		/// <summary>
		/// Task that completes with the popup result
		/// </summary>
		public Task<object> PagePopupTask {
			get {
				// Completes when the popup disappears; it is the caller's only way to learn
				// whether a reconnect was requested.
				return _taskCompletionSource.Task;
			}
		}

		public void SetPopupResult(object result) {
			// If this is called before the page disappears, the later call from OnDisappearing
			// reaches an already completed source and SetResult throws.
			_taskCompletionSource.SetResult(result);
		}

		/// <summary>
		/// Return true if need to reconnect the RFID receiver
		/// </summary>
		protected override void OnDisappearing()
		{
			// No reconnect tap gives null; a reconnect tap gives true, so callers should test for
			// true rather than for a false value.
			if(!reconnectReader) {
				SetPopupResult(null);
			}
			else {
				SetPopupResult(true);
			}
			// The result is set before the base call, so a caller awaiting PagePopupTask is
			// released while the page is disappearing.
			base.OnDisappearing();
		}

	}
}
