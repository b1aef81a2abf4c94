using System;
using System.Collections.Generic;
using System.Linq;
using Sylenix;
using Sylenix.Linq;
using Microsoft.Extensions.Logging;
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;

namespace QualaNor.Modules.SyncQueueing.ConflictResolution
{
/// <summary>
/// Maps an entity CLR type to the resolver that handles it, caching each lookup result so later
/// calls for that type skip the search.
/// </summary>
public class SyncConflictResolverFactory : ISyncConflictResolverFactory
{
private readonly Dictionary<Type, SyncConflictResolver> conflictResolvers;

public SyncConflictResolverFactory(IEnumerable<SyncConflictResolver> syncConflictResolvers)
{
// ToDictionary throws if two registered resolvers report the same EntityClrType.
conflictResolvers = syncConflictResolvers.ToDictionary(b => b.EntityClrType);
}

public SyncConflictResolver CreateResolverFor(Type entityClrType)
{
SyncConflictResolver _conflictResolver;

if (conflictResolvers.TryGetValue(entityClrType, out var existingResolver))
{
_conflictResolver = existingResolver;
}
else
{
// Handle the case where a conflict resolver was matched for a base type
if (conflictResolvers.Select(m => m.Value).Where(builder => entityClrType.Is(builder.EntityClrType)).Any(out var foundResolver))
{
_conflictResolver = foundResolver;
}
else
{
// With no registered match, a DefaultSyncConflictResolver closed over the entity type is built by
// reflection.
var triggerType = typeof(DefaultSyncConflictResolver<>).MakeGenericType(entityClrType);

_conflictResolver = (SyncConflictResolver) Activator.CreateInstance(triggerType);
}

// Add this resolver type so we don't need to search all known resolver builders next time
conflictResolvers.TryAdd(entityClrType, _conflictResolver);
}

return _conflictResolver;
}
}
}
