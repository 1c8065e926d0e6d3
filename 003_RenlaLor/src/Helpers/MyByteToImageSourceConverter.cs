/*
 * Binding converter that turns byte arrays into image sources.
 */
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace RenlaLor.Helpers
{
    public class MyByteToImageSourceConverter : IValueConverter
    {
        public object Convert(object pobjValue, Type pobjTargetType, object pobjParameter, CultureInfo pobjCulture)
        {
            // A null binding value produces no image.
            if (pobjValue != null)
            {
                // Any value that is not a byte array throws InvalidCastException here.
                byte[] bytImageData = (byte[])pobjValue;

                // The array is captured, and every load wraps it in a new stream.
                return ImageSource.FromStream(() => new MemoryStream(bytImageData));
            }
            else
            {
                return null;
            }
        }

        public object ConvertBack(object pobjValue, Type pobjTargetType, object pobjParameter, CultureInfo pobjCulture)
        {
            // Only one-way bindings from the source to the image are supported.
            throw new NotImplementedException();
        }
    }

}
