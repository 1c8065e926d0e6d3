/*
 * Shows a list of order serials with a text search and a cycling view filter, and hands a result
 * back to the caller through a task. The caller builds the page, pushes it and awaits
 * PagePopupTask. In ReturnSelection mode, tapping a row closes the page and completes the task
 * with that serial; in the other cases, closing the page completes it with null. In Search and
 * ReturnAll modes, tapping a row opens a chooser that leads to the query or locate popups. Filter
 * states are told apart by comparing the filter label against localized strings from the
 * application resources.
 */
using JsonDataClass.HHT;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using RenlaLor.Models;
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
    public partial class SerialPopupPage : PopupPage
    {
        /// <summary>
        /// Created once per page and completed at most once, by either OnDisappearing or
        /// ItemTapped, whichever reaches SetPopupResult first.
        /// </summary>
        private TaskCompletionSource<object> _taskCompletionSource;
        /// <summary>
        /// Holds the full, unfiltered list. The search and filter handlers only build Where views
        /// over it and never change it.
        /// </summary>
        List<JsonOrderSerial> Serial = new List<JsonOrderSerial>();
        private string _transportType;
        private TC20BaseViewModel _viewModel;
        /// <summary>
        /// Set only in ReturnSelection mode, just before the page is popped, so that OnDisappearing
        /// does not complete the task with null ahead of the tapped item.
        /// </summary>
        bool itemSelected;
        PopupMode Mode;

        /// <summary>
        /// The subtitle text is assigned whether or not it is empty, but it is made visible only
        /// when it is non-empty. The count label is filled only for a non-empty list, and a null
        /// serialList throws at the Any call.
        /// </summary>
        public SerialPopupPage(string title, string subtitle, string description, List<JsonOrderSerial> serialList, string transportType, TC20BaseViewModel viewModel, bool hasFilter = true, PopupMode mode = PopupMode.ViewOnly, bool acceptInvalid = false)
        {
            _taskCompletionSource = new TaskCompletionSource<object>();
            InitializeComponent();

            PopupTitle.Text = title;
            PopupSubtitle.Text = subtitle;
            Mode = mode;
            _transportType = transportType;
            _viewModel = viewModel;

            if (!string.IsNullOrEmpty(subtitle))
            {
                PopupSubtitle.Text = subtitle;
                PopupSubtitle.IsVisible = true;
            }

            if (!string.IsNullOrEmpty(description))
            {
                PopupDescription.Text = description;
                PopupDescription.IsVisible = true;
            }

            Serial = serialList;
            SerialList.ItemsSource = Serial;

            if (serialList.Any())
            {
                SerialCount.Text = serialList.Count.ToString();
                SerialList.IsVisible = true;
                EmptyListText.IsVisible = false;
            }
            else
            {
                SerialList.IsVisible = false;
                EmptyListText.IsVisible = true;
            }

            // hasFilter decides which of the two search areas is shown; exactly one of them is
            // visible.
            if (hasFilter)
            {
                FilterSearch.IsVisible = true;
                NormalSearch.IsVisible = false;
            }
            else
            {
                FilterSearch.IsVisible = false;
                NormalSearch.IsVisible = true;
            }
        }

        /// <summary>
        /// Overload without subtitle or description; their labels keep whatever visibility the XAML
        /// gives them.
        /// </summary>
        public SerialPopupPage(string title, List<JsonOrderSerial> serialList, string transportType, TC20BaseViewModel viewModel, bool hasFilter = true, PopupMode mode = PopupMode.ViewOnly, bool acceptInvalid = false)
        {
            _taskCompletionSource = new TaskCompletionSource<object>();
            InitializeComponent();

            PopupTitle.Text = title;
            Mode = mode;
            Serial = serialList;
            SerialList.ItemsSource = Serial;
            _transportType = transportType;
            _viewModel = viewModel;

            if (serialList.Count() > 0)
            {
                SerialCount.Text = serialList.Count.ToString();
                SerialList.IsVisible = true;
                EmptyListText.IsVisible = false;
            }
            else
            {
                SerialList.IsVisible = false;
                EmptyListText.IsVisible = true;
            }

            if (hasFilter)
            {
                FilterSearch.IsVisible = true;
                NormalSearch.IsVisible = false;
            }
            else
            {
                FilterSearch.IsVisible = false;
                NormalSearch.IsVisible = true;
            }
        }

        protected override void OnDisappearing()
        {
            // Completes the task with null unless a row was chosen in a mode that returns it. In
            // ReturnSelection, itemSelected is true here, so ItemTapped supplies the result
            // instead. ViewOnly and Search always produce null.
            if (!itemSelected || Mode == PopupMode.ViewOnly || Mode == PopupMode.Search)
                SetPopupResult(null);

            base.OnDisappearing();
        }

        // Method passes result of user interaction to awaited task _taskCompletionSource
        public void SetPopupResult(object result)
        {
            // TaskCompletionSource.SetResult throws InvalidOperationException if the task is
            // already completed, so each page must reach this only once.
            _taskCompletionSource.SetResult(result);
        }

        // Implement the Public Async Task member of our view to ensure Page awaits a popup result before continuing
        public Task<object> PagePopupTask
        {
            get
            {
                return _taskCompletionSource.Task;
            }
        }

        void Handle_TextChanged(object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            // If a key is missing, TryGetValue leaves the out value null and the later ToString
            // calls throw, so all of these resource keys must exist.
            Application.Current.Resources.TryGetValue("NoFilterText", out var noFilterText);
            Application.Current.Resources.TryGetValue("PendingText", out var pendingText);
            Application.Current.Resources.TryGetValue("ScannedText", out var scannedText);
            Application.Current.Resources.TryGetValue("FromInvalidText", out var fromInvalidText);

            // Blank or whitespace-only text with no filter restores the full list and its count;
            // under a filter the blank query matches every serial of that filter below.
            if (string.IsNullOrWhiteSpace(e.NewTextValue) && ViewModeFilter.Text == noFilterText.ToString())
            {
                SerialList.ItemsSource = Serial;
                SerialCount.Text = Serial.Count().ToString();
            }
            else
            {
                // The query is trimmed and upper-cased, then matched with case-sensitive Contains
                // against EPC and Serial, so " ab12 " matches a serial containing "AB12" but not
                // one stored as "ab12".
                if (ViewModeFilter.Text == noFilterText.ToString())
                {
                    // All
                    var serial = Serial.Where(x => x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper()));
                    // The same predicate is run a second time to get the count. The ItemsSource
                    // query is lazy and is enumerated by the list view itself.
                    var count = Serial.Where(x => x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper())).Count();
                    SerialList.ItemsSource = serial;

                    SerialCount.Text = count.ToString();
                }
                else if (ViewModeFilter.Text == pendingText.ToString())
                {
                    // Not scanned yet
                    var serial = Serial.Where(x => !(x.IsScan) && (x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper())));
                    var count = Serial.Where(x => !(x.IsScan) && (x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper()))).Count();
                    SerialList.ItemsSource = serial;

                    SerialCount.Text = count.ToString();
                }
                else if (ViewModeFilter.Text == fromInvalidText.ToString())
                {
                    // Restricts the search to serials flagged IsAcceptInvalid.
                    var serial = Serial.Where(x => x.IsAcceptInvalid && (x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper())));
                    var count = Serial.Where(x => x.IsAcceptInvalid && (x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper()))).Count();
                    SerialList.ItemsSource = serial;

                    SerialCount.Text = count.ToString();
                }
                else
                {
                    // Scanned
                    var serial = Serial.Where(x => x.IsScan && (x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper())));
                    var count = Serial.Where(x => x.IsScan && (x.EPC.Contains(e.NewTextValue.Trim().ToUpper()) || x.Serial.Contains(e.NewTextValue.Trim().ToUpper()))).Count();
                    SerialList.ItemsSource = serial;

                    SerialCount.Text = count.ToString();
                }
            }
        }

        private void ViewModeFilterTapped(object sender, EventArgs e)
        {
            // Both search boxes are cleared because a new filter always starts from the whole
            // filtered set, not from a previous query.
            SerialSearch.Text = string.Empty;
            SerialSearch2.Text = string.Empty;
            Application.Current.Resources.TryGetValue("NoFilterText", out var noFilterText);
            Application.Current.Resources.TryGetValue("PendingText", out var pendingText);
            Application.Current.Resources.TryGetValue("ScannedText", out var scannedText);
            Application.Current.Resources.TryGetValue("FromInvalidText", out var fromInvalidText);

            // Each tap moves the filter one step, from no filter to pending to scanned and back to
            // no filter. Any other label, such as the invalid filter, resets to no filter.
            if (ViewModeFilter.Text == noFilterText.ToString())
            {
                // From "No filter" change to "Pending"
                ViewModeFilter.Text = pendingText.ToString();
                var serial = Serial.Where(x => !(x.IsScan));
                SerialList.ItemsSource = serial;
                SerialCount.Text = serial.Count().ToString();
            }
            else if (ViewModeFilter.Text == pendingText.ToString())
            {
                // From "Pending" change to "Scanned"
                ViewModeFilter.Text = scannedText.ToString();
                var serial = Serial.Where(x => x.IsScan);
                SerialList.ItemsSource = serial;
                SerialCount.Text = serial.Count().ToString();
            }
            else if (ViewModeFilter.Text == scannedText.ToString())
            {
                // From "Scanned" change to "No filter"
                ViewModeFilter.Text = noFilterText.ToString();
                SerialList.ItemsSource = Serial;
                SerialCount.Text = Serial.Count().ToString();
            }
            else
            {
                // For unexpected issue
                ViewModeFilter.Text = noFilterText.ToString();
                SerialList.ItemsSource = Serial;
                SerialCount.Text = Serial.Count().ToString();
            }
        }

        async void ItemTapped(object sender, EventArgs e)
        {
            // The tapped element must be a Frame bound to a JsonOrderSerial; any other sender
            // makes the as-cast null and the next line throws.
            Frame _sender = sender as Frame;
            var item = (JsonOrderSerial)_sender.BindingContext;

            if (Mode == PopupMode.Search || Mode == PopupMode.ReturnAll)
            {
                Application.Current.Resources.TryGetValue("ActionText", out var actionText);
                Application.Current.Resources.TryGetValue("QueryText", out var queryText);
                Application.Current.Resources.TryGetValue("LocateText", out var locateText);

                // The chooser returns the chosen option's text, so the branches below match on
                // these same localized strings.
                string[] options = new string[]
                {
                    queryText.ToString(),
                    locateText.ToString()
                };

                // The tap handler waits on the chooser's task; a null result, such as when it is
                // dismissed, leads to no action.
                ReturnSelectionPopupPage selectionPopupView = new ReturnSelectionPopupPage(actionText.ToString(), options);
                await PopupNavigation.Instance.PushAsync(selectionPopupView, true);
                var optionResult = await selectionPopupView.PagePopupTask;
                if (optionResult != null)
                {
                    if (optionResult.ToString() == queryText.ToString())
                    {
                        // A query uses the item's Serial, while locating uses its EPC. Each popup
                        // is awaited, so this list stays open underneath until it closes.
                        var popupView = new SerialQueryPopupPage(item.Serial, _transportType, _viewModel);
                        await PopupNavigation.Instance.PushAsync(popupView, true);
                        await popupView.PagePopupTask;
                    }
                    else if (optionResult.ToString() == locateText.ToString())
                    {
                        var popupView = new LocateSerialPopupPage(item.EPC);
                        await PopupNavigation.Instance.PushAsync(popupView, true);
                        await popupView.PagePopupTask;
                    }
                }
            }
            else if (Mode == PopupMode.ReturnSelection)
            {
                // The flag must be set before PopAsync, which raises OnDisappearing; otherwise the
                // task would already hold null and the SetPopupResult call below would throw.
                itemSelected = true;
                await PopupNavigation.Instance.PopAsync();
                SetPopupResult(item);
            }
        }
    }
}
