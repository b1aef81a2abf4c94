using System;
using System.Threading.Tasks;

namespace Sylenix
{
    /// <summary>
    /// Provides a mechanism for releasing resources asynchronously.
    /// </summary>
    public interface IAsyncDisposable
    {
        /// <summary>
        /// Asynchronously cleans up resources when disposing the object.
        /// </summary>
        /// <returns>A <see cref="Task"/> representing the work being done.</returns>
        Task Dispose();
    }
}
