/*
 * Shows a popup for locating one serial and exposes a task that completes when the popup closes. A
 * 40 ms repeating timer lowers the view model's ScanningProgress by one toward zero. Appearing
 * calls UpdateIn; disappearing stops the timer, calls UpdateOut and completes the task with true.
 */
namespace RenlaLor.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LocateSerialPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage {
        private global::System.Threading.Tasks.TaskCompletionSource<bool> _taskCompletionSource;

        private RenlaLor.ViewModels.LocateViewModel _viewModel;

        private readonly System.Timers.Timer reduceProgressTimer;

        public LocateSerialPopupPage(string targetSerial) {
            this.InitializeComponent();
            _taskCompletionSource = new global::System.Threading.Tasks.TaskCompletionSource<bool>();
            this.BindingContext = _viewModel = new RenlaLor.ViewModels.LocateViewModel(targetSerial);

            // With AutoReset the decay is about 25 units per second, so a progress of 100 falls to
            // 0 in roughly four seconds.
            reduceProgressTimer = new System.Timers.Timer(40);
            reduceProgressTimer.AutoReset = true;

            reduceProgressTimer.Elapsed += new System.Timers.ElapsedEventHandler(ReduceProgressTimerEvent);
            reduceProgressTimer.Start();
        }

        void ReduceProgressTimerEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The check keeps the value from going below zero.
            if (_viewModel.ScanningProgress > 0)
            {
                _viewModel.ScanningProgress--;
            }
        }

        async void Cancel_Clicked(object sender, System.EventArgs e)
        {
            // Popping leads to OnDisappearing, so a cancel still completes PagePopupTask with
            // true.
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync(true);
        }

        public System.Threading.Tasks.Task<bool> PagePopupTask {
            get {
                return _taskCompletionSource.Task;
            }
        }

        /// <summary>
        /// TaskCompletionSource.SetResult throws if the task is already complete, so this runs at
        /// most once per page.
        /// </summary>
        public void SetPopupResult(bool result) {
            _taskCompletionSource.SetResult(result);
        }

        protected override void OnAppearing() {
            _viewModel.UpdateIn();
            base.OnAppearing();
        }

        protected override void OnDisappearing() {
            reduceProgressTimer.Stop();
            _viewModel.UpdateOut();
            SetPopupResult(true);
            base.OnDisappearing();
        }
    }
}
