/*
 * Builds an overview of the inbound sync queue, guarded by Authorize with
 * Acl.SyncClientUpdateActionId. The database counts added, modified and deleted entries per
 * client, entity type and assigned entity type. The rows are then grouped in memory per client and
 * folded into one parent row per short entity type name, whose counts are the sums of its child
 * rows. Rows without a client are collected under key 0 and labelled HOST.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;

using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

using QualaNor.Core;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Security;
using QualaNor.Core.Sync;
using QualaNor.Modules.Enterprise;
using QualaNor.Modules.Sync.Models.SyncClients;

namespace QualaNor.Modules.SyncQueueing.Controllers;

[Authorize(Acl.SyncClientUpdateActionId)]
public class SyncClientInboundDownloadOverviewController : Controller
{
    public async Task<ApiResponse<List<InboundDownloadOverviewRowViewModel>?>> GetGroupedInboundDownloadOverviewRowViewModels(CancellationToken cancellationToken)
    {
        var inboundTypesToIgnore = new[] { nameof(PendingHostChangeEntry), nameof(SyncClient) };

        return await ApiResponseBuilder.Create(async () =>
        {
            // Grouping by the client and both type names yields one row per distinct combination,
            // with each count taken over that combination's entries only.
            var inboundDownloadOverviewRowViewModels = await this.BuildDbQuery(dbContext => dbContext.SyncClientInboundQueue.GroupBy(client => new { client.SyncClient, client.EntityClrTypeFullName, client.AssignedEntityClrTypeFullName })
                                                                    .Select(group => new InboundDownloadOverviewRowViewModel
                                                                    {
                                                                        SyncClient = group.Key.SyncClient,
                                                                        AssignedEntityClrTypeFullName = group.Key.AssignedEntityClrTypeFullName,
                                                                        EntityClrTypeFullName = group.Key.EntityClrTypeFullName!,
                                                                        ModifiedCount = group.Count(m => m.ChangeType == SyncChangeType.Modified),
                                                                        AddedCount = group.Count(m => m.ChangeType == SyncChangeType.Added),
                                                                        DeletedCount = group.Count(m => m.ChangeType == SyncChangeType.Deleted)
                                                                    }))
                                                          .Execute(cancellationToken)
                                                          .ConfigureAwait(false);

            // Rows whose three counts are all zero are dropped, and each remaining row is paired
            // with the text after its last dot, so "A.B.Order" gives "Order"; a name with no dot
            // is used whole.
            return inboundDownloadOverviewRowViewModels!.Data!.Where(m => m.ModifiedCount > 0 || m.AddedCount > 0 || m.DeletedCount > 0).Select(model => new
                                       {
                                           model,
                                           entryTypeName = model.EntityClrTypeFullName.Split(".").LastOrDefault() ?? string.Empty
                                       })
                                       .ToList()
                                       .ToGrouped(item => item.model.SyncClient?.Id ?? 0,
                                           entry =>
                                           {
                                               // All rows in this group share one client id, so the
                                               // first row supplies the client for every parent row
                                               // built below.
                                               var dri = entry.First().model;
                                               var subGroups = new Dictionary<string, InboundDownloadOverviewRowViewModel>();
                                               foreach (var item in entry)
                                               {
                                                   // The first row for a short name creates the parent;
                                                   // its label is the client id or HOST, a dash and the
                                                   // assigned type name, e.g. client 7 gives "7-"
                                                   // followed by that name.
                                                   if (!subGroups.ContainsKey(item.entryTypeName))
                                                       subGroups[item.entryTypeName] = new()
                                                       {
                                                           EntityClrTypeFullName = $"{item.model.SyncClient?.Id.ToString() ?? "HOST"}-{item.model.AssignedEntityClrTypeFullName}"
                                                       };

                                                   subGroups[item.entryTypeName].Groups!.Add(item.model);
                                                   // Each pass sets the short type name on every child
                                                   // already in this parent, so earlier children are
                                                   // set again.
                                                   foreach (var group in subGroups[item.entryTypeName].Groups!)
                                                       group.EntityTypeName = group.EntityClrTypeFullName.Split(".").LastOrDefault() ?? string.Empty;
                                               }
                                               var res = subGroups.Select(sg => sg.Value).ToList();
                                               foreach (var subGroup in res)
                                               {
                                                   // Worked example: children A.Order (added 2) and
                                                   // B.Order (modified 3, deleted 1) under client 7
                                                   // give one parent with AddedCount 2, ModifiedCount 3
                                                   // and DeletedCount 1.
                                                   subGroup.SyncClient = dri.SyncClient;
                                                   subGroup.AddedCount = subGroup.Groups!.Sum(m => m.AddedCount);
                                                   subGroup.ModifiedCount = subGroup.Groups!.Sum(m => m.ModifiedCount);
                                                   subGroup.DeletedCount = subGroup.Groups!.Sum(m => m.DeletedCount);
                                               }

                                               return res;
                                           }
                                       );
        }).ConfigureAwait(false);
    }
}
