/*
 * Queues work on the UI thread and logs any exception it raises instead of rethrowing it.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using Xamarin.Forms;

namespace BraviTra.Helpers
{
    public static class DeviceHelper
    {
        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger(typeof(DeviceHelper));

        public static void TryInvokeOnMainThread(Action action)
        {
            // BeginInvokeOnMainThread returns before the action runs. A null action is skipped,
            // and exceptions are caught inside the queued delegate so they never reach the main
            // thread loop.
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action?.Invoke();
                }
                catch (Exception e)
                {
                    log.Error($"An error occurred when executing an action on the main thread.", e);
                }
            });
        }

    }
}
