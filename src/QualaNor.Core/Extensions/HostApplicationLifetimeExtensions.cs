/*
 * Lets a caller wait until the host reports it has started, or give up when its own token is
 * cancelled.
 */
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Extensions
{
    public static class HostApplicationLifetimeExtensions
    {
        public static async Task WaitForApplicationStartedAsync(this IHostApplicationLifetime applicationLifetime, CancellationToken cancellationToken)
        {
            // ApplicationStarted is a token that is cancelled once startup finishes, so a
            // cancelled token means startup is already done.
            if (applicationLifetime.ApplicationStarted.IsCancellationRequested)
            {
                return;
            }

            // RunContinuationsAsynchronously keeps the awaiting code from running inline on the
            // thread that fires the token callbacks.
            var applicationStarted = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            // If the started token is cancelled between the check above and this call, Register
            // runs the callback at once, so the wait cannot hang; both registrations are disposed
            // when the method returns.
            using var registration = applicationLifetime.ApplicationStarted.Register(() => applicationStarted.TrySetResult(null));
            using var registration2 = cancellationToken.Register(() => applicationStarted.TrySetCanceled(cancellationToken));

            await applicationStarted.Task.ConfigureAwait(false);
        }
    }
}
