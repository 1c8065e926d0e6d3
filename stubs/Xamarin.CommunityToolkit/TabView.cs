// Stand-in for Xamarin.CommunityToolkit: a TabView that shows the selected TabViewItem's content, and the icon tint effect.
using System.Collections.ObjectModel;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.UI.Views")]
[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Effects")]

namespace Xamarin.CommunityToolkit.UI.Views
{
    public enum TabStripPlacement
    {
        Top,
        Bottom
    }

    public enum TabIndicatorPlacement
    {
        Top,
        Center,
        Bottom
    }

    public class TabViewItem : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(TabViewItem));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewItem), Color.Default);
        public static readonly BindableProperty TextColorSelectedProperty = BindableProperty.Create(nameof(TextColorSelected), typeof(Color), typeof(TabViewItem), Color.Default);
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color TextColorSelected { get => (Color)GetValue(TextColorSelectedProperty); set => SetValue(TextColorSelectedProperty, value); }
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }
        public string FontFamily { get; set; }
        public double FontSize { get; set; }
    }

    [ContentProperty(nameof(TabItems))]
    public class TabView : ContentView
    {
        public static readonly BindableProperty TabStripBackgroundColorProperty = BindableProperty.Create(nameof(TabStripBackgroundColor), typeof(Color), typeof(TabView), Color.Default);
        public static readonly BindableProperty TabIndicatorColorProperty = BindableProperty.Create(nameof(TabIndicatorColor), typeof(Color), typeof(TabView), Color.Default);
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabView), -1,
            propertyChanged: (b, o, n) => ((TabView)b).Show((int)n));

        public TabView()
        {
            TabItems.CollectionChanged += (s, e) =>
            {
                if (SelectedIndex < 0 && TabItems.Count > 0)
                    SelectedIndex = 0;
            };
        }

        public ObservableCollection<TabViewItem> TabItems { get; } = new ObservableCollection<TabViewItem>();

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public Color TabStripBackgroundColor { get => (Color)GetValue(TabStripBackgroundColorProperty); set => SetValue(TabStripBackgroundColorProperty, value); }
        public Color TabIndicatorColor { get => (Color)GetValue(TabIndicatorColorProperty); set => SetValue(TabIndicatorColorProperty, value); }
        public TabStripPlacement TabStripPlacement { get; set; }
        public TabIndicatorPlacement TabIndicatorPlacement { get; set; }
        public bool IsTabTransitionEnabled { get; set; }
        public bool IsSwipeEnabled { get; set; }
        public Color TabContentBackgroundColor { get; set; }
        public double TabIndicatorHeight { get; set; }
        public double TabStripHeight { get; set; }
        public double TabContentHeight { get; set; }

        /// <summary>
        /// Only the selected item's content is shown, with no tab strip of the items' Text as the
        /// toolkit draws; the placement, height, swipe and transition settings above are plain
        /// properties that change nothing.
        /// </summary>
        private void Show(int index)
        {
            foreach (var item in TabItems)
                item.IsSelected = TabItems.IndexOf(item) == index;
            Content = index >= 0 && index < TabItems.Count ? TabItems[index] : null;
        }
    }
}

namespace Xamarin.CommunityToolkit.Effects
{
    public class RemoveBorderEffect : RoutingEffect
    {
        public RemoveBorderEffect() : base("Xamarin.CommunityToolkit.RemoveBorderEffect")
        {
        }
    }

    public static class IconTintColorEffect
    {
        /// <summary>
        /// Setting this colour tints nothing here, while the toolkit attaches an effect that
        /// recolours the view's icon.
        /// </summary>
        public static readonly BindableProperty TintColorProperty = BindableProperty.CreateAttached("TintColor", typeof(Color), typeof(IconTintColorEffect), Color.Default);

        public static Color GetTintColor(BindableObject view) => (Color)view.GetValue(TintColorProperty);

        public static void SetTintColor(BindableObject view, Color value) => view.SetValue(TintColorProperty, value);
    }
}
