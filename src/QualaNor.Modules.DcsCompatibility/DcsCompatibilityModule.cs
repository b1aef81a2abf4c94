/*
 * Describes the module to the host and hooks it in at the three points the host calls: services,
 * the main menu and the system menu.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Extensions;
using QualaNor.Modules.DcsCompatibility.Resources;
using QualaNor.Modules.DcsCompatibility.Validation.EntityValidators;

namespace QualaNor.Modules.DcsCompatibility;

/// <summary>
/// Registers the DCS validators and the module's dashboard and occupational-category menu entries.
/// The Name is read by the user edit page ('DcsCompatibility'), so it must not change.
/// </summary>
public class DcsCompatibilityModule : IModuleRegistration
{
    /// <summary>
    /// Built once and shared by every instance of the module. Version is read from this assembly's
    /// metadata, so it changes only when the assembly version does.
    /// </summary>
    private static readonly Module moduleInfo = new()
    {
        ID = new Guid("AE8528D2-946D-46BA-BD35-B770EB009718"),
        Name = "DcsCompatibility",
        DisplayName = "DCS Compatibility",
        TypeName = "QualaNor.Modules.DcsCompatibility",
        Version = typeof(DcsCompatibilityModule).GetTypeInfo().Assembly.GetName().Version
    };

    public Module ModuleInfo => moduleInfo;

    /// <summary>
    /// Each AddEntityValidator call returns the collection, which lets the registrations chain.
    /// </summary>
    public void ConfigureServices(IServiceCollection services)
    {
        // Each validator only runs in scopes that have this module (ModuleEntityValidator).
        services.AddEntityValidator<DcsCompanyValidator>()
            .AddEntityValidator<DcsDepartmentValidator>()
            .AddEntityValidator<DcsRoleValidator>()
            .AddEntityValidator<DcsUserQualificationValidator>()
            .AddEntityValidator<DcsUserValidator>()
            .AddEntityValidator<UserHasMismatchedClassificationDoseLimitsValidator>();
    }

    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
        mainMenu.AddRange([
            new UrlMenuItem(LocalizedText.MenuItem_EnterpriseDashboard_Title)
            {
                // The part after '#' is a fragment that browsers keep on the client, so this path
                // is resolved in the page rather than by a server request.
                Url = "#/DcsCompatibility/Dashboard/Index",
                Icon = "fa-tachometer-alt"
            }
        ]);
    }

    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // The occupational-category page is reached only through this system-menu group, titled
        // with the module's resource string, and not from the main menu.
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(LocalizedText.SystemMenuName_DcsCompatibility)
        {
            Items = [
                new UrlMenuItem(LocalizedText.MenuItem_OccupationalCategories_Title)
                {
                    Url = "#/DcsCompatibility/OccupationalCategory/Index"
                }
            ]
        });
    }
}
