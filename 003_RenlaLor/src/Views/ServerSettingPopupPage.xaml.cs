/*
 * Shows a popup where the user edits a production URL and a test URL, picks the active
 * environment, and then confirms or cancels. Tapping an environment tile writes
 * GlobalSettings.Instance and recolours the tiles, and the constructor applies the same colouring
 * from the stored value. Confirm saves both URLs to GlobalSettings and splits each into a host and
 * a port. If both parse, it raises DidClose with the pair for the active environment and closes.
 * PopupClosedTask lets a caller await the outcome: true after a successful confirm, and false
 * after cancel or any other way the page disappears.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenlaLor.CustomRenderer;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenlaLor.Helpers;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerSettingPopupPage : PopupPage
    {
        /// <summary>
        /// Receives the host and port of the environment that is active at confirm time; either may
        /// be null when that URL field was left empty.
        /// </summary>
        public delegate void CustomDelegate(string serverIP, string serverPort);
        public event CustomDelegate DidClose;
        /// <summary>
        /// Created once in the constructor and completed at most once, by CloseAllPopup or
        /// OnDisappearing, whichever runs first.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task<bool> PopupClosedTask { get { return taskCompletionSource.Task; } }

        public ServerSettingPopupPage(string title,string firstSentence, string defaultValue1, Keyboard keyboard1, string secondSentence, string defaultValue2, Keyboard keyboard2, bool isPassword = false)
        {
            InitializeComponent();
            titleLabel.Text = title;
            taskCompletionSource = new TaskCompletionSource<bool>();
            // A background tap closes the page without Confirm or Cancel; OnDisappearing then
            // completes the task with false.
            CloseWhenBackgroundIsClicked = true;

            firstEntry.Text = defaultValue1;
            firstEntry.Keyboard = keyboard1;

            secondEntry.Text = defaultValue2;
            secondEntry.Keyboard = keyboard2;

            secondEntry.IsPassword = isPassword;

            // Only the exact strings TEST and PRODUCTION change the tile colours; any other value
            // leaves the colours set in XAML.
            if (GlobalSettings.Instance == "TEST")
            {
                productionSelect.BackgroundColor = Color.FromHex("#2A2A2A");
                productionLabel.BackgroundColor = Color.FromHex("#2A2A2A");
                testSelect.BackgroundColor = Color.FromHex("#0085FF");
                testLabel.BackgroundColor = Color.FromHex("#0085FF");
            }
            else if (GlobalSettings.Instance == "PRODUCTION") {
                productionSelect.BackgroundColor = Color.FromHex("#0085FF");
                productionLabel.BackgroundColor = Color.FromHex("#0085FF");
                testSelect.BackgroundColor = Color.FromHex("#2A2A2A");
                testLabel.BackgroundColor = Color.FromHex("#2A2A2A");
            }
        }
        async void Confirm_Clicked(System.Object sender, System.EventArgs e)
        {

            // Both fields are written to GlobalSettings before the format checks below, whatever
            // their outcome.
            GlobalSettings.TestURL = secondEntry.Text;
            GlobalSettings.ProductionURL = firstEntry.Text;

            string testhost = null;
            string testport = null;

            string productionhost = null;
            string productionport = null;

            bool hasError = false;

            try
            {
                if (!string.IsNullOrEmpty(firstEntry.Text))
                {
                    productionhost = firstEntry.Text.Split(":")[0] + ":" + firstEntry.Text.Split(":")[1];
                    productionport = firstEntry.Text.Split(":")[2];
                }
             

            }
            catch
            {
                hasError = true;
                ErrorPopupPage error = new ErrorPopupPage("Production URL format is not correct. Example: https://testapi.server.example:80", true);
                await PopupNavigation.Instance.PushAsync(error);
            }

            // This check runs even when the production check failed, so both error popups can be
            // pushed in one click.
            try
            {
                if (!string.IsNullOrEmpty(secondEntry.Text))
                {
                    testhost = secondEntry.Text.Split(":")[0] + ":" + secondEntry.Text.Split(":")[1];
                    testport = secondEntry.Text.Split(":")[2];
                }
            }
            catch {
                hasError = true;
                ErrorPopupPage error = new ErrorPopupPage("Test URL format is not correct. Example: https://testapi.server.example:80", true);
                await PopupNavigation.Instance.PushAsync(error);
            }


            if (!hasError)
            {
                // Any value other than TEST, including null, reports the production pair.
                if (GlobalSettings.Instance == "TEST")
                {
                    DidClose?.Invoke(testhost, testport);
                }
                else
                {
                    DidClose?.Invoke(productionhost, productionport);
                }
              
                await CloseAllPopup(true);
            }
        }

        async void Cancel_Clicked(System.Object sender, System.EventArgs e)
        {
            await CloseAllPopup(false);
        }

        void ProductionTapped(object sender, EventArgs e)
        {
            // The choice takes effect in GlobalSettings at once, not only on Confirm, so Cancel
            // does not undo it.
            GlobalSettings.Instance = "PRODUCTION";

            productionSelect.BackgroundColor = Color.FromHex("#0085FF");
            productionLabel.BackgroundColor = Color.FromHex("#0085FF");
            testSelect.BackgroundColor = Color.FromHex("#2A2A2A");
            testLabel.BackgroundColor = Color.FromHex("#2A2A2A");

        }

        void ProductionEditTapped(object sender, EventArgs e)
        {
            // Toggles the production editor's visibility without touching its text.
            productionEdit.IsVisible = !productionEdit.IsVisible;
        }

        void TestingTapped(object sender, EventArgs e)
        {
            GlobalSettings.Instance = "TEST";
            productionSelect.BackgroundColor = Color.FromHex("#2A2A2A");
            productionLabel.BackgroundColor = Color.FromHex("#2A2A2A");
            testSelect.BackgroundColor = Color.FromHex("#0085FF");
            testLabel.BackgroundColor = Color.FromHex("#0085FF");

        }

        void TestingEditTapped(object sender, EventArgs e)
        {
            testEdit.IsVisible = !testEdit.IsVisible;
        }

        async Task CloseAllPopup(bool decision)
        {
            // A second Save or Cancel before the popup is gone finds the result set and pops
            // nothing more.
            if (!taskCompletionSource.TrySetResult(decision))
                return;
            await PopupNavigation.Instance.PopAsync(true);
        }

        protected override void OnDisappearing()
        {
            // Closed by a background tap: the callers awaiting PopupClosedTask go on.
            taskCompletionSource.TrySetResult(false);
            base.OnDisappearing();
        }


    }
}
