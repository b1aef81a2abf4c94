/*
 * Checks each simulation set being added or modified against the database: its name must not be
 * used by another set, and no simulation run may reference it. Either failure throws a localized
 * validation exception at the first failing set.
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

public class SimulationSetValidator : EntityValidator<SimulationSet>
{
    public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
    {
        var entities = validationRequest.Entries
            .Where(m => m.IsModified() || m.State == EntityState.Added)
            .Select(m => m.Entity)
            .OfType<SimulationSet>()
            .ToArray();

        foreach (var entity in entities)
        {
            // The ID comparison excludes the set itself, so saving a set under its own unchanged
            // name passes.
            var doubled = dbContext.SimulationSets.Where(x => x.Name == entity.Name && x.ID != entity.ID).Any();
            if (doubled) throw new Sylenix.Observable.Validation.ValidationException(QualaNor.Core.Resources.LocalizedText.CoreDbContext_Exception_UniqueSimulationSetName);

            // Any stored run with this set's ID blocks the save, even when only the name changed.
            var but = dbContext.SimulationRuns.Where(x => x.SimulationSetId == entity.ID).Any();
            if (but) throw new Sylenix.Observable.Validation.ValidationException(LocalizedText.CoreDbContext_Exception_ChangedRunningSimulationSet);
        }
    }
}
