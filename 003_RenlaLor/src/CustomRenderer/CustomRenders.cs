/*
 * Custom control subclasses: a button with bindable text alignments, an entry and a shell with no
 * added members, a frame carrying two colors, a list view that raises a long-click event, and a
 * toolbar item whose IsVisible value adds it to or removes it from its page's toolbar. The list
 * view's event wraps the item in ItemTappedEventArgs, the same type that
 * ItemTappedEventArgsConverter unwraps.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace RenlaLor.CustomRenderer
{
    [Obsolete]
    public class CustomButton : Button
    {
        /// <summary>
        /// Uses the expression-based Create overload; both alignments default to Start and bind one
        /// way.
        /// </summary>
        public static BindableProperty HorizontalTextAlignmentProperty =
             BindableProperty.Create<CustomButton, TextAlignment>(x => x.HorizontalTextAlignment, TextAlignment.Start, BindingMode.OneWay);

        public static BindableProperty VerticalTextAlignmentProperty =
    BindableProperty.Create<CustomButton, TextAlignment>(x => x.VerticalTextAlignment, TextAlignment.Start, BindingMode.OneWay);

        public TextAlignment HorizontalTextAlignment
        {
            get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); }
            set { SetValue(HorizontalTextAlignmentProperty, value); }
        }

        public TextAlignment VerticalTextAlignment
        {
            get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); }
            set { SetValue(VerticalTextAlignmentProperty, value); }
        }
    }
    public class ItemSelectedEventArgs : EventArgs
    {
        public int SelectedIndex { get; set; }
    }

    public class CustomEntry : Entry
    {


    }

    public class CustomFrame:Frame
    {
        /// <summary>
        /// These are plain auto-properties, not bindable properties, so setting them raises no
        /// property-change notification.
        /// </summary>
        public Color StartColor { get; set; }

        public Color EndColor { get; set; }
    }
    public class CustomListView : ListView
    {
        public event EventHandler<ItemTappedEventArgs> LongClicked;

        /// <summary>
        /// This parameterless overload does nothing; only the overload that takes the item raises
        /// LongClicked.
        /// </summary>
        public void OnLongClicked()
        {
        }

        public void OnLongClicked(object v)
        {
            if (LongClicked != null)
            {
                // The list itself is passed as the group and v as the item; nothing is raised when
                // no handler is attached.
                LongClicked(this, new ItemTappedEventArgs(this, v));
            }

        }
    }
    public class CustomShell : Shell
    {
    }
    internal class CustomToolbarItem : ToolbarItem  
    {
        /// <summary>
        /// Defaults to true, so an item starts visible, and every change runs OnIsVisibleChanged.
        /// </summary>
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(propertyName: "IsVisible", returnType: typeof(bool), declaringType: typeof(CustomToolbarItem), defaultValue: true, defaultBindingMode: BindingMode.TwoWay, propertyChanged: new BindableProperty.BindingPropertyChangedDelegate(OnIsVisibleChanged));
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set
            {
                SetValue(IsVisibleProperty, value);
            }
        }
        static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            // set visiblility of tool item
            var toolbarItem = bindable as CustomToolbarItem;
            // Changes made before the item has a parent page are ignored; after that, the parent
            // is cast to ContentPage, which throws if it is another kind of element.
            if (toolbarItem == null || toolbarItem.Parent == null)
            {
                return;
            }
            ContentPage p = ((ContentPage)toolbarItem.Parent);
            var toolbarItems = p.ToolbarItems;
            if ((bool)newvalue == true)
            {
                // The Contains checks keep duplicates out of the toolbar, but the add or remove is
                // only queued on the main thread and runs later.
                if (!toolbarItems.Contains(toolbarItem))
                {
                    Device.BeginInvokeOnMainThread(() => { toolbarItems.Add(toolbarItem); });
                }
            }
            else
            {
                if (toolbarItems.Contains(toolbarItem))
                {
                    Device.BeginInvokeOnMainThread(() => { toolbarItems.Remove(toolbarItem); });
                }
            }
        }
    }
}
