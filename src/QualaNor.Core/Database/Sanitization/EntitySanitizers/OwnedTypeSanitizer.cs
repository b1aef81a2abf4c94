/*
 * Makes sure that changes to owned entities are saved through their owner. For every tracked owned
 * entry that is not Unchanged, its owner entry is found. If that owner is Unchanged or Detached,
 * it is marked Modified.
 */
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable.EntityFramework.Extensions;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;

namespace QualaNor.Core.Database.Sanitization.EntitySanitizers
{
  public class OwnedTypeSanitizer : IEntitySanitizer
  {
    #region IEntitySanitizer implementation
    public void Sanitize(CoreDbContext dbContext, SaveRequest saveRequest)
    {
      var entries = dbContext.ChangeTracker.Entries();
      // ToArray snapshots the entries before owner states change, because setting a state can
      // alter what the tracker enumerates.
      foreach (var entry in entries.Where(m => m.State != EntityState.Unchanged &&
        m.Metadata.IsOwned()).ToArray())
      {
        var ownerEntry = entry.FindOwnerEntry(entries);
        if (ownerEntry != null)
        {
          // Setting a Detached owner to Modified also starts tracking it.
          if (ownerEntry.State == EntityState.Unchanged || ownerEntry.State == EntityState.Detached)
            ownerEntry.State = EntityState.Modified;
        }
      }
    }
    #endregion
  }
}
