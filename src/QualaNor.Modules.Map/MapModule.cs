/*
 * Registers the map module with the host application. It supplies a fixed module identity, adds no
 * services, and contributes menu entries. The main menu gets a map link. The system menu gets a
 * map-layer administration link under the Administration group, plus map and color-band links
 * under the core default group. Every link is a hash-prefixed client route rather than a server
 * URL.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core;
using QualaNor.Core.Services;
using QualaNor.Modules.Map.Resources;

namespace QualaNor.Modules.Map
{
    public class MapModule: IModuleRegistration
    {
        /// <summary>
        /// The GUID is a constant identity for the module. Version is read from this assembly's
        /// metadata once, when the static field initializes, so it tracks whatever version the
        /// build stamps.
        /// </summary>
        private static readonly Module moduleInfo = new Module
        {
            ID = new Guid("A4C5DBB0-EB55-47D0-9291-3604811D5871"),
            Name = "Map",
            TypeName = "QualaNor.Modules.Map",
            Version = typeof(MapModule).GetTypeInfo().Assembly.GetName().Version
        };

        public Module ModuleInfo
        {
            get
            {
                return moduleInfo;
            }
        }

        /// <summary>
        /// Left empty on purpose to satisfy IModuleRegistration: the module needs no services of
        /// its own.
        /// </summary>
        public void ConfigureServices(IServiceCollection container)
        {
        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            mainMenu.AddRange(new[]
            {
            new UrlMenuItem(LocalizedText.MenuItem_Map_Title, null) { Url = "#/Map/Home/Index", Icon = "fa-map-marker-alt" }
            });
        }

        /// <summary>
        /// Both groups are passed to AddOrUpdateGroup by title, so how these items combine with
        /// groups other modules register depends on that builder.
        /// </summary>
        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.GroupMenuItem_Administration_Title)
            {
                Items = new[]
                {
                    new UrlMenuItem(LocalizedText.MapLayers, null) { Url = "#/Map/MapLayer/Index",Icon = "fa-map-marker-alt" },
                }
            });
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(Core.Resources.LocalizedText.GroupMenuItem_Default_Title)
            {
                Items = new[]
                    {
                        new UrlMenuItem(LocalizedText.MenuItem_Map_Title, null) { Url = "#/Map/Home/Index", Icon = "fa-map-marker-alt"},
                        new UrlMenuItem(Core.Resources.LocalizedText.MenuItem_ColorBands_Title, null) { Url = "#//ColorBandConfiguration/Index", Order = 16 },
                    }
            });
        }
    }
}
