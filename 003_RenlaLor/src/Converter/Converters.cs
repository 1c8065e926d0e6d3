/*
 * Value converters for XAML bindings: one turns a file path string into an image source, one
 * negates a bool in both directions, and one pulls the tapped item out of an ItemTappedEventArgs
 * so the binding target gets the item itself.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.CommunityToolkit.UI.Views;
using RenlaLor.Models;

namespace RenlaLor.Converter
{
    public class ImageFileToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is cast, not converted, so anything other than a string, such as a number,
            // throws InvalidCastException.
            return ImageSource.FromFile((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            // Unboxing fails on null or non-bool input; true gives false and false gives true, and
            // ConvertBack does the same so two-way bindings round-trip.
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

    }
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ItemTappedEventArgs itemTappedEventArgs = value as ItemTappedEventArgs;

            // A null value also fails this test, so null input raises ArgumentException before the
            // dereference below.
            if (!(value is ItemTappedEventArgs))
            {
                throw new ArgumentException("Expected value to be of type ItemTappedEventArgs",
                    nameof(value));
            }

            return itemTappedEventArgs.Item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }


    }
}
