/*
 * Feeds sensors to a report. The query parameters are copied one to one into a SensorIndexFilter,
 * and its expression is applied to the Sensors set of a CoreDbContext taken from a fresh service
 * scope. Asset type, facility, customer, current user and both current zones are eager-loaded. The
 * rows are materialized before the context is disposed.
 */
using DevExpress.Data.Filtering;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Modules.Abstractions;

namespace QualaNor.Modules.Reporting.DataSources
{
    public class SensorDataSourceBuilder : ReportDataSourceBuilder
    {
        public override string DataSourceDisplayName => "Sensors";

        /// <summary>
        /// Names the query method below by string, so renaming ExecuteQuery means changing this
        /// value too.
        /// </summary>
        protected override string QueryMethodName => "ExecuteQuery";

        public System.Collections.Generic.IList<Sensor> ExecuteQuery(
            bool? IsTransmitting,
            string SerialNo,
            Guid? AssetTypeId,
            Guid? TagId,
            bool? IsEnabled,
            Guid? CurrentZoneId,
            Guid? CurrentUserId,
            DateTime? CalibrationDueBeforeDate,
            string UniqueCode,
            Guid? StateId,
            bool? IsIssued
        )
        {
            // Every parameter is nullable or a reference type, so a caller can leave any of them
            // null. How a null is treated is decided inside the filter's expression.
            var filter = new SensorIndexFilter()
            {
                IsTransmitting = IsTransmitting,
                SerialNo = SerialNo,
                AssetTypeId = AssetTypeId,
                TagId = TagId,
                IsEnabled = IsEnabled,
                CurrentZoneId = CurrentZoneId,
                CurrentUserId = CurrentUserId,
                CalibrationDueBeforeDate = CalibrationDueBeforeDate,
                UniqueCode = UniqueCode,
                StateId = StateId,
                IsIssued = IsIssued,
            };

            // The context lives only for this call, so the navigations below must be loaded now;
            // they cannot be fetched once it is disposed.
            using var scope = ServiceScopeFactory.CreateScope();
            using var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
            // Issue zone and move zone are separate navigations, so each needs its own Include.
            return db.Sensors
                .Include(m => m.AssetType)
                .Include(m => m.Facility)
                .Include(m => m.Customer)
                .Include(m => m.CurrentUser)
                .Include(m => m.CurrentIssueZone)
                .Include(m => m.CurrentMoveZone)
                .Where(filter.GetExpression()).WithTranslations().ToArray();
        }
    }
}
