/*
 * Gives each created CustomEFContextProvider its own new service scope, so contexts it resolves
 * are not shared with other providers and are released when that provider is disposed.
 */
using DevExpress.DataAccess.Web;
using DevExpress.Data.Entity;

using Microsoft.Extensions.DependencyInjection;

using System;

namespace QualaNor.Modules.Reporting.Controllers;

public class CustomEFContextProviderFactory : IEFContextProviderFactory
{
    private readonly IServiceProvider serviceProvider;

    public CustomEFContextProviderFactory(IServiceProvider serviceProvider)
    {
        this.serviceProvider = serviceProvider;
    }
    public IEFContextProvider Create() => new CustomEFContextProvider(serviceProvider.CreateScope());
}
