using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Net.Responses;
using QualaNor.DataIntegration.Options;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Core.Import.Importers.Abstractions {

    /// <summary>
    /// Import workflow implementation for <typeparamref name="TEntity"/> which can throw <see cref="ImportException"/>s
    /// for customization.
    /// </summary>
    /// <typeparam name="TImportModel">Type of model that is being imported</typeparam>
    /// <typeparam name="TEntity">Db entity model</typeparam>
    public abstract class EntityImporter<TImportModel, TEntity>
        where TImportModel : IImportModel
        where TEntity : DbEntity, new() {

        private static ILogger log => LogHelper.GetLogger<EntityImporter<TImportModel, TEntity>>();

        /// <summary>
        /// Get existing entity to update from an import model
        /// </summary>
        /// <param name="import">Import model being imported</param>
        /// <returns>Local entity to update from a specified database id</returns>
        protected abstract TEntity? GetExistingDbEntity(TImportModel import);

        /// <summary>
        /// Update a db entity from an import model
        /// </summary>
        /// <param name="dbEntity">Db entity that needs updating</param>
        /// <param name="import">Import model that contains the new data</param>
        protected abstract void UpdateEntity(TEntity dbEntity, TImportModel import);

        /// <summary>
        /// Database context to use for the import
        /// </summary>
        protected readonly CoreDbContext db;

        /// <summary>
        /// Import options to use for the import
        /// </summary>
        protected readonly ImportOptions importOptions;

        protected EntityImporter(CoreDbContext dbContext, ImportOptions importOptions) {
            db = dbContext;

            this.importOptions = importOptions ?? throw new ArgumentNullException(nameof(importOptions));
        }

        /// <inheritdoc cref="IImportWorkflow.Import(UserImportModel[], ValidationResult)"/>
        public ImportResponse Import(IEnumerable<TImportModel> imports) {
            // Each record is saved on its own, so an earlier success stays saved when a later
            // record fails.
            var response = new ImportResponse();

            // Index counts every record in input order, failed ones included, so a failure's Index
            // points back at its position in the input.
            var index = 0;
            foreach (var import in imports) {
                try {
                    var add = false;

                    var dbEntity = GetExistingDbEntity(import);
                    if (dbEntity == null) {
                        dbEntity = CreateEntity();
                        db.Add(dbEntity);

                        add = true;
                    }

                    // Update the entity
                    UpdateEntity(dbEntity, import);

                    db.SaveChanges();

                    // Increment counter
                    if (add) {
                        response.AddedCount++;
                    } else {
                        response.UpdatedCount++;
                    }
                }
                catch (Exception innerException) {
                    // Any exception, from lookup, update or save, is logged and turned into a
                    // failure entry, and the loop goes on with the next record. The records before
                    // are saved, so only the failed record's changes are tracked: they are dropped,
                    // so that the next record's save does not try them again.
                    log.Warn(m => m("An error occurred when importing an entity."), innerException);
                    db.ChangeTracker.Clear();

                    // Only the exception message is kept as the reason; the rest of the exception
                    // is only in the log.
                    response.Failures.Add(new ImportFailureResponse {
                        ImportId = import.ID,
                        Reason = innerException.Message,
                        Index = index
                    });
                }
                finally {
                    // Incremented in finally so that success and failure both advance the
                    // position.
                    index += 1;
                }
            }

            return response;
        }

        /// <summary>
        /// Create a new entity
        /// </summary>
        /// <returns>An instance of an entity that can be populated with data</returns>
        [return: NotNull]
        protected virtual TEntity CreateEntity() {
            // Relies on the new() constraint; a subclass overriding this must still return a
            // non-null entity.
            var dbEntity = new TEntity();

            // Scoped entities are stamped with the customer and facility of the current context's
            // Auth, so new rows fall within the importing user's scope.
            if (dbEntity is ScopeManagedEntity scopeDbModel) {
                scopeDbModel.CustomerId = db.Auth.CustomerId;
                scopeDbModel.FacilityId = db.Auth.FacilityId;
            }

            return dbEntity;
        }

        /// <summary>
        /// Find <see cref="SensorType"/> from a searchable string
        /// </summary>
        /// <param name="value">Searchable string from the database or Display Name</param>
        [return: NotNullIfNotNull(nameof(value))]
        public SensorType? FindSensorType(string? value) {
            SensorType? type = null;

            // Unlike most lookups here, an empty value throws instead of returning null, so the
            // sensor type is required.
            if (string.IsNullOrEmpty(value)) {
                throw new InvalidOperationException(LocalizedText.EntityImporter_Exception_MissingSensorType);
            }

            // This check always passes after the throw above and is kept as the guard around the
            // query.
            if (!string.IsNullOrEmpty(value)) {
                // Take(2) fetches just enough rows to tell no match, one match and an ambiguous
                // match apart, without loading every duplicate.
                type = db.SensorTypes
                    .Where(m => m.Name == value || m.DisplayName == value)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindSensorType, value))
                    .ThrowIfMoreThanOne(found => string.Format(LocalizedText.EntityImporter_Exception_MultipleSensorTypesWithSameValue, string.Join(", ", found.Select(m => m.Name)), value))
                    .First();
            }

            return type;
        }

        /// <summary>
        /// Find <see cref="DoseUnit"/> from a searchable string
        /// </summary>
        /// <param name="value">Searchable string from the database or Display Name</param>
        [return: NotNullIfNotNull(nameof(value))]
        public Unit<Dose> FindDoseUnit(string? value) {
            // Dose units come from the static Dose.Units list rather than the database; an empty
            // value is an error.
            if (string.IsNullOrEmpty(value)) {
                throw new InvalidOperationException(LocalizedText.EntityImporter_Exception_MissingDoseUnit);
            }

            var unit = Dose.Units
                .Where(m => m.Name == value || m.DisplayName == value)
                .Take(2)
                .ToArray()
                .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindDoseUnit, value))
                .ThrowIfMoreThanOne(found => string.Format(LocalizedText.EntityImporter_Exception_MultipleDoseUnitsWithSameValue, string.Join(", ", found.Select(m => m.Name)), value))
                .First();

            return unit;
        }

        /// <summary>
        /// Find <see cref="DoseRateUnit"/> from a searchable string
        /// </summary>
        /// <param name="value">Searchable string from the database or Display Name</param>
        [return: NotNullIfNotNull(nameof(value))]
        public Unit<DoseRate> FindDoseRateUnit(string? value) {
            // Dose rate units come from the static DoseRate.Units list; an empty value is an
            // error.
            if (string.IsNullOrEmpty(value)) {
                throw new InvalidOperationException(LocalizedText.EntityImporter_Exception_MissingDoseRateUnit);
            }

            var unit = DoseRate.Units
                .Where(m => m.Name == value || m.DisplayName == value)
                .Take(2)
                .ToArray()
                .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindDoseRateUnit, value))
                .ThrowIfMoreThanOne(found => string.Format(LocalizedText.EntityImporter_Exception_MultipleDoseRateUnitsWithSameValue, string.Join(", ", found.Select(m => m.Name)), value))
                .First();

            return unit;
        }

        /// <summary>
        /// Find <see cref="DoseLimit"/> from a searchable string and period
        /// </summary>
        /// <param name="value">Searchable string from the database or Display Name</param>
        /// <param name="period">Dose Period to specify the unit from</param>
        [return: NotNullIfNotNull(nameof(value))]
        public DoseLimit? FindDoseLimit(string? value, DoseLimitPeriod period) {
            DoseLimit? limit = null;

            // An empty name returns null, so a missing dose limit is allowed; a given name must
            // match exactly one limit in that period.
            if (!string.IsNullOrEmpty(value)) {
                limit = db.DoseLimits
                    .Where(m => m.Name == value && m.Period == period)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(() => string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindDoseLimit, value))
                    .ThrowIfMoreThanOne(string.Format(LocalizedText.EntityImporter_Exception_MultipleDoseLimitsWithSameValue, period, value))
                    .First();
            }

            return limit;
        }

        /// <summary>
        /// Find <see cref="Role"/> from a searchable string
        /// </summary>
        /// <param name="value">Searchable string from the database</param>
        [return: NotNullIfNotNull(nameof(value))]
        public Role? FindRole(string? value) {
            Role? role = null;

            // An empty value returns null; a non-empty one must match exactly one role by name.
            if (!string.IsNullOrEmpty(value)) {
                role = db.Roles
                    .Where(m => m.Name == value)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindRole, value))
                    .ThrowIfMoreThanOne(found => string.Format(LocalizedText.EntityImporter_Exception_MultipleRolesWithSameValue, string.Join(", ", found.Select(m => m.Name)), value))
                    .First();
            }

            return role;
        }

        /// <summary>
        /// Find <see cref="Activity"/> from a searchable string
        /// </summary>
        /// <param name="value">Searchable string from the database</param>
        [return: NotNullIfNotNull(nameof(value))]
        public Activity? FindTask(string? value) {
            Activity? task = null;

            if (!string.IsNullOrEmpty(value)) {
                // Matches on either activity code or name, so a code equal to another activity's
                // name counts as two matches and throws.
                task = db.Activities
                    .Where(m => m.ActivityCode == value || m.Name == value)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindTask, value))
                    .ThrowIfMoreThanOne(string.Format(LocalizedText.EntityImporter_Exception_MultipleTasksWithSameValue, value))
                    .First();
            }

            return task;
        }

        /// <summary>
        /// Find a user based off a searchable value.
        /// </summary>
        /// <param name="user">
        /// If a space is present then this is split into the First Name and Last Name if there isn't a matching
        /// user number.
        /// </param>
        [return: NotNullIfNotNull(nameof(user))]
        public User? FindUser(string? user) {
            User? u = null;

            if (!string.IsNullOrEmpty(user)) {
                // The value is split into first and last name and also tried whole as a user
                // number; a match on either counts.
                var firstName = FullNameHelper.GetFirstName(user);
                var lastName = FullNameHelper.GetLastName(user);

                // Two different users, one matching by name and one by user number, make the
                // lookup ambiguous and throw.
                u = db.Users
                    .Where(m => (m.FirstName == firstName && m.LastName == lastName) || m.UserNumber == user)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.IssueReturnRecordImporter_Exception_CouldNotFindUserWithUserNumber, user))
                    .ThrowIfMoreThanOne(string.Format(LocalizedText.UserImporter_Exception_MultipleUsersWithSameValue, user))
                    .First();
            }

            return u;
        }

        /// <summary>
        /// Find a zone based on its name
        /// </summary>
        /// <param name="zoneName">Zone name to check against</param>
        [return: NotNullIfNotNull(nameof(zoneName))]
        public Zone? FindZone(string? zoneName) {
            Zone? zone = null;

            if (!string.IsNullOrEmpty(zoneName)) {
                // There is no Take(2) here, so every zone with the matching name is loaded before
                // the duplicate check.
                zone = db.Zones
                    .Where(m => m.Name == zoneName)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindZone, zoneName))
                    .ThrowIfMoreThanOne(string.Format(LocalizedText.EntityImporter_Exception_MultipleZonesWithSameValue, zoneName))
                    .First();
            }

            return zone;
        }

        /// <summary>
        /// Find a sensor based on its asset type and serial number
        /// </summary>
        /// <param name="sensorTypeId">Id of the Asset Type</param>
        /// <param name="serialNo">Serial number of the sensor that we are trying to find</param>
        [return: NotNullIfNotNull(nameof(serialNo))]
        public Sensor? FindSensor(Guid sensorTypeId, string? serialNo) {
            Sensor? sensor = null;

            // The serial number is matched only within the given asset type, so the same serial
            // under another type is not a conflict.
            if (!string.IsNullOrEmpty(serialNo)) {
                sensor = db.Sensors
                    .Where(m => m.AssetTypeId == sensorTypeId && m.SerialNo == serialNo)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindSensor, serialNo))
                    .ThrowIfMoreThanOne(found => string.Format(LocalizedText.EntityImporter_Exception_MultipleSensorsWithSameValue, string.Join(", ", found.Select(m => m.Name)), serialNo))
                    .First();
            }

            return sensor;
        }

        /// <summary>
        /// Find a list of qualification types that the current imported model would qualify for
        /// </summary>
        /// <param name="value">
        /// A string containing a csv that contains rows qualification type objects. Searching against Code and Name.
        /// </param>
        [return: NotNullIfNotNull(nameof(value))]
        public ICollection<QualificationType>? FindQualificationTypes(string? value) {
            ICollection<QualificationType>? found = null;

            if (!string.IsNullOrEmpty(value)) {
                // Split on commas with no trimming, so "A, B" looks up " B" with its leading
                // space; an empty part such as in "A,,B" must match by code or name like any
                // other.
                found = value
                    .Split(',')
                    .Select(part =>
                        db.QualificationTypes.Where(m => m.Code == part || m.Name == part)
                            .Take(2)
                            .ToArray()
                            .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindQualificationType, value))
                            .ThrowIfMoreThanOne(found => string.Format(LocalizedText.EntityImporter_Exception_MultipleQualificationTypesWithSameValue, string.Join(", ", found.Select(m => m.Name)), part))
                            .First()
                    ).ToArray();
            }

            return found;
        }

        /// <summary>
        /// Find a company from code or name
        /// </summary>
        /// <param name="value">
        /// A string containing either code or name to find the company from
        /// </param>
        [return: NotNullIfNotNull(nameof(value))]
        public Company? FindCompany(string? value) {
            Company? found = null;

            if (!string.IsNullOrEmpty(value)) {
                // A company whose code equals another company's name makes the lookup ambiguous.
                found = db.Companies
                    .Where(m => m.Code == value || m.Name == value)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(string.Format(LocalizedText.EntityImporter_Exception_CouldNotFindCompany, value))
                    .ThrowIfMoreThanOne(string.Format(LocalizedText.CompanyImporter_Exception_MultipleCompanyiesWithSameValue, value))
                    .First();
            }

            return found;
        }

        /// <summary>
        /// Find a department from code or name
        /// </summary>
        /// <param name="value">
        /// A string containing either code or name to find the department from
        /// </param>
        [return: NotNullIfNotNull(nameof(value))]
        public Department? FindDepartment(string? value) {
            Department? found = null;

            if (!string.IsNullOrEmpty(value)) {
                // A department whose code equals another department's name makes the lookup
                // ambiguous.
                found = db.Departments
                    .Where(m => m.Code == value || m.Name == value)
                    .Take(2)
                    .ToArray()
                    .ThrowIfEmpty(() => string.Format(LocalizedText.DepartmentImporter_Exception_CouldNotFindDepartment, LocalizedText.Department, value, string.Empty))
                    .ThrowIfMoreThanOne(found => string.Format(LocalizedText.DepartmentImporter_Exception_MultipleDepartmentsWithSameValue, string.Join(", ", found.Select(m => m.Name)), value))
                    .First();
            }

            return found;
        }
        
        /// <summary>
        /// Converts a <c>DateOnly</c> to <c>DateTimeOffset</c>. The time portion of the resulting
        /// <c>DateTimeOffset</c> is set to midnight (00:00:00) with a <c>Zero</c> offset.
        /// </summary>
        protected static DateTimeOffset DateOnlyToDateTimeOffset(DateOnly dateOnly)
            => new DateTimeOffset(dateOnly.Year, dateOnly.Month, dateOnly.Day, 0, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Converts a nullable <c>DateOnly</c> to a nullable <c>DateTimeOffset</c>.
        /// </summary>
        /// <param name="dateOnly">A nullable <c>DateOnly</c> instance to convert.</param>
        /// <returns>
        /// A nullable <c>DateTimeOffset</c> representation of the input or <c>null</c> if the input is <c>null</c>.
        /// </returns>
        protected static DateTimeOffset? DateOnlyToDateTimeOffset(DateOnly? dateOnly)
            => dateOnly is null ? null : DateOnlyToDateTimeOffset(dateOnly.Value);

        /// <summary>
        /// Converts a <c>DateOnly</c> value to a <c>DateTime</c> value.
        /// </summary>
        protected static DateTime DateOnlyToDateTime(DateOnly dateOnly)
            => new DateTime(dateOnly.Year, dateOnly.Month, dateOnly.Day, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Converts a nullable <c>DateOnly</c> value to a nullable <c>DateTime</c> value.
        /// </summary>
        protected static DateTime? DateOnlyToDateTime(DateOnly? dateOnly)
            => dateOnly is null ? null : DateOnlyToDateTime(dateOnly.Value);
        
    }

}
