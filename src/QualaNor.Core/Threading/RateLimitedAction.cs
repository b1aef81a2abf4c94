/*
 * Runs an async action in a background loop each time Invoke signals it, with runs starting at
 * least the delay apart. The constructor starts the loop, and Dispose cancels the token that both
 * the wait and the action observe.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;

namespace QualaNor.Core.Threading;

public class RateLimitedAction : IDisposable
{
  private static ILogger log => LogHelper.GetLogger<RateLimitedAction>();

  /// <summary>
  /// An auto-reset event holds at most one pending signal, so any number of Invoke calls during a
  /// run lead to a single further run.
  /// </summary>
  private readonly AsyncAutoResetEvent invokeSignal = new AsyncAutoResetEvent();
  private readonly CancellationTokenSource stopLoopCts = new CancellationTokenSource();
  private readonly TimeSpan delay;
  private readonly Func<CancellationToken, Task> action;
  private readonly TimeProvider timeProvider;
  private readonly ActionMutex disposeMutex = new ActionMutex();

  public RateLimitedAction(
      Func<CancellationToken, Task> action,
      TimeSpan delay,
      TimeProvider timeProvider = null)
  {
    if (delay < TimeSpan.Zero)
    {
      throw new ArgumentOutOfRangeException(nameof(delay));
    }

    this.action = action ?? throw new ArgumentNullException(nameof(action));
    this.delay = delay;
    this.timeProvider = timeProvider ?? TimeProvider.System;
    Loop(stopLoopCts.Token);
  }

  public void Dispose()
  {
    disposeMutex.InvokeOnce(() =>
    {
      stopLoopCts.Cancel();
      stopLoopCts.Dispose();
    });
  }

  public void Invoke()
  {
    invokeSignal.Set();
  }

  private async void Loop(CancellationToken cancellationToken)
  {
    while (!cancellationToken.IsCancellationRequested)
    {
      try
      {
        await invokeSignal.WaitAsync(cancellationToken).ConfigureAwait(false);
        // The loop waits for both the action and the delay: with a 5-second delay, a 2-second
        // action still allows the next run only after 5 seconds, and an 8-second action after 8.
        await Task.WhenAll([action(cancellationToken), Task.Delay(delay, timeProvider, cancellationToken)]).ConfigureAwait(false);
      }
      catch (OperationCanceledException) when (cancellationToken.IsCancellationRequested)
      {
        // Expected during shutdown; no error logging required
        log.Trace(m => m("Rate-limited action loop cancelled."));
      }
      catch (Exception ex)
      {
        // A failing action is logged and the loop goes back to waiting for the next Invoke.
        log.Error(m => m("Rate-limited action loop failed with an unexpected exception."), ex);
      }
    }
  }

}
