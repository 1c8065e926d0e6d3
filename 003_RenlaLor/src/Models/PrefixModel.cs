/*
 * A bindable holder for one display string, PrefixDisplay, whose setter raises PropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenlaLor.Models
{
	class PrefixModel : INotifyPropertyChanged
	{
		public PrefixModel()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills in the calling member's name when none is passed. The setter
		/// passes nameof explicitly, which gives the same name.
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		private string _prefixDisplay;
		public string PrefixDisplay
		{
			get => _prefixDisplay;
			set
			{
				_prefixDisplay = value;
				OnPropertyChanged(nameof(PrefixDisplay));
			}
		}
	}
}
