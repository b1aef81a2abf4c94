using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// A composite reader that aggregates multiple EPD readers.
    /// </summary>
    public class CompositeElectronicDosemeterReader : IElectronicDosemeterReader
    {
        /// <summary>
        /// A unique identifier for the composite reader.
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeElectronicDosemeterReader"/> class with no readers.
        /// </summary>
        public CompositeElectronicDosemeterReader()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeElectronicDosemeterReader"/> class.
        /// </summary>
        /// <param name="readers">An array of EPD readers to be aggregated.</param>
        /// <exception cref="ArgumentNullException">Thrown when the readers argument is null.</exception>
        /// <exception cref="ArgumentException">Thrown when an empty array is provided.</exception>
        public CompositeElectronicDosemeterReader(IElectronicDosemeterReader[] readers)
        {
            // A null array and an empty array are rejected here; the parameterless constructor is
            // the way to start with no readers.
            if (readers == null)
            {
                throw new ArgumentNullException(nameof(readers));
            }

            if (readers.Length == 0)
            {
                throw new ArgumentException("At least one reader must be provided", nameof(readers));
            }

            // A duplicate in the array is skipped with a warning by AddReader rather than raising
            // an error.
            foreach (var r in readers)
            {
                AddReader(r);
            }
        }

        /// <summary>
        /// Disposes the composite reader and its underlying readers.
        /// </summary>
        public void Dispose()
        {
            // Detach event handlers from all readers before disposal
            foreach (var reader in Readers)
            {
                // Only readers still in the map are detached and disposed; a reader removed
                // earlier with RemoveReader is not disposed here.
                if (readerEventHandlers.TryRemove(reader, out var handler))
                {
                    reader.EpdDiscovered -= handler;

                    // One reader failing to dispose is logged and does not stop the others being
                    // disposed.
                    try
                    {
                        reader.Dispose();
                    }
                    catch (Exception ex)
                    {
                        log.Error(m => m("Error disposing reader with ID '{0}' in composite reader with ID '{1}': {2}", reader.ID, ID, ex));
                    }
                }
            }
        }

        #region Readers to be combined

        /// <summary>
        /// Gets a read-only collection of the EPD readers contained in the composite.
        /// </summary>
        public IReadOnlyCollection<IElectronicDosemeterReader> Readers => readerEventHandlers.Keys as IReadOnlyCollection<IElectronicDosemeterReader>;

        /// <summary>
        /// Adds a new reader to the composite.
        /// </summary>
        /// <param name="reader">The EPD reader to be added.</param>
        /// <returns>True if the reader was successfully added, or false if the reader is already added.</returns>
        /// <exception cref="ArgumentNullException">Thrown when the reader argument is null.</exception>
        public bool AddReader(IElectronicDosemeterReader reader)
        {
            // The handler forwards the underlying reader as sender, so subscribers see the reader
            // that found the device, not the composite.
            var added = false;

            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            EventHandler<DosemeterDiscoveredEventArgs> handler = (sender, args) => EpdDiscovered?.Invoke(sender, args);

            // TryAdd gives each reader a single handler, so a second add cannot subscribe twice
            // and raise duplicate events.
            if (readerEventHandlers.TryAdd(reader, handler))
            {
                log.Info(m => m("Added reader with ID '{0}' to composite reader with ID '{1}'.", reader.ID, ID));

                reader.EpdDiscovered += handler;
                // A reader added while discovery is running is started in the background so the
                // caller does not wait; failures are only logged.
                if (isInDiscovery)
                {
                    _ = Task.Run(async () =>
                    {
                        try
                        {
                            // CancellationToken.None is used because the token given to
                            // StartDiscovery is not kept.
                            await reader.StartDiscovery(CancellationToken.None).ConfigureAwait(false);
                        }
                        catch (Exception ex)
                        {
                            log.Error(m => m("Error starting discovery on reader with ID '{0}' in composite reader with ID '{1}'.", reader.ID, ID), ex);
                        }
                    });
                }

                added = true;
            }
            else
            {
                log.Warn(m => m("Unable to add reader with ID '{0}' to composite reader with ID '{1}' because it has already been added.", reader.ID, ID));
            }
            return added;
        }

        /// <summary>
        /// Removes an existing reader from the composite.
        /// </summary>
        /// <param name="reader">The EPD reader to be removed.</param>
        /// <returns>True if the reader was successfully removed, or false if the reader was not found in the composite.</returns>
        public bool RemoveReader(IElectronicDosemeterReader reader)
        {
            // A null reader returns false without logging; removing does not stop discovery on the
            // reader or dispose it.
            var removed = false;
            if (reader != null)
            {
                if (readerEventHandlers.TryRemove(reader, out var handler))
                {
                    log.Info(m => m("Removed reader with ID '{0}' from composite reader with ID '{1}'.", reader.ID, ID));
                    reader.EpdDiscovered -= handler;
                    removed = true;
                }
                else
                {
                    log.Warn(m => m("Unable to remove reader with ID '{0}' from composite reader with ID '{1}' because it is not part of the collection.", reader.ID, ID));
                }
            }
            return removed;
        }

        #endregion

        /// <summary>
        /// Starts EPD discovery on all underlying readers.
        /// </summary>
        public async Task StartDiscovery(CancellationToken cancellationToken)
        {
            log.Debug(m => m("Starting discovery on composite reader with ID '{0}'...", ID));
            // The flag is set before the loop so readers added during startup also begin
            // discovery.
            isInDiscovery = true;
            foreach (var reader in Readers)
            {
                // Readers start one after another; an exception from one stops the rest from
                // starting and propagates to the caller.
                await reader.StartDiscovery(cancellationToken).ConfigureAwait(false);
            }
            log.Debug(m => m("Started discovery on composite reader with ID '{0}'.", ID));
        }

        /// <summary>
        /// Stops EPD discovery on all underlying readers.
        /// </summary>
        public async Task StopDiscovery(CancellationToken cancellationToken)
        {
            log.Debug(m => m("Stopping discovery on composite reader with ID '{0}'...", ID));
            // Cleared first so readers added while stopping are not started in the background.
            isInDiscovery = false;
            foreach (var reader in Readers)
            {
                await reader.StopDiscovery(cancellationToken).ConfigureAwait(false);
            }
            log.Debug(m => m("Stopped discovery on composite reader with ID '{0}'.", ID));
        }

        /// <summary>
        /// Event that is raised when an EPD is discovered.
        /// </summary>
        public event EventHandler<DosemeterDiscoveredEventArgs> EpdDiscovered;

        private bool isInDiscovery;

        /// <summary>
        /// Starts a session with an EPD using the composite reader. The composite reader will check all underlying readers to see if they can start a session
        /// with the given connection info.
        /// </summary>
        /// <param name="connectionInfo">Connection information for the EPD.</param>
        /// <param name="token">Cancellation token for the operation.</param>
        /// <returns>An IElectronicDosemeter instance representing the EPD.</returns>
        /// <exception cref="InvalidOperationException">Thrown when a session cannot be started.</exception>
        public async Task<IElectronicDosemeter> StartSession(IDosemeterConnectionInfo connectionInfo, CancellationToken token)
        {
            log.Debug(m => m("Starting session on composite reader with ID '{0}'...", ID));
            IElectronicDosemeter result = null;
            // Only readers that created this connection info are tried, and the first non-null
            // session wins.
            foreach (var reader in Readers.Where(r => r.IsConnectionInfoValid(connectionInfo)))
            {
                try
                {
                    // Exceptions from a reader are swallowed so the next matching reader can be
                    // tried; if all fail the caller gets only the generic error below.
                    result = await reader.StartSession(connectionInfo, token).ConfigureAwait(false);
                    if (result != null)
                    {
                        log.Debug(m => m("Composite reader with ID '{0}' has started a session on reader with ID '{1}'.", ID, reader.ID));
                        break;
                    }
                }
                catch
                {
                }
            }

            // Null or a failure from every matching reader, or no matching reader at all, ends in
            // this exception.
            if (result == null)
            {
                throw new InvalidOperationException("No reader could start a session for the given connection info");
            }
            log.Debug(m => m("Started session on composite reader with ID '{0}'.", ID));
            return result;
        }

        /// <summary>
        /// Ends a session with an EPD using the composite reader. The composite reader will check all underlying readers to see if they can end the session.
        /// </summary>
        /// <param name="device">The <see cref="IElectronicDosemeter"/> that should have its session ended.</param>
        /// <param name="token">Cancellation token for the operation.</param>
        /// <param name="beep">The <see cref="DosemeterBeep"/> mode to apply before the session is officially closed.</param>
        /// <param name="waitForRemoval">If the device needs to be removed to complete the process set this to true.</param>
        /// <returns>The async task.</returns>
        /// <exception cref="InvalidOperationException">Thrown when the session cannot be ended.</exception>
        public async Task EndSession(IElectronicDosemeter device, CancellationToken token, DosemeterBeep beep = DosemeterBeep.None, bool waitForRemoval = false)
        {
            log.Debug(m => m("Ending session on composite reader with ID '{0}'...", ID));
            Task result = null;
            // IsSessionValid matches only the reader that created the device, so normally one
            // reader is tried.
            foreach (var reader in Readers.Where(r => r.IsSessionValid(device)))
            {
                try
                {
                    // The task is not awaited inside the try, so only synchronous throws are
                    // caught and the next reader tried; asynchronous failures surface at the final
                    // await.
                    result = reader.EndSession(device, token, beep, waitForRemoval);
                    if (result != null)
                    {
                        log.Debug(m => m("Composite reader with ID '{0}' has ended a session on reader with ID '{1}'.", ID, reader.ID));
                        break;
                    }
                }
                catch
                {
                }
            }

            if (result == null)
            {
                throw new InvalidOperationException("No reader could end the session for the given device");
            }

            // Logged before the task completes, so this entry does not prove the session actually
            // ended.
            log.Debug(m => m("Ended session on composite reader with ID '{0}'.", ID));

            await result.ConfigureAwait(false);
        }

        /// <summary>
        /// True when any contained reader would accept this connection info, matching the filter in
        /// StartSession.
        /// </summary>
        public bool IsConnectionInfoValid(IDosemeterConnectionInfo connectionInfo)
        {
            return Readers.Any(r => r.IsConnectionInfoValid(connectionInfo));
        }

        public bool IsSessionValid(IElectronicDosemeter device)
        {
            return Readers.Any(r => r.IsSessionValid(device));
        }

        private static ILogger log => LogHelper.GetLogger<CompositeElectronicDosemeterReader>();

        /// <summary>
        /// The dictionary holds both the reader set and each reader's handler, so the same handler
        /// instance can be unsubscribed later.
        /// </summary>
        private readonly ConcurrentDictionary<IElectronicDosemeterReader, EventHandler<DosemeterDiscoveredEventArgs>> readerEventHandlers = new ConcurrentDictionary<IElectronicDosemeterReader, EventHandler<DosemeterDiscoveredEventArgs>>();
    }
}
