using System.Windows;
using Xamarin.Forms.Internals;

namespace BraviTra.Wpf
{
    internal class WPFTicker : Ticker
    {
        private readonly System.Windows.Threading.DispatcherTimer _timer;

        public WPFTicker()
        {
            // DispatcherTimer raises Tick on the UI thread; 15 ms gives roughly 66 signals per
            // second.
            _timer = new System.Windows.Threading.DispatcherTimer
            {
                Interval = System.TimeSpan.FromMilliseconds(15)
            };
            var activity = this;
            // Passing -1 leaves the base Ticker to work out the elapsed time itself.
            _timer.Tick += delegate { activity.SendSignals(-1); };
        }

        protected override void DisableTimer() => _timer.Stop();

        protected override void EnableTimer() => _timer.Start();

        /// <seealso cref="Xamarin.Forms.Internals.Ticker.Remove(int)"/>
        public override void Remove(int handle)
        {
            // During app shutdown, Application.Current may be null
            // or the dispatcher may be unavailable.
            // We check the dispatcher first and skip the operation if unavailable.
            var dispatcher = System.Windows.Application.Current?.Dispatcher;

            if (dispatcher == null)
            {
                // Application is shutting down; skip the handle removal
                return;
            }

            // Only reached while a dispatcher exists, so the base removal can reach the UI thread.
            base.Remove(handle);
        }
    }
}
