/*
 * Validates a pending set of tracked entity changes against the rules of the core database and
 * throws on the first rule that fails. ValidateChanges runs its checks in a fixed order: entity
 * validators from the service locator, license limits, then checks on assets, moves, records,
 * codes, hierarchies and scope permissions. Each check reads the change entries of the request
 * and, where needed, the current database through db. When every check passes, the base validator
 * runs last. The license helper supplies the limits, and a second context with full system access
 * is used for the duplicate serial-number search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using Sylenix.CS;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Sylenix.Linq;
using Sylenix.Mvc.Antipattern;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Exceptions;
using QualaNor.Core.Database.Validation.Abstractions;
using QualaNor.Core.Database.Validation.EntityValidators.Interfaces;
using QualaNor.Core.Database.Validation.Rules;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using Abstract = QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.DbModels.MoveOperationRules;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using QualaNor.Observable.Models;
using QualaNor.Core.DbModels.EventTriggers;
using AssetType = QualaNor.SensorTypes.AssetType;

namespace QualaNor.Core.Database.Validation
{
    /// <summary>
    /// The db context used throughout is inherited from DbValidator&lt;CoreDbContext&gt;, since
    /// this class declares no field of that name.
    /// </summary>
    public class CoreDbValidator : DbValidator<CoreDbContext>
    {
        /// <summary>
        /// Source of the license whose user, sensor, customer and sensor-type limits are read on
        /// every call to ValidateChanges.
        /// </summary>
        private readonly ILicenseHelper licenseHelper;

        public CoreDbValidator(CoreDbContext dbContext, ILicenseHelper licenseHelper)
            : base(dbContext)
        {
            this.licenseHelper = licenseHelper;
        }

        /// <summary>
        /// Each check throws as soon as it fails, so an earlier check decides the reported error
        /// when several rules are broken. A check that queries db sees stored rows, while entries
        /// read from the request give current values, so most uniqueness checks look at both. The
        /// base validation runs only once every check here has passed.
        /// </summary>
        public override void ValidateChanges(DbValidationRequest validationRequest)
        {
            #region Complete Entity Validation
            //Run all entity validators that may be present in the service provider
            using (var scope = CallContextServiceLocator.Locator?.ServiceProvider.CreateScope())
            {
                // When no locator or service provider is available, the empty fallback means no
                // entity validators run, and the rest of the checks still apply.
                var entityValidators = scope?.ServiceProvider.GetServices<IEntityValidator>() ?? Enumerable.Empty<IEntityValidator>();
                // Entity types are made distinct, so a validator runs once per matching type
                // rather than once per entry. Each run gets the whole request, so a validator that
                // accepts two types present in the request runs twice.
                foreach (var entityType in validationRequest.Entries.Select(m => m.Entity.GetType()).Distinct())
                {
                    // CanValidate is evaluated lazily for each type inside the foreach.
                    var entityValidatorsForType = entityValidators.Where(m => m.CanValidate(entityType));
                    foreach (var validator in entityValidatorsForType)
                        validator.Validate(db, validationRequest);
                }
            }
            #endregion Complete Entity Validation

            #region License Validation

            //Select all users that are being added, and modified.
            var license = licenseHelper.GetLicense();

            //If there is a max users license, then check that.
            if (license.MaxUsers.HasValue)
            {
                // Added users are counted whatever their IsEnabled value. Modified users count
                // only when they switch from disabled to enabled.
                var addedUsers = validationRequest.Entries.Where(m => m.State == EntityState.Added).Where(m => m.Entity is User);
                var changedUsers = validationRequest.Entries.Where(m => m.IsModified()).Where(m => m.Entity is User && (bool)m.CurrentValues["IsEnabled"] && !(bool)m.OriginalValues["IsEnabled"]);
                // The query stays lazy and is re-evaluated by Any, Count and the exception, always
                // against the same request entries.
                var users = addedUsers.Concat(changedUsers).Select(m => m.Entity).OfType<User>();
                // The element produced by Any is the user named in the LicenseException.
                if (users.Any(out var user))
                {
                    // The count comes from stored rows and does not include pending changes. For
                    // example, with MaxUsers 10, 9 enabled users stored and 2 users being added, 9
                    // + 2 = 11 > 10 throws.
                    var currentEnabledUserCount = db.Users.Count(m => m.IsEnabled);
                    var pendingUserCount = users.Count();

                    // Equality with the limit is allowed, so exactly MaxUsers enabled users is
                    // accepted.
                    if (currentEnabledUserCount + pendingUserCount > license.MaxUsers.Value)
                        throw new LicenseException(typeof(User), user, string.Format(LocalizedText.CoreDbContext_ExceptionFormat_MaxUsersLicensePerScope, license.MaxUsers.Value));
                }
            }
            //Select all sensors that are being added, and modified.
            if (license.MaxSensors.HasValue)
            {
                // Sensors follow the same rule as users: every added sensor counts, and a modified
                // sensor counts only when IsEnabled goes from false to true.
                var addedSensors = validationRequest.Entries.Where(m => m.State == EntityState.Added).Where(m => m.Entity is Sensor);
                var changedSensors = validationRequest.Entries.Where(m => m.IsModified()).Where(m => m.Entity is Sensor && (bool)m.CurrentValues[nameof(Sensor.IsEnabled)] && !(bool)m.OriginalValues[nameof(Sensor.IsEnabled)]);
                var sensors = addedSensors.Concat(changedSensors).Select(m => m.Entity).OfType<Sensor>();

                if (sensors.Any(out var sensor))
                {
                    // With MaxSensors 50 and 50 stored enabled sensors, re-enabling one sensor
                    // gives 51 > 50 and throws.
                    var currentEnabledSensorCount = db.Sensors.Count(m => m.IsEnabled);
                    var pendingSensorCount = sensors.Count();

                    if (currentEnabledSensorCount + pendingSensorCount > license.MaxSensors.Value)
                        throw new LicenseException(typeof(Sensor), sensor, string.Format(LocalizedText.CoreDbContext_ExceptionFormat_MaxSensorsLicensePerScope, license.MaxSensors.Value));
                }
            }
            //Select all customers that are being added, and modified.
            if (license.MaxCustomers.HasValue)
            {
                // Only added customers count toward the limit. Modifications do not count, and
                // neither does a customer being disabled, because customers have no enabled filter
                // here.
                var addedCustomers = validationRequest.Entries.Where(m => m.State == EntityState.Added).Select(m => m.Entity).OfType<Customer>();
                if (addedCustomers.Any(out var customer))
                {
                    // Every stored customer is counted. For example, with MaxCustomers 3 and 3
                    // stored, adding one gives 4 > 3 and throws.
                    var currentCustomerCount = db.Customers.Count();
                    var pendingCustomerCount = addedCustomers.Count();
                    if (currentCustomerCount + pendingCustomerCount > license.MaxCustomers.Value)
                        throw new LicenseException(typeof(Customer), customer, string.Format(LocalizedText.CoreDbContext_ExceptionFormat_MaxCustomersLicensePerScope, license.MaxCustomers.Value));
                }
            }
            // A null LimitToSensorTypes means no restriction on sensor types. When it is set, only
            // sensors being added are checked, so existing sensors of an unlicensed type are left
            // alone.
            if (license.LimitToSensorTypes != null)
            {
                // The sensor types that remain after the license filter form the allowed set of
                // IDs.
                var enabledSensorTypes = db.SensorTypes.ExcludeUnlicensedSensorTypes(license);

                var sensorChanges = validationRequest.Entries.Where(m => m.State == EntityState.Added).Select(m => m.Entity).OfType<Sensor>();

                if (sensorChanges.Any())
                {
                    // The asset type IDs of the added sensors are compared against the licensed
                    // sensor-type IDs.
                    var sensorTypes = sensorChanges.Select(m => m.AssetTypeId).Distinct();

                    // The first type ID outside the licensed set is reported. If no sensor type
                    // row has that ID, the message is formatted with a null display name.
                    if (sensorTypes.Except(enabledSensorTypes.Select(m => m.ID)).Any(out var sensorTypeId))
                    {
                        var sensorType = db.SensorTypes.FirstOrDefault(m => m.ID == sensorTypeId);

                        throw new LicenseException(
                            typeof(Sensor),
                            sensorType,
                            string.Format(LocalizedText.CoreDbContext_ExceptionFormat_UnlicensedSensorType, sensorType?.DisplayName));
                    }
                }
            }

            #endregion License Validation

            #region Output Count Validation
            // Covers every changed asset, including added, modified and deleted ones, except
            // radioactive sources. The query is lazy and is read again by the foreach.
            var outputs = validationRequest.Entries.Where(m => m.State != EntityState.Unchanged).Where(m => m.Entity is Abstract.Asset && !(m.Entity is RadioactiveSource));
            if (outputs.Any())
            {
                // A separate context built with AuthContext.FullSystemAccess is queried here
                // instead of db. The using declaration disposes it when the if block ends.
                using var disabledCtx = new CoreDbContext(AuthContext.FullSystemAccess);

                foreach (var entity in outputs)
                {
                    // The cast holds because the filter above admits only Abstract.Asset entities.
                    var asset = (Abstract.Asset)entity.Entity;

                    // Checked before the lookup below, because First would throw on an asset with
                    // no type set.
                    if (asset.AssetTypeId == default(Guid))
                        throw new ValidationException(LocalizedText.Asset_Exception_AssetTypeRequired);

                    // The loaded navigation is used when present. Otherwise the type is fetched by
                    // ID, and First throws if no row matches.
                    var assetType = asset.AssetType ?? db.AssetTypes.First(m => m.ID == asset.AssetTypeId);
#pragma warning disable CS0618 // Type or member is obsolete
                    // Leading zeros are trimmed only for newly added assets whose type is a
                    // SensorType with auto-trim enabled. Modified assets and other types compare
                    // serial numbers exactly.
                    var autoTrim = entity.State == EntityState.Added && assetType is SensorType sensorType && sensorType.IsAutoTrimEnabled;

                    // dateDisabled keeps the asset's DateDisabled unless the enabled flag is
                    // changing. When it changes, an enabled asset gets DATE_DISABLED_DEFAULT_VALUE
                    // and a disabled one gets the request Timestamp. For example, a modified asset
                    // going from enabled to disabled is compared using
                    // validationRequest.Timestamp. The comparison therefore only matches assets
                    // disabled at the same moment, or assets that are both still active.
                    var comparison = (asset.ID, asset.AssetTypeId, 
                        dateDisabled: 
                            !((entity.State == EntityState.Added && !(bool)entity.CurrentValues["IsEnabled"])
                            || (entity.IsModified() && !entity.OriginalValues["IsEnabled"].Equals(entity.CurrentValues["IsEnabled"]))) ? asset.DateDisabled : asset.IsEnabled ? Abstract.Asset.DATE_DISABLED_DEFAULT_VALUE : validationRequest.Timestamp, 
                        serialNumber: autoTrim && asset.SerialNo != null ? asset.SerialNo.TrimStart('0') : asset.SerialNo);

                    // The database filter uses EndsWith because stored serials may still carry
                    // leading zeros. For example, with comparison serial "123", a stored "000123"
                    // passes the filter, and after trimming it equals "123", so it counts as a
                    // duplicate. Assets that this request deletes are then dropped, and the
                    // in-memory step trims the same way and requires exact equality. Without
                    // auto-trim, EndsWith followed by equality amounts to an exact match.
                    if (disabledCtx.Assets.Where(m => m.ID != comparison.ID && m.AssetTypeId == comparison.AssetTypeId && m.DateDisabled == comparison.dateDisabled && m.SerialNo.EndsWith(comparison.serialNumber)).AsEnumerable()
#pragma warning restore CS0618 // Type or member is obsolete
                            .Where(m => { var entry = validationRequest.Entries.FindEntry(m); if (entry == null) return true;return entry.State != EntityState.Deleted; })
                            .Select(m => autoTrim && m.SerialNo != null ? m.SerialNo.TrimStart('0') : m.SerialNo)
                        .Any(m => m == comparison.serialNumber))
                        throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateAsset, assetType.DisplayName, asset.SerialNo));
                }
            }
            #endregion Output Count Validation

            #region Move Operation Validation
            // Materialised so the loop below can index the moves and assign their navigations
            // without re-running the query.
            var moveOperations = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity)
                .OfType<InstrumentMoveRecord>().ToArray();

            for (var x = 0; x < moveOperations.Length; x++)
            {
                var move = moveOperations[x];
                // Find checks tracked entities before querying, so an asset or batch added in this
                // same request is found too. The rule filter below dereferences both navigations.
                move.Asset ??= db.Assets.Find(move.AssetId);
                // The batch is needed for its MoveType, which selects the rules that apply.
                move.BatchMoveRecord ??= db.BatchMoveRecords.Find(move.BatchMoveRecordId);

                // Only compulsory asset move rules are applied. A MoveType of 0 applies the rule
                // to every batch move type. The two move-type enums are compared through their int
                // values.
                foreach (var assetMoveRule in db.MoveOperationRules.OfType<AssetMoveOperationRule>()
                             .Where(m =>
                                 //Rules without an AssetType apply to every asset, otherwise the AssetType must match
                                 (!m.AssetTypeId.HasValue || m.AssetTypeId == move.Asset.AssetTypeId) &&
                                 m.IsCompulsory &&
                                 //Check that the rule applies to this BatchMoveType
                                 (m.MoveType == 0 || (int)m.MoveType == (int)move.BatchMoveRecord.MoveType)))
                {
                    // The first rule that fails stops validation, so later rules for the same move
                    // are not reported.
                    if (assetMoveRule.Evaluate(move) == false)
                    {
                        //Move operation violates a rule, so determine which rule was violated and what asset type this relates to
                        if (assetMoveRule.AssetType != null)
                            throw new InvalidOperationException(string.Format(LocalizedText.MoveValidator_ExceptionFormat_BreaksBatchMoveRuleWithSensorType,
                                assetMoveRule.Name,
                                assetMoveRule.AssetType.DisplayName));

                        // Reached only for rules with no asset type loaded, because the branch
                        // above throws first when one is present.
                        throw new InvalidOperationException(string.Format(LocalizedText.MoveValidator_ExceptionFormat_BreaksBatchMoveRuleNoSensorType, assetMoveRule.Name));
                    }
                }
            }
            #endregion Move Operation Validation

            #region Electronic Calibration Validation
            // Record-type validation over all entries runs before the electronic issue and return
            // checks below.
            var issueReturnRecordTypeValidationRule = new IssueReturnRecordTypeValidationRule();

            issueReturnRecordTypeValidationRule.Validate(validationRequest.Entries);

            // Only records of type Electronic are checked. Each result may be given either as a
            // loaded navigation or as a foreign key value, and either one is enough.
            foreach (var move in validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<IssueReturnRecord>().ToArray())
            {
                if (move.Type == IssueReturnRecordType.Electronic)
                {
                    //An issued record requires an issue result
                    if (move.DateIssued.HasValue && move.IssueResult == null)
                        if (!move.IssueResultId.HasValue)
                            throw new ValidationException(LocalizedText.CoreDbContext_Exception_ElectronicIssueMissingIssueResult);

                    //A returned record requires a return result
                    if (move.DateReturned.HasValue && move.ReturnResult == null)
                        if (!move.ReturnResultId.HasValue)
                            throw new ValidationException(LocalizedText.CoreDbContext_Exception_ElectronicReturnMissingReturnResult);
                }
            }
            #endregion Electronic Calibration Validation

            // Sensor-result validation over all entries is delegated to this rule and runs before
            // the nuclide checks.
            var sensorResultValidationRule = new SensorResultImmutableValidationRule();
            sensorResultValidationRule.Validate(validationRequest.Entries);

            #region Unique Nuclide Property Validation
            // Uniqueness is checked only against stored rows. Two new nuclides with the same
            // properties in one request are not compared with each other here.
            var nuclides = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<Nuclide>().ToArray();

            foreach (var nuclide in nuclides)
            {
                //No nuclides may have the same name, symbol, and decayemmission properties.
                if (db.Nuclides.Any(m => m.ID != nuclide.ID && m.Name == nuclide.Name && m.Symbol == nuclide.Symbol && m.DecayEmissionType == nuclide.DecayEmissionType))
                {
                    // A nuclide's own row is excluded by ID, so saving an unchanged nuclide does
                    // not match itself.
                    throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateNuclide, nuclide.Name, nuclide.Symbol, nuclide.DecayEmissionType.ToString()));
                }
            }
            #endregion Unique Nuclide Property Validation

            #region Unique UniqueCode Asset Validation
            // This array serves as the list of assets to check and also as the in-request half of
            // each uniqueness test.
            var assets = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<Abstract.Asset>().ToArray();

            foreach (var asset in assets)
            {
                // An empty or null UniqueCode is never checked, so any number of assets may have
                // no code.
                if (!string.IsNullOrEmpty(asset.UniqueCode))
                {
                    // Other assets in the request are compared by their current values, and stored
                    // assets by their database values. Assets marked IsDeleted are ignored on both
                    // sides, so a deleted asset frees its code.
                    if (assets.Any(m => m.ID != asset.ID && !m.IsDeleted && !string.IsNullOrEmpty(m.UniqueCode) && m.UniqueCode == asset.UniqueCode)
                        || db.Assets.Any(m => m.ID != asset.ID && !m.IsDeleted && !string.IsNullOrEmpty(m.UniqueCode) && m.UniqueCode == asset.UniqueCode))
                            throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateUniqueCode,
                                asset.UniqueCode));
                }

                // A probe may be linked from only one asset that is not deleted. The probe is
                // resolved only to name it in the error message.
                if (asset.ProbeId.HasValue)
                {
                    //Get the connecting asset, this must be found.
                    var probeAsset = asset.Probe ??
                                     db.Assets.FirstOrDefault(m => (Guid?)m.ID == asset.ProbeId);

                    //Validates that the Asset's proposed Probe does not have a relationship with something else.
                    if (assets.Any(m => m.ID != asset.ID && !m.IsDeleted && m.ProbeId.HasValue && m.ProbeId == asset.ProbeId)
                        || db.Assets.Any(m => m.ID != asset.ID && !m.IsDeleted && m.ProbeId.HasValue && m.ProbeId == asset.ProbeId))
                            throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateProbeRelationship,
                                probeAsset.FullName));
                }
            }
            #endregion Unique UniquCode Asset Validation

            #region Unique AssetState Properties Validation
            // Materialised so the array can be unioned with the database query once per state.
            var assetStates = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<QualaNor.Core.DbModels.AssetState>().ToArray();

            foreach (var assetState in assetStates)
            {
                //No state may have the same name.
                Expression<Func<QualaNor.Core.DbModels.AssetState, bool>> expression = m => m.Name == assetState.Name;

                // The database query finds stored states that already have the name. Re-applying
                // the same expression in memory drops tracked states whose new name differs. Union
                // removes duplicates under the default equality comparer, and grouping by name
                // flags any name held by two or more. For example, two added states both named
                // "Idle" form a group of 2 and throw.
                if (assetStates.Union(db.AssetStates.Where(expression)).Where(expression.Compile()).GroupBy(m => m.Name).Where(m => m.Count() > 1).Any(out _))
                    throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateAssetStateName, assetState.Name));
            }
            #endregion Unique AssetState Properties Validation

            // Applies only when the auth scope has no DomainId. Any changed scope-managed entity
            // must then carry a non-default DomainId, and the first offender is named along with
            // its entity state.
            if (!db.Auth.DomainId.HasValue)
            {
                var entity = validationRequest.Entries.Where(m => m.State != EntityState.Unchanged && m.Entity is IScopeManagedEntity).FirstOrDefault(m => ((IScopeManagedEntity)m.Entity).DomainId == default);

                if (entity != null)
                    throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_ScopeManagedEntitiesNeedDomainID, entity.Entity.GetType().Name, entity.State));
            }

            // A timeout of zero or below is rejected for every changed idle trigger, including
            // deleted ones.
            if (validationRequest.Entries.Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity).OfType<SensorIdleEventTrigger>().Any(m => m.SensorIdleTimeout <= TimeSpan.FromMilliseconds(0)))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_SensorOfflineEventTriggersNeedsTimeoutGTZero);

            // Materialised because both checks below read the array.
            var thresholdEventTriggers = validationRequest.Entries.Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity).OfType<ThresholdEventTrigger>().ToArray();

            // The sensor type is loaded by ID when the navigation is missing, and First throws if
            // no row matches. The property pattern matches only a non-null type that does not
            // support telemetry.
            if(thresholdEventTriggers.Any(trigger => 
                   !trigger.IsDeleted && 
                   ((trigger.SensorType ?? db.SensorTypes.First(sensorType => sensorType.ID == trigger.SensorTypeId)) is {IsTelemetrySupported: false})))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_ThresholdEventTriggers_SensorTypeMustSupportTelemetry);
            // A trigger that is not deleted needs at least one criterion. Deleted triggers are
            // exempt.
            if (thresholdEventTriggers.Any(m => !m.EventTriggerCriteria.Any() && !m.IsDeleted))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_ThresholdEventTriggersNeedCriterionDefined);

            // Once IsDeleted is set, the entity can no longer be modified.
            if (validationRequest.Entries.Where(m => m.IsModified()).Any(m =>
                m.Entity is DbEntity && (bool)m.OriginalValues[nameof(DbEntity.IsDeleted)] &&
                (bool)m.CurrentValues[nameof(DbEntity.IsDeleted)]))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_NoChangesToDeletedEntities);


            //Scope-managed entities that are being updated or added must have CustomerID set for them to have FacilityID set
            if (validationRequest.Entries.Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity).OfType<IScopeManagedEntity>().Any(m => m.FacilityId.HasValue == true && m.CustomerId.HasValue != true))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_ScopeManagedEntityUnAssignedToCustomer);

            //Ensure that entities added do not have an empty ID (this would result in an error in case of duplication)
            if (validationRequest.Entries.Where(m => m.State == EntityState.Added).Any(m =>
              m.Entity is DbEntity && (Guid)m.CurrentValues[nameof(DbEntity.ID)] == System.Guid.Empty))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_DBEntitiesCannotHaveEmptyID);

            //Ensure that the ID of entities is not changed. Changing the ID of an object is untenable and will create problems.
            if (validationRequest.Entries.Where(m => m.IsModified()).Any(m =>
                m.Entity is DbEntity && !m.CurrentValues[nameof(DbEntity.ID)]
                    .Equals(m.OriginalValues[nameof(DbEntity.ID)])))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_EntityIDCannotBeChanged);

            //Ensure that the AssetTypeId of a Sensor is not changed. Changing the AssetTypeId of an object is untenable and will create problems.
            if (validationRequest.Entries.Where(m => m.IsModified()).Any(m =>
                m.Entity is Sensor && !m.CurrentValues[nameof(Sensor.AssetTypeId)]
                    .Equals(m.OriginalValues[nameof(Sensor.AssetTypeId)])))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_SensorTypeCantBeModified);


            // The center point is checked only when it is set and non-empty, and a point ID with
            // no GpsReferencePoint row fails.
            if (validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Any(m =>
            {
                // The nested ifs make every other kind of entity fall through to false.
                if (m.Entity is EpVehicleSensor entity)
                    if (entity.CenterPointId != null && entity.CenterPointId != Guid.Empty)
                        if (db.GpsReferencePoints.SingleOrDefault(x => (Guid?)x.ID == (m.Entity as EpVehicleSensor).CenterPointId) == null)
                            return true;
                // Entities that are not EpVehicleSensor, and sensors without a center point, are
                // never rejected.
                return false;
            }))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_EpvehicleCantReferenceNonGpsReferencePoint);

            // Once a report definition was stored as Published or Archived, its Xml may not
            // change. Definitions in other states, and newly added ones, may be edited freely.
            if (validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Any(m =>
            {
                // The state is read from OriginalValues, so moving a definition out of Published
                // in the same save still counts as published for this check.
                if (m.IsModified() && m.Entity is ReportDefinition)
                    if ((ReportDefinitionState.Published.Equals(m.OriginalValues["State"]) || ReportDefinitionState.Archived.Equals(m.OriginalValues["State"])))
                        return !Equals(m.OriginalValues["Xml"], m.CurrentValues["Xml"]);
                // Returning false lets every entry that is not a modified report definition pass.
                return false;
            }))
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_PublishedReportDefinitionDesignCannotChange);

            #region Unique Occupational Category Code Validation
            // Codes are compared the same way as asset state names: in-request categories by
            // current value, stored rows through the query.
            var occupationalCategories = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<OccupationalCategory>().ToArray();

            foreach (var occuCat in occupationalCategories)
            {
                //No OccupationalCategory may have the same Code
                Expression<Func<OccupationalCategory, bool>> expression = m => m.Code == occuCat.Code;

                // For example, one added category with code "C1" and a stored one with "C1" form a
                // group of 2 and throw. A modified category that keeps its code and is also
                // returned by the query is counted once after Union.
                if (occupationalCategories.Union(db.OccupationalCategories.Where(expression)).Where(expression.Compile()).GroupBy(m => m.Code).Where(m => m.Count() > 1).Any(out _))
                    throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateOccupationalCategoryCode, occuCat.Code));
            }
            #endregion Unique OccupationalCategory Code Validation

            #region Unique FitnessCategory Code Validation
            // Uses the same uniqueness pattern as occupational categories, this time over
            // FitnessCategory codes.
            var fitnessCategories = validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<FitnessCategory>().ToArray();

            foreach (var fitnessCat in fitnessCategories)
            {
                //No FitnessCategory may have the same Code
                Expression<Func<FitnessCategory, bool>> expression = m => m.Code == fitnessCat.Code;

                // Throws if any code occurs more than once among this category's changed peers and
                // the stored rows with that code.
                if (fitnessCategories.Union(db.FitnessCategories.Where(expression)).Where(expression.Compile()).GroupBy(m => m.Code).Where(m => m.Count() > 1).Any(out _))
                    throw new ValidationException(string.Format(LocalizedText.CoreDbContext_ExceptionFormat_DuplicateFitnessCategoryCode, fitnessCat.Code));
            }
            #endregion Unique FitnessCategory Code Validation

            #region Unique ZoneParent Validation
            // The parent chain is walked from each changed zone, and the check fails if the walk
            // returns to that zone or to any zone it has already visited.
            foreach (var zone in validationRequest.Entries.Where(m => m.State == EntityState.Added || m.IsModified()).Select(m => m.Entity).OfType<Zone>())
            {
                // The walk starts at the changed zone itself, and its ID is seeded into the
                // visited set.
                var parent = zone;
                // Seeding with the zone's ID detects loops back to the start. The set also stops a
                // loop higher up the chain that never returns to it, so the walk always ends.
                var visitedZoneIds = new HashSet<Guid> { zone.ID };

                // A zone with no ParentId is a root, which ends the walk normally.
                while (parent.ParentId.HasValue)
                {
                    // A parent that is loaded or changed in this request is followed through the
                    // navigation. Otherwise the stored row is fetched, and First throws if none
                    // exists.
                    parent = parent.Parent ?? db.Zones.First(m => (Guid?)m.ID == parent.ParentId);

                    // For example, if zone A has parent B and B has parent A: visited {A}, step to
                    // B (added), step to A (already present) throws.
                    if (!visitedZoneIds.Add(parent.ID))
                        throw new ValidationException(LocalizedText.CoreDbContext_Exception_ZoneParentRecursion);
                }
            }
            #endregion Unique ZoneParent Validation

            #region Unique RadioactiveSource Parent Validation
            // Materialised before the loop, because loading the collection below can change the
            // tracked entries.
            foreach (var entry in validationRequest.Entries.Where(m => (m.State == EntityState.Added || m.IsModified()) && m.Entity is RadioactiveSource).ToArray())
            {
                // The cast holds because the filter admits only RadioactiveSource entities.
                var source = (RadioactiveSource)entry.Entity;

                // Added sources carry their nuclides in memory. Existing ones may not have them
                // loaded, so the collection is loaded for the checks at the end of the loop.
                if (entry.State != EntityState.Added)
                {
                    var nuclidesEntry = db.Entry(source).Collection(m => m.Nuclides);
                    if (!nuclidesEntry.IsLoaded)
                        nuclidesEntry.Load();
                }

                // generations counts ancestors already passed, and at most two are allowed.
                var parent = source;
                var generations = 0;

                // The generation limit also bounds this walk when a cycle does not pass through
                // the source itself.
                while (parent.ParentId.HasValue)
                {
                    // Like the zone walk, this uses the navigation when present, and otherwise the
                    // stored row, where First throws if missing.
                    parent = parent.Parent ?? db.RadioactiveSources.First(m => (Guid?)m.ID == parent.ParentId);

                    if (parent.ID == source.ID)
                        throw new ValidationException(LocalizedText.CoreDbContext_Exception_RadioactiveSourceParentRecursion);
                    // Trace: source to parent (generations 0 to 1), parent to grandparent (1 to
                    // 2). If the grandparent still has a parent, that step finds generations
                    // already at 2 and throws.
                    if (generations == 2)
                        throw new ValidationException(LocalizedText.CoreDbContext_Exception_RadioactiveSoureCannotHaveMoreThanTwoGenerations);
                    generations++;
                }

                // Every added or modified source must have at least one nuclide.
                if (!source.Nuclides.Any())
                    throw new ValidationException(LocalizedText.CoreDbContext_Exception_RadioactiveSourceMissingNuclides);
                
                // The same NuclideId may appear only once per source.
                if (source.Nuclides.GroupBy(m => m.NuclideId).Where(m => m.Count() > 1).Any())
                    throw new ValidationException(LocalizedText.CoreDbContext_Exception_RadioactiveSourceDuplicateNuclides);
            }
            #endregion Unique ZoneParent Validation

            #region EntityAuthorization: AccessToken

            // Any change to AccessToken entities, whether added, modified or deleted, is rejected
            // unless the access type is BelviRioInternal.
            if (db.Auth.AccessType != AccessType.BelviRioInternal)
                if (validationRequest.Entries.Any(
                    m => m.State != EntityState.Unchanged && m.Entity is AccessToken))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermissionToModifyAccessTokenEntities);

            #endregion
            #region EntityAuthorization: Facility

            //Entities cannot add, modify or delete entities of type Facility, regardless of constraints.
            if (db.Auth.FacilityId.HasValue)
                if (validationRequest.Entries.Any(m => 
                    m.State != EntityState.Unchanged && m.Entity is Facility))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermission);

            #endregion
            #region EntityAuthorization: Scoped FacilityId

            //Entities cannot add, modify or delete entities that do not have a facility the entity has access to.
            if (db.Auth.FacilityId.HasValue)
                if (validationRequest.Entries.Any(m => 
                        m.State != EntityState.Unchanged && m.Entity is IScopeManagedEntity && ((m.State != EntityState.Added
                                                                                             && db.Auth.FacilityId != (Guid?)m.OriginalValues[nameof(IScopeManagedEntity.FacilityId)])
                                                                                            || (m.State != EntityState.Deleted
                                                                                                && db.Auth.FacilityId != (Guid?)m.CurrentValues[nameof(IScopeManagedEntity.FacilityId)]))))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermissionToModifyEntitiesForFacility);
            
            #endregion
            #region EntityAuthorization: Scoped CustomerId
            
            //Entities cannot add, modify or delete entities of type Customer, regardless of constraints.
            if (db.Auth.CustomerId.HasValue)
                if (validationRequest.Entries.Any(m =>
                    m.State != EntityState.Unchanged && m.Entity is Customer))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermission);
            
            //Entities cannot add, modify or delete entities that do not have a customer the entity has access to.
            if (db.Auth.CustomerId.HasValue)
                if (validationRequest.Entries.Any(m => 
                        m.State != EntityState.Unchanged && m.Entity is IScopeManagedEntity && ((m.State != EntityState.Added
                                                                                             && db.Auth.CustomerId !=  (Guid?) m.OriginalValues[nameof(IScopeManagedEntity.CustomerId)])
                                                                                            || (m.State != EntityState.Deleted
                                                                                                && db.Auth.CustomerId != (Guid?)m.CurrentValues[nameof(IScopeManagedEntity.CustomerId)]))))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermissionToModifyEntitiesForCustomer);

            #endregion
            #region EntityAuthorization: Scoped DomainId
            
            //If the Scoped DomainId is not provided, then it doesn't do any authorization or validation work.
            if (db.Auth.DomainId.HasValue)
            {
                //Entities cannot add, modify or delete entities of type Domain, regardless of constraints.
                if (validationRequest.Entries.Any(m =>
                        m.State != EntityState.Unchanged && m.Entity is QualaNor.Core.DbModels.Domain))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermission);

                //Entities cannot modify or delete entities that do not have a domain the entity has access to.
                if (validationRequest.Entries.Where(m => 
                    (m.IsModified() || m.State == EntityState.Deleted)
                    && m.Entity is IScopeManagedEntity).Select(m => m.Entity).Cast<IScopeManagedEntity>().Any(m => 
                        m.DomainId != db.Auth.DomainId))
                    throw new SecurityException(LocalizedText.CoreDbContext_Exception_NoPermissionToModifyEntitiesForDomain);
                
            }

            #endregion

            // Runs the base validator's own checks only after every check above has passed.
            base.ValidateChanges(validationRequest);

           
        }
    }
}
