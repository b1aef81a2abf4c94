/*
 * Decides whether the current user may run a controller action, identified by area, controller and
 * action route values, and fails the authorization context when not. The ASP.NET Core handler
 * entry and the public string-path check both reach one private check. That check resolves the
 * auth context from a fresh service scope and grants access to system admins, to the single-page
 * index path, or to a matching Action permission. Denied paths are recorded in a dictionary shared
 * by all calls, keyed by path.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Mvc.Authorization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using IAuthContext = QualaNor.Authentication.IAuthContext;

namespace QualaNor.Mvc
{
    public class ActionAuthorizationHandler : IAuthorizationHandler, IActionAuthorizationHandler
    {
        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<ActionAuthorizationHandler>();

        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IUrlValidator urlValidator;
        private readonly IServiceProvider serviceProvider;

        private class PermissionFailure
        {
            public string Area { get; set; }
            public string Controller { get; set; }
            public string Action { get; set; }
        }
        private ThreadSafeDictionary<string, PermissionFailure> failures = new ThreadSafeDictionary<string, PermissionFailure>();

        public ActionAuthorizationHandler(IServiceProvider serviceProvider, IHttpContextAccessor httpContextAccessor, IUrlValidator urlValidator)
        {
            this.httpContextAccessor = httpContextAccessor;
            this.urlValidator = urlValidator;
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Blank or missing area and action become empty strings, so a route with controller "Home"
        /// and action "Index" and no area is checked as "/Home/Index". The handler only ever calls
        /// Fail and never Succeed.
        /// </summary>
        public Task HandleAsync(AuthorizationHandlerContext context)
        {
            var routeData = httpContextAccessor?.HttpContext.GetRouteData();
            var areaName = routeData?.Values["area"]?.ToString();
            var currentArea = string.IsNullOrWhiteSpace(areaName) ? string.Empty : areaName;
            var controllerName = routeData?.Values["controller"]?.ToString();
            // Only controller actions carry an action permission; a hub or other endpoint has no
            // controller and is left to its own authorization.
            if (controllerName == null)
                return Task.CompletedTask;
            var currentController = string.IsNullOrWhiteSpace(controllerName) ? string.Empty : controllerName;
            var actionName = routeData?.Values["action"]?.ToString();
            var currentAction = string.IsNullOrWhiteSpace(actionName) ? string.Empty : actionName;

            var hasAccess = HasAccess(currentArea, currentController, currentAction);

            if (!hasAccess)
                context.Fail();

            return Task.CompletedTask;
        }

        /// <summary>
        /// A two-part path gets an empty area: "Home/Index" is checked as "/Home/Index". A
        /// three-part path maps to area, controller and action. A leading slash, as in
        /// "/Home/Index", splits into three parts with an empty area and gives the same result. Any
        /// other count throws.
        /// </summary>
        public bool HasAccess(string actionPath)
        {
            if (actionPath == null)
                throw new ArgumentNullException(nameof(actionPath));

            var arr = actionPath.Split('/');
            switch (arr.Length)
            {
                case 2: return HasAccess(string.Empty, arr[0], arr[1]);
                case 3: return HasAccess(arr[0], arr[1], arr[2]);
                default: throw new InvalidOperationException();
            }
        }

        private bool HasAccess(string area, string controller, string action)
        {
            // An empty area leaves a leading slash, which is why the literal "/SinglePage/Index"
            // matches the area-less route.
            var resourcePath = $"{area}/{controller}/{action}";

            // A scope is created on each check so the auth context is resolved within it, and the
            // scope is disposed on return.
            using (var scope = serviceProvider.CreateScope())
            {
                var authContext = scope.ServiceProvider.GetRequiredService<IAuthContext>();

                // A permission matches only with the Action resource type and an exactly equal,
                // case-sensitive path. Null Permissions yields false through the "== true"
                // comparison.
                var hasAccess = authContext.IsSystemAdmin
                    || resourcePath == "/SinglePage/Index"
                    || authContext.Permissions?.Any(m => QualaNor.Authentication.Permissions.AclResourceType.Action.Equals(m.ResourceType)
                    && resourcePath.Equals(m.ResourcePath)) == true;

                if (hasAccess == false)
                {
                    failures.GetOrAdd(resourcePath, new PermissionFailure { Area = area, Controller = controller, Action = action });
                }

                if (hasAccess == false)
                {
                    log.Trace((log) => log("{0} does not have permission to use '{1}'.", authContext.Name, resourcePath));
                }

                return hasAccess;
            }
        }
    }
}
