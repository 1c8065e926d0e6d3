/*
 * View model for a bin-location picker, exposing bindable state to a Xamarin.Forms view. It holds
 * the list of JSON locations, a type string, a title, and busy, refreshing and search-text values.
 * Each bound property's setter stores its value and then calls OnPropertyChanged, so the view
 * rereads it. The constructor fills the list, type and title, and subscribes to UpdateMessage
 * through a FormsMessenger.
 */
using FreshMvvm;
using Xamarin.Forms;
using JsonDataClass;
using System;
using RenlaLor.Models;
using RenlaLor.Services;
using Rg.Plugins.Popup.Services;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;



namespace RenlaLor.ViewModels
{
    public class StoreBinLocationViewModel : INotifyPropertyChanged
    {
        public string Warehouse = string.Empty;
        public  bool BatchOps;

        private List<ItemStorageBin> selectedBins;
        private List<ItemStorageBin> tempItems;

        private List<JsonLocation> bins;
        private bool isBusy;
        private string title = string.Empty;
        private bool _isRefreshing;
        private Command _refreshCommand;
        private string _searchText;
        private Command _searchCommand;


        public string Type { get; set; }

        /// <summary>
        /// Bins and Title are set through their properties, so each assignment raises
        /// PropertyChanged for that name.
        /// </summary>
        public StoreBinLocationViewModel(List<JsonLocation> bin, string type)
        {
            Bins = bin;
            Type = type;
            Title = "Select Bin Location";
            FormsMessenger m = new FormsMessenger();
            m.Subscribe<UpdateMessage>(this, DataUpdated);


        }

        private void DataUpdated(object sender, UpdateMessage message)
        {
            if (message.Refresh)
            {

            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same list is
        /// assigned again.
        /// </summary>
        public List<JsonLocation> Bins
        {
            get { return bins; }
            set
            {
                bins = value;
                OnPropertyChanged();
            }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                OnPropertyChanged();
            }
        }


        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged();
            }
        }

        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged();
            }
        }

        public Command RefreshCommand => _refreshCommand;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Raises PropertyChanged only when the text actually changes, so setting "A" while
                // it is already "A" notifies nothing.
                if (_searchText != value)
                {
                    _searchText = value;
                    OnPropertyChanged();
                }
            }
        }

        //CanExecute for search command
        bool CanExecuteSearchCommand()
        {
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so the Bins setter reports "Bins"
        /// without passing it.
        /// </summary>
        protected virtual void OnPropertyChanged(
            [CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler changed = PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
