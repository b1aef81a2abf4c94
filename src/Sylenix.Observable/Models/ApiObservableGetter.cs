/*
 * Request model naming a connection and an entity ID; the non-generic form fixes the ID type to
 * Guid.
 */
using System;

namespace Sylenix.Observable.Models
{
    public class ApiObservableGetter : ApiObservableGetter<Guid>
    {
        public ApiObservableGetter() : base()
        { }
    }

    public class ApiObservableGetter<T>
    {
        public string ConnectionId { get; set; }
        public T EntityId { get; set; }
    }
}
