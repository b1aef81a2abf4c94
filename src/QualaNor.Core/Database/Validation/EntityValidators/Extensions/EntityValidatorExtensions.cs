/*
 * Runs one validator over a new DbValidationRequest built from the whole context, so callers need
 * not supply a request.
 */
using QualaNor.Core.Database.Validation.EntityValidators.Interfaces;

namespace QualaNor.Core.Database.Validation.EntityValidators.Extensions
{
	public static class EntityValidatorExtensions
	{
		public static void Validate(this IEntityValidator validator, CoreDbContext dbContext)
		{
			var validationRequest = new DbValidationRequest(dbContext);
			validator.Validate(dbContext, validationRequest);
		}
	}
}
