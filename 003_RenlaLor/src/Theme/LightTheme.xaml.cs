using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LightTheme : ResourceDictionary
    {
        /// <summary>
        /// Loads the colour keys declared in LightTheme.xaml into this dictionary.
        /// </summary>
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
