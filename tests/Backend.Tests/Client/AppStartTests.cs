using Autofac;
using BraviTra;
using BraviTra.Core.Ports;
using BraviTra.Pages;
using BraviTra.Services;
using BraviTra.Telemetry;
using BraviTra.Wpf.Services;
using Plugin.Settings.Abstractions;
using QualaNor.Client.Shared.Interfaces;
using Sylenix.CS.Models;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Telemetry;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace Backend.Tests.Client;

/// <summary>
/// The client's tests share its process-wide state (settings, service locator, the logging adapter the app
/// sets, the Forms platform), so they run one at a time and apart from the other tests.
/// </summary>
[CollectionDefinition("Client", DisableParallelization = true)]
public class ClientCollection;

[Collection("Client")]
public class AppStartTests
{
    /// <summary>What a platform host gives Xamarin.Forms: one thread, the main thread, and no screen.</summary>
    private class HeadlessPlatform : IPlatformServices
    {
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => "WPF";
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public void BeginInvokeOnMainThread(Action action) => action();
        public Ticker CreateTicker() => throw new NotSupportedException();
        public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => input;
        public string GetMD5Hash(string input) => input;
        public Color GetNamedColor(string name) => Color.Default;
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new(new Size(0, 0));
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() { }
        public void StartTimer(TimeSpan interval, Func<bool> callback) { }
    }

    private class NoSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Registers what a host must: settings storage, and port watching with no ports and no receivers.</summary>
    private class HeadlessStartup : StartupService
    {
        public override void RegisterPlatformSpecificDependencies(ContainerBuilder builder)
        {
            builder.RegisterInstance<ISettings>(new SettingsStorageTests.MemorySettings());
            builder.RegisterInstance<TelemetryReceiverFactory>((port, token) => Task.FromResult<ITelemetryReceiver>(null));
            builder.Register(context => new DeviceIdentifyingPortWatcher(null, new CompositePortWatcher(Array.Empty<PortWatcher>())));
        }
    }

    [Fact]
    public void A_terminal_not_yet_set_up_starts_on_the_getting_started_page()
    {
        NotifyPropertyChanged.IsGuiThreadFunc = () => true;
        Device.PlatformServices = new HeadlessPlatform();
        DependencyService.RegisterSingleton<ISystemResourcesProvider>(new NoSystemResources());
        DependencyService.RegisterSingleton<IPackageInformationService>(new PackageInformationService());
        DependencyService.RegisterSingleton<StartupService>(new HeadlessStartup());

        var app = new App();
        app.LoadStartupPageAsync();

        var navigation = Assert.IsType<NavigationPage>(app.MainPage);
        Assert.IsType<GettingStartedPage>(navigation.CurrentPage);
    }
}
