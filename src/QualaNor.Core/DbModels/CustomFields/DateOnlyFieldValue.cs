/*
 * Holds one date-only custom field value in a private nullable property mapped to the
 * DateOnlyValue column, with the public Value forwarding to it. Validate rejects a missing value
 * when the definition is required. AddMapping takes the DbContext so it can choose a mapping for
 * the database provider. IsValueEqualTo_Internal treats two empty values as equal.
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
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.EntityFrameworkCore;
using Sylenix.EntityFrameworkCore.ValueConverters;

namespace QualaNor.Core.DbModels.CustomFields
{
    [JSViewModel]
    public class DateOnlyFieldValue : CustomFieldValue
    {
        private DateOnly? value { get; set; }

        [NotMapped]
        [Description(nameof(LocalizedText.DateOnlyFieldValue_Value_Description), typeof(LocalizedText))]
        public DateOnly? Value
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
                if (!Value.HasValue)
                {
                    throw new ValidationException(string.Format(LocalizedText.DateOnlyFieldValue_Exception_ValueRequired, CustomFieldDefinition.Name));
                }
            }
        }

        public static EntityTypeBuilder<DateOnlyFieldValue> AddMapping(DbContext dbContext, ModelBuilder modelBuilder)
        {
            var parquetResult = modelBuilder.Entity<DateOnlyFieldValue>();

            var dateOnlyValueProperty = parquetResult
                .Property(m => m.value)
                    .HasColumnName("DateOnlyValue");

            // Only on SQL Server is the DateOnly stored as a nullable DateTime in a column of type
            // date; other providers keep their default mapping for DateOnly.
            if (dbContext.Database.IsSqlServer())
            {
                dateOnlyValueProperty
                    .HasConversion<DateTime?>(new NullableDateOnlyConverter())
                    .HasColumnType("date");
            }

            return parquetResult;
        }

        protected override bool IsValueEqualTo_Internal(CustomFieldValue compareTo)
        {
            var left = this.Value;
            var right = ((DateOnlyFieldValue)compareTo).Value;

            // If one side is set and the other is null, the values differ.
            if (left.HasValue != right.HasValue)
            {
                return false;
            }

            // HasValue matched above, so here both values are null, and two empty dates count as
            // equal.
            if (!left.HasValue)
            {
                return true;
            }

            // Both values are set, so the dates themselves decide the result.
            return left.GetValueOrDefault() == right.GetValueOrDefault();
        }
    }
}
