/*
 * Builds an overview of how many entries wait in the outbound queue for each client assigned to
 * the host, guarded by Authorize with Acl.SyncClientUpdateActionId. One grouped count query runs
 * per assigned client. The results are flattened into rows per client and entity type, leaving out
 * host full sync and client entries, and the rows are folded per client into parent rows per short
 * type name whose count is the sum of their children.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;

using Microsoft.AspNetCore.Mvc;

using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Security;
using QualaNor.Modules.Enterprise;
using QualaNor.Modules.Sync.Models.SyncClients;

namespace QualaNor.Modules.SyncQueueing.Controllers;

[Authorize(Acl.SyncClientUpdateActionId)]
public class SyncClientOutboundUploadOverviewController : Controller
{
    public async Task<ApiResponse<List<OutboundUploadOverviewRowViewModel>?>> GetGroupedOutboundUploadOverviewRowViewModels(CancellationToken cancellationToken)
    {
        var outboundTypesToIgnore = new[]{ nameof(HostFullSyncChangeEntry), nameof(SyncClient) };

        return await ApiResponseBuilder.Create(async () =>
        {
            var allAssignedSyncClients = await this.BuildDbQuery(dbContext => dbContext.AssignedHostSyncClients).Execute(cancellationToken).ConfigureAwait(false);

            // If the client query gives no result the whole overview is null rather than an empty
            // list.
            if (allAssignedSyncClients is null)
                return null;

            // ToDictionaryAwait awaits each client's count query in turn, keyed by the client, so
            // the number of database round trips equals the number of assigned clients.
            var uploadStatusDictionary = await allAssignedSyncClients.Data!.ToAsyncEnumerable().ToDictionaryAwait<SyncClient, SyncClient, Task<Dictionary<string, int>?>>(
                syncClient => Task.FromResult(syncClient),
                async syncClient => await this.BuildDbQuery(dbContext
                    => dbContext.SyncClientOutboundQueue.OfSyncClient(syncClient)
                                .GroupBy(entry => entry.EntityClrTypeFullName)
                                .Select(group => new
                                 {
                                     group.Key,
                                     Count = group.Count()
                                 })
                                .ToDictionary(m => m.Key, m => m.Count)).Execute(cancellationToken).ConfigureAwait(false));

            var outboundUploadOverviewRowViewModels =
                uploadStatusDictionary.SelectMany(
                           kvp => kvp.Value.Where(entity => !outboundTypesToIgnore.Contains(entity.Key.Split(".")[^1])).Select(entity => new OutboundUploadOverviewRowViewModel
                            {
                                SyncClient = kvp.Key.AnonymousIfTargetClientEnumIsHost(),
                                OutboundTypeFullPath = entity.Key,
                                EntryCount = entity.Value
                            }))
                       .Where(model => model.EntryCount > 0)
                       .Select(model => new
                        {
                            model,
                            entryTypeName = model.OutboundTypeFullPath.Split(".").LastOrDefault() ?? string.Empty
                        })
                       .ToList();

            // Rows are grouped by client id, with 0 for rows whose client is null.
            return outboundUploadOverviewRowViewModels.ToGrouped(item => item.model.SyncClient?.Id ?? 0,
                entry =>
                {
                    var dri = entry.First().model;
                    var subGroups = new Dictionary<string, OutboundUploadOverviewRowViewModel>();
                    foreach (var item in entry)
                    {
                        // The parent label is the client id or HOST, a dash and the short type
                        // name, e.g. client 3 and "X.Y.Invoice" give "3-Invoice".
                        if (!subGroups.ContainsKey(item.entryTypeName))
                            subGroups[item.entryTypeName] = new()
                            {
                                OutboundTypeFullPath = $"{item.model.SyncClient?.Id.ToString() ?? "HOST"}-{item.model.OutboundTypeFullPath.Split(".").LastOrDefault()}"
                            };
                        
                        subGroups[item.entryTypeName].Groups!.Add(item.model);
                        foreach (var group in subGroups[item.entryTypeName].Groups!)
                            group.OutboundTypeShortName = group.OutboundTypeFullPath.Split(".").LastOrDefault() ?? string.Empty;
                    }
                    var res = subGroups.Select(sg => sg.Value).ToList();
                    foreach (var subGroup in res)
                    {
                        // Worked example: children A.Invoice with 5 entries and B.Invoice with 2
                        // under client 3 give one parent "3-Invoice" with EntryCount 7.
                        subGroup.SyncClient = dri.SyncClient;
                        subGroup.EntryCount = subGroup.Groups!.Sum(m => m.EntryCount);
                    }
                    return res;
                }
            );
        }).ConfigureAwait(false);
    }
}
