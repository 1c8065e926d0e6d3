/*
 * Popup page that shows the current global operation power in its Power element, bound to its own
 * new SettingsViewModel.
 */
using System;
using System.CodeDom.Compiler;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenlaLor.ViewModels;
using Plugin.Media;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Android.Net;

namespace RenlaLor.Views
{
  [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
  public partial class ScanningPowerPopupPage : PopupPage
  {
    SettingsViewModel viewModel;
    public ScanningPowerPopupPage()
    {
      // Must run first, because it creates the XAML elements, including Power, that the lines
      // below use.
      InitializeComponent();
      BindingContext = viewModel = new SettingsViewModel();
      // Reads the shared setting only once, when the page is built.
      Power.Text = Helpers.GlobalSettings.OperationPower.ToString();
    }

    void MinusTapped(object sender, EventArgs e)
    {

    }

    void PlusTapped(object sender, EventArgs e)
    {

    }
  }
}
