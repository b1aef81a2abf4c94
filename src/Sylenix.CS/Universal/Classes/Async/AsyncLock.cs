/*
 * Gives async callers mutual exclusion. LockAsync waits on a one-slot semaphore and returns a
 * handle whose Dispose frees the slot, as in using (await l.LockAsync()) { ... }.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.CS.Universal.Classes.Async
{
    public class AsyncLock
    {
        readonly SemaphoreSlim writeLock;

        public AsyncLock()
        {
            writeLock = new SemaphoreSlim(1, 1);
        }

        public Task<IDisposable> LockAsync()
        {
            return LockAsync(CancellationToken.None);
        }

        public async Task<IDisposable> LockAsync(CancellationToken token)
        {
            var result = new DisposableWriteLock(writeLock);
            // If the wait is cancelled, the exception leaves here and no handle is returned, so
            // the slot was never taken.
            await result.WaitAsync(token).ConfigureAwait(false);
            return result;
        }

        private class DisposableWriteLock : IDisposable
        {
            private readonly SemaphoreSlim syncObj;
            bool isDisposed;
            bool hasEnteredLock;

            public DisposableWriteLock(
                SemaphoreSlim input)
            {
                syncObj = input;
            }

            public async Task WaitAsync(CancellationToken token)
            {
                if (isDisposed)
                    throw new ObjectDisposedException("DisposableWriteLock",
                        "A DisposableWriteLock cannot be waited once it has been disposed.");

                await syncObj
                    .WaitAsync(token)
                    .ConfigureAwait(false);

                hasEnteredLock = true;
            }

            public void Dispose()
            {
                isDisposed = true;

                // hasEnteredLock makes repeated Dispose calls release only once, and a handle that
                // never acquired the slot releases nothing. The lock is not reentrant: awaiting it
                // again while holding it waits forever.
                if (hasEnteredLock)
                {
                    syncObj.Release();
                    hasEnteredLock = false;
                }
            }
        }
    }
}
