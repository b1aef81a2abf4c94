/*
 * Hooks EF Core command execution and logs a warning whenever a reader command runs longer than a
 * configured threshold. The sync and async overrides both pass the command to LogIfSlow and then
 * return the base result unchanged, so query results are never altered. Options are read through
 * IOptionsMonitor on every command, so threshold and parameter-logging changes apply to later
 * commands.
 */
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.Extensions;
using QualaNor.Core.Options;
using System.Data.Common;

namespace QualaNor.Core.Database.CommandInterceptors
{
  public class SlowCommandInterceptor : DbCommandInterceptor
  {
    static private ILogger log => LogHelper.GetLogger<SlowCommandInterceptor>();

    private readonly IOptionsMonitor<SlowCommandOptions> optionsMonitor;

    public SlowCommandInterceptor(IOptionsMonitor<SlowCommandOptions> optionsMonitor)
    {
      this.optionsMonitor = optionsMonitor;
    }
    public override DbDataReader ReaderExecuted(DbCommand command, CommandExecutedEventData eventData,
      DbDataReader result)
    {
      LogIfSlow(command, eventData);

      return base.ReaderExecuted(command, eventData, result);
    }

    public override ValueTask<DbDataReader> ReaderExecutedAsync(DbCommand command, CommandExecutedEventData eventData,
      DbDataReader result, CancellationToken cancellationToken = default)
    {
      LogIfSlow(command, eventData);

      return base.ReaderExecutedAsync(command, eventData, result, cancellationToken);
    }

    private void LogIfSlow(DbCommand command, CommandExecutedEventData eventData)
    {
      // Checked first so that reading options and formatting parameters are skipped entirely when
      // warnings are disabled.
      if (log.IsEnabled(LogLevel.Warning))
      {
        var options = optionsMonitor.CurrentValue;
        // A null threshold turns slow-command logging off.
        if (options.CommandExecutionThreshold != null)
        {
          // The threshold is in milliseconds. With 500, a command taking 500.01ms is logged, while
          // one taking exactly 500ms is not.
          var threshold = TimeSpan.FromMilliseconds(options.CommandExecutionThreshold.Value);
          if (eventData.Duration > threshold)
          {
            // Parameter values appear in the log only when this option is set.
            if (options.IncludeCommandParameters)
            {
              var commandParameters = command.Parameters.ToDiagnosticString();
              log.Warn(m => m("Slow command took '{0:0.00}ms' to complete.\nCommand:\n{1}\nParameters:\n{2}",
              eventData.Duration.TotalMilliseconds, command.CommandText, commandParameters));
            }
            else
            {
              log.Warn(m => m("Slow command took '{0:0.00}ms' to complete.\nCommand:\n{1}",
                eventData.Duration.TotalMilliseconds, command.CommandText));
            }
          }
        }
      }
    }
  }
}
