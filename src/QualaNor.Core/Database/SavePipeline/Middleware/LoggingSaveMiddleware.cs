/*
 * Save-pipeline middleware that, when trace logging is enabled, counts tracked entities as added,
 * modified or deleted and logs those counts before handing control to the next step. After that
 * step finishes, it logs the same counts with the elapsed time. When trace logging is disabled, it
 * only forwards the call.
 */
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
using System.Diagnostics;

namespace QualaNor.Core.Database.SavePipeline.Middleware
{
   public sealed class LoggingSaveMiddleware(ILogger<LoggingSaveMiddleware> logger) : ISaveChangesMiddleware
   {
      private readonly ILogger<LoggingSaveMiddleware> log = logger;
      private const LogLevel LOG_LEVEL = LogLevel.Trace;
      public async ValueTask<int> InvokeAsync(SaveChangesContext context, SaveChangesDelegate next, CancellationToken cancellationToken)
      {
         // The change-tracker scan and the timing only happen when trace output would be written.
         if(!log.IsEnabled(LOG_LEVEL))
            return await next(cancellationToken).ConfigureAwait(false);

         Stopwatch stopwatch = Stopwatch.StartNew();
         // Counting happens before next runs, because a successful save changes these entry
         // states.
         var changeEntries = context.DbContext.ChangeTracker.Entries();

         int added = 0;
         int modified = 0;
         int deleted = 0;

         foreach (var entry in changeEntries)
         {
            switch(entry.State)
            {
               case Microsoft.EntityFrameworkCore.EntityState.Added:
                  added++;
                  break;
               case Microsoft.EntityFrameworkCore.EntityState.Modified:
                  modified++;
                  break;
               case Microsoft.EntityFrameworkCore.EntityState.Deleted:
                  deleted++;
                  break;
               // Unchanged and Detached entries are not counted.
               default:
                  break;
            }
         }

         try
         {
            log.Log(LOG_LEVEL, m => m("Saving changes... (added: {0}, modified: {1}, deleted: {2})", added, modified, deleted));
            return await next(cancellationToken).ConfigureAwait(false);
         }
         finally
         {
            // Because this runs in finally, the second log line is also written when the save
            // throws or is cancelled. The stopwatch started before the counting loop, so the
            // elapsed time includes the scan.
            stopwatch.Stop();
            log.Log(LOG_LEVEL, m => m("Saved changes in {0:0.00}ms. (added: {1}, modified: {2}, deleted: {3})", stopwatch.Elapsed.TotalMilliseconds, added, modified, deleted));
         }
      }
   }
}
