using System;
using System.Linq;
using System.Reflection;
using DevExpress.AspNetCore;
using DevExpress.AspNetCore.Reporting;
using DevExpress.Data.Filtering;
using DevExpress.DataAccess.Web;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraReports.Expressions;
using DevExpress.XtraReports.Web;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Modules.Reporting.Controllers;
using QualaNor.Modules.Reporting.Models.MeasurementSources;
using QualaNor.Modules.Reporting.Resources;
using QualaNor.Modules.Reporting.Services;
using QualaNor.SensorTypes;
using DevExpress.XtraReports.Native.ServiceModel.DomainServices;
using Microsoft.AspNetCore.Mvc;
using DevExpress.Printing.Core.Native;
using DevExpress.XtraReports.Services;
using Microsoft.Extensions.Hosting;
using QualaNor.Modules.Reporting.BackgroundServices;

namespace QualaNor.Modules.Reporting
{
    /// <summary>
    /// Registers the reporting module: its services, report expression functions, and entries in
    /// the main and system menus.
    /// </summary>
    public class ReportingModule : IModuleRegistration
    {
        /// <summary>
        /// Version is read from this assembly, so the reported module version follows whatever
        /// build is deployed.
        /// </summary>
        private static readonly Module moduleInfo = new()
        {
            ID = new Guid("43891479-0936-4f0e-9900-cce80a2b34ce"),
            DisplayName = "Enterprise Reporting",
            Name = nameof(Reporting),
            TypeName = "QualaNor.Modules.Reporting",
            Version = typeof(ReportingModule).GetTypeInfo().Assembly.GetName().Version,
        };

        public Module ModuleInfo => ReportingModule.moduleInfo;

        public void ConfigureServices(IServiceCollection services)
        {
            services.AddDevExpressControls();

            // Marks this assembly as trusted for DevExpress deserialization, so saved report
            // layouts that refer to types defined here can be loaded.
            DeserializationSettings.RegisterTrustedAssembly(typeof(ReportingModule).Assembly);

            // Each function must be registered under ICustomFunctionOperator; OnStartup collects
            // only that service type, so a function registered any other way never reaches report
            // expressions.
            services.AddSingleton<ICustomFunctionOperator, Services.GetDisplayNameFunction>();
            services.AddSingleton<ICustomFunctionOperator, Services.FormatDisplayValueFunction>();
            services.AddSingleton<ICustomFunctionOperator, Services.LocaliseTextFunction>();
            services.AddSingleton<ICustomFunctionOperator, Services.GetPropertyFunction>();
            services.AddSingleton<ICustomFunctionOperator, Services.ToClientLocalTimeFunction>();
            services.AddSingleton<ICustomFunctionOperator, Services.GetTypeNameFunction>();
            services.AddSingleton<ICustomFunctionOperator, Services.GetTimeZoneNameFunction>();

            // These replace DevExpress's own storage, field list and connection string services,
            // and are resolved once per request scope.
            services.AddScoped<DevExpress.XtraReports.Web.Extensions.ReportStorageWebExtension, Services.CustomReportStorageWebExtension>();
            services.AddScoped<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.IDataSourceFieldListService, Services.CustomDataSourceFieldListService>();
            services.AddScoped<DevExpress.XtraReports.Web.ReportDesigner.Native.Services.IConfigConnectionStringProvider, Services.CustomConnectionStringsProvider>();


            services.ConfigureReportingServices(configurator =>
            {
#if DEBUG
                configurator.UseDevelopmentMode(development =>
                {
                    development.CheckClientLibraryVersions = false;
                    development.Enabled = true;
                    development.EnableClientSideDevelopmentMode = true;
                });
#endif

                configurator.ConfigureReportDesigner(designerConfigurator =>
                {
                    designerConfigurator.RegisterDataSourceWizardConfigFileConnectionStringsProvider();
                });

                configurator.ConfigureWebDocumentViewer(viewerConfigurator =>
                {
                    viewerConfigurator.UseCachedReportSourceBuilder();

                    viewerConfigurator.RegisterEFContextProviderFactory<CustomEFContextProviderFactory>();
                });
            });

            // The same EF context provider factory is given to the viewer above and also
            // registered as a scoped service for direct injection.
            services.AddScoped<IEFContextProviderFactory, CustomEFContextProviderFactory>();

            // Each call to the factory creates a new ReportDefinitionManager for the given auth
            // context, with its other constructor arguments taken from the container.
            services.AddTransient<ReportDefinitionManagerFactory>(serviceProvider => authContext =>
                ActivatorUtilities.CreateInstance<ReportDefinitionManager>(serviceProvider, authContext));

            services.AddTransient<IReportDataSourceProvider, ReportDataSourceProvider>();

            services.AddTransient<IReportDefinitionManager, ReportDefinitionManager>();
            services.AddScoped<Services.IReportAuthorizationHandler, ReportAuthorizationHandler>();

            services.AddReportDataSourceBuilders();

            services.AddMeasurementSources();

            services.AddScoped<ReportGenerator>();
            services.AddScoped<ReportSubscriptionProcessor>();

            services.AddHostedService<ReportSubscriptionBackgroundService>();
        }

        public void OnStartup(IServiceProvider serviceProvider)
        {
            // Runs after the container is built. CustomFunctions.Register is process-wide, so
            // every report expression sees these functions.
            var customFunctions = (serviceProvider.GetServices<ICustomFunctionOperator>() ?? []).ToArray();

            CustomFunctions.Register(customFunctions);
        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            mainMenu.AddRange([

               new UrlMenuItem(LocalizedText.MainMenuItem_RunReports_Title, null){ Order = 5, Icon = "fa-regular fa-file", Url ="#/Reporting/RunReports/Index" }

            ]);
        }

        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            // Run Reports is placed first with Order = 1; the other two items keep their default
            // order.
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.SystemMenuName_Reporting) { Items = [
             new UrlMenuItem(LocalizedText.MenuItem_RunReports_Title, null){ Order = 1, Url ="#/Reporting/RunReports/Index" },
                     new UrlMenuItem(LocalizedText.MenuItem_ReportDefinitions_Title, null){ Url ="#/Reporting/Home/Index" },
                     new UrlMenuItem(LocalizedText.MenuItem_ReportSubscriptions_Title, null){ Url ="#/Reporting/ReportSubscription/Index" }
                   ]
            });

            // Also adds a Notifications entry, with order 20, to the core Events group.
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.Events) { Items = [
                    new UrlMenuItem(QualaNor.Core.Resources.LocalizedText.Notifications ,null){ Order = 20, Url ="#//Notification/Index" }
                   ]
            });

        }

    }
}
