/*
 * Backs one monitored-sensor row: it turns the latest Measurement into up to four display values,
 * whose properties are chosen per sensor type by Settings, and derives an alarm State from
 * thresholds. It also tracks idle, enabled and telemetry-timeout flags. Subclasses must call Init
 * to wire the change handlers, start the sliding tasks and start a 1.5-second timer that appends
 * the current measurement to MeasurementHistory; Dispose undoes this wiring. Setting
 * CurrentMeasurement drives most of the flow: it clears the idle and timeout flags, resets their
 * sliding tasks, merges wearer thresholds and recomputes every display value. While a session
 * runs, dose values are shown relative to a snapshot taken when the session started.
 */
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Tasks;
using Sylenix.Extensions;
using Sylenix.Logging;
using Sylenix.CS.EventArguments;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using BraviTra.Core.Classes;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.SignalR;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Telemetry.RssiAveraging;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Models;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Units;
using System.Runtime.CompilerServices;
using System.Timers;

namespace BraviTra.Core.ViewModels.Abstractions
{
    public abstract class MonitoringRowViewModel : NotifyPropertyChanged, IDisposable
    {
        private static ILogger log => LogHelper.GetLogger<MonitoringRowViewModel>();

        /// <summary>
        /// Issue time of the row; OnTelemetryTimeoutChanged measures elapsed time from it when no
        /// measurement has arrived yet, or when it is more recent than the last measurement.
        /// </summary>
        protected readonly DateTimeOffset dateIssued;

        /// <summary>
        /// Filled by measurementTimer every SPARKLINE_UPDATE_RATE milliseconds, not on each new
        /// measurement, so its spacing is set by the timer.
        /// </summary>
        public MeasurementHistory MeasurementHistory { get; } = new();

        private Activity? activity;
        private Sensor? sensor;
        private User? user;
        private IEpdResult? issueResult;
        private double minimum = 0.1;
        private ThresholdViewModel? threshold;

        private PropertyValue? primaryValue;
        private PropertyValue? secondaryValue;
        private PropertyValue? tertiaryValue;
        private PropertyValue? quaternaryValue;

        private Measurement? currentMeasurement;
        /// <summary>
        /// Private copy of the stored session start measurement; GetPropertyValue subtracts its
        /// dose values from the live ones.
        /// </summary>
        private Measurement? currentSessionMeasurement;
        private bool isSessionRunning;
        /// <summary>
        /// Created in Init, so it is unset until a subclass calls Init.
        /// </summary>
        private System.Timers.Timer measurementTimer;

        private bool isIdle = true;
        private bool isEnabled = true;
        private bool hasTelemetryTimedOut;

        /// <summary>
        /// Its action marks the row idle; it is recreated whenever the sensor's IdleTimeout changes
        /// and reset on every new measurement.
        /// </summary>
        private SlidingTask? isIdleSlidingTask;
        /// <summary>
        /// Its action sets HasTelemetryTimedOut; it is recreated when Settings.TelemetryTimeout
        /// changes and reset on every new measurement.
        /// </summary>
        private SlidingTask? hasTelemetryTimedOutSlidingTask;

        private MeasurementPropertyInfo? primaryDisplayProperty;
        private MeasurandDisplayConfig? primaryMeasurandDisplayConfig;
        private MeasurandDisplayConfig? secondaryMeasurandDisplayConfig;
        private MeasurandDisplayConfig? tertiaryMeasurandDisplayConfig;
        private MeasurandDisplayConfig? quaternaryMeasurandDisplayConfig;
        private MeasurandDisplayMode primaryDisplayMode;
        private MeasurandDisplayMode secondaryDisplayMode;
        private MeasurandDisplayMode tertiaryDisplayMode;
        private MeasurandDisplayMode quaternaryDisplayMode;
        private bool isSensorReferenceLoaded;

        private const MeasurandDisplayMode DEFAULT_MEASURAND_DISPLAY_MODE = default;
        /// <summary>
        /// Milliseconds, because it is assigned to System.Timers.Timer.Interval.
        /// </summary>
        private const int SPARKLINE_UPDATE_RATE = 1500;
        /// <summary>
        /// A live dose may fall this far below the session snapshot before GetPropertyValue treats
        /// the drop as a fault and restarts the session.
        /// </summary>
        private const double ACCUMULATED_DOSE_RESET_TOLERANCE = 0.5;

