using System;

namespace Sylenix.Observable.Interfaces
{
    /// <summary>
    /// A Server Observable is a type created by the observable service, and is intended to be used by
    /// backing services and data handlers to wrap data payloads to be sent to observables on connected clients.
    /// It will not typically be consumed by client code.
    /// </summary>
    public interface IServerObservable : IDisposable
    {
        /// <summary>
        /// This is assigned by the observable service later.
        /// </summary>
        Guid SubscriptionID { get; set; }

        /// <summary>
        /// An optional description that can be used in logging.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The type of items that this observable is interested in.  
        /// </summary>
        Type ItemType { get; }

        /// <summary>
        /// A counter used to track how many operations are currently using the observable.
        /// Allows for asynchonous removal of the observable intead of starting
        /// a blocking operation or creating a longer lasting lock within the observable service.
        /// </summary>
        int UsageCount { get; set; }
    }
}
