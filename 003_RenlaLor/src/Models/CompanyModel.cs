/*
 * Stores one row of the Company table: identity, contact details and two postal address sets, the
 * plain fields for billing and the fields suffixed 2 for shipping. BillingAddress and
 * ShippingAddress have no setter and are rebuilt from their five fields on every read. Customers
 * and Suppliers are child lists that SQLiteNetExtensions reads, inserts and deletes together with
 * the company, and both start as empty lists rather than null.
 */
using System;
using System.Collections.Generic;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RenlaLor.Models
{
	[Table("Company")]
	public class CompanyModel
	{
		[PrimaryKey, AutoIncrement]
		public int CompId { get; set; }

		public string AccountNumber { get; set; }

		public string Name { get; set; }

		public string RegistrationNumber { get; set; }

		public string PhoneNumber { get; set; }

		public string FaxNumber { get; set; }

		public string Address { get; set; }

		public string Postcode { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string Country { get; set; }

		public string BillingAddress
		{
			get { return GetBillingAddress(); }
		}
		public string Address2 { get; set; }

		public string Postcode2 { get; set; }

		public string City2 { get; set; }

		public string State2 { get; set; }

		public string Country2 { get; set; }

		public string ShippingAddress
		{
			get { return GetShippingAddress(); }
		}

		public string EmailAddress { get; set; }

		private string GetBillingAddress()
		{
			// Yields an empty string unless all five parts are non-empty. For example, Address A,
			// Postcode P, City C, State S and Country N give "A, P C, S, N.", with only a space
			// between postcode and city.
			return (string.IsNullOrEmpty(this.Address) || string.IsNullOrEmpty(this.Postcode) || string.IsNullOrEmpty(this.City) || string.IsNullOrEmpty(this.State) || string.IsNullOrEmpty(this.Country)) ? string.Empty : (this.Address + ", " + this.Postcode + " " + this.City + ", " + this.State + ", " + this.Country + ".");
		}

		private string GetShippingAddress()
		{
			// Applies the same all-or-nothing rule and format to the shipping fields.
			return (string.IsNullOrEmpty(this.Address2) || string.IsNullOrEmpty(this.Postcode2) || string.IsNullOrEmpty(this.City2) || string.IsNullOrEmpty(this.State2) || string.IsNullOrEmpty(this.Country2)) ? string.Empty : (this.Address2 + ", " + this.Postcode2 + " " + this.City2 + ", " + this.State2 + ", " + this.Country2 + ".");
		}


		//Model to Model relationship
		[ForeignKey(typeof(Customer))]
		public int CustId { get; set; }

		public int CompanyId { get; set; }

		//One to Many relationship
		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<Customer> Customers { get; set; } = new List<Customer>();

		//One to Many relationship
		[OneToMany(CascadeOperations = CascadeOperation.All)]
		public List<Supplier> Suppliers { get; set; } = new List<Supplier>();
	}
}
