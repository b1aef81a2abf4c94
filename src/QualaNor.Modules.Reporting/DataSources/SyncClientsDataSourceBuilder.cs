/*
 * Lists sync clients for a report. It turns five optional parameters into a SyncClientIndexFilter
 * and queries SyncClients through a CoreDbContext from a new service scope. Each client's
 * SyncOccurrences collection is loaded along with it.
 */
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.ObjectBinding;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Modules.Sync.Models.Filters;

namespace QualaNor.Modules.Reporting.DataSources
{
    [HighlightedClass]
    public class SyncClientsDataSourceBuilder : ReportDataSourceBuilder
    {
        public override string DataSourceDisplayName => "Sync Clients";

        /// <summary>
        /// Names the method below by string, so it must follow any rename of ExecuteQuery.
        /// </summary>
        protected override string QueryMethodName => "ExecuteQuery";

        [HighlightedMember]
        public System.Collections.Generic.IList<SyncClient> ExecuteQuery(
            string MachineName,
            string ApplicationVersion,
            bool? IsSyncAllowed,
            bool? IsConnected,
            DateTime? DateDisconnectedTo
        )
        {
            var filter = new SyncClientIndexFilter()
            {
                MachineName = MachineName,
                ApplicationVersion = ApplicationVersion,
                IsSyncAllowed = IsSyncAllowed,
                IsConnected = IsConnected,
                DateDisconnectedTo = DateDisconnectedTo
            };

            // The scope and context are disposed when the method exits, after ToArray has pulled
            // the rows.
            using var scope = ServiceScopeFactory.CreateScope();
            using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
            // The Include has no filter of its own, so every occurrence of each matching client is
            // loaded, not just recent ones.
            return db.SyncClients
                .Include(m => m.SyncOccurrences)
                .Where(filter.GetExpression()).WithTranslations().ToArray();
        }
    }
}
