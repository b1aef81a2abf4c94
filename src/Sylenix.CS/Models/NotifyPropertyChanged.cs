using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Linq.Expressions;
using Microsoft.Extensions.Logging;
using PropertyChangingEventArgs = Sylenix.CS.EventArguments.PropertyChangingEventArgs;

namespace Sylenix.CS.Models
{
    /// <summary>
    /// Base for observable models. Notifications run either synchronously on the raising thread or
    /// on the GUI thread, depending on the thread each subscriber attached from. IsGuiThreadFunc
    /// and RunOnGuiFunc must be set before any instance is subscribed to or raises a change.
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Threshold for the threadlock warning. An action still running after 2 seconds is
        /// reported.
        /// </summary>
        private static readonly TimeSpan GUI_THREADLOCK_WARNING_TIMEOUT = TimeSpan.FromSeconds(2);
        private static readonly LogLevel GUI_THREADLOCK_WARNING_LOG_LEVEL = LogLevel.Warning;
        private static readonly string STACK_TRACE_NOT_LOGGED = "(log level must be set to Debug or Trace in order to output the stack trace)";

        /// <summary>
        /// Static and shared by every instance.
        /// </summary>
        private static readonly ReaderWriterLockSlim syncRoot = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

        private static ILogger log => Logging.LogHelper.GetLogger<NotifyPropertyChanged>();

        /// <summary>
        /// Both delegates throw until assigned, and every add accessor and attach call reads
        /// IsGuiThreadFunc.
        /// </summary>
        public static Func<bool> IsGuiThreadFunc = () => { throw new InvalidOperationException($"{nameof(IsGuiThreadFunc)} must be set before it can be used. {nameof(IsGuiThreadFunc)} is normally set in the platform specific's app constructor."); };
        public static Action<Action> RunOnGuiFunc = (action) => { throw new InvalidOperationException($"{nameof(RunOnGuiFunc)} must be set before it can be used. {nameof(RunOnGuiFunc)} is normally set in the platform specific's app constructor."); };

        public static void RunOnGuiScheduler(Action action)
        {
            // With Warning logging off, the timer, stopwatch and id are skipped entirely.
            if (log.IsEnabled(GUI_THREADLOCK_WARNING_LOG_LEVEL))
            {
                // With a debugger attached the timeout is infinite, so time spent stopped at a
                // breakpoint raises no warning.
                var uiThreadlockWarningTimeout = Debugger.IsAttached ? Timeout.InfiniteTimeSpan : GUI_THREADLOCK_WARNING_TIMEOUT;
                using (var cts = new CancellationTokenSource(uiThreadlockWarningTimeout))
                {
                    var stopwatch = Stopwatch.StartNew();
                    var threadId = Thread.CurrentThread.ManagedThreadId;
                    var operationId = Guid.NewGuid();
                    // Captured on the calling thread before the action runs, so the trace shows
                    // who requested the marshal. It is collected only at Debug or Trace. Otherwise
                    // the placeholder text is logged.
                    var stackTrace = string.Concat(Environment.NewLine, log.IsEnabled(LogLevel.Debug) || log.IsEnabled(LogLevel.Trace) ? Environment.StackTrace : STACK_TRACE_NOT_LOGGED);

                    // The callback fires on a timer thread once the timeout elapses while the
                    // action is still running. Disposing the registration after the run stops it
                    // from firing later.
                    using(cts.Token.Register(() => log.Log(GUI_THREADLOCK_WARNING_LOG_LEVEL, m => m("Possible threadlock has occurred on thread {0}. Operation '{1}' has taken longer than {2} seconds to complete. Stack trace: {3}", threadId, operationId, uiThreadlockWarningTimeout.TotalSeconds, stackTrace))))
                        RunOnGuiThread(action);

                    // True only when the timeout elapsed, so a warning is followed by the real
                    // duration, for example 3.25 seconds.
                    if (cts.IsCancellationRequested)
                        log.Log(GUI_THREADLOCK_WARNING_LOG_LEVEL, m => m("Operation '{0}' did eventually complete but it took {1:0.00} seconds.", operationId, stopwatch.Elapsed.TotalSeconds));
                }
            }
            else
                RunOnGuiThread(action);
        }

