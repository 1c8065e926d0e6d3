/*
 * An observable collection that can take many items at once and announce them with one reset
 * instead of one event per item.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace RenlaLor.Models
{
	public class FasterObservableCollection<T> : ObservableCollection<T>
	{
		public FasterObservableCollection()
			: base()
		{ }
		public FasterObservableCollection(IEnumerable<T> collection) : base(collection)
		{ }
		public FasterObservableCollection(List<T> list) : base(list)
		{ }

		public void AddRange(IEnumerable<T> rangeToAdd)
		{
			// Adding through Items skips the per-item notifications of the base class. A range of
			// 200 items therefore raises two property events and one Reset instead of 600 events.
			// An empty range still raises the Reset, and a null range throws at the foreach.
			foreach (var item in rangeToAdd)
				this.Items.Add(item);

			OnPropertyChanged(new PropertyChangedEventArgs("Count"));
			OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));

			// only one reset for all the changes
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
	}
}
