/*
 * Builds the list cell for one serial entry in the popup: a rounded card showing the bound serial,
 * an "INVALID" marker beside it and the remark below. The card sits inside an outer frame coloured
 * like the popup, and tapping the card forwards to the owning page's ItemTapped handler.
 */
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    public partial class SerialPopupPage : PopupPage
    {
		private sealed partial class SerialItemTemplate
		{
			internal object[] parentValues;
			/// <summary>
			/// Owning page whose ItemTapped receives taps; it must be set before LoadDataTemplate
			/// runs, because creating the handler delegate from a null root throws.
			/// </summary>
			internal SerialPopupPage root;

			internal object LoadDataTemplate()
			{
				var serialLabel = new Label
				{
					FontSize = 14,
					HorizontalOptions = LayoutOptions.FillAndExpand
				};
				serialLabel.SetBinding(Label.TextProperty, "Serial");
				// Colours come from dynamic resources, so a theme change recolours cells that are
				// already built.
				serialLabel.SetDynamicResource(Label.TextColorProperty, "ListItemPrimaryLabel");

				var invalidLabel = new Label
				{
					Text = "INVALID",
					FontSize = 14
				};
				invalidLabel.SetDynamicResource(Label.TextColorProperty, "DangerLabel");
				// The marker shows only while the bound IsAcceptInvalid is true.
				invalidLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAcceptInvalid");

				var headerLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal
				};
				headerLayout.Children.Add(serialLabel);
				headerLayout.Children.Add(invalidLabel);

				var remarkLabel = new Label
				{
					FontSize = 14
				};
				remarkLabel.SetBinding(Label.TextProperty, "Remark");
				remarkLabel.SetDynamicResource(Label.TextColorProperty, "ListItemSecondaryLabel");

				var contentLayout = new StackLayout
				{
					Spacing = 0
				};
				contentLayout.Children.Add(headerLayout);
				contentLayout.Children.Add(remarkLabel);

				var tapGesture = new TapGestureRecognizer
				{
					NumberOfTapsRequired = 1
				};
				// The gesture is attached to the inner card, so taps on the 5-unit bottom margin
				// between cards are not handled.
				tapGesture.Tapped += new EventHandler(root.ItemTapped);

				var itemFrame = new Frame
				{
					CornerRadius = 10f,
					Margin = new Thickness(0, 0, 0, 5),
					Padding = new Thickness(10, 10),
					Content = contentLayout
				};
				itemFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "ListItemBackground");
				itemFrame.GestureRecognizers.Add(tapGesture);

				var outerFrame = new Frame
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					Padding = new Thickness(0),
					HasShadow = false,
					BorderColor = Color.Transparent,
					Content = itemFrame
				};
				// With no shadow, a transparent border and the popup's own background, the outer
				// frame blends into the popup, so only the rounded card stands out.
				outerFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopupBackground");

				return new ViewCell { View = outerFrame };
			}
		}
    }
}
