/*
 * Rejects scenario points that are being added or modified when their hot zone radius is zero or
 * negative, throwing a localized validation exception at the first such point.
 */
using System.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Simulation.Resources;

namespace QualaNor.Modules.Simulation.Validation.EntityValidators;

public class ScenarioPointValidator : EntityValidator<ScenarioPoint>
{
    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        // Unchanged or deleted entries are skipped, and entries of other entity types are dropped
        // by the type filter.
        var entities = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<ScenarioPoint>()
            .ToArray();

        foreach (var entity in entities)
        {
            // Zero fails as well as negatives, so only values above zero are accepted.
            if (entity.HotZoneRadiusKm <= 0)
            {
                throw new Sylenix.Observable.Validation.ValidationException(LocalizedText.CoreDbContext_Exception_InvalidScenarioPointRadius);
            }
        }
    }
}
