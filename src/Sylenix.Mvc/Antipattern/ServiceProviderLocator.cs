using System;

namespace Sylenix.Mvc.Antipattern
{
    /// <summary>
    /// Holds the service provider that <see cref="CallContextServiceLocator"/> hands out.
    /// </summary>
    public class ServiceProviderLocator
    {
        public IServiceProvider ServiceProvider { get; set; }
    }
}
