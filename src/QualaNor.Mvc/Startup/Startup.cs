/*
 * Wires up the normal back end in the two phases the host calls in order. ConfigureServices fills
 * the container with options, database contexts, identity and authorization, the type catalogue,
 * storage and telemetry, each module's services, then MVC and SignalR. Configure sets the static
 * locator and logging, configures and seeds the three databases under full system access, starts
 * the modules, the monitors and the TCP, TCP client and serial endpoints, and builds the request
 * pipeline. Some services are registered once as a concrete singleton or scoped instance and
 * exposed under further interfaces by forwarding, so all those interfaces share one object.
 * Stopping the host stops the endpoints and clears the logging adapter, so a following host can
 * set up its own.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Authentication;
using QualaNor.BlobStorage;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.Authentication;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.localization;
using QualaNor.Core.Database;
using QualaNor.Core.Database.CommandInterceptors;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Notifiers.MessageBuilders;
using QualaNor.Core.Database.Sanitization.EntitySanitizers;
using QualaNor.Core.Database.Validation.EntityValidators;
using QualaNor.Core.Extensions;
using QualaNor.Core.Handlers;
using QualaNor.Core.Handlers.RealTime;
using QualaNor.Core.Handlers.Telemetry;
using QualaNor.Core.Hosting;
using QualaNor.Core.Options;
using QualaNor.Core.SamplePoints;
using QualaNor.Core.Security.HashingService;
using QualaNor.Core.Services;
using QualaNor.Core.Senders.Email;
using QualaNor.Core.Senders.Email.SendGrid;
using QualaNor.Core.Senders.Email.Smtp;
using QualaNor.Core.Senders.RadResponder;
using QualaNor.Core.Senders.Sms;
using QualaNor.Core.Senders.Sms.Twilio;
using QualaNor.Core.Senders.Web;
using QualaNor.Core.SignalR;
using QualaNor.Core.SignalR.Hubs;
using QualaNor.Diagnostics;
using QualaNor.Modules;
using QualaNor.Mvc.Authorization;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Middleware;
using QualaNor.Mvc.Models;
using QualaNor.Mvc.Security;
using QualaNor.Mvc.Services;
using QualaNor.Providers.Custom;
using QualaNor.Modules.MeltaVio.Services;
using QualaNor.SensorTypes;
using QualaNor.TableStorage;
using QualaNor.TableStorage.CouchbaseLite.Extensions;
using Sylenix.Logging;
using Sylenix.Mvc;
using Sylenix.Mvc.Antipattern;
using Sylenix.Mvc.Authorization;
using Sylenix.Mvc.Controllers;
using Sylenix.Mvc.Extensions;
using Sylenix.SignalR.MvcServer.Hubs;

namespace QualaNor.Mvc.Startup;

/// <summary>
/// The normal startup: the services of the core, the storages, the telemetry pipeline and every
/// module, then the request pipeline, the hubs and the endpoints.
/// </summary>
public class Startup
{
    /// <summary>
    /// Every module of the back end; a module is usable in a scope only where the licence lists it.
    /// </summary>
    public static readonly IModuleRegistration[] Modules =
    [
        new QualaNor.Modules.IssueReturn.IssueReturnModule(),
        new QualaNor.Modules.IssueReturn.Enterprise.IssueReturnEnterpriseModule(),
        new QualaNor.Modules.IssueReturn.DoseAssessment.DoseAssessmentModule(),
        new QualaNor.Modules.ClassifiedWorkers.ClassifiedWorkersModule(),
        new QualaNor.Modules.DcsCompatibility.DcsCompatibilityModule(),
        new QualaNor.Modules.MeltaVio.MeltaVioModule(),
        new QualaNor.Modules.Reporting.ReportingModule(),
        new QualaNor.Modules.DoseLink.DoseLinkModule(),
        new QualaNor.Modules.RoutineTesting.RoutineTestingModule(),
        new QualaNor.Modules.Survey.SurveyModule(),
        new QualaNor.Modules.Survey.VehicleDashboard.SurveyModuleVehicleDashboard(),
        new QualaNor.Modules.Map.MapModule(),
        new QualaNor.Modules.Enterprise.EnterpriseModule(),
        new QualaNor.Modules.Simulation.SimulationModule(),
        new QualaNor.Modules.Simulation.Scenario.SimulationScenarioModule(),
        new QualaNor.Modules.SyncQueueing.SyncQueueingModule(),
        new QualaNor.Modules.Sync.SyncModule(),
        new QualaNor.Modules.Events.EventsModule(),
        new QualaNor.Modules.Video.VideoModule(),
        new QualaNor.Modules.DataGrid.DataGridModule(),
        new QualaNor.Modules.Session.SessionModule(),
        new QualaNor.Modules.TldDose.TldDoseModule(),
    ];

    /// <summary>
    /// The program's startup factory creates this class only when its migration check finds no
    /// upgrade pending, passing in the host's environment and configuration.
    /// </summary>
    public Startup(IWebHostEnvironment env, IConfiguration configuration)
    {
        Environment = env;
        Configuration = configuration;
    }

    public IWebHostEnvironment Environment { get; }

    public IConfiguration Configuration { get; }

    public void ConfigureServices(IServiceCollection services)
    {
        // Reuses the migration check the program made before choosing this startup, and evaluates
        // again only when that check is absent, so the databases are not inspected twice.
        services.AddSingleton(ManagedSqlMigrationRuntimeState.Preflight ?? ManagedSqlMigrationRuntimeState.Evaluate(Configuration));
        services.AddSingleton(Configuration);
        services.AddLocalization();
        services.AddHttpContextAccessor();

        // Options: each is bound to the section its class names, or to a section named after the class.
        services.Configure<LicensingOptions>(Configuration.GetSection(nameof(LicensingOptions)));
        services.Configure<StorageOptions>(Configuration.GetSection(nameof(StorageOptions)));
        services.Configure<TableStorageOptions>(Configuration.GetSection(nameof(TableStorageOptions)));
        services.Configure<BlobStorageOptions>(Configuration.GetSection(nameof(BlobStorageOptions)));
        services.Configure<EmailOptions>(Configuration.GetSection(nameof(EmailOptions)));
        services.Configure<SmtpEmailOptions>(Configuration.GetSection(nameof(SmtpEmailOptions)));
        services.Configure<SendGridEmailOptions>(Configuration.GetSection(nameof(SendGridEmailOptions)));
        services.Configure<SmsOptions>(Configuration.GetSection(nameof(SmsOptions)));
        services.Configure<TwilioSmsOptions>(Configuration.GetSection(nameof(TwilioSmsOptions)));
        services.Configure<WebPushOptions>(Configuration.GetSection(nameof(WebPushOptions)));
        // These option classes name their section through a constant, so renaming the class does
        // not move its configuration.
        services.Configure<RadResponderOptions>(Configuration.GetSection(RadResponderOptions.OptionsName));
        services.Configure<DiagnosticsOptions>(Configuration.GetSection(DiagnosticsOptions.OptionsName));
        services.Configure<SlowCommandOptions>(Configuration.GetSection(SlowCommandOptions.OPTIONS_NAME));
        services.Configure<SafeDomainOptions>(Configuration.GetSection(SafeDomainOptions.OPTIONS_NAME));
        services.Configure<BatchOptions>(Configuration.GetSection(nameof(BatchOptions)));
        services.Configure<UserNumberOptions>(Configuration.GetSection(nameof(UserNumberOptions)));
        services.Configure<QualaNor.Core.Handlers.Helpers.GpsLocationManagerConfig>(Configuration.GetSection(nameof(QualaNor.Core.Handlers.Helpers.GpsLocationManagerConfig)));
        services.Configure<SecurityOptions>(Configuration.GetSection(SecurityOptions.OptionsName));
        services.Configure<ExternalAuthenticationOptions>(Configuration.GetSection(ExternalAuthenticationOptions.OptionsName));

        // Databases: the core and domain contexts take their options from the container.
        var coreOptions = new DbContextOptionsBuilder<CoreDbContext>();
        // The core and domain options are built once here from the configuration and registered as
        // singleton instances, so a configuration change after start reaches them only when the
        // host is restarted.
        coreOptions.ConfigureDatabaseConnection(Configuration);
        services.AddSingleton(coreOptions.Options);
        var domainOptions = new DbContextOptionsBuilder<DomainDbContext>();
        domainOptions.ConfigureDatabaseConnection(Configuration);
        services.AddSingleton(domainOptions.Options);
        services.AddDbContext<IdentityDbContext>(options => options.ConfigureDatabaseConnection(Configuration));
        services.AddSingleton<IInterceptor, SlowCommandInterceptor>();
        // The core context is built with the IAuthContext resolved in the same scope, so every
        // core context of a request is bound to that request's access.
        services.AddScoped(provider => new CoreDbContext(provider.GetRequiredService<IAuthContext>(), provider));
        services.AddScoped<DomainDbContext>();

        // Identity, sign-in and the per-request identity.
        services.AddIdentity<ApplicationUser, IdentityRole>()
            .AddEntityFrameworkStores<IdentityDbContext>()
            .AddErrorDescriber<ResourceIdentityErrorDescriber>()
            .AddDefaultTokenProviders();
        // Adds a password hasher for the User entity, in addition to the one AddIdentity registers
        // for ApplicationUser.
        services.AddScoped<IPasswordHasher<User>, PasswordHasher<User>>();
        services.AddScoped<IUserHashService, UserHashService>();
        services.AddSingleton(provider => new RootServiceAccessor(provider));
        services.AddScoped<ClaimsPrincipalAccessor>();
        services.AddScoped<IAuthContextAccessor, AuthContextAccessor>();
        // The auth context is resolved in this order: one already set on the scope's accessor,
        // then one built from the principal held by ClaimsPrincipalAccessor, then one built from
        // the current request's user. Outside a request the HTTP context is null and the principal
        // passed on is null. Because it is transient, each resolution checks these sources again
        // instead of keeping the first answer.
        services.AddTransient(provider => provider.GetRequiredService<IAuthContextAccessor>().AuthContext
            ?? AuthContext.GetAuthContext(provider, provider.GetRequiredService<ClaimsPrincipalAccessor>().ClaimsPrincipal
                ?? provider.GetRequiredService<IHttpContextAccessor>().HttpContext?.User));
        // The domain is looked up once per scope by the host name of the current request; outside
        // a request the host name passed is null.
        services.AddScoped(provider => provider.GetRequiredService<DomainDbContext>()
            .GetDomainForHostname(provider.GetRequiredService<IHttpContextAccessor>().HttpContext?.Request.Host.Host));
        services.AddScoped<AccessControl>();
        services.AddScoped<TokenControl>();
        services.AddScoped<LoginStartupStateProvider>();
        services.AddSingleton<ILicenseHelper, LicenseHelper>();
        // The page shell is open to everyone: it signs in, and each page in it is checked by the
        // view authorization handler (the sign-in and access-denied views are always allowed).
        services.AddAuthorization(options => options.AddPolicy(nameof(SinglePageController), policy => policy.RequireAssertion(_ => true)));
        // One scoped ActionAuthorizationHandler serves as the ASP.NET Core authorization handler
        // and as IActionAuthorizationHandler; both forwarding registrations resolve the same
        // instance within a scope.
        services.AddScoped<ActionAuthorizationHandler>();
        services.AddScoped<Microsoft.AspNetCore.Authorization.IAuthorizationHandler>(provider => provider.GetRequiredService<ActionAuthorizationHandler>());
        services.AddScoped<IActionAuthorizationHandler>(provider => provider.GetRequiredService<ActionAuthorizationHandler>());
        services.AddScoped<IViewAuthorizationHandler, ViewAuthorizationHandler>();
        services.AddScoped<ICapabilityAuthorizationHandler, CapabilityAuthorizationHandler>();
        services.AddSingleton<IUrlValidator, UrlValidator>();
        // The section is read now because the CORS policy needs it while services are configured;
        // when the section is missing, a default-constructed SafeDomainOptions takes its place.
        var safeDomains = Configuration.GetSection(SafeDomainOptions.OPTIONS_NAME).Get<SafeDomainOptions>() ?? new SafeDomainOptions();
        // Only endpoints that ask for this named policy get it, since no default CORS policy is
        // added. Credentialed calls are allowed only from the listed origins.
        services.AddCors(options => options.AddPolicy("LOGIN_POLICY", policy => policy
            .WithOrigins(safeDomains.Domains.ToArray()).AllowAnyHeader().AllowAnyMethod().AllowCredentials()));
        // Every concrete Capability type in the assembly is registered under Capability, so
        // resolving IEnumerable<Capability> yields one instance of each, and a new capability
        // class needs no registration line of its own.
        foreach (var capability in typeof(Capability).Assembly.GetTypes().Where(type => typeof(Capability).IsAssignableFrom(type) && !type.IsAbstract))
            services.AddSingleton(typeof(Capability), capability);
        services.AddSingleton<IFixedRoleCapabilityConfig, FixedRoleCapabilityConfig>();

        // The domain catalogue: asset and sensor types, providers, checks, validators and sanitizers.
        services.AddAssetTypes();
        services.AddProviders();
        services.AddReturnChecks();
        // As a singleton, the accessor receives the SensorType registrations once, when it is
        // first resolved; custom types are added to it later through RegisterCustomSensorType.
        services.AddSingleton<ISensorTypeAccessor, SensorTypeAccessor>();
        services.AddSingleton<CustomProviderFactory>();
        // One ProviderAccessor instance answers as both IProviderAccessor and
        // IProviderRegistrator, so providers registered through one interface are visible through
        // the other.
        services.AddSingleton<ProviderAccessor>();
        services.AddSingleton<IProviderAccessor>(provider => provider.GetRequiredService<ProviderAccessor>());
        services.AddSingleton<IProviderRegistrator>(provider => provider.GetRequiredService<ProviderAccessor>());
        services.AddSingleton<CustomMeasurementBuilder>();
        services.AddSingleton<IViewPathValidator, ViewPathValidator>();
        services.AddEntityValidator<ActivityValidator>()
            .AddEntityValidator<CustomMeasurementConfigurationValidator>()
            .AddEntityValidator<CustomMeasurementPropertyValidator>()
            .AddEntityValidator<CustomProviderDefinitionValidator>()
            .AddEntityValidator<CustomSensorTypeValidator>()
            .AddEntityValidator<DbEntityCommentValidator>()
            .AddEntityValidator<MenuItemValidator>()
            .AddEntityValidator<UserValidator>()
            .AddEntityValidator<ZoneValidator>();
        services.AddEntitySanitizer<AssetCurrentMoveZoneSanitizer>()
            .AddEntitySanitizer<AssetIssuedPropertiesSanitizer>()
            .AddEntitySanitizer<IssueReturnRecordIsReturnedSanitizer>()
            .AddEntitySanitizer<MultiOptionFieldDefinitionSanitizer>()
            .AddEntitySanitizer<MultiOptionFieldValueSanitizer>()
            .AddEntitySanitizer<OwnedTypeSanitizer>()
            .AddEntitySanitizer<UrlMenuItemSanitizer>()
            .AddEntitySanitizer<UserSanitizer>();
        services.AddSaveChangesMiddlewares();
        services.AddScoped<BatchMoveRecordManager>();
        services.AddScoped<LogFileBuilder>();
        services.AddScoped<TelemetryEventMessageBuilder>();
        services.AddScoped<Sylenix.Mvc.Email.RazorRenderer>();

        // Storage and the telemetry pipeline.
        services.AddConfiguredStorage(Configuration);
        services.AddTableStorageRetentionServices();
        services.AddHostedService<TableStorageRetentionBackgroundService>();
        services.AddSingleton<PriorityTelemetryQueue>();
        services.AddSingleton<DeferredTelemetryQueue>();
        services.AddSingleton<StorageTelemetryQueue>();
        services.AddSingleton<RootHandler>();
        // As a singleton, the endpoint cache keeps its per-domain lists across requests; it
        // subscribes to saved changes in its constructor, and the container disposes it when the
        // host stops, which unsubscribes it.
        services.AddSingleton<IEndpointCache, EndpointCache>();
        services.AddScoped<SensorRequestHandler>();
        services.AddMeasurementHandlers();
        services.AddHostedService<TelemetryQueueConsumerService>();
        services.AddHostedService<TelemetryQueueLoggingService>();
        services.AddHostedService<TelemetryQueueMetricsService>();
        services.AddHostedService<RealTimeMessageBusConsumer>();
        services.UseInMemoryMessageBus();
        // This is a factory, not one manager: each call builds a new manager and queue processor
        // for the given outbound endpoint and resolves ITableStorage from the root provider.
        services.AddSingleton<OutboundConnectionManagerFactory>(provider => outboundEndpoint =>
            new OutboundConnectionManager(new OutboundQueueProcessor(outboundEndpoint, provider.GetRequiredService<ITableStorage>())));
        services.AddSingleton<OutboundEndpointMonitor>();
        services.AddSender();
        services.AddRadResponder();

        // Modules are configured in list order. Each one is also registered under
        // IModuleRegistration, so resolving IEnumerable<IModuleRegistration> gives the same
        // instances as the static list, in the same order.
        foreach (var module in Modules)
        {
            module.ConfigureServices(services);
            services.AddSingleton(module);
        }

        // MVC, the single-page shell and SignalR.
        services.AddControllersWithViews(options => options.Conventions.Add(new SpaControllerConvention()))
            .AddNewtonsoftJson()
            .ConfigureApplicationPartManager(manager => manager.FeatureProviders.Add(new MvcControllersOnly()))
            .AddControllersAsServices();
        services.ConfigureDefaultJsonSerializer();
        services.ConfigureModelBinders();
        services.AddLicenceFilter();
        services.AddReportViewPaths();
        services.AddSinglePageApplication(Environment, Environment.GetFileProviders(["QualaNor"], typeof(Startup).Assembly));
        // The sync hubs carry whole summaries and batches of records, far above SignalR's 32 KB default.
        services.AddSignalR()
            .AddHubOptions<DbSyncHub>(options => options.MaximumReceiveMessageSize = null)
            .AddHubOptions<QualaNor.Modules.SyncQueueing.Host.SyncQueueHub>(options => options.MaximumReceiveMessageSize = null)
            .AddSignalRJsonSerializer();
        services.AddSingleton<SensorEventSubscriptions>();
        services.AddSingleton<DbSetUpdatedHubManager>();
        services.AddSingleton<Sylenix.SignalR.MvcServer.Hubs.Interfaces.IDbSetUpdatedHub, DbSetUpdatedHub>();
        services.AddSingleton<QualaNor.Core.Sync.PeriodicSyncMonitor>();
        services.AddSingleton<IRouteManifestService, RouteManifestService>();
        services.AddSingleton<IPackageInformationService, BraviTra.Wpf.Services.PackageInformationService>();
        services.AddSingleton<IViewDescriptorProvider, ViewDescriptorProvider>();
        // Only the options are registered; UseHttpsRedirection is not called in the pipeline, and
        // DomainSpecificRedirectHttpsMiddleware is placed there instead.
        services.AddHttpsRedirection(options => { });
        services.AddAspireDashboardSupport(Configuration);
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory, IHostApplicationLifetime lifetime)
    {
        // These are set first so that anything run later in Configure can reach the root provider
        // and the logger factory through the static helpers.
        CallContextServiceLocator.Locator = new ServiceProviderLocator { ServiceProvider = app.ApplicationServices };
        LogHelper.Adapter = loggerFactory.CreateLogger;
        // The logger factory goes with the host: a restarted host sets its own.
        lifetime.ApplicationStopped.Register(() => LogHelper.Adapter = null);
        // Table-storage logging stays on unless Logging:DisableInternalLogging is true; a missing
        // key reads as false.
        if (!Configuration.GetValue<bool>("Logging:DisableInternalLogging"))
            loggerFactory.AddTableStorage(Configuration.GetSection("Logging"), app.ApplicationServices);

        // The contexts are resolved from a scope created with AuthContext.FullSystemAccess rather
        // than from a request, and they are disposed with the scope when the block ends.
        using (var scope = app.ApplicationServices.GetRequiredService<IServiceScopeFactory>().CreateAuthScope(AuthContext.FullSystemAccess))
        {
            var provider = scope.ServiceProvider;
            var identityDb = provider.GetRequiredService<IdentityDbContext>();
            // Each database is configured before it is seeded, in the order identity, domain,
            // core.
            identityDb.Database.Configure();
            identityDb.Seed(provider);
            var domainDb = provider.GetRequiredService<DomainDbContext>();
            domainDb.Database.Configure();
            domainDb.Seed(provider);
            var coreDb = provider.GetRequiredService<CoreDbContext>();
            coreDb.Database.Configure();
            coreDb.Seed(provider);
        }

        // Modules start only after all three databases are configured and seeded, in the order of
        // the Modules list.
        foreach (var module in Modules)
            module.OnStartup(app.ApplicationServices);

        // Monitors that start themselves when they are first resolved, and the endpoints.
        app.ApplicationServices.GetRequiredService<DbSetUpdatedHubManager>();
        // The results are discarded because resolving is what creates these singletons;
        // GetRequiredService throws when a type has no registration, so a missing monitor stops
        // startup here.
        app.ApplicationServices.GetRequiredService<SamplePointMonitor>();
        app.ApplicationServices.GetRequiredService<QualaNor.Core.Sync.PeriodicSyncMonitor>();
        // Unlike the monitors above, the outbound endpoint monitor needs an explicit Start after
        // it is resolved.
        app.ApplicationServices.GetRequiredService<OutboundEndpointMonitor>().Start();
        var scopeFactory = app.ApplicationServices.GetRequiredService<IServiceScopeFactory>();
        // Start returns a disposable, and the stopping event disposes it, so whatever was started
        // here is torn down as the host stops.
        lifetime.ApplicationStopping.Register(CustomProviderConfiguration.Start(app.ApplicationServices).Dispose);
        // The endpoint starters get the root scope factory, which outlives Configure; all three
        // kinds are stopped together in the ApplicationStopping callback below, in the same order
        // they are started.
        TcpEndpointConfiguration.StartTcpEndpoints(scopeFactory);
        TcpClientEndpointConfiguration.StartTcpClientEndpoints(scopeFactory);
        SerialEndpointConfiguration.StartSerialEndpoints(scopeFactory);
        lifetime.ApplicationStopping.Register(() =>
        {
            TcpEndpointConfiguration.StopTcpEndpoints();
            TcpClientEndpointConfiguration.StopTcpClientEndpoints();
            SerialEndpointConfiguration.StopSerialEndpoints();
        });

        // The parts read and write request and response bodies synchronously (providers, CSV results).
        app.Use((context, next) =>
        {
            // Where the server offers the body control feature, synchronous reads and writes are
            // enabled for every request; where it does not, the request goes on unchanged.
            if (context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpBodyControlFeature>() is { } bodyControl)
                bodyControl.AllowSynchronousIO = true;
            return next();
        });
        // Request logging sits before the exception handler, so it wraps the handler and
        // everything after it.
        app.UseMiddleware<LogRequestMiddleware>();
        // Exceptions thrown by later middleware are caught here, and the request is re-executed at
        // /Error/Index.
        app.UseExceptionHandler("/Error/Index");
        app.UseMiddleware<DomainSpecificRedirectHttpsMiddleware>();
        // A missing setting reads as true, matching the default of
        // LocalizationOptions.UseRequestLocalization; only an explicit false turns request
        // cultures off.
        if (Configuration.GetValue<bool>(LocalizationOptions.OptionsName + ":UseRequestLocalization", true))
            app.UseRequestLocalization();
        // Static files are served before authentication and authorization, so they need no
        // sign-in.
        app.UseStaticFiles();
        app.UseWebSockets();
        app.UseLabelPrinterManager();
        // This middleware runs before routing, authentication and authorization, so any request it
        // answers itself is answered without those steps.
        app.UseMiddleware<SensorInterfaceMiddleware>();
        app.UseRouting();
        // CORS sits between routing and authorization, so the endpoint's CORS policy is known and
        // preflight requests are answered before authorization runs.
        app.UseCors();
        app.UseAuthentication();
        app.UseAuthorization();
        // Module access is checked after authorization, when the signed-in user and the matched
        // endpoint are both known.
        app.UseMiddleware<ModuleAccessMiddleware>();
        app.UseEndpoints(endpoints =>
        {
            // Each hub is mapped at a path equal to its class name, so renaming a hub class
            // changes its URL for clients.
            endpoints.MapHub<SettingsHub>("/" + nameof(SettingsHub));
            endpoints.MapHub<CollectionChangedHub>("/" + nameof(CollectionChangedHub));
            endpoints.MapHub<DbSetUpdatedHub>("/" + nameof(DbSetUpdatedHub));
            endpoints.MapHub<ConcurrentLicenceHub>("/" + nameof(ConcurrentLicenceHub));
            endpoints.MapHub<RealTimeHub>("/" + nameof(RealTimeHub));
            endpoints.MapHub<SyncClientStatusHub>("/" + nameof(SyncClientStatusHub));
            endpoints.MapHub<DbSyncHub>("/" + nameof(DbSyncHub));
            endpoints.MapHub<QualaNor.Modules.SyncQueueing.Host.SyncQueueHub>("/" + nameof(QualaNor.Modules.SyncQueueing.Host.SyncQueueHub));
            endpoints.MapHub<SensorEventsHub>("/" + nameof(SensorEventsHub));
            endpoints.MapQualaNorRoutes();
            endpoints.MapSinglePageApplication();
            // Answers 200 with no body; this startup runs only when no upgrade was required at
            // launch, so here the answer always means ready.
            endpoints.MapGet("/DatabaseUpgrade/Ready", () => Results.Ok());
            // The conventional route serves controllers without attribute routes; MapControllers
            // adds the attribute-routed ones.
            endpoints.MapControllerRoute("default", "{controller}/{action}/{id?}");
            endpoints.MapControllers();
        });
    }

    /// <summary>
    /// The libraries share the program's assembly: only MVC controllers are controllers, not every
    /// public class whose name ends in "Controller" (such as a serial port controller).
    /// </summary>
    private sealed class MvcControllersOnly : Microsoft.AspNetCore.Mvc.ApplicationParts.IApplicationFeatureProvider<ControllerFeature>
    {
        /// <summary>
        /// Runs after the default controller provider has filled the feature, and removes every
        /// type that does not derive from ControllerBase. The list is copied with ToList first
        /// because the collection is changed inside the loop.
        /// </summary>
        public void PopulateFeature(IEnumerable<Microsoft.AspNetCore.Mvc.ApplicationParts.ApplicationPart> parts, ControllerFeature feature)
        {
            foreach (var type in feature.Controllers.Where(type => !typeof(Microsoft.AspNetCore.Mvc.ControllerBase).IsAssignableFrom(type)).ToList())
                feature.Controllers.Remove(type);
        }
    }
}
