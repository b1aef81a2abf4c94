/*
 * Declares the client settings contract. It extends the display unit settings with feature
 * switches, telemetry timeout and filtering, a supervisor PIN, display brightness and idle
 * behavior, and a collection of per-sensor display configurations typed by TDisplayPropertyConfig.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Models;
using System;
using System.Collections.Generic;

namespace QualaNor.Client.Shared.Interfaces
{
    public interface IBraviTraSettings<TDisplayPropertyConfig> : IDisplayUnitSettings
        where TDisplayPropertyConfig : IDisplayPropertyConfig
    {
        bool IsPinEntryEnabled { get; set; }

        bool IsLogScaleEnabled { get; set; }

        bool IsSparklineEnabled { get; set; }

        bool IsShowUserNameEnabled { get; set; }

        bool IsEpdBeepEnabled { get; set; }

        bool IsTelemetryForwardingEnabled { get; set; }

        bool IsDemoModeEnabled { get; set; }

        bool IsLightControlEnabled { get; set; }
        bool PlaySoundOnAlarm { get; set; }

        bool IsInstrumentCreationDuringIssueEnabled { get; set; }

        bool IsTaskCreationDuringIssueEnabled { get; set; }

        bool IsAnonymousIssueEnabled { get; set; }

        bool IsAllowMultipleIssueEnabled { get; set; }

        bool IsIssueForGeneralUseEnabled { get; set; }
        bool IsUserEntryRequiredOnReturn { get; set; }
        bool IsUserDOBRequired { get; set; }

        bool IsClientUserCreationEnabled { get; set; }

        /// <summary>
        /// Nullable so that an unset timeout can be told apart from a zero duration.
        /// </summary>
        TimeSpan? TelemetryTimeout { get; set; }

        string SupervisorPin { get; set;}

        /// <summary>
        /// The type parameter lets an implementation expose its own config class while still
        /// meeting IDisplayPropertyConfig.
        /// </summary>
        IReadOnlyCollection<TDisplayPropertyConfig> DisplayProperties { get; set; }
        bool IsBrightnessControlEnabled { get; set; }
        int DisplayBrightnessPercent { get; set; }
        int DisplayIdleBrightnessPercent { get; set; }
        TimeSpan? DisplayIdleTimeout { get; set; }

        /// <summary>
        /// Takes a TelemetryFilterMode value; None is the same value as Disabled.
        /// </summary>
        TelemetryFilterMode TelemetryFilterMode { get; set; }

        int TelemetrySignalStrengthFilter { get; set; }
        bool IsExactMatchSearchingEnabled { get; set; }
    }
}
