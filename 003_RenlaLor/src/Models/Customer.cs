/*
 * Stores one row of the Customers table. CompId is the foreign key that SQLiteNetExtensions
 * follows to fill Company. Because the cascade is read only, loading a customer with its children
 * also reads its company.
 */
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace RenlaLor.Models
{
	[Table("Customers")]
	public class Customer
	{
		[PrimaryKey, AutoIncrement]
		public int CustId { get; set; }

		public string AccountNumber { get; set; }

		public string Name { get; set; }

		public string PhoneNumber { get; set; }

		public string EmailAddress { get; set; }

		public DateTime DateOfBirth { get; set; }

		public string JobTitle { get; set; }

		//Model to Model relationship
		[ForeignKey(typeof(CompanyModel))]
		public int CompId { get; set; }

		//Model to Model relationship
		[ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
		public CompanyModel Company { get; set; }
		public int CompanyId { get; set; }
	}
}
