// Stand-in for the person's eyes and fingers on the handheld's screen: describes what the app shows in front and acts on it by name or by text, on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using SignaturePad.Forms;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;

namespace StandIn.Host
{
    /// <summary>
    /// Every public action goes through Do, which runs it on the main loop and returns once the app
    /// has settled. Elements are found by walking the tree with Visible and Children, and named
    /// through Names.
    /// </summary>
    public static class Screen
    {
        /// <summary>The popup on top, else the page in front.</summary>
        public static Page Front() => (Page)PopupNavigation.Instance.PopupStack.LastOrDefault() ?? AndroidHost.VisiblePage();

        /// <summary>Runs on the main thread, waits for the app to settle, and reports what went wrong.</summary>
        public static T Do<T>(Func<T> action)
        {
            // The result is captured by the lambda because Invoke yields a plain Task.
            T result = default;
            // GetResult rethrows the action's own exception unwrapped, not as an
            // AggregateException.
            MainLoop.Current.Invoke(() => result = action()).GetAwaiter().GetResult();
            // This first drains the work the action posted, such as navigation and the appearing
            // calls made by AndroidHost, so a dialog it opened is already listed below.
            MainLoop.Current.WaitIdle();
            // A loading dialog means the app is still at work; the person waits for it to close.
            var end = DateTime.Now.AddSeconds(30);
            // A dialog with neither buttons nor text input counts as loading. After 30 seconds the
            // wait stops and the call returns anyway, without an error.
            while ((AnimationOnScreen() || Dialogs.Open.Any(d => d.Buttons.Count == 0 && !d.TakesText)) && DateTime.Now < end)
                System.Threading.Thread.Sleep(50);
            // Drains the work that arrived once the loading dialog closed or the animation ended.
            MainLoop.Current.WaitIdle();
            return result;
        }

        /// <summary>
        /// Lets void actions use the same run-and-settle path.
        /// </summary>
        public static void Do(Action action) => Do(() => { action(); return true; });

        /// <summary>True while an element of the page or popup in front runs an animation; what has left the screen is not waited for.</summary>
        private static bool AnimationOnScreen()
        {
            // When HeadlessTicker is not running, the check reports no animation at once.
            if (!HeadlessTicker.Running)
                return false;
            var running = false;
            MainLoop.Current.Invoke(() =>
            {
                // Both the popup on top and the page behind it count as on screen.
                var shown = new[] { Front(), AndroidHost.VisiblePage() };
                // This reads the private static animation table of Xamarin.Forms by reflection, on
                // the main thread. Each key holds a weak reference to the animated object.
                var animations = (IDictionary)typeof(AnimationExtensions).GetField("s_animations", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
                foreach (var key in animations.Keys)
                {
                    var target = (WeakReference<IAnimatable>)key.GetType().GetProperty("Animatable").GetValue(key);
                    // An animation counts when its target, or any ancestor of it, is one of the
                    // shown pages. Targets already collected are skipped.
                    if (target.TryGetTarget(out var animated) && animated is Element element && new[] { element }.Concat(Ancestors(element)).Any(e => shown.Contains(e)))
                        running = true;
                }
            }).Wait();
            return running;
        }

        /// <summary>
        /// Maps elements to the names of the fields that hold them, the way x:Name generates fields
        /// in XAML pages. Fields from the page's type and its bases, up to Page, are searched. The
        /// most derived type is searched first, so its field name wins when two fields hold one
        /// element.
        /// </summary>
        private static Dictionary<Element, string> Names(Page page)
        {
            var names = new Dictionary<Element, string>();
            for (var type = page.GetType(); type != null && type != typeof(Page); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (typeof(Element).IsAssignableFrom(field.FieldType) && field.GetValue(page) is Element element && !names.ContainsKey(element))
                        names[element] = field.Name;
            return names;
        }

        /// <summary>
        /// Only these containers are descended. A ListView gives just its header, since its rows
        /// come from Rows. Any other element gives no children.
        /// </summary>
        private static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case TabView tabs:
                    return tabs.Content == null ? Enumerable.Empty<Element>() : new Element[] { tabs.Content };
                case ContentPage page:
                    return page.Content == null ? Enumerable.Empty<Element>() : new Element[] { page.Content };
                case ScrollView scroll:
                    return scroll.Content == null ? Enumerable.Empty<Element>() : new Element[] { scroll.Content };
                case ContentView view:
                    return view.Content == null ? Enumerable.Empty<Element>() : new Element[] { view.Content };
                case ListView list:
                    // A list's header is drawn above its rows.
                    return list.Header is View header ? new Element[] { header } : Enumerable.Empty<Element>();
                case Layout<View> layout:
                    return layout.Children;
                default:
                    return Enumerable.Empty<Element>();
            }
        }

