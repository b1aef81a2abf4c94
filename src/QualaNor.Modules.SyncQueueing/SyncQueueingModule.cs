/*
 * Registers the sync queueing services, resumes interrupted full-sync queue builds at startup, and
 * adds the sync queueing pages to the system menu. ConfigureServices wires up the role reader, the
 * host-to-client notifiers, the per-entity key builders and their factory, and the full-sync and
 * conflict-resolution services. It also registers queue preparation and client-side connection
 * management. OnStartup creates the singletons that must listen from the start. Then, in a
 * short-lived scope, it asks the coordinator to continue every domain whose full sync queue is
 * pending or still being built.
 */
using Sylenix.Observable;
using Sylenix.Observable.Interfaces;
using Sylenix.SignalR.MvcServer.Hubs;
using MR.EntityFrameworkCore.KeysetPagination;
using Microsoft.Extensions.Hosting;
using QualaNor.Core.Database;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding.KeyBuilders.Interfaces;
using QualaNor.Modules.SyncQueueing.Extensions;
using QualaNor.Modules.SyncQueueing.FullSync;
using QualaNor.Modules.SyncQueueing.Host;
using QualaNor.Modules.SyncQueueing.Interfaces;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using System.Reflection;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Resources;
using QualaNor.Modules.Sync.Host;
using QualaNor.Core.Authentication;
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;
using QualaNor.Modules.SyncQueueing.ConflictResolution;
using QualaNor.Modules.IssueReturn;
using QualaNor.Modules.Enterprise;
using Microsoft.EntityFrameworkCore;
using QualaNor.Modules.SyncQueueing.Client;
using QualaNor.Modules.SyncQueueing.BackgroundServices;

namespace QualaNor.Modules.SyncQueueing;

/// <summary>
/// The SyncQueueing plugin for QualaNor
/// </summary>
public class SyncQueueingModule : IModuleRegistration
{
    /// <summary>
    /// Built once per process. Version is read from the assembly that holds this class, so it
    /// follows that assembly's build.
    /// </summary>
    private static readonly Module moduleInfo = new()
                                                {
                                                    ID =
                                                        new Guid("1B674A4F-A2CF-4DB0-A8F1-0F81FC22F852"),
                                                    Name = "SyncQueueing",
                                                    DisplayName = "Sync Queuing",
                                                    TypeName = "QualaNor.Modules.SyncQueueing",
                                                    Version = typeof(SyncQueueingModule).GetTypeInfo().Assembly
                                                                                        .GetName()
                                                                                        .Version
                                                };

    public Module ModuleInfo
    {
        get
        {
            return moduleInfo;
        }
    }

