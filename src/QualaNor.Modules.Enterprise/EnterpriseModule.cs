/*
 * Gives the Enterprise module a fixed identity whose version is read from its own assembly. The
 * module registers no services and adds nothing to the main menu. All of its visible entries go
 * into the system menu, in four groups. Each item is a hash-route link with a localized title, an
 * optional sort order and a flag that, when true, limits the item to system administrators.
 */
using System;
using System.Reflection;
using Sylenix.CS.Universal.Extensions;
using Sylenix.CS.Universal.Models;
using QualaNor.Modules.Enterprise.Resources;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Modules.Enterprise;

public class EnterpriseModule : IModuleRegistration
{
    /// <summary>
    /// Static, so every instance returns the same object. The GUID and type name are fixed. The
    /// version comes from the assembly's version attribute, and the null-forgiving operator assumes
    /// that attribute is present.
    /// </summary>
    private static readonly Module moduleInfo = new() { ID = new Guid("76BFF5D7-437F-4BDB-9B74-ADFF52C36E0A"), Name = "Enterprise", TypeName = "QualaNor.Modules.Enterprise", Version = typeof(EnterpriseModule).GetTypeInfo().Assembly.GetName().Version! };
    public Module ModuleInfo => moduleInfo;

    /// <summary>
    /// Left empty: the module adds nothing to the dependency injection container.
    /// </summary>
    public void ConfigureServices(IServiceCollection services)
    {
    }

    /// <summary>
    /// Left empty: the module puts no items in the main menu.
    /// </summary>
    public void UpdateMainMenu(MenuGroupBuilder mainMenu) { }
    
    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // Group titles come from QualaNor.Core resources, while most item titles come from this
        // module's own LocalizedText.
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_People_Title)
        {
            Items =
            [
                new UrlMenuItem(LocalizedText.MenuItem_Companies_Title) { Url="#//Company/Index", IsSysAdminOnly=false, Order = 3 },
                new UrlMenuItem(LocalizedText.MenuItem_Departments_Title) { Url="#//Department/Index", IsSysAdminOnly=false, Order = 4 }
            ]
        });

        systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_Setup_Title)
        {
            Items =
            [
                new UrlMenuItem(LocalizedText.MenuItem_CustomResources_Title) { Url = "#/Enterprise/CustomResource/Index", IsSysAdminOnly = false, Order = 1 },
                new UrlMenuItem(QualaNor.Core.Resources.LocalizedText.MenuItem_SensorTypes_Title) { Url="#//SensorType/Index", IsSysAdminOnly=false, Order = 2 },
                new UrlMenuItem(QualaNor.Core.Resources.LocalizedText.MenuItem_CustomProviderDefinitions_Title) { Url="#//CustomProviderDefinition/Index", IsSysAdminOnly=false, Order = 3 },
                new UrlMenuItem(LocalizedText.MenuItem_ImportExport_Title) { Url="#/Enterprise/ImportExport/Index", IsSysAdminOnly=false, Order = 5 }
            ]
        });

        // Domains, Endpoints and Modules are marked IsSysAdminOnly; Roles is not.
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_SystemSetup_Title)
        {
            Items =
            [
                new UrlMenuItem(LocalizedText.EnterpriseModule_MenuItem_Roles) { Url="#/Enterprise/Role/Index", IsSysAdminOnly=false, Order=0 },
                new UrlMenuItem(LocalizedText.MenuItem_Domains_Title) { Url="#/Enterprise/Domain/Index", IsSysAdminOnly=true, Order=1 }, 
                new UrlMenuItem(LocalizedText.MenuItem_Endpoints_Title) { Url="#/Enterprise/Endpoint/Index", IsSysAdminOnly=true, Order=3 },
                new UrlMenuItem(LocalizedText.MenuItem_Modules_Title) { Url = "#/Enterprise/Module/Index", IsSysAdminOnly = true, Order = 4 }
            ]
        });

        // This passes the same group title as the call above, so where System Alert Levels ends up
        // depends on how AddOrUpdateGroup handles a group that already exists. This item and the
        // one below set no Order and keep the UrlMenuItem default.
        systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_SystemSetup_Title)
        {
            Items = 
            [
                new UrlMenuItem(LocalizedText.MenuItem_SystemAlertLevels_Title) { Url = "#/Enterprise/SystemAlertLevel/Index", IsSysAdminOnly = false }
            ]
        });

        systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_Events_Title)
        {
            Items =
            [
                new UrlMenuItem(LocalizedText.MenuItem_SystemAlerts_Title) { Url = "#/Enterprise/SystemAlert/Index", IsSysAdminOnly = false }
            ]
        });
    }
}
