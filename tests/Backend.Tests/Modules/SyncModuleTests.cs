using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using QualaNor.Module.Sync.Options;
using QualaNor.Modules.Sync;
using QualaNor.Modules.Sync.BackgroundServices;
using Xunit;

namespace Backend.Tests.Modules;

public class SyncModuleTests
{
    [Fact]
    public void The_module_runs_both_purgers_in_the_background_each_run_in_its_own_scope()
    {
        var services = new ServiceCollection();
        new SyncModule().ConfigureServices(services);

        var hosted = services.Where(m => m.ServiceType == typeof(IHostedService)).Select(m => m.ImplementationType).ToArray();
        Assert.Contains(typeof(SyncFailurePurgerBackgroundService), hosted);
        Assert.Contains(typeof(SyncQueueItemPurgerBackgroundService), hosted);
        Assert.Equal(ServiceLifetime.Scoped, services.Single(m => m.ServiceType == typeof(SyncFailurePurger)).Lifetime);
        Assert.Equal(ServiceLifetime.Scoped, services.Single(m => m.ServiceType == typeof(SyncQueueItemPurger)).Lifetime);

        var options = services.BuildServiceProvider().GetRequiredService<IOptionsMonitor<SyncFailurePurgerOptions>>().CurrentValue;
        Assert.True(options.BatchSize > 0);
        Assert.True(options.PurgeInterval > TimeSpan.Zero);
    }
}
