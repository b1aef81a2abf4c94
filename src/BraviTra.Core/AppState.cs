/*
 * Holds application-wide settings and status in one shared instance, which is created and filled
 * from stored values the first time the type is used. Each settable property goes through
 * SetProperty from the StoredSettings base, which raises change notifications. The static
 * constructor attaches Instance_PropertyChanged only after loading, so values set at startup do
 * not reach that handler. Several read-only properties are worked out on each access from the
 * licence or from services resolved through ServiceLocator, and a change to LicenceInfo also
 * raises notifications for the properties that depend on it.
 */
using System.Diagnostics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Classes;
using BraviTra.Core.Json.Attributes;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Net;
using BraviTra.Core.Resources;
using BraviTra.Core.Services;
using BraviTra.Reader;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.Rpc1000;
using QualaNor.SensorTypes.Wam500;
using Sylenix.CS.Universal.Extensions;
using Sylenix.Logging;
using BraviTra.Telemetry.Interfaces;
using BraviTra.Core.Abstract;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Adr1500;
using BraviTra.Core;
using BraviTra.Core.Models;

namespace BraviTra.Core;

public class AppState : StoredSettings, ITelemetryAppState, ISyncClientStatus
{
    private LogLevel logLevel;
    private bool isSelfHostingSupported;
    private bool isLightControllerSupported;
    private bool isSelfHostEnabled;
    private ConnectionMode connectionMode;
    private string? accessToken;
    private string? serverThumbprint;
    private ExportPeriod exportPeriod;
    private string? startupPage;
    private ProximitySessionRecord currentSessionRecord = default!;
    private string? serverUrl;
    private LicenceInfo? licenceInfo;
    private ZoneItem? zone;
    private DomainItem? domain;
    private bool isApplicationSuspended;
    private bool isSyncClientConfigured;

    private static ILogger log => LogHelper.GetLogger<AppState>();

    /// <summary>
    /// Runs once, on the first reference to AppState. It warns when the service provider is not yet
    /// set, because the computed properties below resolve their services through it.
    /// </summary>
    static AppState()
    {
        // Offer warning if AppState dependency ServiceLocator is not yet configured.
        if (ServiceLocator.ServiceProvider == null)
        {
            var message = "ServiceLocator.ServiceProvider is null." +
                              " This means that AppState.Instance was referenced before the App.container had finished configuring." +
                              " This can cause unpredicable behaviour.";

            log.Warn(message);
        }

        // Instance is assigned only after LoadFromStorage finishes, so no caller can reach a
        // half-loaded object through the property.
        var instance = new AppState();
        instance.LoadFromStorage();

        Instance = instance;

        Instance.PropertyChanged += Instance_PropertyChanged<AppState>;
    }

    public static AppState Instance { get; }

    protected override void LoadFromStorage()
    {
        // Suspension is never read from storage, so every load starts as not suspended.
        IsApplicationSuspended = false;

        IsSelfHostingSupported = GetValueOrDefault(nameof(IsSelfHostingSupported), false);
        IsLightControllerSupported = GetValueOrDefault(nameof(IsLightControllerSupported), false);
        // Enums are stored as their int value and cast back. When nothing is stored, the level is
        // Debug if a debugger is attached and Information otherwise.
        LogLevel = (LogLevel)GetValueOrDefault(nameof(LogLevel), (int)(Debugger.IsAttached
            ? LogLevel.Debug
            : LogLevel.Information));

        AccessToken = GetValueOrDefault(nameof(AccessToken), default(string));
        ServerThumbprint = GetValueOrDefault(nameof(ServerThumbprint), default(string));
        ExportPeriod = (ExportPeriod)GetValueOrDefault(nameof(ExportPeriod), (int)default(ExportPeriod));
        StartupPage = GetValueOrDefault(nameof(StartupPage), default(string));

        IsSelfHostEnabled = GetValueOrDefault(nameof(IsSelfHostEnabled), false);
        ConnectionMode = (ConnectionMode)GetValueOrDefault(nameof(ConnectionMode), (int)default(ConnectionMode));
        ServerUrl = GetValueOrDefault(nameof(ServerUrl), default(string));

        IsSyncClientConfigured = GetValueOrDefault(nameof(IsSyncClientConfigured), false);

        // Object-valued settings are stored as JSON. LicenceInfo and Zone become null when no
        // value is stored.
        LicenceInfo = GetJsonValueOrDefault<LicenceInfo>(nameof(LicenceInfo), default);
        Zone = GetJsonValueOrDefault<ZoneItem>(nameof(Zone), default);
        // The session record falls back to a new instance rather than null, which matches the
        // non-null field declaration.
        CurrentSessionRecord = GetJsonValueOrDefault(nameof(CurrentSessionRecord), new ProximitySessionRecord());
    }

