/*
 * Rejects added or modified sensor references that would pair a sensor with a measurement group
 * when another stored row already makes that pairing. The validator gathers the relevant entries
 * from the request and queries the database once for each one. It throws on the first conflict, so
 * entries after it go unchecked.
 */
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;

namespace QualaNor.Modules.Simulation.Scenario.Validation.EntityValidators;

public class MeasurementGroupSensorReferenceValidator : EntityValidator<ScenarioMeasurementGroupSensorReference>
{
    #region  Methods

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        var sensorReferences = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<ScenarioMeasurementGroupSensorReference>()
            .ToArray();

        for (var i = 0; i < sensorReferences.Length; i++)
        {
            var sensorReference = sensorReferences[i];

            // A row counts as a duplicate only if both SensorId and ScenarioMeasurementGroupId
            // match and its ID differs from this entry's.
            if (dbContext.ScenarioMeasurementGroupSensorReferences.Any(x =>
                x.SensorId == sensorReference.SensorId &&
                x.ScenarioMeasurementGroupId == sensorReference.ScenarioMeasurementGroupId &&
                x.ID != sensorReference.ID))
            {
                throw new ValidationException(LocalizedText.Exception_UniqueMeasurementGroupSensorReferences);
            }
        }
    }

    #endregion
}
