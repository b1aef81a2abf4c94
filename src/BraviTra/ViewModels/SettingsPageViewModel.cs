/*
 * Exposes the application's persisted settings to a settings screen as bindable properties, and
 * also sends diagnostic emails and shows network details. Most setters write straight into the
 * shared Settings.Instance. Change notifications come back through Settings_PropertyChanged, which
 * maps each Settings property name to the matching view-model property. Port lists from the shared
 * DeviceIdentifyingPortWatcher are mirrored into local collections sorted by display name. Sensor
 * display configurations are edited as JSON copies and only written back when
 * UpdateDisplayProperties is called. Dispose must be called to detach from the singleton settings
 * and the port watcher.
 */
using Sylenix;
using Sylenix.Collections.Specialized;
using Sylenix.CS.Universal.Classes;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Linq;
using Sylenix.Logging;
using MailKit.Net.Smtp;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using MimeKit;
using Newtonsoft.Json;
using BraviTra.Core;
using BraviTra.Core.Extensions;
using BraviTra.Core.Helpers;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Net;
using BraviTra.Core.Ports;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Resources;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes.Units;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;

namespace BraviTra.ViewModels
{
    /// <summary>
    /// The class holds handlers on the singleton Settings and on the injected port watcher. An
    /// instance that is never disposed keeps receiving their events.
    /// </summary>
    public class SettingsPageViewModel : Sylenix.CS.Models.NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The first entry's null value means no timeout. SelectedTelemetryTimeoutOption finds the
        /// entry by comparing this nullable value with Settings.Instance.TelemetryTimeout, so a
        /// stored value not in this list selects the default pair.
        /// </summary>
        public static readonly KeyValuePair<string, TimeSpan?>[] TELEMETRY_TIMEOUT_OPTIONS
            = new[]
            {
                new KeyValuePair<string, TimeSpan?>(LocalizedText.TimeSpan_Never, null),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_Zero), TimeSpan.FromMinutes(0)),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_Minutes, 30), TimeSpan.FromMinutes(30)),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_AnHour), TimeSpan.FromHours(1)),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_Day), TimeSpan.FromDays(1))
            };

        /// <summary>
        /// Same layout as the telemetry list, with null standing for no idle timeout.
        /// SelectedDisplayIdleTimeoutOption matches on the TimeSpan? value, so a stored value of,
        /// say, 5 minutes matches nothing and yields the default pair.
        /// </summary>
        public static readonly KeyValuePair<string, TimeSpan?>[] DISPLAY_IDLE_TIMEOUT_OPTIONS
            = new[]
            {
                new KeyValuePair<string, TimeSpan?>(LocalizedText.TimeSpan_Never, null),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_Minutes, 2), TimeSpan.FromMinutes(2)),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_Minutes, 30), TimeSpan.FromMinutes(30)),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_AnHour), TimeSpan.FromHours(1)),
                new KeyValuePair<string, TimeSpan?>(string.Format(LocalizedText.TimeSpan_Day), TimeSpan.FromDays(1))
            };

        /// <summary>
        /// The display string is the key and the enum value is the value. The selected option is
        /// looked up by value, so the order here only affects how the choices are listed.
        /// </summary>
        public static readonly KeyValuePair<string, IssueReturnMode>[] ISSUE_RETURN_MODE_OPTIONS
            = new[]
            {
                new KeyValuePair<string, IssueReturnMode>(IssueReturnMode.Auto.ToDisplayString(), IssueReturnMode.Auto),
                new KeyValuePair<string, IssueReturnMode>(IssueReturnMode.IssueOnly.ToDisplayString(), IssueReturnMode.IssueOnly),
                new KeyValuePair<string, IssueReturnMode>(IssueReturnMode.ReturnOnly.ToDisplayString(), IssueReturnMode.ReturnOnly),
                new KeyValuePair<string, IssueReturnMode>(IssueReturnMode.TaskTransfer.ToDisplayString(), IssueReturnMode.TaskTransfer)
            };

        /// <summary>
        /// Built from every defined ConnectionMode and keyed by display string. ToDictionary throws
        /// during type initialisation if two modes share a display string.
        /// </summary>
        public static readonly IReadOnlyCollection<KeyValuePair<string, ConnectionMode>> CONNECTION_MODE_OPTIONS =
            Enum.GetValues(typeof(ConnectionMode))
                .Cast<ConnectionMode>()
                .ToDictionary(m => m.ToDisplayString(), m => m);

        public static readonly IReadOnlyCollection<KeyValuePair<string, TerminalMode>> TERMINAL_MODE_OPTIONS =
            Enum.GetValues(typeof(TerminalMode))
                .Cast<TerminalMode>()
                .ToDictionary(m => m.ToDisplayString(), m => m);

        /// <summary>
        /// SelectedTelemetryFilterModeOption matches entries by their enum value against
        /// Settings.Instance.TelemetryFilterMode.
        /// </summary>
        public static readonly KeyValuePair<string, TelemetryFilterMode>[] TELEMETRY_FILTER_MODE_OPTIONS
            = new[]
            {
                new KeyValuePair<string, TelemetryFilterMode>(TelemetryFilterMode.LogAll.ToDisplayString(), TelemetryFilterMode.LogAll),
                new KeyValuePair<string, TelemetryFilterMode>(TelemetryFilterMode.PassThroughAll.ToDisplayString(), TelemetryFilterMode.PassThroughAll),
                new KeyValuePair<string, TelemetryFilterMode>(TelemetryFilterMode.PassThroughWithAssociatedAssets.ToDisplayString(), TelemetryFilterMode.PassThroughWithAssociatedAssets)
            };

        /// <summary>
        /// Each unit list pairs a unit name, used as the key and stored in Settings, with its
        /// display text. The Selected*Unit getters match the key against the Name of the unit that
        /// Settings currently resolves.
        /// </summary>
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> TEMPERATURE_UNIT_OPTIONS = Temperature.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> DOSE_UNIT_OPTIONS = Dose.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> DOSE_RATE_UNIT_OPTIONS = DoseRate.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> FlOW_RATE_UNIT_OPTIONS = FlowRate.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> VOLUME_UNIT_OPTIONS = Volume.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> RADIATION_CONCENTRATION_UNIT_OPTIONS = RadioactivityConcentration.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> EXPOSURE_RATE_UNIT_OPTIONS = ExposureRate.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> RADIOACTIVITY_UNIT_OPTIONS = Radioactivity.Units.GetDisplayOptions();
        public static readonly IReadOnlyCollection<KeyValuePair<string, string>> COUNTRATE_UNIT_OPTIONS = CountRate.Units.GetDisplayOptions();

        /// <summary>
        /// The two collection-changed handlers use separate locks, so a port update and a port-info
        /// update can run at the same time without blocking each other.
        /// </summary>
        private readonly object availablePortsSyncRoot = new object();
        private readonly object availablePortInfosSyncRoot = new object();
        /// <summary>
        /// Resolved from the service provider in the constructor. Its AvailablePorts and
        /// AvailablePortInfos are the source collections that the local sorted copies mirror.
        /// </summary>
        private readonly DeviceIdentifyingPortWatcher portWatcher;

        private string selectedPageName;
        private bool isSendingReport;
        private bool isDownloadingLogsToUsb;
        private NetworkInfo networkInfo;

        /// <summary>
        /// Fetches the logger on every access instead of caching it in a field.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<SettingsPageViewModel>();

        /// <summary>
        /// The order of steps matters. The collections and option dictionaries are created before
        /// any handler or the forced settings refresh can read them. The display configs are built
        /// before Settings_PropertyChanged(null, null) repopulates them.
        /// </summary>
        public SettingsPageViewModel()
            : base()
        {
            // Local copies of the watcher's collections, kept sorted by display name by the
            // collection-changed handlers below.
            AvailablePorts = new Sylenix.CS.Models.GuiObservableCollection<Port>();
            AvailablePortInfos = new Sylenix.CS.Models.GuiObservableCollection<PortInfo>();
            DeviceSelectionModeOptions
                = Enum.GetValues(typeof(DeviceSelectionMode))
                    .Cast<DeviceSelectionMode>()
                    .ToDictionary(m => m, m => m.ToDisplayString());

            // Stays null when there is no licence info, which is why SelectedTheme uses
            // null-conditional access.
            ThemeOptions = AppState.Instance.LicenceInfo?.GetAvailableThemes().ToDictionary(m => m, m => m.ToDisplayString());
            DoseProfileConfigurationOptions
                = Enum.GetValues(typeof(DoseProfileConfiguration))
                    .Cast<DoseProfileConfiguration>()
                    .ToDictionary(m => m, m => m.ToDisplayString());

            // GetRequiredService throws if the watcher is not registered. The two attach calls
            // subscribe this instance's handlers to the watcher's collections.
            portWatcher = ServiceLocator.ServiceProvider.GetRequiredService<DeviceIdentifyingPortWatcher>();
            portWatcher.AvailablePorts.AttachCollectionChanged(OnAvailablePortsCollectionChanged, true);
            portWatcher.AvailablePortInfos.AttachCollectionChanged(OnAvailablePortInfosCollectionChanged, true);
            // Keeps only the sensor types the licence allows; a null LimitToSensorTypes allows
            // all. Each config is a JSON copy, so edits in the UI do not reach Settings until
            // UpdateDisplayProperties.
            DisplayPropertyConfigurations
                = Sensor.SUPPORTED_SENSOR_TYPES
                    .Where(m => AppState.Instance.LicenceInfo?.LimitToSensorTypes == null || AppState.Instance.LicenceInfo.LimitToSensorTypes.Contains(m.Name))
                    .Select(m => Settings.Instance.GetDisplayPropertyConfig(m))
                    .Select(m => m.JsonCopy())
                    .ToArray();
            // Calling the handler with null arguments makes every "e == null" branch run once.
            // This raises notifications for all mapped properties and loads the current settings
            // into the display configs.
            Settings.Instance.PropertyChanged += Settings_PropertyChanged;
            Settings_PropertyChanged(null, null);

            // Unlike the watcher, GetService can return null; the next line then dereferences that
            // result directly.
            var packageInfoService = ServiceLocator.ServiceProvider.GetService<IPackageInformationService>();
            ApplicationNameAndVersion = packageInfoService.GetApplicationNameAndVersion();
            RefreshNetworkInfo();

            // Created once per view model and disposed in Dispose.
            TelemetryDiagnoser = new TelemetryDiagnoser();
        }

        /// <summary>
        /// The array instances stay fixed for the view model's lifetime. Settings_PropertyChanged
        /// updates their contents in place with PopulateObject, so bindings to the individual items
        /// remain valid.
        /// </summary>
        public IReadOnlyCollection<DisplayPropertyConfig> DisplayPropertyConfigurations { get; }
        public Sylenix.CS.Models.GuiObservableCollection<Port> AvailablePorts { get; }
        public Sylenix.CS.Models.GuiObservableCollection<PortInfo> AvailablePortInfos { get; }
        public Dictionary<DeviceSelectionMode, string> DeviceSelectionModeOptions { get; }
        public Dictionary<Theme, string> ThemeOptions { get; }
        public Dictionary<DoseProfileConfiguration, string> DoseProfileConfigurationOptions { get; }
        public string ApplicationNameAndVersion { get; }
        public TelemetryDiagnoser TelemetryDiagnoser { get; }

        /// <summary>
        /// The getter uses First, which would throw for a mode missing from
        /// DeviceSelectionModeOptions. Those options are built from every defined
        /// DeviceSelectionMode, so any defined mode is found.
        /// </summary>
        public KeyValuePair<DeviceSelectionMode, string> EpdReaderSelection
        {
            get => DeviceSelectionModeOptions.First(m => m.Key == Settings.Instance.EpdReaderSelection.Mode);
            set
            {
                // Only a real mode change resets the port list. Re-selecting the current mode
                // keeps the existing manual choice.
                if (value.Key != Settings.Instance.EpdReaderSelection.Mode)
                {
                    var selectedPortNos = new List<string>();
                    if (value.Key == DeviceSelectionMode.Manual)
                    {
                        // Picks a default port when switching to Manual. Ordering by a bool puts
                        // false before true, so a port already taken by the telemetry receiver and
                        // not multi-use sorts last. The rest are ordered by display name. For
                        // example, with ports A and B where B is the receiver's exclusive port, A
                        // is chosen; if only B exists, B is still chosen.
                        var portNo = AvailablePorts
                            .OrderBy(m => m.Descriptor == Settings.Instance.TelemetryReceiverSelection.PortNo && !m.IsMultiUseSupported)
                            .ThenBy(m => m.DisplayName)
                            .Select(m => m.Descriptor)
                            .FirstOrDefault();

                        if (!string.IsNullOrEmpty(portNo))
                            selectedPortNos.Add(portNo);
                    }

                    // Assigns a new DeviceSelection rather than mutating the existing one, so
                    // Settings sees a property assignment. Non-manual modes always get an empty
                    // port list.
                    Settings.Instance.EpdReaderSelection = new DeviceSelection { Mode = value.Key, PortNos = selectedPortNos };
                    SendPropertyChanged(nameof(EpdReaderSelection));
                }
            }
        }
        /// <summary>
        /// Returns the PortInfo items whose port descriptor is in the stored selection. It returns
        /// a lazy query, so it is re-evaluated against the current AvailablePortInfos each time it
        /// is enumerated.
        /// </summary>
        public System.Collections.IEnumerable SelectedEpdReaderPorts
        {
            get => AvailablePortInfos.Where(m => Settings.Instance.EpdReaderSelection.PortNos.Contains(m.Port.Descriptor));
            set
            {
                // Descriptors are sorted so the comparison below ignores selection order. For
                // example, picking {COM3, COM1} stores [COM1, COM3]. Outside Manual mode, or for a
                // null value, the list is empty.
                var portNos
                    = Settings.Instance.EpdReaderSelection.Mode == DeviceSelectionMode.Manual
                        ? (value?.Cast<PortInfo>().Select(m => m.Port)?.Select(m => m.Descriptor).OrderBy(m => m).ToList() ?? new List<string>())
                        : new List<string>();

                // Skips the write and the notification when the sorted new list equals the sorted
                // stored list.
                if (!portNos.SequenceEqual(Settings.Instance.EpdReaderSelection.PortNos.OrderBy(m => m)))
                {
                    Settings.Instance.EpdReaderSelection = new DeviceSelection { Mode = Settings.Instance.EpdReaderSelection.Mode, PortNos = portNos };
                    SendPropertyChanged(nameof(SelectedEpdReaderPorts));
                }
            }
        }
        /// <summary>
        /// Mirrors EpdReaderSelection but stores a single PortNo. It prefers a port not exclusively
        /// used by the EPD reader's PortNo; portNo stays null when there are no ports or the mode
        /// is not Manual.
        /// </summary>
        public KeyValuePair<DeviceSelectionMode, string> TelemetryReceiverSelection
        {
            get => DeviceSelectionModeOptions.First(m => m.Key == Settings.Instance.TelemetryReceiverSelection.Mode);
            set
            {
                if (value.Key != Settings.Instance.TelemetryReceiverSelection.Mode)
                {
                    string portNo = null;
                    if (value.Key == DeviceSelectionMode.Manual)
                    {
                        portNo = AvailablePorts
                            .OrderBy(m => m.Descriptor == Settings.Instance.EpdReaderSelection.PortNo && !m.IsMultiUseSupported)
                            .ThenBy(m => m.DisplayName)
                            .Select(m => m.Descriptor)
                            .FirstOrDefault();
                    }

                    Settings.Instance.TelemetryReceiverSelection = new DeviceSelection { Mode = value.Key, PortNo = portNo };
                    SendPropertyChanged(nameof(TelemetryReceiverSelection));
                }
            }
        }
        /// <summary>
        /// The getter returns null when the stored descriptor is not currently among
        /// AvailablePorts.
        /// </summary>
        public Port SelectedTelemetryReceiverPort
        {
            get => AvailablePorts.FirstOrDefault(m => m.Descriptor == Settings.Instance.TelemetryReceiverSelection.PortNo);
            set
            {
                // Unlike SelectedEpdReaderPorts, this always writes a new selection and raises a
                // notification, even when the port is unchanged. Outside Manual mode the stored
                // PortNo is cleared to null.
                Settings.Instance.TelemetryReceiverSelection = new DeviceSelection
                {
                    Mode = Settings.Instance.TelemetryReceiverSelection.Mode,
                    PortNo = (Settings.Instance.TelemetryReceiverSelection.Mode == DeviceSelectionMode.Manual) ? value?.Descriptor : null,
                };
                SendPropertyChanged(nameof(SelectedTelemetryReceiverPort));
            }
        }
        public string SelectedPageName
        {
            get => selectedPageName;
            set
            {
                SetProperty(ref selectedPageName, value);
            }
        }
        public bool IsSendingReport
        {
            get => isSendingReport;
            set
            {
                SetProperty(ref isSendingReport, value);
            }
        }
        public bool IsDownloadingLogsToUsb
        {
            get => isDownloadingLogsToUsb;
            set
            {
                SetProperty(ref isDownloadingLogsToUsb, value);
            }
        }
        /// <summary>
        /// ThemeOptions is null without licence info. In that case, or when no option matches, the
        /// getter yields default, which has the default Theme key and a null label.
        /// </summary>
        public KeyValuePair<Theme, string> SelectedTheme
        {
            // The null-coalescing is needed because ThemeOptions?. turns the whole expression into
            // a nullable pair.
            get => ThemeOptions?.FirstOrDefault(m => m.Key == Settings.Instance.Theme) ?? default;
            set
            {
                Settings.Instance.Theme = value.Key;
                SendPropertyChanged(nameof(SelectedTheme));
            }
        }
        public KeyValuePair<DoseProfileConfiguration, string> SelectedTransferDoseProfileConfiguration
        {
            get => DoseProfileConfigurationOptions.FirstOrDefault(m => m.Key == Settings.Instance.TransferDoseProfileConfiguration);
            set
            {
                Settings.Instance.TransferDoseProfileConfiguration = value.Key;
                SendPropertyChanged(nameof(SelectedTransferDoseProfileConfiguration));
            }
        }
        public bool IsAnonymousIssueEnabled
        {
            get => Settings.Instance.IsAnonymousIssueEnabled;
            set
            {
                Settings.Instance.IsAnonymousIssueEnabled = value;
                SendPropertyChanged(nameof(IsAnonymousIssueEnabled));
            }
        }
        public bool IsIssueForGeneralUseEnabled
        {
            get => Settings.Instance.IsIssueForGeneralUseEnabled;
            set
            {
                Settings.Instance.IsIssueForGeneralUseEnabled = value;
                SendPropertyChanged(nameof(IsIssueForGeneralUseEnabled));
            }
        }
        public bool IsUserEntryRequiredOnReturn
        {
            get => Settings.Instance.IsUserEntryRequiredOnReturn;
            set
            {
                Settings.Instance.IsUserEntryRequiredOnReturn = value;
                SendPropertyChanged(nameof(IsUserEntryRequiredOnReturn));
            }
        }

        public NetworkInfo NetworkInfo
        {
            get => networkInfo;
            set
            {
                SetProperty(ref networkInfo, value);
            }
        }

        /// <summary>
        /// True only when one of the selected EPD reader ports equals the telemetry receiver port
        /// and that port reports IsMultiUseSupported as false. If no selected port matches, ?.
        /// yields null and null == false is false. Its notification is raised from the
        /// SendPropertyChanged override.
        /// </summary>
        public bool IsPortConflictDetected
            => SelectedEpdReaderPorts.Cast<PortInfo>().Select(m => m.Port).FirstOrDefault(m => Equals(m, SelectedTelemetryReceiverPort))?.IsMultiUseSupported == false;

        /// <summary>
        /// These option setters raise no notification themselves. The matching notification is sent
        /// from Settings_PropertyChanged when Settings reports the property name it maps.
        /// </summary>
        public KeyValuePair<string, TimeSpan?> SelectedTelemetryTimeoutOption
        {
            get => TELEMETRY_TIMEOUT_OPTIONS.FirstOrDefault(m => m.Value == Settings.Instance.TelemetryTimeout);
            set
            {
                Settings.Instance.TelemetryTimeout = value.Value;
            }
        }
        public KeyValuePair<string, IssueReturnMode> SelectedIssueReturnModeOption
        {
            get => ISSUE_RETURN_MODE_OPTIONS.FirstOrDefault(m => m.Value == Settings.Instance.IssueReturnMode);
            set
            {
                Settings.Instance.IssueReturnMode = value.Value;
            }
        }
        public KeyValuePair<string, TerminalMode> SelectedTerminalModeOption
        {
            get => TERMINAL_MODE_OPTIONS.FirstOrDefault(m => m.Value == Settings.Instance.TerminalMode);
            set
            {
                Settings.Instance.TerminalMode = value.Value;
            }
        }
        /// <summary>
        /// The getter matches on the Name of the unit returned by GetTemperatureDisplayUnit, not on
        /// the raw stored string, so the selection follows the resolved unit. The setter stores the
        /// option key. The other Selected*Unit properties below follow the same pattern.
        /// </summary>
        public KeyValuePair<string, string> SelectedTemperatureUnit
        {
            get => TEMPERATURE_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetTemperatureDisplayUnit().Name);
            set
            {
                Settings.Instance.TemperatureUnit = value.Key;
            }
        }
        public KeyValuePair<string, string> SelectedDoseUnit
        {
            get => DOSE_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetDoseDisplayUnit().Name);
            set
            {
                Settings.Instance.DoseUnit = value.Key;
            }
        }
        public KeyValuePair<string, string> SelectedFlowRateUnit
        {
            get => FlOW_RATE_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetFlowRateDisplayUnit().Name);
            set
            {
                Settings.Instance.FlowRateUnit = value.Key;
            }
        }
        public KeyValuePair<string, string> SelectedVolumeUnit
        {
            get => VOLUME_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetVolumeDisplayUnit().Name);
            set
            {
                Settings.Instance.VolumeUnit = value.Key;
            }
        }

        public KeyValuePair<string, string> SelectedRadioactivityConcentrationUnit
        {
            get => RADIATION_CONCENTRATION_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetRadioactivityConcentrationDisplayUnit().Name);
            set
            {
                Settings.Instance.RadioactivityConcentrationUnit = value.Key;
            }
        }
        public KeyValuePair<string, string> SelectedDoseRateUnit
        {
            get => DOSE_RATE_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetDoseRateDisplayUnit().Name);
            set
            {
                Settings.Instance.DoseRateUnit = value.Key;
            }
        }

        public KeyValuePair<string, string> SelectedExposureRateUnit
        {
            get => EXPOSURE_RATE_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetExposureRateDisplayUnit().Name);
            set
            {
                Settings.Instance.ExposureRateUnit = value.Key;
            }
        }

        public KeyValuePair<string, string> SelectedRadioactivityUnit
        {
            get => RADIOACTIVITY_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetRadioactivityDisplayUnit().Name);
            set
            {
                Settings.Instance.RadioactivityUnit = value.Key;
            }
        }

        public KeyValuePair<string, string> SelectedCountRateUnit
        {
            get => COUNTRATE_UNIT_OPTIONS.FirstOrDefault(m => m.Key == Settings.Instance.GetCountRateDisplayUnit().Name);
            set
            {
                Settings.Instance.CountRateUnit = value.Key;
            }
        }

        public KeyValuePair<string, TimeSpan?> SelectedDisplayIdleTimeoutOption
        {
            get => DISPLAY_IDLE_TIMEOUT_OPTIONS.FirstOrDefault(m => m.Value == Settings.Instance.DisplayIdleTimeout);
            set
            {
                Settings.Instance.DisplayIdleTimeout = value.Value;
            }
        }

        /// <summary>
        /// Read-only and read from AppState, not Settings. No handler in this class raises a
        /// notification for it.
        /// </summary>
        public KeyValuePair<string, ConnectionMode> SelectedConnectionMode
            => CONNECTION_MODE_OPTIONS.FirstOrDefault(m => m.Value == AppState.Instance.ConnectionMode);

        public KeyValuePair<string, TelemetryFilterMode> SelectedTelemetryFilterModeOption
        {
            get => TELEMETRY_FILTER_MODE_OPTIONS.FirstOrDefault(m => m.Value == Settings.Instance.TelemetryFilterMode);
            set
            {
                Settings.Instance.TelemetryFilterMode = value.Value;
            }
        }

        /// <summary>
        /// Exceptions are logged and swallowed. If enumeration fails, NetworkInfo keeps its
        /// previous value, which is null on the first call.
        /// </summary>
        public void RefreshNetworkInfo()
        {
            try
            {
                // Takes the first interface that is up, is not loopback, and has a gateway address
                // with at least one non-zero byte. An interface whose gateway bytes are all zero
                // is treated as having no gateway.
                var wifiInfo
                    = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(m => m.OperationalStatus == OperationalStatus.Up && m.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .Select(m => new NetworkInterfaceInfo(m))
                        .FirstOrDefault(m => m.GatewayAddress != null && Array.FindIndex(m.GatewayAddress.GetAddressBytes(), b => b != 0) >= 0);

                // When no interface qualifies, the host name is still set and both addresses are
                // null.
                NetworkInfo
                    = new NetworkInfo
                    {
                        HostName = Environment.MachineName,
                        IPv4Address = wifiInfo?.IPv4Address,
                        IPv6Address = wifiInfo?.IPv6Address
                    };
            }
            catch (Exception er)
            {
                log.Error(m => m("An error occurred when refreshing the network information.", er));
            }
        }

        /// <summary>
        /// IsSendingReport stays true for the whole send. Validation, connection or send failures
        /// propagate to the caller, and the finally block resets the flag in every case.
        /// </summary>
        public async Task SendDiagnosticsReport(string emailAddress, IDictionary<string, System.IO.Stream> attachFiles)
        {
            try
            {
                IsSendingReport = true;

                log.Debug(m => m("Sending email to {0}...", emailAddress));
                // Validation happens in two steps. MailboxAddress.TryParse rejects text that is
                // not an address at all, and the regex check then tests the parsed bare address.
                // Both failures surface as FormatException.
                if (!MailboxAddress.TryParse(emailAddress, out var toAddress))
                    throw new FormatException(string.Format("{0} is not a valid email address.", emailAddress));

                if (!RegexUtilities.IsValidEmailAddress(toAddress.Address))
                    throw new FormatException(string.Format("{0} is not a valid email address.", toAddress.Address));

                var from = new MailboxAddress("QualaNor", "noreply@reports.example");
                var message = new MimeMessage();
                message.From.Add(from);
                message.To.Add(toAddress);
                // A null LicenceInfo leaves the subject as the name and version followed by " - ".
                message.Subject = ApplicationNameAndVersion + " - " + AppState.Instance.LicenceInfo?.LicensedTo;

                var bodyBuilder = new BodyBuilder();
                bodyBuilder.TextBody = "Hi,\n\nWe're having some problems with " + ApplicationNameAndVersion + ".\n\nPlease take a look at the attached logs.\n\nThanks!";

                // Each dictionary key becomes the attachment file name and its stream the content.
                // The streams are passed through without being opened or disposed here.
                foreach (var x in attachFiles)
                    bodyBuilder.Attachments.Add(x.Key, x.Value);

                message.Body = bodyBuilder.ToMessageBody();

                using (var client = new SmtpClient())
                {
                    // SecureSocketOptions.Auto lets MailKit choose TLS or STARTTLS according to
                    // the port and what the server advertises.
                    client.Connect("auth.smtp.1and1.co.uk", 587, MailKit.Security.SecureSocketOptions.Auto);
                    // Removing XOAUTH2 from the advertised mechanisms stops MailKit from choosing
                    // it, so the username and password login below is used instead.
                    client.AuthenticationMechanisms.Remove("XOAUTH2");
                    client.Authenticate("noreply@reports.example", "<SMTP_PASSWORD>");
                    await client.SendAsync(message);
                    client.Disconnect(true);
                }
                log.Info(m => m("Sent email to {0}.", emailAddress));
            }
            finally
            {
                // Runs after success and after any exception, so the sending indicator never
                // sticks on.
                IsSendingReport = false;
            }
        }

        /// <summary>
        /// Merges the edited copies into a copy of the stored list. A config replaces the stored
        /// entry with the same SensorTypeId in place; otherwise it is appended. Stored entries for
        /// sensor types not shown here are kept unchanged.
        /// </summary>
        public void UpdateDisplayProperties()
        {
            // A null stored list starts the merge from empty. Copying first keeps the stored
            // objects untouched while merging.
            var displayProperties = Settings.Instance.DisplayProperties?.Select(m => m.JsonCopy()).ToList() ?? new List<DisplayPropertyConfig>();
            foreach (var config in DisplayPropertyConfigurations.Select(m => m.JsonCopy()))
            {
                // Uses a project Any overload that also returns the matched item. IndexOf then
                // finds that item's position so it can be replaced in place.
                if (displayProperties.Any(m => m.SensorTypeId == config.SensorTypeId, out var existing))
                {
                    var index = displayProperties.IndexOf(existing);
                    displayProperties[index] = config;
                }
                else
                {
                    displayProperties.Add(config);
                }
            }

            // Comparing the serialized JSON avoids reassigning an unchanged list. Reassigning
            // would otherwise lead Settings_PropertyChanged to repopulate every display config.
            if (JsonConvert.SerializeObject(displayProperties) != JsonConvert.SerializeObject(Settings.Instance.DisplayProperties))
                Settings.Instance.DisplayProperties = displayProperties;
        }

        /// <summary>
        /// Keeps AvailablePorts ordered by DisplayName. Every change type other than Reset is
        /// handled as "remove old items, then insert new items at their sorted position", which
        /// also covers Move and Replace.
        /// </summary>
        private void OnAvailablePortsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            log.Debug(m => m("Available ports collection changed: {0} (newItems: {1}, oldItems: {2})", e.Action, e.NewItems?.Count ?? 0, e.OldItems?.Count ?? 0));
            lock (availablePortsSyncRoot)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        // Reset rebuilds the list from the watcher's current contents instead of
                        // using the event's items.
                        AvailablePorts.Clear();
                        foreach (var item in portWatcher.AvailablePorts)
                        {
                            // The insert position is the count of existing items whose name sorts
                            // before the new one. For example, with [COM1, COM3], inserting COM2
                            // counts 1 and inserts at index 1. An item with an equal name goes
                            // before existing equal names.
                            var index = AvailablePorts.Count(m => string.Compare(m.DisplayName, item.DisplayName) < 0);
                            AvailablePorts.Insert(index, item);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        // Old items are removed first, so for a Replace the new item is positioned
                        // without the one it replaces.
                        if (e.OldItems != null)
                        {
                            foreach (Port item in e.OldItems)
                                AvailablePorts.Remove(item);
                        }

                        if (e.NewItems != null)
                        {
                            foreach (Port item in e.NewItems)
                            {
                                var index = AvailablePorts.Count(m => string.Compare(m.DisplayName, item.DisplayName) < 0);
                                AvailablePorts.Insert(index, item);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Same sorted mirroring as OnAvailablePortsCollectionChanged, but for PortInfo items,
        /// ordered by their Port's DisplayName.
        /// </summary>
        private void OnAvailablePortInfosCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            log.Debug(m => m("Available port information collection changed: {0} (newItems: {1}, oldItems: {2})", e.Action, e.NewItems?.Count ?? 0, e.OldItems?.Count ?? 0));
            // This lock is separate from availablePortsSyncRoot, so the two mirrors are updated
            // independently.
            lock (availablePortInfosSyncRoot)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                        AvailablePortInfos.Clear();
                        foreach (var item in portWatcher.AvailablePortInfos)
                        {
                            var index = AvailablePortInfos.Count(m => string.Compare(m.Port.DisplayName, item.Port.DisplayName) < 0);
                            AvailablePortInfos.Insert(index, item);
                        }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        if (e.OldItems != null)
                        {
                            foreach (PortInfo item in e.OldItems)
                                AvailablePortInfos.Remove(item);
                        }

                        if (e.NewItems != null)
                        {
                            foreach (PortInfo item in e.NewItems)
                            {
                                var index = AvailablePortInfos.Count(m => string.Compare(m.Port.DisplayName, item.Port.DisplayName) < 0);
                                AvailablePortInfos.Insert(index, item);
                            }
                        }
                        break;
                }
            }
        }

        // Override SendPropertyChanged to be mindful of changes when SelectedTelemetryReceiverPort or SelectedEpdReaderPorts.
        protected override void SendPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The base notification is sent first. The recursive call for IsPortConflictDetected
            // re-enters this override but does not match either name, so it stops after one level.
            base.SendPropertyChanged(propertyName);
            if (nameof(SelectedTelemetryReceiverPort).Equals(propertyName)
                || nameof(SelectedEpdReaderPorts).Equals(propertyName))
            {
                SendPropertyChanged(nameof(IsPortConflictDetected));
            }
        }

        /// <summary>
        /// A null event argument is treated as "everything changed": the constructor uses it for
        /// the initial refresh. Otherwise only the branch whose Settings property name matches
        /// runs.
        /// </summary>
        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changing a selection affects both the mode and the port properties, so both are
            // notified. Through the SendPropertyChanged override, the port notification also
            // refreshes IsPortConflictDetected.
            if (e == null || e.PropertyName == nameof(Settings.Instance.TelemetryReceiverSelection))
            {
                SendPropertyChanged(nameof(TelemetryReceiverSelection));
                SendPropertyChanged(nameof(SelectedTelemetryReceiverPort));
            }
            if (e == null || e.PropertyName == nameof(Settings.Instance.EpdReaderSelection))
            {
                SendPropertyChanged(nameof(EpdReaderSelection));
                SendPropertyChanged(nameof(SelectedEpdReaderPorts));
            }
            if (e == null || e.PropertyName == nameof(Settings.Instance.DisplayProperties))
            {
                // PopulateObject overwrites each existing config from a serialized copy of the
                // stored one. The instances in DisplayPropertyConfigurations stay the same while
                // their values follow Settings.
                foreach (var m in DisplayPropertyConfigurations)
                {
                    JsonConvert.PopulateObject(
                        JsonConvert.SerializeObject(Settings.Instance.GetDisplayPropertyConfig(m.SensorType)),
                        m);
                }
            }
            if (e == null || e.PropertyName == nameof(Settings.Instance.TelemetryTimeout))
            {
                SendPropertyChanged(nameof(SelectedTelemetryTimeoutOption));
            }

            // Each stored unit name maps to its Selected*Unit property, so changes made elsewhere
            // also update the selection shown here.
            if (e == null || e.PropertyName == nameof(Settings.Instance.TemperatureUnit))
                SendPropertyChanged(nameof(SelectedTemperatureUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.DoseUnit))
                SendPropertyChanged(nameof(SelectedDoseUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.FlowRateUnit))
                SendPropertyChanged(nameof(SelectedFlowRateUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.VolumeUnit))
                SendPropertyChanged(nameof(SelectedVolumeUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.RadioactivityConcentrationUnit))
                SendPropertyChanged(nameof(SelectedRadioactivityConcentrationUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.DoseRateUnit))
                SendPropertyChanged(nameof(SelectedDoseRateUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.ExposureRateUnit))
                SendPropertyChanged(nameof(SelectedExposureRateUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.RadioactivityUnit))
                SendPropertyChanged(nameof(SelectedRadioactivityUnit));
            if (e == null || e.PropertyName == nameof(Settings.Instance.CountRateUnit))
                SendPropertyChanged(nameof(SelectedCountRateUnit));


            if (e == null || e.PropertyName == nameof(Settings.Instance.IssueReturnMode))
            {
                SendPropertyChanged(nameof(SelectedIssueReturnModeOption));
            }
            if (e == null || e.PropertyName == nameof(Settings.Instance.TerminalMode))
            {
                SendPropertyChanged(nameof(SelectedTerminalModeOption));
            }
            if (e == null || e.PropertyName == nameof(Settings.Instance.TelemetryFilterMode))
            {
                SendPropertyChanged(nameof(SelectedTelemetryFilterModeOption));
            }
        }

        /// <summary>
        /// Undoes the subscriptions made in the constructor. Until then, the singleton Settings and
        /// the port watcher keep references to this instance through their event handlers.
        /// </summary>
        public void Dispose()
        {
            log.Debug("Disposing...");
            TelemetryDiagnoser?.Dispose();
            // After this, changes to Settings no longer raise notifications on this view model.
            Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
            portWatcher.AvailablePortInfos.DetachCollectionChanged(OnAvailablePortInfosCollectionChanged, true);
            portWatcher.AvailablePorts.DetachCollectionChanged(OnAvailablePortsCollectionChanged, true);
            log.Debug("Disposed.");
        }
    }
}
