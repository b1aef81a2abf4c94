using System;
using System.Threading;

using Sylenix.CS.Universal.Extensions;

namespace Sylenix.CS.Universal.Concurrency {
    /// <summary>
    /// Allows you to ensure an action is only ran once, even if it is called multiple times by multiple threads at the same time.
    /// </summary>
    public class ActionMutex {
        /// <summary>
        /// Minus one millisecond means wait forever, so InvokeOnce blocks until the first call
        /// completes rather than timing out.
        /// </summary>
        private static readonly TimeSpan LOCK_TIMEOUT = TimeSpan.FromMilliseconds(-1);

        private readonly ReaderWriterLockSlim syncRoot = new ReaderWriterLockSlim();
        private bool hasInvoked;

        /// <summary>
        /// Invokes only the first time this method is ever invoked for this instance of this class. Useful for initialize static classes if any other method is accessed.
        /// </summary>
        public void InvokeOnce(Action action) {
            // Fast path without the lock once the action has run; the flag is checked again under
            // the lock because two threads can both get past this check.
            if (hasInvoked) {
                return;
            }

            using (syncRoot.WriteLock(LOCK_TIMEOUT)) {
                if (!hasInvoked) {
                    // The flag is set only after the action returns, so if the action throws, the
                    // next caller runs it again.
                    action();
                    hasInvoked = true;
                }
            }
        }
    }
}
