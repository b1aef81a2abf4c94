/*
 * Keeps one running monitor for each enabled, non-deleted TCP client endpoint in the database,
 * held in a static thread-safe dictionary keyed by endpoint ID. StartTcpClientEndpoints must run
 * first: it stores the scope factory for all monitors, subscribes to the tracker's SavedChanges
 * event and starts a monitor for each stored TCP client endpoint. Each later save stops removed
 * endpoints, restarts modified ones and starts new ones. The endpoint's State is set to Stopped on
 * a successful stop and to Faulted when starting or stopping throws; StopTcpClientEndpoints
 * disposes all cached monitors at shutdown.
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

public static class TcpClientEndpointConfiguration
{
    /// <summary>
    /// At most one monitor per endpoint ID; StartEndpoint starts a monitor only after TryAdd
    /// accepts it.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, TcpClientEndpointMonitor> TCP_CLIENT_ENDPOINT_MONITOR_CACHE = new ThreadSafeDictionary<Guid, TcpClientEndpointMonitor>( );

    /// <summary>
    /// Assigned before the event subscription, so every monitor created later receives it.
    /// </summary>
    private static Microsoft.Extensions.DependencyInjection.IServiceScopeFactory serviceScopeFactory;
    private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger( typeof( TcpClientEndpointConfiguration ) );

    internal static void StartTcpClientEndpoints(Microsoft.Extensions.DependencyInjection.IServiceScopeFactory serviceScopeFactory)
    {
        TcpClientEndpointConfiguration.serviceScopeFactory = serviceScopeFactory;

        // start and stop TCP client endpoints based on the observable db tracker
        ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

        // ToList loads all TCP client endpoints before any starts; StartEndpoint filters out
        // disabled or deleted ones.
        using (CoreDbContext dbContext = new CoreDbContext( AuthContext.FullSystemAccess ))
        {
            List<TcpClientEndpoint> tcpClientEndpoints = dbContext.InboundEndpoints.OfType<TcpClientEndpoint>( ).ToList( );
            foreach (TcpClientEndpoint endpoint in tcpClientEndpoints)
                StartEndpoint( endpoint );
        }
    }

    internal static void StopTcpClientEndpoints()
    {
        // Each disposal is wrapped separately so one failure does not stop the rest; entries are
        // not removed from the dictionary.
        foreach (KeyValuePair<Guid, TcpClientEndpointMonitor> endpoint in TCP_CLIENT_ENDPOINT_MONITOR_CACHE)
        {
            try
            {
                log.Debug( m => m("Stopping TCP client endpoint {0}", endpoint.Key ) );
                endpoint.Value.Dispose( );
            }
            catch(Exception ex)
            {
                log.Error( m => m("Unable to stop TCP client endpoint {0}.", endpoint.Key ), ex );
            }
        }
    }

    /// <summary>
    /// Null item collections count as empty; deletions are handled first, then edits, then
    /// additions.
    /// </summary>
    private static void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        IEnumerable<TcpClientEndpoint> oldEndpoints = e.OldItems?.OfType<TcpClientEndpoint>() ?? Enumerable.Empty<TcpClientEndpoint>();
        IEnumerable<TcpClientEndpoint> modifiedEndpoints = e.ModifiedItems?.Select( m => m.Entity ).OfType<TcpClientEndpoint>() ?? Enumerable.Empty<TcpClientEndpoint>();
        IEnumerable<TcpClientEndpoint> newEndpoints = e.NewItems?.OfType<TcpClientEndpoint>() ?? Enumerable.Empty<TcpClientEndpoint>();

        foreach (TcpClientEndpoint endpoint in oldEndpoints)
            StopEndpoint( endpoint );

        foreach (TcpClientEndpoint endpoint in modifiedEndpoints)
        {
            // The old monitor has to leave the cache first, or TryAdd would reject the replacement
            // built from the edited settings; if the edit disabled or deleted the endpoint, it
            // just stays stopped with State set to Stopped.
            StopEndpoint( endpoint );
            StartEndpoint( endpoint );
        }

        foreach (TcpClientEndpoint endpoint in newEndpoints)
            StartEndpoint( endpoint );
    }

    private static void StartEndpoint(TcpClientEndpoint endpoint)
    {
        // Disabled or deleted endpoints are skipped, and their State is left unchanged.
        if (endpoint.IsEnabled && !endpoint.IsDeleted)
        {
            try
            {
                log.Debug( m => m("Starting TCP client endpoint '{0}:{1}'... (endpointId: {2})", endpoint.Host, endpoint.Port, endpoint.ID ) );
                TcpClientEndpointMonitor tcpClientEndpointMonitor = new TcpClientEndpointMonitor( serviceScopeFactory, endpoint );
                // A duplicate ID leaves the existing monitor running and the new one unstarted,
                // and the success line is still logged.
                if (TCP_CLIENT_ENDPOINT_MONITOR_CACHE.TryAdd( endpoint.ID, tcpClientEndpointMonitor ))
                    tcpClientEndpointMonitor.StartAsync( );
                log.Info( m => m("Started TCP client endpoint '{0}:{1}'. (endpointId: {2})", endpoint.Host, endpoint.Port, endpoint.ID ) );
            }
            catch(Exception ex)
            {
                log.Error( m => m("Unable to start TCP client endpoint '{0}:{1}'. (endpointId: {2})", endpoint.Host, endpoint.Port, endpoint.ID ), ex );
                // Marks the endpoint as failed when building or starting the monitor throws.
                endpoint.State = EndpointState.Faulted;
            }
        }
    }

    private static void StopEndpoint(TcpClientEndpoint endpoint)
    {
        try
        {
            log.Debug( m => m("Stopping TCP client endpoint '{0}:{1}'... (endpointId: {2})", endpoint.Host, endpoint.Port, endpoint.ID ) );
            // False when no monitor was cached, for example for a disabled endpoint; State is
            // still set to Stopped below.
            if (TCP_CLIENT_ENDPOINT_MONITOR_CACHE.TryRemove( endpoint.ID, out TcpClientEndpointMonitor tcpListener ))
                tcpListener?.Dispose( );
            endpoint.State = EndpointState.Stopped;
            log.Info( m => m("Stopped TCP client endpoint '{0}:{1}'. (endpointId: {2})", endpoint.Host, endpoint.Port, endpoint.ID ) );

        }
        catch (Exception ex)
        {
            log.Error( m => m("Unable to stop TCP client endpoint '{0}:{1}'. (endpointId: {2})", endpoint.Host, endpoint.Port, endpoint.ID ), ex );
            // Reached when disposal or logging throws; the cache entry has already been removed.
            endpoint.State = EndpointState.Faulted;
        }
    }
}
