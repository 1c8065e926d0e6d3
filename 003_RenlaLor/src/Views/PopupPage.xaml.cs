/*
 * Shows a modal popup with a title and two labelled entries prefilled with defaults, and reports
 * the outcome in two ways. On confirm, DidClose receives both entry texts. PopupClosedTask
 * completes with true on confirm or false on cancel. Both buttons go through CloseAllPopup, which
 * sets that result before popping the popup.
 */
using Rg.Plugins.Popup.Pages;
using RenlaLor.CustomRenderer;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public delegate void CustomDelegate(string unitQty, string labelQty);
        public event CustomDelegate DidClose;
        /// <summary>
        /// Created in the constructor, so awaiting PopupClosedTask is valid as soon as the page
        /// exists.
        /// </summary>
        TaskCompletionSource<bool> taskCompletionSource;
        public Task<bool> PopupClosedTask { get { return taskCompletionSource.Task; } }

        public PopupPage(string title, string firstSentence, string defaultValue1, Keyboard keyboard1, string secondSentence, string defaultValue2, Keyboard keyboard2, bool isPassword=false)
        {
            InitializeComponent();
            titleLabel.Text = title;
            taskCompletionSource = new TaskCompletionSource<bool>();
            // Tapping the background does not dismiss, so the task cannot be left pending that
            // way.
            CloseWhenBackgroundIsClicked = false;

            firstLabel.Text = firstSentence;
            firstEntry.Text = defaultValue1;
            firstEntry.Keyboard = keyboard1;

            secondLabel.Text = secondSentence;
            secondEntry.Text = defaultValue2;
            secondEntry.Keyboard = keyboard2;
            secondEntry.IsPassword = isPassword;
        }

        [Obsolete]
        async void Confirm_Clicked(object sender, EventArgs e)
        {
            // Handlers receive the first entry's text, then the second's, before the popup is
            // removed.
            DidClose?.Invoke(firstEntry.Text, secondEntry.Text);
            CloseAllPopup(true);
        }

        async void Cancel_Clicked(object sender, EventArgs e)
        {
            CloseAllPopup(false);
        }

        async void CloseAllPopup(bool decision)
        {
            // A second button press before closing finds the result set and pops nothing more.
            if (!taskCompletionSource.TrySetResult(decision))
                return;
            // Pops the topmost popup with animation.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }
    }
}
