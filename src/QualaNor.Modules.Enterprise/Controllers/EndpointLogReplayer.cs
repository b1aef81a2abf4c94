using System.IO;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Endpoints.Logging.Replaying;
using QualaNor.Core.Handlers;

namespace QualaNor.Modules.Enterprise.Controllers;

/// <summary>
/// Feeds a recorded endpoint log back into the endpoint's provider, as if the endpoint had just
/// received the logged bytes.
/// </summary>
public class EndpointLogReplayer(IServiceProvider serviceProvider)
{
    /// <summary>
    /// The log is played into one end of a pipe at its recorded pace (scaled by replaySpeed), while
    /// the root handler reads the other end the way it reads a live endpoint stream. Returns when
    /// the whole log has been handled or the token is cancelled.
    /// </summary>
    public async Task StartReadingDataFromLogs(InboundEndpoint endpoint, MemoryStream logStream, string fileName, int replaySpeed, CancellationToken cancellationToken)
    {
        var pipe = new Pipe();
        var rootHandler = serviceProvider.GetRequiredService<RootHandler>();

        var writing = Task.Run(async () =>
        {
            try
            {
                await new EndpointReplayStreamWriter().StartReplaying(logStream, pipe.Writer.AsStream(leaveOpen: true), replaySpeed, cancellationToken).ConfigureAwait(false);
            }
            finally
            {
                await pipe.Writer.CompleteAsync().ConfigureAwait(false);
            }
        }, cancellationToken);

        await rootHandler.Process(pipe.Reader.AsStream(), endpoint, serviceProvider,
            endpoint.ProviderName, endpoint.SensorType, endpoint.SerialNo, cancellationToken).ConfigureAwait(false);

        await writing.ConfigureAwait(false);
    }
}
