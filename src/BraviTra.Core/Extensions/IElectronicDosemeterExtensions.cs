/*
 * Wraps IElectronicDosemeter calls with the terminal's global rules: Settings.Instance modes gate
 * which operations may run, ActivitySettings supplies per-activity sensor settings, and AppState
 * supplies the zone access code. Issue and Return filter the dosemeter's warnings into localized
 * IssueReturnResponse entries. Transfer and ClearDose build default settings objects from the
 * sensor type. AlarmUpdate sends only the dose alarm configuration.
 */
namespace BraviTra.Core.Extensions
{
    using Sylenix.ElectronicDosemeter;
    using Microsoft.Extensions.Logging;
    using Newtonsoft.Json;
    using BraviTra.Core.ViewModels.Server;
    using BraviTra.Reader;
    using QualaNor.Client.Shared.Interfaces;
    using QualaNor.SensorTypes;
    using QualaNor.SensorTypes.Epd.Abstractions;
    using System;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    public static class IElectronicDosemeterExtensions
    {
        /// <summary>
        /// Looks the logger up again on every access rather than caching it.
        /// </summary>
        private static ILogger log
        {
            get
            {
                return Sylenix.Logging.LogHelper.GetLogger<IElectronicDosemeter>();
            }
        }

        /// <summary>
        /// Refuses to run in ReturnOnly mode and requires non-null settings for the activity. It
        /// logs, but does not block, settings that have zero thresholds, then issues with fallback
        /// user values and the zone access code.
        /// </summary>
        public static async Task<IssueReturnResponse> Issue( this IElectronicDosemeter epd, Sensor sensor, User user,
            Activity activity, CancellationToken token )
        {
            if( Settings.Instance.IssueReturnMode == IssueReturnMode.ReturnOnly )
            {
                throw new InvalidOperationException(BraviTra.Core.Resources.LocalizedText.WizardViewModel_IssueOnReturnOnlyError);
            }

            // Throws NullReferenceException rather than issuing without thresholds.
            var settings = ActivitySettings.GetSensorSettings(activity) ??
                throw new NullReferenceException("Sensor settings cannot be null.");

            // Reflects over the public properties of the settings' runtime type. Only properties
            // typed exactly as double are checked, and any one equal to 0.0 triggers the warning.
            bool hasZeroDose = settings.GetType().GetProperties()
                .Where(m => m.PropertyType == typeof(double))
                .Select(m => m.GetValue(settings))
                .Cast<double>()
                .Any(m => m == 0.0);
            if( hasZeroDose )
            {
                log.Warn(m => m("Issuing {0} to {1} for {2} with settings that contain some zero value thresholds. ({3})", sensor, user, activity, JsonConvert.SerializeObject(settings)));
            }

            // The access code is null when no zone is set in AppState.
            var controlledAccessCode = AppState.Instance.Zone?.ControlledAreaAccessCode;
            var unit = Settings.Instance.GetDoseRateDisplayUnit();

            // A blank user number is sent as "0" and a blank full name as "-". This also applies
            // when there is no user at all.
            var result = await epd.Issue
            (
                string.IsNullOrWhiteSpace(user?.UserNumber) ? "0" : user?.UserNumber,
                string.IsNullOrWhiteSpace(user?.FullName) ? "-" : user?.FullName,
                activity.ActivityCode,
                settings,
                token,
                controlledAccessCode,
                unit
            )
                .ConfigureAwait( false );
            var response = new IssueReturnResponse
            {
                IssueReturnWarnings = result.Warnings.Select(item =>
                {

                    // A warning survives only if its source is "TelemetryEnable" and the settings
                    // are BaseEpdSettings with telemetry on. In that case it is paired with the
                    // localized issue text. Every other warning becomes null and is filtered out
                    // below.
                    if( item.Source == "TelemetryEnable" )
                    {
                        if( settings is BaseEpdSettings baseEpdSettings && baseEpdSettings.IsTelemetryEnabled )
                        {
                            var message = item.Message;
                            return new BraviTra.Reader.EpdIssueReturnWarning(BraviTra.Core.Resources.LocalizedText.WizardViewModel_TelemetryEnable_WarningMessage_Issue, message);
                        }
                        else
                        {
                            return null;
                        }
                    }

                    return null;
                })
                .Where(m => m != null)
                .ToList()
            };

            return response;
        }

        /// <summary>
        /// Refuses to run in IssueOnly mode. Activity is optional here, and its settings are used
        /// only to decide which returned warnings are kept.
        /// </summary>
        public static async Task<IssueReturnResponse> Return( this IElectronicDosemeter epd, string serialNo,
            Activity activity, CancellationToken token )
        {
            if( Settings.Instance.IssueReturnMode == IssueReturnMode.IssueOnly )
            {
                throw new InvalidOperationException(BraviTra.Core.Resources.LocalizedText.WizardViewModel_ReturnOnIssueOnlyError);
            }

            SensorSettings settings = null;
            // With a null activity the settings stay null, so the telemetry check below fails and
            // every warning is dropped.
            if( activity != null )
            {
                settings = ActivitySettings.GetSensorSettings(activity) ??
                    throw new NullReferenceException("Sensor settings cannot be null.");
            }

            var result = await epd.Return( token );
            var response = new IssueReturnResponse
            {
                IssueReturnWarnings = result.Warnings.Select(item =>
                {
                    // Same filtering as in Issue, but paired with the localized return text.
                    if( item.Source == "TelemetryEnable" )
                    {
                        if( settings is BaseEpdSettings baseEpdSettings && baseEpdSettings.IsTelemetryEnabled )
                        {
                            var message = item.Message;
                            return new BraviTra.Reader.EpdIssueReturnWarning(BraviTra.Core.Resources.LocalizedText.WizardViewModel_TelemetryEnable_WarningMessage_Return, message);
                        }
                        else
                        {
                            return null;
                        }
                    }

                    return null;
                })
                .Where(m => m != null)
                .ToList()
            };

            return response;
        }

        /// <summary>
        /// Builds a fresh default settings instance of the sensor type's settings class. Only
        /// IsTelemetryEnabled is set from the caller, and it is passed with setThresholds false.
        /// </summary>
        public static Task Transfer( this IElectronicDosemeter epd, Sensor sensor,
            bool isTelemetryEnabled, CancellationToken token )
        {
            if( !sensor.SensorType.HasSettings )
            {
                throw new InvalidOperationException("Sensor type must have settings.");
            }

            // The cast yields null when the settings class does not derive from BaseEpdSettings,
            // which leads to the exception below.
            var settings = Activator.CreateInstance(sensor.SensorType.SettingsType) as BaseEpdSettings;
            if( settings == null )
            {
                throw new InvalidOperationException("Sensor settings must be of type BaseEpdSettings.");
            }

            settings.IsTelemetryEnabled = isTelemetryEnabled;

            return epd.Transfer( settings, token, setThresholds: false );
        }

        /// <summary>
        /// Clears stored annual and cumulative dose shared between alarms and SLM on the EPD.
        /// </summary>
        public static async Task<bool> ClearDose( this IElectronicDosemeter epd, CancellationToken token )
        {
            // Stays false unless Configure reports success. Any exception, including cancellation,
            // is logged and also yields false.
            var result = false;
            try
            {
                // A default settings instance for the connected sensor type, sent alongside the
                // ClearDose option.
                var bareSettings = (SensorSettings)Activator.CreateInstance(epd.ConnectionInfo.SensorType.SettingsType);
                var options = ConfigureOptions.ClearDose;
                var response = await epd.Configure( options, clock: null, settings: bareSettings, token: token )
                    .ConfigureAwait( false );
                result = response.Successful;
            }
            catch( Exception e )
            {
                log.Error(m => m("Unable to clear dose on {0}.", epd.DisplayName), e);
            }

            return result;
        }

        /// <summary>
        /// Updates the alarm settings but not dose on the EPD.
        /// </summary>
        public static async Task<EpdIssueReturnResponse> AlarmUpdate( this IElectronicDosemeter epd, Activity activity,
            CancellationToken cancellationToken )
        {
            // Only allowed in AlarmUpdate terminal mode, and the activity must be present.
            if( Settings.Instance.TerminalMode != TerminalMode.AlarmUpdate )
            {
                throw new InvalidOperationException("Cannot update alarms unless in Alarm Update terminal mode.");
            }

            if( activity == null )
            {
                throw new ArgumentNullException(nameof(activity), "Activity cannot be null for alarm update.");
            }

            // Unlike Issue, the settings are not checked for null before being passed to
            // Configure.
            var settings = ActivitySettings.GetSensorSettings(activity);

            var options = ConfigureOptions.UpdateDoseAlarms;

            var response = await epd.Configure( options, clock: null, settings: settings, token: cancellationToken )
                .ConfigureAwait( false );
            return response;
        }
    }
}
