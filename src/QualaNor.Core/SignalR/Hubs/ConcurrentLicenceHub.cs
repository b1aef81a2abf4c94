/*
 * Enforces the licence limit on how many clients may be connected at once. A client joins by
 * calling ValidateConcurrency. That method adds the client's connection ID to a static set shared
 * by every hub instance, unless the set has already reached the licence maximum. Disconnecting
 * removes the ID again. Both paths hold the same static async lock, so checking the count and
 * adding to it cannot interleave with a removal. A null maximum means no limit is applied.
 */
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.SignalR.Hubs.Abstractions;

namespace QualaNor.Core.SignalR.Hubs
{
    public class ConcurrentLicenceHub(ILicenseHelper licenseHelper) : SignalRHub
    {
        private static ILogger log => LogHelper.GetLogger<ConcurrentLicenceHub>();
        /// <summary>
        /// Static because SignalR creates a hub instance per invocation; the set must outlive each
        /// call to count connections across all of them.
        /// </summary>
        private static readonly ThreadSafeHashSet<string> subscriptions = new ();
        private static readonly Sylenix.CS.Universal.Classes.Async.AsyncLock subscriptionLock = new ();
        private readonly ILicenseHelper licenseHelper = licenseHelper;

        protected override async Task OnDisconnected(Exception exception)
        {
            var subscriptionsCount = 0;
            using (await subscriptionLock.LockAsync().ConfigureAwait(false))
            {
                // This also runs for clients that were rejected or never validated, whose ID was
                // never added.
                subscriptions.Remove(Context.ConnectionId);
                subscriptionsCount = subscriptions.Count;
            }

            var licence = this.licenseHelper.GetLicense();
            var maxConcurrentConnections = licence.MaxConcurrentConnections?.ToString() ?? "unlimited";
            log.Debug(m => m("Client disconnected. Total/Max connections: {0}/{1}", subscriptionsCount, maxConcurrentConnections));
        }

        public async Task<ApiResponse> ValidateConcurrency()
        {
            var result = new ApiResponse();
            var subscriptionsCount = 0;

            var licence = this.licenseHelper.GetLicense();
            var maxConcurrentConnections = licence.MaxConcurrentConnections?.ToString() ?? "unlimited";

            using (await subscriptionLock.LockAsync().ConfigureAwait(false))
            {
                var activeSubscriptions = subscriptions.Count;
                // Example: with a maximum of 5 and 5 IDs already admitted, the call is rejected. A
                // connection already in the set is rejected too once the count reaches 5. A null
                // maximum skips the check entirely.
                if (licence.MaxConcurrentConnections is int && activeSubscriptions >= licence.MaxConcurrentConnections)
                {
                    result.Successful = false;
                    // On rejection the maximum is returned in Data so the client can report it.
                    result.Data = licence.MaxConcurrentConnections!.Value;          
                }
                else
                {
                    result.Successful = true;
                    subscriptions.Add(Context.ConnectionId);
                }
                // The count is read inside the lock, so the logged total matches the state this
                // call produced.
                subscriptionsCount = subscriptions.Count;
            }

            if (result.Successful)
                log.Debug(m => m("Client with ID '{0}' connected to {1}. Total/Max connections: {2}/{3}", Context.ConnectionId, nameof(ConcurrentLicenceHub), subscriptionsCount, maxConcurrentConnections));
            else
            {
                result.Message = $"Client with ID '{Context.ConnectionId}' rejected on {nameof(ConcurrentLicenceHub)}. Maximum concurrency has been reached. Total/Max connections: {subscriptionsCount}/{maxConcurrentConnections}";
                log.Warn(result.Message);
            }

            return result;
        }
    }
}
