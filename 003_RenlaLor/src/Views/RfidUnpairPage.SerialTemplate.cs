/*
 * Builds the row template for a list of scanned serials. Each row shows the item's Serial value
 * inside a rounded, themed card that passes single taps to ScannedTapped. The card sits in a
 * borderless outer frame.
 */
using JsonDataClass.HHT;
using RenlaLor.Models;
using RenlaLor.Services;
using ZXing.Net.Mobile.Forms;
using ZXing.Net.Mobile.Forms.Android;
using Xamarin.Essentials;
using RestSharp;
using ZXing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JsonDataClass;
using Android.Content;

namespace RenlaLor.Views
{
    public partial class RfidUnpairPage : ContentPage
    {
        private DataTemplate CreateSerialTemplate()
        {
            // The factory runs once for each row created, so every row gets its own label, gesture
            // and frames, and ScannedTapped is subscribed again for each row.
            return new DataTemplate(() =>
            {
                var serialLabel = new Label
                {
                    FontFamily = "Inter-SemiBold",
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                // The "Serial" path resolves against each row's BindingContext, which is its list
                // item.
                serialLabel.SetBinding(Label.TextProperty, "Serial");

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                tapGesture.Tapped += ScannedTapped;

                var cardFrame = new Frame
                {
                    CornerRadius = 10,
                    Margin = new Thickness(0, 0, 0, 5),
                    Padding = new Thickness(10, 10),
                    Content = serialLabel
                };
                // SetDynamicResource makes the colour follow the "PopupBackground" resource, so a
                // change to that resource also repaints rows that already exist.
                cardFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopupBackground");
                cardFrame.GestureRecognizers.Add(tapGesture);

                var outerFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    BorderColor = Color.Transparent,
                    Content = cardFrame
                };
                outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackground");

                // A ViewCell wraps the frame as the row view.
                return new ViewCell { View = outerFrame };
            });
        }
    }
}
