using System;
using System.Threading;

namespace Sylenix.CS.Universal.Extensions {
    /// <summary>
    /// A class containing extensions for the ReaderWriterLockSlim class.
    /// </summary>
    public static class ReaderWriterLockSlimExtensions {
        /// <summary>
        /// Used by the overloads without a timeout; a timeout of minus one millisecond passed to
        /// the other overloads waits forever.
        /// </summary>
        private static readonly TimeSpan DEFAULT_TIMEOUT = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Locks the syncObj stating a IDisposable that allows you to exit the lock. Times out after 10 seconds.
        /// </summary>
        public static IDisposable ReadLock(this ReaderWriterLockSlim syncObj) {
            return ReadLock(syncObj, DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Locks the syncObj stating a IDisposable that allows you to exit the lock.
        /// </summary>
        /// <param name="syncObj">The ReaderWriterLockSlim that will be used as a lock</param>
        /// <param name="timeout">The timeout to wait for</param>
        public static IDisposable ReadLock(this ReaderWriterLockSlim syncObj, TimeSpan timeout) {
            return new DisposableReadLock(syncObj, timeout);
        }

        /// <summary>
        /// Locks the syncObj stating a IDisposable that allows you to exit the lock. Times out after 10 seconds.
        /// </summary>
        public static IDisposable WriteLock(this ReaderWriterLockSlim syncObj) {
            return WriteLock(syncObj, DEFAULT_TIMEOUT);
        }

        /// <summary>
        /// Locks the syncObj stating a IDisposable that allows you to exit the lock.
        /// </summary>
        /// <param name="syncObj">The ReaderWriterLockSlim that will be used as a lock</param>
        /// <param name="timeout">The timeout to wait for</param>
        public static IDisposable WriteLock(this ReaderWriterLockSlim syncObj, TimeSpan timeout) {
            return new DisposableWriteLock(syncObj, timeout);
        }

        private class DisposableReadLock: IDisposable {
            private readonly ReaderWriterLockSlim syncObj;

            /// <summary>
            /// Entering happens in the constructor so that a returned object always holds the lock;
            /// if entry times out, nothing is returned and nothing will later be exited.
            /// </summary>
            public DisposableReadLock(ReaderWriterLockSlim input, TimeSpan timeout) {
                syncObj = input;

                if (!syncObj.TryEnterReadLock(timeout)) {
                    throw new TimeoutException("Timed out after " + timeout.ToFriendlyString("0") + " trying to enter the read lock.");
                }
            }

            /// <summary>
            /// Disposing twice would exit the lock twice and throw, so each instance must be
            /// disposed exactly once on the thread that entered.
            /// </summary>
            public void Dispose() {
                syncObj.ExitReadLock();
            }
        }

        private class DisposableWriteLock: IDisposable {
            private readonly ReaderWriterLockSlim syncObj;

            /// <summary>
            /// ReaderWriterLockSlim uses the non-recursive policy by default, so asking for this
            /// lock while the same thread already holds it throws instead of waiting.
            /// </summary>
            public DisposableWriteLock(ReaderWriterLockSlim input, TimeSpan timeout) {
                syncObj = input;

                if (!syncObj.TryEnterWriteLock(timeout)) {
                    throw new TimeoutException("Timed out after " + timeout.ToFriendlyString("0") + " trying to enter the write lock.");
                }
            }

            public void Dispose() {
                syncObj.ExitWriteLock();
            }
        }
    }
}
