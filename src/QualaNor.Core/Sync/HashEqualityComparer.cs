/*
 * Base for comparers that reduce an entity to a byte-array key from GetEntityKey, which Equals and
 * GetHashCode both use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using QualaNor.Core.Sync.Processors.Abstractions.Generic;
using QualaNor.DataIntegration.Converters;

namespace QualaNor.Core.Sync;

public abstract class HashEqualityComparer<TEntity> : ISyncEqualityComparer<TEntity>
{

  public abstract byte[] GetEntityKey(TEntity entity);

  public bool Equals(TEntity x, TEntity y)
  {
    var xHash = GetEntityKey(x);
    var yHash = GetEntityKey(y);

    // Keys must match byte for byte; two null keys count as equal, one null key as unequal.
    return xHash is not null && yHash is not null ? xHash.SequenceEqual(yHash) : xHash is null && yHash is null;
  }

  public int GetHashCode([DisallowNull] TEntity obj)
  {
    var hash = GetEntityKey(obj);

    // Key bytes fold through HashCode.Combine starting at 0, so a null key hashes to 0.
    var output = hash is not null ? hash.Aggregate(0, (x, y) => HashCode.Combine(x, y)) : 0;
    return output;
  }

  protected byte[] GetAggregateHashCode(IEnumerable<object> input)
  {
    byte[] sha256 = HashConverter.Sha256Convert(input);
    return sha256;
  }

}
