/*
 * Rejects added or modified CustomMeasurementConfiguration entities that have no measurement
 * properties, or whose properties repeat a Name or a DisplayName. Each configuration is checked in
 * turn, and the first failure throws a ValidationException.
 */
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Sylenix.Serialization;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.EpVehicle;
using QualaNor.SensorTypes.RadEye;
using System;
using System.Linq;

namespace QualaNor.Core.Database.Validation.EntityValidators
{
    public class CustomMeasurementConfigurationValidator : EntityValidator<CustomMeasurementConfiguration>
    {
        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            var modifiedCustomMeasurementConfigurations = validationRequest.Entries
                .Where(m => m.IsModified() || m.State == EntityState.Added)
                .Select(m => m.Entity)
                .OfType<CustomMeasurementConfiguration>();

            foreach (var customMeasurementConfiguration in modifiedCustomMeasurementConfigurations)
            {
                // Null and empty property lists are both rejected here, before the duplicate
                // checks enumerate the list.
                if (customMeasurementConfiguration.CustomMeasurementProperties is null || !customMeasurementConfiguration.CustomMeasurementProperties.Any())
                {
                    throw new ValidationException(LocalizedText.CustomSensorType_Exception_MeasurementPropertyRequired);
                }

                // Names are compared after ToUpperInvariant, so the check ignores case. Properties
                // named Temp and TEMP fall into one group of two and fail.
                if (customMeasurementConfiguration.CustomMeasurementProperties.GroupBy(x => x.Name.ToUpperInvariant()).Any(x => x.Count() > 1))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementTypeConfiguration_Exception_DuplicateMeasurementPropertyName);
                }
                // DisplayName is checked only after Name passes, with the same case-insensitive
                // grouping, so a configuration with both kinds of clash reports the Name error.
                if (customMeasurementConfiguration.CustomMeasurementProperties.GroupBy(x => x.DisplayName.ToUpperInvariant()).Any(x => x.Count() > 1))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementTypeConfiguration_Exception_DuplicateMeasurementPropertyDisplayName);
                }
            }
        }
    }
}
