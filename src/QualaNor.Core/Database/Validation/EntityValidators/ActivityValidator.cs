/*
 * Enforces activity-code rules on Activity entities that are added or modified in a validation
 * request. Entries are grouped by DomainId so that each domain's DisplaySettings decide whether
 * codes must be unique. When they must be, each activity in the group is checked against the group
 * and the database for a duplicate enabled code, and then for an empty code. The first failure
 * throws a ValidationException.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using QualaNor.Core.Database.Validation.EntityValidators.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using Sylenix.Linq;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace QualaNor.Core.Database.Validation.EntityValidators
{
    public class ActivityValidator : EntityValidator<Activity>
    {
        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            var modifiedActivities = validationRequest.Entries
                .Where(m => m.IsModified() || m.State == EntityState.Added)
                .Select(m => m.Entity)
                .OfType<Activity>();

            foreach (var group in modifiedActivities.GroupBy(m => m.DomainId))
            {
                var domainId = group.Key;
                // A domain without stored settings falls back to a default DisplaySettings
                // instance.
                var displaySettings = DisplaySettings.GetDomainSettings(domainId) ?? new DisplaySettings();

                // It is important to ensure that the Activity Code is unique especially when pulling entities from the server
                if (displaySettings.IsUniqueActivityCodeRequired)
                {
                    foreach (var activity in group)
                    {
                        Expression<Func<Activity, bool>> activityCodeExpression = m => m.IsEnabled && 
                            !string.IsNullOrEmpty(m.ActivityCode) && 
                            m.ActivityCode == activity.ActivityCode;

                        // We need to find any duplicates in this validation request or and existing in the database
                        if (group.Union(dbContext.Activities.Where(activityCodeExpression)).Where(activityCodeExpression.Compile())
                            .GroupBy(m => m.ActivityCode)
                            .Any(m => m.Count() > 1))
                        {
                            throw new ValidationException(string.Format(LocalizedText.ActivityValidator_DuplicateActivityCode_ExceptionFormat, activity.ActivityCode));
                        }

                        // No empty activity codes allowed
                        if (string.IsNullOrWhiteSpace(activity.ActivityCode))
                        {
                            throw new ValidationException(LocalizedText.ActivityValidator_ActivityCodeRequired_Exception);
                        }
                    }
                }
            }
        }
    }
}
