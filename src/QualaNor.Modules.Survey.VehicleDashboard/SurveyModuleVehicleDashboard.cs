/*
 * Registers the Survey Vehicle Dashboard module: its fixed identity, assembly version and
 * dependencies on the Map and Survey modules, plus a menu entry routing to its home page in both
 * the main and system menus.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Resources;
using QualaNor.Modules.Map;

namespace QualaNor.Modules.Survey.VehicleDashboard
{
    public class SurveyModuleVehicleDashboard : IModuleRegistration
    {
        public Module ModuleInfo { get { return moduleInfo; } }

        /// <summary>
        /// The ID is a fixed GUID so the module keeps one identity across builds, while `Version`
        /// is read from this assembly at construction.
        /// </summary>
        private readonly Module moduleInfo = new Module {
            ID = new Guid("c4adbe72-ff94-40a8-baa4-f1e7d5d510a5"),
            DisplayName = "Survey Vehicle Dashboard",
            Name = "Survey.VehicleDashboard",
            TypeName = "QualaNor.Modules.Survey.VehicleDashboard",
            Version = typeof(SurveyModuleVehicleDashboard).GetTypeInfo().Assembly.GetName().Version,
            Dependencies = new[] { new MapModule().ModuleInfo, new SurveyModule().ModuleInfo }
        };

        /// <summary>
        /// This module adds no services.
        /// </summary>
        public void ConfigureServices(IServiceCollection services) { }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            mainMenu.AddRange(new[]
            {
                new UrlMenuItem(Resources.LocalizedText.MenuItem_Survey_VehicleDashboard_Title)
                {
                    Url = "#/Survey.VehicleDashboard/Home/Index",
                    Icon = "fa-truck"
                }
            });

        }
        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            // `AddOrUpdateGroup` targets the default group, so the same dashboard link is merged
            // into that group rather than creating a second one.
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.GroupMenuItem_Default_Title)
            {
                Items = new[]
                {
                    new UrlMenuItem(Resources.LocalizedText.MenuItem_Survey_VehicleDashboard_Title)
                    {
                        Url = "#/Survey.VehicleDashboard/Home/Index",
                        Icon = "fa-truck"
                    }
                }
            });
        }
    }
}
