/*
 * Holds one page of results with the full match count, an optional expiry time and a subscription.
 * The request is skipped by Newtonsoft.Json serialization, so it is not sent back to clients.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sylenix.SignalR.MvcServer.Hubs.Interfaces;

namespace QualaNor.Modules.Paging;

public class PagingResponse<TEntity>
{
    public IReadOnlyCollection<TEntity> Items { get; set; } = default!;
    public int TotalResultsCount { get; set; }
    public DateTimeOffset? ExpiresAt { get; set; }
    public IDbSetUpdatedSubscription? Subscription { get; set; }
    
    [JsonIgnore]
    public PagingRequest? Request { get; set; }
}
