/*
 * Rejects each added or modified Company whose Code is empty, not an integer, or below
 * CODE_THRESHOLD; the first failing company throws a ValidationException, which ends the check for
 * the whole request.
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

using System.Linq;


namespace QualaNor.Modules.DcsCompatibility.Validation.EntityValidators
{
    public class DcsCompanyValidator : DcsEntityValidator<Company>
    {
        /// <summary>
        /// Lowest accepted company code: 5000 passes, 4999 is rejected.
        /// </summary>
        public const int CODE_THRESHOLD = 5000;


        public DcsCompanyValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }


        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Iterate over user's modifications to the database
            foreach (var company in validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<Company>())
            {
                // A null or empty Code gets its own message before any parsing.
                if (string.IsNullOrEmpty(company.Code)) throw new ValidationException(LocalizedText.DcsCompanyValidator_Exception_CodeRequired);

                // " 6000" parses, while "12.5" or a number beyond int range fails here rather than
                // at the range check.
                if (!int.TryParse(company.Code, out int codeAsInt)) throw new ValidationException(LocalizedText.DcsCompanyValidator_Exception_IntegerCodeRequired);

                if (codeAsInt < CODE_THRESHOLD) throw new ValidationException(LocalizedText.DcsCompanyValidator_Exception_CodeOutOfRange);
            }
        }
    }
}
