/*
 * Contract a module implements to describe itself, register its services, add entries to the main
 * and system menus, and run optional startup work, which does nothing by default.
 */
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules
{
    public interface IModuleRegistration
    {
        Module ModuleInfo { get; }

        void ConfigureServices(IServiceCollection services);

        void UpdateMainMenu(MenuGroupBuilder mainMenu);

        void UpdateSystemMenu(MenuBuilder systemMenu);

        void OnStartup(IServiceProvider serviceProvider) { }
    }
}
