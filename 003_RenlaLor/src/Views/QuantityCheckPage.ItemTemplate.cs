/*
 * Supplies a row template in which each item appears as a small padded label.
 */
using Xamarin.Forms;

namespace RenlaLor.Views {
    
    
    public partial class QuantityCheckPage : ContentPage {
        
        private static DataTemplate CreateItemTemplate() {
            return new DataTemplate(() => {
                var label = new Label {
                    FontSize = 14,
                    Padding = new Thickness(0, 3)
                };
                // The "." path binds the item itself, so the label shows its text form.
                label.SetBinding(Label.TextProperty, ".");
                return new ViewCell { View = label };
            });
        }
    }
}
