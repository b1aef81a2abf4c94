using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Resources;

namespace QualaNor.Modules.Simulation.Scenario.Validation.EntityValidators;

/// <summary>
/// Guards the rule that a simulation set that survives the save keeps at least one timeline point.
/// </summary>
public class ScenarioTimelinePointValidator : EntityValidator<ScenarioTimelinePoint>
{
    #region  Methods

    #region  Overriden

    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // When timeline points are deleted while their simulation set is kept, we want to make sure
        // that there will always be a timeline point left for that simulation set.
        var deletedTimelinePoints = validationRequest.Entries
            .Where(m => m.State == EntityState.Deleted)
            .Select(m => m.Entity)
            .OfType<ScenarioTimelinePoint>();

        // Points deleted together with their simulation set are skipped, so removing a whole set
        // is not blocked by this rule.
        var deletedSimulationSets = validationRequest.Entries
            .Where(m => m.State == EntityState.Deleted)
            .Select(m => m.Entity)
            .OfType<ScenarioSimulationSet>();

        foreach (var deletedTimelinePoint in deletedTimelinePoints.Where(x => !deletedSimulationSets.Any(ss => ss.ID == x.ScenarioSimulationSetId)))
        {
            // The count reads the database and excludes every point of the same set that is
            // deleted in this save, so the set cannot end up empty.
            var deletedIdsOfSet = deletedTimelinePoints
                .Where(p => p.ScenarioSimulationSetId == deletedTimelinePoint.ScenarioSimulationSetId)
                .Select(p => p.ID)
                .ToList();
            if(dbContext.ScenarioTimelinePoints.Count(x => x.ScenarioSimulationSetId == deletedTimelinePoint.ScenarioSimulationSetId && !deletedIdsOfSet.Contains(x.ID)) < 1)
            {
                throw new ValidationException(LocalizedText.ScenarioTimelinePoint_Exception_NoTimelinePointsOnScenario);
            }
        }
    }

    #endregion

    #endregion
}
