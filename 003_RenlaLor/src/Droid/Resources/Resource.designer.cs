namespace RenlaLor.Droid
{
    /// <summary>
    /// Ids of the resources in Resources/ that the code names.
    /// </summary>
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int logoBririmex = 0x7f020000;
        }

        public partial class Layout
        {
            public const int talvovexTabLayout = 0x7f030000;
        }

        public partial class Style
        {
            public const int DefaultStyle = 0x7f040000;
            public const int splashscreen = 0x7f040001;
        }
    }
}
