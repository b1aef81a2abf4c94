/*
 * Rejects each added or modified Department whose Code is empty, not an integer, or outside 0 to
 * 4999, throwing a ValidationException at the first failure.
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
    public class DcsDepartmentValidator : DcsEntityValidator<Department>
    {
        public DcsDepartmentValidator(CoreDbContext dbContext) : base(dbContext)
        {
        }


        public override void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest)
        {
            // Iterate over user's modifications to the database
            foreach (var department in validationRequest.Entries.Where(m => m.IsModified() || m.State == EntityState.Added).Select(m => m.Entity).OfType<Department>())
            {
                // A null or empty Code is reported before parsing.
                if (string.IsNullOrEmpty(department.Code)) throw new ValidationException(LocalizedText.DcsDepartmentValidator_Exception_CodeRequired);

                // A code too large for an int fails here with the integer message, not the range
                // one.
                if (!int.TryParse(department.Code, out int codeAsInt)) throw new ValidationException(LocalizedText.DcsDepartmentValidator_Exception_IntegerCodeRequired);

                // Accepts 0 through 4999, so "-1" and "5000" both throw; no code valid here also
                // passes DcsCompanyValidator, which needs 5000 or more.
                if (codeAsInt < 0 || codeAsInt >= 5000) throw new ValidationException(LocalizedText.DcsDepartmentValidator_Exception_CodeOutOfRange);
            }
        }
    }
}
