/*
 * Checks each added or modified custom sensor type before it is saved and throws a localized
 * ValidationException at the first rule that fails. It first checks the measurement property list:
 * it must be present, every property needs a name and display name, booleans take no unit, and
 * duplicates are rejected case-insensitively. It then enforces that the sensor type name is
 * immutable, and that the name and display name are unique against stored asset and sensor types.
 * Finally it builds the measurement type once through the injected builder, so a configuration
 * that cannot produce a type is rejected at save time.
 */
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Services;
using QualaNor.SensorTypes;
using Sylenix.Observable.EntityFramework.Extensions;
using Microsoft.AspNetCore.Http;
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;

namespace QualaNor.Core.Database.Validation.EntityValidators;

public class CustomSensorTypeValidator : EntityValidator<CustomSensorType>
{
    private readonly CustomMeasurementBuilder customMeasurementBuilder;

    public CustomSensorTypeValidator(CustomMeasurementBuilder customMeasurementBuilder)
    {
        this.customMeasurementBuilder = customMeasurementBuilder;
    }

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Entries are filtered by state first and by entity type afterwards; deleted entries are
        // never checked.
        foreach (var customSensorType in validationRequest.Entries.Where(m => m.IsModified() || m.State == Microsoft.EntityFrameworkCore.EntityState.Added).Select(m => m.Entity).OfType<CustomSensorType>())
        {
            // A null configuration, a null property list and an empty list all produce the same
            // MeasurementPropertyRequired error.
            if (customSensorType.CustomMeasurementConfiguration?.CustomMeasurementProperties?.Any() != true)
            {
                throw new ValidationException(LocalizedText.CustomSensorType_Exception_MeasurementPropertyRequired);
            }

            foreach (var customMeasurementProperty in customSensorType.CustomMeasurementConfiguration.CustomMeasurementProperties)
            {
                if (string.IsNullOrEmpty(customMeasurementProperty.Name))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementProperty_Exception_NameRequired);
                }

                if (string.IsNullOrEmpty(customMeasurementProperty.DisplayName))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementProperty_Exception_DisplayNameRequired);
                }

                // The type name is compared exactly against "Boolean", so other spellings are not
                // caught by this rule.
                if (customMeasurementProperty.TypeName == nameof(Boolean) && !string.IsNullOrEmpty(customMeasurementProperty.UnitTypeName))
                {
                    // You cannot receive units on a boolean value type
                    throw new ValidationException(LocalizedText.CustomMeasurementProperty_Exception_InvalidUnitType);
                }
            }

            // Names are non-empty at this point because the loop above threw otherwise; "Temp" and
            // "TEMP" count as duplicates.
            if (customSensorType.CustomMeasurementConfiguration.CustomMeasurementProperties.GroupBy(m => m.Name.ToUpperInvariant()).Any(m => m.Count() > 1))
            {
                throw new ValidationException(LocalizedText.CustomMeasurementTypeConfiguration_Exception_DuplicateMeasurementPropertyName);
            }

            if (customSensorType.CustomMeasurementConfiguration.CustomMeasurementProperties.GroupBy(m => m.DisplayName.ToUpperInvariant()).Any(m => m.Count() > 1))
            {
                throw new ValidationException(LocalizedText.CustomMeasurementTypeConfiguration_Exception_DuplicateMeasurementPropertyDisplayName);
            }

            // This scans every modified CustomSensorType in the request, not just the current one,
            // so a rename anywhere throws while the first entity is being checked.
            if (validationRequest.Entries.Where(m => m.IsModified()).Any(m => m.Entity is CustomSensorType && !object.Equals(m.OriginalValues["Name"], m.CurrentValues["Name"])))
            {
                // Name is immutable. 
                throw new ValidationException(LocalizedText.CustomSensorType_Exception_NameIsImmutable);
            }

            // Entities are excluded by their own ID so that re-saving an unchanged name does not
            // collide with itself.
            if (dbContext.AssetTypes.Any(x => x.Name == customSensorType.Name && x.ID != customSensorType.ID))
            {
                // The name of the custom sensor type must be unique
                throw new ValidationException(LocalizedText.CustomSensorType_Exception_UniqueNameRequired);
            }

            var displayName = customSensorType.DisplayName;
            if (!string.IsNullOrWhiteSpace(displayName))
            {
                // DisplayName is also a unique field
                if (dbContext.SensorTypes.Any(x => x.DisplayName != null && x.DisplayName.ToUpper() == displayName.ToUpper() && x.ID != customSensorType.ID))
                {
                    throw new ValidationException(LocalizedText.CustomSensorType_Exception_UniqueDisplayNameRequired);
                }
            }

            // As measurement types are compiled classes and classes cannot be unloaded reliably we reference a random number in the measurement type name
            try
            {
                // A fresh GUID is used for each call, so repeated validations never reuse a type
                // name.
                customMeasurementBuilder.CreateMeasurementType(customSensorType, Guid.NewGuid().ToString());
            }
            catch (Exception e)
            { 
                // Any builder failure is wrapped, with its display message appended and the
                // original kept as the inner exception.
                throw new ValidationException($"{LocalizedText.CustomSensorType_Exception_InvalidType} {e.GetDisplayMessage()}", e);
            }
        }
    }
}
