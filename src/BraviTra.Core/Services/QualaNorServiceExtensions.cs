/*
 * Checks whether a QualaNor service is already running on this machine by requesting the local
 * status endpoint on port 4567 with a two-second timeout.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace BraviTra.Core.Services
{
    public static class QualaNorServiceExtensions
    {
        private static ILogger log => LogHelper.GetLogger<IQualaNorService>();

        public static async Task<bool> IsLocalServerRunning(this IQualaNorService service)
        {
            // Starts as true: any successful response, whatever its text, counts as a running
            // service.
            var result = true;

            const string qualaNorPort = "4567";
            const string url = "http://localhost:" + qualaNorPort + "/Status";

            log.Debug(m => m("Sending a request to '{0}' to establish whether or not there is a QualaNor service already running locally.", url));
            using (var client = new HttpClient())
            {
                client.Timeout = TimeSpan.FromMilliseconds(2000);
                try
                {
                    var response = await client.GetStringAsync(url).ConfigureAwait(false);
                    log.Info(m => m("The request to '{0}' returned the response '{1}'. Therefore, we know that a QualaNor service is already running locally.", url, response));
                }
                catch (TaskCanceledException)
                {
                    result = false;
                    log.Warn(m => m("The request to '{0}' timed out after {1}. Therefore, we can assume that there isn't a QualaNor service running locally.",
                        url, client.Timeout.ToFriendlyString()));
                }
            }

            return result;
        }
    }
}
