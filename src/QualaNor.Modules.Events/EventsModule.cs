/*
 * Describes the Events module and adds its entries to the system menu, leaving the main menu and
 * service registration empty. When the system menu is built, it collects the item list, adds Event
 * Triggers only if a license check passes, and places the items under one Events group.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;
using Microsoft.Extensions.DependencyInjection;

using QualaNor.Core.Authentication;
using QualaNor.Core.Resources;

using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace QualaNor.Modules.Events
{
    public class EventsModule : IModuleRegistration
    {
        #region public members

        public Module ModuleInfo => moduleInfo;

        public void ConfigureServices(IServiceCollection services)
        {
        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
        }

        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            List<UrlMenuItem> items = new()
            {
                    new UrlMenuItem(LocalizedText.Notifications)
                    {
                        Url = "#//Notification/Index",
                        Order = 20
                    },
            };

            
            // The license helper is resolved from the ambient service locator each time the menu
            // is built, so that provider must be set up before this method runs.
            var licenseHelper = CallContextServiceLocator.Locator.ServiceProvider.GetRequiredService<ILicenseHelper>();
            var anyActiveLicenses = licenseHelper.AnyLicensedSensors();
            // Event Triggers appears only when at least one sensor is licensed; otherwise the
            // group has two items.
            if (anyActiveLicenses)
            {
                items.Add(  new UrlMenuItem(LocalizedText.EventTriggers)
                {
                    Url = "#//EventTrigger/Index",
                    Order = 10
                });
            }

            // Items are added in the order Notifications, Event Triggers, Events, while their
            // Order values are 20, 10 and 0.
            items.Add(
                    new UrlMenuItem(LocalizedText.Events, Resources.LocalizedText.MenuItem_Events_Hint)
                    {
                        Icon = "fa-exclamation-triangle",
                        Url = "#//Home/Index",
                        Order = 0
                    });


            systemMenu.AddOrUpdateGroup(
                new GroupMenuItem(LocalizedText.Events)
                {
                    Items = items.ToArray(),
                }
            );
        }

        #endregion public members

        #region private members

        /// <summary>
        /// Shared by every instance; Version comes from the assembly that contains this type.
        /// </summary>
        private static readonly Module moduleInfo = new Module
        {
            ID = new Guid("859DDDA7-0E13-483B-9A0C-0672D31F35EB"),
            Name = "Events",
            TypeName = "QualaNor.Modules.Events",
            Version = typeof(EventsModule).GetTypeInfo().Assembly.GetName().Version
        };

        /// <summary>
        /// Fetches a logger on each access instead of caching one.
        /// </summary>
        private static ILogger log { get => LogHelper.GetLogger<EventsModule>(); }

        #endregion private members
    }
}
