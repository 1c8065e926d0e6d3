/*
 * An observable collection of T that also exposes a read-only Key of type S.
 */
using System.Collections.ObjectModel;

namespace RenlaLor.Models
{
	public class ObservableGroupCollection<S, T> : ObservableCollection<T>
	{
		private readonly S _key;
		public S Key
		{
			get { return _key; }
		}
	}
}