        /// <summary>Every element the person can see, in screen order.</summary>
        private static IEnumerable<Element> Visible(Element element)
        {
            // A hidden element hides its whole subtree.
            if (element is VisualElement v && !v.IsVisible)
                yield break;
            yield return element;
            // Unselected tab items are listed here because Children of a TabView yields only its
            // Content.
            if (element is TabView tabs)
            {
                // The tab strip shows every tab; only the selected tab's content is on screen.
                foreach (var tab in tabs.TabItems.Where(t => !t.IsSelected))
                    yield return tab;
            }
            // Children are snapshotted before recursing. The walk is depth-first with each parent
            // before its children, which gives screen order.
            foreach (var child in Children(element).ToList())
                foreach (var e in Visible(child))
                    yield return e;
        }

        /// <summary>
        /// Nearest ancestor first, up to the root.
        /// </summary>
        private static IEnumerable<Element> Ancestors(Element e)
        {
            for (var p = e.Parent; p != null; p = p.Parent)
                yield return p;
        }

        /// <summary>The method a tappable element calls, which names an element that has no x:Name.</summary>
        private static string Handler(Element e)
        {
            // Only the first tap recognizer is looked at.
            var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
            // This reads the private backing field of the Tapped event. It gives null when the
            // field or a subscriber is absent.
            var handler = tap == null ? null : typeof(TapGestureRecognizer).GetField("Tapped", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(tap) as Delegate;
            // The name of the first subscribed method: a handler OnSave gives "OnSave".
            return handler?.GetInvocationList().FirstOrDefault()?.Method.Name;
        }

        /// <summary>
        /// A View counts as tappable only if it carries a tap recognizer itself, although Tap also
        /// walks up to parents.
        /// </summary>
        private static bool Tappable(Element e) =>
            e is Button || e is ImageButton || e is Switch || e is CheckBox || e is RadioButton || e is TabViewItem
            || (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any());

        private static string Text(Element e)
        {
            switch (e)
            {
                case Label label: return label.Text ?? label.FormattedText?.ToString();
                case Button button: return button.Text;
                case Entry entry: return entry.Text;
                case Editor editor: return editor.Text;
                case TabViewItem tab: return tab.Text;
                case RadioButton radio: return radio.Content?.ToString();
                case Switch _:
                case CheckBox _:
                    // A switch is known by the label beside it.
                    return e.Parent == null ? null : string.Join(" ", Children(e.Parent).OfType<Label>().Select(l => l.Text));
                default:
                    // An icon-only control shows its picture, named by the image's file.
                    var text = string.Join(" ", Visible(e).Skip(1).OfType<Label>().Select(l => l.Text).Where(t => !string.IsNullOrEmpty(t)));
                    var source = Visible(e).OfType<Image>().FirstOrDefault()?.Source;
                    return text != "" ? text : source is FileImageSource file ? file.File : source != null ? "(picture)" : null;
            }
        }

        /// <summary>The rows of a list as the person sees them, each made from the list's template.</summary>
        public static List<View> Rows(ListView list)
        {
            // A null ItemsSource gives no rows. Each call builds fresh views from the template,
            // one per item.
            var rows = new List<View>();
            foreach (var item in (list.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>())
            {
                // A template selector picks the template for each item.
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                var content = template?.CreateContent();
                View view = content is ViewCell cell ? cell.View : content as View;
                if (content is TextCell textCell)
                    view = new Label { Text = textCell.Text };
                if (view == null)
                    view = new Label { Text = item?.ToString() };
                // Parent links the built row to the list, so walks up through Parent from a row
                // reach the list and the page above it.
                if (content is Element c)
                    c.Parent = list;
                // Set after Parent, so the item overrides the binding context inherited from the
                // list.
                view.BindingContext = item;
                rows.Add(view);
            }
            return rows;
        }

        /// <summary>What the person sees: the page or popup, its title, the open dialogs, and each named or tappable element with its text and rows.</summary>
        public static string Show() => Do(() =>
        {
            var page = Front();
            var sb = new StringBuilder();
            // The header line gives the type and title, such as "[LoginPage] Sign in".
            sb.AppendLine($"[{page?.GetType().Name}] {page?.Title}");
            foreach (var dialog in Dialogs.Open)
                sb.AppendLine("  dialog: " + dialog);
            // With nothing in front, only the header and the dialogs are shown.
            if (page == null)
                return sb.ToString();
            var names = Names(page);
            foreach (var item in page.ToolbarItems)
                sb.AppendLine($"  tap (toolbar): {item.Text}");
            // Skip(1) leaves out the page itself. Elements that match no branch below, such as
            // plain layouts and images, print nothing.
            foreach (var e in Visible(page).Skip(1))
            {
                names.TryGetValue(e, out var name);
                if (e is ListView list)
                {
                    sb.AppendLine($"  list {name}:");
                    var rows = Rows(list);
                    // Rows are numbered from 1, as Item and "check N" expect.
                    for (int i = 0; i < rows.Count; i++)
                        sb.AppendLine($"    {i + 1}. {Text(rows[i])}" + (RowCheck(rows[i]) is CheckBox check ? $" (check: {(check.IsChecked ? "on" : "off")})" : ""));
                }
                else if (e is TabView tabs)
                    sb.AppendLine("  tabs: " + string.Join(" | ", tabs.TabItems.Select(t => (t.IsSelected ? "*" : "") + t.Text)));
                else if (e is Switch sw)
                    sb.AppendLine($"  switch {name ?? Text(e)}: {(sw.IsToggled ? "on" : "off")}");
                else if (e is CheckBox box)
                    sb.AppendLine($"  check {name ?? Text(e)}: {(box.IsChecked ? "on" : "off")}");
                else if (e is RadioButton radio)
                    sb.AppendLine($"  radio {name ?? Text(e)}: {(radio.IsChecked ? "on" : "off")}");
                else if (e is SignaturePadView pad)
                    sb.AppendLine($"  pad {name}: {pad.Points.Count()} points");
                else if (e is InputView input)
                    sb.AppendLine($"  entry {name ?? "(" + input.Placeholder + ")"}: {Text(e)}");
                else if (Tappable(e))
                    sb.AppendLine($"  tap {name ?? Handler(e)}: {Text(e)}");
                else if (e is Label label && !string.IsNullOrEmpty(label.Text) && !Ancestors(e).Any(a => Tappable(a) && !(a is TabViewItem)))
                    sb.AppendLine($"  {(name == null ? "" : name + ": ")}{label.Text}");
            }
            // Switch, CheckBox and RadioButton are tested before Tappable, because they are
            // tappable too. Labels under a tappable ancestor other than a tab item are skipped,
            // since their text already shows on that ancestor's line.
            return sb.ToString();
        });

        /// <summary>
        /// Lookups are tried in order: a visible element with that field name, then any element
        /// with that field name, even a hidden one. Then comes a tappable element with that text or
        /// handler name, then any visible element with that text or placeholder. A button field
        /// saveButton showing "Save" is found by either string.
        /// </summary>
        private static Element Find(Page page, string nameOrText)
        {
            var names = Names(page);
            var visible = Visible(page).ToList();
            return visible.FirstOrDefault(e => names.TryGetValue(e, out var n) && n == nameOrText)
                ?? names.FirstOrDefault(n => n.Value == nameOrText).Key
                ?? visible.Where(Tappable).FirstOrDefault(e => Text(e) == nameOrText || Handler(e) == nameOrText)
                ?? visible.FirstOrDefault(e => Text(e) == nameOrText || (e is InputView input && input.Placeholder == nameOrText))
                ?? throw new InvalidOperationException($"Nothing called '{nameOrText}' on {page.GetType().Name}");
        }

        /// <summary>
        /// Buttons go through SendClicked, which raises Clicked and runs the Command. A radio
        /// button is only ever set on, never off.
        /// </summary>
        private static void Tap(Element e)
        {
            switch (e)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return;
                case ImageButton image:
                    ((IButtonController)image).SendClicked();
                    return;
                case Switch sw:
                    sw.IsToggled = !sw.IsToggled;
                    return;
                case CheckBox box:
                    box.IsChecked = !box.IsChecked;
                    return;
                case RadioButton radio:
                    radio.IsChecked = true;
                    return;
                case TabViewItem tab:
                    // The tab's TabView must be visible in front, or First throws.
                    var tabs = Visible(Front()).OfType<TabView>().First(t => t.TabItems.Contains(tab));
                    tabs.SelectedIndex = tabs.TabItems.IndexOf(tab);
                    return;
            }
            // Any other element taps the nearest element, itself or an ancestor, that has a tap
            // recognizer. That view is passed as the sender.
            for (var target = e; target != null; target = target.Parent)
            {
                if (target is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tap, new object[] { view });
                    return;
                }
            }
            // Nothing up the chain had a recognizer.
            throw new InvalidOperationException($"{e.GetType().Name} cannot be tapped");
        }

