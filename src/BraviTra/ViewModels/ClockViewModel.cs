/*
 * Raises change notifications for the current local and UTC time on a repeating one-second timer.
 * The first tick is delayed by the gap between now and now rounded up to the interval.
 */
using System;
using Sylenix;
using Sylenix.CS.Models;

namespace BraviTra.ViewModels
{
  public class ClockViewModel : NotifyPropertyChanged, IDisposable
  {
    private static readonly TimeSpan TICK_INTERVAL = TimeSpan.FromSeconds(1);

    System.Timers.Timer timer;

    public ClockViewModel()
    {
      timer = new System.Timers.Timer
      {
        AutoReset = true
      };
      timer.Elapsed += Timer_Elapsed;
    }

    public void Dispose()
    {
      Stop();
      
      timer.Elapsed -= Timer_Elapsed;
      timer.Dispose();
    }

    public DateTime UtcNow => DateTime.UtcNow;

    public DateTime Now => DateTime.Now;

    public void Start()
    {
      // The first elapse uses this alignment gap, and Timer_Elapsed then switches the timer to the
      // full interval.
      var timeUntilNextTick = TimeUntilNextTick();
      
      timer.Interval = timeUntilNextTick.TotalMilliseconds;
      timer.Start();
    }

    public void Stop()
    {
      timer.Stop();
    }

    void Timer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
    {
      // Resetting to the full second here keeps later ticks one interval apart. Elapsed runs on a
      // thread-pool thread, so these notifications are raised off the UI thread.
      timer.Interval = TICK_INTERVAL.TotalMilliseconds;
      SendPropertyChanged(nameof(Now));
      SendPropertyChanged(nameof(UtcNow));
    }

    TimeSpan TimeUntilNextTick()
    {
      var now = DateTime.Now;

      return now.RoundUp(TICK_INTERVAL) - now;
    }
  }
}
