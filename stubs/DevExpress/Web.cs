// Stand-in for DevExpress web reporting: report storage hook, designer field list and client model, and the designer/viewer/query-builder endpoints, which answer that no report engine is available.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DevExpress.AspNetCore.Reporting.QueryBuilder.Native.Services;
using DevExpress.AspNetCore.Reporting.ReportDesigner.Native.Services;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services;
using DevExpress.Data.Entity;
using DevExpress.DataAccess.EntityFramework;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.DataAccess.Web;
using DevExpress.XtraPrinting.Native.WebClientUIControl.DataContracts;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.ReportDesigner;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Newtonsoft.Json;

namespace DevExpress.XtraReports.Web.ClientControls
{
    public class FaultException : Exception
    {
        public FaultException(string message) : base(message) { }
        public FaultException(string message, Exception innerException) : base(message, innerException) { }
    }
}

namespace DevExpress.XtraReports.Web.Extensions
{
    /// <summary>Where report layouts are read from and saved to, addressed by URL.</summary>
    public class ReportStorageWebExtension
    {
        public static ReportStorageWebExtension Instance { get; private set; }

        public static void RegisterExtensionGlobal(ReportStorageWebExtension extension) => Instance = extension;

        public virtual bool CanSetData(string url) => false;
        public virtual bool IsValidUrl(string url) => false;
        public virtual byte[] GetData(string url) => throw new NotSupportedException();
        public virtual Dictionary<string, string> GetUrls() => new();
        public virtual void SetData(XtraReport report, string url) => throw new NotSupportedException();
        public virtual string SetNewData(XtraReport report, string defaultUrl) => throw new NotSupportedException();
    }
}

namespace DevExpress.XtraReports.Web.ReportDesigner
{
    public interface IReportDesignerClientSideModelGenerator
    {
        string GetJsonModelScript(string reportUrl, Dictionary<string, object> availableDataSources, string reportDesignerUri, string webDocumentViewerUri, string queryBuilderUri);
    }

    /// <summary>Describes the report and the data sources offered to the designer; there is no designer to run it.</summary>
    public class ReportDesignerClientSideModelGenerator : IReportDesignerClientSideModelGenerator
    {
        /// <summary>
        /// This stub serializes only the URLs and the data source names, unlike DevExpress, whose
        /// generator builds the full client-side designer model, including the report layout and
        /// the data source descriptions.
        /// </summary>
        public string GetJsonModelScript(string reportUrl, Dictionary<string, object> availableDataSources, string reportDesignerUri, string webDocumentViewerUri, string queryBuilderUri)
            => JsonConvert.SerializeObject(new
            {
                reportUrl,
                dataSources = availableDataSources?.Keys.ToArray() ?? [],
                reportDesignerUri,
                webDocumentViewerUri,
                queryBuilderUri,
            });
    }
}

namespace DevExpress.XtraReports.Web.ReportDesigner.Native.Services
{
    public interface IDataSourceFieldListService { }

    public interface IConfigConnectionStringProvider
    {
        IConnectionStringInfo[] GetConfigFileConnections();
    }

    public interface IDesignTimeReportProcessor { }
    public interface IInternalReportJsonSerializer { }
    public interface IDataSourceWizardDBSchemaProviderExFactory { }
    /// <summary>The designer's internal services, which the stand-in designer has no work for.</summary>
    public class DesignerServices : IDesignTimeReportProcessor, IInternalReportJsonSerializer, IDataSourceWizardDBSchemaProviderExFactory { }
    public class RefreshFieldListService { }
    public class AsyncModeSettings { }

    /// <summary>Lists the fields of a data source by reflection: the query sets of an EF context, or the item properties of an object data source.</summary>
    public class DataSourceFieldListService : IDataSourceFieldListService
    {
        public DataSourceFieldListService(IDesignTimeReportProcessor designTimeReportProcessor, IInternalReportJsonSerializer internalReportJsonSerializer,
            IDataSourceWizardDBSchemaProviderExFactory dataSourceWizardDBSchemaProviderExFactory, RefreshFieldListService refreshFieldListService, AsyncModeSettings asyncModeSettings)
        {
        }

