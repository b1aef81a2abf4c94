using Sylenix.Observable;
using Sylenix.Observable.EntityFramework.Extensions;
using Sylenix.Observable.Validation;

using Microsoft.EntityFrameworkCore;

using QualaNor.Core.Classes.Enums;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.DcsCompatibility.Resources;
using QualaNor.Modules.DcsCompatibility.Validation.Abstractions;

using System.Linq;


namespace QualaNor.Modules.DcsCompatibility.Validation.EntityValidators
{
    /// <summary>
    /// Allows a manual expiry date only on qualifications whose type is Manual, and then
    /// requires it to fall after the qualification date.
    /// </summary>
    public class DcsUserQualificationValidator : DcsEntityValidator<UserQualification>
    {
        public DcsUserQualificationValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }


        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Iterate over user's modifications to the database
            foreach (var userQualification in validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<UserQualification>())
            {
                // Queries the database, so a qualification type added in this same save and not
                // yet stored is not found and counts as not Manual.
                var qualificationType = dbContext.QualificationTypes.FirstOrDefault(m => m.ID == userQualification.TypeId);
                // A missing type takes the else branch, so any manual expiry date is then
                // rejected.
                if (qualificationType != null && qualificationType.PeriodType == QualificationPeriodType.Manual)
                {
                    // A Manual qualification with no manual date needs no further check.
                    if (userQualification.ManualExpiryDate.HasValue)
                    {
                        // The user has manually set an expiry date
                        if (userQualification.ManualExpiryDate.Value <= userQualification.DateQualified)
                        {
                            // The end date must be after the qualification date
                            throw new ValidationException(LocalizedText.DcsUserQualificationValidator_Exception_EndDateMustBeAfterStartDate);
                        }
                    }
                }
                else
                {
                    // Other period types get their expiry from the type, so any manual expiry date
                    // is rejected.
                    if (userQualification.ManualExpiryDate.HasValue)
                    {
                        throw new ValidationException(LocalizedText.DcsUserQualificationValidator_Exception_ManualExpiryDateNotEnabled);
                    }
                }
            }
        }
    }
}
