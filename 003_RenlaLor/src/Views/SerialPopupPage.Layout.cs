/*
 * Builds the popup's view tree in code: titles, a count row, a visible filter-and-search grid and
 * a hidden second search bar sharing one text handler, then the serial list.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
	public partial class SerialPopupPage : global::Rg.Plugins.Popup.Pages.PopupPage
	{
		private Label PopupTitle, PopupSubtitle, PopupDescription, SerialCount, ViewModeFilter, EmptyListText;
		private Grid FilterSearch;
		private Frame NormalSearch;
		private Entry SerialSearch;
		private global::RenlaLor.CustomRenderer.CustomEntry SerialSearch2;
		private ListView SerialList;

		private void InitializeComponent()
		{
			HasKeyboardOffset = false;
			Animation = new global::Rg.Plugins.Popup.Animations.ScaleAnimation
			{
				DurationIn = 50,
				DurationOut = 100,
				EasingIn = Easing.SinOut,
				EasingOut = Easing.SinIn,
				HasBackgroundAnimation = true,
				PositionIn = global::Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center,
				PositionOut = global::Rg.Plugins.Popup.Enums.MoveAnimationOptions.Center,
				ScaleIn = 1.2d,
				ScaleOut = 0.8d
			};

			var layout = new StackLayout
			{
				Margin = new Thickness(20, 100),
				BackgroundColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			var frame = new Frame();
			frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "PopupBackground");
			frame.CornerRadius = 10;
			frame.HorizontalOptions = LayoutOptions.FillAndExpand;
			frame.VerticalOptions = LayoutOptions.FillAndExpand;
			frame.Padding = new Thickness(15, 15);

			var content = new StackLayout { Spacing = 0 };

			PopupTitle = new Label
			{
				FontSize = 18,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			content.Children.Add(PopupTitle);

			PopupSubtitle = new Label();
			PopupSubtitle.SetDynamicResource(Label.TextColorProperty, "Subtitle");
			PopupSubtitle.FontSize = 16;
			PopupSubtitle.HorizontalOptions = LayoutOptions.StartAndExpand;
			PopupSubtitle.MaxLines = 2;
			PopupSubtitle.IsVisible = false;
			content.Children.Add(PopupSubtitle);

			PopupDescription = new Label();
			PopupDescription.SetDynamicResource(Label.TextColorProperty, "Subtitle");
			PopupDescription.FontSize = 12;
			PopupDescription.HorizontalOptions = LayoutOptions.StartAndExpand;
			PopupDescription.MaxLines = 2;
			PopupDescription.IsVisible = false;
			content.Children.Add(PopupDescription);

			var countFrame = new Frame { HorizontalOptions = LayoutOptions.FillAndExpand };
			countFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "SearchBackground");
			countFrame.CornerRadius = 10;
			countFrame.Padding = new Thickness(10, 10);
			countFrame.Margin = new Thickness(0, 10, 0, 5);

			var countRow = new StackLayout { Orientation = StackOrientation.Horizontal };

			var countLabel = new Label();
			countLabel.SetDynamicResource(Label.TextProperty, "CountText");
			countLabel.FontFamily = "Inter-SemiBold";
			countLabel.FontSize = 16;
			countLabel.WidthRequest = 80;
			countLabel.VerticalOptions = LayoutOptions.CenterAndExpand;
			countRow.Children.Add(countLabel);

			var countValueFrame = new Frame();
			countValueFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "RangeValueBackground");
			countValueFrame.CornerRadius = 5;
			countValueFrame.VerticalOptions = LayoutOptions.CenterAndExpand;
			countValueFrame.HorizontalOptions = LayoutOptions.FillAndExpand;
			countValueFrame.Padding = new Thickness(5, 5);

			SerialCount = new Label { Text = "0" };
			SerialCount.SetDynamicResource(Label.TextColorProperty, "RangeValue");
			SerialCount.FontFamily = "Inter-SemiBold";
			SerialCount.FontSize = 16;
			SerialCount.HorizontalTextAlignment = TextAlignment.Center;
			SerialCount.VerticalTextAlignment = TextAlignment.Center;
			countValueFrame.Content = SerialCount;
			countRow.Children.Add(countValueFrame);

			countFrame.Content = countRow;
			content.Children.Add(countFrame);

			FilterSearch = new Grid
			{
				ColumnSpacing = 5,
				Padding = new Thickness(0, 10, 0, 5),
				IsVisible = true
			};
			FilterSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
			FilterSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
			FilterSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3.5, GridUnitType.Star) });

			var viewModeFrame = new Frame();
			Grid.SetColumn(viewModeFrame, 0);
			viewModeFrame.Style = (Style)Application.Current.Resources["SearchBarStyle"];
			viewModeFrame.BackgroundColor = Color.FromRgb(29, 29, 29);
			viewModeFrame.Margin = new Thickness(0);

			var viewModeTap = new TapGestureRecognizer();
			viewModeTap.Tapped += ViewModeFilterTapped;
			viewModeTap.NumberOfTapsRequired = 1;
			viewModeFrame.GestureRecognizers.Add(viewModeTap);

			var viewModeRow = new StackLayout { Orientation = StackOrientation.Horizontal };

			var filterIcon = new Image { Source = "Filter.png" };
			filterIcon.SetDynamicResource(global::Xamarin.CommunityToolkit.Effects.IconTintColorEffect.TintColorProperty, "ButtonIcon");
			filterIcon.HeightRequest = 20;
			filterIcon.Margin = new Thickness(10, 0, 0, 0);
			filterIcon.Aspect = Aspect.AspectFit;
			viewModeRow.Children.Add(filterIcon);

			ViewModeFilter = new Label();
			ViewModeFilter.SetDynamicResource(Label.TextProperty, "NoFilterText");
			ViewModeFilter.FontSize = 14;
			ViewModeFilter.TextColor = Color.White;
			ViewModeFilter.WidthRequest = 80;
			ViewModeFilter.HorizontalTextAlignment = TextAlignment.Center;
			viewModeRow.Children.Add(ViewModeFilter);

			viewModeFrame.Content = viewModeRow;
			FilterSearch.Children.Add(viewModeFrame);

			var searchFrame = new Frame();
			Grid.SetColumn(searchFrame, 1);
			searchFrame.Style = (Style)Application.Current.Resources["SearchBarStyle"];
			searchFrame.Margin = new Thickness(0);

			var searchRow = new StackLayout { Orientation = StackOrientation.Horizontal };

			var searchIcon = new Image { Source = "Search.png" };
			searchIcon.SetDynamicResource(global::Xamarin.CommunityToolkit.Effects.IconTintColorEffect.TintColorProperty, "SearchIcon");
			searchIcon.Margin = new Thickness(10, 0, 0, 0);
			searchIcon.HeightRequest = 20;
			searchIcon.Aspect = Aspect.AspectFit;
			searchRow.Children.Add(searchIcon);

			SerialSearch = new Entry();
			SerialSearch.TextChanged += Handle_TextChanged;
			SerialSearch.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
			SerialSearch.ReturnType = ReturnType.Search;
			SerialSearch.SetDynamicResource(Entry.PlaceholderProperty, "SearchPlaceholderText");
			SerialSearch.Effects.Add(new global::Xamarin.CommunityToolkit.Effects.RemoveBorderEffect());
			searchRow.Children.Add(SerialSearch);

			searchFrame.Content = searchRow;
			FilterSearch.Children.Add(searchFrame);
			content.Children.Add(FilterSearch);

			NormalSearch = new Frame();
			NormalSearch.Style = (Style)Application.Current.Resources["SearchBarStyle"];
			NormalSearch.Margin = new Thickness(0, 0, 0, 5);
			NormalSearch.IsVisible = false;

			var normalSearchRow = new StackLayout { Orientation = StackOrientation.Horizontal };

			var normalSearchIcon = new Image { Source = "Search.png" };
			normalSearchIcon.SetDynamicResource(global::Xamarin.CommunityToolkit.Effects.IconTintColorEffect.TintColorProperty, "SearchIcon");
			normalSearchIcon.HeightRequest = 20;
			normalSearchIcon.HorizontalOptions = LayoutOptions.Start;
			normalSearchIcon.Margin = new Thickness(10, 0, 0, 0);
			normalSearchRow.Children.Add(normalSearchIcon);

			SerialSearch2 = new global::RenlaLor.CustomRenderer.CustomEntry();
			SerialSearch2.TextChanged += Handle_TextChanged;
			SerialSearch2.FontSize = 16;
			SerialSearch2.SetDynamicResource(Entry.PlaceholderProperty, "SearchPlaceholderText");
			SerialSearch2.SetDynamicResource(Entry.PlaceholderColorProperty, "SearchPlaceholder");
			SerialSearch2.ReturnType = ReturnType.Search;
			normalSearchRow.Children.Add(SerialSearch2);

			NormalSearch.Content = normalSearchRow;
			content.Children.Add(NormalSearch);

			SerialList = new ListView
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Always,
				VerticalOptions = LayoutOptions.FillAndExpand
			};
			var itemTemplateLoader = new SerialItemTemplate { root = this };
			var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
			itemTemplateLoader.parentValues = new object[] { itemTemplate, SerialList, content, frame, layout, this };
			SerialList.ItemTemplate = itemTemplate;
			content.Children.Add(SerialList);

			EmptyListText = new Label();
			EmptyListText.SetDynamicResource(Label.TextProperty, "NoItemText");
			EmptyListText.SetDynamicResource(Label.TextColorProperty, "Subtitle");
			EmptyListText.FontFamily = "Inter-SemiBold";
			EmptyListText.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));
			EmptyListText.HorizontalTextAlignment = TextAlignment.Center;
			EmptyListText.VerticalTextAlignment = TextAlignment.Center;
			EmptyListText.VerticalOptions = LayoutOptions.CenterAndExpand;
			EmptyListText.HorizontalOptions = LayoutOptions.Center;
			content.Children.Add(EmptyListText);

			frame.Content = content;
			layout.Children.Add(frame);
			Content = layout;
		}
	}
}
