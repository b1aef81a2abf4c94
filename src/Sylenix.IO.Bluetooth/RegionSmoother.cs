using Sylenix.CS.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.IO.Bluetooth
{
    /// <summary>
    /// Debounces raw regions from each advert so the reported region changes only on a sustained
    /// signal or after a delay.
    /// </summary>
    public class RegionSmoother : NotifyPropertyChanged, IDisposable
    {
        public RegionSmoother() : this(5, TimeSpan.FromSeconds(4))
        {
        }

        private RssiRegion currentRegion = RssiRegion.LostContact;

        /// <summary>
        /// bufferSize is the number of recent adverts kept; regionChangeTimeout is the delay before
        /// a tentative change is applied.
        /// </summary>
        public RegionSmoother(int bufferSize, TimeSpan regionChangeTimeout)
        {
            updateBuffer = new SlidingBuffer<RssiRegion>(bufferSize);

            this.regionChangeTimeout = regionChangeTimeout;
        }

        public void Dispose()
        {
            // Stops a pending delayed change so it does not set CurrentRegion after disposal.
            changeRegionTask?.Cancel();
        }

        public RssiRegion CurrentRegion
        {
            get => currentRegion;
            private set => SetProperty(ref currentRegion, value);
        }

        public void NewAdvertisement(RssiRegion newRegion)
        {
            updateBuffer.Add(newRegion);

            // Adverts matching the current region only cancel a pending change, but they still enter the buffer
            // and dilute later decisions.
            if (newRegion != CurrentRegion)
            {
                // With the defaults, five identical adverts in a row switch immediately.
                if (updateBuffer.Count == updateBuffer.Capacity && updateBuffer.Distinct().Count() == 1)
                {
                    // A full stream of advertisements of the same zone difference from the current one. Change directly.
                    CurrentRegion = newRegion;
                    changeRegionTask?.Cancel();
                }
                else if (updateBuffer.Count == updateBuffer.Capacity && !updateBuffer.Any(m => m.Equals(CurrentRegion)))
                {
                    // A full number of advertisements not matching the current region at all. Dramatic jump.
                    var dominantRegion = updateBuffer.GroupBy(m => m).OrderByDescending(m => m.Count()).Select(m => m.Key).First();
                    CurrentRegion = dominantRegion;
                    changeRegionTask?.Cancel();
                }
                else if (updateBuffer.Reverse().Take(2).Distinct().Count() != 1)
                {
                    // The last 2 reports differ from each other. Assume change but don't change to a different zone if we haven't had enough advertisements yet.
                    // It takes a certain amount of time of a stream of advertisements for a zone change.
                    changeRegionTask?.Cancel();
                    changeRegionTask = CancellableTask.Run(async token => {
                        // The delay is not cancellable; cancelling only stops the region from
                        // being set once the delay ends.
                        await Task.Delay(regionChangeTimeout, CancellationToken.None).ConfigureAwait(false);
                        if (!token.IsCancellationRequested)
                        {
                            CurrentRegion = newRegion;
                        }
                    });
                }
            }
            else
            {
                changeRegionTask?.Cancel();
            }
        }

        private readonly TimeSpan regionChangeTimeout;
        private readonly SlidingBuffer<RssiRegion> updateBuffer;
        private CancellableTask changeRegionTask;
    }
}
