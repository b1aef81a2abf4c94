/*
 * Keeps the app-wide domain state in step with a Domain loaded through a collection-changed
 * client. Create loads Domain by the current DomainId. A property-changing hook then moves the
 * PropertyChanged subscription from the old Domain to the new one, and copies the ID and
 * connection state into AppState. Dispose unloads the Domain and removes the hooks.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Sylenix.CS.Models;
using Sylenix.CS.Universal.Classes;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.ViewModels.Server.Responses;
using PropertyChangingEventArgs = Sylenix.CS.EventArguments.PropertyChangingEventArgs;
using BraviTra.Core.Models;

namespace BraviTra.Core.SignalR;

public class DomainObservable : NotifyPropertyChanged, IDisposable {
    private Domain? domain;

    private DomainObservable() {
        // The hook is registered before any load, so the first Domain assigned is already
        // subscribed.
        AttachPropertyChanging<DomainObservable>(m => m.Domain, OnDomainChanging);
    }

    // Releases the domain loaded in Create and stops following it, so a later Create loads it
    // again through its own client.
    public void Dispose() {
        this.UnloadProperty(m => m.Domain, m => m.DomainId);
        DetachPropertyChanging<DomainObservable>(m => m.Domain, OnDomainChanging);
        if (this.domain != null)
            this.domain.PropertyChanged -= Domain_PropertyChanged;
    }

    public Domain? Domain {
        get => this.domain;
        set => SetProperty(ref this.domain, value);
    }

    /// <summary>
    /// Load key read from AppState, which Domain_PropertyChanged itself rewrites.
    /// </summary>
    public Guid? DomainId => AppState.Instance.Domain?.ID;

    public static async Task<IDisposable> Create(CollectionChangedClient collectionChangedClient) {
        // Without a current domain ID there is nothing to load, so a do-nothing disposable is
        // returned.
        if (!AppState.Instance.Domain.ID.HasValue)
            return new NoOpDisposable();

        var observable = new DomainObservable();
        observable.LoadProperty(m => m.Domain, collectionChangedClient,
            "SyncQueueing/GetConnectionStatus", m => m.DomainId);

        return observable;
    }

    private void OnDomainChanging(DomainObservable observable, PropertyChangingEventArgs args) {
        if (args.OldValue is Domain oldDomain)
            oldDomain.PropertyChanged -= Domain_PropertyChanged;

        if (args.NewValue is Domain newDomain) {
            newDomain.PropertyChanged += Domain_PropertyChanged;
            // Called once directly so AppState reflects the new Domain at once, not only after its
            // next change; the handler never reads its event args.
            Domain_PropertyChanged(newDomain, null!);
        }
    }

    private void Domain_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
        var domain = (Domain)sender!;

        // AppState gets a fresh DomainItem holding only these two values, rather than having its
        // existing item changed.
        if (domain != null)
            AppState.Instance.Domain = new DomainItem {
                ID = domain.ID,
                ClientToHostConnectionState = domain.ClientToHostConnectionState
            };
    }
}
