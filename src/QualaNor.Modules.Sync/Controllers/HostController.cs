/*
 * Handles a client's sync request over an authorized POST by recording the client and an audit row
 * for the run, then passing the request to a host-side sync manager. An outer context inserts or
 * updates the SyncClient by ID and logs a SyncOccurrence in Running state with counts of the
 * request's entries. A second context, flagged IsSyncing, applies the changes. Failures and
 * response counts are then written back to the occurrence through the outer context. Any exception
 * marks the occurrence Faulted before it is rethrown, and ApiResponseBuilder.Create wraps the
 * result.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Authentication;
using QualaNor.Core.Sync;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Sync.Helpers;
using QualaNor.Core.Sync.Abstractions;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using Sylenix.Mvc.Builders;
using Sylenix.CS.Universal.Classes;

namespace QualaNor.Modules.Sync.Controllers
{
    [Authorize]
    public class HostController : Controller
    {
        /// <summary>
        /// Injected domain whose ID gives both database contexts full access to this domain.
        /// </summary>
        private readonly Domain domain;

        public HostController(Domain domain)
        {
            this.domain = domain;
        }

        [HttpPost]
        public ApiResponse<DbContextSyncResponse> Sync([FromBody]DbContextSyncRequest request)
        {
            return ApiResponseBuilder.Create(
                () =>
                {
                    using (var c = new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID)))
                    {
                        var clientInfo = request.ClientInfo;
                        // Upsert keyed on client ID: a new client is inserted as sent, while an
                        // existing one only has its machine name, application version and
                        // migration id refreshed.
                        var existingClient = c.SyncClients.FirstOrDefault(m => m.ID == clientInfo.ID);
                        if (existingClient == null)
                            c.SyncClients.Add(clientInfo);
                        else
                        {
                            existingClient.MachineName = clientInfo.MachineName;
                            existingClient.ApplicationVersion = clientInfo.ApplicationVersion;
                            existingClient.EfMigrationId = clientInfo.EfMigrationId;
                        }
                        // Committed first so the client row exists before an occurrence refers to
                        // it by SyncClientId.
                        c.SaveChanges();

                        var now = DateTimeOffset.UtcNow;
                        // Counts request entries by change type: for example, 3 Modify, 1 New and
                        // 0 Delete entries give RequestModifyCount 3, RequestNewCount 1 and
                        // RequestDeleteCount 0.
                        var acl = new SyncOccurrence
                        {
                            ClientTimestamp = request.ClientTimestamp,
                            HostTimestamp = now,
                            SyncClientId = request.ClientInfo.ID,
                            RequestModifyCount = request.Entries.Count(m => m.ChangeType == SyncChangeType.Modify),
                            RequestNewCount = request.Entries.Count(m => m.ChangeType == SyncChangeType.New),
                            RequestDeleteCount = request.Entries.Count(m => m.ChangeType == SyncChangeType.Delete),
                        };
                        acl.SyncState = SyncState.Running;
                        c.SyncOccurrences.Add(acl);
                        // Saved in Running state before any changes are applied, so the run is
                        // recorded while it is in progress.
                        c.SaveChanges();

                        try
                        {
                            HostSyncManager syncManager;
                            // The applied changes go through this separate IsSyncing context,
                            // while the client and audit rows stay on c.
                            using (var context = new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID)) { IsSyncing = true })
                            {
                                syncManager = new HostSyncManager(context);
                                var response = syncManager.Sync(request);
                                // Commits the manager's changes before failures and response
                                // counts are recorded on c.
                                context.SaveChanges();

                                // Each reported failure is flagged as a host failure, linked to
                                // this occurrence and stored through c.
                                foreach (var failure in response.Failures)
                                {
                                    failure.IsHostFailure = true;
                                    failure.SyncOccurrence = acl;
                                    c.SyncFailures.Add(failure);
                                }
                                response.SyncOccurrence = acl;

                                // The state is Partial if any failure was reported and
                                // RanToCompletion otherwise.
                                acl.SyncState = response.Failures.Count > 0 ? SyncState.Partial : SyncState.RanToCompletion;
                                acl.ResponseModifyCount = response.Entries.Count(m => m.ChangeType == SyncChangeType.Modify);
                                acl.ResponseNewCount = response.Entries.Count(m => m.ChangeType == SyncChangeType.New);
                                acl.ResponseDeleteCount = response.Entries.Count(m => m.ChangeType == SyncChangeType.Delete);

                                c.SaveChanges();

                                return response;
                            }
                        }
                        catch (Exception ex)
                        {
                            acl.ErrorMessage = ex.GetDisplayMessage();
                            acl.SyncState = SyncState.Faulted;
                            c.SaveChanges();
                            throw;
                        }
                    }
                });
        }
    }
}
