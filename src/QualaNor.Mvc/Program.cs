using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using QualaNor.Mvc.Services;

namespace QualaNor.Mvc;

/// <summary>
/// Starts the back end: the normal startup, or the managed SQL migration startup while the
/// preflight finds a database upgrade pending; runs again while a recovery restart is asked for.
/// </summary>
public class Program
{
    public static void Main(string[] args)
    {
        do
        {
            CreateHostBuilder(args).Build().Run();
        }
        while (ManagedSqlMigrationRuntimeState.Preflight?.RecoveryRestartRequested == true);
    }

    public static IHostBuilder CreateHostBuilder(string[] args) =>
        Host.CreateDefaultBuilder(args)
            .ConfigureWebHostDefaults(webBuilder => webBuilder.UseStartup<object>(context =>
            {
                var preflight = ManagedSqlMigrationRuntimeState.Preflight = ManagedSqlMigrationRuntimeState.Evaluate(context.Configuration);
                return preflight.IsUpgradeRequired
                    ? new ManagedSqlMigrationStartup(context.HostingEnvironment, context.Configuration)
                    : new Startup.Startup(context.HostingEnvironment, context.Configuration);
            }));
}
