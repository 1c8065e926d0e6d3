// Stand-in for the CircularProgressBar control: keeps the progress it is bound to, drawn by nobody.
using Xamarin.Forms;

namespace Xamarin.Forms.Controls
{
    public class CircularProgressBar : View
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(CircularProgressBar), 0.0);

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public bool Easing { get; set; }
        public int Stroke { get; set; }
        public Color Color { get; set; }
    }
}