        private static void RunOnGuiThread(Action action)
        {
            // Runs inline when already on the GUI thread. Posting and then blocking for the result
            // from the GUI thread would wait on itself. This path never takes syncRoot, so calls
            // nested inside a marshalled action never re-enter the no-recursion lock.
            if (IsGuiThreadFunc.Invoke())
            {
                action();
                return;
            }

            try
            {
                // The lock is static, so across all instances only one worker thread at a time
                // waits on the GUI thread. Other workers queue here until the current action has
                // finished.
                using (syncRoot.WriteLock())
                {
                    var tcs = new TaskCompletionSource<bool>();
                    RunOnGuiFunc.Invoke(() =>
                    {
                        try
                        {
                            action();
                            tcs.TrySetResult(true);
                        }
                        catch (Exception e)
                        {
                            // The exception is stored, not thrown on the GUI thread, so it
                            // surfaces on the waiting worker instead of escaping into the GUI
                            // loop.
                            tcs.TrySetException(e);
                        }
                    });
                    // Blocks the worker until the GUI thread has run the action.
                    // GetAwaiter().GetResult() rethrows the action's own exception rather than an
                    // AggregateException. If the GUI thread never gets to the action, this never
                    // returns, which is what the threadlock warning reports.
                    tcs.Task.ConfigureAwait(true).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                // Catches both a failure raised by RunOnGuiFunc and an exception from the action,
                // logs it, and rethrows it to the caller.
                log.Error($"An error occurred when attempting to schedule an action on the GUI Thread from a worker thread", e);
                throw;
            }
        }

        /// <summary>
        /// Separate delegate because the args type is the imported PropertyChangingEventArgs, which
        /// carries OldValue and NewValue.
        /// </summary>
        public delegate void PropertyChangingEventHandler(object sender, PropertyChangingEventArgs e);

        /// <summary>
        /// The thread that subscribes decides delivery. Handlers added on the GUI thread are later
        /// marshalled there, and all others run synchronously on whichever thread raises the
        /// change.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                if (IsGuiThreadFunc())
                    _guiPropertyChanging += value;
                else
                    _propertyChanging += value;
            }
            remove
            {
                // Removes from both lists because the thread a handler was added on is not
                // recorded. Removing a delegate that is not in a list has no effect.
                _propertyChanging -= value;
                _guiPropertyChanging -= value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                if (IsGuiThreadFunc())
                    _guiPropertyChanged += value;
                else
                    _propertyChanged += value;
            }
            remove
            {
                _propertyChanged -= value;
                _guiPropertyChanged -= value;
            }
        }

        private event PropertyChangingEventHandler _guiPropertyChanging;

        private event PropertyChangedEventHandler _guiPropertyChanged;

        private event PropertyChangingEventHandler _propertyChanging;

        private event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Each entry pairs a property name with a callback. Lookup compares the name exactly.
        /// </summary>
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> _propertyChangedActions;
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> _guiPropertyChangedActions;
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> _propertyChangingActions;
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> _guiPropertyChangingActions;

        private bool isPropertyChangedSuspended;
        /// <summary>
        /// Created on first use, so instances without attached actions allocate no sets.
        /// </summary>
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> propertyChangedActions => _propertyChangedActions ?? (_propertyChangedActions = new ThreadSafeHashSet<KeyValuePair<string, Delegate>>());
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> guiPropertyChangedActions => _guiPropertyChangedActions ?? (_guiPropertyChangedActions = new ThreadSafeHashSet<KeyValuePair<string, Delegate>>());
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> propertyChangingActions => _propertyChangingActions ?? (_propertyChangingActions = new ThreadSafeHashSet<KeyValuePair<string, Delegate>>());
        private ThreadSafeHashSet<KeyValuePair<string, Delegate>> guiPropertyChangingActions => _guiPropertyChangingActions ?? (_guiPropertyChangingActions = new ThreadSafeHashSet<KeyValuePair<string, Delegate>>());

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Suppresses changing and changed notifications, including attached actions, while
        /// SetProperty still assigns values and returns true. Changes made while suspended are not
        /// replayed later.
        /// </summary>
        public void SuspendPropertyChanged()
        {
            isPropertyChangedSuspended = true;
        }

        /// <summary>
        /// The flag is not counted, so one call resumes notifications no matter how many Suspend
        /// calls came before. No catch-up notification is raised.
        /// </summary>
        public void ResumePropertyChanged()
        {
            isPropertyChangedSuspended = false;
        }

        /// <summary>
        /// Attachs the PropertyChanged event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<TU, PropertyChangedEventArgs> onchange, bool invokeOnAttach = true)
        {
            AttachPropertyChanged(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanged event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<object, PropertyChangedEventArgs> onchange, bool invokeOnAttach = true)
        {
            AttachPropertyChanged(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanged event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<PropertyChangedEventArgs> onchange, bool invokeOnAttach = true)
        {
            AttachPropertyChanged(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanged event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<TU> onchange, bool invokeOnAttach = true)
        {
            AttachPropertyChanged(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanged event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<object> onchange, bool invokeOnAttach = true)
        {
            AttachPropertyChanged(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanged event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action onchange, bool invokeOnAttach = true)
        {
            AttachPropertyChanged(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Shared body for all the public overloads. The casts to Delegate only pick this method.
        /// </summary>
        private void AttachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Delegate onchange, bool invokeOnAttach = true)
        {
            // The expression is typed over TU but is resolved against this instance, so TU must be
            // a type this instance actually is.
            if (!(this is TU)) throw new InvalidCastException($"An object of type {GetType().FullName} cannot be cast as type {typeof(TU).FullName}.");

            var propertyInfo = expression.GetPropertyInfo();

            // The callback runs once, synchronously on the calling thread, before it is
            // registered. A change it makes itself is therefore not delivered back to it.
            if (invokeOnAttach)
            {
                var args = new PropertyChangedEventArgs(propertyInfo.Name);
                Invoke(onchange, args);
            }

            var attachAction = new KeyValuePair<string, Delegate>(propertyInfo.Name, onchange);
            // The current thread picks the list. Actions attached from the GUI thread will later
            // be marshalled there.
            if (IsGuiThreadFunc())
                guiPropertyChangedActions.Add(attachAction);
            else
                propertyChangedActions.Add(attachAction);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU, PropertyChangingEventArgs> onchange)
        {
            // Changing overloads without the flag never fire on attach, unlike the Changed
            // overloads, which default to true.
            AttachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object, PropertyChangingEventArgs> onchange)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<PropertyChangingEventArgs> onchange)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU> onchange)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object> onchange)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action onchange)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU, PropertyChangingEventArgs> onchange, bool invokeOnAttach)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object, PropertyChangingEventArgs> onchange, bool invokeOnAttach)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<PropertyChangingEventArgs> onchange, bool invokeOnAttach)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU> onchange, bool invokeOnAttach)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object> onchange, bool invokeOnAttach)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, invokeOnAttach);
        }

        /// <summary>
        /// Attachs the PropertyChanging event to an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnAttach">If specified, the action is to be performed once when the action is attached.</param>
        public void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action onchange, bool invokeOnAttach)
        {
            AttachPropertyChanging(expression, (Delegate)onchange, invokeOnAttach);
        }

        private void AttachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Delegate onchange, bool invokeOnAttach = false)
        {
            if (!(this is TU)) throw new InvalidCastException($"An object of type {GetType().FullName} cannot be cast as type {typeof(TU).FullName}.");

            var propertyInfo = expression.GetPropertyInfo();

            if (invokeOnAttach)
            {
                // OldValue comes from GetDefaultValue on the property type and NewValue is the
                // current value, so the callback sees a move into the present state.
                var args = new PropertyChangingEventArgs(propertyInfo.Name)
                {
                    OldValue = propertyInfo.PropertyType.GetDefaultValue(),
                    NewValue = propertyInfo.GetValue(this)
                };
                Invoke(onchange, args);
            }

            var attachAction = new KeyValuePair<string, Delegate>(propertyInfo.Name, onchange);
            if (IsGuiThreadFunc())
                guiPropertyChangingActions.Add(attachAction);
            else
                propertyChangingActions.Add(attachAction);
        }

        /// <summary>
        /// Detachs the PropertyChanged event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<TU, PropertyChangedEventArgs> onchange, bool invokeOnDetach = true)
        {
            DetachPropertyChanged(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanged event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<object, PropertyChangedEventArgs> onchange, bool invokeOnDetach = true)
        {
            DetachPropertyChanged(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanged event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<PropertyChangedEventArgs> onchange, bool invokeOnDetach = true)
        {
            DetachPropertyChanged(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanged event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<TU> onchange, bool invokeOnDetach = true)
        {
            DetachPropertyChanged(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanged event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action<object> onchange, bool invokeOnDetach = true)
        {
            DetachPropertyChanged(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanged event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        /// <typeparam name="TU">Type name defining which Type of object Expression is referring to.</typeparam>
        public void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Action onchange, bool invokeOnDetach = true)
        {
            DetachPropertyChanged(expression, (Delegate)onchange, invokeOnDetach);
        }

        private void DetachPropertyChanged<TU>(Expression<Func<TU, object>> expression, Delegate onchange, bool invokeOnDetach = true)
        {
            if (!(this is TU)) throw new InvalidCastException($"An object of type {GetType().FullName} cannot be cast as type {typeof(TU).FullName}.");

            var propertyInfo = expression.GetPropertyInfo();

            // Defaults to true, so detaching calls the callback once more before it is removed.
            if (invokeOnDetach)
            {
                var args = new PropertyChangedEventArgs(propertyInfo.Name);
                Invoke(onchange, args);
            }

            // An entry is found by property name and by delegate equality. A capturing lambda
            // created again at the detach site has a new target and will not match the one
            // attached.
            var attachAction = new KeyValuePair<string, Delegate>(propertyInfo.Name, onchange);
            propertyChangedActions.Remove(attachAction);
            guiPropertyChangedActions.Remove(attachAction);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU, PropertyChangingEventArgs> onchange)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object, PropertyChangingEventArgs> onchange)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<PropertyChangingEventArgs> onchange)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU> onchange)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object> onchange)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action onchange)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, false);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU, PropertyChangingEventArgs> onchange, bool invokeOnDetach)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object, PropertyChangingEventArgs> onchange, bool invokeOnDetach)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<PropertyChangingEventArgs> onchange, bool invokeOnDetach)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<TU> onchange, bool invokeOnDetach)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action<object> onchange, bool invokeOnDetach)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, invokeOnDetach);
        }

        /// <summary>
        /// Detachs the PropertyChanging event from an action.
        /// </summary>
        /// <param name="expression">Expression indicating the property to be subscribed to.</param>
        /// <param name="onchange">Action that should occur when the event triggers.</param>
        /// <param name="invokeOnDetach">If specified, the action is to be performed once when the action is detached.</param>
        public void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Action onchange, bool invokeOnDetach)
        {
            DetachPropertyChanging(expression, (Delegate)onchange, invokeOnDetach);
        }

        private void DetachPropertyChanging<TU>(Expression<Func<TU, object>> expression, Delegate onchange, bool invokeOnDetach = false)
        {
            if (!(this is TU)) throw new InvalidCastException($"An object of type {GetType().FullName} cannot be cast as type {typeof(TU).FullName}.");

            var propertyInfo = expression.GetPropertyInfo();

            if (invokeOnDetach)
            {
                // Mirror of attach: OldValue is the current value and NewValue comes from
                // GetDefaultValue on the property type.
                var args = new PropertyChangingEventArgs(propertyInfo.Name)
                {
                    OldValue = propertyInfo.GetValue(this),
                    NewValue = propertyInfo.PropertyType.GetDefaultValue()
                };
                Invoke(onchange, args);
            }

            var attachAction = new KeyValuePair<string, Delegate>(propertyInfo.Name, onchange);
            propertyChangingActions.Remove(attachAction);
            guiPropertyChangingActions.Remove(attachAction);
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// A convenience method to set a property and raise a changed event if it was changed.
        /// </summary>
        /// <param name="oldValue">A reference to the private backing store to use for comparison and assignment.</param>
        /// <param name="newValue">The new value to assign.</param>
        /// <param name="propertyName">The name of the calling property, or any specified property name.</param>
        /// <typeparam name="T">The type of property that is to be modified.</typeparam>
        /// <returns>True if the property was changed.</returns>
        protected bool SetProperty<T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            return SetProperty(propertyName, ref oldValue, newValue);
        }

        /// <summary>
        /// A convenience method to set a property and raise a changed event if it was changed.
        /// </summary>
        /// <param name="propertyName">he name of the calling property, or any specified property name.</param>
        /// <param name="oldValue">A reference to the private backing store to use for comparison and assignment.</param>
        /// <param name="newValue">The new value to assign.</param>
        /// <typeparam name="T">The type of property that is to be modified.</typeparam>
        /// <returns>True if the property was changed.</returns>
        protected bool SetProperty<T>(string propertyName, ref T oldValue, T newValue)
        {
            // The static object.Equals treats two nulls as equal and boxes value types to use
            // their Equals override. When the values are equal, nothing is raised and the method
            // returns false.
            if (Equals(oldValue, newValue))
                return false;

            // Changing is raised before the assignment, so its handlers still see the old value in
            // the backing field. Changed is raised only after the new value is stored.
            SendPropertyChanging(oldValue, newValue, propertyName);
            oldValue = newValue;
            SendPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Delivery order is plain handlers on the raising thread, then GUI handlers, then attached
        /// actions on the raising thread, then GUI-attached actions. Every GUI step blocks a worker
        /// caller until it has run. All receivers share one args instance.
        /// </summary>
        protected virtual void SendPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (isPropertyChangedSuspended) return;
            var args = new PropertyChangedEventArgs(propertyName);
            _propertyChanged?.Invoke(this, args);

            // Local copy so the delegate tested for null is the one that runs, even if a handler
            // is removed meanwhile.
            var safeGuiHandler = _guiPropertyChanged;
            if (safeGuiHandler != null)
                RunOnGuiScheduler(() => safeGuiHandler(this, args));

            // ToList takes a snapshot, so a callback that attaches or detaches during dispatch
            // does not alter the set being walked. Names match exactly, so a blank property name
            // runs no attached actions.
            var changedPropertyActions = propertyChangedActions.Where(p => p.Key == propertyName).ToList();
            foreach (var action in changedPropertyActions)
                Invoke(action.Value, args);

            var guiChangedPropertyActions = guiPropertyChangedActions.Where(p => p.Key == propertyName).ToList();
            foreach (var action in guiChangedPropertyActions)
                RunOnGuiScheduler(() => Invoke(action.Value, args));
        }

        protected virtual void SendPropertyChanging<T>(T oldValue, T newValue, [CallerMemberName] string propertyName = "")
        {
            if (isPropertyChangedSuspended) return;
            // Repeats the equality test so direct callers raise nothing for an unchanged value, as
            // SetProperty does.
            if (Equals(oldValue, newValue)) return;

            var args = new PropertyChangingEventArgs(propertyName)
            {
                OldValue = oldValue,
                NewValue = newValue
            };

            _propertyChanging?.Invoke(this, args);

            var safeGuiHandler = _guiPropertyChanging;
            if (safeGuiHandler != null)
                RunOnGuiScheduler(() => safeGuiHandler(this, args));

            var changingPropertyActions = propertyChangingActions.Where(p => p.Key == propertyName).ToList();
            foreach (var action in changingPropertyActions)
                Invoke(action.Value, args);

            var guiChangingPropertyActions = guiPropertyChangingActions.Where(p => p.Key == propertyName).ToList();
            foreach (var action in guiChangingPropertyActions)
                RunOnGuiScheduler(() => Invoke(action.Value, args));
        }

        /// <summary>
        /// Calls a stored callback of any of the attach shapes by filling its parameters from its
        /// own signature. A parameter whose type is exactly TArgs gets the event args, and every
        /// other parameter gets this instance. For Action&lt;TU, PropertyChangedEventArgs&gt;, the
        /// call is (this, args); for Action&lt;PropertyChangedEventArgs&gt;, it is (args); for
        /// Action, it is ().
        /// </summary>
        private void Invoke<TArgs>(Delegate action, TArgs args)
        {
            var method = action.GetMethodInfo();

            var parameterInfos = method.GetParameters();

            var objects = parameterInfos.Select(m =>
            {
                // The match is by exact type, so a parameter declared as a base type of the args,
                // such as EventArgs or object, is handed this, not the args.
                if (m.ParameterType == typeof(TArgs)) return args;
                return (object)this;
            }).ToArray();

            // DynamicInvoke wraps an exception thrown by the callback in a
            // TargetInvocationException, so callers see the wrapper rather than the callback's own
            // exception.
            action.DynamicInvoke(objects);
        }

        #endregion Protected Methods
    }
}
