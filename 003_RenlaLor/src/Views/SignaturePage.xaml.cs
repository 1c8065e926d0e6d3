/*
 * Captures a handwritten signature and hands it back to the caller as a string. A caller pushes
 * the page, awaits PageClosedTask, then reads Signature. The sync button renders the drawing to a
 * 500x250 PNG with black strokes on white and converts the stream with
 * Helpers.ImageHelper.Base64StreamToStr. It then pops the page and completes the task with true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using SignaturePad.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignaturePage : ContentPage
    {
        /// <summary>
        /// Stroke points copied by SaveVectorClicked for LoadVectorClicked to restore; null until
        /// the first save.
        /// </summary>
        Point[] points;
        RenlaLor.ViewModels.SignatureViewModel viewmodel;
        string orderNo;
        /// <summary>
        /// In this page the task is only completed by a successful sync, with true.
        /// </summary>
        public Task<bool> PageClosedTask { get { return tcs.Task; } }
        TaskCompletionSource<bool> tcs { get; set; }

        /// <summary>
        /// Leaves BindingContext and viewmodel unset.
        /// </summary>
        public SignaturePage()
        {
            InitializeComponent();
            tcs = new TaskCompletionSource<bool>();
        }

        public SignaturePage(List<Models.ItemSerial> serialList, string DocNo, string VehNo, string DriverId)
        {
            Signature = string.Empty;
            InitializeComponent();
            this.BindingContext = viewmodel = new ViewModels.SignatureViewModel(serialList, DocNo, VehNo, DriverId);
            tcs = new TaskCompletionSource<bool>();
        }

        public SignaturePage(ViewModels.SignatureViewModel model)
        {
            Signature = string.Empty;
            InitializeComponent();
            this.BindingContext = viewmodel = model;
            UpdateControls();
            tcs = new TaskCompletionSource<bool>();
        }
        protected Acr.UserDialogs.IUserDialogs Dialogs { get; }
        public string Signature = string.Empty;
        void UpdateControls()
        {

        }

        void SaveVectorClicked(object sender, EventArgs e)
        {
            points = signatureView.Points.ToArray();
            UpdateControls();
            DisplayAlert("Signature Pad", "Vector signature saved to memory.", "OK");
        }

        void LoadVectorClicked(object sender, EventArgs e)
        {
            // Before any save, this assigns null.
            signatureView.Points = points;
        }

        async void ServerSync_Clicked(object sender, EventArgs e)
        {
            // Blocks a second tap while rendering, which would pop again and call SetResult on an
            // already completed source.
            this.IsEnabled = false;
            using (Stream bitmap = await signatureView.GetImageStreamAsync(SignatureImageFormat.Png, Color.Black, Color.White, new Size(500, 250), true, true))
            {
                // An empty pad gives no stream, so the page is re-enabled to let the user sign and
                // retry.
                if (bitmap == null)
                {
                    await DisplayAlert("Error", "Please sign before proceed", "OK");
                    this.IsEnabled = true;
                    return;
                }
                Signature = Helpers.ImageHelper.Base64StreamToStr(bitmap);
            }
            await Navigation.PopAsync();
            // Completes after the pop, so awaiting callers resume with the page already removed.
            tcs.SetResult(true);
            this.IsEnabled = true;
        }

        private void SignatureChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

    }
}
