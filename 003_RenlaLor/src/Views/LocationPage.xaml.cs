/*
 * Declares a Xamarin.Forms content page whose constructor does no setup at all.
 */
using RenlaLor.Data;
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using RenlaLor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenlaLor.Views
{
    public partial class LocationPage : ContentPage
    {
        public LocationPage()
        {
        }
    }
}
