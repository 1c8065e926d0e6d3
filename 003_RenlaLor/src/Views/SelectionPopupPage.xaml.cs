/*
 * Shows a popup with a title and a list of selectable entries, sized so every entry fits.
 */
using RenlaLor.Models;
using RenlaLor.ViewModels;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectionPopupPage : PopupPage
    {
        public AboutViewModel _viewModel;
        public SelectionPopupPage(String popupTitle, List<SelectionModel> selectionList)
        {
            InitializeComponent();
            PopupTitle.Text = popupTitle;
            // Allows 65 units per entry, so three entries give 195; an empty list gives height 0,
            // and selectionList must not be null.
            SelectionList.HeightRequest = 65 * selectionList.Count;
            SelectionList.ItemsSource = selectionList;
        }
    }
}
