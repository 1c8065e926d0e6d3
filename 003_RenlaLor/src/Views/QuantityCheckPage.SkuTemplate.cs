/*
 * Builds, in code, the visual row for one SKU in a list: a ViewCell holding a two-column grid with
 * an item card and a scanned-quantity card. Label text binds to properties of the row's binding
 * context, and colours and one label's text follow dynamic resources, so theme changes reach rows
 * already shown. A tap anywhere on the row is routed to SkuDetailTapped.
 */
using FreshMvvm;
using Xamarin.Forms;

namespace RenlaLor.Views
{
    public partial class QuantityCheckPage : ContentPage
    {
        /// <summary>
        /// Each call creates a new cell with its own labels and its own tap recognizer, so no views
        /// are shared between rows.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The recognizer is attached to the whole grid, so a single tap on either card raises
            // the handler.
            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += SkuDetailTapped;

            var itemMasterCodeLabel = new Label { FontSize = 14 };
            // Binding paths resolve against the item the list assigns to this cell, not against
            // the page.
            itemMasterCodeLabel.SetBinding(Label.TextProperty, "ItemMasterCode");

            var itemUomCodeLabel = new Label { FontSize = 14 };
            itemUomCodeLabel.SetBinding(Label.TextProperty, "ItemUomCode");

            // The parentheses are separate fixed labels, so the bound UOM code needs no string
            // formatting.
            var skuFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(10, 5),
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        itemMasterCodeLabel,
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Spacing = 2,
                            Children =
                            {
                                new Label { Text = "(", FontSize = 14 },
                                itemUomCodeLabel,
                                new Label { Text = ")", FontSize = 14 }
                            }
                        }
                    }
                }
            };
            // A dynamic resource re-reads the key whenever the resource dictionary changes; if the
            // key is absent, the default colour stays.
            skuFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackground");
            Grid.SetColumn(skuFrame, 0);

            var scannedQtyLabel = new Label { FontSize = 14 };
            scannedQtyLabel.SetBinding(Label.TextProperty, "ScannedQty");
            scannedQtyLabel.SetDynamicResource(Label.TextColorProperty, "SuccessLabel");

            var scannedTextLabel = new Label { FontSize = 14 };
            // This label's text comes from a resource, not from the bound item.
            scannedTextLabel.SetDynamicResource(Label.TextProperty, "ScannedText");
            scannedTextLabel.SetDynamicResource(Label.TextColorProperty, "SuccessLabel");

            var qtyFrame = new Frame
            {
                CornerRadius = 10,
                Padding = new Thickness(10, 5),
                Content = new StackLayout
                {
                    Spacing = 0,
                    Children =
                    {
                        scannedQtyLabel,
                        scannedTextLabel
                    }
                }
            };
            qtyFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "CardBackground");
            Grid.SetColumn(qtyFrame, 1);

            return new ViewCell
            {
                View = new Grid
                {
                    Margin = new Thickness(0, 5),
                    GestureRecognizers = { tapGesture },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("3*") },
                        new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") }
                    },
                    Children =
                    {
                        skuFrame,
                        qtyFrame
                    }
                }
            };
        }
    }
}
