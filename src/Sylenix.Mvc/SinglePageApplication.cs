/*
 * Registers the services and routes the single page application needs. AddSinglePageApplication
 * adds each extra file provider as a singleton and has static files served from the web root
 * combined with those providers. It also registers the bundle helper and the bundle provider on
 * top of that same combined provider, plus an HttpContextAccessor. MapSinglePageApplication sends
 * the site root to SinglePage/Index and script requests under Js/ to JsViewModel/Get.
 */
using Sylenix.Mvc.Bundles;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.PlatformAbstractions;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Options;

namespace Sylenix.Mvc
{
    public static class SinglePageApplication
    {
        public static IServiceCollection AddSinglePageApplication(this IServiceCollection services, IWebHostEnvironment env, IReadOnlyCollection<IFileProvider> fileProviders)
        {
            foreach (IFileProvider fileProvider in fileProviders)
            {
                services.AddSingleton(fileProvider);
            }

            services.Configure<StaticFileOptions>((options) =>
            {
                IFileProvider webRoot = env.WebRootFileProvider;
                // CompositeFileProvider returns the first provider that has a file, so the web
                // root takes priority over the extra providers for the same path.
                options.FileProvider = new CompositeFileProvider([webRoot, .. fileProviders]);
            });

            services.AddSingleton(service =>
            {
                var appEnv = service.GetService<ApplicationEnvironment>();

                // As a singleton, the helper keeps the IBundleProvider it receives on first
                // resolution, even though that provider is registered as transient.
                return new BundleHtmlHelper(env.WebRootPath!, "/", service.GetRequiredService<IBundleProvider>(), env.IsDevelopment());
            });

            services.AddTransient<IBundleProvider>(service =>
            {
                // The configured StaticFileOptions are read so that bundles resolve files through
                // the same combined provider that serves static files.
                IFileProvider fileProvider =
                    service.GetRequiredService<IOptions<StaticFileOptions>>().Value.FileProvider
                    ?? throw new InvalidOperationException("Unable to resolve file provider for bundle provider.");

                return new BundleFileProvider(fileProvider);
            });


            //---- web api
            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();

            return services;
        }

        public static IEndpointRouteBuilder MapSinglePageApplication(this IEndpointRouteBuilder routes)
        {
            routes.MapControllerRoute(
                name: "SinglePageRoute",
                pattern: $"/",
                new { controller = "SinglePage", action = "Index" });

            // For example, Js/MyAssembly/Shop.Models.Order.js binds assembly to MyAssembly and
            // typeName to Shop.Models.Order.
            routes.MapControllerRoute(
                name: "JsViewModel",
                pattern: $"Js/{{assembly}}/{{typeName}}.js",
                defaults: new { controller = "JsViewModel", action = "Get" }
            );

            return routes;
        }
    }
}
