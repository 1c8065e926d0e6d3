/*
 * Adds two bindable colour properties to Switch, both defaulting to Color.Default; the class only
 * stores the colours and draws nothing itself.
 */
using Xamarin.Forms;

namespace RenlaLor.CustomRenderer
{
    /// <summary>
    /// A switch whose track colours for on and off are set from the page.
    /// </summary>
    public class CustomSwitch : Switch
    {
        /// <summary>
        /// Registered under the nameof the CLR property, so XAML styles and bindings set the same
        /// value that the property wrappers read.
        /// </summary>
        public static readonly BindableProperty SwitchOnColorProperty = BindableProperty.Create(nameof(SwitchOnColor), typeof(Color), typeof(CustomSwitch), Color.Default);
        public static readonly BindableProperty SwitchOffColorProperty = BindableProperty.Create(nameof(SwitchOffColor), typeof(Color), typeof(CustomSwitch), Color.Default);

        public Color SwitchOnColor
        {
            get { return (Color)GetValue(SwitchOnColorProperty); }
            set { SetValue(SwitchOnColorProperty, value); }
        }

        public Color SwitchOffColor
        {
            get { return (Color)GetValue(SwitchOffColorProperty); }
            set { SetValue(SwitchOffColorProperty, value); }
        }
    }
}
