using System.Reflection;
using BraviTra.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace BraviTra.Host;

/// <summary>
/// What a platform gives Xamarin.Forms, with no screen: the calling thread is the main thread (main-thread calls run
/// inline), timers and the animation ticker run on the thread pool, and views and pages hear when they are shown
/// (what the WPF platform and its lifecycle effect report).
/// </summary>
public class HeadlessPlatform : IPlatformServices, ISystemResourcesProvider
{
    /// <summary>
    /// Animations start and stop on any thread here, and the ticks come from the thread pool: the ticker's list of
    /// timeouts is changed and read under one lock, as on a screen's single thread.
    /// </summary>
    private class TimerTicker : Ticker
    {
        private readonly object gate = new();
        private Timer timer;

        public override int Insert(Func<long, bool> timeout)
        {
            lock (gate)
                return base.Insert(timeout);
        }

        public override void Remove(int handle)
        {
            lock (gate)
                base.Remove(handle);
        }

        public override void Remove(int handle, IDispatcher dispatcher)
        {
            lock (gate)
                base.Remove(handle, dispatcher);
        }

        protected override void EnableTimer() => timer ??= new Timer(_ => { lock (gate) SendSignals(); }, null, 0, 15);

        protected override void DisableTimer()
        {
            timer?.Dispose();
            timer = null;
        }
    }

    public bool IsInvokeRequired => false;
    public string RuntimePlatform => "WPF";
    public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
    public void BeginInvokeOnMainThread(Action action) => action();
    public Ticker CreateTicker() => new TimerTicker();
    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
    public string GetHash(string input) => Convert.ToHexString(System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
    public string GetMD5Hash(string input) => Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(input)));
    public Color GetNamedColor(string name) => Color.Default;
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new(new Size(0, 0));
    public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => await new HttpClient().GetStreamAsync(uri, cancellationToken);
    public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
    public void OpenUriAction(Uri uri) { }
    public void QuitApplication() { }

    /// <summary>Calls back after each interval until the callback returns false.</summary>
    public void StartTimer(TimeSpan interval, Func<bool> callback)
        => Task.Run(async () =>
        {
            do
                await Task.Delay(interval);
            while (callback());
        });

    public IResourceDictionary GetSystemResources() => new ResourceDictionary();

    /// <summary>
    /// Tells the application's views and pages what a screen would: a view joining the application's tree is loaded
    /// and one leaving it unloaded; the page shown (the main page, or the current page of a navigation page) appears,
    /// and the one it replaces disappears.
    /// </summary>
    public static void RaiseLifecycle(Application application)
    {
        application.DescendantAdded += (_, e) => Raise(e.Element, (effect, element) => effect.RaiseLoaded(element));
        application.DescendantRemoved += (_, e) => Raise(e.Element, (effect, element) => effect.RaiseUnloaded(element));

        Page shown = null;
        void Show(Page page)
        {
            if (page == shown)
                return;
            shown?.SendDisappearing();
            shown = page;
            page?.SendAppearing();
        }
        void OnNavigated(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(NavigationPage.CurrentPage) && sender == application.MainPage)
                Show(((NavigationPage)sender).CurrentPage);
        }
        application.PropertyChanging += (_, e) =>
        {
            if (e.PropertyName == nameof(Application.MainPage) && application.MainPage != null)
                RaiseTree(application.MainPage, (effect, element) => effect.RaiseUnloaded(element));
        };
        application.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName != nameof(Application.MainPage) || application.MainPage == null)
                return;
            RaiseTree(application.MainPage, (effect, element) => effect.RaiseLoaded(element));
            if (application.MainPage is NavigationPage navigation)
            {
                navigation.PropertyChanged -= OnNavigated;
                navigation.PropertyChanged += OnNavigated;
                Show(navigation.CurrentPage);
            }
            else
                Show(application.MainPage);
        };
    }

    private static void RaiseTree(Element element, Action<ViewLifecycleEffect, Element> raise)
    {
        Raise(element, raise);
        foreach (var child in ((IElementController)element).LogicalChildren.ToArray())
            RaiseTree(child, raise);
    }

    private static void Raise(Element element, Action<ViewLifecycleEffect, Element> raise)
    {
        foreach (var effect in element.Effects.OfType<ViewLifecycleEffect>())
            raise(effect, element);
    }
}
