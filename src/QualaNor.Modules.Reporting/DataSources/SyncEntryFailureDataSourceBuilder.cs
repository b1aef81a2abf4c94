/*
 * Returns sync entry failures for a report. It filters by entity type name, direction, state and
 * exception type through a SyncEntryFailureIndexFilter run against a scoped CoreDbContext.
 */
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.ObjectBinding;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using QualaNor.Modules.SyncQueueing.Models.Filters;
using System.Linq;

namespace QualaNor.Modules.Reporting.DataSources
{
    [HighlightedClass]
    public class SyncEntryFailureDataSourceBuilder : ReportDataSourceBuilder
    {
        public override string DataSourceDisplayName => "Sync Entry Failures";

        /// <summary>
        /// Names the method below by string, so it must follow any rename of ExecuteQuery.
        /// </summary>
        protected override string QueryMethodName => "ExecuteQuery";

        [HighlightedMember]
        public System.Collections.Generic.IList<SyncEntryFailure> ExecuteQuery(
            string EntityClrTypeFullName,
            SyncOperationDirection? OperationDirection,
            SyncEntryFailureState? State,
            string ExceptionType
        )
        {
            // The direction and state parameters are already enum-typed, so unlike the int-based
            // builders no cast happens here.
            var filter = new SyncEntryFailureIndexFilter()
            {
                EntityClrTypeFullName = EntityClrTypeFullName,
                State = State,
                OperationDirection = OperationDirection,
                ExceptionType = ExceptionType
            };

            // No navigations are included, so only the failure rows themselves come back. ToArray
            // runs the query before the context is disposed.
            using var scope = ServiceScopeFactory.CreateScope();
            using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
            return db.SyncEntryFailures
                .Where(filter.GetExpression()).WithTranslations().ToArray();
        }
    }
}
