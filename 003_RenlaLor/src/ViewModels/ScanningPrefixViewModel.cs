/*
 * Edits the semicolon-separated prefix setting through a bindable list. The constructor parses the
 * setting into AllPrefix, and AddPrefix and RemovePrefix update the list and rewrite the setting
 * so both stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using RenlaLor.Helpers;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    class ScanningPrefixViewModel : TC20BaseViewModel
    {
        private string fromPage = string.Empty;
        private ObservableCollection<PrefixModel> _allPrefix = new ObservableCollection<PrefixModel>();

        public ScanningPrefixViewModel()
        {
            AllPrefix = new ObservableCollection<PrefixModel>();
            GetAllPrefix();
        }
        private void GetAllPrefix()
        {
            // Clearing first lets the method run again without duplicating entries.
            AllPrefix.Clear();
            var prefixes = GlobalSettings.PrefixesSerialized.Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach (var prefix in prefixes)
            {
                var prefixItem = new PrefixModel() { PrefixDisplay = prefix };
                AllPrefix.Add(prefixItem);
            }
        }
        public void AddPrefix(string newPrefix)
        {
            var prefixItem = new PrefixModel() { PrefixDisplay = newPrefix };
            // Duplicates are detected by exact display text, so a repeated prefix changes neither
            // the list nor the setting.
            if(!AllPrefix.Select(x => x.PrefixDisplay).Contains(newPrefix))
            {
                AllPrefix.Add(prefixItem);
                // With an empty setting this produces ";X"; the leading empty entry is dropped by
                // Split with RemoveEmptyEntries when the setting is read back.
                GlobalSettings.PrefixesSerialized = GlobalSettings.PrefixesSerialized + ";" + newPrefix;
            }
        }
        public void RemovePrefix(PrefixModel prefix)
        {
            AllPrefix.Remove(prefix);
            // Update mobile prefix
            GlobalSettings.PrefixesSerialized = string.Empty;
            // Rebuilds the whole setting from the remaining items: {A, B} minus A gives ";B", and
            // removing the last item leaves the setting empty.
            foreach (var item in AllPrefix)
                GlobalSettings.PrefixesSerialized = GlobalSettings.PrefixesSerialized + ";" + item.PrefixDisplay;
        }

        public string FromPage
        {
            get { return fromPage; }
            set { fromPage = value; OnPropertyChanged("FromPage"); }
        }
        public ObservableCollection<PrefixModel> AllPrefix
        {
            get { return _allPrefix; }
            set { _allPrefix = value; OnPropertyChanged("AllPrefix"); }
        }
    }
}