    public LogLevel LogLevel
    {
        get => logLevel;
        set => SetProperty(ref logLevel, value);
    }

    public bool IsTelemetryEnabled
    {
        get
        {
            // When an EpdReaderFactory is registered, the licence flag decides, and telemetry
            // counts as on if no licence is loaded. When that service is not registered, this
            // property returns true.
            if (ServiceLocator.ServiceProvider.GetService<EpdReaderFactory>() != null)
            {
                return LicenceInfo?.IsTelemetryEnabled ?? true;
            }

            return true;
        }
    }

    public bool IsSelfHostingSupported
    {
        get => isSelfHostingSupported;
        set => SetProperty(ref isSelfHostingSupported, value);
    }

    public bool IsLightControllerSupported
    {
        get => isLightControllerSupported;
        set => SetProperty(ref isLightControllerSupported, value);
    }

    public bool IsSelfHostEnabled
    {
        get => isSelfHostEnabled;
        set => SetProperty(ref isSelfHostEnabled, value);
    }

    public ConnectionMode ConnectionMode
    {
        get => connectionMode;
        set => SetProperty(ref connectionMode, value);
    }

    /// <summary>
    /// False whenever no licence is loaded.
    /// </summary>
    public bool IsDemoModeSupported => LicenceInfo?.IsDemoModeSupported ?? false;

    [SensitiveData]
    public string? AccessToken
    {
        get => accessToken;
        set => SetProperty(ref accessToken, value);
    }

    public string? ServerThumbprint
    {
        get => serverThumbprint;
        set => SetProperty(ref serverThumbprint, value);
    }

    public ExportPeriod ExportPeriod
    {
        get => exportPeriod;
        set => SetProperty(ref exportPeriod, value);
    }

    public string? StartupPage
    {
        get => startupPage;
        set => SetProperty(ref startupPage, value);
    }

    public ProximitySessionRecord CurrentSessionRecord
    {
        get => currentSessionRecord;
        set => SetProperty(ref currentSessionRecord, value);
    }

    public string? ServerUrl
    {
        get => serverUrl;
        set => SetProperty(ref serverUrl, value);
    }

    /// <summary>
    /// Built on every access from the shared instance's ServerUrl. A null or relative URL makes the
    /// Uri constructor throw. JsonIgnore keeps the property out of Newtonsoft serialization.
    /// </summary>
    [JsonIgnore]
    public Uri? ServerUri => new Uri(Instance.ServerUrl!, UriKind.Absolute);

    public LicenceInfo? LicenceInfo
    {
        get => licenceInfo;
        set => SetProperty(ref licenceInfo, value);
    }

    public ZoneItem? Zone
    {
        get => zone;
        set => SetProperty(ref zone, value);
    }

    public DomainItem? Domain
    {
        get => domain;
        set => SetProperty(ref domain, value);
    }

    public string DosimetrySystemName
    {
        get
        {
            // Falls back to the localized default when there is no licence or its host name is
            // null or empty.
            if (!string.IsNullOrEmpty(Instance.LicenceInfo?.HostSystemName))
            {
                return Instance.LicenceInfo!.HostSystemName!;
            }

            return LocalizedText.HostDosimetrySystemNameDefault;
        }
    }

    public bool IsApplicationSuspended
    {
        get => isApplicationSuspended;
        set => SetProperty(ref isApplicationSuspended, value);
    }

    public bool IsBrightnessControlSupported
    {
        get
        {
            var isSupported = false;

            // The service is resolved on every read. A missing service or any exception gives
            // false, and an exception also logs a warning.
            try
            {
                var service = ServiceLocator.ServiceProvider.GetService<DisplayBrightnessService>();

                isSupported = (service?.IsBrightnessControlSupported).GetValueOrDefault();
            }
            catch (Exception)
            {
                log.Warn(m => m("Error getting whether brightness control is supported. Defaulting to false"));
            }

            return isSupported;
        }
    }

    public bool IsSyncClientConfigured
    {
        get => isSyncClientConfigured;
        set => SetProperty(ref isSyncClientConfigured, value);
    }

    protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
    {
        // IsDemoModeSupported and IsTelemetryEnabled are computed from LicenceInfo, so replacing
        // the licence raises their notifications too, and they fire before the LicenceInfo
        // notification itself.
        if (nameof(LicenceInfo).Equals(propertyName))
        {
            SendPropertyChanged(nameof(IsDemoModeSupported));
            SendPropertyChanged(nameof(IsTelemetryEnabled));
        }

        base.SendPropertyChanged(propertyName);
    }
}
