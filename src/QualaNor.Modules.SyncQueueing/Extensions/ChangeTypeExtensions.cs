using QualaNor.Core.DbModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for the <see cref="ChangeType"/> enum.
/// </summary>
public static class ChangeTypeExtensions
{
    /// <summary>
    /// Flattens the specified collection of <see cref="ChangeType"/> values into a single representative value.
    /// </summary>
    /// <param name="changeTypes">The collection of <see cref="ChangeType"/> values to flatten. Cannot be null.</param>
    /// <returns>
    /// <see langword="null"/> if the collection contains both <see cref="ChangeType.Insert"/> and <see
    /// cref="ChangeType.Delete"/>; <see cref="ChangeType.Delete"/> if only <see cref="ChangeType.Delete"/> is present;
    /// <see cref="ChangeType.Insert"/> if only <see cref="ChangeType.Insert"/> is present;
    /// otherwise, <see cref="ChangeType.Update"/>.
    /// </returns>
    public static ChangeType? Flatten(this IEnumerable<ChangeType> changeTypes)
    {
        // Insert(0) & Delete(2) = No change -> null
        if (changeTypes.Contains(ChangeType.Insert) && changeTypes.Contains(ChangeType.Delete))
        {
            // Any mix holding both an insert and a delete cancels out, so the caller gets no
            // change at all; this check must stay first or the delete branch below would win.
            return null;
        }

        // If Delete present without Insert: net effect is removal
        if (changeTypes.Contains(ChangeType.Delete))
        {
            // An empty sequence reaches none of the returns above and falls through to Update, so
            // callers with no changes still get a value.
            return ChangeType.Delete;
        }

        // If Insert present (no Delete): net effect is insertion
        if (changeTypes.Contains(ChangeType.Insert))
        {
            // Insert together with updates still reads as an insert, since the receiver has never
            // seen the record.
            return ChangeType.Insert;
        }

        // Otherwise it's an update
        return ChangeType.Update;
    }
}
