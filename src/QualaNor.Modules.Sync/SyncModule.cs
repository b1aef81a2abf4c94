/*
 * Describes the Sync module to the host. It registers options for both purgers, the purgers
 * themselves, and the two hosted services that run them in the background. The main menu is left
 * empty, and a system menu group gets four links: configuration, clients, occurrences and
 * conflicts.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Module.Sync.Options;
using QualaNor.Modules.Sync.BackgroundServices;
using QualaNor.Modules.SyncQueueing.Resources;

namespace QualaNor.Modules.Sync;

/// <summary>
/// Host/client sync: sync clients, occurrences, failures and conflicts, and the purging of sync
/// queue items and old sync failures in the background.
/// </summary>
public class SyncModule : IModuleRegistration
{
    /// <summary>
    /// The version is read from this assembly, so it follows the built assembly's version.
    /// </summary>
    private static readonly Module moduleInfo = new()
    {
        ID = new Guid("78C4721B-38B7-4F20-90D5-90F468DCEE76"),
        Name = "Sync",
        DisplayName = "Sync",
        TypeName = "QualaNor.Modules.Sync",
        Version = typeof(SyncModule).GetTypeInfo().Assembly.GetName().Version
    };

    public Module ModuleInfo => moduleInfo;

    public void ConfigureServices(IServiceCollection services)
    {
        // AddOptions only registers the options types, so the values are the property defaults
        // unless something configures them.
        services.AddOptions<SyncFailurePurgerOptions>();
        services.AddOptions<SyncQueueItemPurgerOptions>();

        // Scoped: each purge run resolves its purger from a new scope with its own CoreDbContext.
        services.AddScoped<SyncFailurePurger>();
        services.AddScoped<SyncQueueItemPurger>();
        // Hosted services are started and stopped with the application host.
        services.AddHostedService<SyncFailurePurgerBackgroundService>();
        services.AddHostedService<SyncQueueItemPurgerBackgroundService>();
    }

    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
    }

    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // The group title comes from the SyncQueueing resources.
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.GroupMenuItem_Sync_Title, null)
        {
            Items = new[]
            {
                new UrlMenuItem(LocalizedText.MenuItem_SyncConfiguration_Title, null)
                {
                    // Each link is a client-side hash route.
                    Url = "#/Sync/SyncConfiguration/Index",
                },
                new UrlMenuItem(LocalizedText.MenuItem_SyncClients_Title, null)
                {
                    Url = "#/Sync/SyncClient/Index",
                },
                new UrlMenuItem(LocalizedText.MenuItem_SyncOccurrences_Title, null)
                {
                    Url = "#/Sync/SyncOccurrence/Index",
                },
                new UrlMenuItem(LocalizedText.MenuItem_SyncConflicts_Title, null)
                {
                    Url = "#/Sync/SyncConflict/Index",
                },
            }
        });
    }
}
