using System;
using System.Collections.Concurrent;

namespace QualaNor.Core.Classes
{
  /// <summary>
  /// Numbers the instances of each type (1, 2, ...), e.g. to tell consumers apart in logs.
  /// </summary>
  public class InstanceCounter
  {
    private readonly ConcurrentDictionary<Type, long> counts = new();

    public static InstanceCounter Default { get; } = new();

    public long Increment<T>() => counts.AddOrUpdate(typeof(T), 1, (_, count) => count + 1);
  }
}
