/*
 * Two operations on a copier: Clear, and CopyFrom, which takes a source CoreDbContext and returns
 * an int.
 */
using QualaNor.Core.Database;

namespace QualaNor.Core.NewSyncConcept;

public interface IDbSetCopier
{
    void Clear();
    int CopyFrom(CoreDbContext sourceDb);
}
