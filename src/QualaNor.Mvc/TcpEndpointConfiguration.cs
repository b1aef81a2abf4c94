/*
 * Keeps one running TCP listener for each enabled TcpEndpoint row and follows database saves to
 * keep the listeners in step. StartTcpEndpoints stores the scope factory that listeners are built
 * with, subscribes to SavedChanges, and starts every TcpEndpoint it finds. Later saves drive Stop,
 * Update or Start for each endpoint. A shared cache keyed by endpoint ID holds each live listener,
 * and the endpoint's State is set to Started, Stopped or Faulted along the way.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Endpoints;
using System;
using System.Collections.Generic;
using System.Linq;
using TcpAuthContext = QualaNor.Core.Authentication.AuthContext;

namespace QualaNor.Mvc;

public static class TcpEndpointConfiguration
{
    #region Properties

    /// <summary>
    /// Endpoint ID to live listener; entries are added only after StartListening succeeds and are
    /// removed by StopEndpoint.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, TcpEndpointListener> TCP_ENDPOINT_LISTENER_CACHE = [];
    private static IServiceScopeFactory serviceScopeFactory;
    /// <summary>
    /// Looked up on each access rather than cached in a field.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger(typeof(TcpEndpointConfiguration));

    #endregion

    #region Configure Methods

    internal static void StartTcpEndpoints(IServiceScopeFactory serviceScopeFactory)
    {
        TcpEndpointConfiguration.serviceScopeFactory = serviceScopeFactory;

        // Subscribing before the initial load means saves made while endpoints are starting are
        // also handled.
        Sylenix.Observable.ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;

        using (var db = new CoreDbContext(TcpAuthContext.FullSystemAccess))
        {
            // The exact type comparison excludes subclasses of TcpEndpoint as well as other
            // inbound endpoint types.
            var tcpEndpoints = db.InboundEndpoints.Where(m => m.GetType() == typeof(TcpEndpoint)).Cast<TcpEndpoint>().ToList();

            foreach (var tcpEndpoint in tcpEndpoints)
            {
                StartEndpoint(tcpEndpoint);
            }
        }
    }

    internal static void StopTcpEndpoints()
    {
        // A listener that fails to dispose is logged, and the loop goes on to the remaining
        // listeners.
        foreach (var tcpEndpoint in TCP_ENDPOINT_LISTENER_CACHE)
        {
            try
            {
                log.Debug(m => m("Stopping TCP endpoint {0}", tcpEndpoint.Key));
                tcpEndpoint.Value.Dispose();
            }
            catch (Exception ex)
            {
                log.Error(m => m("Unable to stop TCP endpoint {0}.", tcpEndpoint.Key), ex);
            }
        }
    }

    #endregion

    #region Private Methods

    private static void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        // Removals are handled first, then modifications, then additions; null collections are
        // treated as empty.
        var removedEndpoints = e.OldItems?.Where(m => m.GetType() == typeof(TcpEndpoint))?.Cast<TcpEndpoint>() ?? [];
        foreach (var tcpEndpoint in removedEndpoints)
        {
            StopEndpoint(tcpEndpoint);
        }

        var modifiedEndpoints = e.ModifiedItems?.Where(m => m.Entity.GetType() == typeof(TcpEndpoint)) ?? [];
        foreach (var m in modifiedEndpoints)
        {
            var tcpEndpoint = (TcpEndpoint)m.Entity;
            // A soft-deleted row only stops. Any other change restarts the endpoint, so a new Port
            // takes effect; if IsEnabled is now false, StartEndpoint does nothing and the state
            // stays Stopped.
            if (tcpEndpoint.IsDeleted)
            {
                StopEndpoint(tcpEndpoint);
            }
            else
            {
                UpdateEndpoint(tcpEndpoint);
            }
        }

        var newEndpoints = e.NewItems?.Where(m => m.GetType() == typeof(TcpEndpoint))?.Cast<TcpEndpoint>() ?? [];
        foreach (var tcpEndpoint in newEndpoints)
        {
            StartEndpoint(tcpEndpoint);
        }
    }

    private static void StartEndpoint(TcpEndpoint tcpEndpoint)
    {
        // Disabled endpoints are skipped, and their State is left unchanged.
        if (tcpEndpoint.IsEnabled)
        {
            try
            {
                log.Debug(m => m("Starting TCP endpoint {0} on port {1}", tcpEndpoint.ID, tcpEndpoint.Port));
                var tcpEndpointListener = new TcpEndpointListener(serviceScopeFactory, tcpEndpoint);
                tcpEndpointListener.StartListening(tcpEndpoint.Port);
                // State is set before the cache Add, so a failing Add still ends in Faulted
                // through the catch.
                tcpEndpoint.State = EndpointState.Started;
                // Add on an ID already cached goes to the catch and marks the endpoint Faulted;
                // UpdateEndpoint stops first to avoid this.
                TCP_ENDPOINT_LISTENER_CACHE.Add(tcpEndpoint.ID, tcpEndpointListener);
            }
            catch (Exception ex)
            {
                log.Error(m => m("Unable to start TCP endpoint {0} on port {1}.", tcpEndpoint.ID, tcpEndpoint.Port), ex);
                tcpEndpoint.State = EndpointState.Faulted;
            }
        }
    }

    private static void UpdateEndpoint(TcpEndpoint tcpEndpoint)
    {
        StopEndpoint(tcpEndpoint);
        StartEndpoint(tcpEndpoint);
    }

    private static void StopEndpoint(TcpEndpoint tcpEndpoint)
    {
        try
        {
            // An ID that is not cached, such as an endpoint that was never started, gives null,
            // and the endpoint is still marked Stopped.
            var restEndpointListener = TCP_ENDPOINT_LISTENER_CACHE.ContainsKey(tcpEndpoint.ID) ? TCP_ENDPOINT_LISTENER_CACHE[tcpEndpoint.ID] : null;
            restEndpointListener?.Dispose();
            tcpEndpoint.State = EndpointState.Stopped;
            // If Dispose throws, this line is skipped, so the listener stays cached and the
            // endpoint is marked Faulted.
            TCP_ENDPOINT_LISTENER_CACHE.Remove(tcpEndpoint.ID);
        }
        catch (Exception ex)
        {
            log.Error(m => m("Unable to stop TCP endpoint {0}.", tcpEndpoint.Port), ex);
            tcpEndpoint.State = EndpointState.Faulted;
        }
    }

    #endregion
}
