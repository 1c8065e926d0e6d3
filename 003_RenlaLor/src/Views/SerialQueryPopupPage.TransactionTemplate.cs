/*
 * Builds the row template used to show transaction items in this popup and stores it in
 * ItemsDataTemplate. Each row is a rounded frame that stacks a header line (transaction type on
 * the left, date on the right) over a two-row grid pairing a location icon with the location and
 * an order icon with the description. All text comes from bindings on TranType, TranDate,
 * TranLocation and TranDesc, so the data objects only need to expose those properties.
 */
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace RenlaLor.Views
{
    public partial class SerialQueryPopupPage : PopupPage
    {

        /// <summary>
        /// Only assigns the template; no row views are built here. The factory lambda runs once per
        /// cell the consuming list creates, so every row gets its own controls.
        /// </summary>
        void LoadDataTemplate() =>
            ItemsDataTemplate = new DataTemplate(() =>
            {
                // The frame is the visible card. The vertical margin of 5 on each side gives a
                // 10-unit gap between neighbouring cards.
                Frame bg = new Frame
                {
                    CornerRadius = 10,
                    Padding = new Thickness(10, 5),
                    Margin = new Thickness(0, 5)
                };
                // The colour is looked up by the "InfoButton" resource key rather than set
                // directly, so the card follows later changes to that resource, such as a theme
                // switch.
                bg.SetDynamicResource(VisualElement.BackgroundColorProperty, "InfoButton");

                StackLayout masterContent = new StackLayout
                {
                    Spacing = 0,
                    Orientation = StackOrientation.Vertical
                };

                // Horizontal header row. The type label expands to take the leftover width, which
                // pushes the date label to the right edge.
                StackLayout other = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Label lbltrantype = new Label
                {
                    FontFamily = "Inter-SemiBold",
                    FontSize = 16,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // A binding with no source resolves against the cell's BindingContext, which is
                // the item being shown.
                lbltrantype.SetBinding(Label.TextProperty, new Binding("TranType"));
                other.Children.Add(lbltrantype);

                Label lbltrandate = new Label
                {
                    FontFamily = "Inter-Medium",
                    FontSize = 12,
                    TextColor = Color.White,
                };
                lbltrandate.SetBinding(Label.TextProperty, new Binding("TranDate"));
                other.Children.Add(lbltrandate);

                masterContent.Children.Add(other);


                // Two auto-height rows, one per icon and text pair. The fixed 20-unit first column
                // lines the icons up, and the star column gives the labels all remaining width.
                Grid content = new Grid
                {
                    RowSpacing = 0,
                    Margin = new Thickness(0),
                    RowDefinitions =
                        {
                            new RowDefinition
                            {
                                Height = GridLength.Auto
                            },
                            new RowDefinition
                            {
                                Height = GridLength.Auto
                            }
                        },
                    ColumnDefinitions =
                        {
                            new ColumnDefinition
                            {
                                Width = new GridLength(20)
                            },
                            new ColumnDefinition
                            {
                                Width = GridLength.Star
                            }
                        }
                };

                Image locationicon = new Image
                {
                    Source = "Location.png",
                    Margin = new Thickness(0, 3),
                    HeightRequest = 16
                };
                Grid.SetRow(locationicon, 0);
                Grid.SetColumn(locationicon, 0);
                // Tints the icon through the toolkit effect, again keyed to a resource
                // ("ButtonIcon") so it follows theme changes.
                locationicon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "ButtonIcon");
                content.Children.Add(locationicon);

                Label locationlabel = new Label
                {
                    FontFamily = "Inter-SemiBold",
                    FontSize = 12,
                    TextColor = Color.White
                };
                Grid.SetRow(locationlabel, 0);
                Grid.SetColumn(locationlabel, 1);
                locationlabel.SetBinding(Label.TextProperty, new Binding("TranLocation"));
                content.Children.Add(locationlabel);

                // The second row repeats the first row's layout, with an order icon in place of
                // the location icon.
                Image ordericon = new Image
                {
                    Source = "Order.png",
                    Margin = new Thickness(0,3),
                    HeightRequest = 16
                };
                Grid.SetRow(ordericon, 1);
                Grid.SetColumn(ordericon, 0);
                ordericon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "ButtonIcon");
                content.Children.Add(ordericon);

                Label ponumberlabel = new Label
                {
                    FontFamily = "Inter-SemiBold",
                    FontSize = 12,
                    TextColor = Color.White
                };
                Grid.SetRow(ponumberlabel, 1);
                Grid.SetColumn(ponumberlabel, 1);
                // The order row displays TranDesc, not a dedicated purchase-order field.
                ponumberlabel.SetBinding(Label.TextProperty, new Binding("TranDesc"));
                content.Children.Add(ponumberlabel);


                masterContent.Children.Add(content);

                bg.Content = masterContent;

                // Returns a ViewCell, the cell type that hosts an arbitrary view, with the card as
                // its only content.
                return new ViewCell { View = bg };
            });
    }
}
