/*
 * A menu entry holding an id, title, icon, target Type and text colour.
 */
using Xamarin.Forms;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace RenlaLor.Models
{
	public class MainMenuModel : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Id, Title, Icon and TargetType are plain auto-properties that raise no PropertyChanged.
		/// Only TextColor notifies, so it is the one value a bound view follows after the first
		/// read.
		/// </summary>
		public int Id { get; set; }

		public string Title { get; set; }

		public string Icon { get; set; }

		public Type TargetType { get; set; }

		private Color _textColor;
		public Color TextColor
		{
			get { return _textColor; }
			set
			{
				_textColor = value;
				OnPropertyChanged(nameof(TextColor));
			}
		}
	}
}
