/*
 * A resource dictionary whose entries are compiled from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Language
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Chinese : ResourceDictionary
    {
        public Chinese()
        {
            // Loads the XAML entries; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