        /// <summary>
        /// This stub ignores maxNestingLevelPerRequest and returns the public, non-indexed instance
        /// properties of the resolved type as one flat level, unlike DevExpress, whose service
        /// expands nested fields down to that level.
        /// </summary>
        protected virtual FieldListNode[] GetListItemProperties(object dataSource, string dataMember, int maxNestingLevelPerRequest)
        {
            var type = ResolveType(dataSource, dataMember);
            if (type == null)
                return [];

            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.GetIndexParameters().Length == 0)
                .Select(m => new FieldListNode { Name = m.Name, DisplayName = m.Name })
                .ToArray();
        }

        /// <summary>The type whose properties are the fields at dataMember ("" = the data source's top level).</summary>
        internal static Type ResolveType(object dataSource, string dataMember)
        {
            Type type = dataSource switch
            {
                EFDataSource ef => ef.ConnectionParameters?.Source,
                ObjectDataSource obj => ItemType((obj.DataSource as Type ?? obj.DataSource?.GetType())?.GetMethod(obj.DataMember ?? "")?.ReturnType),
                _ => dataSource?.GetType(),
            };

            foreach (var segment in (dataMember ?? "").Split('.', StringSplitOptions.RemoveEmptyEntries))
                type = ItemType(type?.GetProperty(segment)?.PropertyType);

            return type;
        }

        internal static Type ResolveItemType(object dataSource, string dataMember) => ResolveType(dataSource, dataMember);

        private static Type ItemType(Type type)
        {
            if (type == null || type == typeof(string))
                return type;
            var enumerable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? type
                : type.GetInterfaces().FirstOrDefault(m => m.IsGenericType && m.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0] ?? type;
        }
    }
}

namespace DevExpress.AspNetCore
{
    public static class DevExpressServiceCollectionExtensions
    {
        public static IServiceCollection AddDevExpressControls(this IServiceCollection services)
        {
            // The designer's own services, which a field list service is built from.
            services.AddSingleton<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.DesignerServices>();
            services.AddSingleton<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.IDesignTimeReportProcessor>(p => p.GetRequiredService<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.DesignerServices>());
            services.AddSingleton<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.IInternalReportJsonSerializer>(p => p.GetRequiredService<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.DesignerServices>());
            services.AddSingleton<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.IDataSourceWizardDBSchemaProviderExFactory>(p => p.GetRequiredService<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.DesignerServices>());
            services.AddSingleton<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.RefreshFieldListService>();
            services.AddSingleton<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.AsyncModeSettings>();
            return services;
        }
    }
}

namespace DevExpress.AspNetCore.Reporting
{
    public class DevelopmentModeConfigurationBuilder
    {
        public bool CheckClientLibraryVersions { get; set; }
        public bool Enabled { get; set; }
        public bool EnableClientSideDevelopmentMode { get; set; }
    }

    public class ReportDesignerConfigurationBuilder
    {
        /// <summary>
        /// This stub does nothing here, unlike DevExpress, where the call registers a provider that
        /// offers the connection strings from the application's configuration file to the data
        /// source wizard.
        /// </summary>
        public ReportDesignerConfigurationBuilder RegisterDataSourceWizardConfigFileConnectionStringsProvider() => this;
    }

    public class WebDocumentViewerConfigurationBuilder
    {
        private readonly IServiceCollection services;

        internal WebDocumentViewerConfigurationBuilder(IServiceCollection services) => this.services = services;

        /// <summary>
        /// This stub does nothing here, unlike DevExpress, where the call makes the viewer build
        /// its report sources through the cached report source builder.
        /// </summary>
        public WebDocumentViewerConfigurationBuilder UseCachedReportSourceBuilder() => this;

        public WebDocumentViewerConfigurationBuilder RegisterEFContextProviderFactory<T>() where T : class, IEFContextProviderFactory
        {
            services.TryAddScoped<IEFContextProviderFactory, T>();
            return this;
        }
    }

    public class ReportingConfigurationBuilder
    {
        private readonly IServiceCollection services;

