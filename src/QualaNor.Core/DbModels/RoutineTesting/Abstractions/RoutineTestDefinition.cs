/*
 * Defines the common shape of a routine test definition and its validation. Validate checks only
 * the entity's own fields. ValidateRelatedEntities uses the supplied DbContext to load navigation
 * collections, then checks that a ServiceDefinition and its MaintenanceDefinitions agree on
 * failure state and share asset types, from whichever side is being saved. Either method throws a
 * ValidationException at the first rule broken. AddMapping registers the two interval properties
 * as owned types and, on SQLite, stores their Guid ID as bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.OwnedTypes;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.Validation;
using QualaNor.Core.Database.Validation.Abstractions;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace QualaNor.Core.DbModels.RoutineTesting.Abstractions
{
    public abstract class RoutineTestDefinition : DbEntity, IRelatedEntityValidatableEntity, IValidatableEntity
    {
        /// <summary>
        /// Navigation collections start empty rather than null, so code can add to them or call
        /// Any() without a null check.
        /// </summary>
        public RoutineTestDefinition ()
        {
            RoutineTestFieldDefinitions = new List<RoutineTestFieldDefinition>();
            Results = new List<RoutineTestResult>();
            AssetTypes = new List<AssetTypeRoutineTestDefinitionRelationship>();
        }

        [Display(nameof(LocalizedText.RoutineTestDefinition_Name), typeof(LocalizedText))]
        public string Name { get; set; }
        [Display(nameof(LocalizedText.RoutineTestDefinition_Code), typeof(LocalizedText))]
        public string Code { get; set; }
        [Display(nameof(LocalizedText.RoutineTestDefinition_Description), typeof(LocalizedText))]
        public string Description { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestDefinition_AssetTypes), typeof(LocalizedText))]
        public virtual ICollection<AssetTypeRoutineTestDefinitionRelationship> AssetTypes { get; set; }
        [Display(nameof(LocalizedText.RoutineTestDefinition_Interval), typeof(LocalizedText))]
        public DateTimeInterval Interval { get; set; }
        [Display(nameof(LocalizedText.RoutineTestDefinition_EarlyRenewalPeriod), typeof(LocalizedText))]
        public DateTimeInterval EarlyRenewalPeriod { get; set; }
        public Guid? FailureStateId { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestDefinition_FailureState), typeof(LocalizedText))]
        public virtual AssetState FailureState { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestDefinition_RoutineTestFieldDefinitions), typeof(LocalizedText))]
        public virtual ICollection<RoutineTestFieldDefinition> RoutineTestFieldDefinitions { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.RoutineTestDefinition_Results), typeof(LocalizedText))]
        public virtual ICollection<RoutineTestResult> Results { get; set; }
        [Display(nameof(LocalizedText.RoutineTestDefinition_IsEnabled), typeof(LocalizedText))]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Falls back to Code only when Name is null or empty; for example, Name "" and Code "PAT"
        /// gives "PAT". A whitespace-only Name is still returned as it is.
        /// </summary>
        public override string ToString()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return Code;
            }
            return Name;
        }

        /// <summary>
        /// Each Load call fills a navigation on the given context before the check that reads it.
        /// The checks run in a fixed order, and the first one that fails throws.
        /// </summary>
        public void ValidateRelatedEntities(DbContext context)
        {
            context.Entry(this).Collection(m => m.AssetTypes).Load();

            // A disabled definition may have no asset types, but an enabled one needs at least
            // one.
            if (IsEnabled && !AssetTypes.Any())
            {
                throw new ValidationException(LocalizedText.RoutineTestDefinition_Exception_AssetTypeRequired);
            }

            // NOTE: Validate Maintenance defintions relationships with this service definition
            if (this is ServiceDefinition thisServiceDefinition)
            {
                context.Entry(thisServiceDefinition).Collection(t => t.MaintenanceDefinitions).Load();

                if (thisServiceDefinition.MaintenanceDefinitions.Any())
                {
                    // The asset types of every linked maintenance definition are loaded because
                    // the intersection below reads them.
                    thisServiceDefinition.MaintenanceDefinitions.ToList().ForEach(maintenanceDefinition =>
                    {
                        context.Entry(maintenanceDefinition).Collection(m => m.AssetTypes).Load();
                    });

                    // The failure-state rule applies only when this service definition has a
                    // failure state. A maintenance definition with a null failure state then fails
                    // too, because null differs from any value.
                    if (thisServiceDefinition.FailureStateId.HasValue && thisServiceDefinition.MaintenanceDefinitions.Any(m => m.FailureStateId != this.FailureStateId))
                    {
                        throw new ValidationException(LocalizedText.ReportDefinition_Exception_ServiceDefinition_MaintenanceDefinitions_MatchingFailureStates);
                    }

                    // Needs at least one asset type ID shared with the combined asset types of all
                    // linked maintenance definitions, not with each of them. For example, service
                    // {A,B} with maintenance {C} and {B} passes through B. A service definition
                    // with no asset types always throws here.
                    if (!this.AssetTypes.IntersectBy(thisServiceDefinition.MaintenanceDefinitions.SelectMany(d => d.AssetTypes.Select(m => m.AssetTypeId)), m => m.AssetTypeId).Any())
                    {
                        throw new ValidationException(LocalizedText.ReportDefinition_Exception_ServiceDefinition_MaintenanceDefinitions_MatchingAssetTypes);
                    }
                }
            }

            // NOTE: Validate ServiceDefinition
            if (this is MaintenanceDefinition thisMaintenanceDefinition && thisMaintenanceDefinition.ServiceDefinitionId.HasValue)
            {
                // Loaded only when ServiceDefinitionId is set, so the navigation is not null
                // below.
                context.Entry(thisMaintenanceDefinition).Reference(m => m.ServiceDefinition).Load();

                // This mirrors the service-side check: a parent with no failure state imposes
                // none, and otherwise this definition must carry the same one.
                if (thisMaintenanceDefinition.ServiceDefinition.FailureStateId.HasValue && thisMaintenanceDefinition.ServiceDefinition.FailureStateId != this.FailureStateId)
                {
                    throw new ValidationException(LocalizedText.ReportDefinition_Exception_MaintenanceDefinition_ServiceDefinition_MatchingFailureState);
                }

                context.Entry(thisMaintenanceDefinition.ServiceDefinition).Collection(m => m.AssetTypes).Load();
                // Applies the same shared-asset-type rule against the single parent, so a
                // maintenance definition with no asset types throws here.
                if (!this.AssetTypes.IntersectBy(thisMaintenanceDefinition.ServiceDefinition.AssetTypes.Select(m => m.AssetTypeId), m => m.AssetTypeId).Any())
                {
                    throw new ValidationException(LocalizedText.ReportDefinition_Exception_MaintenanceDefinition_ServiceDefinition_MatchingAssetTypes);
                }
            }
        }

        /// <summary>
        /// No database access: only this entity's own properties are checked.
        /// </summary>
        public void Validate()
        {
            // Either Name or Code is enough, and whitespace-only values count as missing.
            if (String.IsNullOrWhiteSpace(Name) && String.IsNullOrWhiteSpace(Code))
            {
                throw new ValidationException(LocalizedText.RoutineTestDefinition_Exception_NameOrCodeRequired);
            }

            // Maintenance definitions must leave both Interval and EarlyRenewalPeriod null.
            if (this is MaintenanceDefinition && ((Interval != null) || (EarlyRenewalPeriod != null)))
            {
                throw new ValidationException(LocalizedText.RoutineTestDefinition_Exception_MaintenanceCanNotHaveIntervals);
            }

            // An early renewal period needs an interval to be shorter than, so its absence reports
            // the same error message.
            if (Interval == null && EarlyRenewalPeriod != null)
            {
                throw new ValidationException(LocalizedText.RoutineTestDefinition_Exception_EarlyRenewalPeriodMustBeLessThanInterval);
            }

            // Durations are compared through ToTimeSpan, and a period equal to the interval is
            // rejected as well as a longer one.
            if (Interval != null && EarlyRenewalPeriod != null && Interval.ToTimeSpan() <= EarlyRenewalPeriod.ToTimeSpan())
            {
                throw new ValidationException(LocalizedText.RoutineTestDefinition_Exception_EarlyRenewalPeriodMustBeLessThanInterval);
            }
        }

        /// <summary>
        /// Configures both DateTimeInterval properties as owned types and returns the builder so
        /// the caller can add more mapping. On SQLite the owned Guid ID is required and converted
        /// to bytes, while other providers keep their default Guid mapping.
        /// </summary>
        public static EntityTypeBuilder<RoutineTestDefinition> AddMapping(DbContext dbContext, ModelBuilder modelBuilder)
        {
            var entityModel = modelBuilder.Entity<RoutineTestDefinition>();

            entityModel.OwnsOne<DateTimeInterval>(m => m.Interval, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property<Guid>(m => m.ID).IsRequired().HasConversion(new GuidToBytesConverter());
                }
            });

            // Each owned navigation is configured separately, so the SQLite conversion is repeated
            // here.
            entityModel.OwnsOne<DateTimeInterval>(m => m.EarlyRenewalPeriod, entity =>
            {
                if (dbContext.Database.IsSqlite())
                {
                    entity.Property<Guid>(m => m.ID).IsRequired().HasConversion(new GuidToBytesConverter());
                }
            });

            return entityModel;
        }
    }
}
