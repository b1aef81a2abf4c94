using Sylenix.CS.Universal;
using Plugin.BluetoothLE;

namespace System;

/// <summary>
/// Provides extension methods for <see cref="IObservable{T}"/>.
/// </summary>
public static class IObservableExtensions
{
    /// <summary>
    /// Returns the first element of the observable sequence, or the default value if no such element exists, without blocking the calling thread.
    /// </summary>
    /// <typeparam name="T">The observable element type.</typeparam>
    /// <param name="observable">The observable sequence.</param>
    /// <param name="token">The cancellation token.</param>
    /// <returns>
    /// A task that represents the asynchronous operation. The task result contains the first element of the observable sequence, or the default value if no such element exists.
    /// </returns>
    public static async Task<T?> WaitForFirstOrDefault<T>(this IObservable<T> observable, CancellationToken token)
    {
        // Continuations run asynchronously so a result set from inside the observable's callback
        // does not resume the awaiting caller on that callback's thread.
        var tcs = new TaskCompletionSource<T?>(TaskCreationOptions.RunContinuationsAsynchronously);

        void OnNext(T r)
        {
            try
            {
                tcs.TrySetResult(r);
            }
            catch (Exception e)
            {
                tcs.TrySetException(e);
            }
        }

        void OnError(Exception er) => tcs.TrySetException(er);
        void OnCompleted()
        {
            try
            {
                tcs.TrySetResult(default);
            }
            catch (Exception e)
            {
                tcs.TrySetException(e);
            }
        }

        // Cancellation completes with the default value instead of throwing, so a cancelled wait
        // looks the same as a sequence that completed empty. The token registration is made before
        // subscribing, so a token already cancelled ends the wait at once.
        using (token.Register(TryCancel))
        using (observable.Subscribe(OnNext, OnError, OnCompleted))
        {
            // Leaving the using blocks disposes the subscription and the token registration, so
            // the source is unsubscribed once the first element, error, completion or cancellation
            // arrives.
            var results = await tcs.Task.ConfigureAwait(false);
            return results;
        }

        void TryCancel() => tcs.TrySetResult(default);
    }
}