        /// <summary>The check box a list row holds, if it has one.</summary>
        private static CheckBox RowCheck(View row) => Visible(row).OfType<CheckBox>().FirstOrDefault();

        /// <summary>Taps the element by name or text, else the list row that shows that text; "check ROW" ticks the check box of a row given by its text or number.</summary>
        public static void Tap(string nameOrText) => Do(() =>
        {
            // Lists are tried before toolbar items and named elements.
            var lists = Visible(Front()).OfType<ListView>().ToList();
            foreach (var list in lists)
            {
                // A "check " text that matches no row falls through and is tried as plain text.
                if (nameOrText.StartsWith("check "))
                {
                    var rows = Rows(list);
                    var wanted = nameOrText.Substring(6);
                    // "check 2" gives index 1; "check Milk" gives the first row whose text is
                    // Milk, or -1.
                    var index = int.TryParse(wanted, out var n) ? n - 1 : rows.FindIndex(r => Text(r) == wanted);
                    if (index >= 0 && index < rows.Count && RowCheck(rows[index]) is CheckBox check)
                    {
                        Tap(check);
                        return;
                    }
                }
                var row = Rows(list).FindIndex(r => Text(r) == nameOrText);
                // A visible tappable element with the same text wins over the row.
                if (row >= 0 && !Visible(Front()).Any(e => Tappable(e) && Text(e) == nameOrText))
                {
                    TapRow(list, row);
                    return;
                }
            }
            // Toolbar items are matched only by their text.
            var toolbar = Front().ToolbarItems.FirstOrDefault(t => t.Text == nameOrText);
            if (toolbar != null)
                ((IMenuItemController)toolbar).Activate();
            else
                Tap(Find(Front(), nameOrText));
        });

