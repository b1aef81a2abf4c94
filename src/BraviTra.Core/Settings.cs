/*
 * Holds the terminal's stored settings as one shared object that the static constructor creates,
 * loads from storage and then subscribes to for property changes. LoadFromStorage first moves
 * older stored forms into the current keys: a JSON "DisplaySettings" blob and the
 * IsTransferTerminal and "IsLiveDoseTerminal" flags. It then reads every setting with its default.
 * Each property setter passes its backing field, the new value and its own name to SetProperty
 * from the StoredSettings base. GetDisplayPropertyConfig turns the stored DisplayProperties into a
 * per-sensor-type display layout, building or patching a default layout when no usable entry
 * exists.
 */
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.Interfaces;
using Newtonsoft.Json.Linq;
using BraviTra.Core;
using BraviTra.Core.Abstract;
using BraviTra.Core.Json.Attributes;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Telemetry.Interfaces;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Client.Shared.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Units;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace BraviTra.Core
{
    /// <summary>
    /// One object acts as the settings source for every interface listed here, so code that takes
    /// any of those interfaces can be handed Instance.
    /// </summary>
    public class Settings : StoredSettings, IBraviTraSettings<DisplayPropertyConfig>, IDisplayUnitSettings, ITelemetryFilterSettings, INotifyPropertyChanged, IBluetoothSettings
    {
        public static DeviceSelection DEFAULT_EPD_READER_SELECTION { get; set; }
        public static DeviceSelection DEFAULT_TELEMETRY_RECEIVER_SELECTION { get; set; }

        /// <summary>
        /// Has a getter only and is assigned once, in the static constructor, after storage has
        /// been read.
        /// </summary>
        public static Settings Instance { get; }

        /// <summary>
        /// Runs once, on the first use of any static member of Settings. Loading happens before the
        /// handler is attached.
        /// </summary>
        static Settings()
        {
            var instance = new Settings();

            // The load runs on the local instance before it is published, so nothing reading
            // Instance can see a half-loaded object through this class.
            instance.LoadFromStorage();

            Settings.Instance = instance;
            // The handler is subscribed only after loading. The dozens of property assignments
            // made in LoadFromStorage therefore do not reach it. Moving this line above
            // LoadFromStorage would route every loaded value through the handler.
            Settings.Instance.PropertyChanged += Instance_PropertyChanged<Settings>;
        }

        /// <summary>
        /// The migration blocks come first because the plain reads further down use the keys they
        /// write. For example, a TerminalMode written by a migration is picked up by the read of
        /// TerminalMode near the end.
        /// </summary>
        protected override void LoadFromStorage()
        {
            // A null result means no old-style blob is stored, and the whole migration block is
            // skipped.
            var oldDisplaySettings = GetValueOrDefault<string>("DisplaySettings", null);

            if (oldDisplaySettings != null)
            {
                // JObject.Parse throws on text that is not valid JSON. Nothing here catches it, so
                // the exception leaves the static constructor and surfaces as a
                // TypeInitializationException on first use of Settings.
                var displaySettings = JObject.Parse(oldDisplaySettings);

                // Copies the four values out of the old blob under their own keys. The individual
                // reads for IsPinEntryEnabled and the three unit strings further down then load
                // them.
                AddOrUpdateValue(nameof(IsPinEntryEnabled), displaySettings.Value<bool>(nameof(IsPinEntryEnabled)));
                AddOrUpdateValue(nameof(TemperatureUnit), displaySettings.Value<string>(nameof(TemperatureUnit)));
                AddOrUpdateValue(nameof(DoseUnit), displaySettings.Value<string>(nameof(DoseUnit)));
                AddOrUpdateValue(nameof(DoseRateUnit), displaySettings.Value<string>(nameof(DoseRateUnit)));
                // The old blob is overwritten only after its four values have been copied out.
                AddOrUpdateValue("DisplaySettings", null);
            }


            // The obsolete flag is translated into TerminalMode, which is stored as an int because
            // it is read back as an int further down. The flag is then written back as false, so a
            // later load does not redo the conversion unless the flag is set true again.
            if (GetValueOrDefault<bool>(nameof(IsTransferTerminal), false))
            {
                TerminalMode = TerminalMode.Transfer;
                AddOrUpdateValue(nameof(TerminalMode), (int)TerminalMode.Transfer);
                AddOrUpdateValue(nameof(IsTransferTerminal), false);
            }

            // This older flag has no property left, so its key is a string literal. It runs after
            // the transfer block. If both flags are stored true, the transfer block writes
            // Transfer and this block then overwrites it, so the stored TerminalMode ends up as
            // ClearDose.
            if (GetValueOrDefault<bool>("IsLiveDoseTerminal", false))
            {
                TerminalMode = TerminalMode.ClearDose;
                AddOrUpdateValue(nameof(TerminalMode), (int)TerminalMode.ClearDose);
                AddOrUpdateValue("IsLiveDoseTerminal", false);
            }

            // Each read goes through the property setter, and therefore through SetProperty, with
            // the shown default used only when the key is absent. For example, a fresh terminal
            // starts with log scale on and EPD beep off.
            IsLogScaleEnabled = GetValueOrDefault<bool>(nameof(IsLogScaleEnabled), true);
            IsSparklineEnabled = GetValueOrDefault<bool>(nameof(IsSparklineEnabled), true);
            IsShowUserNameEnabled = GetValueOrDefault<bool>(nameof(IsShowUserNameEnabled), true);
            IsEpdBeepEnabled = GetValueOrDefault<bool>(nameof(IsEpdBeepEnabled), false);
            IsTelemetryForwardingEnabled = GetValueOrDefault<bool>(nameof(IsTelemetryForwardingEnabled), true);
            IsLightControlEnabled = GetValueOrDefault<bool>(nameof(IsLightControlEnabled), true);
            IsDemoModeEnabled = GetValueOrDefault<bool>(nameof(IsDemoModeEnabled), false);
            PlaySoundOnAlarm = GetValueOrDefault<bool>(nameof(PlaySoundOnAlarm), true);
            IsInstrumentCreationDuringIssueEnabled = GetValueOrDefault<bool>(nameof(IsInstrumentCreationDuringIssueEnabled), true);
            IsTaskCreationDuringIssueEnabled = GetValueOrDefault<bool>(nameof(IsTaskCreationDuringIssueEnabled), true);
            IsAnonymousIssueEnabled = GetValueOrDefault<bool>(nameof(IsAnonymousIssueEnabled), true);
            IsIssueForGeneralUseEnabled = GetValueOrDefault<bool>(nameof(IsIssueForGeneralUseEnabled), true);
            IsUserEntryRequiredOnReturn = GetValueOrDefault<bool>(nameof(IsUserEntryRequiredOnReturn), false);
            IsClientUserCreationEnabled = GetValueOrDefault<bool>(nameof(IsClientUserCreationEnabled), true);
            // With no stored value the supervisor PIN is null, and the unit strings read below are
            // null as well.
            SupervisorPin = GetValueOrDefault<string>(nameof(SupervisorPin), null);
            IsPinEntryEnabled = GetValueOrDefault<bool>(nameof(IsPinEntryEnabled), false);
            TemperatureUnit = GetValueOrDefault<string>(nameof(TemperatureUnit), null);
            DoseUnit = GetValueOrDefault<string>(nameof(DoseUnit), null);
            DoseRateUnit = GetValueOrDefault<string>(nameof(DoseRateUnit), null);
            ExposureRateUnit = GetValueOrDefault<string>(nameof(ExposureRateUnit), null);
            RadioactivityUnit = GetValueOrDefault<string>(nameof(RadioactivityUnit), null);
            CountRateUnit = GetValueOrDefault<string>(nameof(CountRateUnit), null);
            IsSettingsSyncEnabled = GetValueOrDefault<bool>(nameof(IsSettingsSyncEnabled), false);
            IsBrightnessControlEnabled = GetValueOrDefault<bool>(nameof(IsBrightnessControlEnabled), false);
            IsExactMatchSearchingEnabled = GetValueOrDefault<bool>(nameof(IsExactMatchSearchingEnabled), false);
            IsAllowMultipleIssueEnabled = GetValueOrDefault<bool>(nameof(IsAllowMultipleIssueEnabled), true);
            // The three integers are taken as stored, with no range check here. On a fresh
            // terminal, brightness is 100, idle brightness is 25 and the signal strength filter is
            // 70.
            DisplayBrightnessPercent = GetValueOrDefault<int>(nameof(DisplayBrightnessPercent), 100);
            DisplayIdleBrightnessPercent = GetValueOrDefault<int>(nameof(DisplayIdleBrightnessPercent), 25);
            TelemetrySignalStrengthFilter = GetValueOrDefault<int>(nameof(TelemetrySignalStrengthFilter), 70);
            IsUserDOBRequired = GetValueOrDefault<bool>(nameof(IsUserDOBRequired), false);
            FlowRateUnit = GetValueOrDefault<string>(nameof(FlowRateUnit), null);
            VolumeUnit = GetValueOrDefault<string>(nameof(VolumeUnit), null);
            RadioactivityConcentrationUnit = GetValueOrDefault<string>(nameof(RadioactivityConcentrationUnit), null);
            
            // Enums are stored as their int value and cast back. A missing key yields the member
            // with value 0. An int that matches no member is cast without error and becomes an
            // undefined enum value.
            Theme = (Theme)GetValueOrDefault<int>(nameof(Theme), 0);
            IssueReturnMode = (IssueReturnMode)GetValueOrDefault<int>(nameof(IssueReturnMode), 0);
            
            TransferDoseProfileConfiguration = (DoseProfileConfiguration)GetValueOrDefault<int>(nameof(TransferDoseProfileConfiguration), 0);            
            TelemetryFilterMode = (TelemetryFilterMode)GetValueOrDefault<int>(nameof(TelemetryFilterMode), 0);
            
            // Read after the migrations, so it returns the int written by either migration block
            // and replaces the value those blocks assigned directly.
            TerminalMode = (TerminalMode)GetValueOrDefault<int>(nameof(TerminalMode), 0);
            
            EpdReaderSelection = GetJsonValueOrDefault<DeviceSelection>(nameof(EpdReaderSelection), new DeviceSelection());
            // The stored key is "DataForwardSelection", not the property name. Renaming it would
            // orphan values already saved on existing terminals. When nothing is stored, the
            // receiver selection is the default value (no port list), whereas the EPD reader above gets a new empty
            // DeviceSelection.
            TelemetryReceiverSelection = GetJsonValueOrDefault<DeviceSelection>("DataForwardSelection", default);
            
            // These values are stored as JSON rather than as plain values. A null default means
            // not configured. GetDisplayPropertyConfig copes with a null DisplayProperties through
            // its null-conditional lookup.
            TelemetryTimeout = GetJsonValueOrDefault<TimeSpan?>(nameof(TelemetryTimeout), null);
            DisplayProperties = GetJsonValueOrDefault<IReadOnlyCollection<DisplayPropertyConfig>>(nameof(DisplayProperties), null);
            RssiConfigurations = GetJsonValueOrDefault<IReadOnlyCollection<RssiFilterConfiguration>>(nameof(RssiConfigurations), null);
            
            // The idle timeout is the only JSON value with a non-null default. A terminal with
            // nothing stored dims after 30 minutes.
            DisplayIdleTimeout = GetJsonValueOrDefault<TimeSpan?>(nameof(DisplayIdleTimeout), TimeSpan.FromMinutes(30));
        }

        /// <summary>
        /// Every property below follows the same pattern: the getter returns the backing field, and
        /// the setter hands the field, the value and the property name to SetProperty.
        /// </summary>
        public Theme Theme
        {
            get => theme;
            set => SetProperty(ref theme, value, nameof(Theme));
        }

        /// <summary>
        /// Loaded with a null default, so the PIN is null until a value has been stored or set.
        /// </summary>
        [SensitiveData]
        public string SupervisorPin
        {
            get => supervisorPin;
            set => SetProperty(ref supervisorPin, value, nameof(SupervisorPin));
        }
        
        /// <summary>
        /// Loaded as JSON, with a new empty DeviceSelection when nothing is stored.
        /// </summary>
        public DeviceSelection EpdReaderSelection
        {
            get => epdReaderSelection;
            set => SetProperty(ref epdReaderSelection, value, nameof(EpdReaderSelection));
        }

        /// <summary>
        /// Persisted under the key "DataForwardSelection", so storage lookups must use that key
        /// rather than this property name.
        /// </summary>
        public DeviceSelection TelemetryReceiverSelection
        {
            get => telemetryReceiverSelection;
            set => SetProperty(ref telemetryReceiverSelection, value, nameof(TelemetryReceiverSelection));
        }

        public bool IsLogScaleEnabled
        {
            get => isLogScaleEnabled;
            set => SetProperty(ref isLogScaleEnabled, value, nameof(IsLogScaleEnabled));
        }

        public bool IsSparklineEnabled
        {
            get => isSparklineEnabled;
            set => SetProperty(ref isSparklineEnabled, value, nameof(IsSparklineEnabled));
        }

        public bool IsShowUserNameEnabled
        {
            get => isShowUserNameEnabled;
            set => SetProperty(ref isShowUserNameEnabled, value, nameof(IsShowUserNameEnabled));
        }

        /// <summary>
        /// LoadFromStorage never assigns this property. It only converts a stored true into
        /// TerminalMode and writes false back. After loading, the field stays false unless
        /// something sets it later.
        /// </summary>
        [Obsolete("IsTransferTerminal is obsolete and has been replaced with TerminalMode. IsTransferTerminal must remain as it is part of the server's BraviTra settings. When the server sets IsTransferTerminal to true, all connected clients will have their TerminalMode set to Transfer.")]
        public bool IsTransferTerminal
        {
            get => isTransferTerminal;
            set => SetProperty(ref isTransferTerminal, value, nameof(IsTransferTerminal));
        }

        /// <summary>
        /// Stored as an int, as are Theme, IssueReturnMode, TransferDoseProfileConfiguration and
        /// TelemetryFilterMode.
        /// </summary>
        public TerminalMode TerminalMode
        {
            get => terminalMode;
            set => SetProperty(ref terminalMode, value, nameof(TerminalMode));
        }

        public bool IsEpdBeepEnabled
        {
            get => isEpdBeepEnabled;
            set => SetProperty(ref isEpdBeepEnabled, value, nameof(IsEpdBeepEnabled));
        }

        public bool IsInstrumentCreationDuringIssueEnabled
        {
            get => isInstrumentCreationDuringIssueEnabled;
            set => SetProperty(ref isInstrumentCreationDuringIssueEnabled, value, nameof(IsInstrumentCreationDuringIssueEnabled));
        }

        public bool IsTaskCreationDuringIssueEnabled
        {
            get => isTaskCreationDuringIssueEnabled;
            set => SetProperty(ref isTaskCreationDuringIssueEnabled, value, nameof(IsTaskCreationDuringIssueEnabled));
        }

        public bool IsAnonymousIssueEnabled
        {
            get => isAnonymousIssueEnabled;
            set => SetProperty(ref isAnonymousIssueEnabled, value, nameof(IsAnonymousIssueEnabled));
        }

        public bool IsIssueForGeneralUseEnabled
        {
            get => isIssueForGeneralUseEnabled;
            set => SetProperty(ref isIssueForGeneralUseEnabled, value, nameof(IsIssueForGeneralUseEnabled));
        }

        public bool IsUserEntryRequiredOnReturn
        {
            get => isUserEntryRequiredOnReturn;
            set => SetProperty(ref isUserEntryRequiredOnReturn, value, nameof(IsUserEntryRequiredOnReturn));
        }

        public bool IsClientUserCreationEnabled
        {
            get => isClientUserCreationEnabled;
            set => SetProperty(ref isClientUserCreationEnabled, value, nameof(IsClientUserCreationEnabled));
        }

        public bool IsSettingsSyncEnabled
        {
            get => isSettingsSyncEnabled;
            set => SetProperty(ref isSettingsSyncEnabled, value, nameof(IsSettingsSyncEnabled));
        }

        public DoseProfileConfiguration TransferDoseProfileConfiguration
        {
            get => transferDoseProfileConfiguration;
            set => SetProperty(ref transferDoseProfileConfiguration, value, nameof(TransferDoseProfileConfiguration));
        }

        public bool IsTelemetryForwardingEnabled
        {
            get => isTelemetryForwardingEnabled;
            set => SetProperty(ref isTelemetryForwardingEnabled, value, nameof(IsTelemetryForwardingEnabled));
        }

        /// <summary>
        /// May be null when nothing is stored. GetDisplayPropertyConfig searches it by SensorTypeId
        /// and falls back to a built layout when no entry matches.
        /// </summary>
        public IReadOnlyCollection<DisplayPropertyConfig> DisplayProperties
        {
            get => displayProperties;
            set => SetProperty(ref displayProperties, value, nameof(DisplayProperties));
        }

        public IReadOnlyCollection<RssiFilterConfiguration> RssiConfigurations
        {
            get => rssiConfigurations;
            set => SetProperty(ref rssiConfigurations, value, nameof(RssiConfigurations));
        }

        public bool IsLightControlEnabled
        {
            get => isLightControlEnabled;
            set => SetProperty(ref isLightControlEnabled, value, nameof(IsLightControlEnabled));
        }

        public bool PlaySoundOnAlarm
        {
            get => playSoundOnAlarm;
            set => SetProperty(ref playSoundOnAlarm, value, nameof(PlaySoundOnAlarm));
        }

        public bool IsDemoModeEnabled
        {
            get => isDemoModeEnabled;
            set => SetProperty(ref isDemoModeEnabled, value, nameof(IsDemoModeEnabled));
        }

        /// <summary>
        /// Null when no timeout has been stored.
        /// </summary>
        public TimeSpan? TelemetryTimeout
        {
            get => telemetryTimeout;
            set => SetProperty(ref telemetryTimeout, value, nameof(TelemetryTimeout));
        }

        public bool IsPinEntryEnabled
        {
            get => isPinEntryEnabled;
            set => SetProperty(ref isPinEntryEnabled, value, nameof(IsPinEntryEnabled));
        }

        /// <summary>
        /// The temperature, dose and dose rate units can arrive through the old DisplaySettings
        /// migration. Every unit string is null when nothing is stored.
        /// </summary>
        public string TemperatureUnit
        {
            get => temperatureUnit;
            set => SetProperty(ref temperatureUnit, value, nameof(TemperatureUnit));
        }

        public string DoseUnit
        {
            get => doseUnit;
            set => SetProperty(ref doseUnit, value, nameof(DoseUnit));
        }
        public string FlowRateUnit
        {
            get => flowRateUnit;
            set => SetProperty(ref flowRateUnit, value, nameof(FlowRateUnit));
        }
        public string VolumeUnit
        {
            get => volumeUnit;
            set => SetProperty(ref volumeUnit, value, nameof(VolumeUnit));
        }
        public string RadioactivityConcentrationUnit
        {
            get => radioactivityConcentrationUnit;
            set => SetProperty(ref radioactivityConcentrationUnit, value, nameof(RadioactivityConcentrationUnit));
        }
        public string DoseRateUnit
        {
            get => doseRateUnit;
            set => SetProperty(ref doseRateUnit, value, nameof(DoseRateUnit));
        }
        public string ExposureRateUnit
        {
            get => exposureRateUnit;
            set => SetProperty(ref exposureRateUnit, value, nameof(ExposureRateUnit));
        }

        public string RadioactivityUnit
        {
            get => radioactivityUnit;
            set => SetProperty(ref radioactivityUnit, value, nameof(RadioactivityUnit));
        }

        public string CountRateUnit
        {
            get => countRateUnit;
            set => SetProperty(ref countRateUnit, value, nameof(CountRateUnit));
        }

        public IssueReturnMode IssueReturnMode
        {
            get => issueReturnMode;
            set => SetProperty(ref issueReturnMode, value, nameof(IssueReturnMode));
        }

        public bool IsBrightnessControlEnabled
        {
            get => isBrightnessControlEnabled;
            set => SetProperty(ref isBrightnessControlEnabled, value, nameof(IsBrightnessControlEnabled));
        }

        public bool IsExactMatchSearchingEnabled
        {
            get => isExactMatchSearchingEnabled;
            set => SetProperty(ref isExactMatchSearchingEnabled, value, nameof(IsExactMatchSearchingEnabled));
        }

        public bool IsAllowMultipleIssueEnabled
        {
            get => isAllowMultipleIssueEnabled;
            set => SetProperty(ref isAllowMultipleIssueEnabled, value, nameof(IsAllowMultipleIssueEnabled));
        }

        /// <summary>
        /// The setter passes any int through, so values outside 0 to 100 are not rejected here.
        /// </summary>
        public int DisplayBrightnessPercent
        {
            get => displayBrightnessPercent;
            set => SetProperty(ref displayBrightnessPercent, value, nameof(DisplayBrightnessPercent));
        }

        public int DisplayIdleBrightnessPercent
        {
            get => displayIdleBrightnessPercent;
            set => SetProperty(ref displayIdleBrightnessPercent,  value, nameof(DisplayIdleBrightnessPercent));
        }

        /// <summary>
        /// Defaults to 30 minutes when the key is absent.
        /// </summary>
        public TimeSpan? DisplayIdleTimeout
        {
            get => displayIdleTimeout;
            set => SetProperty(ref displayIdleTimeout, value, nameof(DisplayIdleTimeout));
        }

        public TelemetryFilterMode TelemetryFilterMode
        {
            get => telemetryFilterMode;
            set => SetProperty(ref telemetryFilterMode, value, nameof(TelemetryFilterMode));
        }

        /// <summary>
        /// Defaults to 70 when nothing is stored. It is read alongside TelemetryFilterMode and
        /// RssiConfigurations.
        /// </summary>
        public int TelemetrySignalStrengthFilter
        {
            get => telemetrySignalStrengthFilter;
            set => SetProperty(ref telemetrySignalStrengthFilter, value, nameof(TelemetrySignalStrengthFilter));
        }

        public bool IsUserDOBRequired
        {
            get => isUserDOBRequired;
            set => SetProperty(ref isUserDOBRequired, value, nameof(IsUserDOBRequired));
        }

        /// <summary>
        /// Backing fields for the properties above. Within this class they are written only through
        /// SetProperty by their own property.
        /// </summary>
        private Theme theme;
        private string supervisorPin;
        private DeviceSelection epdReaderSelection;
        private DeviceSelection telemetryReceiverSelection;
        private bool isLogScaleEnabled;
        private bool isSparklineEnabled;
        private bool isShowUserNameEnabled;
        private bool isTransferTerminal;
        private TerminalMode terminalMode;
        private bool isEpdBeepEnabled;
        private bool isTelemetryForwardingEnabled;
        private DoseProfileConfiguration transferDoseProfileConfiguration;
        private IReadOnlyCollection<DisplayPropertyConfig> displayProperties;
        private IReadOnlyCollection<RssiFilterConfiguration> rssiConfigurations;
        private bool isLightControlEnabled;
        private bool isDemoModeEnabled;
        private TimeSpan? telemetryTimeout;
        private bool playSoundOnAlarm;
        private bool isInstrumentCreationDuringIssueEnabled;
        private bool isTaskCreationDuringIssueEnabled;
        private bool isAnonymousIssueEnabled;
        private bool isIssueForGeneralUseEnabled;
        private bool isUserEntryRequiredOnReturn;
        private bool isClientUserCreationEnabled;
        private bool isExactMatchSearchingEnabled;
        private bool isAllowMultipleIssueEnabled;
        private bool isSettingsSyncEnabled;
        private string temperatureUnit;
        private bool isPinEntryEnabled;
        private string doseUnit;
        private string flowRateUnit;
        private string volumeUnit;
        private string radioactivityConcentrationUnit;
        private string doseRateUnit;
        private string exposureRateUnit;
        private string radioactivityUnit;
        private string countRateUnit;
        private IssueReturnMode issueReturnMode;
        private bool isBrightnessControlEnabled;
        private int displayBrightnessPercent;
        private int displayIdleBrightnessPercent;
        private TimeSpan? displayIdleTimeout;
        private TelemetryFilterMode telemetryFilterMode;
        private int telemetrySignalStrengthFilter;
        private bool isUserDOBRequired;

        /// <summary>
        /// Always returns a non-null config. It returns the stored entry for the sensor type,
        /// patched if its primary property name is missing, or else a newly built default that is
        /// handed back without being added to DisplayProperties.
        /// </summary>
        public DisplayPropertyConfig GetDisplayPropertyConfig(SensorType sensorType)
        {
            // If DisplayProperties is null or has no entry with a matching SensorTypeId, the
            // result is null and the default layout is built. When several entries share an id,
            // the first one wins.
            var displayPropertyConfig = DisplayProperties?.FirstOrDefault(a => a.SensorTypeId == sensorType.ID);

            if (displayPropertyConfig == null)
            {
                // The primary slot prefers the first measurement whose units type is DoseRate,
                // otherwise the first measurement. The secondary slot prefers the first Dose
                // measurement, otherwise the second. For example, measurements [Temperature, Dose,
                // DoseRate] give primary DoseRate and secondary Dose. Measurements [A] with
                // neither type give primary A and secondary null.
                var measurements = sensorType.GetDisplayableMeasurements();

                var defaultPropertyName = (measurements?.FirstOrDefault(m => m.GetUnitsType() == typeof(DoseRate))
                    ?? measurements?.ElementAtOrDefault(0))?.Name;

                // If there is no DoseRate measurement and a Dose measurement sits first, both
                // lookups resolve to that same measurement, so the primary and secondary slots
                // show the same name. If the measurements are null, both names are null.
                var secondaryPropertyName = (measurements?.FirstOrDefault(m => m.GetUnitsType() == typeof(Dose))
                    ?? measurements?.ElementAtOrDefault(1))?.Name;

                // This config is rebuilt on every call for an unconfigured sensor type, because it
                // is never stored. The tertiary and quaternary slots are empty configs with no
                // property name.
                displayPropertyConfig = new DisplayPropertyConfig()
                { 
                    SensorType = sensorType,
                    PrimaryMeasurandDisplayConfig = new MeasurandDisplayConfig
                    {
                        PropertyName = defaultPropertyName,
                        DisplayMode = MeasurandDisplayMode.Large
                    },

                    SecondaryMeasurandDisplayConfig = new MeasurandDisplayConfig
                    {
                        PropertyName = secondaryPropertyName,
                        DisplayMode = MeasurandDisplayMode.Small
                    },

                    TertiaryMeasurandDisplayConfig = new MeasurandDisplayConfig(),
                    QuaternaryMeasurandDisplayConfig = new MeasurandDisplayConfig(),
                };
            }
            else if (string.IsNullOrEmpty(displayPropertyConfig.PrimaryMeasurandDisplayConfig?.PropertyName))
            {
                // Only the primary slot is repaired here, using the same DoseRate-then-first rule
                // as the default path. The secondary, tertiary and quaternary slots of the stored
                // entry are left as they are.
                var measurements = sensorType.GetDisplayableMeasurements();

                var defaultPropertyName = (measurements?.FirstOrDefault(m => m.GetUnitsType() == typeof(DoseRate))
                    ?? measurements?.ElementAtOrDefault(0))?.Name;
                
                // The replacement is assigned to the object held inside DisplayProperties rather
                // than made through the property setter. Later lookups therefore see the patched
                // primary, and the DisplayProperties collection itself is not replaced.
                displayPropertyConfig.PrimaryMeasurandDisplayConfig = new MeasurandDisplayConfig
                {
                    PropertyName = defaultPropertyName,
                    DisplayMode = MeasurandDisplayMode.Large
                };
            }

            // Callers receive the stored object itself in the found cases, so any changes they
            // make to it affect what later calls return.
            return displayPropertyConfig;
        }
    }
}
