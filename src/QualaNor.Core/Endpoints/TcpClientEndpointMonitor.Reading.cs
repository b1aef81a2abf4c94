using System.Net.Sockets;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;

namespace QualaNor.Core.Endpoints
{
    public sealed partial class TcpClientEndpointMonitor
    {
        /// <summary>
        /// Authenticates a fresh scope as the endpoint with sessions disabled, then streams the
        /// server's data into RootHandler until the connection ends, as the serial monitor does.
        /// </summary>
        private async Task StartReadingDataFromServer(TcpClient tcpClient, CancellationToken cancellationToken)
        {
            using IServiceScope scope = serviceScopeFactory.CreateScope();
            // The scope lives for one connection and is disposed when reading ends.
            await scope.Authenticate(endpoint, new LoginOptions { IsSessionEnabled = false }).ConfigureAwait(false);

            var rootHandler = scope.ServiceProvider.GetRequiredService<Handlers.RootHandler>();
            // Nothing is caught in this method, so errors reach StartConnecting. There they mark
            // the endpoint Faulted and wait RETRY_TIMEOUT.
            var stream = tcpClient.GetStream();
            if (endpoint.IsLoggingEnabled)
            {
                var config = scope.ServiceProvider.GetService<IConfiguration>();
                // The address "host_port" names the log file.
                using var streamInterceptor = new EndpointStreamInterceptor(stream, config, $"{endpoint.Host}_{endpoint.Port}", endpoint);
                await rootHandler.Process(streamInterceptor.OutputStream, endpoint, scope.ServiceProvider,
                    endpoint.ProviderName, endpoint.SensorType, endpoint.SerialNo, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                await rootHandler.Process(stream, endpoint, scope.ServiceProvider,
                    endpoint.ProviderName, endpoint.SensorType, endpoint.SerialNo, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
