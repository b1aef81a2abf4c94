/*
 * Bootstraps the Xamarin.Forms application. The static constructor configures logging, global
 * exception handlers and an Autofac container, publishes the container through ServiceLocator, and
 * installs a licence-based telemetry filter before any instance exists. The instance constructor
 * subscribes to Settings and AppState change events and calls each handler once with null
 * arguments, so every setting is applied at startup, and shows a blank page until
 * LoadStartupPageAsync swaps in the real one. Settings changes drive demo mode, theme colours,
 * display brightness and terminal mode; AppState changes start or stop the self-host service, copy
 * the licence and reapply the theme. Lifecycle overrides start and stop the COM port device
 * selector, and OnApplicationExit disposes the shared container.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Sylenix.CS.Models;
using Sylenix.Logging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Plugin.DeviceInfo;
using Plugin.DeviceInfo.Abstractions;
using BraviTra.Core;
using BraviTra.Core.Extensions;
using BraviTra.Core.Json;
using BraviTra.Core.Models;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.Net;
using BraviTra.Core.Ports;
using BraviTra.Core.Services;
using BraviTra.Core.Services.EpdCaching;
using BraviTra.Core.Services.Storage;
using BraviTra.Core.ViewModels.Abstractions;
using BraviTra.Helpers;
using BraviTra.Pages;
using BraviTra.Reader;
using BraviTra.Services;
using BraviTra.Telemetry;
using Serilog;
using Syncfusion.Licensing;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Providers.Epd;
using QualaNor.Providers.RadEye;
using QualaNor.Providers.RadFlash;
using QualaNor.Providers.TruDose;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Units;
using Xamarin.Forms;

namespace BraviTra
{
    public partial class App : Application
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance and static handler
        /// here. OnApplicationExit disposes it and sets it to null, which is why OnSleep checks it
        /// before resolving anything.
        /// </summary>
        private static Autofac.IContainer container;

        public App(bool isKioskModeEnabled = false)
        {
            InitializeComponent();
            IsKioskModeEnabled = isKioskModeEnabled;
            Settings.Instance.PropertyChanged += Settings_PropertyChanged;
            // Null event args make every "e == null" test in the handler true, so all settings are
            // applied once. The container it resolves from is already built, because the static
            // constructor runs before any instance constructor.
            Settings_PropertyChanged(null, null);
            AppState.Instance.PropertyChanged += AppState_PropertyChanged;
            AppState_PropertyChanged(null, null);
            SetBlankMainPage();
        }

        /// <summary>
        /// A static field initialiser, so it runs before the static constructor body. It flattens
        /// dose, dose-rate, exposure-rate and radioactivity units into one array of display names,
        /// in that order.
        /// </summary>
        public static readonly string[] UNIT_DISPLAY_NAMES = Dose.Units.Concat<Unit>(DoseRate.Units).Concat(ExposureRate.Units).Concat(Radioactivity.Units).Select(m => m.DisplayName).ToArray();

        public bool IsKioskModeEnabled { get; }

        /// <summary>
        /// A property evaluated on each use rather than a stored field, so nothing caches a logger
        /// before ConfigureLogging has run in the static constructor.
        /// </summary>
        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<App>();

        /// <summary>
        /// Two-way bindable copy of AppState.Instance.LicenceInfo, kept in step by
        /// AppState_PropertyChanged so XAML bindings can follow licence changes.
        /// </summary>
        public static readonly BindableProperty LicenceInfoProperty = BindableProperty.Create(nameof(LicenceInfo), typeof(LicenceInfo), typeof(App), null, BindingMode.TwoWay);

        public LicenceInfo LicenceInfo
        {
            get => (LicenceInfo)GetValue(LicenceInfoProperty);
            set => SetValue(LicenceInfoProperty, value);
        }

        /// <summary>
        /// Written by SetTheme, which then reads it back inside its main-thread callback to choose
        /// the palette.
        /// </summary>
        public static readonly BindableProperty ThemeProperty = BindableProperty.Create(nameof(Theme), typeof(Theme), typeof(App), default(Theme), BindingMode.TwoWay);

        public Theme Theme
        {
            get => (Theme)GetValue(ThemeProperty);
            set => SetValue(ThemeProperty, value);
        }

        static App()
        {
            // Set first, so NotifyPropertyChanged sends its GUI callbacks through
            // DeviceHelper.TryInvokeOnMainThread for everything created during the rest of
            // startup.
            NotifyPropertyChanged.RunOnGuiFunc = DeviceHelper.TryInvokeOnMainThread;
            ContainerBuilder builder = new ContainerBuilder();
            StartupService startupService = DependencyService.Get<StartupService>();
            // Logging is configured before the exception handlers are attached, so anything those
            // handlers write goes to the configured output.
            startupService.ConfigureLogging();
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            // Platform registrations come first. In Autofac the last registration of a service
            // type wins by default, so the Register calls below take precedence over any platform
            // registration for the same type.
            startupService.RegisterPlatformSpecificDependencies(builder);
            builder.Register(context => DependencyService.Get<IPackageInformationService>()).As<IPackageInformationService>();
            builder.RegisterType<GettingStartedPage>();
            builder.RegisterType<MasterPage>();
            builder.Register(context => DependencyService.Get<IScreenshotCamera>()).As<IScreenshotCamera>().SingleInstance();
            builder.RegisterType<MediaService>().SingleInstance();
            builder.RegisterType<ReinsertedEpdCacheService>().SingleInstance();
            // A delegate registration lets EpdReaderFactory be optional: ResolveOptional gives
            // null when nothing registered it, while the port watcher and telemetry factory must
            // be resolvable or the resolve throws. SingleInstance makes OnStart, OnSleep and
            // OnResume start and stop the same selector.
            builder.Register((context, parameters) =>
            {
                DeviceIdentifyingPortWatcher deviceIdentifyingPortWatcher = context.Resolve<DeviceIdentifyingPortWatcher>();
                EpdReaderFactory epdReaderFactory = context.ResolveOptional<EpdReaderFactory>();
                TelemetryReceiverFactory telemetryReceiverFactory = context.Resolve<TelemetryReceiverFactory>();
                return new ComPortDeviceSelector(deviceIdentifyingPortWatcher, epdReaderFactory, telemetryReceiverFactory);
            }).SingleInstance();
            // Exposes the Settings singleton through the container, so anything that resolves
            // Settings gets the same object whose PropertyChanged event this class watches.
            builder.Register((context, parameters) => Settings.Instance).SingleInstance();
            builder.RegisterType<RssiConfigurationSynchronizer>();
            // Autofac's IServiceProvider adapter over the same container; GetMainPage and OnStart
            // resolve through it via ServiceLocator.
            builder.RegisterType<Autofac.Extensions.DependencyInjection.AutofacServiceProvider>().As<IServiceProvider>();
            container = builder.Build();
            ServiceLocator.ServiceProvider = container.Resolve<IServiceProvider>();
            // Applies the log level stored in AppState on top of what ConfigureLogging set up.
            StartupService.SetLogLevel(AppState.Instance.LogLevel);
            SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
            // The result is discarded; the call only creates the instance. Its registration has no
            // SingleInstance, so any later Resolve would build another one.
            container.Resolve<RssiConfigurationSynchronizer>();
            // Decides whether a measurement passes. A missing sensor type or a missing licence
            // rejects it. A null LimitToSensorTypes allows every type, while an empty list allows
            // none. Otherwise the sensor type's AssetType name must be in the list: with the list
            // ["A"], a sensor named "A" passes and one named "B" is dropped.
            TelemetryUtilities.Filter = (telemetryReceiver, measurementEventArgs) =>
            {
                if (measurementEventArgs.SensorType == null)
                {
                    return false;
                }
                LicenceInfo licenceInfo = AppState.Instance.LicenceInfo;
                if (licenceInfo == null)
                {
                    return false;
                }
                if (licenceInfo.LimitToSensorTypes == null)
                {
                    return true;
                }
                if (!licenceInfo.LimitToSensorTypes.Any())
                {
                    return false;
                }
                return licenceInfo.LimitToSensorTypes.Contains(((AssetType)measurementEventArgs.SensorType).Name);
            };
        }

        /// <summary>
        /// With no server URL, a GettingStartedPage comes from the container, built fresh each call
        /// because RegisterType defaults to one instance per resolve. Otherwise the MasterPage view
        /// model is built on a thread-pool thread. ConfigureAwait(true) returns to the caller's
        /// context, so MasterPage itself is created there.
        /// </summary>
        public static async Task<Page> GetMainPage()
        {
            log.Debug("Getting main page...");
            Page mainPage = string.IsNullOrEmpty(AppState.Instance.ServerUrl)
                ? ServiceLocator.ServiceProvider.GetService<GettingStartedPage>()
                : new MasterPage
                {
                    BindingContext = await Task.Run(() => new Core.ViewModels.MasterPageViewModel()).ConfigureAwait(true)
                };
            log.Debug(m => m("Setting main page to {0}.", mainPage.GetType().Name));
            return mainPage;
        }

        /// <summary>
        /// Gives the top page of the navigation stack when the main page is a NavigationPage.
        /// Otherwise it gives the main page itself, which is the BlankPage until
        /// LoadStartupPageAsync has finished.
        /// </summary>
        public static Page GetCurrentPage()
        {
            return Current.MainPage is NavigationPage navigationPage
                ? navigationPage.CurrentPage
                : Current.MainPage;
        }

        /// <summary>
        /// async void means no caller can catch its exceptions, so the catch below is the only
        /// handling. On failure the error is logged as fatal and the BlankPage stays. Wrapping the
        /// page in a NavigationPage is what GetCurrentPage relies on.
        /// </summary>
        public async void LoadStartupPageAsync()
        {
            try
            {
                Page page = await GetMainPage().ConfigureAwait(true);
                MainPage = new NavigationPage(page);
            }
            catch (Exception ex)
            {
                log.Fatal("Failed to navigate to startup page.", ex);
            }
        }

        private void SetBlankMainPage()
        {
            // Shown from construction until LoadStartupPageAsync replaces it.
            MainPage = new BlankPage();
        }

        /// <summary>
        /// Each block reacts only to the properties it depends on. The constructor's call with null
        /// args runs all of them.
        /// </summary>
        private void Settings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || e.PropertyName == nameof(Settings.IsDemoModeEnabled))
            {
                // These are static flags on the provider classes, so demo mode applies
                // process-wide rather than per device.
                EpdProvider.IsDemoModeEnabled = Settings.Instance.IsDemoModeEnabled;
                TruDoseAnnounceProvider.IsDemoModeEnabled = Settings.Instance.IsDemoModeEnabled;
                RadEyeAnnounceProvider.IsDemoModeEnabled = Settings.Instance.IsDemoModeEnabled;
                TruDoseAnnounceProvider.IsDemoModeEnabled = Settings.Instance.IsDemoModeEnabled;
                RadEyeAnnounceProvider.IsDemoModeEnabled = Settings.Instance.IsDemoModeEnabled;
                RadFlashAnnounceProvider.IsDemoModeEnabled = Settings.Instance.IsDemoModeEnabled;
            }

            if (e == null || e.PropertyName == nameof(Settings.Theme))
            {
                SetTheme(Settings.Instance.Theme);
            }

            // Gated on AppState support, checked on every call. Any of the four brightness
            // settings triggers one UpdateSettings call that resends all four values together.
            if (AppState.Instance.IsBrightnessControlSupported)
            {
                if (e == null
                    || e.PropertyName == nameof(Settings.DisplayBrightnessPercent)
                    || e.PropertyName == nameof(Settings.DisplayIdleBrightnessPercent)
                    || e.PropertyName == nameof(Settings.DisplayIdleTimeout)
                    || e.PropertyName == nameof(Settings.IsBrightnessControlEnabled))
                {
                    container.Resolve<DisplayBrightnessService>().UpdateSettings(
                        Settings.Instance.IsBrightnessControlEnabled,
                        new DisplayBrightnessSettings
                        {
                            DisplayBrightnessPercent = Settings.Instance.DisplayBrightnessPercent,
                            IdleBrightnessPercent = Settings.Instance.DisplayIdleBrightnessPercent,
                            IdleTimeout = Settings.Instance.DisplayIdleTimeout
                        });
                }
            }

            if (e == null || e.PropertyName == nameof(Settings.IsTransferTerminal))
            {
                // Turning on a transfer terminal forces Transfer mode; turning it off leaves
                // TerminalMode as it is.
                if (Settings.Instance.IsTransferTerminal)
                {
                    // If Settings raises PropertyChanged for TerminalMode, the nested call to this
                    // handler matches none of the property checks above, so it does nothing
                    // further.
                    Settings.Instance.TerminalMode = TerminalMode.Transfer;
                }
            }
        }

        /// <summary>
        /// Stores the theme, then rewrites the shared colour resources. Each palette branch sets
        /// the same keys, so switching themes leaves no stale colours. The status-bar pair may then
        /// be overridden by the domain check. AppState_PropertyChanged calls this too, so a Domain
        /// change recomputes the status bar.
        /// </summary>
        private void SetTheme(Theme theme)
        {
            Theme = theme;

            // Resource changes are routed to the main thread, because this runs from Settings and
            // AppState event handlers as well as the constructor.
            DeviceHelper.TryInvokeOnMainThread(() =>
            {
                // Any theme other than Default gets the second palette.
                if (Theme == Theme.Default)
                {
                    Current.Resources["PrimaryBrandColor"] = Color.FromHex("CC071E");
                    Current.Resources["SecondaryBrandColor"] = Color.FromHex("D6394B");

                    Current.Resources["PrimaryButtonColor"] = Color.FromHex("CC071E");
                    Current.Resources["SuccessButtonColor"] = Color.FromHex("32B04B");
                    Current.Resources["InfoButtonColor"] = Color.FromHex("2F88C4");
                    Current.Resources["WarningButtonColor"] = Color.FromHex("FBE961");
                    Current.Resources["DefaultButtonColor"] = Color.FromHex("D9DDE0");
                    Current.Resources["DiscreteButtonColor"] = Color.FromHex("edeff0");

                    Current.Resources["PrimaryButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["SuccessButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["InfoButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["WarningButtonTextColor"] = Color.FromHex("535C61");
                    Current.Resources["DefaultButtonTextColor"] = Color.FromHex("535C61");
                    Current.Resources["DiscreteButtonTextColor"] = Color.FromHex("535C61");

                    Current.Resources["StatusBarColor"] = Color.FromHex("D9DDE0");
                    Current.Resources["StatusBarTextColor"] = Color.FromHex("535c61");

                    Current.Resources["TextColor-Success"] = Color.FromHex("FFFFFF");
                    Current.Resources["BackgroundColor-Success"] = Color.FromHex("32B04B");
                    Current.Resources["OutlineColor-Success"] = Color.FromHex("32B04B");

                    Current.Resources["TextColor-Warning"] = Color.FromHex("535C61");
                    Current.Resources["BackgroundColor-Warning"] = Color.FromHex("FBE961");
                    Current.Resources["OutlineColor-Warning"] = Color.FromHex("FBE961");

                    Current.Resources["TextColor-Danger"] = Color.FromHex("FFFFFF");
                    Current.Resources["BackgroundColor-Danger"] = Color.FromHex("CC071E");
                    Current.Resources["OutlineColor-Danger"] = Color.FromHex("EED3D7");
                }
                else
                {
                    Current.Resources["PrimaryBrandColor"] = Color.FromHex("DD4814");
                    Current.Resources["SecondaryBrandColor"] = Color.FromHex("F68D23");

                    Current.Resources["PrimaryButtonColor"] = Color.FromHex("DD4814");
                    Current.Resources["SuccessButtonColor"] = Color.FromHex("DD4814");
                    Current.Resources["InfoButtonColor"] = Color.FromHex("511C39");
                    Current.Resources["WarningButtonColor"] = Color.FromHex("AEA79F");
                    Current.Resources["DefaultButtonColor"] = Color.FromHex("AEA79F");
                    Current.Resources["DiscreteButtonColor"] = Color.FromHex("F2F2F2");

                    Current.Resources["PrimaryButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["SuccessButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["InfoButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["WarningButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["DefaultButtonTextColor"] = Color.FromHex("FFFFFF");
                    Current.Resources["DiscreteButtonTextColor"] = Color.FromHex("D0D0D0");

                    Current.Resources["StatusBarColor"] = Color.FromHex("000");
                    Current.Resources["StatusBarTextColor"] = Color.FromHex("FFFFFF");

                    Current.Resources["TextColor-Success"] = Color.FromHex("468847");
                    Current.Resources["BackgroundColor-Success"] = Color.FromHex("DFF0D8");
                    Current.Resources["OutlineColor-Success"] = Color.FromHex("D6E9C6");

                    Current.Resources["TextColor-Warning"] = Color.FromHex("C09853");
                    Current.Resources["BackgroundColor-Warning"] = Color.FromHex("FCF8E3");
                    Current.Resources["OutlineColor-Warning"] = Color.FromHex("FBEED5");

                    Current.Resources["TextColor-Danger"] = Color.FromHex("B94A48");
                    Current.Resources["BackgroundColor-Danger"] = Color.FromHex("F2DEDE");
                    Current.Resources["OutlineColor-Danger"] = Color.FromHex("EED3D7");
                }

                DomainItem domainItem = AppState.Instance.Domain;
                if (domainItem != null)
                {
                    // A null connection state keeps the palette's status-bar colours. A known
                    // state other than Connected switches to the SafetyYellow entries, which the
                    // indexer reads from existing resources and which throw KeyNotFoundException
                    // if absent.
                    if (domainItem.ClientToHostConnectionState.HasValue
                        && domainItem.ClientToHostConnectionState != Microsoft.AspNetCore.SignalR.Client.HubConnectionState.Connected)
                    {
                        Current.Resources["StatusBarColor"] = (Color)Current.Resources["SafetyYellow"];
                        Current.Resources["StatusBarTextColor"] = (Color)Current.Resources["SafetyYellow_Text"];
                    }
                }
            });
        }

        private void AppState_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e == null || e.PropertyName == nameof(AppState.IsSelfHostEnabled))
            {
                // Optional, so nothing is started or stopped where no QualaNor service is
                // registered.
                IQualaNorService qualaNorService = container.ResolveOptional<IQualaNorService>();
                if (qualaNorService != null)
                {
                    if (AppState.Instance.IsSelfHostEnabled)
                    {
                        Task.Run(async () =>
                        {
                            try
                            {
                                await qualaNorService.Start();
                            }
                            catch (Exception ex)
                            {
                                log.Error(m => m("An error occurred when starting the QualaNor service."), ex);
                            }
                        });
                    }
                    else if (!AppState.Instance.IsSelfHostEnabled)
                    {
                        Task.Run(async () =>
                        {
                            try
                            {
                                await qualaNorService.Stop();
                            }
                            catch (Exception ex)
                            {
                                log.Error(m => m("An error occurred when stopping the QualaNor service."), ex);
                            }
                        });
                    }
                }
            }

            if (e == null || e.PropertyName == nameof(AppState.LicenceInfo))
            {
                // Copied into the bindable property so UI bound to App.LicenceInfo updates.
                LicenceInfo = AppState.Instance.LicenceInfo;
            }

            if (e == null || e.PropertyName == nameof(AppState.Domain))
            {
                // The status-bar colour depends on the domain's connection state, so a new Domain
                // means the theme must be reapplied.
                SetTheme(Settings.Instance.Theme);
            }
        }

        /// <summary>
        /// SetObserved marks the exception as handled, so the runtime's unobserved-task escalation
        /// does not apply. The null-conditional calls tolerate null args.
        /// </summary>
        private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            log.Error("A task scheduler unobserved task exception has occurred.", e?.Exception);
            e?.SetObserved();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // The local function captures e, so either path below formats the same message.
            // Terminating exceptions go to AppExceptionHandler, and others are only logged as
            // errors.
            void LogCurrentDomainUnhandledException(Microsoft.Extensions.Logging.ILoggerExtensions.LogDelegate m)
            {
                m("An unhandled exception has occurred on the current domain. {0}", e.ExceptionObject);
            }

            if (e.IsTerminating)
            {
                AppExceptionHandler.OnUnhandledException(LogCurrentDomainUnhandledException);
            }
            else
            {
                log.Error(LogCurrentDomainUnhandledException);
            }
        }

        protected override void OnStart()
        {

            // Falls back to CrossDeviceInfo.Current when the container has no IDeviceInfo
            // registration.
            IDeviceInfo deviceInfo = ServiceLocator.ServiceProvider.GetService<IDeviceInfo>() ?? CrossDeviceInfo.Current;
            IPackageInformationService packageInformationService = ServiceLocator.ServiceProvider.GetService<IPackageInformationService>();
            IInputService inputService = DependencyService.Get<IInputService>();
            string appInfo = packageInformationService.GetApplicationNameAndVersion();
            // An empty ServerUrl counts as a first run. GetMainPage uses the same test to choose
            // GettingStartedPage.
            bool isFirstRun = string.IsNullOrEmpty(AppState.Instance.ServerUrl);

            log.Info(m => m((
                                isFirstRun
                                    ? "Application starting for the first time..."
                                    : "Application starting...")
                            + "\r\n\tApp: {0}\r\n\tDevice: {1}\r\n\tOS: {2}\r\n\tCulture: {3}\r\n\tProcess ID: {4}\r\n\tInputs: {5}",
                        $"{appInfo} ({Device.RuntimePlatform})",
                        $"{deviceInfo.DeviceName} - {deviceInfo.Manufacturer} {deviceInfo.Model} ({deviceInfo.Idiom})",
                        $"{deviceInfo.Platform} v{deviceInfo.Version} ({(Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit")})",
                        $"{CultureInfo.CurrentCulture.Name}",
                        $"{Process.GetCurrentProcess()?.Id}",
                        inputService));

            // Runs before the app state and settings are logged below.
            UwpSettingsImporter.TryImportUwpSettings();

            // The guard avoids serialising both objects when Information logging is off.
            // SensitiveJsonConvert does the serialising rather than plain Newtonsoft.
            if (log.IsEnabled(LogLevel.Information))
            {
                string appStateJson = SensitiveJsonConvert.SerializeObject(AppState.Instance, Newtonsoft.Json.Formatting.Indented);
                log.Info(m => m("Application using the following app state:\r\n{0}", appStateJson));
                string settingsJson = SensitiveJsonConvert.SerializeObject(Settings.Instance, Newtonsoft.Json.Formatting.Indented);
                log.Info(m => m("Application using the following app settings:\r\n{0}", settingsJson));
            }

            base.OnStart();

            // Fire-and-forget. An exception from either Start call is not awaited here, so it
            // reaches TaskScheduler_UnobservedTaskException only once the faulted task is
            // collected.
            Task.Run(() =>
            {
                container.Resolve<ComPortDeviceSelector>().Start();
                container.Resolve<RemovableStorageWatcher>().Start();
            });

            _ = Task.Run(async () =>
              {
                  try
                  {
                      IQualaNorService qualaNorService = ServiceLocator.ServiceProvider.GetService<IQualaNorService>();
                      // Support is inferred from whether the optional services are registered at
                      // all.
                      AppState.Instance.IsSelfHostingSupported = qualaNorService != null;

                      ILightControlService lightControlService = ServiceLocator.ServiceProvider.GetService<ILightControlService>();
                      // The && short-circuits, so GetIsSupported is called only when a light
                      // control service is registered.
                      AppState.Instance.IsLightControllerSupported = lightControlService != null && await lightControlService.GetIsSupported().ConfigureAwait(false);
                  }
                  catch (Exception ex)
                  {
                      log.Error(m => m("An error occurred during asynchronous start up."), ex);
                  }
              });
        }

        protected override void OnSleep()
        {
            // Skipped on macOS and after OnApplicationExit has nulled the container. Stopping the
            // selector here is undone by OnResume starting it again.
            if (container != null && Device.RuntimePlatform != "macOS")
            {
                log.Info(m => m("System power mode has changed to sleep"));
                container.Resolve<ComPortDeviceSelector>().Stop();
                TurnOffLights();
                AppState.Instance.IsApplicationSuspended = true;
            }
            base.OnSleep();
        }

        /// <summary>
        /// Setting AlarmState.Unknown is how the lights are switched off. It runs only when a
        /// controller is registered and light control is enabled. The calling thread blocks on
        /// GetResult until the background task ends.
        /// </summary>
        private static void TurnOffLights()
        {
            ILightControlService lightController = container.ResolveOptional<ILightControlService>();
            if (lightController != null && Settings.Instance.IsLightControlEnabled)
            {
                try
                {
                    // The 500 ms token goes to Task.Run and SetAlarmState, but GetIsSupported
                    // takes none. If the token fires before the task starts, GetResult throws
                    // TaskCanceledException, which the outer catch logs. The using disposes the
                    // source only after GetResult returns.
                    using (CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(500)))
                    {
                        Task.Run(async () =>
                        {
                            try
                            {
                                if (await lightController.GetIsSupported().ConfigureAwait(false))
                                {
                                    await lightController.SetAlarmState(AlarmState.Unknown, cts.Token);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Warn(m => m("Unable to turn off lights. {0}", ex.Message));
                            }
                        }, cts.Token).ConfigureAwait(false).GetAwaiter().GetResult();
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(m => m("Unable to turn off lights. {0}", ex.Message));
                }
            }
        }

        protected override void OnResume()
        {
            // Mirrors OnSleep: the selector is restarted on a background thread and the suspended
            // flag is cleared, except on macOS.
            base.OnResume();
            if (Device.RuntimePlatform != "macOS")
            {
                log.Info(m => m("System power mode has changed to resume"));
                Task.Run(() =>
                {
                    container.Resolve<ComPortDeviceSelector>().Start();
                });
                AppState.Instance.IsApplicationSuspended = false;
            }
        }

        /// <summary>
        /// Order matters: TurnOffLights resolves from the container, so it must run before Dispose.
        /// Log.CloseAndFlush comes last so the messages above are written out. After this,
        /// container is null.
        /// </summary>
        public static void OnApplicationExit()
        {
            log.Info("Application exited.");
            TurnOffLights();
            container.Dispose();
            container = null;
            Log.CloseAndFlush();
        }

        private static void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            try
            {
                // The handler detaches itself while logging, so an exception thrown inside the
                // logging call cannot re-enter it recursively. The finally reattaches it even if
                // logging throws. The subscription is static, so first-chance exceptions on other
                // threads during this window are not logged.
                AppDomain.CurrentDomain.FirstChanceException -= CurrentDomain_FirstChanceException;
                log.Trace("A first chance exception has occurred on the current domain.", e?.Exception);
            }
            finally
            {
                AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;
            }
        }
    }
}
