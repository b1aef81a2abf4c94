/*
 * Runs as a hosted background service that drains notifications stored in the database, sending
 * each through a delegate and writing back its status, error message and attempt count. Once the
 * application has started, ExecuteAsync calls ProcessNextBatch repeatedly. A full batch loops
 * again at once; otherwise the loop waits on a one-slot semaphore for up to the delay from
 * GetNextQueueCheckDelay. The handler on the static EfObservableDbTracker.SavedChanges event
 * releases that semaphore when a saved entity is a pending notification, and StopAsync releases it
 * too. Failed notifications are retried with doubling delays until they reach the attempt limit,
 * and each batch and delay check opens its own full-access scope and database context.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync;

namespace QualaNor.Core.Notifications
{
    public class NotificationMonitor : BackgroundService
    {
        /// <summary>
        /// A batch that returns exactly this many notifications makes the loop query again at once,
        /// since more may be ready.
        /// </summary>
        internal const int NOTIFICATION_BATCH_SIZE = 100;
        /// <summary>
        /// Failed notifications whose AttemptCount has reached this value are no longer selected or
        /// counted for retry timing.
        /// </summary>
        internal const int NOTIFICATION_MAX_ATTEMPTS = 5;
        private static readonly TimeSpan DEFAULT_RETRY_DELAY = TimeSpan.FromMinutes( 1 );
        private static readonly TimeSpan DEFAULT_DATABASE_POLL_INTERVAL = TimeSpan.FromMinutes( 1 );
        private readonly Func<Notification, Task<bool>> sendNotification;
        private readonly IServiceScopeFactory serviceScopeFactory;
        private readonly IHostApplicationLifetime applicationLifetime;
        /// <summary>
        /// Starts at zero with a maximum of one, so any number of signals before the next wait
        /// collapse into a single wake-up.
        /// </summary>
        private readonly SemaphoreSlim pendingNotificationSignal = new SemaphoreSlim( 0, 1 );
        private readonly TimeSpan retryDelay;
        private readonly TimeSpan databasePollInterval;
        /// <summary>
        /// Guards the subscription to the static event so the handler is added and removed at most
        /// once; while subscribed, the static event keeps a reference to this instance.
        /// </summary>
        private bool isSubscribed;

        private static ILogger log => LogHelper.GetLogger<NotificationMonitor>();

        /// <summary>
        /// Production constructor: sends through NotificationSender.Instance.Send with one-minute
        /// retry and poll intervals.
        /// </summary>
        public NotificationMonitor( IServiceScopeFactory serviceScopeFactory, IHostApplicationLifetime applicationLifetime )
            : this( serviceScopeFactory, NotificationSender.Instance.Send, DEFAULT_RETRY_DELAY, DEFAULT_DATABASE_POLL_INTERVAL, applicationLifetime )
        {
        }

        /// <summary>
        /// The application lifetime may be null here, in which case processing starts without
        /// waiting for the application to finish starting.
        /// </summary>
        internal NotificationMonitor( IServiceScopeFactory serviceScopeFactory, 
                                      Func<Notification, Task<bool>> sendNotification, 
                                      TimeSpan retryDelay, 
                                      TimeSpan databasePollInterval, 
                                      IHostApplicationLifetime? applicationLifetime = null )
        {
            this.serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException( nameof( serviceScopeFactory ) );
            this.sendNotification = sendNotification ?? throw new ArgumentNullException( nameof( sendNotification ) );
            this.applicationLifetime = applicationLifetime!;
            
            // Both intervals must be strictly positive; zero or negative values throw.
            if( retryDelay <= TimeSpan.Zero )
                throw new ArgumentOutOfRangeException( nameof( retryDelay ) );
            
            this.retryDelay = retryDelay;

            if( databasePollInterval <= TimeSpan.Zero )
                throw new ArgumentOutOfRangeException( nameof( databasePollInterval ) );

            this.databasePollInterval = databasePollInterval;
        }

        /// <summary>
        /// Subscribes before the base class starts ExecuteAsync, so saves made from the start can
        /// wake the loop.
        /// </summary>
        public override Task StartAsync( CancellationToken cancellationToken )
        {
            if( !isSubscribed )
            {
                EfObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
                isSubscribed = true;
            }

            log.Debug( "Starting database-backed notification queue consumer." );
            return base.StartAsync( cancellationToken );
        }

        /// <summary>
        /// Unsubscribes first so no new signals arrive, then releases the semaphore so a pending
        /// wait returns before the base class waits for ExecuteAsync to end.
        /// </summary>
        public override async Task StopAsync( CancellationToken cancellationToken )
        {
            UnsubscribeFromDatabaseChanges();
            SignalPendingNotifications();
            await base.StopAsync( cancellationToken ).ConfigureAwait( false );

            log.Debug( "Stopped database-backed notification queue consumer." );
        }

        public override void Dispose()
        {
            UnsubscribeFromDatabaseChanges();
            pendingNotificationSignal.Dispose();
            base.Dispose();
        }

        protected override async Task ExecuteAsync( CancellationToken stoppingToken )
        {
            await WaitForApplicationStarted( stoppingToken ).ConfigureAwait( false );

            log.Info( "Database-backed notification queue processing started." );
            while( !stoppingToken.IsCancellationRequested )
            {
                try
                {
                    int processedNotifications = await ProcessNextBatch( stoppingToken ).ConfigureAwait( false );
                    // A full batch means more ready notifications may remain, so the wait is
                    // skipped.
                    if( processedNotifications == NOTIFICATION_BATCH_SIZE )
                        continue;

                    TimeSpan delay = GetNextQueueCheckDelay();
                    // Returns true on a signal or false on timeout; either way the loop processes
                    // again. Cancellation throws and is handled by the first catch.
                    await pendingNotificationSignal.WaitAsync( delay, stoppingToken ).ConfigureAwait( false );
                }
                catch( OperationCanceledException ) when( stoppingToken.IsCancellationRequested )
                {
                    break;
                }
                catch( Exception ex )
                {
                    // Other errors are logged and the loop pauses for the full poll interval. A
                    // cancellation during this delay throws out of ExecuteAsync instead of
                    // reaching the break.
                    log.Error( m => m( "An error occurred while processing the notification database queue." ), ex );
                    await Task.Delay( databasePollInterval, stoppingToken ).ConfigureAwait( false );
                }
            }
            log.Info( "Database-backed notification queue processing stopped." );
        }

        private void ObservableDbTracker_SavedChanges( object? sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e )
        {
            if( e == null )
                return;

            // Only entries whose status is Pending give a signal, whether newly added or modified;
            // failed notifications awaiting retry are picked up through the computed wait delay
            // instead.
            bool hasPendingNotification = (e.NewItems?.OfType<Notification>().Any( IsPending ) ?? false) ||
                                          (e.ModifiedItems?.Select( m => m.Entity ).OfType<Notification>().Any( IsPending ) ?? false);
            if( hasPendingNotification )
                SignalPendingNotifications();
        }

        private async Task<int> ProcessNextBatch( CancellationToken cancellationToken )
        {
            using IServiceScope scope = serviceScopeFactory.CreateAuthScope( AuthContext.FullSystemAccess );
            using CoreDbContext db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

            var utcNow = DateTimeOffsetProvider.Current.UtcNow;
            // The database filter selects pending notifications and failed ones under the attempt
            // limit, oldest first. After AsEnumerable, the backoff check in IsReadyToSend runs in
            // memory, so matching rows are read until 100 ready ones are found. The includes
            // eagerly load the target, its user and the sample point's sensor graph for each
            // notification.
            Notification[] notificationsToSend = [.. db.Notifications.Include( m => m.Target )
                                                                      .Include( m => ((PersonTarget)m.Target).User )
                                                                      .Include( m => ((RadResponderNotification)m).SamplePoint )
                                                                      .ThenInclude( m => m.Sensor )
                                                                      .ThenInclude( m => ((EpVehicleSensor)m).OpenRadEye )
                                                                      .Include( m => ((RadResponderNotification)m).SamplePoint )
                                                                      .ThenInclude( m => m.Sensor )
                                                                      .ThenInclude( m => ((EpVehicleSensor)m).ClosedRadEye )
                                                                      .Include( m => ((RadResponderNotification)m).SamplePoint )
                                                                      .ThenInclude( m => m.Sensor )
                                                                      .ThenInclude( m => m.AssetType )
                                                                      .Include( m => ((RadResponderNotification)m).SamplePoint )
                                                                      .ThenInclude( m => m.MeasurementReferences )
                                                                      .ThenInclude( m => m.Sensor )
                                                                      .ThenInclude( m => m.AssetType )
                                                                      .Where( m => m.Status == NotificationState.Pending ||
                                                                                   (m.Status == NotificationState.Failed && m.AttemptCount < NOTIFICATION_MAX_ATTEMPTS) )
                                                                      .OrderBy( m => m.DateCreated )
                                                                      .AsEnumerable()
                                                                      .Where( m => IsReadyToSend( m, utcNow, retryDelay ) )
                                                                      .Take( NOTIFICATION_BATCH_SIZE )];
            if( notificationsToSend.Length == 0 )
                return 0;

            log.Debug( m => m( "Processing {0} notification(s) from the database queue...", notificationsToSend.Length ) );
            foreach( var notification in notificationsToSend )
            {
                // A cancellation here skips SaveChanges, so statuses set earlier in this batch are
                // not saved.
                cancellationToken.ThrowIfCancellationRequested();

                // Stays false when the send delegate returns false, so the finally block leaves
                // the AttemptCount of 5 set by ApplySendResult as it is.
                bool deliveryWasAttempted = false;
                try
                {
                    // Set before rendering, so the retry backoff is measured from this attempt
                    // even when rendering throws.
                    notification.DateSendAttempted = DateTimeOffsetProvider.Current.UtcNow;

                    if( notification is EventNotification eventNotification )
                        await TelemetryNotificationRenderer.Render( db, scope.ServiceProvider, eventNotification ).ConfigureAwait( false );

                    bool notificationWasSent = await sendNotification( notification ).ConfigureAwait( false );
                    ApplySendResult( notification, notificationWasSent );
                    deliveryWasAttempted = notificationWasSent;
                    if( notificationWasSent )
                        log.Debug( m => m( "Successfully sent notification {0}.", notification.ID ) );
                    else
                        log.Warn( m => m( "Notification {0} was not sent because no applicable output provider is configured.", notification.ID ) );
                }
                catch( Exception ex )
                {
                    // Exceptions from rendering or sending count as an attempt. For example, a
                    // first failure takes AttemptCount from 0 to 1 and is retried one retry delay
                    // later; after the fifth failure it is no longer selected.
                    deliveryWasAttempted = true;
                    notification.ErrorMessage = ex.GetDisplayMessage();
                    notification.Status = NotificationState.Failed;
                    log.Error( m => m( "Failed to send notification {0}; it remains in the database queue for retry.", notification.ID ), ex );
                }
                finally
                {
                    if( deliveryWasAttempted )
                        notification.AttemptCount++;
                }
            }

            // All changes in the batch are saved together in one call, after every notification
            // has been handled.
            db.SaveChanges();
            log.Debug( m => m( "Processed {0} notification(s) from the database queue.", notificationsToSend.Length ) );
            return notificationsToSend.Length;
        }

        /// <summary>
        /// Finds the time left until the earliest failed notification becomes due, capped at the
        /// poll interval. For example, with a one-minute retry delay, AttemptCount 3 gives a
        /// four-minute backoff; if the last attempt was three minutes ago, the wait is one minute.
        /// </summary>
        private TimeSpan GetNextQueueCheckDelay()
        {
            using IServiceScope scope = serviceScopeFactory.CreateAuthScope( AuthContext.FullSystemAccess );
            using CoreDbContext db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

            var utcNow = DateTimeOffsetProvider.Current.UtcNow;
            // With no retryable failures, DefaultIfEmpty makes the result the poll interval
            // itself.
            var nextRetry = db.Notifications.Where( m => m.Status == NotificationState.Failed && m.AttemptCount < NOTIFICATION_MAX_ATTEMPTS )
                                            .Select( m => new { m.AttemptCount, m.DateSendAttempted } )
                                            .AsEnumerable()
                                            .Select( m => m.DateSendAttempted + CalculateRetryDelay( m.AttemptCount, retryDelay ) - utcNow )
                                            .DefaultIfEmpty( databasePollInterval )
                                            .Min();
            // A retry that is already due gives a zero wait, so WaitAsync returns at once and the
            // loop processes again.
            if( nextRetry <= TimeSpan.Zero )
                return TimeSpan.Zero;

            return nextRetry < databasePollInterval ? nextRetry : databasePollInterval;
        }

        /// <summary>
        /// Pending notifications are always ready. Failed ones are ready only while under the
        /// attempt limit and once their backoff, counted from DateSendAttempted, has passed.
        /// </summary>
        internal static bool IsReadyToSend( Notification notification, DateTimeOffset utcNow, TimeSpan retryDelay )
        {
            if( notification.Status == NotificationState.Pending )
                return true;

            return notification.Status == NotificationState.Failed &&
                   notification.AttemptCount < NOTIFICATION_MAX_ATTEMPTS &&
                   (notification.DateSendAttempted + CalculateRetryDelay( notification.AttemptCount, retryDelay ) <= utcNow);
        }

        internal static TimeSpan CalculateRetryDelay( int attemptCount, TimeSpan retryDelay )
        {
            // The exponent is clamped to 0 to 4, so AttemptCount 1, 2, 3, 4 and 5 or more give 1,
            // 2, 4, 8 and 16 times the retry delay; a count of 0 or less gives 1 times.
            int retryExponent = Math.Max( 0, Math.Min( attemptCount - 1, 4 ) );
            return TimeSpan.FromTicks( retryDelay.Ticks * (1L << retryExponent) );
        }

        /// <summary>
        /// Used only for a returned result: a true result marks the notification Sent and clears
        /// its error. A false result marks it Failed and sets AttemptCount to the limit, so it is
        /// never retried.
        /// </summary>
        internal static void ApplySendResult( Notification notification, bool sent )
        {
            notification.ErrorMessage = sent ? null : "No applicable notification output provider is configured.";
            notification.Status = sent ? NotificationState.Sent : NotificationState.Failed;
            if( !sent )
                notification.AttemptCount = NOTIFICATION_MAX_ATTEMPTS;
        }

        private static bool IsPending( Notification notification ) => notification.Status == NotificationState.Pending;

        private void SignalPendingNotifications()
        {
            try
            {
                // Throws SemaphoreFullException when a signal is already waiting, which the catch
                // ignores.
                pendingNotificationSignal.Release();
            }
            catch( SemaphoreFullException )
            {
                // A signal is already waiting to be consumed.
            }
        }

        private void UnsubscribeFromDatabaseChanges()
        {
            if( !isSubscribed )
                return;

            EfObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
            isSubscribed = false;
        }

        /// <summary>
        /// Returns at once if there is no lifetime or it has already started. Otherwise it
        /// completes when ApplicationStarted fires, or is cancelled by the stopping token, which
        /// throws out of ExecuteAsync before the loop runs.
        /// </summary>
        private async Task WaitForApplicationStarted( CancellationToken stoppingToken )
        {
            if( applicationLifetime == null || applicationLifetime.ApplicationStarted.IsCancellationRequested )
                return;

            // RunContinuationsAsynchronously keeps the rest of ExecuteAsync from running inline
            // inside the token callback that completes this source.
            var started = new TaskCompletionSource( TaskCreationOptions.RunContinuationsAsynchronously );
            using var registration = applicationLifetime.ApplicationStarted.Register( () => started.TrySetResult() );
            using var stopRegistration = stoppingToken.Register( () => started.TrySetCanceled( stoppingToken ) );
            await started.Task.ConfigureAwait( false );
        }
    }
}