        /// <summary>
        /// Rows are rebuilt on each call. An index out of range throws from the indexer.
        /// </summary>
        private static void TapRow(ListView list, int index)
        {
            var row = Rows(list)[index];
            // The first part of the row with a tap recognizer is tapped.
            var tappable = Visible(row).FirstOrDefault(e => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            if (tappable != null)
                Tap(tappable);
            else
                typeof(ListView).GetMethod("NotifyRowTapped", new[] { typeof(int), typeof(Cell) }).Invoke(list, new object[] { index, null });
        }

        public static void Type(string name, string text) => Do(() =>
        {
            // The whole text is set at once, which raises TextChanged one time. Anything other
            // than Entry, Editor or SearchBar throws.
            switch (Find(Front(), name))
            {
                case Entry entry: entry.Text = text; break;
                case Editor editor: editor.Text = text; break;
                case SearchBar bar: bar.Text = text; break;
                case var other: throw new InvalidOperationException($"{other.GetType().Name} takes no text");
            }
        });

        /// <summary>Taps row n (from 1) of a list: its tappable part if the row has one, else the row itself.</summary>
        public static void Item(string name, int n) => Do(() =>
        {
            // n counts from 1, as Show numbers rows.
            var list = Find(Front(), name) as ListView ?? throw new InvalidOperationException($"'{name}' is not a list");
            TapRow(list, n - 1);
        });

        /// <summary>Draws one stroke through the points on the named signature pad.</summary>
        public static void Draw(string name, IEnumerable<Point> stroke) => Do(() =>
        {
            // The stroke's points are appended after those already on the pad. A disabled pad
            // refuses strokes.
            var pad = Find(Front(), name) as SignaturePadView ?? throw new InvalidOperationException($"'{name}' is not a signature pad");
            if (!pad.IsEnabled)
                throw new InvalidOperationException($"'{name}' takes no strokes now");
            pad.Points = pad.Points.Concat(stroke).ToList();
        });

        /// <summary>Answers the newest open dialog that takes this answer.</summary>
        public static void Answer(string text) => Do(() =>
        {
            // Any stops at the first dialog that accepts, so older dialogs are left open.
            if (!Dialogs.Open.Reverse().Any(d => d.Answer(text)))
                throw new InvalidOperationException($"No open dialog takes '{text}'");
        });

        /// <summary>The hardware back button.</summary>
        public static void Back() => Do(() => AndroidHost.Activity.OnBackPressed());
    }
}
