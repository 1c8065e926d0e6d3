/*
 * Item-search page whose bindings and lifecycle hooks go to one LocateViewModel, created empty or
 * with a tag pattern and item details. Appearing calls UpdateIn, disappearing calls UpdateOut.
 */
using RenlaLor.ViewModels;

using Xamarin.Forms;

namespace RenlaLor.Views
{
    public partial class LocateTag : ContentPage
    {
        LocateViewModel viewmodel;
        public LocateTag()
        {
            InitializeComponent();
            Title = "Item search";
            // The field holds the same instance used as BindingContext, so the lifecycle calls
            // reach the view model the page shows.
            BindingContext = viewmodel = new LocateViewModel(null, null);
        }
        public LocateTag(string tagPattern, string itemDetails)
        {
            InitializeComponent();
            Title = "Item search";
            BindingContext = viewmodel = new LocateViewModel(tagPattern, itemDetails);
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewmodel.UpdateIn();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            viewmodel.UpdateOut();
        }
    }
}
