/*
 * Registers the routine-testing module with the host. It does this through a static module
 * descriptor, service registrations, eager creation of the monitors at startup, and menu entries
 * for the main and system menus. ConfigureServices must run before OnStartup, because OnStartup
 * resolves the types registered there and would throw if they were missing. Both menu methods
 * build a group under the same localized title with the same three result links. The system menu
 * also adds three definition links.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Modules;
using QualaNor.Modules.Resources;
using QualaNor.Modules.RoutineTesting.Monitoring;
using QualaNor.Modules.RoutineTesting.Utils;
using Guid = System.Guid;
using TypeInfo = System.Reflection.TypeInfo;
using LocalizedText = QualaNor.Modules.RoutineTesting.Resources.LocalizedText;

namespace QualaNor.Modules.RoutineTesting
{
    public class RoutineTestingModule : IModuleRegistration
    {
        /// <summary>
        /// Static and read-only, so one descriptor is built per process and shared by every
        /// instance of the module. The version comes from the assembly's metadata, so it changes
        /// only when the assembly version changes.
        /// </summary>
        private static readonly Module moduleInfo = new Module
        {
            ID = new Guid("277E1F0C-435B-4F2E-93A2-D8394DE6C4AA"),
            Name = "RoutineTesting",
            DisplayName = "Routine Testing",
            TypeName = "QualaNor.Modules.RoutineTesting", 
            Version = typeof(RoutineTestingModule).GetTypeInfo().Assembly.GetName().Version
        };

        public Module ModuleInfo => moduleInfo;

        public void ConfigureServices(IServiceCollection services)
        {
            // Transient registrations give each resolving consumer a fresh instance, so these two
            // must not be relied on to hold state between uses.
            services.AddTransient<AssetStateManager>();
            services.AddTransient<RoutineTestExpiryDateCalculator>();
            // These are singletons, so the container keeps the one instance that OnStartup
            // resolves and hands that same instance to any later consumer.
            services.AddSingleton<CalibrationDueDateMonitor>();
            services.AddSingleton<AssetStateMonitor>();
            services.AddSingleton<RadioactiveSourceMonitor>();
        }

        /// <summary>
        /// The monitors act on database changes from the moment they exist, so they are created
        /// here; the asset state monitor also runs its schedule loop.
        /// </summary>
        public void OnStartup(System.IServiceProvider serviceProvider)
        {
            // The returned instance is deliberately discarded; resolving it is what constructs the
            // singleton and keeps it cached in the container.
            serviceProvider.GetRequiredService<CalibrationDueDateMonitor>();
            serviceProvider.GetRequiredService<RadioactiveSourceMonitor>();
            // This is the only monitor whose Start is called, and it is called after the other two
            // monitors have been resolved.
            serviceProvider.GetRequiredService<AssetStateMonitor>().Start();
        }
        
        public void UpdateMainMenu(MenuGroupBuilder mainMenu)
        {
            // The group's title and result links mirror those in UpdateSystemMenu, so a changed
            // URL, order or icon has to be updated in both places.
            mainMenu.AddRange(new MenuItem[] {
                new GroupMenuItem(LocalizedText.SystemMenuName_Routine_Testing)
                {
                    // Order 10 places the group among other main-menu entries. The item orders 30
                    // to 32 fix the sequence of the links inside the group.
                    Order = 10,
                    Items = new [] {
                        new UrlMenuItem(Core.Resources.LocalizedText.CalibrationResults)
                            { Url = "#/RoutineTesting/CalibrationResult/Index", Order = 30, Icon = "fa-balance-scale" },
                        new UrlMenuItem(Core.Resources.LocalizedText.ServiceResults)
                            { Url = "#/RoutineTesting/ServiceResult/Index", Order = 31, Icon = "fa-wrench" },
                        new UrlMenuItem(Core.Resources.LocalizedText.MaintenanceResults)
                            { Url = "#/RoutineTesting/MaintenanceResult/Index", Order = 32, Icon = "fa-briefcase" },
                    }
                } });
        }

        public void UpdateSystemMenu(MenuBuilder systemMenu)
        {
            // The three definition links set neither Order nor Icon, so they take whatever
            // defaults UrlMenuItem has.
            systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.SystemMenuName_Routine_Testing)
            {
                Items = new []{
                    new UrlMenuItem(Core.Resources.LocalizedText.CalibrationResults)
                        { Url = "#/RoutineTesting/CalibrationResult/Index", Order = 30, Icon = "fa-balance-scale" },
                    new UrlMenuItem(Core.Resources.LocalizedText.ServiceResults)
                        { Url = "#/RoutineTesting/ServiceResult/Index", Order = 31, Icon = "fa-wrench" },
                    new UrlMenuItem(Core.Resources.LocalizedText.MaintenanceResults)
                        { Url = "#/RoutineTesting/MaintenanceResult/Index", Order = 32, Icon = "fa-briefcase" },

                    new UrlMenuItem(Core.Resources.LocalizedText.CalibrationDefinitions)
                        { Url = "#/RoutineTesting/CalibrationDefinition/Index" },
                    new UrlMenuItem(Core.Resources.LocalizedText.ServiceDefinitions)
                        { Url = "#/RoutineTesting/ServiceDefinition/Index" },
                    new UrlMenuItem(Core.Resources.LocalizedText.MaintenanceDefinitions)
                        { Url = "#/RoutineTesting/MaintenanceDefinition/Index" },
                }
            });
        }
    }
}
