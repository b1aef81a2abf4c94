/*
 * Holds the active brightness, the dimmed idle brightness and the idle delay read by
 * DisplayBrightnessService, raising change notifications through SetProperty.
 */
using System;
using Sylenix.CS.Models;

namespace BraviTra.Core.Services
{
    public class DisplayBrightnessSettings : NotifyPropertyChanged
    {
        private int displayBrightnessPercent;
        private int idleBrightnessPercent;
        private TimeSpan? idleTimeout;

        public int DisplayBrightnessPercent
        {
            get { return displayBrightnessPercent; }
            set { SetProperty(ref displayBrightnessPercent, value); }
        }

        public int IdleBrightnessPercent
        {
            get { return idleBrightnessPercent; }
            set { SetProperty(ref idleBrightnessPercent, value); }
        }

        /// <summary>
        /// A null timeout means no idle timer is started, so the display is never dimmed.
        /// </summary>
        public TimeSpan? IdleTimeout
        {
            get { return idleTimeout; }
            set { SetProperty(ref idleTimeout, value); }
        }
    }
}