        private MeasurementPropertyInfo? secondaryDisplayProperty;
        private MeasurementPropertyInfo? tertiaryDisplayProperty;
        private MeasurementPropertyInfo? quaternaryDisplayProperty;

        public Activity? Activity
        {
            get => activity;
            set => SetProperty(ref activity, value);
        }

        /// <summary>
        /// Nothing in this class reads it; subclasses copy its Activity, User and IssueResult into
        /// the row through the OnRecord…Changed helpers.
        /// </summary>
        private IssueReturnRecord record;
        public IssueReturnRecord Record { get => record;
            set => SetProperty(ref record, value); }

        public Sensor? Sensor
        {
            get => sensor;
            protected set => SetProperty(ref sensor, value);
        }

        public User? User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        /// <summary>
        /// Prefers the issued user's full name. Falls back to the wearer name that the measurement
        /// carries when the user is missing or the name is blank. SendPropertyChanged re-raises
        /// this for CurrentMeasurement and User changes.
        /// </summary>
        public string? DisplayWearerName
        {
            get
            {
                var wearerName = User?.FullName;

                if (string.IsNullOrWhiteSpace(wearerName) && CurrentMeasurement is IMeasurementWithWearerData measurementWithWearerData)
                {
                    wearerName = measurementWithWearerData.WearerName;
                }

                return wearerName;
            }
        }

        public IEpdResult? IssueResult
        {
            get => issueResult;
            protected set => SetProperty(ref issueResult, value);
        }

        public double Minimum
        {
            get => minimum;
            set => SetProperty(ref minimum, value);
        }

        public MeasurementPropertyInfo? PrimaryDisplayProperty
        {
            get => primaryDisplayProperty;
            private set => SetProperty(ref primaryDisplayProperty, value);
        }

        public MeasurandDisplayConfig? PrimaryMeasurandDisplayConfig
        {
            get => primaryMeasurandDisplayConfig;
            private set => SetProperty(ref primaryMeasurandDisplayConfig, value);
        }

        public MeasurandDisplayConfig? SecondaryMeasurandDisplayConfig
        {
            get => secondaryMeasurandDisplayConfig;
            private set => SetProperty(ref secondaryMeasurandDisplayConfig, value);
        }

        public MeasurementPropertyInfo? SecondaryDisplayProperty
        {
            get => secondaryDisplayProperty;
            private set => SetProperty(ref secondaryDisplayProperty, value);
        }

        public MeasurandDisplayConfig? TertiaryMeasurandDisplayConfig
        {
            get => tertiaryMeasurandDisplayConfig;
            private set => SetProperty(ref tertiaryMeasurandDisplayConfig, value);
        }

        public MeasurementPropertyInfo? TertiaryDisplayProperty
        {
            get => tertiaryDisplayProperty;
            private set => SetProperty(ref tertiaryDisplayProperty, value);
        }

        public MeasurandDisplayConfig? QuaternaryMeasurandDisplayConfig
        {
            get => quaternaryMeasurandDisplayConfig;
            private set => SetProperty(ref quaternaryMeasurandDisplayConfig, value);
        }

        public MeasurementPropertyInfo? QuaternaryDisplayProperty
        {
            get => quaternaryDisplayProperty;
            private set => SetProperty(ref quaternaryDisplayProperty, value);
        }

        public ThresholdViewModel? Threshold
        {
            get => threshold;
            set => SetProperty(ref threshold, value);
        }

        /// <summary>
        /// Upper bound for the bar scale. With a linear scale it is 2.5 times the alarm level, so
        /// alarm 4 gives 10, and 1000 when no threshold is set. With log scale it is fixed at
        /// 100000000. It is re-raised when Threshold or Settings.IsLogScaleEnabled changes.
        /// </summary>
        public double Maximum
        {
            get
            {
                if (!Settings.Instance.IsLogScaleEnabled)
                {
                    if (Threshold is null)
                    {
                        return 1000;
                    }
                    return Threshold.Alarm * 2.5;
                }
                return 100000000;
            }
        }

        public PropertyValue? PrimaryValue
        {
            get => primaryValue;
            set => SetProperty(ref primaryValue, value);
        }

