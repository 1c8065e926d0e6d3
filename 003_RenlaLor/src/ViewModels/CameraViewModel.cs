/*
 * Holds the photos for a capture screen in two parallel lists: Images, which the view displays,
 * and ImageStr, which keeps the same pictures as base64 text at the same positions. The
 * constructor loads existing base64 pictures, TakePhoto appends a camera shot, and the tapped
 * command clears both lists. After each change ImageCount is set again and the IsTaken and
 * IsNotTaken pair flipped, because adding to or clearing the collections does not raise those
 * properties.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;
using RenlaLor.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    class CameraViewModel : INotifyPropertyChanged
    {
        private int i;
        bool isTaken;
        bool isNotTaken=true;
        bool isCamera;
        ObservableCollection<ImageSource> images;
        List<string> imageStr;
        int imageCount;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A null list leaves the not-taken state; a non-null one, even an empty one, switches to
        /// taken with a count of zero.
        /// </summary>
        public CameraViewModel(List<string> images)
        {
            Images = new ObservableCollection<ImageSource>();
            ImageStr = new List<string>();
            this.TappedCommand = new Command(Clear_Tapped);
            if (images != null)
            {
                IsNotTaken = false;
                IsTaken = true;
                foreach (string i in images)
                {
                    // Each pass gets its own byte array, and the factory creates a fresh
                    // MemoryStream on every call, so the image can be loaded more than once.
                    byte[] byteArray = System.Convert.FromBase64String(i);
                    Images.Add(ImageSource.FromStream(() => new MemoryStream(byteArray)));
                    ImageStr.Add(i);
                }
            }
            ImageCount = Images.Count;
        }

        /// <summary>
        /// IsCamera stays true for the whole capture and is reset after the try block whether the
        /// shot succeeds, returns nothing or throws, since every exception is swallowed.
        /// </summary>
        public async void TakePhoto()
        {
            IsCamera = true;
            Plugin.Media.Abstractions.MediaFile photo;
            try
            {
                var m = CrossMedia.Current;
                StoreCameraMediaOptions options = new StoreCameraMediaOptions()
                {
                    DefaultCamera = CameraDevice.Rear
                };
                options.Directory = "Xamarin";
                options.Name = "Disposal.png";
                options.CustomPhotoSize = 50;
                // The plugin scales the picture so its longer side is at most 2000 pixels.
                options.PhotoSize = PhotoSize.MaxWidthHeight;
                options.MaxWidthHeight = 2000;
                options.SaveToAlbum = false;
                options.CompressionQuality = 50;
                photo = await m.TakePhotoAsync(options);


                // A null result means no photo came back, and the lists stay unchanged.
                if (photo != null)
                {
                    IsNotTaken = false;
                    IsTaken = true;

                    // GetStream is called separately for display and for the base64 copy, so each
                    // reader gets its own stream.
                    Images.Add(ImageSource.FromStream(() => photo.GetStream()));

                    ImageStr.Add(ImageHelper.Base64StreamToStr(photo.GetStream()));

                    ImageCount  = Images.Count;
                }
                    
            }
            catch (Exception)
            {

            }
            IsCamera = false;
        }

        /// <summary>
        /// Clears both lists together so they stay aligned, then resets the count to zero and the
        /// state flags.
        /// </summary>
        private void Clear_Tapped(object sender)
        {
            IsNotTaken = true;
            IsTaken = false;
            Images.Clear();
            ImageStr.Clear();
            ImageCount = Images.Count;
        }

        public ICommand TappedCommand { get; set; }

        public bool IsTaken
        {
            get { return isTaken; }
            set
            {
                isTaken = value;
                OnPropertyChanged("IsTaken");
            }
        }

        public bool IsNotTaken
        {
            get { return isNotTaken; }
            set
            {
                isNotTaken = value;
                OnPropertyChanged("IsNotTaken");
            }
        }

        public bool IsCamera
        {
            get { return isCamera; }
            set
            {
                isCamera = value;
                OnPropertyChanged("IsCamera");
            }
        }

        public ObservableCollection<ImageSource> Images
        {
            get { return images; }
            set
            {
                images = value;
                OnPropertyChanged("Images");
            }
        }

        public List<string> ImageStr
        {
            get { return imageStr; }
            set
            {
                imageStr = value;
                OnPropertyChanged("ImageStr");
            }
        }

        public int ImageCount
        {
            get { return imageCount; }
            set
            {
                imageCount = value;
                OnPropertyChanged("ImageCount");
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
