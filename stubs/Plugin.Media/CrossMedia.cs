// Stand-in for Plugin.Media: TakePhotoAsync waits for the picture the person takes with the camera stand-in (launcher `photo FILE`).
using System.IO;
using System.Threading.Tasks;
using StandIn.Devices;
using StandIn.Host;

namespace Plugin.Media.Abstractions
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full,
        Custom,
        MaxWidthHeight
    }

    public class StoreCameraMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public string Directory { get; set; }
        public string Name { get; set; }
        public int CustomPhotoSize { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int? MaxWidthHeight { get; set; }
        public bool SaveToAlbum { get; set; }
        public int CompressionQuality { get; set; } = 100;
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }
}

namespace Plugin.Media
{
    using Plugin.Media.Abstractions;

    public class Media
    {
        public Task<bool> Initialize() => Task.FromResult(true);

        /// <summary>The camera screen stays open until the person takes a picture (launcher `photo FILE`).</summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            // The options are ignored: the file is the one the person gives, not saved under
            // Directory and Name or resized as the plugin would do.
            var photo = Camera.TakePhoto();
            var screen = new OpenDialog("Camera", "take a picture", null, file => { Camera.Photo(file); return true; }) { TakesText = true };
            Dialogs.Show(screen);
            var file = await photo;
            Dialogs.Close(screen);
            return file == null ? null : new MediaFile(file);
        }
    }

    public static class CrossMedia
    {
        public static Media Current { get; } = new Media();
    }
}
