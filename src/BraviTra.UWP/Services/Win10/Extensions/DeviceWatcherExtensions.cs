using System;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Windows.Devices.Enumeration;

namespace BraviTra.Services.Win10.Extensions
{
    /// <summary>
    /// Helpers for Windows DeviceWatcher instances.
    /// </summary>
    public static class DeviceWatcherExtensions
    {
        static ILogger log => LogHelper.GetLogger("DeviceWatcherExtensions");

        /// <summary>
        ///     Tries to stop the device watcher. Will not throw an <see cref="T:System.InvalidOperationException" /> if the
        ///     watcher cannot be stopped or is already stopped.
        /// </summary>
        /// <param name="deviceWatcher"></param>
        public static void TryStop(this DeviceWatcher deviceWatcher)
        {
            DeviceWatcherStatus watcherStatus = deviceWatcher.Status;
            // Stop is only called from Started, EnumerationCompleted or Aborted. Calling it in
            // Created, Stopped or Stopping would throw.
            if (watcherStatus != DeviceWatcherStatus.Created &&
                watcherStatus != DeviceWatcherStatus.Stopped &&
                watcherStatus != DeviceWatcherStatus.Stopping)
            {
                try
                {
                    // The status may change between the check and this call, so the exception is
                    // still caught.
                    deviceWatcher.Stop();
                }
                catch (InvalidOperationException e)
                {
                    log.Warn(
                        m => m("Failed to stop the watcher. {0} (watcherStatus: {1})", e.Message, watcherStatus));
                }
            }
        }
    }
}
