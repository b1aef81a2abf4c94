/*
 * Rejects added or modified point-position measurement group values whose Value is NaN or positive
 * or negative infinity. Every finite number passes, including zero and negatives. The first bad
 * entry throws, with the localized name of the value field formatted into the message.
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

public class ScenarioPointPositionMeasurementGroupValueValidator : EntityValidator<ScenarioPointPositionMeasurmentGroupValue>
{
    #region  Methods

    #region  Overriden

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        var measurmentGroupValues = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<ScenarioPointPositionMeasurmentGroupValue>()
            .ToArray();

        for (var i = 0; i < measurmentGroupValues.Length; i++)
        {
            var value = measurmentGroupValues[i];

            // For example, 1.0 / 0.0 gives infinity and 0.0 / 0.0 gives NaN, and both fail here.
            if (double.IsNaN(value.Value) || double.IsInfinity(value.Value))
            {
                throw new ValidationException(string.Format(LocalizedText.NumericFieldValue_Exception_ValueRequired, LocalizedText.ScenarioPointPositionMeasurmentGroupValue_Value));
            }
        }
    }

    #endregion

    #endregion
}
