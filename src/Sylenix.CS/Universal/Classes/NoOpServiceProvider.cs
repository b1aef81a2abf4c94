using System;

namespace Sylenix.CS.Universal.Classes {
    /// <summary>
    /// An IServiceProvider implementation that returns null when a service is requested.
    /// </summary>
    public sealed class NoOpServiceProvider : IServiceProvider {
        /// <summary>
        /// The NoOpServiceProvider singleton instance.
        /// </summary>
        public static readonly IServiceProvider Instance = new NoOpServiceProvider();

        /// <summary>
        /// Private so that Instance is the only instance.
        /// </summary>
        private NoOpServiceProvider() { }

        /// <see cref="IServiceProvider.GetService"/>
        public object GetService(Type serviceType) {
            return null;
        }
    }
}
