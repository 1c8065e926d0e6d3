/*
 * Master-detail shell starting with MasterPage and AboutPage, titled with the logged-in location's
 * code.
 */
using RenlaLor.Data;
using RenlaLor.ViewModels;


using Xamarin.Forms;

namespace RenlaLor.Views
{
    public partial class MainMenuPage : MasterDetailPage
    {
        public string Title { get; set; }
        public MainMenuPage(Application app = null)
        {
            InitializeComponent();
            Master = new MasterPage();
            Detail = new AboutPage();
            // LoginAuth and its Location must already be set before this page is constructed.
            Title = "Main Menu - " + GlobalVariables.LoginAuth.Location.Code;
            BindingContext = this;
        }
    }
}
