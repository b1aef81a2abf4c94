using System.Collections.Generic;

namespace QualaNor.Core.Sync.Processors.Abstractions.Generic;

/// <summary>
/// Keys of every non-null entity must have the same length, so they can be compared byte for byte.
/// </summary>
public interface ISyncEqualityComparer<T> : IEqualityComparer<T>
{
    /// <returns>
    /// The fixed width byte array representing the ISyncableEntityKey for this comparer.
    /// It must either be null, or the exact same length as all other keys, also not null.
    /// </returns>
    byte[] GetEntityKey(T entity);
}
