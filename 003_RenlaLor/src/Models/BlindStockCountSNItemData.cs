/*
 * Stores one row of the BlindStockCountSNItems SQLite table: a serial-numbered item with its
 * company, location, warehouse, aisle and bin codes, item code, unit, quantity and three status
 * flags. Every property follows the same pattern. A private field holds the value, and the setter
 * writes it and then raises PropertyChanged with the property's own name. A view bound to an
 * instance and sqlite-net reading or writing it therefore work on the same object. Setters do not
 * compare old and new values, so listeners get an event on every assignment, even when the same
 * value is written again.
 */
using System.ComponentModel;
using SQLite;

namespace RenlaLor.Models
{
	[Table("BlindStockCountSNItems")]
	public class BlindStockCountSNItemData : INotifyPropertyChanged
	{
		private int _id;
		private int companyId;
		/// <summary>
		/// location and warehouse start as null, while every other string field below starts empty,
		/// so code reading a fresh instance must allow for null here only.
		/// </summary>
		private string location;
		private string warehouse;
		private string serialNo = string.Empty;
		private string epcNo = string.Empty;
		private string orderNo = string.Empty;
		private string sLoc = string.Empty;
		private string aisleCode = string.Empty;
		private string aisleBinCode = string.Empty;
		private string desc = string.Empty;
		private string itemCode = string.Empty;
		private string uom = string.Empty;
		private decimal qty;
		private bool isActive;
		private bool inOutlet;
		private bool isSold;

		/// <summary>
		/// sqlite-net treats Id as the table key and fills it with the generated auto-increment
		/// value when the row is inserted.
		/// </summary>
		[PrimaryKey, AutoIncrement]
		public int Id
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

		public string Location
		{
			get => this.location;
			set
			{
				this.location = value;
				OnPropertyChanged(nameof(Location));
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

		//SerialNumber
		public string SerialNo
		{
			get => this.serialNo;
			set
			{
				this.serialNo = value;
				OnPropertyChanged(nameof(SerialNo));
			}
		}

		public string EpcNo
		{
			get => this.epcNo;
			set
			{
				this.epcNo = value;
				OnPropertyChanged(nameof(EpcNo));
			}
		}

		public string OrderNo
		{
			get => this.orderNo;
			set
			{
				this.orderNo = value;
				OnPropertyChanged(nameof(OrderNo));
			}
		}

		public string SLoc
		{
			get => this.sLoc;
			set
			{
				this.sLoc = value;
				OnPropertyChanged(nameof(SLoc));
			}
		}

		public string AisleCode
		{
			get => this.aisleCode;
			set
			{
				this.aisleCode = value;
				OnPropertyChanged(nameof(AisleCode));
			}
		}



		//BinCode
		public string AisleBinCode
		{
			get => this.aisleBinCode;
			set
			{
				this.aisleBinCode = value;
				OnPropertyChanged(nameof(AisleBinCode));
			}
		}

		public string Desc
		{
			get => this.desc;
			set
			{
				this.desc = value;
				OnPropertyChanged(nameof(Desc));
			}
		}
		public string ItemCode
		{
			get => this.itemCode;
			set
			{
				this.itemCode = value;
				OnPropertyChanged(nameof(ItemCode));
			}
		}

		public string UOM
		{
			get => this.uom;
			set
			{
				this.uom = value;
				OnPropertyChanged(nameof(UOM));
			}
		}

		public decimal Qty
		{
			get => this.qty;
			set
			{
				this.qty = value;
				OnPropertyChanged(nameof(Qty));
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

		public bool InOutlet
		{
			get => this.inOutlet;
			set
			{
				this.inOutlet = value;
				OnPropertyChanged(nameof(InOutlet));
			}
		}

		public bool IsSold
		{
			get => this.isSold;
			set
			{
				this.isSold = value;
				OnPropertyChanged(nameof(IsSold));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			// The null-conditional call makes raising a no-op when nothing has subscribed. Each
			// setter passes its name through nameof, so the event name follows the property if it
			// is renamed.
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
