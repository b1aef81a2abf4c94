/*
 * Defines a qualification type with a code, a name, an optional expiration interval,
 * classification flags and linked activities and asset type categories. The constructor starts
 * both collections empty. Validate requires a code and a name and rejects a negative expiration
 * quantity, throwing a ValidationException at the first failure. AddMapping maps ExpirationPeriod
 * as an owned type and applies a SQLite-only conversion to its ID.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Represents a qualification type
    /// </summary>
    [JSViewModel]
    [Display(nameof(QualificationType), typeof(LocalizedText))]
    [CollectionDisplay("QualificationTypes", typeof(LocalizedText))]
    public class QualificationType : DbEntity, IValidatableEntity
    {
        /// <summary>
        /// Both collections start empty rather than null, so new instances can be added to without
        /// a null check.
        /// </summary>
        public QualificationType()
        {
            this.Activities = [];
            this.AssetTypeCategories = [];
        }

        /// <summary>
        /// Gets or sets the code
        /// </summary>
        [Display("QualificationType_Code", typeof(LocalizedText))]
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the name
        /// </summary>
        [Display("QualificationType_Name", typeof(LocalizedText))]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the expiration period
        /// </summary>
        [Display("QualificationType_ExpirationPeriod", typeof(LocalizedText))]
        public DateTimeInterval ExpirationPeriod { get; set; }

        /// <summary>
        /// Gets or sets whether this type is required for all issue
        /// </summary>
        [Display("QualificationType_IsRequiredForAllIssue", typeof(LocalizedText))]
        public bool IsRequiredForAllIssue { get; set; }

        /// <summary>
        /// Gets or sets whether this type is classified
        /// </summary>
        [Display("QualificationType_IsClassified", typeof(LocalizedText))]
        public bool? IsClassified { get; set; }

        /// <summary>
        /// Gets or sets the worker type
        /// </summary>
        [Display("QualificationType_WorkerType", typeof(LocalizedText))]
        public WorkerType? WorkerType { get; set; }

        // Navigation properties
        [JsonIgnore]
        [Display("QualificationType_Activities", typeof(LocalizedText))]
        public virtual ICollection<Activity> Activities { get; set; }

        /// <summary>
        /// Gets or sets the period type
        /// </summary>
        [Display("QualificationType_PeriodType", typeof(LocalizedText))]
        public QualificationPeriodType PeriodType { get; set; }

        [JsonIgnore]
        [Display("QualificationType_AssetTypeCategories", typeof(LocalizedText))]
        public virtual ICollection<AssetTypeCategoryQualificationTypeRelationship> AssetTypeCategories { get; set; }

        /// <summary>
        /// A null code gives an empty string rather than null.
        /// </summary>
        public override string ToString()
        {
            return this.Code ?? "";
        }

        /// <summary>
        /// The checks run in order, and the first failure throws, so a missing code hides a missing
        /// name.
        /// </summary>
        public void Validate()
        {
            // Whitespace-only text counts as missing for both the code and the name.
            if (string.IsNullOrWhiteSpace(Code))
            {
                throw new ValidationException(LocalizedText.QualificationType_Exception_CodeRequired);
            }
            if (string.IsNullOrWhiteSpace(Name))
            {
                throw new ValidationException(LocalizedText.QualificationType_Exception_NameRequired);
            }
            // A missing period passes, and so does a quantity of zero. Only a negative quantity is
            // rejected; for example, a quantity of -1 throws.
            if (ExpirationPeriod != null && ExpirationPeriod?.Quantity < 0)
            {
                throw new ValidationException(LocalizedText.QualificationType_Exception_ExpirationPeriodOutOfRange);
            }
        }

        /// <summary>
        /// The context is consulted only to detect the provider, and the builder is returned for
        /// further configuration.
        /// </summary>
        public static EntityTypeBuilder<QualificationType> AddMapping(DbContext dbContext, ModelBuilder modelBuilder)
        {
            EntityTypeBuilder<QualificationType> entityTypeBuilder = modelBuilder.Entity<QualificationType>();

            // Under SQLite the owned period's ID is required and stored as bytes through
            // GuidToBytesConverter; other providers use the default mapping.
            entityTypeBuilder.OwnsOne(m => m.ExpirationPeriod, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property(m => m.ID)
                        .IsRequired()
                        .HasConversion<Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter>();
                }
            });

            return entityTypeBuilder;
        }
    }
}
