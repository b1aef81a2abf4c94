using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;

namespace QualaNor.Core.NewSyncConcept;

public partial class DbSetCopier<TEntity>
{
    /// <summary>
    /// Every row of the table as stored (deleted rows and all scopes included), untracked.
    /// </summary>
    private IReadOnlyCollection<TEntity> ReadEntitiesToCopy(CoreDbContext sourceDb)
        => sourceDb.Set<TEntity>().AsNoTracking().ToArray();
}
