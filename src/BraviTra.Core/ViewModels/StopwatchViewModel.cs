/*
 * Tracks a running time for display. Elapsed is computed on each read as a start offset plus a
 * Stopwatch's time, while a one-second timer only raises change notifications for it during a run.
 * Start, Stop and Reset each notify at once, so the display updates without waiting for the next
 * tick.
 */
using System;
using System.Diagnostics;
using Sylenix.CS.Models;

namespace BraviTra.Core.ViewModels
{
    /// <summary>
    /// A stopwatch for the screen: Elapsed is raised once a second while it runs.
    /// </summary>
    public class StopwatchViewModel : NotifyPropertyChanged
    {
        private readonly Stopwatch stopwatch = new();
        private readonly System.Timers.Timer timer = new(1000);
        private TimeSpan offset;
        private bool isRunning;

        public StopwatchViewModel()
        {
            // The tick carries no time of its own; readers re-read Elapsed, so the shown value
            // cannot drift from the stopwatch.
            timer.Elapsed += (s, e) => SendPropertyChanged(nameof(Elapsed));
        }

        public TimeSpan Elapsed => offset + stopwatch.Elapsed;

        public bool IsRunning
        {
            get => isRunning;
            private set => SetProperty(ref isRunning, value);
        }

        public void Start() => Start(TimeSpan.Zero);

        /// <summary>Starts again from zero plus the time already elapsed elsewhere.</summary>
        public void Start(TimeSpan alreadyElapsed)
        {
            offset = alreadyElapsed;
            // Restart zeroes the stopwatch, so Start does not resume after Stop: Start(90 s) shows
            // 0:01:30 at once, and a later Start() shows 0:00:00 again.
            stopwatch.Restart();
            timer.Start();
            IsRunning = true;
            SendPropertyChanged(nameof(Elapsed));
        }

        public void Stop()
        {
            // Offset and stopwatch time are both kept, so Elapsed stays frozen at its last value
            // until Start or Reset.
            stopwatch.Stop();
            timer.Stop();
            IsRunning = false;
            SendPropertyChanged(nameof(Elapsed));
        }

        public void Reset()
        {
            stopwatch.Reset();
            timer.Stop();
            offset = TimeSpan.Zero;
            IsRunning = false;
            SendPropertyChanged(nameof(Elapsed));
        }
    }
}
