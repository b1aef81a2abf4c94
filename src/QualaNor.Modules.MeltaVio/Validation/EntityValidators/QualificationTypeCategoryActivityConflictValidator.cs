/*
 * Rejects a save when a qualification type limited to some asset type categories is required by an
 * activity whose asset type is in another category. Each added, modified or deleted
 * activity-requirement link or category link is turned into a set of qualification types and a set
 * of activities. For an activity link, the set is that activity and all of its required
 * qualification types. For a category link, it is that qualification type and every activity
 * requiring it. Every pair is then compared, and the first conflict throws a ValidationException.
 */
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.MeltaVio.Resources;
using Sylenix.Observable.Validation;

namespace QualaNor.Modules.MeltaVio.Validation.EntityValidators
{

    /// <summary>
    /// Entity validator that checks the asset type categories of qualification types against the activities requiring them
    /// </summary>
    public class QualificationTypeCategoryActivityConflictValidator : Core.Database.Validation.EntityValidators.Interfaces.IEntityValidator
    {
        /// <summary>
        /// Checks if this validator can validate an entity with a given clr type
        /// </summary>
        /// <param name="entityClrType">The entity type</param>
        public bool CanValidate(Type entityClrType)
        {
            return entityClrType.Is<ActivityQualificationType>() || entityClrType.Is<AssetTypeCategoryQualificationTypeRelationship>();
        }

        public void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Deleted links are checked too, against whatever the related entities now hold.
            var modelList = validationRequest.Entries
                .Where(m => m.IsModified() || m.State == EntityState.Added || m.State == EntityState.Deleted)
                .Where(m => m.Entity is ActivityQualificationType || m.Entity is AssetTypeCategoryQualificationTypeRelationship)
                .Select(m => m.Entity);

            foreach (var model in modelList)
            {
                // The lists are rebuilt for each changed entry, so a pair touched by several
                // entries is checked more than once.
                List<QualificationType> qualificationTypeList = new List<QualificationType>();
                List<Activity> activityList = new List<Activity>();

                if (model is ActivityQualificationType modifiedActivityQualificationType)
                {
                    // The loaded navigation is used if present, otherwise the activity is queried
                    // with its required qualification types.
                    var modifiedActivity = modifiedActivityQualificationType.Activity ?? dbContext.Activities
                        .Include(m => m.RequiredQualificationTypes)
                        .FirstOrDefault(m => m.ID == modifiedActivityQualificationType.ActivityId);

                    activityList.Add(modifiedActivity);
                    qualificationTypeList.AddRange(modifiedActivity.RequiredQualificationTypes);
                }
                else if (model is AssetTypeCategoryQualificationTypeRelationship modifiedRelationship)
                {
                    var modifiedQualificationType = modifiedRelationship.QualificationType ?? dbContext.QualificationTypes
                        .Include(m => m.AssetTypeCategories)
                        .FirstOrDefault(m => m.ID == modifiedRelationship.QualificationTypeId);

                    qualificationTypeList.Add(modifiedQualificationType);

                    // This query runs against the database, so it returns the activities whose
                    // requirement is already stored.
                    activityList.AddRange(dbContext.Activities.Where(m => m.RequiredQualificationTypes.Any(q => q.ID == modifiedRelationship.QualificationTypeId)));
                }

                foreach (var qualificationType in qualificationTypeList)
                {
                    // Lazy Loading is not working at this moment...
                    dbContext.Entry(qualificationType).Collection(m => m.AssetTypeCategories).Load();

                    // This is a deferred sequence, so each Any below enumerates the loaded
                    // category links again.
                    var qualificationTypeCategoryIds = qualificationType.AssetTypeCategories.Select(m => m.AssetTypeCategoryId);

                    // Run through all activities in the list
                    foreach (var currentActivity in activityList)
                    {
                        // The asset type comes from the navigation if loaded, otherwise from a
                        // query by AssetTypeId.
                        var activityAssetType = currentActivity.AssetType ?? dbContext.AssetTypes.Include(m => m.Category).FirstOrDefault(m => m.ID == currentActivity.AssetTypeId);
                        var activityCategoryId = activityAssetType.CategoryId;

                        var hasNoCategories = !qualificationTypeCategoryIds.Any();
                        var activityCategoryIdInList = qualificationTypeCategoryIds.Any(m => m == activityCategoryId);

                        // A qualification type with no categories fits every activity. For
                        // example, with categories {3, 5}, an activity in category 5 passes, while
                        // an activity in category 7 throws.
                        if (hasNoCategories == false && activityCategoryIdInList == false)
                        {
                            throw new ValidationException(string.Format(
                                LocalizedText.QualificationTypeCategoryActivityConflictValidator_ConflictFound_ExceptionFormat,
                                qualificationType.Name,
                                currentActivity.Name
                                ));
                        }
                    }

                }
            }
        }
    }
}
