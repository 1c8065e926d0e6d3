/*
 * Base class for the view models, holding a Title and an IsBusy flag, both set through SetProperty
 * from ObservableObject.
 */
using RenlaLor.Helpers;
using RenlaLor.Models;
using RenlaLor.Services;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    public class BaseViewModel : ObservableObject
    {
        string title = string.Empty;
        /// <summary>
        /// Asks the DependencyService for the item data store on every read instead of keeping one.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        public BaseViewModel() { }
    }
}
