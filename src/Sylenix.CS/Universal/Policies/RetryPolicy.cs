using System;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using Sylenix.Logging;

namespace Sylenix.CS.Universal.Policies
{
    /// <summary>
    /// Defines a policy to retry an operation.
    /// </summary>
    public class RetryPolicy
    {

        /// <summary>
        /// A logger is fetched on every access instead of being cached.
        /// </summary>
        private static ILogger log { get => LogHelper.GetLogger<RetryPolicy>(); }

        private readonly int maxAttempts;
        private readonly TimeSpan retryDelay;
        private readonly bool allowRetryOnException;
        private readonly Func<int, TimeSpan> backoffStrategy;

        /// <summary>
        /// maxAttempts must be at least 1 and retryDelay must not be negative; a null strategy
        /// means every wait is retryDelay.
        /// </summary>
        public RetryPolicy(int maxAttempts, TimeSpan retryDelay, bool allowRetryOnException, Func<int, TimeSpan> backoffStrategy = null)
        {
            if (maxAttempts <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(maxAttempts));
            }
            if (retryDelay < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(retryDelay));
            }
            this.maxAttempts = maxAttempts;
            this.retryDelay = retryDelay;
            this.allowRetryOnException = allowRetryOnException;
            this.backoffStrategy = backoffStrategy;
        }

        /// <summary>
        /// Retries on exceptions, waiting a fixed retryDelay (none by default) between attempts.
        /// </summary>
        public RetryPolicy(int maxAttempts, TimeSpan retryDelay = default)
            : this(maxAttempts, retryDelay, true) { }

        public RetryPolicy(int maxAttempts, TimeSpan retryDelay, bool allowRetryOnException, BackoffType backoffType)
            : this(maxAttempts, retryDelay, allowRetryOnException, new BackoffOptions(backoffType, retryDelay).ToStrategy()) { }

        /// <summary>
        /// Executes a given operation with the <see cref="RetryPolicy"/>.
        /// </summary>
        /// <param name="operation">
        /// The operation to execute with the retry policy.
        /// </param>
        /// <param name="cancellationToken">
        /// Used to cancel the retry policy for a given operation.
        /// </param>
        /// <returns>
        /// <c>true</c> if the operation was executed successfully.
        /// <c>false</c> if the operation was not executed successfully,
        /// or if the retry policy was cancelled.
        /// </returns>
        public Task ExecuteAsync(Func<Task> operation, CancellationToken cancellationToken)
        {
            // A void operation counts as successful whenever it completes without throwing.
            return ExecuteAsync(async () => { await operation().ConfigureAwait(false); return true; }, cancellationToken);
        }

        /// <summary>
        /// Executes a given operation with the <see cref="RetryPolicy"/>.
        /// </summary>
        /// <param name="operation">
        /// The operation to execute with the retry policy.
        /// </param>
        /// <param name="cancellationToken">
        /// Used to cancel the retry policy for a given operation.
        /// </param>
        /// <remarks>
        /// Waits between each successive execution for the <c>retryDelay</c> that was passed in the constructor.
        /// </remarks>
        /// <returns>
        /// <c>true</c> if the operation was executed successfully.
        /// <c>false</c> if the operation was not executed successfully,
        /// or if the retry policy was cancelled.
        /// </returns>
        public async Task<T> ExecuteAsync<T>(Func<Task<T>> operation, CancellationToken cancellationToken)
        {
            var result = default(T);
            // If the operation never succeeds, default(T) is returned and cannot be told apart
            // from a real default result.
            await ExecuteAsync(async () => { var response = await operation().ConfigureAwait(false); result = response; return true; }, cancellationToken).ConfigureAwait(false);
            return result;
        }

        /// <summary>
        /// Executes a given operation with the <see cref="RetryPolicy"/>.
        /// </summary>
        /// <param name="operation">
        /// The operation to execute with the retry policy.
        /// </param>
        /// <param name="cancellationToken">
        /// Used to cancel the retry policy for a given operation.
        /// </param>
        /// <remarks>
        /// Waits between each successive execution for the <c>retryDelay</c> that was passed in the constructor.
        /// </remarks>
        /// <returns>
        /// <c>true</c> if the operation was executed successfully.
        /// <c>false</c> if the operation was not successfully executed
        /// or if the retry policy was cancelled.
        /// </returns>
        public async Task<bool> ExecuteAsync(Func<Task<bool>> operation, CancellationToken cancellationToken)
        {
            try
            {
                for (var attempt = 1; attempt <= maxAttempts; attempt++)
                {
                    try
                    {
                        // Checked before each attempt, so cancellation stops further work without
                        // throwing.
                        if (cancellationToken.IsCancellationRequested)
                        {
                            log.Trace(m => m("Retry cancelled."));
                            // return false instead of throwing an TaskCanceledException
                            return false;
                        }

                        // Returning false ends the policy at once; only exceptions lead to a
                        // retry.
                        if (await operation().ConfigureAwait(false))
                        {
                            log.Trace(m => m("Attempt {0}/{1} was successful.", attempt, maxAttempts));
                            return true;
                        }
                        else
                        {
                            // Operation did not throw, and target function did not return true, do not try again
                            log.Trace(m => m("Attempt {0}/{1} returned false. Will not try again.", attempt, maxAttempts));
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!allowRetryOnException)
                        {
                            log.Trace(m => m("Attempt {0}/{1} failed. Will not try again. ({2}: {3})", attempt, maxAttempts, ex.GetType().Name, ex.Message));
                            return false;
                        }
                        else
                        {
                            // If cancellation happened during a failed attempt, the exception is
                            // swallowed and false is returned.
                            if (cancellationToken.IsCancellationRequested)
                            {
                                // do not retry if this is the first attempt and cancelling
                                if (attempt > 1)
                                {
                                    log.Trace(m => m("Retry cancelled."));
                                }

                                // return false instead of throwing an TaskCanceledException
                                return false;
                            }

                            // On the last attempt the original exception goes to the caller,
                            // passing through the outer catch, which logs it.
                            if (attempt == maxAttempts)
                            {
                                throw;
                            }
                            // attempt is 1-based, so the first wait is GetDelay(1).
                            TimeSpan delay = GetDelay(attempt);

                            try
                            {
                                // Cancellation during the wait ends the policy with false.
                                await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
                            }
                            catch (OperationCanceledException)
                            {
                                log.Trace(m => m("Retry cancelled."));
                                // return false instead of throwing an TaskCanceledException
                                return false;
                            }

                            // Covers cancellation that arrives just as the delay finishes.
                            if (allowRetryOnException == true && cancellationToken.IsCancellationRequested)
                            {
                                log.Trace(m => m("Retry cancelled."));
                                // return false if the retry has been cancelled, but was already in-progress
                                return false;
                            }
                            else
                            {
                                log.Trace(m => m("Attempt {0}/{1} failed. Retrying in {2}... ({3}: {4})", attempt, maxAttempts, delay.ToFriendlyString(), ex.GetType().Name, ex.Message));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Trace(m => m("Retry faulted. ({0}: {1})", ex.GetType().Name, ex.Message));
                throw;
            }
            // Reached only when no attempt returned or threw, which cannot happen while
            // maxAttempts is at least 1.
            return false;
        }

        private TimeSpan GetDelay(int attempt)
        {
            // With no strategy the delay is fixed; a strategy's negative result is raised to zero
            // because Task.Delay rejects negative spans other than infinite.
            if (backoffStrategy == null)
            {
                return retryDelay;
            }

            var d = backoffStrategy(attempt);
            return d < TimeSpan.Zero ? TimeSpan.Zero : d;
        }

    }
}