    public void ConfigureServices(IServiceCollection services)
    {
        // The interface registration resolves the concrete singleton, so ISyncSessionTracker and
        // SyncSessionTracker hand out one shared instance. Mapping the interface to its own
        // implementation type would create a second tracker with separate state.
        services.AddSingleton<SyncSessionTracker>();
        services.AddSingleton<ISyncSessionTracker>(sp => sp.GetRequiredService<SyncSessionTracker>());

        services.AddSingleton<HostToClientMessenger>();
        services.AddSingleton<HostToClientChangeNotifier>();
        services.AddSingleton<HostToClientDisconnectNotifier>();
        // As a singleton, the role manager subscribes to the static save event once. The root
        // container disposes it, and so unsubscribes it, when the container itself is disposed.
        services.AddSingleton<ISyncRoleReader, SyncRoleManager>();

        // All key builders share one service type. Resolving IEnumerable<ISyncEntryKeyBuilder>
        // yields all of them in this order, while resolving a single ISyncEntryKeyBuilder yields
        // only the last one, UserKeyBuilder. Because they are transient, each resolution creates
        // new instances.
        services.AddTransient<ISyncEntryKeyBuilder, IssueReturnRecordKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, TagKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, AssetKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, NuclideKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, ScopedModuleKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, CustomResourceKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, DbEntityTagKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, AssetStateRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, ActivityIssueReturnPromptRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, ActivityQualificationTypeKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, AssetTelemetrySessionRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, AssetTypeCategoryQualificationTypeRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, AssetTypeRoutineTestDefinitionRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, CapabilityRoleKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, DbEntityCommentDbFileEntityRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, RadioactiveSourceNuclideRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, UserMedicalFitnessCategoryRelationshipKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, NavBarConfigurationKeyBuilder>();
        services.AddTransient<ISyncEntryKeyBuilder, UserKeyBuilder>();

        services.AddSingleton<ISyncEntryKeyBuilderFactory, SyncEntryKeyBuilderFactory>();

        services.AddEntityOrderers();
        services.AddSingleton<IDbSetReaderFactory, DbSetReaderFactory>();
        services.AddTransient<IFullSyncApplicator, FullSyncApplicator>();
        // Registered under its base class, so consumers ask for SyncConflictResolver, or an
        // enumerable of it, to get the issue-return implementation.
        services.AddTransient<SyncConflictResolver, IssueReturnRecordConflictResolver>();
        services.AddSingleton<ISyncConflictResolverFactory, SyncConflictResolverFactory>();
        services.AddSingleton<QueueBuildCoordinator>();
        // One instance per scope, so it is resolved from a request or from a scope created with
        // IServiceScopeFactory.
        services.AddScoped<QueuePreparationService>();
        services.AddHostedService<SyncQueueUpgradePreparationService>();

        // Client side: one connection manager per domain in queued sync mode, kept by the monitor.
        services.AddSingleton<ISyncStatePersistenceService, SyncStatePersistenceService>();
        // The factory is a delegate. Each call builds a new SyncConnectionManager, taking
        // syncConfig as given and every other constructor argument from the container. The
        // container does not track these instances for disposal.
        services.AddSingleton<SyncConnectionManagerFactory>(serviceProvider => syncConfig =>
            ActivatorUtilities.CreateInstance<SyncConnectionManager>(serviceProvider, syncConfig));
        services.AddSingleton<SyncConfigMonitor>();
    }

    /// <summary>
    /// The module adds nothing to the main menu.
    /// </summary>
    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
    }

    public void OnStartup(IServiceProvider serviceProvider)
    {
        // These start listening for saves when they are created.
        serviceProvider.GetRequiredService<HostToClientChangeNotifier>();
        serviceProvider.GetRequiredService<HostToClientDisconnectNotifier>();
        serviceProvider.GetRequiredService<SyncConfigMonitor>();

        var coordinator = serviceProvider.GetRequiredService<QueueBuildCoordinator>();
        var scopeFactory = serviceProvider.GetRequiredService<IServiceScopeFactory>();
        // The coordinator is a singleton but the DbContext is not, so a scope is opened just for
        // this query. The using declaration disposes the scope and the context when OnStartup
        // returns.
        using var scope = scopeFactory.CreateScope();
        var domainDbContext = scope.ServiceProvider.GetRequiredService<DomainDbContext>();
        // ToArray runs the query to completion before any resume call. Only Pending and
        // QueueBuilding domains are resumed; every other status is left alone.
        foreach (var domain in domainDbContext.Domains.Where(d =>
                     d.FullSyncQueueStatus == FullSyncQueueStatus.Pending
                     || d.FullSyncQueueStatus == FullSyncQueueStatus.QueueBuilding).ToArray())
        {
            coordinator.ResumeFullSyncQueueBuild(domain.ID);
        }
    }

    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // Adds or updates one group holding three links, each a client-side hash route under
        // #/SyncQueueing.
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.GroupMenuItem_SyncQueuing_Title, null)
                                    {
                                        Items = new[]
                                                {
                                                    new UrlMenuItem(LocalizedText
                                                                        .MenuItem_SyncClientOutboundQueue_Title_Grouped,
                                                                    null)
                                                    {
                                                        // The outbound queue link opens the grouped view,
                                                        // not the plain index that the other two links use.
                                                        Url = "#/SyncQueueing/SyncClientOutboundQueue/GroupIndex",
                                                    },
                                                    new UrlMenuItem(LocalizedText.MenuItem_SyncHostChangeHistory_Title,
                                                                    null)
                                                    {
                                                        Url = "#/SyncQueueing/SyncHostChangeHistory/Index",
                                                    },
                                                    new UrlMenuItem(LocalizedText.MenuItem_SyncEntryFailures_Title,
                                                                    null)
                                                    {
                                                        Url = "#/SyncQueueing/SyncEntryFailure/Index",
                                                    },
                                                }
                                    });
    }
}
