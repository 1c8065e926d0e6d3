/*
 * Describes a supplier row in the Suppliers table, linked to its company through CompId. CompanyId
 * is a separate plain column.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace RenlaLor.Models
{
    [Table("Suppliers")]
    public class Supplier
    {
        [PrimaryKey, AutoIncrement]
        public int SuppId { get; set; }
        public string AccountNumber { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string EmailAddress { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string JobTitle { get; set; }
        [ForeignKey(typeof(CompanyModel))]
        public int CompId { get; set; }
        /// <summary>
        /// CascadeRead loads the company through CompId on GetWithChildren. Saving a supplier
        /// doesn't write the company back.
        /// </summary>
        [ManyToOne(CascadeOperations = CascadeOperation.CascadeRead)]
        public CompanyModel Company { get; set; }
        public int CompanyId { get; set; }

    }
}
