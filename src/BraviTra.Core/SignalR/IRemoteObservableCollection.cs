/*
 * Observable list tied to an optional subscription id. It is updated from saved-change event
 * arguments and can unsubscribe asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Threading.Tasks;
using Sylenix.Observable.EventArguments;

namespace BraviTra.Core.SignalR;

public interface IRemoteObservableCollection : INotifyCollectionChanged, IList
{
    Guid? SubscriptionId { get; }

    void Update(SavedChangesEventArgs args);

    Task Unsubscribe();
}
