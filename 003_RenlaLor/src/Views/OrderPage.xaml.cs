using FFImageLoading.Forms;
using Microcharts;
using Microcharts.Droid;
using Plugin.Connectivity;
using PortableRFID;
using RestSharp;
using RenlaLor.Controls;
using RenlaLor.CustomRenderer;
using RenlaLor.CustomToast;
using RenlaLor.DataAccess.RealmDataAccess;
using RenlaLor.DataAccess.SQLiteDataAccess;
using RenlaLor.DataAccess.SQLiteDataAccess.Tables;
using RenlaLor.Globals;
using RenlaLor.Helpers;
using RenlaLor.Logic;
using RenlaLor.Models;
using RenlaLor.Popups;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using static Android.Renderscripts.ScriptGroup;
using AddOrder = RenlaLor.Popups.AddOrder;
using ProductModel = RenlaLor.Models.ProductModel;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : ContentPage
    {
        public OrderPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each read of this property builds a new DataTemplate, and the factory runs once per
        /// cell, so every cell gets its own label, tap recogniser and frames.
        /// </summary>
        private DataTemplate OrderItemTemplate => new DataTemplate(() =>
        {
            var orderLabel = new Label { FontSize = 18 };
            orderLabel.SetBinding(Label.TextProperty, "OrderNo");
            // Text colour and card background come from each order item, so colouring is decided
            // per order.
            orderLabel.SetBinding(Label.TextColorProperty, "Label");

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            // The tapped card is the sender, so its BindingContext is the order for that cell.
            tapGesture.Tapped += AddOrderTapped;

            var card = new Frame
            {
                CornerRadius = 10,
                Margin = new Thickness(10, 0, 10, 10),
                Padding = new Thickness(15, 10),
                Content = orderLabel
            };
            card.SetBinding(VisualElement.BackgroundColorProperty, "Background");
            card.GestureRecognizers.Add(tapGesture);

            var outerFrame = new Frame
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Content = card
            };
            // A dynamic resource follows later changes to PageBackground, so the gap left by the
            // card's margin keeps the page colour.
            outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackground");

            return new ViewCell { View = outerFrame };
        });
    }
}
