/*
 * Keeps the end dates of radioactive source working-life extensions in step with their start dates
 * and durations before a save, reading pending changes from the change tracker. Modified or
 * deleted duration intervals whose entity type name mentions both the extension and "Duration"
 * cause their owning extension to be looked up and its end date recomputed. Added extensions get
 * an end date. Modified extensions either record a comment on the source when their deleted flag
 * flips, or re-chain later extensions when their start date moves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Observable;

namespace QualaNor.Modules.MeltaVio.Sanitizers
{
    public class RadioactiveSourceWorkingLifeExtensionSanitizer : IEntitySanitizer
    {
        public void Sanitize(Core.Database.CoreDbContext dbContext, SaveRequest saveRequest)
        {
            // Materialized now, so the set of extension entries handled below stays fixed while
            // the loops change other entities and add comments.
            List<EntityEntry<RadioactiveSourceWorkingLifeExtension>> radioactiveSourceWorkingLifeExtensionEntries
                = dbContext.ChangeTracker.Entries<RadioactiveSourceWorkingLifeExtension>()
                    .Where(m => m.State != EntityState.Unchanged).ToList();

            // Lazily evaluated: the filter runs only when the first loop enumerates it.
            IEnumerable<EntityEntry<DateTimeInterval>> dateTimeIntervalEntries = dbContext.ChangeTracker.Entries<DateTimeInterval>()
                .Where(m => m.Metadata.Name.Contains("RadioactiveSourceWorkingLifeExtension")
                            && (m.State == EntityState.Modified || m.State == EntityState.Deleted));

            foreach (EntityEntry<DateTimeInterval> entry in dateTimeIntervalEntries)
            {
                // The owning extension is found through the interval's ID, read from the entry's
                // original values.
                DateTimeInterval? dateTimeIntervalObject = entry?.OriginalValues.ToObject() as DateTimeInterval;
                if (dateTimeIntervalObject != null && entry.Metadata.Name.Contains("Duration"))
                {
                    // Runs a database query that matches extensions on the ID of their Duration
                    // interval.
                    RadioactiveSourceWorkingLifeExtension radioactiveSourceWorkingLifeExtension
                        = dbContext.RadioactiveSourceWorkingLifeExtensions.Where(m => m.Duration.ID == dateTimeIntervalObject.ID).FirstOrDefault();

                    // The end date is always derived from the start date plus the duration, so it
                    // is recomputed whenever the duration changes.
                    radioactiveSourceWorkingLifeExtension.EndDate
                        = radioactiveSourceWorkingLifeExtension.StartDate.AddInterval(radioactiveSourceWorkingLifeExtension.Duration);
                }
            }

            foreach (EntityEntry<RadioactiveSourceWorkingLifeExtension> entry in radioactiveSourceWorkingLifeExtensionEntries)
            {
                RadioactiveSourceWorkingLifeExtension db = entry.Entity;
                switch (entry.State)
                {
                    case EntityState.Added:
                        db.EndDate = db.StartDate.AddInterval(db.Duration);
                        break;
                    case EntityState.Modified:
                        // Detached snapshots of current and original property values let the two
                        // states be compared field by field.
                        RadioactiveSourceWorkingLifeExtension currentValue = (RadioactiveSourceWorkingLifeExtension)entry.CurrentValues.ToObject();
                        RadioactiveSourceWorkingLifeExtension originalValue = (RadioactiveSourceWorkingLifeExtension)entry.OriginalValues.ToObject();

                        // A change to the deleted flag takes precedence, so a start-date change in
                        // the same save does not re-chain later extensions.
                        if (currentValue.IsDeleted != originalValue.IsDeleted)
                        {
                            var comment = new DbEntityComment()
                            {
                                AssetId = currentValue.RadioactiveSourceId,
                                IsSystemGenerated = false,
                                Content = string.Format(
                                    Resources.LocalizedText.RadioactiveSourceWorkingLifeExtensionSanitizer_DeleteExtension_Comment_Text,
                                    DateTimeOffset.UtcNow.ToString("g"),
                                    db.Duration)
                            };

                            dbContext.Comments.Add(comment);
                        }
                        else if (currentValue.StartDate != originalValue.StartDate)
                        {
                            // The original value is passed so later extensions are chosen relative
                            // to the old start date.
                            UpdateFutureExtensionDates(db, originalValue, dbContext);
                        }

                        break;
                    // Deleted extensions need no date work here.
                    case EntityState.Deleted:
                        break;
                }
            }
        }

        private void UpdateFutureExtensionDates(RadioactiveSourceWorkingLifeExtension workingLifeExtension,
            RadioactiveSourceWorkingLifeExtension originalValue, Core.Database.CoreDbContext dbContext)
        {
            // Loads the source with its non-deleted extensions starting on or after the edited
            // extension's old start date, excluding that extension itself, ordered by start date.
            var query = from r in dbContext.RadioactiveSources
                where r.ID == workingLifeExtension.RadioactiveSourceId
                select new
                {
                    RadioactiveSource = r,
                    FutureExtensions = r.WorkingLifeExtensions
                        .Where(e => e.IsDeleted == false && e.StartDate >= originalValue.StartDate &&
                                    e.ID != workingLifeExtension.ID)
                        .OrderBy(m => m.StartDate).ToList()
                };

            var data = query.First();

            workingLifeExtension.EndDate
                = workingLifeExtension.StartDate.AddInterval(workingLifeExtension.Duration);

            // Chains the extensions: each one starts at the previous end date and ends at its own
            // start plus its duration, so with three extensions the third starts where the second
            // ends.
            DateTimeOffset previousExtensionEndDate = workingLifeExtension.EndDate;
            foreach (RadioactiveSourceWorkingLifeExtension extension in data.FutureExtensions)
            {
                extension.StartDate = previousExtensionEndDate;

                extension.EndDate
                    = extension.StartDate.AddInterval(extension.Duration);

                previousExtensionEndDate = extension.EndDate;
            }
        }
    }
}
