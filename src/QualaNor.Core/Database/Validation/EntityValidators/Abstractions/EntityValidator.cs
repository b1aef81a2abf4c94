/*
 * Base for validators bound to one entity type: subclasses implement Validate, and CanValidate
 * gates by the Is<TEntity> type test.
 */
using Sylenix;
using Sylenix.Observable.Validation;
using QualaNor.Core.Database.Validation.EntityValidators.Interfaces;

namespace QualaNor.Core.Database.Validation.EntityValidators.Abstractions
{
	public abstract class EntityValidator<TEntity>: IEntityValidator
		where TEntity: class
	{
		public abstract void Validate(CoreDbContext dbContext, DbValidationRequest validationRequest);

		/// <inheritdoc />
		public virtual bool CanValidate(Type entityClrType)
		{
			return entityClrType.Is<TEntity>();
		}
	}
}
