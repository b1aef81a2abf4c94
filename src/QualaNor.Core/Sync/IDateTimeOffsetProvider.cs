/*
 * Exposes Now and UtcNow as DateTimeOffset properties, so the time is read through an interface.
 */
using System;

namespace QualaNor.Core.Sync;

public interface IDateTimeOffsetProvider
{
    DateTimeOffset Now { get; }
    DateTimeOffset UtcNow { get; }
}