        internal ReportingConfigurationBuilder(IServiceCollection services) => this.services = services;

        public DevelopmentModeConfigurationBuilder DevelopmentMode { get; } = new();

        public ReportingConfigurationBuilder UseDevelopmentMode(Action<DevelopmentModeConfigurationBuilder> configure)
        {
            configure(DevelopmentMode);
            return this;
        }

        public ReportingConfigurationBuilder ConfigureReportDesigner(Action<ReportDesignerConfigurationBuilder> configure)
        {
            configure(new ReportDesignerConfigurationBuilder());
            return this;
        }

        public ReportingConfigurationBuilder ConfigureWebDocumentViewer(Action<WebDocumentViewerConfigurationBuilder> configure)
        {
            configure(new WebDocumentViewerConfigurationBuilder(services));
            return this;
        }
    }

    public static class ReportingServiceCollectionExtensions
    {
        /// <summary>Registers the endpoint services of the designer, viewer and query builder stand-ins, then applies the configuration.</summary>
        public static IServiceCollection ConfigureReportingServices(this IServiceCollection services, Action<ReportingConfigurationBuilder> configure)
        {
            services.TryAddSingleton<IReportDesignerClientSideModelGenerator, ReportDesignerClientSideModelGenerator>();
            services.TryAddSingleton<IReportDesignerMvcControllerService, UnavailableReportingControllerService>();
            services.TryAddSingleton<IWebDocumentViewerMvcControllerService, UnavailableReportingControllerService>();
            services.TryAddSingleton<IQueryBuilderMvcControllerService, UnavailableReportingControllerService>();
            configure(new ReportingConfigurationBuilder(services));
            return services;
        }
    }

    internal sealed class UnavailableReportingControllerService : IReportDesignerMvcControllerService, IWebDocumentViewerMvcControllerService, IQueryBuilderMvcControllerService { }

    /// <summary>Base of the reporting endpoints: every request is answered 501, as no report engine is available.</summary>
    public abstract class ReportingControllerBase : Controller
    {
        /// <summary>
        /// This stub answers every request with 501, unlike DevExpress, whose controllers pass each
        /// request to their controller service and return what it produces.
        /// </summary>
        public virtual IActionResult Invoke()
            => StatusCode(StatusCodes.Status501NotImplemented, "No report engine is available on this server.");
    }
}

namespace DevExpress.AspNetCore.Reporting.ReportDesigner.Native.Services
{
    public interface IReportDesignerMvcControllerService { }
}

namespace DevExpress.AspNetCore.Reporting.WebDocumentViewer.Native.Services
{
    public interface IWebDocumentViewerMvcControllerService { }
}

namespace DevExpress.AspNetCore.Reporting.QueryBuilder.Native.Services
{
    public interface IQueryBuilderMvcControllerService { }
}

namespace DevExpress.AspNetCore.Reporting.ReportDesigner
{
    public abstract class ReportDesignerController : ReportingControllerBase
    {
        protected ReportDesignerController(IReportDesignerMvcControllerService controllerService) => ControllerService = controllerService;

        protected IReportDesignerMvcControllerService ControllerService { get; }

        /// <summary>The designer's localization strings: the stand-in designer has none.</summary>
        public virtual IActionResult GetLocalization() => Json(new Dictionary<string, string>());
    }
}

namespace DevExpress.AspNetCore.Reporting.WebDocumentViewer
{
    public abstract class WebDocumentViewerController : ReportingControllerBase
    {
        protected WebDocumentViewerController(IWebDocumentViewerMvcControllerService controllerService) => ControllerService = controllerService;

        protected IWebDocumentViewerMvcControllerService ControllerService { get; }
    }
}

namespace DevExpress.AspNetCore.Reporting.QueryBuilder
{
    public abstract class QueryBuilderController : ReportingControllerBase
    {
        protected QueryBuilderController(IQueryBuilderMvcControllerService controllerService) => ControllerService = controllerService;

        protected IQueryBuilderMvcControllerService ControllerService { get; }
    }
}
