/*
 * Builds the page in code: a nav bar with back, settings and sign-out taps above bottom-placed
 * tabs for a bound function list and a bound item search-and-detail view.
 */
using Plugin.DeviceInfo;
using RenlaLor.CustomRenderer;
using RenlaLor.ViewModels;
using System.Drawing;
using System.Net.Http;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

using Color = Xamarin.Forms.Color;
using Image = Xamarin.Forms.Image;

namespace RenlaLor.Views
{
	public partial class AboutPage : ContentPage
	{
		private Frame settingButton, signoutButton;
		private TabView TabView;
		private TabViewItem TabView1, TabView2;
		private ListView FunctionList;
		private CustomEntry querySearchEntry;
		private Image Item_Image;
		/// <summary>
		/// Value labels for the detail grid's second column, each bound with a ": {0}" format
		/// beside its fixed caption.
		/// </summary>
		private Label Serial_Label, Qty_Label, SKU_Label, Desc_Label, Location_Label, Order_Label, Date_Label, Status_Label;

		private void InitializeComponent()
		{
			Style = (Style)Application.Current.Resources["PageStyle"];

			var pageLayout = new StackLayout { Spacing = 0 };
			pageLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackground");

			// Navigation bar
			var navBar = new Frame { Style = (Style)Application.Current.Resources["NavBarStyle"] };
			var navBarLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

			var backFrame = new Frame
			{
				HorizontalOptions = LayoutOptions.Start,
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0, 5),
				Padding = new Thickness(0)
			};
			var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			backTap.Tapped += BackTapped;
			backFrame.GestureRecognizers.Add(backTap);

