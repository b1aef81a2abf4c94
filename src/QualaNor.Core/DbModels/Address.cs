/*
 * Postal address entity whose street lines are kept in one delimited column and exposed as an
 * array.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Observable.Models;


namespace QualaNor.Core.DbModels
{
	[Table("Addresses")]
    [JSViewModel]
    public class Address : DbEntity
    {
        const char streetDelimiter = '|';

        private string street { get; set; }

        /// <summary>
        /// Split on read and joined on write with '|': ["1 Main St", "Apt 2"] is stored as "1 Main
        /// St|Apt 2". A line that itself contains '|' comes back as two lines.
        /// </summary>
        [NotMapped]
        public string[] Street
        {
            get 
            {
                if (this.street != null)
                    return this.street.Split(streetDelimiter);
                return null;
            }
            set { this.street = value == null ? null : string.Join(streetDelimiter.ToString(), value); }
        }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }

        /// <summary>
        /// Needed because the stored value is a private property, which is mapped to the Street
        /// column here.
        /// </summary>
        public static EntityTypeBuilder<Address> AddMapping(ModelBuilder modelBuilder)
        {
            var builder = modelBuilder.Entity<Address>();

            builder.Property(m => m.street)
                .HasColumnName("Street");

            return builder;
        }
    }
}
