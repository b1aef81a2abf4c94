/*
 * Decides for each request whether plain HTTP is passed to ASP.NET Core's
 * HttpsRedirectionMiddleware or straight to the next middleware. Requests already on HTTPS always
 * pass through. Otherwise the global "Https:RequireSSL" setting, or the RequireHttpsConnection
 * flag of the domain record matched to the request's hostname, selects the redirect. Per-host
 * answers sit in a static cache shared by every instance. A static constructor listens for
 * database saves and empties that cache whenever a DomainDbContext save touches any Domain entity,
 * so the next request for each host reads the database again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.HttpsPolicy;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

namespace QualaNor.Mvc.Middleware
{
    /// <summary>
    /// Enable HTTPS as needed based on (a) domain setting and (b) global configuration.
    /// 
    /// Global configuration of the HTTPS redirect will force requirement; the domain-specific setting will only enable HTTPS
    /// when the hostname matches a domain record.
    /// </summary>
    public class DomainSpecificRedirectHttpsMiddleware
    {
        /// <summary>
        /// Expression-bodied, so LogHelper is asked for the logger on every access rather than
        /// once.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger(typeof(DomainSpecificRedirectHttpsMiddleware));
        
        /// <summary>
        /// Static per-host domain HTTPS setting.
        /// </summary>
        private static readonly ThreadSafeDictionary<string, bool> HTTPS_REDIRECT_CACHE = new ThreadSafeDictionary<string, bool>();
        
        static DomainSpecificRedirectHttpsMiddleware()
        {
            // Runs once for the type, before first use, so the handler is attached a single time
            // no matter how many middleware instances exist; it is never detached.
            ObservableDbTracker.SavedChanges += (sender, e) =>
                                                {
                                                    // An empty cache has nothing to invalidate, and
                                                    // saves from other contexts are ignored, so most
                                                    // saves cost only these two checks.
                                                    if (HTTPS_REDIRECT_CACHE.Any() && sender is DomainDbContext)
                                                    {
                                                        // Modified items are unwrapped through their Entity
                                                        // property, while added and removed items are
                                                        // filtered directly; a Domain in any of the three
                                                        // lists counts as a change.
                                                        var changedDomains = e.ModifiedItems.Select(m => m.Entity).OfType<Core.DbModels.Domain>()
                                                                              .Concat(e.NewItems.OfType<Core.DbModels.Domain>())
                                                                              .Concat(e.OldItems.OfType<Core.DbModels.Domain>())
                                                                              .ToArray();

                                                        if (changedDomains.Any())
                                                        {
                                                            log.Debug(m =>
                                                                      {
                                                                          m("Clearing HTTPS redirect caches");
                                                                      });

                                                            // Clears every host, not just the ones mapped to the
                                                            // changed domains, because a domain edit can change
                                                            // which hostnames match it.
                                                            HTTPS_REDIRECT_CACHE.Clear();
                                                        }
                                                    }
                                                };
        }
        
        
        private readonly RequestDelegate next;
        /// <summary>
        /// Read once at construction, with false when the key is missing; later configuration
        /// changes do not reach this instance.
        /// </summary>
        private readonly bool            globalRequireSsl;
        private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory serviceScopeFactory;
        /// <summary>
        /// Built around the same next delegate, so when it decides not to redirect, the request
        /// continues down the same pipeline as the pass-through branches.
        /// </summary>
        private readonly HttpsRedirectionMiddleware httpsRedirectionMiddleware;

        /// <summary>
        /// Overload without a server addresses feature; passing null makes the main constructor
        /// pick HttpsRedirectionMiddleware's shorter constructor.
        /// </summary>
        public DomainSpecificRedirectHttpsMiddleware(RequestDelegate             next, IOptions<HttpsRedirectionOptions> options, IConfiguration config, ILoggerFactory loggerFactory,
                                                     Microsoft.Extensions.DependencyInjection.IServiceScopeFactory serviceScopeFactory)
            : this(next, options, config, loggerFactory, serviceScopeFactory, null)
        {
        }

        /// <summary>
        /// Creates a new instance of <see cref="DomainSpecificRedirectHttpsMiddleware"/>.
        /// </summary>
        /// <param name="next">The <see cref="RequestDelegate"/> representing the next middleware in the pipeline.</param>
        /// <param name="options">The <see cref="HttpsRedirectionOptions"/> representing the options for the redirection.</param>
        /// <param name="loggerFactory">The <see cref="ILoggerFactory"/> representing the logger factory.</param>
        /// <param name="config">The <see cref="IConfiguration"/> representing the configuration.</param>
        /// <param name="serverAddressesFeature">An <see cref="IServerAddressesFeature"/> instance for determining ports if needed.</param>
        public DomainSpecificRedirectHttpsMiddleware(RequestDelegate next, IOptions<HttpsRedirectionOptions> options, IConfiguration config, ILoggerFactory loggerFactory, 
                                                     IServiceScopeFactory serviceScopeFactory, IServerAddressesFeature serverAddressesFeature)
        {
            // Only next is checked for null; the other arguments are used as given.
            this.next        = next ?? throw new ArgumentNullException(nameof(next));
            globalRequireSsl = config.GetValue("Https:RequireSSL", false);
            this.serviceScopeFactory = serviceScopeFactory;

            // The server addresses feature is forwarded only when supplied, because the two
            // HttpsRedirectionMiddleware constructors differ by that argument.
            httpsRedirectionMiddleware = serverAddressesFeature == null
                                             ? new HttpsRedirectionMiddleware(next, options, config, loggerFactory)
                                             : new HttpsRedirectionMiddleware(next, options, config, loggerFactory, serverAddressesFeature);
        }

        public Task Invoke(HttpContext context)
        {
            // Checked first, so secure requests never touch the cache or the database.
            if (context.Request.IsHttps)
            {
                // Already HTTPS
                return next(context);
            }

            // The global flag comes first and || short-circuits, so with RequireSSL on, no domain
            // lookup or database query is made.
            if (globalRequireSsl || GetDomainRequiresHttps(context))
            {
                return httpsRedirectionMiddleware.Invoke(context);
            }
            
            return next(context);
        }

        /// <summary>
        /// Returns the cached flag for the host, or on a miss opens a DI scope, resolves a
        /// DomainDbContext, asks it for the domain matching the hostname and caches that domain's
        /// RequireHttpsConnection. Host.Host excludes the port, so "example.com:8080" and
        /// "example.com" share one entry.
        /// </summary>
        private bool GetDomainRequiresHttps(HttpContext context)
        {
            var hostname = context?.Request?.Host.Host;

            return HTTPS_REDIRECT_CACHE.GetOrAdd(hostname, key =>
                                                           {
                                                               // The scope, and the context resolved from it, is
                                                               // disposed as soon as the flag is read; only the
                                                               // bool is kept.
                                                               using (var scope = serviceScopeFactory.CreateScope())
                                                               {
                                                                   var dbContext = scope.ServiceProvider.GetRequiredService<DomainDbContext>();
                                                                   var domain = dbContext.GetDomainForHostname(hostname);

                                                                   log.Debug(m =>
                                                                             {
                                                                                 m("Requests on {0} will{1} be redirected to HTTPS based on domain '{2}' specific setting",
                                                                                   hostname, domain.RequireHttpsConnection ? "" : " not", domain.Name);
                                                                             });

                                                                   return domain.RequireHttpsConnection;
                                                               }
                                                           });
        }
    }
}
