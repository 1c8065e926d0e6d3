/*
 * Shows and edits a list of prefixes made of hexadecimal digits. The page's view model is both its
 * binding context and its data source, and the page records which page opened it. Adding checks
 * the input against a hex pattern and shows an error popup on a mismatch; removing uses the tapped
 * row's bound model. After any change, the page chooses between showing the list and an empty
 * message. The back button closes an open popup before it leaves the page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using System.Text.RegularExpressions;
using Rg.Plugins.Popup.Services;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanningPrefixPage : ContentPage
    {
        #region 1. Private Variables
        //-------------------------------------------------- 1. Private Variables Zone --------------------------------------------------
        private ViewModels.ScanningPrefixViewModel viewModel;
        //-------------------------------------------------------------------------------------------------------------------------------
        #endregion

        #region 2. Constructor Zone
        //-------------------------------------------------- 2. Constructor Zone --------------------------------------------------
        public ScanningPrefixPage(string fromPage)
        {
            // This must run before ContentSelection, because PrefixList and NoPrefixMsg are only
            // created here.
            InitializeComponent();
            // The field and the binding context are the same instance, so changes made through the
            // field reach the bound views.
            BindingContext = viewModel = new ViewModels.ScanningPrefixViewModel();
            viewModel.FromPage = fromPage;
            // This sets the first visibility from the number of prefixes the view model starts
            // with.
            ContentSelection();
        }
        //------------------------------------------------------------------------------------------------------------------------------
        #endregion

        #region 3. Others Function Zone
        //-------------------------------------------------- 3. Others Function Zone --------------------------------------------------
        /**
         * Back One Page
         **/
        async void BackTapped(object sender, EventArgs e)
        {
            // Passing false pops the page without animation.
            await Navigation.PopAsync(false);
        }

        /**
         * New Prefix
         **/
        async void AddTapped(object sender, EventArgs e)
        {
            //New Prefix
            Regex pattern = new Regex(@"^[0-9a-fA-F]+$");
            // Null or empty input skips the check and the add, but visibility is still refreshed
            // below.
            if (!string.IsNullOrEmpty(newPrefix.Text))
            {
                //Error
                if (!pattern.IsMatch(newPrefix.Text))
                {
                    //Retrieve From App Resource
                    Application.Current.Resources.TryGetValue("IncorrectPrefixErrorText", out var ErrorText);

                    //Show Error Message
                    var page = new ErrorPopupPage(ErrorText.ToString(), true);
                    // The typed text is kept after this error so it can be corrected.
                    await PopupNavigation.Instance.PushAsync(page, true);
                }
                else
                {
                    // For example, "1A2b" passes, while "12G" or "12 3" fail because G and space
                    // are not hex digits.
                    viewModel.AddPrefix(newPrefix.Text);
                    //Clear Text Value
                    newPrefix.Text = string.Empty;
                }

            }
            ContentSelection();
        }

        /**
         * Remove Prefix
         **/
        void RemoveTapped(object sender, EventArgs e)
        {
            // The tapped Frame's binding context is passed as the PrefixModel to remove.
            var view = sender as Frame;
            //Send To ViewModel To Remove Prefix
            viewModel.RemovePrefix(view.BindingContext as Models.PrefixModel);
            // Removing the last prefix hides the list and shows the empty message.
            ContentSelection();
        }

        /**
         * Content No Prefix Found / Available
         **/
        void ContentSelection()
        {
            // Exactly one of the two views is visible after each call.
            if (viewModel.AllPrefix.Count > 0)
            {
                //Prefix Found / Available
                PrefixList.IsVisible = true;
                NoPrefixMsg.IsVisible = false;
            }
            else
            {
                //No Prefix Found / Available
                PrefixList.IsVisible = false;
                NoPrefixMsg.IsVisible = true;
            }
        }

        /**
         * Handle Back Button
         **/
        protected override bool OnBackButtonPressed()
        {
            // An open popup, such as the error popup, is closed first, so one back press does not
            // also leave the page.
            if (PopupNavigation.Instance.PopupStack.Any())
            {
                PopupNavigation.Instance.PopAsync(true);
            }
            else
            {
                Navigation.PopAsync(false);
            }
            // Returning true marks the back press as handled here.
            return true;
        }
        //-----------------------------------------------------------------------------------------------------------------------------
        #endregion
    }
}
