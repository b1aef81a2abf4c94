/*
 * Holds the installation's sync role as flags: Client when any domain has a sync host URL, Host
 * when any sync client row exists, and possibly both. The constructor computes the role with
 * no-tracking queries in their own scope. It is recomputed after each observed save that changes a
 * Domain, adds or removes a SyncClient, or modifies a SyncClient's IsDeleted property.
 */
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.SyncQueueing.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using SavedChangesEventArgs = Sylenix.Observable.EventArguments.SavedChangesEventArgs;

namespace QualaNor.Modules.SyncQueueing
{
    public class SyncRoleManager : ISyncRoleReader, IDisposable
    {
        private SyncRole SyncRole;

        private readonly IServiceScopeFactory serviceScopeFactory;

        public SyncRoleManager(IServiceScopeFactory serviceScopeFactory)
        {
            this.serviceScopeFactory = serviceScopeFactory;

            this.UpdateSyncRole();
            // The event is static, so it keeps this instance reachable until Dispose removes the
            // handler.
            EfObservableDbTracker.SavedChanges += this.EfObservableDbTracker_SavedChanges;
        }

        public void Dispose()
        {
            EfObservableDbTracker.SavedChanges -= this.EfObservableDbTracker_SavedChanges;
        }

        /// <inheritdoc />
        public bool IsClient() => this.SyncRole.HasFlag(SyncRole.Client);

        /// <inheritdoc />
        public bool IsHost() => this.SyncRole.HasFlag(SyncRole.Host);

        private void EfObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs? e)
        {
            if (e is null)
            {
                return;
            }
            // A removed SyncClient appears in OldItems and a changed IsDeleted appears in
            // ModifiedItems, so both refresh the role. A save that touches only other entities
            // skips the two queries.
            if (e.AllChangedEntities.OfType<Core.DbModels.Domain>().Any() ||
                e.OldItems.OfType<Core.DbModels.SyncClient>().Any() ||
                e.ModifiedItems.Any(m=>m.Entity is Core.DbModels.SyncClient && m.ModifiedProperties.Any(p=>p.PropertyName == "IsDeleted"))||
                e.NewItems.OfType<Core.DbModels.SyncClient>().Any())
            {
                this.UpdateSyncRole();
            }
        }

        private void UpdateSyncRole()
        {
            // The role is built in a local and assigned once at the end, so readers see either the
            // old role or the new one.
            var newSyncRole = SyncRole.None;

            using (var scope = this.serviceScopeFactory.CreateScope())
            {
                var domainDbContext = scope.ServiceProvider.GetRequiredService<DomainDbContext>();
                if (domainDbContext.Domains.AsNoTracking().Any(d => d.SyncHostUrl != null))
                {
                    // This uses the domain table and is only true when there is a Host. Adds SyncRole.Client.
                    newSyncRole = newSyncRole.AddFlag(SyncRole.Client);
                }

                var coreDbContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
                if (coreDbContext.SyncClients.AsNoTracking().Any())
                {
                    // This uses the sync client table and is only true when there is at least one sync client. Adds SyncRole.Host.
                    newSyncRole = newSyncRole.AddFlag(SyncRole.Host);
                }
            }

            this.SyncRole = newSyncRole;
        }
    }
}
