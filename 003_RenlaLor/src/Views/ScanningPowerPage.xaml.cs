/*
 * Lets the user raise or lower five scanning power levels (receiving, putaway, picking, issuance
 * and stock count) by one step per tap, within the range 5 to 30. Each tap handler checks the
 * bound, changes the value held in GlobalSettings, then copies it as a string into the bound view
 * model so the page shows the new number. Both the back tap and the hardware back button pop this
 * page, but the hardware button first closes any open popup.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenlaLor.Helpers;
using RenlaLor.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanningPowerPage : ContentPage
    {
        /// <summary>
        /// Kept in a field so the tap handlers can push updated strings to the bound view model.
        /// </summary>
        ScanningPowerViewModel viewModel;
        /// <summary>
        /// Inclusive bounds shared by all ten tap handlers; a tap at a bound changes nothing.
        /// </summary>
        int maxPwr;
        int minPwr;

        public ScanningPowerPage(String fromPage)
        {
            maxPwr = 30;
            minPwr = 5;

            InitializeComponent();
            BindingContext = viewModel = new ScanningPowerViewModel();
            // Stores which page opened this one on the view model; this page never reads it back.
            viewModel.FromPage = fromPage;
        }


        async void BackTapped(object sender, EventArgs e)
        {
            // Disabling the page while the pop runs stops a quick second tap from popping a
            // further page; it is re-enabled once the pop completes.
            this.IsEnabled = false;
            await Navigation.PopAsync(false);
            this.IsEnabled = true;
        }

        #region Receiving

         void ReceivingMinusTapped(object sender, EventArgs e)
        {

            // The check comes before the step, so a value of 5 stays 5, while a value above 30 can
            // still be lowered one step per tap.
            if (GlobalSettings.ReceivingPower > minPwr)
            {
                GlobalSettings.ReceivingPower -= 1;
                viewModel.ReceivingPwr = GlobalSettings.ReceivingPower.ToString();
            }
        }

        void ReceivingPlusTapped(object sender, EventArgs e)
        {

            // Example: at 29, a tap sets 30 and the view model shows "30"; the next tap fails this
            // check and nothing changes.
            if (GlobalSettings.ReceivingPower < maxPwr)
            {
                GlobalSettings.ReceivingPower += 1;
                viewModel.ReceivingPwr = GlobalSettings.ReceivingPower.ToString();
            }
        }

        #endregion

        #region Putaway

        void PutawayMinusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.PutawayPower > minPwr)
            {
                GlobalSettings.PutawayPower -= 1;
                viewModel.PutawayPwr = GlobalSettings.PutawayPower.ToString();
            }
        }

        void PutawayPlusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.PutawayPower < maxPwr)
            {
                GlobalSettings.PutawayPower += 1;
                viewModel.PutawayPwr = GlobalSettings.PutawayPower.ToString();
            }
        }

        #endregion

        #region Picking

        void PickingMinusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.PickingPower > minPwr)
            {
                GlobalSettings.PickingPower -= 1;
                viewModel.PickingPwr = GlobalSettings.PickingPower.ToString();
            }
        }

        void PickingPlusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.PickingPower < maxPwr)
            {
                GlobalSettings.PickingPower += 1;
                viewModel.PickingPwr = GlobalSettings.PickingPower.ToString();
            }
        }

        #endregion

        #region Issuance

         void IssuanceMinusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.IssuancePower > minPwr)
            {
                GlobalSettings.IssuancePower -= 1;
                viewModel.IssuancePwr = GlobalSettings.IssuancePower.ToString();
            }
        }

        void IssuancePlusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.IssuancePower < maxPwr)
            {
                GlobalSettings.IssuancePower += 1;
                viewModel.IssuancePwr = GlobalSettings.IssuancePower.ToString();
            }
        }

        #endregion

        #region Stock Count

        void StockCountMinusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.StockCountPower > minPwr)
            {
                GlobalSettings.StockCountPower -= 1;
                viewModel.StockCountPwr = GlobalSettings.StockCountPower.ToString();
            }
        }

        void StockCountPlusTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.StockCountPower < maxPwr)
            {
                GlobalSettings.StockCountPower += 1;
                viewModel.StockCountPwr = GlobalSettings.StockCountPower.ToString();
            }
        }

        #endregion


        #region Override Methods

        /// <summary>
        /// Always returning true cancels the platform's default back handling, so only the pops
        /// below take effect.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // An open popup is closed first and this page stays; neither pop is awaited, so the
            // method returns before the animation ends.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                this.Navigation.PopAsync(false);
            }

            return true;
        }

        #endregion

    }
}
