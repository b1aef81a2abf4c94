/*
 * Runs a background loop that keeps a serial port open for one endpoint and feeds its data stream
 * to the root handler. StartAsync creates the cancellation source and starts the loop on the
 * thread pool. Dispose cancels it and blocks until the loop ends. Each pass of StartListening
 * builds a new port, opens it and hands it to StartReadingDataFromPort. That method authenticates
 * a fresh service scope as the endpoint and passes the port's stream to RootHandler. When a pass
 * ends, the endpoint is marked Stopped and the port reopens at once; after an error it is marked
 * Faulted and the loop waits RETRY_TIMEOUT first.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Configuration;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Core.Endpoints.Logging;

namespace QualaNor.Core.Endpoints
{
    // https://learn.microsoft.com/en-us/dotnet/api/system.io.ports.serialport?view=net-7.0#examples
    // https://neosmart.net/blog/using-serial-ports-in-dotnet-aka-system-io-ports-serialport-and-a-cautionary-tale-of-threading/
    // https://stackoverflow.com/questions/24951165/serialport-datareceived-event-handling-performance-issue
    // https://www.xanthium.in/microsoft-windows-csharp-serial-port-debug-console-and-gps-nmea-parser

    public sealed class SerialEndpointMonitor : IDisposable
    {
        /// <summary>
        /// Wait between a failed pass and the next attempt to open the port; the wait is cut short
        /// by cancellation.
        /// </summary>
        private static readonly TimeSpan RETRY_TIMEOUT = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Set by StartAsync and read by Dispose and StartReadingDataFromPort; cleared when the
        /// loop ends.
        /// </summary>
        private CancellationTokenSource? cts;
        private Task? backgroundTask;
        private readonly IServiceScopeFactory serviceScopeFactory;
        private readonly SerialEndpoint serialEndpoint;
        /// <summary>
        /// Resolved through LogHelper on each access rather than stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<SerialEndpointMonitor>();

        public SerialEndpointMonitor(IServiceScopeFactory serviceScopeFactory, SerialEndpoint serialEndpoint)
        {
            this.serialEndpoint = serialEndpoint;
            this.serviceScopeFactory = serviceScopeFactory;
        }

        /// <summary>
        /// Blocks the caller until the loop has finished, so the port is closed when this returns;
        /// does nothing if StartAsync was never called.
        /// </summary>
        public void Dispose()
        {
            cts?.Cancel();
            backgroundTask?.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Returns at once without waiting for the port; each call starts its own loop and replaces
        /// cts and backgroundTask.
        /// </summary>
        public void StartAsync()
        {
            #pragma warning disable CA2000
            var source = new CancellationTokenSource();
            #pragma warning restore CA2000
            // cts is set before the task starts, so a Dispose at any point before the loop ends
            // cancels it.
            cts = source;
            backgroundTask = Task.Run(async () =>
            {
                try
                {
                    // The task owns the source and disposes it when the loop ends, which is why
                    // CA2000 is suppressed where it is created.
                    using var cancellationTokenSource = source;
                    try
                    {
                        await StartListening(cancellationTokenSource.Token).ConfigureAwait(false);
                    }
                    finally
                    {
                        // Cleared before the using disposes the source, so a later Dispose skips
                        // Cancel and only waits on the finished task.
                        cts = null;
                    }
                }
                catch (Exception er)
                {
                    // top level catch statement handles all unhandled exceptions
                    log.Error(m => m("An error occurred when listening to serial endpoint '{0}' on port {1}. (endpointId: {2})",
                      serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID), er);
                }
            });
        }

        /// <summary>
        /// Loops until cancelled. A normal return from the handler reopens the port immediately,
        /// while any exception waits RETRY_TIMEOUT first.
        /// </summary>
        private async Task StartListening(CancellationToken cancellationToken)
        {
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Set before Open, so a port that fails to open reads Started until the catch
                    // marks it Faulted.
                    serialEndpoint.State = EndpointState.Started;
#pragma warning disable CA2000
                    // A new SerialPort is built from the endpoint's current settings on every
                    // pass.
                    using var serialPort = SerialPortFactory.FromEndpoint(serialEndpoint);
#pragma warning restore CA2000
                    // A cancel also closes the port, ending a read on its stream instead of
                    // relying only on the token reaching the handler.
                    using (cancellationToken.Register(() => serialPort.Close()))
                    {
						try
						{
							serialPort.Open();
							await StartReadingDataFromPort(serialPort, cancellationToken).ConfigureAwait(false);
						}
						catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
						{
							// The filter treats only a cancel of this loop's token as a clean
							// stop; other exceptions go to the outer catch.
							log.Debug(m => m("Listening to serial endpoint '{0}' on port {1} has been cancelled. (endpointId: {2})",
							  serialEndpoint.Name, serialEndpoint.ComPort, serialEndpoint.ID), exception: null);
						}
						finally
						{
							// Runs whether the read returned, was cancelled or threw, before the
							// registration and the port are disposed.
							serialPort.Close();                            
						}
                    }
                    serialEndpoint.State = EndpointState.Stopped;
                }
                catch (Exception er)
                {
                    // Reached for open failures and for errors rethrown by
                    // StartReadingDataFromPort alike.
                    serialEndpoint.State = EndpointState.Faulted;
                    log.Warn(m => m("Unable to open serial endpoint '{0}' on port {1}. {2}. Will retry again in {3}. (endpointId: {4})",
                      serialEndpoint.Name, serialEndpoint.ComPort, er.Message, RETRY_TIMEOUT.ToFriendlyString(), serialEndpoint.ID), exception: null);
                    // A cancel during this delay throws out of the loop to the catch in
                    // StartAsync, which ends the loop.
                    await Task.Delay(RETRY_TIMEOUT, cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Gives each open port its own service scope, disposed when the handler returns or throws.
        /// </summary>
        private async Task StartReadingDataFromPort(SerialPort serialPort, CancellationToken cancellationToken)
        {
            try
            {
                using IServiceScope scope = serviceScopeFactory.CreateScope();
                // Sessions are turned off for this endpoint login.
                var loginOptions = new LoginOptions()
                {
                    IsSessionEnabled = false,
                };
                // Authenticates the scope as the endpoint, so services resolved from it act for
                // that endpoint.
                await scope.Authenticate(serialEndpoint, loginOptions).ConfigureAwait(false);

                var rootHandler = scope.ServiceProvider.GetRequiredService<Handlers.RootHandler>();
                // The handler's token is cancelled if either the field's source or the loop's
                // token is cancelled.
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts!.Token, cancellationToken);
                if (serialEndpoint.IsLoggingEnabled)
                {
                    IConfiguration? config = scope.ServiceProvider.GetService<IConfiguration>();
                    // With logging on, the handler reads the interceptor's OutputStream instead of
                    // the port stream; a null port name is passed as an empty string.
                    using var streamInterceptor = new EndpointStreamInterceptor(serialPort.BaseStream, config, serialPort.PortName ?? "", serialEndpoint);
                    await rootHandler.Process(streamInterceptor.OutputStream, serialEndpoint, scope.ServiceProvider,
                        serialEndpoint.ProviderName, serialEndpoint.SensorType, serialEndpoint.SerialNo, linkedCts.Token).ConfigureAwait(false);
                }
                else
                {
                    await rootHandler.Process(serialPort.BaseStream, serialEndpoint, scope.ServiceProvider,
                        serialEndpoint.ProviderName, serialEndpoint.SensorType, serialEndpoint.SerialNo, linkedCts.Token).ConfigureAwait(false);
                }
            }
            catch (Exception er)
            {
                // Rethrown so that the caller's catch marks the endpoint faulted and waits
                // RETRY_TIMEOUT before the port is opened again, or ends the loop on a cancel.
                log.Error(m => m("Error reading data on {0}. Closing port.", serialEndpoint.ComPort), er);
                throw;
            }
        }
    }
}
