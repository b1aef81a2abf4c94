/*
 * Describes the Session module to the host with fixed module info. It registers no services, adds
 * nothing to the main menu, and contributes one system menu group with a single link to the
 * telemetry session index page.
 */
using System;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules.Session.Resources;

namespace QualaNor.Modules.Session
{
    /// <summary>
    /// Registers the telemetry sessions pages; the controller and capabilities need no services of
    /// their own.
    /// </summary>
    public class SessionModule : IModuleRegistration
    {
        /// <summary>
        /// The fixed ID identifies the module. The version is read from this assembly, so it
        /// follows the built assembly's version.
        /// </summary>
        private static readonly Module moduleInfo = new Module
        {
            ID = new Guid("6D1F4C1B-3A8E-4E57-9C2B-0F6E2B7A9D41"),
            Name = "Session",
            DisplayName = "Telemetry Sessions",
            TypeName = "QualaNor.Modules.Session",
            Version = typeof(SessionModule).GetTypeInfo().Assembly.GetName().Version
        };

        public Module ModuleInfo => moduleInfo;

        public void ConfigureServices(IServiceCollection services)
        {
        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            // An empty range is added, so the main menu gets no items from this module.
            mainMenu.AddRange(Array.Empty<UrlMenuItem>());
        }

        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.SystemMenuName_Session)
            {
                Items = new[]
                {
                    new UrlMenuItem(LocalizedText.MenuItem_TelemetrySessions_Title)
                    {
                        // This is a client-side hash route.
                        Url = "#/Session/TelemetrySession/Index"
                    }
                }
            });
        }
    }
}
