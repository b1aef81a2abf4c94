/*
 * Compares entities by the values of a key object that the selector projects from them. Those
 * values are reduced to a SHA-256 byte key, which the base comparer uses for both equality and
 * hashing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.DataIntegration.Converters;

namespace QualaNor.Core.Sync;

public class EntityEqualityComparer<TEntity> : HashEqualityComparer<TEntity> where TEntity : class
{
  private readonly Func<TEntity, object> selector;

  public EntityEqualityComparer(Func<TEntity, object> selector)
  {
    this.selector = selector;
  }

  public override byte[] GetEntityKey(TEntity entity)
  {
    byte[] httpType = null;

    if (entity != null)
    {
      var zzz = GetPropertyValues(entity).ToList();
      for (int i = 0; i < zzz.Count(); i++)
      {
        var colVal = zzz[i];
        // Empty strings become null, so a key with Name "" and one with Name null hash the same.
        if (colVal is string str)
            {
          if (string.IsNullOrEmpty(str))
          {
            zzz[i] = null;
          }
        }
      }
      IEnumerable<object> values = zzz.AsEnumerable();

      var entType = entity.GetType();
      // The runtime type is appended, so two entity types with identical key values do not match.
      values = values.Append(entType);

      httpType = GetAggregateHashCode(values);
    }

    return httpType;
  }

  private IEnumerable<object> GetPropertyValues(TEntity obj)
  {
    var key = selector.Invoke(obj);

    var properties = key.GetType().GetProperties();
    var selectedValues = properties.Select(m => m.GetValue(key));
    return selectedValues;
  }

}
