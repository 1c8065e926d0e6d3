/*
 * Builds the row layout for a function list in code: a transparent outer frame holds a rounded,
 * shadowed card with a tinted icon and a name label. Row content comes from bindings to
 * FunctionLogo, FunctionName and TappedCommand on each row's binding context, and colors come from
 * dynamic resource keys. The nested class turns the template into content through
 * LoadDataTemplate.
 */
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Forms;

namespace RenlaLor.Views
{

    public partial class AboutPage : ContentPage
    {

        //Item layout of the function list: a card with an icon and the function name
        private static DataTemplate CreateFunctionListItemTemplate()
        {
            // The factory lambda runs each time a cell is created, so every row gets its own view
            // objects.
            return new DataTemplate(() =>
            {
                Frame outerFrame = new Frame
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    HasShadow = false,
                    BorderColor = Color.Transparent
                };
                // A dynamic resource, not a fixed color, keeps the background tied to the
                // "PageBackground" key, so existing rows follow later resource changes.
                outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackground");

                // With only a top margin of 10, stacked cards are spaced apart, and the outer
                // frame's page color shows in the gaps.
                Frame cardFrame = new Frame
                {
                    CornerRadius = 20,
                    Margin = new Thickness(10, 10, 10, 0),
                    Padding = new Thickness(15, 10),
                    HasShadow = true
                };
                cardFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "ListItemBackground");

                TapGestureRecognizer tapGesture = new TapGestureRecognizer
                {
                    NumberOfTapsRequired = 1
                };
                // The command is resolved from the row's binding context; a single tap anywhere on
                // the card executes it.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "TappedCommand");
                cardFrame.GestureRecognizers.Add(tapGesture);

                StackLayout cardLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                Frame iconFrame = new Frame
                {
                    CornerRadius = 20,
                    Padding = new Thickness(5),
                    HasShadow = true
                };
                iconFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "ListItemIconBackground");

                Image functionLogo = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = 30
                };
                functionLogo.SetBinding(Image.SourceProperty, "FunctionLogo");
                // Sets the toolkit's attached tint color to white for the bound icon.
                functionLogo.SetValue(IconTintColorEffect.TintColorProperty, Color.White);

                iconFrame.Content = functionLogo;
                cardLayout.Children.Add(iconFrame);

                Label functionName = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Margin = new Thickness(5, 0)
                };
                functionName.SetBinding(Label.TextProperty, "FunctionName");
                cardLayout.Children.Add(functionName);

                cardFrame.Content = cardLayout;
                outerFrame.Content = cardFrame;

                return new ViewCell { View = outerFrame };
            });
        }


        /// <summary>
        /// Row of the function list, made by CreateFunctionListItemTemplate.
        /// </summary>
        private sealed class FunctionItemTemplate
        {
            internal AboutPage root;

            /// <summary>
            /// Each call builds a new template and runs its factory once, returning a fresh
            /// ViewCell.
            /// </summary>
            internal object LoadDataTemplate() => CreateFunctionListItemTemplate().CreateContent();
        }
    }
}
