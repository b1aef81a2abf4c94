/*
 * Registers controller action routes on a PermissionsBuilder as "/{name}/{method}" paths, where
 * name is the controller type name without its "Controller" suffix. AddReadPermissions adds
 * GetMany and GetOne only for controllers that derive from the generic ApiController.
 * AddActionPermission checks that the method exists and derives the route through
 * GetControllerName.
 */
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;
using Newtonsoft.Json;
using QualaNor.Core.Authentication.Capabilities.Utils;
using QualaNor.Core.Extensions;
using System;
using System.Linq;

namespace QualaNor.Core.Authentication
{
    public static class PermissionsBuilderExtensions
    {
        private const string CONTROLLER_SUFFIX = "Controller";

        public static PermissionsBuilder AddReadPermissions<TController>(this PermissionsBuilder builder) where TController : Controller
        {
            var baseTypeHierarchy = typeof(TController).GetBaseTypeHierarchy();
            // Each base type is compared against the open generic definition, so any closed
            // ApiController<,> ancestor matches. Controllers without one are returned unchanged.
            bool ApiControllerIsParent = baseTypeHierarchy.Any(m => m.IsGenericType && m.GetGenericTypeDefinition().Equals(typeof(ApiController<,>)));
            if (ApiControllerIsParent)
            {
                builder
                    .AddActionPermission<TController>(nameof(ApiController<,>.GetMany))
                    .AddActionPermission<TController>(nameof(ApiController<,>.GetOne));
            }
            return builder;
        }
        public static PermissionsBuilder AddActionPermission<TController>(this PermissionsBuilder builder, string methodName) where TController : Controller
        {
            if (string.IsNullOrEmpty(methodName))
                throw new ArgumentNullException(nameof(methodName));
            // GetMethods lists public methods only, and any overload with the given name passes
            // this check.
            if (!typeof(TController).GetMethods().Any(m => m.Name == methodName))
                throw new ArgumentException($"Cannot add action permission because '{typeof(TController).Name}' does not have a method named '{methodName}'.", nameof(methodName));
            string controllerName = GetControllerName<TController>();
            builder.AddActionPermission($"/{controllerName}/{methodName}");
            return builder;
        }

        private static string GetControllerName<TController>() where TController : Controller
        {
            if (!typeof(TController).Name.EndsWith(CONTROLLER_SUFFIX))
                throw new NotSupportedException($"Adding permissions for {typeof(TController).Name} is not supported. The name of the controller must end in the word '{CONTROLLER_SUFFIX}'.");
            // Strips the suffix by length. For example, "SensorController" becomes "Sensor", so
            // the method GetOne maps to "/Sensor/GetOne".
            string controllerName = typeof(TController).Name.Remove(typeof(TController).Name.Length - CONTROLLER_SUFFIX.Length);
            return controllerName;
        }
    }
}
