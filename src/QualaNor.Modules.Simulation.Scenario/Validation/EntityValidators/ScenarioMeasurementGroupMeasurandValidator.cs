/*
 * Checks each added or modified measurand of a measurement group. It must name a measurement
 * property, that property must belong to its sensor type, and no other stored measurand may repeat
 * the same group, sensor type and property. Sensor types come from the injected
 * ISensorTypeAccessor, while the uniqueness check queries the database. The first failing entry
 * throws and ends validation.
 */
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.Simulation.Scenario.Validation.EntityValidators;

public class ScenarioMeasurementGroupMeasurandValidator : EntityValidator<ScenarioMeasurementGroupMeasurand>
{
    #region  Fields

    private readonly ISensorTypeAccessor sensorTypeAccessor;

    #endregion

    #region  Constructors

    public ScenarioMeasurementGroupMeasurandValidator(ISensorTypeAccessor sensorTypeAccessor)
        : base()
    {
        this.sensorTypeAccessor = sensorTypeAccessor;
    }

    #endregion

    #region  Methods

    #region  Overriden

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        var measurementGroupMeasurands = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<ScenarioMeasurementGroupMeasurand>()
            .ToArray();

        for (var i = 0; i < measurementGroupMeasurands.Length; i++)
        {
            var measurementGroupMeasurand = measurementGroupMeasurands[i];
            // A null or empty name is rejected first, so it gets its own message rather than the
            // sensor-type one.
            if (string.IsNullOrEmpty(measurementGroupMeasurand.MeasurementPropertyName)) {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_RequiredMeasurementGroupMeasurementProperty);
            }

            // SingleOrDefault yields null when no sensor type has this ID, and throws if more than
            // one does.
            var sensorType = sensorTypeAccessor.SensorTypes.SingleOrDefault(x => x.ID == measurementGroupMeasurand.SensorTypeId);

            // The null-conditional chain turns a missing sensor type or property list into null,
            // and != true treats that as no match. For example, SensorTypeId 5 with name "Depth"
            // passes only if type 5 lists a property named exactly "Depth".
            if (!measurementGroupMeasurand.SensorTypeId.HasValue || sensorType?.MeasurementProperties?.Any(p => p.Name == measurementGroupMeasurand.MeasurementPropertyName) != true)
            {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_RequiredMeasurementGroupMeasurementTypeName);
            }

            if (dbContext.ScenarioMeasurementGroupMeasurands.Where(x =>
                x.ScenarioMeasurementGroupId == measurementGroupMeasurand.ScenarioMeasurementGroupId &&
                x.SensorTypeId == measurementGroupMeasurand.SensorTypeId &&
                x.MeasurementPropertyName == measurementGroupMeasurand.MeasurementPropertyName &&
                x.ID != measurementGroupMeasurand.ID).Any())
            {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_UniqueSensorConfigurations);
            }
        }
    }

    #endregion

    #endregion
}
