/*
 * Reports whether this installation is set up as a sync client. It is when at least one domain has
 * a non-empty SyncHostUrl.
 */
using Sylenix.Mvc.Antipattern;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using System.Collections.Generic;
using System.Linq;
using Sylenix.Logging;

namespace QualaNor.Core.Sync
{
    public class SyncClientStatus : ISyncClientStatus
    {
        public bool IsSyncClientConfigured { get; set; }

        internal static SyncClientStatus GetSyncClientStatus()
        {
            // The method is static and takes no arguments, so it resolves its own DomainDbContext
            // from a new scope of the call-context service locator. The scope is disposed when the
            // method returns.
            using (var scope = CallContextServiceLocator.Locator.ServiceProvider.CreateScope())
            {
                DomainDbContext domainDb = scope.ServiceProvider.GetService<DomainDbContext>();
                IEnumerable<Domain> domains = domainDb.Domains.OrderBy(m => m.IsDefault).AsEnumerable();
                
                // Any stops at the first domain that has a host URL. With no domains the result is
                // false.
                var configured = domains.Any(m => !string.IsNullOrEmpty(m.SyncHostUrl));

                var status = new SyncClientStatus()
                {
                    IsSyncClientConfigured = configured,
                };

                return status;
            }
        }
    }
}
