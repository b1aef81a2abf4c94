/*
 * Base class for detail pages that follow the master view model's server status. Init subscribes
 * to the master's ServerStatus changing event and runs OnServerConnected at once if the server is
 * already connected. Dispose mirrors this by detaching and running OnServerDisconnected. Derived
 * classes call Init themselves, after their own fields are set.
 */
using System.Linq.Expressions;
using Sylenix.CS.EventArguments;
using Sylenix.CS.Models;
using BraviTra.Core.Net;
using BraviTra.Core.Ports;
using BraviTra.Core.Services.EpdCaching;

namespace BraviTra.Core.ViewModels;

public abstract class DetailPageViewModel : NotifyPropertyChanged, IDisposable
{
    protected readonly MasterPageViewModel master;

    private ServerStatus serverStatus;

    public QualaNorClient Client => master.Client;

    public ComPortDeviceSelector DeviceSelector => master.DeviceSelector;
    
    public ReinsertedEpdCacheService ReinsertedEpdCacheService => master.ReinsertedEpdCacheService;

    public ServerStatus ServerStatus
    {
        get => serverStatus;
        set => SetProperty(ref serverStatus, value);
    }

    protected DetailPageViewModel(MasterPageViewModel masterPageViewModel)
    {
        this.master = masterPageViewModel;
    }

    /// <summary>
    /// Adds no handler of its own, so a derived page that never calls Init keeps ServerStatus at
    /// its default value and never gets a connect or disconnect hook.
    /// </summary>
    protected virtual void Init()
    {
        master.AttachPropertyChanging<MasterPageViewModel>(m => m.ServerStatus, Master_OnServerStatusChanging);

        if (master.ServerStatus == ServerStatus.Connected)
        {
            OnServerConnected();
        }
    }

    public virtual void Dispose()
    {
        master.DetachPropertyChanging<MasterPageViewModel>(m => m.ServerStatus, Master_OnServerStatusChanging);

        // Matches the connect hook that Init or the handler ran, so a page disposed while
        // connected still gets its disconnect hook.
        if (master.ServerStatus == ServerStatus.Connected)
        {
            OnServerDisconnected();
        }
    }

    /// <summary>
    /// Order matters here: OnServerDisconnected runs while ServerStatus still holds the old value,
    /// and OnServerConnected runs after it holds the new one. For example, going from Connected to
    /// Disconnected calls only the disconnect hook.
    /// </summary>
    private void Master_OnServerStatusChanging(object sender, PropertyChangingEventArgs args)
    {
        var oldStatus = (ServerStatus)args.OldValue;
        var newStatus = (ServerStatus)args.NewValue;

        if (oldStatus == ServerStatus.Connected)
        {
            OnServerDisconnected();
        }

        ServerStatus = newStatus;

        if (newStatus == ServerStatus.Connected)
        {
            OnServerConnected();
        }
    }

    protected abstract void OnServerConnected();
    protected abstract void OnServerDisconnected();
}
