namespace QualaNor.Modules.Reporting.BackgroundServices;

using System;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Extensions;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.Reporting;

using QualaNor.Core.DbModels;

using QualaNor.Core.Extensions;
using QualaNor.Modules.Reporting.Services;

/// <summary>
/// Processes one due subscription: generates the report, queues a notification when rows exist,
/// then reschedules it, and saves everything in one SaveChanges.
/// </summary>
public class ReportSubscriptionProcessor
{
    private readonly CoreDbContext db;
    private readonly ReportGenerator reportGenerator;
    private const int MaxAttempts = 3;

    public ReportSubscriptionProcessor(CoreDbContext db, ReportGenerator reportGenerator)
    {
        this.db = db;
        this.reportGenerator = reportGenerator;
    }

    public async Task ProcessAsync(ReportSubscription reportSubscription, CancellationToken cancellationToken)
    {
        // Attaching the untracked instance lets the property changes below be saved as updates in
        // this scope's context.
        if (reportSubscription == null) throw new ArgumentNullException(nameof(reportSubscription));

        // Attach the current report subscription in the context.
        //
        this.db.Attach(reportSubscription);
        try
        {
            // Generate the report content.
            // This will throw an exception with unexpected errors.
            //
            var reportContent = await this.reportGenerator.GenerateReport(
                reportSubscription.ReportDefinitionId,
                reportSubscription.Filter,
                reportSubscription.ReportMasterParameters?.AsDictionary(), 
                cancellationToken).ConfigureAwait(false);

            // If any rows were found, queue it for delivery. Otherwise it is just skipped.
            //
            if (reportContent.RowCount > 0)
            {
                var notification = new ReportNotification
                {
                    ReportSubscriptionId = reportSubscription.ID,
                    EmailSubject = reportSubscription.Name,
                    EmailHtmlContent = reportContent.HtmlContent,
                    TargetId = reportSubscription.TargetId,
                };

                // No notification is queued for an empty report, yet the schedule still advances.
                this.db.Notifications.Add(notification);
            }

            // Update the scheduling for this run.
            //
            reportSubscription.LastRun = DateTime.UtcNow;
            // The next run is computed after LastRun is set to now, so any dependence of
            // GetNextRun on LastRun sees this run.
            reportSubscription.ScheduledDate = reportSubscription.GetNextRun();

            // Reset the status in case it has been in error previously.
            //
            reportSubscription.State = ReportSubscriptionState.None;
            // Clearing the attempts here means a success after earlier failures gives a fresh
            // retry budget.
            reportSubscription.Attempts = 0;
            reportSubscription.ExceptionInfo = null;
        }
        catch (Exception ex)
        {
            reportSubscription.State = ReportSubscriptionState.Failed;
            reportSubscription.ExceptionInfo = ExceptionInfo.FromException(ex);
            // Attempts counts consecutive failures since the last success or abandoned run.
            reportSubscription.Attempts++;
            
            // Check if we have attempted this report subscription too many times.
            // In that case it will just die, and be scheduled for another run next run date.
            // This helps prevent the system from hammering the system if it repeatedly fails with 
            // exceptions.
            //
            if (reportSubscription.Attempts >= 3)
            {
                // After the third consecutive failure the run is dropped and the regular schedule
                // resumes with the count reset.
                reportSubscription.ScheduledDate = reportSubscription.GetNextRun();
                reportSubscription.Attempts = 0;
            }
            else
            {
                // Backoff grows linearly: one minute after the first failure, two after the
                // second.
                reportSubscription.ScheduledDate = DateTimeOffset.UtcNow.AddMinutes(reportSubscription.Attempts);
            }
        }

        // Save the changes (report subscription changes and/or a new notification entity).
        //
        this.db.SaveChanges();
    }
}
