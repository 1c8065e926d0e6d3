/*
 * Shows a list page for the given serial list, with an ItemListViewModel built from that list as
 * its binding context. As cells appear, rows get alternating backgrounds. A tapped cell is
 * highlighted, and the previously tapped cell gets back the colour it had before.
 */
using Acr.UserDialogs;
using JsonDataClass;
using RenlaLor.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ItemListPage : ContentPage
	{
		ItemListViewModel _viewModel;
        protected IUserDialogs _Dialogs { get; }
        /// <summary>
        /// Flips on every cell appearance, even for cells without a View, so stripes follow the
        /// order in which cells appear, not item position.
        /// </summary>
        bool _isRowEven;
        ViewCell _previousCell;
        Xamarin.Forms.Color _previousColor;

        public ItemListPage(List<JsonItemSerial> serialList)
        {
            InitializeComponent();
            _Dialogs = UserDialogs.Instance;
            BindingContext = _viewModel = new ItemListViewModel(serialList);
        }

        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var cell = (ViewCell)sender;
            if (cell.View != null)
            {
                // Only cells still at the default colour are striped, so a cell that already has a
                // stripe or the highlight keeps it.
                if (cell.View.BackgroundColor == default(Color))
                {
                    if (_isRowEven)
                        cell.View.BackgroundColor = Color.LightGray;
                    else
                        cell.View.BackgroundColor = Color.Transparent;
                }
            }
            _isRowEven = !_isRowEven;
        }

        void ViewCell_Tapped(object sender, EventArgs e)
        {
            if (_previousCell != null)
            {
                // Restores the last highlighted cell first. Tapping the same cell twice restores
                // its stripe, saves that stripe again, and then re-highlights it.
                _previousCell.View.BackgroundColor = _previousColor;
            }

            var cell = (ViewCell)sender;
            if (cell.View != null)
            {
                _previousColor = cell.View.BackgroundColor;
                _previousCell = cell;

                cell.View.BackgroundColor = Color.FromHex("#007BFF");
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
        }
    }
}
