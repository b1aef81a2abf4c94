using System;

namespace QualaNor.Core.Database.Validation.EntityValidators.Interfaces
{
	/// <summary>
	/// Validates the entities of the types it accepts before CoreDbContext saves them.
	/// </summary>
	public interface IEntityValidator
	{
		/// <summary>
		/// Checks if this validator can validate an entity with a given clr type.
		/// </summary>
		bool CanValidate(Type entityClrType);

		void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest);
	}
}
