/*
 * A transaction header: when it happened, was updated and synced, total quantity, operation, user,
 * company, GPS position and the scanned items. It has no Table attribute, so sqlite-net names its
 * table after the class.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using System.Collections.Generic;

namespace RenlaLor.Models
{
	public class TransactionModel
	{

		[PrimaryKey, AutoIncrement]
		public int TransactionId { get; set; }

		/// <summary>
		/// TransactedDate is stamped with local time when the object is built. UpdatedDate and
		/// SyncDate stay at DateTime.MinValue until set.
		/// </summary>
		public DateTime TransactedDate { get; set; } = DateTime.Now;
		public DateTime UpdatedDate { get; set; }
		public DateTime SyncDate { get; set; }

		public int TotalQty { get; set; }

		public int? CaseId { get; set; }
		public int? ReasonId { get; set; }
		public int? NoteId { get; set; }

		public string Remarks { get; set; }
		public string supplier { get; set; }
		public string LocationCode { get; set; }

		public string ApiKey { get; set; }
		public string Operation { get; set; }

		public string Username { get; set; }

		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<ItemSerial> ScannedItems { get; set; }

		public int CompanyId { get; set; }

		public bool SyncDone { get; set; }

		//GPS

		public decimal Longitude { get; set; }
		public decimal Latitude { get; set; }

		/// <summary>
		/// Starting ScannedItems as an empty list lets callers add items without a null check.
		/// SQLiteNetExtensions cascades every operation to them.
		/// </summary>
		public TransactionModel()
		{
			this.ScannedItems = new List<ItemSerial>();
		}
	}
}
