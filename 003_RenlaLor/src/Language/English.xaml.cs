/*
 * Resource dictionary whose entries come from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Language
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class English : ResourceDictionary
    {
        /// <summary>
        /// InitializeComponent loads the XAML-defined resources into this dictionary.
        /// </summary>
        public English() => InitializeComponent();
    }
}
