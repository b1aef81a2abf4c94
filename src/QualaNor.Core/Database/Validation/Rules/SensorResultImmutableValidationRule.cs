/*
 * Treats SensorResult rows as write-once. The request fails if any SensorResult entry is marked
 * Deleted, or if a modified SensorResult has any property marked modified. Both failures are
 * reported as a ValidationException.
 */
using System.Collections.Generic;
using System.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database.Validation.Rules.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Database.Validation.Rules
{
    public class SensorResultImmutableValidationRule : ValidationRule
    {
        public override void Validate(IEnumerable<EntityEntry> entries)
        {
            var sensorResultEntries = entries
                .Where(m => m.Entity is SensorResult);

            // Sensor Results should never be deleted
            if (sensorResultEntries.Any(m => m.State == EntityState.Deleted))
            {
                throw new ValidationException(LocalizedText.SensorResultImmutableValidationRule_Exception_SensorResultsCannotBeDeleted);
            }

            var modifiedSensorResultEntries = sensorResultEntries
                .Where(m => m.IsModified());

            foreach(var entry in modifiedSensorResultEntries)
            {
                // For each modified sensor result, loop through the modified properties.
                // An exception is thrown if a property has been modified which should be immutable.
                var modifiedProperties = entry.Properties.Where(m => m.IsModified()).Select(m => m.Metadata.Name);
                // The property names are projected, but only their presence counts: one modified
                // property of any name rejects the whole request.
                if (modifiedProperties.Any())
                {
                    throw new ValidationException(LocalizedText.SensorResultImmutableValidationRule_Exception_SensorResultsCannotBeModified);
                }
            }
        }
    }
}
