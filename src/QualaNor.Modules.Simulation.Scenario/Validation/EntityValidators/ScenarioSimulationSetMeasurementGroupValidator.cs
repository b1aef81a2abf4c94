/*
 * Keeps each measurement group linked at most once to a given simulation set. Added or modified
 * links are gathered from the request. For each one, the database is queried for another row with
 * the same ScenarioSimulationSetId and ScenarioMeasurementGroupId. The first match throws, leaving
 * any later entries unchecked.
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

public class ScenarioSimulationSetMeasurementGroupValidator : EntityValidator<ScenarioSimulationSetMeasurementGroup>
{
    #region  Methods

    #region  Overriden

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Only entries that IsModified() reports or that are in the Added state are checked;
        // deleted and unchanged entries are skipped.
        var simulationSetMeasurementGroups = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<ScenarioSimulationSetMeasurementGroup>()
            .ToArray();

        for (var i = 0; i < simulationSetMeasurementGroups.Length; i++)
        {
            var scenarioSimulationSetMeasurementGroup = simulationSetMeasurementGroups[i];
            // Like the other validators, this query excludes the entry's own ID, so a
            // modified row that is already stored does not match itself.
            var alreadyExists = dbContext.ScenarioSimulationSetMeasurementGroups.Where(x =>
                    x.ID != scenarioSimulationSetMeasurementGroup.ID &&
                    x.ScenarioSimulationSetId == scenarioSimulationSetMeasurementGroup.ScenarioSimulationSetId &&
                    x.ScenarioMeasurementGroupId == scenarioSimulationSetMeasurementGroup.ScenarioMeasurementGroupId)
                .Any();

            // Because the query reads stored rows, linking set 3 to group 7 fails only if another
            // row with a different ID already holds set 3 and group 7.
            if (alreadyExists)
            {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_UniqueScenarioMeasurementGroups);
            }
        }
    }

    #endregion

    #endregion
}
