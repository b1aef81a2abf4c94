/*
 * Base class for sanitizers of one entity type. Sanitize walks the change tracker's entries of
 * TEntity and hands each entity that is not Unchanged to SanitizeEntity. Subclasses override
 * SanitizeEntity to adjust values before they are saved.
 */
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers.Abstractions
{
  public abstract class EntitySanitizer<TEntity> : IEntitySanitizer
    where TEntity : class
  {
    #region IEntitySanitizer implementation
    public virtual void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
    {
      var entries = dbContext.ChangeTracker.Entries<TEntity>();
      // Added, Modified and Deleted entries all pass this filter.
      foreach (var entity in entries.Where(m => m.State != EntityState.Unchanged).Select(m => m.Entity))
      {
        SanitizeEntity(dbContext, entity);
      }
    }

    /// <summary>
    /// No-op by default. The SaveRequest is not passed down to this method.
    /// </summary>
    public virtual void SanitizeEntity(CoreDbContext dbContext, TEntity entity) { }
    #endregion
  }
}
