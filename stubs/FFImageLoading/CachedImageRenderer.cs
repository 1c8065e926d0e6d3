// Stand-in for FFImageLoading.Forms: nothing to set up where nothing is drawn.
namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}
