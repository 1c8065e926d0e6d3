/*
 * Fills AllItems from the shared reader model's available readers and marks the one it is
 * connected to. Selecting a row connects that reader and moves the mark to it.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using RenlaLor.Models;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// Lists the RFID readers the handheld can reach and connects the one the user picks.
    /// </summary>
    public class ReaderListViewModel : TC20BaseViewModel
    {
        public ObservableCollection<ReaderItem> AllItems { get; } = new ObservableCollection<ReaderItem>();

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

        public bool ReaderListVisible => AllItems.Count > 0;
        public bool ReaderListEmpty => AllItems.Count == 0;

        public ReaderListViewModel()
        {
            // The list is filled once here; UpdateReaderList must be called again to see readers
            // found later.
            UpdateReaderList();
        }

        public void UpdateReaderList()
        {
            AllItems.Clear();
            var readers = rfidModel.GetAvailableReaders();
            for (int i = 0; i < readers.Count; i++)
            {
                // Index is the reader's position in GetAvailableReaders; ItemSelected uses it to
                // fetch the same device again from a new call.
                AllItems.Add(new ReaderItem
                {
                    Index = i,
                    DeviceNumber = (i + 1).ToString(),
                    DeviceModel = readers[i].Name,
                    DeviceSerialNumber = readers[i].Serial,
                    IsSelected = rfidModel.isConnected && rfidModel.rfidReader == readers[i].RFIDReader
                });
            }
            // The two visibility properties depend on AllItems' count, so they are raised after
            // each rebuild.
            OnPropertyChanged("ReaderListVisible");
            OnPropertyChanged("ReaderListEmpty");
        }

        /// <summary>
        /// Connects the tapped reader on a worker thread, then marks it as the selected one.
        /// </summary>
        public async Task ItemSelected(object item)
        {
            var selected = (ReaderItem)item;
            var device = rfidModel.GetAvailableReaders()[selected.Index];
            // Connect runs on a worker thread so the page is not blocked while the reader
            // connects.
            await Task.Run(() => rfidModel.Connect(device));
            // The tapped row is marked only if the connection succeeded; every other row is
            // cleared.
            foreach (var reader in AllItems)
                reader.IsSelected = reader == selected && rfidModel.isConnected;
        }
    }
}
