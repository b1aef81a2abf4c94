/*
 * Dims the display after a period of user inactivity and restores it on activity; platform
 * subclasses supply the actual brightness read and write. Brightness control counts as enabled
 * only when the subclass reports support and settings are non-null. UpdateSettings stores or
 * clears settings and subscribes to UserActivityService.UserActivity. StartMonitoringUserIdle
 * creates a SlidingTask that calls SetBrightnessLow after IdleTimeout, and each activity event
 * goes through OnUserActivity to reset that task and raise brightness again.
 */
using System;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace BraviTra.Core.Services
{
    public abstract class DisplayBrightnessService : IDisposable
    {
        /// <summary>
        /// The idle timer; it is non-null exactly while idle monitoring is on, which is what
        /// isMonitoringUserIdle reads.
        /// </summary>
        private SlidingTask dimmerSlidingTask;
        private readonly ILogger log = LogHelper.GetLogger<DisplayBrightnessService>();

        protected DisplayBrightnessSettings settings;

        /// <summary>
        /// Null settings switch control off even on a supported platform.
        /// </summary>
        protected bool isBrightnessControlEnabled => IsBrightnessControlSupported && (settings != null);
        protected bool isMonitoringUserIdle => dimmerSlidingTask != null;

        public virtual bool IsBrightnessControlSupported => false;

        public DisplayBrightnessService(UserActivityService userActivityService)
        {
            UserActivityService = userActivityService;

            // IsBrightnessControlSupported is virtual and read from the base constructor, so a
            // subclass override runs before the subclass constructor body and must not rely on
            // fields set there.
            if (IsBrightnessControlSupported)
            {
                ConfigurePlatformUserMonitoring();
            }
        }

        public virtual void Dispose()
        {
            if (IsBrightnessControlSupported)
            {
                DisableBrightnessControl();
            }
        }

        public UserActivityService UserActivityService { get; }

        public void UpdateSettings(bool isBrightnessControlEnabled, DisplayBrightnessSettings settings)
        {
            this.settings = isBrightnessControlEnabled ? settings : null;

            if (IsBrightnessControlSupported)
            {
                if (this.isBrightnessControlEnabled)
                {
                    // Removing before adding keeps a single subscription when UpdateSettings is
                    // called repeatedly or after the constructor has already subscribed.
                    UserActivityService.UserActivity -= HandleUserActivityService;
                    UserActivityService.UserActivity += HandleUserActivityService;

                    // A running timer is rebuilt so the new IdleTimeout and brightness values take
                    // effect; otherwise the display is just raised to the active level.
                    if (isMonitoringUserIdle)
                    {
                        StartMonitoringUserIdle();
                    }
                    else
                    {
                        SetBrightnessHigh();
                    }
                }
                else
                {
                    DisableBrightnessControl();
                }
            }
        }

        public void StartMonitoringUserIdle()
        {
            if (isBrightnessControlEnabled)
            {
                // Disposes any previous timer first so only one timer is ever live.
                StopMonitoringUserIdle();
                SetBrightnessHigh();

                // Without an IdleTimeout no timer is created and the display stays at the active
                // level.
                if (settings?.IdleTimeout.HasValue == true)
                {
                    log.Info(m => m("Starting monitoring for user idle."));

                    dimmerSlidingTask = new SlidingTask(() =>
                    {
                        try
                        {
                            // Re-checked inside the callback because StopMonitoringUserIdle nulls
                            // the field, so a callback arriving after a stop does not dim.
                            if (isMonitoringUserIdle)
                            {
                                log.Info(m => m("User is idle. Dimming display"));
                                SetBrightnessLow();
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(m => m("Unable to set display brightness low"), ex);
                        }
                    }, settings.IdleTimeout.Value);

                    // Treats the start as a user activity: resets the new timer and raises
                    // brightness.
                    OnUserActivity();
                }
            }
        }

        public void StopMonitoringUserIdle()
        {
            if (isMonitoringUserIdle)
            {
                log.Info(m => m("Stopped monitoring for user idle."));

                dimmerSlidingTask?.Dispose();
                dimmerSlidingTask = null;
            }
        }

        public void OnUserActivity()
        {
            dimmerSlidingTask?.Reset();

            // Brightness is raised only while monitoring, so activity with no idle timer leaves
            // the display unchanged.
            if (isMonitoringUserIdle)
            {
                SetBrightnessHigh();
            }
        }

        public void SetBrightnessHigh()
        {
            // Skips the write when the display already shows the target level, so frequent
            // activity events do not rewrite brightness each time.
            if ((isBrightnessControlEnabled) && (GetDisplayBrightness() != settings.DisplayBrightnessPercent))
            {
                log.Debug(m => m("Setting display to {0}%", settings.DisplayBrightnessPercent));
                SetDisplayBrightness(settings.DisplayBrightnessPercent);
            }
        }

        public void SetBrightnessLow()
        {
            // Dims only when the idle level is below the active level; with
            // DisplayBrightnessPercent 80 and IdleBrightnessPercent 90 the display stays at 80.
            if (isBrightnessControlEnabled && (settings.IdleBrightnessPercent < settings.DisplayBrightnessPercent) &&
                (GetDisplayBrightness() != settings.IdleBrightnessPercent))
            {
                log.Debug(m => m("Setting display to {0}%", settings.IdleBrightnessPercent));
                SetDisplayBrightness(settings.IdleBrightnessPercent);
            }
        }

        public abstract void SetDisplayBrightness(int brightnessPercent);

        public abstract int GetDisplayBrightness();

        /// <summary>
        /// Only removes the activity handler; the idle timer and current brightness are left as
        /// they are.
        /// </summary>
        public virtual void DisableBrightnessControl()
        {
            if (IsBrightnessControlSupported)
            {
                UserActivityService.UserActivity -= HandleUserActivityService;
            }
        }

        protected virtual void ConfigurePlatformUserMonitoring()
        {
            if (IsBrightnessControlSupported)
            {
                UserActivityService.UserActivity += HandleUserActivityService;
            }
        }

        private void HandleUserActivityService(object sender, EventArgs e)
        {
            OnUserActivity();
        }
    }
}