			var backLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill
			};
			var backIconFrame = new Frame
			{
				HorizontalOptions = LayoutOptions.Start,
				Padding = new Thickness(0),
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0, 5, 0, 0),
				VerticalOptions = LayoutOptions.Center
			};
			var backIcon = new Image { Source = "Back.png", HeightRequest = 35 };
			backIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "BackIcon");
			backIconFrame.Content = backIcon;
			backLayout.Children.Add(backIconFrame);

			var fromPageLabel = new Label { Style = (Style)Application.Current.Resources["FromPageLabelStyle"] };
			fromPageLabel.SetDynamicResource(Label.TextProperty, "Warehouse");
			backLayout.Children.Add(fromPageLabel);
			backFrame.Content = backLayout;
			navBarLayout.Children.Add(backFrame);

			settingButton = new Frame
			{
				HorizontalOptions = LayoutOptions.EndAndExpand,
				Padding = new Thickness(0),
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0, 5, 10, 0)
			};
			var settingTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			settingTap.Tapped += SettingsTapped;
			settingButton.GestureRecognizers.Add(settingTap);
			var settingIcon = new Image { Source = "Setting.png", HeightRequest = 35 };
			settingIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "Icon");
			settingButton.Content = settingIcon;
			navBarLayout.Children.Add(settingButton);

			signoutButton = new Frame
			{
				HorizontalOptions = LayoutOptions.End,
				Padding = new Thickness(0),
				BackgroundColor = Color.Transparent,
				Margin = new Thickness(0, 5, 10, 0)
			};
			var signoutTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			signoutTap.Tapped += SignOutTapped;
			signoutButton.GestureRecognizers.Add(signoutTap);
			var signoutIcon = new Image { Source = "SignOut.png", HeightRequest = 35 };
			signoutIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "Icon");
			signoutButton.Content = signoutIcon;
			navBarLayout.Children.Add(signoutButton);

			navBar.Content = navBarLayout;
			pageLayout.Children.Add(navBar);

			// Tabs
			TabView = new TabView
			{
				TabStripPlacement = TabStripPlacement.Bottom,
				IsTabTransitionEnabled = false,
				TabContentBackgroundColor = Color.Transparent,
				TabIndicatorHeight = 5,
				TabIndicatorPlacement = TabIndicatorPlacement.Bottom,
				TabStripHeight = 40,
				VerticalOptions = LayoutOptions.StartAndExpand
			};
			TabView.SetDynamicResource(TabView.TabStripBackgroundColorProperty, "TabStrip");
			TabView.SetDynamicResource(TabView.TabIndicatorColorProperty, "TabIndicator");

			// Home tab
			TabView1 = new TabViewItem { FontFamily = "Inter-SemiBold" };
			TabView1.SetDynamicResource(TabViewItem.TextProperty, "Home");
			TabView1.SetDynamicResource(TabViewItem.TextColorProperty, "TabText");
			TabView1.SetDynamicResource(TabViewItem.TextColorSelectedProperty, "TabSelectedText");

			var homeScroll = new ScrollView
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				VerticalScrollBarVisibility = ScrollBarVisibility.Never
			};
			var homeLayout = new StackLayout { Spacing = 0 };
			homeLayout.SetDynamicResource(VisualElement.BackgroundColorProperty, "PageBackground");

			var userLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Margin = new Thickness(10, 10, 10, 0),
				VerticalOptions = LayoutOptions.Center,
				Spacing = 10
			};
			var locationIcon = new Image { Source = "Location.png", HeightRequest = 40 };
			locationIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "Icon");
			userLayout.Children.Add(locationIcon);

			var userTextLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness(0),
				Spacing = 0
			};
			var usernameLabel = new Label { FontSize = 20 };
			usernameLabel.SetBinding(Label.TextProperty, "Username");
			userTextLayout.Children.Add(usernameLabel);

			var warehouseLabel = new Label { FontSize = 14 };
			warehouseLabel.SetBinding(Label.TextProperty, "TargetWarehouse");
			warehouseLabel.SetDynamicResource(Label.TextColorProperty, "Subtitle");
			userTextLayout.Children.Add(warehouseLabel);
			userLayout.Children.Add(userTextLayout);
			homeLayout.Children.Add(userLayout);

			FunctionList = new ListView
			{
				VerticalOptions = LayoutOptions.StartAndExpand,
				IsVisible = true,
				IsPullToRefreshEnabled = false
			};
			FunctionList.SetBinding(ListView.ItemsSourceProperty, "FunctionSource");
			var functionTemplate = new FunctionItemTemplate { root = this };
			FunctionList.ItemTemplate = new DataTemplate(functionTemplate.LoadDataTemplate);
			homeLayout.Children.Add(FunctionList);

			homeScroll.Content = homeLayout;
			TabView1.Content = homeScroll;
			TabView.TabItems.Add(TabView1);

			// Query tab
			TabView2 = new TabViewItem { FontFamily = "Inter-SemiBold" };
			TabView2.SetDynamicResource(TabViewItem.TextProperty, "Query");
			TabView2.SetDynamicResource(TabViewItem.TextColorProperty, "TabText");
			TabView2.SetDynamicResource(TabViewItem.TextColorSelectedProperty, "TabSelectedText");

			var queryScroll = new ScrollView();
			var queryLayout = new StackLayout();

			var searchLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			var searchBar = new Frame { Style = (Style)Application.Current.Resources["SearchBarStyle"] };
			var searchBarLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

			querySearchEntry = new CustomEntry
			{
				ReturnType = ReturnType.Search,
				ClearButtonVisibility = ClearButtonVisibility.WhileEditing
			};
			querySearchEntry.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
			querySearchEntry.SetBinding(Entry.TextProperty, "EpcNo");
			querySearchEntry.SetDynamicResource(Entry.PlaceholderProperty, "SearchPlaceholderText");
			searchBarLayout.Children.Add(querySearchEntry);

			var qrFrame = new Frame { Padding = new Thickness(5), BackgroundColor = Color.Transparent };
			var qrTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			qrTap.Tapped += QrClicked;
			qrFrame.GestureRecognizers.Add(qrTap);
			var qrIcon = new Image
			{
				Source = "qrcode_icon.png",
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 20
			};
			qrIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "Icon");
			qrFrame.Content = qrIcon;
			searchBarLayout.Children.Add(qrFrame);

			var searchFrame = new Frame { Padding = new Thickness(5), BackgroundColor = Color.Transparent };
			var searchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			searchTap.Tapped += SearchClicked;
			searchFrame.GestureRecognizers.Add(searchTap);
			var searchIcon = new Image { Source = "Search.png", HeightRequest = 20 };
			searchIcon.SetDynamicResource(IconTintColorEffect.TintColorProperty, "SearchIcon");
			searchFrame.Content = searchIcon;
			searchBarLayout.Children.Add(searchFrame);

			searchBar.Content = searchBarLayout;
			searchLayout.Children.Add(searchBar);
			queryLayout.Children.Add(searchLayout);

			var detailLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			detailLayout.SetBinding(VisualElement.IsVisibleProperty, "IsDetail");

			var imageFrame = new Frame
			{
				BackgroundColor = Color.Transparent,
				IsClippedToBounds = true,
				Padding = new Thickness(0),
				HasShadow = false,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.Center,
				HeightRequest = 200,
				WidthRequest = 150
			};
			var uploadTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			uploadTap.Tapped += UploadClicked;
			imageFrame.GestureRecognizers.Add(uploadTap);

			Item_Image = new Image
			{
				Aspect = Aspect.AspectFit,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			Item_Image.SetBinding(Image.SourceProperty, "Image");
			imageFrame.Content = Item_Image;
			detailLayout.Children.Add(imageFrame);

			var detailGrid = new Grid { Padding = new Thickness(2) };
			for (int row = 0; row < 8; row++)
			{
				detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2, GridUnitType.Star) });
			}
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });
			detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10, GridUnitType.Star) });

			var formLabelStyle = (Style)Application.Current.Resources["FormLabelStyle"];

			void AddCaptionLabel(string text, int row)
			{
				detailGrid.Children.Add(new Label { Text = text, Style = formLabelStyle }, 0, row);
			}

			Label AddValueLabel(string path, int row)
			{
				var label = new Label { Style = formLabelStyle };
				label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: ": {0}"));
				detailGrid.Children.Add(label, 1, row);
				return label;
			}

			AddCaptionLabel("Serial", 0);
			Serial_Label = AddValueLabel("Serial", 0);
			AddCaptionLabel("Quantity", 1);
			Qty_Label = AddValueLabel("Qty", 1);
			AddCaptionLabel("SKU", 2);
			SKU_Label = AddValueLabel("ItemMaster", 2);
			AddCaptionLabel("Description", 3);
			Desc_Label = AddValueLabel("Description", 3);
			AddCaptionLabel("Location", 4);
			Location_Label = AddValueLabel("Location", 4);
			AddCaptionLabel("Order", 5);
			Order_Label = AddValueLabel("OrderNo", 5);
			AddCaptionLabel("Registered Date", 6);
			Date_Label = AddValueLabel("Date", 6);
			AddCaptionLabel("Status", 7);
			Status_Label = AddValueLabel("Status", 7);

			detailLayout.Children.Add(detailGrid);
			queryLayout.Children.Add(detailLayout);
			queryScroll.Content = queryLayout;
			TabView2.Content = queryScroll;
			TabView.TabItems.Add(TabView2);

			pageLayout.Children.Add(TabView);
			Content = pageLayout;
		}
	}
}
