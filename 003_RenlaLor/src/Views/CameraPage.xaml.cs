/*
 * Shows a photo-capture page whose view model takes the pictures, and lets a caller await
 * PageClosedTask to learn how the page closed. Confirm copies the view model's image strings, pops
 * the page and completes the task with true. Leaving with no images while IsCamera is false
 * completes it with false.
 */
using Plugin.Media.Abstractions;
using RestSharp;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CameraPage : ContentPage
    {
        public List<string> ImageStr;
        private List<MediaFile> Images;
        int i;

        private ViewModels.CameraViewModel viewModel;
        private bool OnConfirm = false;

        public Task<bool> PageClosedTask => tcs.Task;

        private TaskCompletionSource<bool> tcs { get; set; }

        public CameraPage(List<string> images)
        {
            Images = new List<MediaFile>();
            InitializeComponent();
            BindingContext = viewModel = new ViewModels.CameraViewModel(images);
            ImageStr = new List<string>();
            Images = new List<MediaFile>();
            tcs = new TaskCompletionSource<bool>();
        }


        async void Camera_Clicked(object sender, EventArgs e)
        {            
            viewModel.TakePhoto();
        }

        void Previous_Clicked(object sender, EventArgs e)
        {
            // Steps back with wraparound: with three images, index 0 becomes -1, then 2.
            i--;
            if (i < 0)
            {
                i = Images.Count - 1;
            }
        }

        void Next_Clicked(object sender, EventArgs e)
        {
            // Steps forward with wraparound: with three images, index 2 becomes 3, which is past
            // 2, so it resets to 0.
            i++;
            if (i > Images.Count - 1)
            {
                i = 0;
            }
        }

        private void SwipePicture(object sender, SwipedEventArgs e)
        {
        }

        async void Confirm_Clicked(object sender, EventArgs e)
        {
            // This must be copied before the pop, because OnDisappearing checks this field's count
            // to decide whether to report false.
            ImageStr = viewModel.ImageStr;
            if (ImageStr.Count == 0)
            {
                await DisplayAlert("Error", "No pictures has been captured", "OK");
                return;
            }

            IsEnabled = false;
            await Navigation.PopAsync();
            // The awaited pop raises OnDisappearing first; with photos taken that guard is
            // skipped, so this is the only completion.
            tcs.TrySetResult(true);
        }

        protected override async void OnDisappearing()
        {
            // While IsCamera is true, the task is left pending and the caller keeps waiting.
            if (ImageStr.Count == 0 && viewModel.IsCamera == false)
            {
                tcs.SetResult(false);
            }
            base.OnDisappearing();
        }
    }
}