        public PropertyValue? SecondaryValue
        {
            get => secondaryValue;
            set => SetProperty(ref secondaryValue, value);
        }

        public PropertyValue? TertiaryValue
        {
            get => tertiaryValue;
            set => SetProperty(ref tertiaryValue, value);
        }

        public PropertyValue? QuaternaryValue
        {
            get => quaternaryValue;
            set => SetProperty(ref quaternaryValue, value);
        }

        public Measurement? CurrentMeasurement
        {
            get => currentMeasurement;
            set => SetProperty(ref currentMeasurement, value);
        }

        public Measurement? CurrentSessionMeasurement
        {
            get => currentSessionMeasurement;
            set => SetProperty(ref currentSessionMeasurement, value);
        }

        public bool IsSessionRunning
        {
            get => isSessionRunning;
            set => SetProperty(ref isSessionRunning, value);
        }

        public bool IsIdle
        {
            get => isIdle;
            set => SetProperty(ref isIdle, value);
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set => SetProperty(ref isEnabled, value);
        }

        public bool IsIdleOrDisabled => IsIdle || !IsEnabled;

        public bool HasTelemetryTimedOut
        {
            get => hasTelemetryTimedOut;
            set => SetProperty(ref hasTelemetryTimedOut, value);
        }

        public bool IsSensorReferenceLoaded
        {
            get { return isSensorReferenceLoaded; }
            set { SetProperty(ref isSensorReferenceLoaded, value); }
        }

        /// <summary>
        /// Bounds are lower-inclusive. With warning 2 and alarm 5, a value of 1.9 is NonAlarm, 3 is
        /// Warning and 5 is Alarm. The state is Unknown until both a primary value and a threshold
        /// exist.
        /// </summary>
        public AlarmState State
        {
            get
            {
                if (PrimaryValue is null || Threshold is null)
                {
                    return AlarmState.Unknown;
                }
                else if (PrimaryValue.Value < Threshold.Warning)
                {
                    return AlarmState.NonAlarm;
                }
                else if (PrimaryValue.Value < Threshold.Alarm)
                {
                    return AlarmState.Warning;
                }
                else
                {
                    return AlarmState.Alarm;
                }
            }
        }

        protected MonitoringRowViewModel(DateTimeOffset dateIssued)
        {
            this.dateIssued = dateIssued;
        }

        /// <summary>
        /// Implemented by subclasses to hook the row to its data source; Init is protected so they
        /// can call it from here or from their constructor.
        /// </summary>
        public abstract void Load(CollectionChangedClient collectionChangedClient);
        public abstract void Unload();

        /// <summary>
        /// OnTelemetryTimeoutChanged runs before the handlers are attached, so the first timeout
        /// state and its sliding task exist from the start. The IsSessionRunning and
        /// CurrentSessionMeasurement hooks make starting, resetting and stopping a session
        /// recompute all four values immediately.
        /// </summary>
        protected void Init()
        {
            Settings.Instance.PropertyChanged +=
                OnSettingsChanged;

            OnTelemetryTimeoutChanged();

            AttachPropertyChanging<MonitoringRowViewModel>(m => m.Activity, OnActivityChanging);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.Activity, OnActivityChanged, true);
            AttachPropertyChanging<MonitoringRowViewModel>(m => m.Sensor, OnSensorChanging);
            AttachPropertyChanging<MonitoringRowViewModel>(m => m.IssueResult, OnIssueResultChanging);
            AttachPropertyChanging<MonitoringRowViewModel>(m => m.User, OnUserChanging);

            AttachPropertyChanged<MonitoringRowViewModel>(m => m.Sensor, OnSensorChanged, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.IsIdle, OnIsIdleChanged, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.CurrentMeasurement, OnCurrentMeasurementChanged, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.PrimaryDisplayProperty, UpdatePrimaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.SecondaryDisplayProperty, UpdateSecondaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.TertiaryDisplayProperty, UpdateTertiaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.QuaternaryDisplayProperty, UpdateQuaternaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.PrimaryDisplayProperty, SetThresholds, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.IsSessionRunning, UpdatePrimaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.IsSessionRunning, UpdateSecondaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.IsSessionRunning, UpdateTertiaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.IsSessionRunning, UpdateQuaternaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.CurrentSessionMeasurement, UpdatePrimaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.CurrentSessionMeasurement, UpdateSecondaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.CurrentSessionMeasurement, UpdateTertiaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.CurrentSessionMeasurement, UpdateQuaternaryDisplayValue, true);
            AttachPropertyChanged<MonitoringRowViewModel>(m => m.HasTelemetryTimedOut, OnHasTelemetryTimedOutChanged, true);

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so
            // OnUpdateMeasurementHistory runs off the thread that sets CurrentMeasurement.
            measurementTimer = new System.Timers.Timer();
            measurementTimer.Elapsed += OnUpdateMeasurementHistory;
            measurementTimer.Interval = SPARKLINE_UPDATE_RATE;
            measurementTimer.Start();
        }

