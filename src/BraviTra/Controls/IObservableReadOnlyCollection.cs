using System.Collections.Generic;
using System.Collections.Specialized;

namespace BraviTra.Controls
{
    /// <summary>A read-only list that tells when its items change.</summary>
    public interface IObservableReadOnlyCollection<out T> : IReadOnlyList<T>, INotifyCollectionChanged
    {
    }
}
