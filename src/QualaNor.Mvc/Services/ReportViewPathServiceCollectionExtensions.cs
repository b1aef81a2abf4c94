/*
 * Registers a factory that yields a fixed list of report views. Each entry pairs a compiled Razor
 * view descriptor with a localized display name and, for most entries, a filter type. The factory
 * finds every view by its relative path among the descriptors that the view descriptor provider
 * exposes, so each listed path must exist as a compiled view when the list is resolved. Returning
 * the collection lets the call be chained with other registrations.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc.Razor.Compilation;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using QualaNor.Modules.Reporting.Models;
using QualaNor.Modules.IssueReturn;
using QualaNor.Modules.MeltaVio;
using QualaNor.Modules.RoutineTesting;
using QualaNor.Modules.Survey;
using QualaNor.Modules.Sync;
using QualaNor.Modules.SyncQueueing;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Services {
    public static class ReportViewPathServiceCollectionExtensions {
        /// <summary>
        /// The method is generic over the collection type so the caller keeps its own concrete type
        /// when chaining.
        /// </summary>
        public static TServiceCollection AddReportViewPaths<TServiceCollection>(this TServiceCollection services) where TServiceCollection : IServiceCollection {

            // Because the registration is transient, this factory runs again on every resolution
            // and builds a fresh dictionary and array each time; nothing is cached.
            services.AddTransient<IEnumerable<ReportViewPath>>(serviceProvider => {

                var rvd = serviceProvider.GetRequiredService<IViewDescriptorProvider>();

                // Keys are relative paths compared with the default case-sensitive string
                // comparer, and ToDictionary throws if two descriptors share a path.
                var compiledViewDescriptorDict = rvd.ViewDescriptors.ToDictionary(m => m.RelativePath, m => m);

                // Each indexer lookup throws KeyNotFoundException when its path is not among the
                // compiled views, so renaming or moving any of these views makes resolving the
                // whole list fail. Consumers receive the entries in this array's order.
                var reportViewPaths = new[] {
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/Activity/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.Activities,  FilterType =typeof(ActivityIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/Department/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.Departments, FilterType = typeof(Core.Filters.DepartmentIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/IssueReturn/Views/Home/Index.cshtml"], DisplayName = QualaNor.Modules.IssueReturn.Resources.LocalizedText.MenuItem_IssueReturn_Title, FilterType = typeof(QualaNor.Modules.IssueReturn.Models.Filters.IssueReturnIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/Asset/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.Assets, FilterType = typeof(AssetIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/Sensor/Index.cshtml"], DisplayName =Core.Resources.LocalizedText.MenuItem_Sensors_Title, FilterType = typeof(Core.Filters.SensorIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/RadioactiveSource/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.RadioactiveSources, FilterType = typeof(RadioactiveSourceIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/RoutineTesting/Views/CalibrationResult/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.CalibrationResults, FilterType = typeof(QualaNor.Modules.RoutineTesting.Models.Filters.CalibrationResultIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/RoutineTesting/Views/ServiceResult/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.ServiceResults, FilterType = typeof(QualaNor.Modules.RoutineTesting.Models.Filters.ServiceResultIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/RoutineTesting/Views/MaintenanceResult/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.MaintenanceResults, FilterType = typeof(QualaNor.Modules.RoutineTesting.Models.Filters.MaintenanceResultIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/MeltaVio/Views/BatchMoveRecord/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.BatchMoveRecords, FilterType = typeof(QualaNor.Modules.MeltaVio.Models.Filters.BatchMoveRecordIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Survey/Views/SamplePoint/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.SamplePoints, FilterType = typeof(QualaNor.Modules.Survey.Models.Filters.SamplePointIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/User/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.Users, FilterType = typeof(Core.Filters.UserIndexFilter) },

                     // This doesn't have a filter because one can be specified at runtime (and must be in
                     // order to specify an Activity to see Activity Content), at the time of building the quick link.
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Views/Activity/Overview.cshtml"], DisplayName = Core.Resources.LocalizedText.Activity },
                     // This doesn't have a filter because one must be specified at runtime (in order to see Sample Point Content),
                     // at the time of building the quick link.
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Survey/Views/SamplePoint/Overview.cshtml"], DisplayName = Core.Resources.LocalizedText.SamplePoint },

                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/SyncQueueing/Views/SyncEntryFailure/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.SyncEntryFailures, FilterType = typeof(QualaNor.Modules.SyncQueueing.Models.Filters.SyncEntryFailureIndexFilter) },
                     new ReportViewPath { ViewDescriptor = compiledViewDescriptorDict["/Sync/Views/SyncClient/Index.cshtml"], DisplayName = Core.Resources.LocalizedText.SyncClients, FilterType = typeof(QualaNor.Modules.Sync.Models.Filters.SyncClientIndexFilter) },
                 };

                // The array is returned directly as the IEnumerable<ReportViewPath> that is
                // resolved.
                return reportViewPaths;
            });
            // The same instance is returned, with the registration added.
            return services;
        }
    }
}
