using Microsoft.EntityFrameworkCore;

namespace QualaNor.Core.Database.Validation.Abstractions
{
	/// <summary>
	/// An entity whose links to other rows are checked against the database before saving.
	/// </summary>
	public interface IRelatedEntityValidatableEntity
	{
		void ValidateRelatedEntities(DbContext context);
	}
}
