using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Modules.MeltaVio.Resources;
using QualaNor.Observable.Models;
using Sylenix.Observable.Validation;

namespace QualaNor.Modules.MeltaVio.Validation.EntityValidators
{
    /// <summary>
    /// Entity validator for the radioactive source working life extension model
    /// </summary>
    public class RadioactiveSourceWorkingLifeExtensionValidator : EntityValidator<RadioactiveSourceWorkingLifeExtension>
    {
        /// <summary>
        /// The tracker is queried directly instead of the request entries, so every added or
        /// modified extension in the context is checked.
        /// </summary>
        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            var modelList = dbContext.ChangeTracker.Entries<RadioactiveSourceWorkingLifeExtension>().Where(m => m.State == EntityState.Added || m.State == EntityState.Modified).ToList();

            foreach (var workingLifeExtensionEntry in modelList)
            {
                // A new extension or a changed start date triggers the check; edits to other fields
                // of an older extension are allowed.
                var isDatesUpdated = workingLifeExtensionEntry.State == EntityState.Added || workingLifeExtensionEntry.Properties.Single(m => m.Metadata.Name == nameof(RadioactiveSourceWorkingLifeExtension.StartDate)).IsModified;

                if (!isDatesUpdated)
                {
                    continue;
                }

                var workingLifeExtension = workingLifeExtensionEntry.Entity;

                //Load the source with its working life extensions that are not deleted
                workingLifeExtension.RadioactiveSource = dbContext.RadioactiveSources
                    .Where(m => m.ID == workingLifeExtension.RadioactiveSourceId)
                    .Include(m => m.WorkingLifeExtensions.Where(workingLifeExtension => workingLifeExtension.IsDeleted == false))
                    .FirstOrDefault();

                // The check relies on the source and its filtered extensions being loaded just
                // above; they are assigned before this check for that reason.
                if(workingLifeExtension.IsLatestWorkingLifeExtension == false)
                {
                    throw new ValidationException(LocalizedText.RadioactiveSourceWorkingLifeExtensionValidator_WorkingLifeExtensionNotLatest_Exception);
                }
            }
        }
    }
}
