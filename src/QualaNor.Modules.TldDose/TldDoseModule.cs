/*
 * Gives the host a fixed description of the TLD dose module. When the menus are built, it puts one
 * link to the passive dosimetry record index into the system menu's dose-management group and
 * leaves the main menu unchanged.
 */
using System;
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules.TldDose
{
    /// <summary>
    /// Registers the passive (TLD) dosimetry record pages; the controller and capabilities need no
    /// services of their own.
    /// </summary>
    public class TldDoseModule : IModuleRegistration
    {
        /// <summary>
        /// The ID is a fixed GUID. Version is read from this assembly's metadata once, when the
        /// static field is first initialised.
        /// </summary>
        private static readonly Module moduleInfo = new Module
        {
            ID = new Guid("C3B0E8A4-5F21-4D7C-8E96-2A4D1B7F0E53"),
            Name = "TldDose",
            DisplayName = "TLD Dose",
            TypeName = "QualaNor.Modules.TldDose",
            Version = typeof(TldDoseModule).GetTypeInfo().Assembly.GetName().Version
        };

        public Module ModuleInfo => moduleInfo;

        /// <summary>
        /// Registers nothing.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {
        }

        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            // Adding an empty range leaves the main menu as it was.
            mainMenu.AddRange(Array.Empty<UrlMenuItem>());
        }

        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(Core.Resources.LocalizedText.GroupMenuItem_DoseManagement_Title)
            {
                Items = new[]
                {
                    new UrlMenuItem(Core.Resources.LocalizedText.PassiveDosimetryRecords)
                    {
                        // The target is a URL fragment, so the browser resolves it in the page
                        // shell and does not request it from the server.
                        Url = "#/TldDose/PassiveDosimetryRecord/Index"
                    }
                }
            });
        }
    }
}
