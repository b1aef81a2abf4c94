using System;

namespace Sylenix.CS.Universal.Classes {
    /// <summary>
    /// An IDisposable implementation that does nothing when the Dispose method is called.
    /// </summary>
    public class NoOpDisposable : IDisposable {
        /// <see cref="IDisposable.Dispose"/>
        public void Dispose() {
        }
    }
}
