/*
 * Keeps one running monitor for each enabled, non-deleted serial endpoint in the database, held in
 * a static thread-safe dictionary keyed by endpoint ID. StartSerialEndpoints must run first: it
 * stores the scope factory that every monitor is built with, subscribes to the database tracker's
 * SavedChanges event, and starts a monitor for each stored serial endpoint. After that, each save
 * drives the cache: removed endpoints are stopped, modified ones are stopped and started again,
 * and added ones are started. StopSerialEndpoints disposes each cached monitor and logs any
 * failure instead of throwing.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Sylenix.Observable.Models;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Endpoints;
using QualaNor.Core.Extensions;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Mvc;

public static class SerialEndpointConfiguration
{
    /// <summary>
    /// Holds at most one monitor per endpoint ID, since a monitor is only started after TryAdd
    /// accepts it, and StopEndpoint removes an entry before disposing it.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, SerialEndpointMonitor> SERIAL_ENDPOINT_LISTENER_CACHE = new ThreadSafeDictionary<Guid, SerialEndpointMonitor>( );

    /// <summary>
    /// Set by StartSerialEndpoints before the event subscription, so every monitor created later,
    /// at startup or from a save, gets the same factory.
    /// </summary>
    private static Microsoft.Extensions.DependencyInjection.IServiceScopeFactory serviceScopeFactory;
    /// <summary>
    /// Looked up again on each access rather than cached in a field.
    /// </summary>
    private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger( typeof( SerialEndpointConfiguration ) );

    internal static void StartSerialEndpoints(Microsoft.Extensions.DependencyInjection.IServiceScopeFactory serviceScopeFactory)
    {
        SerialEndpointConfiguration.serviceScopeFactory = serviceScopeFactory;

        // start and stop serial endpoints based on the observable db tracker
        ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

        // ToList loads every serial endpoint before any monitor starts, and StartEndpoint itself
        // skips the disabled or deleted ones.
        using (CoreDbContext dbContext = new CoreDbContext( AuthContext.FullSystemAccess ))
        {
            List<SerialEndpoint> serialEndpoints = dbContext.InboundEndpoints.OfType<SerialEndpoint>( ).ToList( );
            foreach (SerialEndpoint serialEndpoint in serialEndpoints)
                StartEndpoint( serialEndpoint );
        }
    }

    internal static void StopSerialEndpoints()
    {
        // Each disposal has its own try block, so one failing monitor does not keep the others
        // from being disposed; the entries stay in the dictionary.
        foreach (KeyValuePair<Guid, SerialEndpointMonitor> serialEndpoint in SERIAL_ENDPOINT_LISTENER_CACHE)
        {
            try
            {
                log.Debug( m => m("Stopping serial endpoint {0}", serialEndpoint.Key ) );
                serialEndpoint.Value.Dispose( );
            }
            catch(Exception ex)
            {
                log.Error( m => m("Unable to stop serial endpoint {0}.", serialEndpoint.Key ), ex );
            }
        }
    }

    /// <summary>
    /// Null item collections count as empty. If one save deletes endpoint A, edits B and adds C,
    /// then A is stopped, B is stopped and restarted, and C is started, in that order.
    /// </summary>
    private static void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        IEnumerable<SerialEndpoint> oldEndpoints = e.OldItems?.OfType<SerialEndpoint>() ?? Enumerable.Empty<SerialEndpoint>();
        // Modified items wrap their entity, so Entity is taken before filtering by type.
        IEnumerable<SerialEndpoint> modifiedEndpoints = e.ModifiedItems?.Select( m => m.Entity ).OfType<SerialEndpoint>() ?? Enumerable.Empty<SerialEndpoint>();
        IEnumerable<SerialEndpoint> newEndpoints = e.NewItems?.OfType<SerialEndpoint>() ?? Enumerable.Empty<SerialEndpoint>();

        foreach (SerialEndpoint endpoint in oldEndpoints)
            StopEndpoint( endpoint );

        foreach (SerialEndpoint endpoint in modifiedEndpoints)
        {
            // Stopping first removes the cached monitor, so TryAdd in StartEndpoint can accept the
            // new one; an edit that disables or deletes the endpoint leaves it stopped.
            StopEndpoint( endpoint );
            StartEndpoint( endpoint );
        }

        foreach (SerialEndpoint endpoint in newEndpoints)
            StartEndpoint( endpoint );
    }

    private static void StartEndpoint(SerialEndpoint serialEndpoint)
    {
        // Disabled or deleted endpoints get no monitor and are not logged.
        if (serialEndpoint.IsEnabled && !serialEndpoint.IsDeleted)
        {
            try
            {
                log.Debug( m => m("Starting listening to serial endpoint '{0}' on port {1}... (endpointId: {2})", serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID ) );

                SerialEndpointMonitor serialListener = new SerialEndpointMonitor( serviceScopeFactory, serialEndpoint );
                // If a monitor is already cached under this ID, the new one is neither stored nor
                // started, yet the Info line below is still logged.
                if (SERIAL_ENDPOINT_LISTENER_CACHE.TryAdd( serialEndpoint.ID, serialListener ))
                    serialListener.StartAsync( );

                log.Info( m => m("Started listening to serial endpoint '{0}' on port {1}. (endpointId: {2})", serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID ) );
            }
            catch (Exception ex)
            {
                log.Error( m => m("Unable to start listening to serial endpoint '{0}' on port {1}. (endpointId: {2})", serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID ), ex );
            }
        }
    }

    private static void StopEndpoint(SerialEndpoint serialEndpoint)
    {
        try
        {
            log.Debug( m => m("Stopping listening to serial endpoint '{0}' on port {1}... (endpointId: {2})", serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID ) );
            // TryRemove returns false when nothing was cached, such as for a disabled endpoint,
            // and then nothing is disposed.
            if (SERIAL_ENDPOINT_LISTENER_CACHE.TryRemove( serialEndpoint.ID, out SerialEndpointMonitor serialListener ))
                serialListener?.Dispose( );
            log.Info( m => m("Stopped listening to serial endpoint '{0}' on port {1}. (endpointId: {2})", serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID ) );
        }
        catch (Exception ex)
        {
            log.Error( m => m("Unable to stop listening to serial endpoint '{0}' on port {1}. (endpointId: {2})", serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID ), ex );
            // Reached only when logging or disposal throws; by then the entry has already left the
            // cache.
            serialEndpoint.State = EndpointState.Faulted;
        }
    }
}
