using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
  public partial class ScanningPowerPage : ContentPage
  {
  }
}
