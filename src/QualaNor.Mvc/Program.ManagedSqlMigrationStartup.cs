/*
 * Runs the web app in a reduced mode used while a managed SQL migration is pending, so that only
 * the DatabaseUpgrade controller can be reached. ConfigureServices registers a single migration
 * runtime state, which is shared with a hosted recovery service, along with MVC and a convention
 * that opens DatabaseUpgrade to anonymous users. Configure then builds a short pipeline: a gate
 * middleware first, then optional localization, static files, routing and authorization, with one
 * route.
 */
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Mvc.Middleware;
using QualaNor.Mvc.Models;
using QualaNor.Mvc.Services;

namespace QualaNor.Mvc;

public sealed class ManagedSqlMigrationStartup
{
    public ManagedSqlMigrationStartup(IWebHostEnvironment env, IConfiguration configuration)
    {
        // The cast throws InvalidCastException if the host passes a configuration that is not an
        // IConfigurationRoot.
        Configuration = (IConfigurationRoot)configuration;
    }

    public IConfigurationRoot Configuration { get; }

    public void ConfigureServices(IServiceCollection services)
    {
        // A state already computed in Preflight is reused; otherwise it is evaluated from
        // configuration here, so one instance is registered either way.
        var runtimeState = ManagedSqlMigrationRuntimeState.Preflight
            ?? ManagedSqlMigrationRuntimeState.Evaluate(Configuration);
        services.AddSingleton(runtimeState);
        services.AddHostedService<ManagedSqlMigrationRecoveryService>();

        services.AddLocalization();
        services.AddSingleton<IConfiguration>(Configuration);
        services.AddAuthorization();
        services.AddControllersWithViews(options =>
        {
            options.Conventions.Add(new DatabaseUpgradeAnonymousConvention());
        });
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, ILoggerFactory loggerFactory)
    {
        // The locator is set before any middleware runs, so code that resolves services through
        // CallContextServiceLocator sees the application's root provider.
        CallContextServiceLocator.Locator = new ServiceProviderLocator
        {
            ServiceProvider = app.ApplicationServices
        };

        var logger = LogHelper.GetLogger<ManagedSqlMigrationStartup>();
        logger.Warn("Managed SQL migration startup is active. Normal application startup is disabled.");

        // Placed first so it sees every request, including static file requests, before routing or
        // authorization run.
        app.UseMiddleware<ManagedSqlMigrationGateMiddleware>();
        // Missing setting defaults to true, so localization is on unless explicitly turned off.
        if (Configuration.GetValue<bool>(LocalizationOptions.OptionsName + ":UseRequestLocalization", true))
            app.UseRequestLocalization();
        app.UseStaticFiles();
        app.UseRouting();
        app.UseAuthorization();
        app.UseEndpoints(endpoints =>
        {
            // Only this route exists, so "/DatabaseUpgrade" resolves to Index and paths for other
            // controllers match no endpoint.
            endpoints.MapControllerRoute("DatabaseUpgrade", "DatabaseUpgrade/{action=Index}", new { controller = "DatabaseUpgrade" });
        });
    }

    /// <summary>
    /// The filter covers the MVC filter pipeline, and the selector metadata is what
    /// UseAuthorization reads under endpoint routing; with both, requests reach the controller
    /// without login.
    /// </summary>
    internal sealed class DatabaseUpgradeAnonymousConvention : IControllerModelConvention
    {
        public void Apply(ControllerModel controller)
        {
            if (controller.ControllerName != "DatabaseUpgrade")
                return;

            controller.Filters.Add(new Microsoft.AspNetCore.Mvc.Authorization.AllowAnonymousFilter());
            foreach (var selector in controller.Selectors)
            {
                selector.EndpointMetadata.Add(new Microsoft.AspNetCore.Authorization.AllowAnonymousAttribute());
            }
        }
    }
}
