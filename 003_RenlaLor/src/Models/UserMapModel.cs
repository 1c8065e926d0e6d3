/*
 * A bindable sqlite-net row linking a username to a location within a company. Each setter stores
 * its value and then raises PropertyChanged. nameof(this.X) yields the plain property name, and
 * there is no check for an unchanged value. With no Table attribute, sqlite-net names the table
 * after the class.
 */
using System.ComponentModel;
using SQLite;

namespace RenlaLor.Models
{
	public class UserMapModel : INotifyPropertyChanged
	{
		private int _id;
		private int companyId;
		private string username;
		/// <summary>
		/// location starts empty while username starts null, so a fresh instance reads Location as
		/// "" but Username as null.
		/// </summary>
		private string location = string.Empty;

		[PrimaryKey, AutoIncrement]
		public int Id
		{
			get => this._id;

			set
			{
				this._id = value;
				OnPropertyChanged(nameof(this.Id));
			}
		}

		public int CompanyId
		{
			get => this.companyId;

			set
			{
				this.companyId = value;
				OnPropertyChanged(nameof(this.CompanyId));
			}
		}

		public string Username
		{
			get => this.username;

			set
			{
				this.username = value;
				OnPropertyChanged(nameof(this.Username));
			}
		}

		public string Location
		{
			get => this.location;

			set
			{
				this.location = value;
				OnPropertyChanged(nameof(this.Location));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
