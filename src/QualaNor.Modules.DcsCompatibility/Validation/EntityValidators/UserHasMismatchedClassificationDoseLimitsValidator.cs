/*
 * For each added or modified User, collects its year, quarter, month and day dose limits and
 * throws a ValidationException if any limit that is found has an IsClassified value different from
 * the user's. A limit that cannot be found is null and is skipped.
 */
using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;

using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.DcsCompatibility.Resources;
using QualaNor.Modules.DcsCompatibility.Validation.Abstractions;

using System.Collections.Generic;
using System.Linq;


namespace QualaNor.Modules.DcsCompatibility.Validation.EntityValidators
{
    public class UserHasMismatchedClassificationDoseLimitsValidator : DcsEntityValidator<User>
    {
        public UserHasMismatchedClassificationDoseLimitsValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }


        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Iterate over user's modifications to the database
            foreach (var newOrModifiedUser in validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<User>())
            {
                // Get reference to all user dose limits
                var yearDoseLimit = newOrModifiedUser.YearDoseLimit ?? dbContext.DoseLimits.FirstOrDefault(m => m.ID == newOrModifiedUser.YearDoseLimitId);
                // The loaded navigation is used when set; otherwise the limit is queried by ID,
                // and a limit added in this same save but linked only by ID is not found by that
                // query.
                var quarterDoseLimit = newOrModifiedUser.QuarterDoseLimit ?? dbContext.DoseLimits.FirstOrDefault(m => m.ID == newOrModifiedUser.QuarterDoseLimitId);
                var monthDoseLimit = newOrModifiedUser.MonthDoseLimit ?? dbContext.DoseLimits.FirstOrDefault(m => m.ID == newOrModifiedUser.MonthDoseLimitId);
                var dayDoseLimit = newOrModifiedUser.DayDoseLimit ?? dbContext.DoseLimits.FirstOrDefault(m => m.ID == newOrModifiedUser.DayDoseLimitId);

                var doseLimits = new List<DoseLimit>() { yearDoseLimit, quarterDoseLimit, monthDoseLimit, dayDoseLimit };

                // Example: a classified user whose month limit is unclassified throws, while a
                // user with no limits found passes.
                if (doseLimits.Any(m => m?.IsClassified != null && m.IsClassified != newOrModifiedUser.IsClassified)) throw new ValidationException(LocalizedText.UserHasMismatchedClassificationDoseLimitsValidator_Exception);
            }
        }
    }
}
