/*
 * Supplies a bindable, searchable list of ItemLocation records for a location-picking screen. The
 * list comes either from the caller or from GlobalVariables.LocationDb. A FormsMessenger
 * subscription reloads it whenever an UpdateMessage asks for a refresh. SearchCommand filters the
 * list currently held in Locations by SearchText. The filtered result then replaces Locations, so
 * each search narrows the previous result until RefreshList reloads the full set. Each property
 * setter raises PropertyChanged so bound views update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Serilog;
using Xamarin.Forms;
using FreshMvvm;

using RenlaLor.Models;
using RenlaLor.Data;
using RenlaLor.Services;
using RenlaLor.Helpers;
using System.Windows.Input;

namespace RenlaLor.ViewModels
{
    public class LocationViewModel : INotifyPropertyChanged
    {
        public bool BatchOps = false;
        public bool HqOnly = false;
        /// <summary>
        /// Scratch result of LoadTempItems, read back by the SearchList getter right after it is
        /// filled.
        /// </summary>
        List<ItemLocation> tempItems;

        public LocationViewModel(bool hqOnly = false, bool batchOps = false)
        {
            // Starts empty rather than null, so SearchList and bindings have a list to work with
            // before any data arrives.
            locations = new List<ItemLocation>();
            _refreshCommand = new Command(RefreshList);

            BatchOps = batchOps;
            HqOnly = hqOnly;

            // The title depends on the global operation mode at construction time; changing OpMode
            // later does not update it.
            if (GlobalVariables.OpMode == OperationMode.ToteAssign ||
                GlobalVariables.OpMode == OperationMode.ToteReturn)
            {
                Title = "Select Send Location";
            }
            else
            {
                Title = "Select Target Location";
            }

            FormsMessenger messenger = new FormsMessenger();
            // Lets other code trigger a reload from the database by sending an UpdateMessage with
            // Refresh set.
            messenger.Subscribe<UpdateMessage>(this, DataUpdated);
        }

        public LocationViewModel(List<ItemLocation> locz, bool hqOnly = false, bool batchOps = false)
        {
            locations = new List<ItemLocation>();
            _refreshCommand = new Command(RefreshList);

            BatchOps = batchOps;
            HqOnly = hqOnly;

            // The caller's list is assigned later on the UI thread, so until that runs Locations
            // is the empty list set above.
            Device.BeginInvokeOnMainThread(async () => { Locations = locz; });

            if (GlobalVariables.OpMode == OperationMode.ToteAssign ||
               GlobalVariables.OpMode == OperationMode.ToteReturn)
            {
                Title = "Select Send Location";
            }
            else
            {
                Title = "Select Target Location";
            }

            FormsMessenger messenger = new FormsMessenger();
            messenger.Subscribe<UpdateMessage>(this, DataUpdated);
        }

        /// <summary>
        /// Messages with Refresh false are ignored.
        /// </summary>
        private void DataUpdated(object sender, UpdateMessage message)
        {
            if (message.Refresh)
            {
                RefreshList();
            }
        }

        private async void RefreshList()
        {
            // Replaces the whole list with every record in the location database, which also
            // undoes any earlier search filtering.
            Locations = GlobalVariables.LocationDb.GetAll().ToList();
        }

        private async void LoadTempItems(string searchText = "")
        {
            // Null becomes empty and both sides are upper-cased, so matching ignores case and
            // surrounding spaces; an empty search term matches every location. For example, " ab "
            // becomes "AB" and matches a Code "LAB1" or a Description "Tab".
            var text = (searchText ?? string.Empty).Trim().ToUpper();
            // Null descriptions are treated as empty, so such locations can still match on Code.
            tempItems = locations.Where(x => x.Code.ToUpper().Contains(text) || (x.Description ?? string.Empty).ToUpper().Contains(text)).ToList();
        }

        private async void DoSearch()
        {
            // Overwrites Locations with the filtered copy, which is also the source for the next
            // search.
            Locations = SearchList.ToList();
        }

        public ObservableCollection<ItemLocation> SearchList
        {
            get
            {
                // Returns an empty collection, not null, when nothing is loaded or nothing
                // matches.
                ObservableCollection<ItemLocation> localLocations = new ObservableCollection<ItemLocation>();

                if (locations != null)
                {
                    LoadTempItems(_searchText);
                    if (tempItems != null && tempItems.Any())
                        localLocations = new ObservableCollection<ItemLocation>(tempItems);
                }
                return localLocations;
            }
        }

        private Command _searchCommand;
        List<ItemLocation> locations;
        bool isBusy = false;
        private bool _isRefreshing = false;

        Command _refreshCommand;

        string _searchText;

        string title = string.Empty;

        public ICommand SearchCommand
        {
            get
            {
                // A new Command is built on every read of this property; it can always execute.
                _searchCommand = new Command(DoSearchCommand, CanExecuteSearchCommand);
                return _searchCommand;
            }
        }
        private void DoSearchCommand()
        {
            DoSearch();
        }

        private bool CanExecuteSearchCommand()
        {
            return true;
        }

        public List<ItemLocation> Locations
        {
            get
            {
                return locations;
            }
            set
            {
                locations = value;
                OnPropertyChanged("Locations");
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        public Command RefreshCommand { get { return _refreshCommand; } }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Notifies only on a real change. Setting SearchText alone does not filter; the
                // search runs only when SearchCommand executes.
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged("SearchText");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
