using System;

namespace QualaNor.Core.Extensions
{
    /// <summary>
    /// Registered as a singleton, so the provider it is built with is the root one.
    /// </summary>
    public class RootServiceAccessor
    {
        public RootServiceAccessor(IServiceProvider rootServiceProvider)
        {
            RootServiceProvider = rootServiceProvider;
        }

        public IServiceProvider RootServiceProvider { get; }
    }
}
