/*
 * Checks each added or modified CustomMeasurementProperty on its own. Name and DisplayName must be
 * non-empty, and a Boolean property may not carry a unit type. The checks run in that order, and
 * the first failure throws a ValidationException.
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
    public class CustomMeasurementPropertyValidator : EntityValidator<CustomMeasurementProperty>
    {
        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            var modifiedCustomMeasurementConfigurations = validationRequest.Entries
                .Where(m => m.IsModified() || m.State == EntityState.Added)
                .Select(m => m.Entity)
                .OfType<CustomMeasurementProperty>();

            foreach (var customMeasurementConfiguration in modifiedCustomMeasurementConfigurations)
            {
                // IsNullOrEmpty accepts whitespace, so a name made of a single space passes.
                if (string.IsNullOrEmpty(customMeasurementConfiguration.Name))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementProperty_Exception_NameRequired);
                }
                if (string.IsNullOrEmpty(customMeasurementConfiguration.DisplayName))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementProperty_Exception_DisplayNameRequired);
                }
                // TypeName is compared to "Boolean" with ordinal, case-sensitive equality. Any
                // other type name may have a unit, and a Boolean property with a null or empty
                // UnitTypeName passes.
                if (customMeasurementConfiguration.TypeName == "Boolean" && !string.IsNullOrEmpty(customMeasurementConfiguration.UnitTypeName))
                {
                    throw new ValidationException(LocalizedText.CustomMeasurementProperty_Exception_InvalidUnitType);
                }
            }
        }
    }
}
