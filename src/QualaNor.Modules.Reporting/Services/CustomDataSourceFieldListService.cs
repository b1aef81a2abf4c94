/*
 * Narrows and relabels the field list that the report designer shows for a data source, after the
 * base DevExpress service has built it. For an Entity Framework source, only root-level sets named
 * in a fixed allowlist are kept. For an object source over CustomMeasurementSource<T>, each node's
 * display name comes from the DisplayAttribute on T's matching property. ReportingModule registers
 * it as the scoped IDataSourceFieldListService.
 */
using System;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Reflection;
using System.Web.Http;
using Sylenix.CS.Attributes;
using DevExpress.Data.Entity;
using DevExpress.DataAccess.EntityFramework;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.DataAccess.Web;
using DevExpress.Utils;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.ReportDesigner;
using DevExpress.XtraReports.Web.ReportDesigner.DataAccess;
using DevExpress.XtraReports.Web.ReportDesigner.Native.Services;
using DevExpress.XtraReports.Web.ReportDesigner.Services;
using DevExpress.XtraReports.Web.WebDocumentViewer.Native.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Reporting.Models.MeasurementSources;
using QualaNor.Modules.Reporting.Resources;
using RSDataContext = QualaNor.Core.Database.CoreDbContext;

namespace QualaNor.Modules.Reporting.Services
{
    public class CustomDataSourceFieldListService : DataSourceFieldListService
    {
        /// <summary>
        /// All dependencies go unchanged to the base class, so the container can build this service
        /// the same way it builds the default one.
        /// </summary>
        public CustomDataSourceFieldListService(
                IDesignTimeReportProcessor designTimeReportProcessor, 
                IInternalReportJsonSerializer internalReportJsonSerializer,
                IDataSourceWizardDBSchemaProviderExFactory dataSourceWizardDBSchemaProviderExFactory, 
                RefreshFieldListService refreshFieldListService, 
                AsyncModeSettings asyncModeSettings) 
            : base(designTimeReportProcessor, internalReportJsonSerializer, dataSourceWizardDBSchemaProviderExFactory, refreshFieldListService, asyncModeSettings)
        {
        }

        /// <summary>
        /// Because the names come from nameof, renaming a CoreDbContext set breaks the build
        /// instead of quietly hiding that set. Matching is by exact, case-sensitive name.
        /// </summary>
        static readonly string[] ALLOWED_QUERYABLES_TOP_LEVEL =
        [
            nameof(RSDataContext.Assets),
            nameof(RSDataContext.Sensors),
            nameof(RSDataContext.RadioactiveSources),
            nameof(RSDataContext.AssetTypes),
            nameof(RSDataContext.AssetTypeCategories),
            nameof(RSDataContext.AssetStates),
            nameof(RSDataContext.Users),
            nameof(RSDataContext.IssueReturnRecords),
            nameof(RSDataContext.InstrumentMoveRecords),
            nameof(RSDataContext.Zones),
            nameof(RSDataContext.Activities),
            nameof(RSDataContext.Events),
            nameof(RSDataContext.Companies),
            nameof(RSDataContext.Departments),
            nameof(RSDataContext.RoutineTestResults),
            nameof(RSDataContext.CalibrationResults),
            nameof(RSDataContext.ServiceResults),
            nameof(RSDataContext.RoutineTestSchedule),
            nameof(RSDataContext.SamplePoints),
            nameof(RSDataContext.GpsSamplePoints)
        ];


        protected override DevExpress.XtraPrinting.Native.WebClientUIControl.DataContracts.FieldListNode[] GetListItemProperties(object dataSource, string dataMember, int maxNestingLevelPerRequest)
        {
            var list = base.GetListItemProperties(dataSource, dataMember, maxNestingLevelPerRequest);

            // Only the root level (an empty dataMember) is filtered. Members under an allowed set,
            // such as the properties of Assets, are listed as the base returns them. A root set
            // that is not in the array is dropped.
            if (dataMember == "" && dataSource is EFDataSource)
            {
                //restric datasource top level queriable
                list = [.. list.Where(m => ALLOWED_QUERYABLES_TOP_LEVEL.Contains(m.Name))];
            }

            // ObjectDataSource customMeasurementsSource
            if (dataSource is ObjectDataSource obj 
                && obj.DataSource is Type type 
                && type.IsGenericType 
                && type.GetGenericTypeDefinition() == typeof(CustomMeasurementSource<>))
            {
                // The generic definition check guarantees a single type argument, so Single cannot
                // fail here.
                var xx = type.GenericTypeArguments.Single();
                foreach (var item in list)
                {
                    // The lookup is always made on T, whatever dataMember is. If T has no such
                    // public property, or the property has no DisplayAttribute, the base display
                    // name is kept.
                    var property = xx.GetProperty(item.Name);
                    item.DisplayName = property?.GetCustomAttribute<DisplayAttribute>()?.DisplayName ?? item.DisplayName;
                }
            
            }
            

            // Nodes are relabelled in place, so the array returned is the base array or its
            // filtered copy, with the same node objects.
            return list;
        }
    }
}
