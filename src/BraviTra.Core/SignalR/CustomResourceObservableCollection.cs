/*
 * Keeps CustomResourceManager in step with the server's custom resources. Create subscribes to
 * CustomResources/GetMany through the CollectionChangedClient. From then on, every collection
 * change, and every PropertyChanged of an item added through a change, pushes the whole collection
 * into CustomResourceManager.Instance. Dispose detaches the collection handler and asks the remote
 * collection to unsubscribe.
 */
using System.Collections.Specialized;
using System.ComponentModel;
using Sylenix.Collections.Specialized;
using BraviTra.Core.ViewModels.Server;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Interfaces;

namespace BraviTra.Core.SignalR;

using CustomResourceCollection = RemoteObservableCollection<CustomResource>;

public class CustomResourceObservableCollection : IDisposable {
    private readonly CustomResourceCollection observableCollection;


    private CustomResourceObservableCollection(CustomResourceCollection observableCollection) {
        this.observableCollection = observableCollection;
        this.observableCollection.AttachCollectionChanged(ObservableCollection_CollectionChanged);
    }


    public void Dispose() {
        this.observableCollection.DetachCollectionChanged(ObservableCollection_CollectionChanged);
        this.observableCollection.TryUnsubscribeAsync();
    }

    public static async Task<CustomResourceObservableCollection> Create(CollectionChangedClient collectionChangedClient) {
        return new CustomResourceObservableCollection(
            await collectionChangedClient.CreateCollection<CustomResource>("CustomResources/GetMany")
                .ConfigureAwait(false));
    }

    private void ObservableCollection_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
        // Removed items are unhooked so they stop pushing updates; added items are hooked so that
        // edits to them push the collection again.
        if (e.OldItems != null)
            foreach (CustomResource item in e.OldItems)
                item.PropertyChanged -= CustomResource_PropertyChanged;

        if (e.NewItems != null)
            foreach (CustomResource item in e.NewItems)
                item.PropertyChanged += CustomResource_PropertyChanged;

        // Also pushes once per change, since adds and removes raise no PropertyChanged; the
        // handler ignores its arguments, so null is passed.
        CustomResource_PropertyChanged(null, null!);
    }

    private void CustomResource_PropertyChanged(object? sender, PropertyChangedEventArgs e) {
        CustomResourceManager.Instance.SetCustomResources(this.observableCollection);
    }
}
