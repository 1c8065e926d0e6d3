/*
 * Exposes the settings screen's values as bindable properties. On construction it copies the
 * scan-sound, auto-query and dark-mode flags from GlobalSettings. The setters below only store the
 * value and raise PropertyChanged; none of them writes back to GlobalSettings. ConfigurePower
 * pushes the reader power configuration through rfidModel.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Serilog;
using FreshMvvm;
using Xamarin.Forms;
using RenlaLor.Helpers;

namespace RenlaLor.ViewModels
{
    public class SettingsViewModel : TC20BaseViewModel, INotifyPropertyChanged
    {
        public SettingsViewModel()
        {
            Title = "Settings";

            ScanSound = GlobalSettings.ScanSound;
            AutoQuery = GlobalSettings.AutoQuery;
            DarkMode = GlobalSettings.DarkMode;
        }

        /// <summary>
        /// Does nothing when the reader is not connected, so it can be called safely before a
        /// connection exists.
        /// </summary>
        public void ConfigurePower()
        {
            if (rfidModel.isConnected)
            {
                rfidModel.ConfigureReaderPower();
            }
        }

        string _title = string.Empty;
        /// <summary>
        /// Unlike SearchText-style setters, these raise PropertyChanged on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        string fromPage = string.Empty;
        public string FromPage
        {
            get { return fromPage; }
            set
            {
                fromPage = value;
                OnPropertyChanged("FromPage");
            }
        }

        string fromPageName = string.Empty;
        public string FromPageName
        {
            get { return fromPageName; }
            set
            {
                fromPageName = value;
                OnPropertyChanged("FromPageName");
            }
        }

        bool autoQuery = false;
        public bool AutoQuery
        {
            get { return autoQuery; }
            set
            {
                autoQuery = value;
                OnPropertyChanged("AutoQuery");
            }
        }

        bool scanSound = false;
        public bool ScanSound
        {
            get { return scanSound; }
            set
            {
                scanSound = value;
                OnPropertyChanged("ScanSound");
            }
        }


        /// <summary>
        /// Starts false but is overwritten in the constructor with GlobalSettings.DarkMode.
        /// </summary>
        bool darkMode = false;
        public bool DarkMode
        {
            get { return darkMode; }
            set
            {
                darkMode = value;
                OnPropertyChanged("DarkMode");
            }
        }
    }
}
