/*
 * Registers the report data source builders with dependency injection. Each builder is registered
 * under the shared ReportDataSourceBuilder base type, so resolving
 * IEnumerable<ReportDataSourceBuilder> yields all of them in registration order.
 * ReportDataSourceProvider depends on that to list them.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules.Reporting.DataSources;
using QualaNor.Modules.Reporting.DataSources.Abstractions;

namespace QualaNor.Modules.Reporting.Services
{
    public static class ReportDataSourceBuilderServiceCollectionExtensions
    {
        /// <summary>
        /// Generic over the collection type so callers keep their own collection type when
        /// chaining.
        /// </summary>
        public static TServiceCollection AddReportDataSourceBuilders<TServiceCollection>(this TServiceCollection services)
            where TServiceCollection : IServiceCollection
        {
            services.AddReportDataSourceBuilder<UserDataSourceBuilder>();
            services.AddReportDataSourceBuilder<IssueReturnRecordDataSourceBuilder>();
            services.AddReportDataSourceBuilder<DepartmentDataSourceBuilder>();
            services.AddReportDataSourceBuilder<RadioactiveSourceDataSourceBuilder>();
            services.AddReportDataSourceBuilder<SensorDataSourceBuilder>();
            services.AddReportDataSourceBuilder<SyncEntryFailureDataSourceBuilder>();
            services.AddReportDataSourceBuilder<SyncClientsDataSourceBuilder>();
            return services;
        }

        public static IServiceCollection AddReportDataSourceBuilder<TReportDataSourceBuilder>(
            this IServiceCollection services)
            where TReportDataSourceBuilder : ReportDataSourceBuilder
        {
            // Transient lifetime means each resolution builds fresh builders.
            services.AddTransient<ReportDataSourceBuilder, TReportDataSourceBuilder>();
            return services;
        }
    }
}
