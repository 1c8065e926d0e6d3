/*
 * Code-behind for a content page whose XAML layout is compiled at build time.
 */
namespace RenlaLor.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceivingTabbedPage : ContentPage
    {
        public ReceivingTabbedPage()
        {
            // Builds the XAML-declared controls; must run before they are used.
            InitializeComponent();
        }
    }
}
