using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace QualaNor.Mvc.Services
{
    /// <summary>
    /// Runs while the migration startup is active. It checks the databases again at an interval;
    /// once no upgrade is required any more it asks for a recovery restart and stops the host, so
    /// the program starts again with the normal startup.
    /// </summary>
    public sealed class ManagedSqlMigrationRecoveryService : BackgroundService
    {
        private static readonly TimeSpan CHECK_INTERVAL = TimeSpan.FromSeconds(30);

        private static ILogger log => LogHelper.GetLogger<ManagedSqlMigrationRecoveryService>();

        private readonly ManagedSqlMigrationRuntimeState runtimeState;
        private readonly IConfiguration configuration;
        private readonly IHostApplicationLifetime applicationLifetime;

        public ManagedSqlMigrationRecoveryService(ManagedSqlMigrationRuntimeState runtimeState, IConfiguration configuration, IHostApplicationLifetime applicationLifetime)
        {
            this.runtimeState = runtimeState;
            this.configuration = configuration;
            this.applicationLifetime = applicationLifetime;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                await Task.Delay(CHECK_INTERVAL, stoppingToken).ConfigureAwait(false);

                ManagedSqlMigrationRuntimeState state;
                try
                {
                    state = ManagedSqlMigrationRuntimeState.Evaluate(configuration);
                }
                catch (Exception ex)
                {
                    log.Warn("Unable to check the databases for pending migrations.", ex);
                    continue;
                }

                // The pages read Current, so they show the latest check while the gate is active.
                runtimeState.Update(state);

                if (!state.IsUpgradeRequired)
                {
                    log.Info("The databases no longer require an upgrade. Restarting with the normal application startup.");
                    runtimeState.RequestRecoveryRestart();
                    applicationLifetime.StopApplication();
                    return;
                }
            }
        }
    }
}
