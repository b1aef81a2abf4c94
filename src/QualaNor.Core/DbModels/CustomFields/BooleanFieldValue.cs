/*
 * Holds one boolean custom field value in a private nullable property, which AddMapping maps to
 * the BooleanValue column, while the public Value forwards to it and is left out of the mapping.
 * Validate adds a required-value rule after the base rules. Equality compares the two nullable
 * values directly.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Database;
using QualaNor.Core.Import.CsvParsing;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels.CustomFields
{
    [JSViewModel]
    public class BooleanFieldValue : CustomFieldValue
    {
        /// <summary>
        /// EF Core persists this private property; the public Value reads and writes it, so the
        /// entity keeps a single stored column.
        /// </summary>
        private Boolean? value { get; set; }

        [NotMapped]
        [Description(nameof(LocalizedText.BooleanFieldValue_Value_Description), typeof(LocalizedText))]
        public Boolean? Value
        {
            get => value;
            set => this.value = value;
        }

        [JsonIgnore]
        [NotMapped]
        public override object ObjectValue => Value;

        public override void Validate()
        {
            base.Validate();

            if (CustomFieldDefinition != null && CustomFieldDefinition.IsRequired)
            {
                // A required field rejects only a missing value; false is an accepted answer.
                if (!Value.HasValue)
                {
                    throw new ValidationException(string.Format(LocalizedText.BooleanFieldValue_Exception_ValueRequired, CustomFieldDefinition.Name));
                }
            }
        }

        public static EntityTypeBuilder<BooleanFieldValue> AddMapping(ModelBuilder modelBuilder)
        {
            var parquetResult = modelBuilder.Entity<BooleanFieldValue>();

            parquetResult
                .Property(m => m.value)
                    .HasColumnName("BooleanValue");

            return parquetResult;
        }

        protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo)
        {
            // Lifted nullable comparison: two nulls are equal, and null against false is not. The
            // cast expects the other value to be a BooleanFieldValue.
            return this.Value == ((BooleanFieldValue)compareTo).Value;
        }
    }
}
