// Stand-in for the handheld's camera: what it sees (launcher `camera CODE`) goes to the open barcode scanner; the picture it takes (launcher `photo FILE`) goes to the open photo request.
using System;
using System.Threading.Tasks;

namespace StandIn.Devices
{
    public static class Camera
    {
        private static TaskCompletionSource<string> _photo;

        /// <summary>Raised with each code the camera sees while a scanner is open.</summary>
        public static event Action<string> Seen;

        public static bool IsScanning => Seen != null;

        public static void See(string code) => Task.Run(() => Seen?.Invoke(code));

        /// <summary>Waits for the person to take a picture; null when they back out.</summary>
        public static Task<string> TakePhoto()
        {
            _photo = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            return _photo.Task;
        }

        public static bool IsTakingPhoto => _photo != null && !_photo.Task.IsCompleted;

        public static void Photo(string file) => _photo?.TrySetResult(file);
    }
}
