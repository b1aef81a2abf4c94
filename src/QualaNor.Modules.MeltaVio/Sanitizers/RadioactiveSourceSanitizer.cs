/*
 * Recalculates the base expiry date of every added or modified radioactive source that is tracked
 * for save, and keeps a matching working-life extension tied to that date. For a modified source
 * whose working life, manufacture date or end date override has changed, the live extension that
 * starts at the old base expiry date is found first. The base expiry date is then recomputed, and
 * the extension's start date is moved to the new value.
 */
using System.Linq;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.MeltaVio.Sanitizers;

public class RadioactiveSourceSanitizer : IEntitySanitizer
{
    public void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
    {
        // Deleted entries also pass this filter, but neither branch below acts on them.
        var addedOrModifiedEntries = dbContext.ChangeTracker.Entries<RadioactiveSource>().Where(m => m.State != Microsoft.EntityFrameworkCore.EntityState.Unchanged);

        foreach (var entry in addedOrModifiedEntries)
        {
            var radioactiveSource = entry.Entity;

            RadioactiveSourceWorkingLifeExtension workingLifeExt = null;

            if (entry.State == Microsoft.EntityFrameworkCore.EntityState.Modified)
            {
                var currentSource = (RadioactiveSource)entry.CurrentValues.ToObject();
                var originalSource = (RadioactiveSource)entry.OriginalValues.ToObject();

                if (currentSource.WorkingLifeYears != originalSource.WorkingLifeYears ||
                    currentSource.ManufactureDate != originalSource.ManufactureDate ||
                    currentSource.WorkingLifeEndDateOverride != originalSource.WorkingLifeEndDateOverride)
                {
                    // This lookup must run before the recalculation below, because it matches on
                    // the BaseExpiryDate the entity holds before this method overwrites it.
                    workingLifeExt = dbContext.RadioactiveSourceWorkingLifeExtensions
                        .Where(m => m.RadioactiveSourceId == radioactiveSource.ID && !m.IsDeleted &&
                                    m.StartDate == radioactiveSource.BaseExpiryDate).FirstOrDefault();
                }
            }

            if (entry.State == Microsoft.EntityFrameworkCore.EntityState.Added || entry.State == Microsoft.EntityFrameworkCore.EntityState.Modified)
            {
                // Recalculate base expiry date
                radioactiveSource.BaseExpiryDate = radioactiveSource.ManufactureDate.AddYearsAsDouble(radioactiveSource.WorkingLifeYears);
            }

            if (workingLifeExt != null)
            {
                // Update the extension start date
                workingLifeExt.StartDate = radioactiveSource.BaseExpiryDate;
            }
        }
    }
}
