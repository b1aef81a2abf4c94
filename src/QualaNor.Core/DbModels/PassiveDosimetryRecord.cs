/*
 * Stores one passive dosimetry issue for a user, with up to five body-site TLD assignments that
 * Entity Framework Core maps as owned types of the record. Validate enforces the record's rules in
 * a fixed order and throws a ValidationException with a localized message at the first rule that
 * fails. AddMapping registers the entity with the model builder and configures each owned
 * assignment. Under SQLite it also makes each assignment's ID required and stores it as bytes.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Linq;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// Represents a passive dosimetry record
    /// </summary>
    [JSViewModel]
    [Display(nameof(PassiveDosimetryRecord), typeof(LocalizedText))]
    [CollectionDisplay("PassiveDosimetryRecords", typeof(LocalizedText))]
    public class PassiveDosimetryRecord : DbEntity, IValidatableEntity
    {
        // Navigation properties
        [JsonIgnore]
        [Display("PassiveDosimetryRecord_User", typeof(LocalizedText))]
        public virtual User User { get; set; }
        /// <summary>
        /// Gets or sets the user
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Gets or sets the issue number
        /// </summary>
        [Display("PassiveDosimetryRecord_IssueNumber", typeof(LocalizedText))]
        public int IssueNumber { get; set; }

        /// <summary>
        /// Gets or sets the issue period
        /// </summary>
        [Display("PassiveDosimetryRecord_IssuePeriod", typeof(LocalizedText))]
        public DateOnly IssuePeriod { get; set; }

        /// <summary>
        /// Gets or sets the date issued
        /// </summary>
        [Display("PassiveDosimetryRecord_DateIssued", typeof(LocalizedText))]
        public DateOnly DateIssued { get; set; }

        /// <summary>
        /// Gets or sets the date returned
        /// </summary>
        [Display("PassiveDosimetryRecord_DateReturned", typeof(LocalizedText))]
        public DateOnly? DateReturned { get; set; }

        /// <summary>
        /// Gets or sets whether this record is considered legal
        /// </summary>
        [Display("PassiveDosimetryRecord_IsLegal", typeof(LocalizedText))]
        public bool IsLegal { get; set; }

        /// <summary>
        /// Gets or sets the irradiation investigation
        /// </summary>
        [Display("PassiveDosimetryRecord_IrrInvestigation", typeof(LocalizedText))]
        public string IrrInvestigation { get; set; }

        /// <summary>
        /// Gets or sets the head TLD assignment
        /// </summary>
        [Display("PassiveDosimetryRecord_HeadTldAssignment", typeof(LocalizedText))]
        public TldAssignment HeadTldAssignment { get; set; }

        /// <summary>
        /// Gets or sets the right arm TLD assignment
        /// </summary>
        [Display("PassiveDosimetryRecord_RightArmTldAssignment", typeof(LocalizedText))]
        public TldAssignment RightArmTldAssignment { get; set; }

        /// <summary>
        /// Gets or sets the left arm TLD assignment
        /// </summary>
        [Display("PassiveDosimetryRecord_LeftArmTldAssignment", typeof(LocalizedText))]
        public TldAssignment LeftArmTldAssignment { get; set; }

        /// <summary>
        /// Gets or sets the right leg TLD assignment
        /// </summary>
        [Display("PassiveDosimetryRecord_RightLegTldAssignment", typeof(LocalizedText))]
        public TldAssignment RightLegTldAssignment { get; set; }

        /// <summary>
        /// Gets or sets the left leg TLD assignment
        /// </summary>
        [Display("PassiveDosimetryRecord_LeftLegTldAssignment", typeof(LocalizedText))]
        public TldAssignment LeftLegTldAssignment { get; set; }

        /// <summary>
        /// User is a navigation property and may not be loaded; a null User interpolates as empty
        /// text, leaving just the period followed by a colon.
        /// </summary>
        public override string ToString()
        {
            return $"{IssuePeriod}: {this.User}";
        }

        /// <summary>
        /// The checks run in order and stop at the first failure, so only one problem is ever
        /// reported. The order is user, issue number, issue date, return date, issue period, then
        /// the rules on the assignments.
        /// </summary>
        public void Validate()
        {
            // Guid.Empty is the default value of an unset Guid, so it is treated as a missing
            // user.
            if (UserId == Guid.Empty)
            {
                throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_UserIsRequired);
            }

            // Zero, which is also the default for an unset int, fails along with negative numbers.
            if (IssueNumber <= 0)
            {
                throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_IssueNumberMustBePositive);
            }

            // DateOnly.MinValue is the default of an unset DateOnly, so it counts as missing.
            if (DateIssued == DateOnly.MinValue)
            {
                throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_DateIssuedIsRequired);
            }

            // The return date is optional, and a return on the same day as the issue passes,
            // because only a strictly earlier date is rejected.
            if (DateReturned.HasValue && DateReturned.Value < DateIssued)
            {
                throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_DateReturnedCannotBeBeforeDateIssued);
            }

            if (IssuePeriod == DateOnly.MinValue)
            {
                throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_IssuePeriodIsRequired);
            }

            // The five slots are collected so every rule applies to each body site alike; any slot
            // may be null.
            TldAssignment[] assignments =
            {
                this.HeadTldAssignment,
                this.RightArmTldAssignment,
                this.LeftArmTldAssignment,
                this.RightLegTldAssignment,
                this.LeftLegTldAssignment
            };

            // This is a lazy query that skips empty slots and assignments with no asset. It is
            // enumerated again by Any and by GroupBy.
            var assetIds = assignments
                .Where(m => m != null && m.AssetId != null)
                .Select(m => m.AssetId);

            if (assetIds.Any())
            {
                // Asset IDs are grouped using their type's default equality. For example, if the
                // head and left arm slots hold the same asset, that group has a count of 2 and
                // validation fails.
                var dupeIds = assetIds
                    .GroupBy(m => m)
                    .Where(g => g.Count() > 1);
                if (dupeIds.Any())
                {
                    throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_AssetIdsMustBeUnique);
                }
            }

            // A recorded dose requires an asset ID. An assignment with no dose is not checked
            // here.
            foreach (var assignment in assignments)
            {
                if (assignment is not null)
                {
                    if (assignment.Dose is not null)
                    {
                        if (assignment.AssetId is null)
                        {
                            throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_AssignmentDoseRequiresAssetId);
                        }
                    }
                }
            }

            // This loop runs after the asset check, so a dose of 0 with no asset reports the
            // missing asset first. A null dose means no dose was recorded; only zero or negative
            // values fail.
            foreach (var assignment in assignments)
            {
                if (assignment is not null && assignment.Dose is not null && assignment.Dose <= 0)
                {
                    throw new ValidationException(LocalizedText.PassiveDosimetryRecord_Exception_AssignmentDoseMustBePositive);
                }
            }
        }

        /// <summary>
        /// The context is used only to detect the database provider. The builder is returned so the
        /// caller can add further configuration.
        /// </summary>
        public static EntityTypeBuilder<PassiveDosimetryRecord> AddMapping(DbContext dbContext, ModelBuilder modelBuilder)
        {
            EntityTypeBuilder<PassiveDosimetryRecord> entityTypeBuilder = modelBuilder.Entity<PassiveDosimetryRecord>();

            // Each assignment is mapped as an owned type of the record. Under SQLite its ID is
            // made required and converted with GuidToBytesConverter; other providers keep the
            // default mapping.
            entityTypeBuilder.OwnsOne(m => m.HeadTldAssignment, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property(m => m.ID)
                        .IsRequired()
                        .HasConversion<Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter>();
                }
            });
            entityTypeBuilder.OwnsOne(m => m.RightArmTldAssignment, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property(m => m.ID)
                        .IsRequired()
                        .HasConversion<Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter>();
                }
            });
            entityTypeBuilder.OwnsOne(m => m.RightLegTldAssignment, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property(m => m.ID)
                        .IsRequired()
                        .HasConversion<Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter>();
                }
            });
            entityTypeBuilder.OwnsOne(m => m.LeftArmTldAssignment, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property(m => m.ID)
                        .IsRequired()
                        .HasConversion<Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter>();
                }
            });
            // Each body site has its own identical block, so adding a slot means adding a block
            // here and an entry in Validate's array.
            entityTypeBuilder.OwnsOne(m => m.LeftLegTldAssignment, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property(m => m.ID)
                        .IsRequired()
                        .HasConversion<Microsoft.EntityFrameworkCore.Storage.ValueConversion.GuidToBytesConverter>();
                }
            });

            // The builder is returned after all five owned types are configured.
            return entityTypeBuilder;
        }
    }
}
