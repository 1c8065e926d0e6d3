/*
 * Wraps a serial list for a page: a bindable copy of the list plus a count title.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using JsonDataClass;

namespace RenlaLor.ViewModels
{
    /// <summary>
    /// The serials a list page shows.
    /// </summary>
    public class ItemListViewModel
    {
        public ItemListViewModel(List<JsonItemSerial> serialList)
        {
            Items = new ObservableCollection<JsonItemSerial>(serialList);
            // For example, a list of 3 gives "3 serials". Later changes to serialList do not reach
            // Items, which holds a copy.
            Title = serialList.Count + " serials";
        }

        public ObservableCollection<JsonItemSerial> Items { get; }
        public string Title { get; }
    }
}
