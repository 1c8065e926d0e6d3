/*
 * Holds the user's locations in Locations, which it fills in one of two ways. The bool constructor
 * reloads the local table from the sign-in reply. The list constructor maps a given list straight
 * into Locations without touching the table. RefreshCommand always takes the first path, so a
 * refresh on a list-built model replaces the given list with the stored sign-in locations.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using JsonDataClass;
using RenlaLor.Data;
using RenlaLor.Models;
using RenlaLor.Services;
using Xamarin.Forms;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The locations the signed-in user may work in. They come with the sign-in reply and are kept
    /// in the local ItemLocation table, which the list shows.
    /// </summary>
    public class LocationCodeViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        List<ItemLocation> locations = new List<ItemLocation>();
        ItemLocation recentLocation;
        string location;
        bool isBusy;

        /// <summary>
        /// The flag is not read. Construction loads the table at once, as a refresh would.
        /// </summary>
        public LocationCodeViewModel(bool isOutlet)
        {
            RefreshCommand = new Command(LoadLocations);
            LoadLocations();
        }

        /// <summary>
        /// The table is not written here, so the shown rows are only what the caller passed in.
        /// </summary>
        public LocationCodeViewModel(List<JsonLocation> warehouseList)
        {
            RefreshCommand = new Command(LoadLocations);
            Locations = warehouseList.Select(ToItemLocation).ToList();
        }

        public ICommand RefreshCommand { get; }

        public List<ItemLocation> Locations
        {
            get { return locations; }
            set { locations = value; OnPropertyChanged("Locations"); }
        }

        public ItemLocation RecentLocation
        {
            get { return recentLocation; }
            set { recentLocation = value; OnPropertyChanged("RecentLocation"); }
        }

        public string Location
        {
            get { return location; }
            set { location = value; OnPropertyChanged("Location"); }
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; OnPropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// Stores the locations of the sign-in reply in place of those kept before, and lists them.
        /// </summary>
        private void LoadLocations()
        {
            // IsBusy is true only while the reload runs.
            IsBusy = true;
            // The following lines all go through LocationDb, so RefreshDatabase is called first
            // when it is missing.
            if (GlobalVariables.LocationDb == null)
            {
                SyncService.RefreshDatabase();
            }
            // Purging first makes the table hold exactly the sign-in reply's locations. Without
            // it, rows from an earlier sign-in would stay.
            GlobalVariables.LocationDb.DeleteAllItemsPurge();
            GlobalVariables.LocationDb.SaveAll(GlobalVariables.LoginAuth.Locations.Select(ToItemLocation));
            // The list is read back from the table, so it shows the rows as stored rather than the
            // reply objects.
            Locations = GlobalVariables.LocationDb.GetAll().ToList();
            IsBusy = false;
        }

        /// <summary>
        /// Copies field for field, with no checks or defaults.
        /// </summary>
        private static ItemLocation ToItemLocation(JsonLocation x)
        {
            return new ItemLocation
            {
                Code = x.Code,
                WarehouseId = x.WarehouseId,
                Entity = x.Entity,
                Description = x.Description,
                LocationTypeId = x.LocationTypeId
            };
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
