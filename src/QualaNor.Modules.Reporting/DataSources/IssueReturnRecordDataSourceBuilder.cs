/*
 * Serves issue/return records to a report. ExecuteQuery copies its loose parameters into an
 * IssueReturnIndexFilter and opens a fresh service scope to get a CoreDbContext. It then runs the
 * filter's expression against IssueReturnRecords, eager-loading the asset, user, zone, activity
 * and related rows. The results are put into an array before the context and scope are disposed.
 */
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.ObjectBinding;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.Models.Filters;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using System;
using System.Linq;

namespace QualaNor.Modules.Reporting.DataSources
{
    [HighlightedClass]
    public class IssueReturnRecordDataSourceBuilder : ReportDataSourceBuilder
    {
        public override string DataSourceDisplayName => "Issue/Return Records";

        /// <summary>
        /// Names the query method below as a string, so a rename of ExecuteQuery has to be mirrored
        /// here.
        /// </summary>
        protected override string QueryMethodName => "ExecuteQuery";

        [HighlightedMember]
        public System.Collections.Generic.IList<IssueReturnRecord> ExecuteQuery(
            string AssetIds, string UserIds, string ActivityIds, string DepartmentIds, string ZoneIds,
            bool? IsIssued, bool? IsReturned,
            DateTime? From, DateTime? To,
            int? Type,
            int? MinDaysIssued)
        {
            // The nullable int Type is cast to the enum without a check. Null stays null, and a
            // number with no defined member, such as 99, still converts.
            IssueReturnIndexFilter filter = new IssueReturnIndexFilter()
            {
                AssetIds = AssetIds,
                UserIds = UserIds,

                ActivityIds = ActivityIds,
                DepartmentIds = DepartmentIds,
                ZoneIds = ZoneIds,

                IsIssued = IsIssued,
                IsReturned = IsReturned,

                From = From,
                To = To,
                Type = (IssueReturnRecordType?)Type,
                MinDaysIssued = MinDaysIssued
            };

            // Each call gets its own scope and context, and the inner using disposes the context
            // before the scope.
            using (var scope = ServiceScopeFactory.CreateScope())
            using (var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>())
            {
                // Related rows are included now because the context is gone once the method
                // returns. ToArray runs the query while the context is still open.
                // WithTranslations expands translatable computed properties so the expression can
                // be sent to the database.
                return db.IssueReturnRecords
                    .Include(m => m.Asset)
                    .Include(m => m.Asset.AssetType)
                    .Include(m => m.User)
                    .Include(m => m.Zone)
                    .Include(m => m.ReturnResult)
                    .Include(m => m.Activity)
                    .Include(m => m.User.YearDoseLimit)
                    .Include(m => m.User.Department)
                    .Include(m => m.User.Department.Company)
                    .Where(filter.GetExpression()).WithTranslations().ToArray();
            }
        }
    }
}
