using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Sylenix.CS.Universal.Concurrency {
    /// <summary>
    /// Allows you to run an action on a dedicated thread, ensuring your code is always accessed from the same thread.
    /// </summary>
    public class ThreadEnforcer : IDisposable {
        private readonly object _locker = new object();
        private readonly Thread thread;
        private readonly AutoResetEvent actionQueuedEvent;
        private readonly Queue<ThreadEnforcerAction> queue;
        private bool isDisposed;
        private ILogger log => LogHelper.GetLogger<ThreadEnforcer>();

        /// <summary>
        /// Instantiates a new instance of the ThreadEnforcer class.
        /// </summary>
        public ThreadEnforcer() {
            actionQueuedEvent = new AutoResetEvent(false);
            queue = new Queue<ThreadEnforcerAction>();
            // The thread is a foreground thread, so it keeps the process alive until Dispose is
            // called and the queue has drained.
            thread = new Thread(WorkThreadFunction);
            thread.Start();

            log.Debug(m => m("Started thread enforcer with thread ID {0}.",  thread.ManagedThreadId));
        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>
        /// </summary>
        public void Dispose() {
            // Only the flag is set here; the worker thread sees it within about 100 ms and stops
            // once the queue is empty. Actions already queued still run.
            isDisposed = true;
            // Once disposed, a Run racing with this call may hit Set on the disposed event and
            // throw ObjectDisposedException.
            actionQueuedEvent.Dispose();

            log.Debug(m => m("Disposed thread enforcer with thread ID {0}.",  thread.ManagedThreadId));
        }

        /// <summary>
        /// Returns true if the thread enforcer HAS NOT yet been disposed. WARNING: It is susceptible to race conditions and cannot be trusted without proper locking.
        /// </summary>
        public bool IsActive => !isDisposed;

        /// <summary>
        /// Runs an action on a dedicated thread, ensuring your code is always accessed from the same thread.
        /// </summary>
        public Task Run(Action action) {
            // This check is not taken under the lock, so an action queued just as Dispose runs may
            // still be executed or may throw at Set below.
            if (isDisposed) {
                throw new ObjectDisposedException(nameof(ThreadEnforcer));
            }

            ThreadEnforcerAction thisAction = new ThreadEnforcerAction(action);

            lock (_locker) {
                queue.Enqueue(thisAction);
            }

            // Set wakes the worker at once; if this signal is missed, the 100 ms wait timeout
            // still picks the item up.
            actionQueuedEvent.Set();
            return thisAction.TaskCompletionSource.Task;
        }

        /// <summary>
        /// <see cref="object.ToString"/>
        /// </summary>
        public override string ToString() {
            return string.Format("{0}: {1}", nameof(ThreadEnforcer), thread.ManagedThreadId);
        }

        private void WorkThreadFunction() {
            try {
                bool isExecuting = true;

                while (isExecuting) {
                    ThreadEnforcerAction currentAction;

                    lock (_locker) {
                        currentAction = queue.Any() ? queue.Dequeue() : null;
                    }

                    if (currentAction != null) {
                        currentAction.InvokeSafely();
                    } else if (!isDisposed) {
                        // The timeout bounds how long the worker takes to notice disposal or a
                        // missed signal.
                        actionQueuedEvent.WaitOne(100);
                    }

                    lock (_locker) {
                        // Evaluated under the lock so the loop ends only when the queue is empty
                        // and disposal was requested.
                        isExecuting = queue.Any() || !isDisposed;
                    }
                }
            } catch (Exception e) {
                log.Error(m => m("An error occurred in the thread enforcer with thread ID {0}.", thread.ManagedThreadId), e);
            }
        }

        private class ThreadEnforcerAction {
            public ThreadEnforcerAction(Action action) {
                Action = action;
                // Continuations run asynchronously so awaiting code never resumes on, and holds
                // up, the dedicated thread.
                TaskCompletionSource = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            public Action Action { get; }
            public TaskCompletionSource<object> TaskCompletionSource { get; }

            /// <summary>
            /// On .NET Framework this attribute lets an access violation be caught here and passed
            /// to the task instead of ending the process.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            public void InvokeSafely() {
                try {
                    Action.Invoke();
                    TaskCompletionSource.TrySetResult(null);
                } catch (AccessViolationException e) {
                    // A new exception is created with the same message and inner exception, so the
                    // caught one is not rethrown directly.
                    AccessViolationException e2 = new AccessViolationException(e.Message, e.InnerException);
                    TaskCompletionSource.SetException(e2);
                } catch (Exception e) {
                    TaskCompletionSource.SetException(e);
                }
            }
        }
    }
}
