/*
 * Exposes Now and UtcNow as DateTime properties, so the time is read through an interface.
 */
using System;

namespace QualaNor.Core.Sync;

public interface IDateTimeProvider
{
    DateTime Now { get; }
    DateTime UtcNow { get; }
}