        /// <summary>
        /// Unhooks the property handlers, the Settings subscription, the sliding tasks and the
        /// history timer; derived classes overriding this should call the base.
        /// </summary>
        public virtual void Dispose()
        {

            DetachPropertyChanged<MonitoringRowViewModel>(m => m.HasTelemetryTimedOut,
                OnHasTelemetryTimedOutChanged,
                true);

            DetachPropertyChanged<MonitoringRowViewModel>(m => m.PrimaryDisplayProperty, SetThresholds, true);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.QuaternaryDisplayProperty, UpdateQuaternaryDisplayValue, false);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.TertiaryDisplayProperty, UpdateTertiaryDisplayValue, false);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.SecondaryDisplayProperty, UpdateSecondaryDisplayValue, false);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.PrimaryDisplayProperty, UpdatePrimaryDisplayValue, false);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.CurrentMeasurement, OnCurrentMeasurementChanged, false);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.IsIdle, OnIsIdleChanged, false);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.Sensor, OnSensorChanged,
                true);

            DetachPropertyChanging<MonitoringRowViewModel>(m => m.User, OnUserChanging);
            DetachPropertyChanging<MonitoringRowViewModel>(m => m.Sensor, OnSensorChanging);
            DetachPropertyChanged<MonitoringRowViewModel>(m => m.Activity, OnActivityChanged, true);
            DetachPropertyChanging<MonitoringRowViewModel>(m => m.Activity, OnActivityChanging);
            DetachPropertyChanging<MonitoringRowViewModel>(m => m.IssueResult, OnIssueResultChanging);

            Settings.Instance.PropertyChanged -=
                OnSettingsChanged;

            isIdleSlidingTask?.Dispose();
            hasTelemetryTimedOutSlidingTask?.Dispose();

            measurementTimer.Dispose();
        }

        /// <summary>
        /// ResetSession runs before the flag is raised, so when IsSessionRunning triggers the value
        /// updates, the snapshot they subtract is already in place.
        /// </summary>
        public void StartSession()
        {
            ResetSession();
            IsSessionRunning = true;
        }

        /// <summary>
        /// Gets the stored baseline for this row from ProximitySessionManager, adding one if none
        /// exists. The runtime type is passed to the deserializer so that a derived measurement
        /// type, with its extra fields, is kept in the copy. Assigning CurrentSessionMeasurement
        /// triggers the four display updates.
        /// </summary>
        public void ResetSession()
        {
            var measurement = ProximitySessionManager.AddOrGetStoredMeasurementForRow(this);

            // Round-trip to ensure we DON'T share a reference and can clear it freely later
            var type = measurement.GetType();
            var json = JsonConvert.SerializeObject(measurement);
            CurrentSessionMeasurement = (Measurement)JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>
        /// Clearing the flag and the snapshot each trigger the display updates, and
        /// GetPropertyValue then falls back to absolute live values.
        /// </summary>
        public void StopSession()
        {
            IsSessionRunning = false;
            CurrentSessionMeasurement = null;
        }

        /// <summary>
        /// Going through the Activity setter fires OnActivityChanging and OnActivityChanged, which
        /// move the SensorSettings subscription.
        /// </summary>
        protected void OnRecordActivityChanged(IssueReturnRecord issueReturnRecord)
        {
            Activity = issueReturnRecord.Activity;
        }

        protected void OnRecordUserChanged(IssueReturnRecord issueReturnRecord)
        {
            User = issueReturnRecord.User;
            // Raised explicitly as well because the wearer name depends on the new user even when
            // the setter sees no change.
            SendPropertyChanged(nameof(DisplayWearerName));
        }

        protected void OnRecordIssueResultChanged(IssueReturnRecord issueReturnRecord)
        {
            IssueResult = issueReturnRecord.IssueResult;
        }

        /// <summary>
        /// Adds a measurement to the history.
        /// </summary>
        private void OnUpdateMeasurementHistory(object? source, ElapsedEventArgs e)
        {
            try
            {
                MeasurementHistory.AddMeasurement(CurrentMeasurement);
            } 
            catch (Exception ex)
            {
                log.Error(m => m("Unable to update measurement history"), ex);
            }
        }


        /// <summary>
        /// Chains notifications for computed properties that have no setter of their own. The
        /// recursive calls pass names that match none of the conditions, so the recursion stops
        /// after one level.
        /// </summary>
        protected override void SendPropertyChanged(
            [CallerMemberName] string propertyName = "")
        {
            base.SendPropertyChanged(propertyName);

            if (propertyName == nameof(PrimaryValue)
                || propertyName == nameof(Threshold))
            {
                SendPropertyChanged(nameof(State));
            }

            if (propertyName == nameof(Threshold))
            {
                SendPropertyChanged(nameof(Maximum));
            }

            if (propertyName == nameof(IsIdle)
                || propertyName == nameof(IsEnabled))
            {
                SendPropertyChanged(nameof(IsIdleOrDisabled));
            }

            if (propertyName == nameof(CurrentMeasurement)
                || propertyName == nameof(User))
            {
                SendPropertyChanged(nameof(DisplayWearerName));
            }
        }

        /// <summary>
        /// Reacts only to the three settings that affect this row; a display property change
        /// re-reads the per-sensor-type layout.
        /// </summary>
        private void OnSettingsChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Settings.IsLogScaleEnabled))
            {
                SendPropertyChanged(nameof(Maximum));
            }
            if (e.PropertyName == nameof(Settings.TelemetryTimeout))
            {
                OnTelemetryTimeoutChanged();
            }
            if (e.PropertyName == nameof(Settings.DisplayProperties))
            {
                OnDisplayPropertiesChanged();
            }
        }

        /// <summary>
        /// Moves the IdleTimeout and IsEnabled subscriptions from the old sensor to the new one, so
        /// only the current sensor drives the idle task and IsEnabled.
        /// </summary>
        protected virtual void OnSensorChanging(object? sender, PropertyChangingEventArgs args)
        {
            log.Debug(m => m("The sensor is changing from '{0}' to '{1}'.", args.OldValue, args.NewValue));

            if (args.OldValue is not null)
            {
                var oldValue = (Sensor)args.OldValue;
                oldValue.DetachPropertyChanged<Sensor>(m => m.IdleTimeout, OnIdleTimeoutChanged, true);
                oldValue.DetachPropertyChanged<Sensor>(m => m.IsEnabled, OnIsEnabledChanged, true);
            }

            if (args.NewValue is not null)
            {
                var newValue = (Sensor)args.NewValue;
                newValue.AttachPropertyChanged<Sensor>(m => m.IdleTimeout, OnIdleTimeoutChanged, true);
                newValue.AttachPropertyChanged<Sensor>(m => m.IsEnabled, OnIsEnabledChanged, true);
            }
        }

        /// <summary>
        /// Keeps the FullName subscription on the current user only, so DisplayWearerName follows
        /// renames of that user.
        /// </summary>
        protected virtual void OnUserChanging(object? sender, PropertyChangingEventArgs args)
        {
            log.Debug(m => m("The user is changing from '{0}' to '{1}'.", args.OldValue, args.NewValue));

            if (args.OldValue is not null)
            {
                var oldValue = (User)args.OldValue;
                oldValue.DetachPropertyChanged<User>(m => m.FullName, OnUserFullNameChanged, true);
            }

            if (args.NewValue is not null)
            {
                var newValue = (User)args.NewValue;
                newValue.AttachPropertyChanged<User>(m => m.FullName, OnUserFullNameChanged, true);
            }
        }

        /// <summary>
        /// Does nothing without a sensor type, so the previous layout stays. Each assignment fires
        /// its change handler: the four display updates, plus SetThresholds for the primary
        /// property.
        /// </summary>
        private void SetDisplayProperties()
        {
            if (Sensor?.SensorType != null)
            {
                DisplayPropertyConfig displayConfig = Settings.Instance.GetDisplayPropertyConfig(Sensor.SensorType);
                log.Debug(m => m("Setting the display properties. (sensor: {0}, displayConfig: {1})", Sensor, displayConfig));

                PrimaryDisplayProperty = displayConfig.PrimaryMeasurement;
                PrimaryMeasurandDisplayConfig = displayConfig.PrimaryMeasurandDisplayConfig;
                SecondaryDisplayProperty = displayConfig.SecondaryMeasurement;
                SecondaryMeasurandDisplayConfig = displayConfig.SecondaryMeasurandDisplayConfig;
                TertiaryDisplayProperty = displayConfig.TertiaryMeasurement;
                TertiaryMeasurandDisplayConfig = displayConfig.TertiaryMeasurandDisplayConfig;
                QuaternaryDisplayProperty = displayConfig.QuaternaryMeasurement;
                QuaternaryMeasurandDisplayConfig = displayConfig.QuaternaryMeasurandDisplayConfig;
            }
        }

        /// <summary>
        /// The old task is cleared from the field before it is disposed, so the field never holds a
        /// disposed task. A null or zero timeout leaves no idle task, and the row then becomes idle
        /// only when a new task is created.
        /// </summary>
        private void OnIdleTimeoutChanged(Sensor? sensor)
        {
            TimeSpan? idleTimeout = sensor?.IdleTimeout;

            var slidingTask = isIdleSlidingTask;
            if (slidingTask is not null)
            {
                isIdleSlidingTask = null;
                slidingTask.Dispose();
            }

            if (idleTimeout is not null && idleTimeout != TimeSpan.Zero)
            {
                isIdleSlidingTask = new SlidingTask(() =>
                {
                    try
                    {
                        IsIdle = true;
                    }
                    catch (Exception ex)
                    {
                        log.Error(m => m("Unable to set IsIdle"), ex);
                    }
                }, idleTimeout.Value);
            }
        }

        private void OnUserFullNameChanged(User? user)
        {
            SendPropertyChanged(nameof(DisplayWearerName));
        }

        /// <summary>
        /// A null timeout disables the timeout flag. A zero timeout makes the flag mirror IsIdle,
        /// which OnIsIdleChanged keeps doing later. Any other value gets a sliding task, and the
        /// flag is first computed from the most recent of issue time and last measurement.
        /// </summary>
        private void OnTelemetryTimeoutChanged()
        {
            TimeSpan? telemetryTimeout = Settings.Instance.TelemetryTimeout;
            var slidingTask = hasTelemetryTimedOutSlidingTask;
            if (slidingTask is not null)
            {
                hasTelemetryTimedOutSlidingTask = null;
                slidingTask.Dispose();
            }

            if (telemetryTimeout is null)
            {
                HasTelemetryTimedOut = false;
                return;
            }

            if (telemetryTimeout == TimeSpan.Zero)
            {
                HasTelemetryTimedOut = IsIdle;
                return;
            }

            {
                hasTelemetryTimedOutSlidingTask = new SlidingTask(() =>
                {
                    try
                    {
                        HasTelemetryTimedOut = true;
                    }
                    catch (Exception ex)
                    {
                        log.Error(m => m("Unable to set HasTelemetryTimedOut"), ex);
                    }
                }, telemetryTimeout.Value);
            }

            // Example: issued 10 min ago, last measurement 2 min ago, timeout 5 min gives min 2
            // min, so the row is not timed out and the task is reset. With no measurement the 10
            // min since issue is used, so it is timed out.
            var sinceIssued = DateTimeOffset.UtcNow - dateIssued;
            var sinceLastMeasurement = DateTime.UtcNow - CurrentMeasurement?.Timestamp;
            var min = ((sinceLastMeasurement is null) || (sinceIssued < sinceLastMeasurement)) ? sinceIssued : sinceLastMeasurement;
            HasTelemetryTimedOut = (min > telemetryTimeout);
            if (!HasTelemetryTimedOut)
            {
                hasTelemetryTimedOutSlidingTask.Reset();
            }
        }

        private void OnDisplayPropertiesChanged()
        {
            SetDisplayProperties();
        }

        private void OnSensorChanged()
        {
            SetDisplayProperties();
        }

        /// <summary>
        /// A row without a sensor counts as enabled.
        /// </summary>
        private void OnIsEnabledChanged(Sensor? sensor)
        {
            IsEnabled = sensor?.IsEnabled ?? true;
        }

        /// <summary>
        /// Only detaches here; the new activity is attached in OnActivityChanged, after the value
        /// has been stored.
        /// </summary>
        private void OnActivityChanging(object? sender, PropertyChangingEventArgs args)
        {
            if (args.OldValue is not null)
            {
                var oldValue = (Activity)args.OldValue;
                oldValue.DetachPropertyChanged<Activity>(m => m.SensorSettings, OnActivitySensorSettingsChanged, true);
            }
        }

        private void OnActivityChanged(MonitoringRowViewModel sender)
        {
            if (sender.Activity is not null)
            {
                sender.Activity.AttachPropertyChanged<Activity>(m => m.SensorSettings, OnActivitySensorSettingsChanged, true);
            }
        }

        /// <summary>
        /// Recomputes from the current activity's sensor settings.
        /// </summary>
        private void OnIssueResultChanging(object? sender, PropertyChangingEventArgs args)
        {
            SetThresholds();
        }

        private void OnActivitySensorSettingsChanged(Activity? sender)
        {
            SetThresholds();
        }

        /// <summary>
        /// Thresholds come from the activity's sensor settings for the primary display property,
        /// and a level that is not found becomes 0. Without a primary property or settings,
        /// Threshold is null and State is Unknown. UpdateThresholdsFromTelemetry may later override
        /// these.
        /// </summary>
        protected virtual void SetThresholds()
        {
            var settings = Activity?.SensorSettings;

            if (PrimaryDisplayProperty is not null && settings is not null)
            {
                var warningThreshold = settings.TryGetWarningThresholdValue(PrimaryDisplayProperty, out var wValue) ? (double)wValue : 0;
                var alarmThreshold = settings.TryGetAlarmThresholdValue(PrimaryDisplayProperty, out var aValue) ? (double)aValue : 0;

                Threshold = new ThresholdViewModel(warningThreshold, alarmThreshold);
            }
            else
            {
                Threshold = null;
            }
        }

        /// <summary>
        /// Going idle discards the averaged RSSI samples for this sensor, so a reconnect starts a
        /// fresh average.
        /// </summary>
        private void OnIsIdleChanged()
        {
            if (IsIdle && Sensor is not null)
            {
                RssiAverageDictionary.Current.GetHelper(
                        Sensor.SensorTypeId,
                        Sensor.SerialNo)
                    .ClearRssiMeasurements();
            }

            if (Settings.Instance.TelemetryTimeout == TimeSpan.Zero)
            {
                HasTelemetryTimedOut = IsIdle;
            }
        }

        /// <summary>
        /// Fires on every change of the flag; only the change back to receiving telemetry during a
        /// session restarts it.
        /// </summary>
        private void OnHasTelemetryTimedOutChanged()
        {
            if (IsSessionRunning && !HasTelemetryTimedOut)
            {
                // Something timed out while measuring. Show counts, but restart it.
                ResetSession();
            }
        }

        /// <summary>
        /// The order matters: thresholds are merged from the telemetry before the values are
        /// recomputed, so State uses both the new value and the new threshold. A null measurement
        /// leaves the previous values and flags unchanged.
        /// </summary>
        private void OnCurrentMeasurementChanged()
        {
            try
            {
                if (CurrentMeasurement is not null)
                {
                    IsIdle = false;
                    isIdleSlidingTask?.Reset();
                    HasTelemetryTimedOut = false;
                    hasTelemetryTimedOutSlidingTask?.Reset();
                    UpdateThresholdsFromTelemetry();
                    UpdatePrimaryDisplayValue();
                    UpdateSecondaryDisplayValue();
                    UpdateTertiaryDisplayValue();
                    UpdateQuaternaryDisplayValue();
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("Unable to update current measuremetn"), ex);
            }
        }

        /// <summary>
        /// Applies only when the measurement carries wearer data, the primary property is a dose
        /// rate, and at least one Hp10 threshold is present. A missing level falls back to the
        /// current threshold, then 0. For example, wearer warning 20 with no wearer alarm and an
        /// existing alarm of 100 gives (20, 100).
        /// </summary>
        private void UpdateThresholdsFromTelemetry()
        {
            if (CurrentMeasurement is IMeasurementWithWearerData wearerData
                && PrimaryDisplayProperty?.GetUnitsType() == typeof(DoseRate)
                && (wearerData.Hp10DoseRateWarningThreshold is not null
                    || wearerData.Hp10DoseRateAlarmThreshold is not null))
            {
                var warningThreshold = wearerData.Hp10DoseRateWarningThreshold ?? Threshold?.Warning ?? 0;
                var alarmThreshold = wearerData.Hp10DoseRateAlarmThreshold ?? Threshold?.Alarm ?? 0;
                Threshold = new ThresholdViewModel(warningThreshold, alarmThreshold);
            }
        }

        /// <summary>
        /// The four update methods do nothing until both a measurement and the matching display
        /// property exist, so earlier values stay displayed.
        /// </summary>
        private void UpdatePrimaryDisplayValue()
        {
            if (CurrentMeasurement is not null && PrimaryDisplayProperty is not null)
            {
                PrimaryValue = GetPropertyValue(PrimaryDisplayProperty);
            }
        }

        private void UpdateSecondaryDisplayValue()
        {
            if (CurrentMeasurement is not null && SecondaryDisplayProperty is not null)
            {
                SecondaryValue = GetPropertyValue(SecondaryDisplayProperty);
            }
        }

        private void UpdateTertiaryDisplayValue()
        {
            if (CurrentMeasurement is not null && TertiaryDisplayProperty is not null)
            {
                TertiaryValue = GetPropertyValue(TertiaryDisplayProperty);
            }
        }

        private void UpdateQuaternaryDisplayValue()
        {
            if (CurrentMeasurement is not null && QuaternaryDisplayProperty is not null)
            {
                QuaternaryValue = GetPropertyValue(QuaternaryDisplayProperty);
            }
        }

        /// <summary>
        /// Caller must ensure CurrentMeasurement is set. Outside a session, or for non-dose units,
        /// the live value is returned unchanged.
        /// </summary>
        private PropertyValue GetPropertyValue(MeasurementPropertyInfo displayProperty)
        {
            var measurement = CurrentMeasurement!;
            var propertyValue = new PropertyValue(measurement, displayProperty);

            // Example: live dose 12.3 with snapshot 10.0 shows 2.3. A live value of 9.6 stays
            // within the 0.5 tolerance and shows 0. A live value of 9.4 is below 9.5, so the
            // stored baseline is cleared and the session restarts.
            if (IsSessionRunning && CurrentSessionMeasurement is not null && displayProperty.GetUnitsType() == typeof(Dose))
            {
                var sessionMeasurementValue = new PropertyValue(CurrentSessionMeasurement, displayProperty);
                if (propertyValue.Value < sessionMeasurementValue.Value - ACCUMULATED_DOSE_RESET_TOLERANCE)
                {
                    // the session measurement time negatively
                    // which means something went wrong, so we need
                    // to clear the stored measurement and reset the session.
                    ProximitySessionManager.ClearStoredMeasurementForRow(this);
                    ResetSession();
                }

                // Precision and unit are taken from the live measurement when it carries dose rate
                // display data; otherwise they stay null.
                int? precision = null;
                Unit? unit = null;
                if (measurement is IMeasurementWithDoseRateDisplayData dataWithPrecision)
                {
                    precision = dataWithPrecision.DoseRatePrecision;

                    if (displayProperty.GetUnitsType() == typeof(DoseRate)
                        && !string.IsNullOrEmpty(dataWithPrecision.DoseRateUnit))
                    {
                        var doseRateUnit = DoseRate.Units.FirstOrDefault(m => m.Name == dataWithPrecision.DoseRateUnit);
                        if (doseRateUnit is not null)
                        {
                            unit = doseRateUnit;
                        }
                    }
                }

                // Clamped at zero so a small drop within the tolerance never shows a negative
                // session dose.
                propertyValue.SetValue(Math.Max(propertyValue.Value - sessionMeasurementValue.Value, 0), displayProperty.PropertyInfo, precision, unit);
            }

            return propertyValue;
        }
    }
}
