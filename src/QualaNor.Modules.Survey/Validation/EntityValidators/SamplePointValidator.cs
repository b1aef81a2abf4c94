/*
 * Enforces that every modified or deleted sample point in a save belongs to an EpVehicleSensor. It
 * throws on the first sample point that breaks this rule.
 */
namespace QualaNor.Modules.Survey.Validation.EntityValidators
{
    using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
    using QualaNor.Core.DbModels;
    using QualaNor.Core.DbModels.SamplePoints.Abstractions;
    using QualaNor.Modules.Survey.Resources;
    using System;
    using System.Linq;
    using Sylenix.Observable.EntityFramework.Extensions;
    using Sylenix.Observable.Validation;

    public class SamplePointValidator : EntityValidator<SamplePoint>
    {
        public override void Validate(Core.Database.CoreDbContext dbContext, Core.Database.Validation.DbValidationRequest validationRequest)
        {
            // Entries are kept when IsModified() is true or their state is Deleted. OfType then
            // drops every entity that is not a SamplePoint.
            foreach (SamplePoint samplePoint in validationRequest.Entries.Where(m => m.IsModified() || m.State == Microsoft.EntityFrameworkCore.EntityState.Deleted).Select(m => m.Entity).OfType<SamplePoint>())
            {
                // Getting the sensor to validate the type
                Sensor sensor = samplePoint.Sensor ?? dbContext.Sensors.SingleOrDefault(x => x.ID == samplePoint.SensorId) ?? throw new InvalidOperationException(string.Format("Unable to find a sensor with ID '{0}'.", samplePoint.SensorId));

                // The sensor comes from the loaded navigation property, otherwise from a query by
                // SensorId, and a missing sensor throws InvalidOperationException. Any sensor that
                // is not an EpVehicleSensor or derived from one throws here, so later entries are
                // never checked.
                if (sensor is not EpVehicleSensor)
                {
                    throw new ValidationException(LocalizedText.SamplePointValidator_Exception_SamplePointSensorMustBeAnEpVehicle);
                }
            }
        }
    }
}
