/*
 * A bindable record for a storage bin: company, region, warehouse, zone, bin code, tag,
 * description, a parent reference and two flags. Each setter stores its value and then raises
 * PropertyChanged with that property's name, even when the value is unchanged. The class has
 * sqlite-net key attributes but no Table attribute, so sqlite-net maps it under the class name.
 * Apart from Zone, its fields match ItemAisleBin.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SQLite;

namespace RenlaLor.Models
{
	public class ItemStorageBin : INotifyPropertyChanged
	{
		private int _id;
		private int companyId;
		private string region;
		private string warehouse;
		private string zone;
		private string code = string.Empty;
		private string epcTag = string.Empty;
		private string description = string.Empty;
		/// <summary>
		/// parent starts null, like region, warehouse and zone, while code, epcTag and description
		/// start as empty strings.
		/// </summary>
		private string parent;
		private bool isActive;
		private bool isParent;

		/// <summary>
		/// sqlite-net fills this auto-increment key when the row is inserted.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id 	// BinID
		{
			get => _id;
			set
			{
				_id = value;
				OnPropertyChanged(nameof(Id));
			}
		}

		public int CompanyId
		{
			get => this.companyId;
			set
			{
				this.companyId = value;
				OnPropertyChanged(nameof(CompanyId));
			}
		}

		public string Region
		{
			get => this.region;
			set
			{
				this.region = value;
				OnPropertyChanged(nameof(Region));
			}
		}

		public string Warehouse
		{
			get => this.warehouse;
			set
			{
				this.warehouse = value;
				OnPropertyChanged(nameof(Warehouse));
			}
		}

		/// <summary>
		/// Zone is the one field this type has beyond ItemAisleBin.
		/// </summary>
		public string Zone
		{
			get => this.zone;
			set
			{
				this.zone = value;
				OnPropertyChanged(nameof(Zone));
			}
		}

		//BinCode
		public string Code
		{
			get => this.code;
			set
			{
				this.code = value;
				OnPropertyChanged(nameof(Code));
			}
		}

		public string EpcTag
		{
			get => this.epcTag;
			set
			{
				this.epcTag = value;
				OnPropertyChanged(nameof(EpcTag));
			}
		}

		public string Description
		{
			get => this.description;
			set
			{
				this.description = value;
				OnPropertyChanged(nameof(Description));
			}
		}
		public string Parent
		{
			get => this.parent;
			set
			{
				this.parent = value;
				OnPropertyChanged(nameof(Parent));
			}
		}

		public bool IsActive
		{
			get => this.isActive;
			set
			{
				this.isActive = value;
				OnPropertyChanged(nameof(IsActive));
			}
		}

		public bool IsParent
		{
			get => this.isParent;
			set
			{
				this.isParent = value;
				OnPropertyChanged(nameof(IsParent));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			// Raising is skipped when nothing has subscribed.
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
