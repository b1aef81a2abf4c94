/*
 * Builds the site navigation menu for the signed-in caller and returns it to the client as an
 * ExpandoObject inside an ApiResponse. Both POST endpoints start from GetDefaultMenu, which
 * assembles the main, system and user menus from license data, the caller's auth context, enabled
 * scoped modules and configuration. They then look up a stored navbar configuration and, if one is
 * found, rebuild only the main menu from its items. GetSiteMenu prefers the caller's own
 * configuration over their role's, while GetSiteMenuForRole checks only the role passed in. Each
 * menu builder is created with the same serviceProvider, authContext and viewAuthorizationHandler
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Sylenix.Mvc.Authorization;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules;
using QualaNor.Mvc.Models;
using QualaNor.Mvc.Resources;
using LT = QualaNor.Core.Resources.LocalizedText;
using VwResx = QualaNor.Mvc.Resources.LocalizedText;

namespace QualaNor.Mvc.Controllers
{
    public class MenuController : Controller
    {
        private IServiceProvider serviceProvider;
        private CoreDbContext db;
        private IAuthContext authContext;
        private readonly IViewAuthorizationHandler viewAuthorizationHandler;
        private readonly ILicenseHelper licenseHelper;
        /// <summary>
        /// Filled once from the injected sequence in the constructor, so the First lookup in
        /// GetDefaultMenu works on the same materialised array every time.
        /// </summary>
        private readonly IModuleRegistration[] modules;
        private readonly IConfiguration configuration;
        private readonly IActionAuthorizationHandler actionAuthorizationHandler;


        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<MenuController>();

        public MenuController(
            IServiceProvider serviceProvider,
            IAuthContext authcontext,
            CoreDbContext db,
            IViewAuthorizationHandler viewAuthorizationHandler,
            ILicenseHelper licenseHelper,
            IEnumerable<IModuleRegistration> modules,
            IConfiguration configuration,
            IActionAuthorizationHandler actionAuthorizationHandler
        )
        {
            this.serviceProvider=serviceProvider;
            this.db=db;
            authContext=authcontext;
            this.viewAuthorizationHandler=viewAuthorizationHandler;
            this.licenseHelper=licenseHelper;
            this.modules=modules.ToArray();
            this.configuration=configuration;
            this.actionAuthorizationHandler=actionAuthorizationHandler;
        }
        [HttpPost]
        [Authorize]
        public ApiResponse<ExpandoObject> GetSiteMenu()
        {
            // All menu work runs inside the lambda given to ApiResponseBuilder.Create, and the
            // ExpandoObject it returns becomes the response value.
            return ApiResponseBuilder.Create(() =>
            {
                var defaultMenu = GetDefaultMenu();
                var navBarConfigs = db.NavBarConfigurations.IncludeMenuItems();
                var navbarconfig = navBarConfigs.FirstOrDefault(m => m.UserId == authContext.Id);

                if (navbarconfig == null)
                {
                    navbarconfig = navBarConfigs.FirstOrDefault(m => m.RoleId == authContext.RoleId);
                }

                if (navbarconfig != null)
                {
                    // IsCustomised follows the chosen row's UserId, so a user match always gives
                    // true, while a role fallback gives true only if that row also has a UserId.
                    defaultMenu.IsCustomised = navbarconfig.UserId.HasValue;
                    // Only MainMenu is replaced, so SystemMenu, UserMenu and both permission flags
                    // from the default menu stay in the result.
                    defaultMenu.MainMenu = new MenuGroupBuilder(serviceProvider, authContext, viewAuthorizationHandler)
                        .AddRange(navbarconfig.MenuItems)
                        .Build();
                }

                var expando = defaultMenu.ToExpandoObject();
                return expando;

            });
        }

        [HttpPost]
        [Authorize]
        public ApiResponse<ExpandoObject> GetSiteMenuForRole(Guid roleId)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var defaultMenu = GetDefaultMenu();
                var navBarConfigs = db.NavBarConfigurations.IncludeMenuItems();
                // Only the given role is matched, even when the caller has a configuration of
                // their own.
                var navbarconfig = navBarConfigs.FirstOrDefault(m => m.RoleId == roleId);

                if (navbarconfig != null)
                {
                    // Unlike GetSiteMenu, any matching role configuration marks the menu as
                    // customised.
                    defaultMenu.IsCustomised = true;
                    defaultMenu.MainMenu = new MenuGroupBuilder(serviceProvider, authContext, viewAuthorizationHandler)
                        .AddRange(navbarconfig.MenuItems)
                        .Build();
                }

                var expando = defaultMenu.ToExpandoObject();
                return expando;

            });
        }


        /// <summary>
        /// Builds three menus. Items are pushed into the main menu builder, the grouped system menu
        /// builder and the user menu builder according to license, customer and facility scope,
        /// modules, admin rights and access type, and the permission flags are then read from
        /// actionAuthorizationHandler.
        /// </summary>
        private SiteMenu GetDefaultMenu()
        {
            var mainMenu = new MenuGroupBuilder(serviceProvider, authContext, viewAuthorizationHandler);
            var menuBuilder = new MenuBuilder(serviceProvider, authContext, viewAuthorizationHandler);
            // Registers ten groups with Order 0 to 9, and the later AddOrUpdateGroup calls in this
            // method pass groups whose titles match one of these.
            menuBuilder
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Default_Title) { Order = 0 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_People_Title) { Order = 1 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_DoseManagement_Title) { Order = 2 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Activities_Title) { Order = 3 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Instruments_Title) { Order = 4 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Setup_Title) { Order = 5 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Reports_Title) { Order = 6 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Events_Title) { Order = 7 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_SystemSetup_Title) { Order = 8 })
                .AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Admin_Title) { Order = 9 });

            var userMenuBuilder = new MenuBuilder(serviceProvider, authContext, viewAuthorizationHandler);

            var mainUserMenuItems = new List<UrlMenuItem>();

            // Read once and used twice, so Sensors shows in both the main menu (Order 3) and the
            // Instruments group (Order 2), or in neither.
            var hasLicenses = licenseHelper.AnyLicensedSensors();
            if (hasLicenses)
            {
                mainMenu.AddMenuItem(new UrlMenuItem(LT.MenuItem_Sensors_Title) { Icon = "fa-mobile", Url = "#//Sensor/Index", Order = 3 });
            }

            //Sensors
            if (hasLicenses)
            {
                menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Instruments_Title)
                {
                    Items = new[]{
                        new UrlMenuItem(LT.MenuItem_Sensors_Title)
                        {
                            Icon = "fa-mobile" ,
                            Url = "#//Sensor/Index",
                            Order = 2
                        }
                    }
                });
            }

            //CUSTOMERS
            var licenseInfo = licenseHelper.GetLicense();
            // A null MaxCustomers defaults to int.MaxValue, so only an explicit 0 hides customer
            // items. For example, null gives true, 5 gives true and 0 gives false.
            var hasCustomers = licenseInfo.MaxCustomers.GetValueOrDefault(int.MaxValue) != 0;
            var isTelemetryEnabled = licenseInfo.IsTelemetryEnabled;
            if (hasCustomers)
            {
                // With no customer scope the caller gets Customers, with a customer but no
                // facility they get Facilities, and with both set neither item is added.
                if (db.Auth.CustomerId == null)
                {
                    menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_SystemSetup_Title)
                    {
                        Items = new[]{
                        new UrlMenuItem(LT.MenuItem_Customers_Title)
                        {
                            Url = "#//Customer/Index",
                            Order = 2
                        }
                        }
                    });
                }
                else if (db.Auth.FacilityId == null)
                {
                    menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_SystemSetup_Title)
                    {
                        Items = new[]{
                        new UrlMenuItem(LT.MenuItem_Facilities_Title)
                        {
                            Url = "#//Facility/Index",
                            Order = 2
                        }
                        }
                    });
                }
            }

            //DASHBOARD
            if (isTelemetryEnabled)
            {
                // The same item instance goes into the main menu and into the Default group, with
                // Order 1000 in both.
                var dashboardItem = new UrlMenuItem(LT.MenuItem_Dashboard_Title) { Icon = "fa-th", Url = "#//Dashboard/Index", Order = 1000 };
                mainMenu
                    .AddMenuItem(dashboardItem);
                menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Default_Title)
                {
                    Items = new[] { dashboardItem }
                });
            }

            //USERS
            menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_People_Title)
            {
                Items = new[]{
                    new UrlMenuItem(LT.MenuItem_UsersPeople_Title)
                    {
                        Url = "#//User/Index",
                        Order = 0
                    }
                }
            });

            //ZONES
            menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Setup_Title)
            {
                Items = new[]{
                    new UrlMenuItem(LT.MenuItem_Zones_Title)
                    {
                        Url = "#//Zone/Index",
                        Order = 0
                    }
                }
            });


            //Other Modules
            foreach (var module in db.ScopedModules
                .Where(m => !m.IsDeleted)
                .ToList()
                .Select(m => m.Module)
                .Distinct())
            {
                // ScopedModules are loaded with ToList first, so Select and Distinct run in memory
                // over the Module objects. First throws InvalidOperationException when an enabled
                // module has no registration with a matching ModuleInfo.ID among the injected
                // modules.
                var moduleRegistration = modules.First(m => m.ModuleInfo.ID == module.ID);
                // Each module gets both builders so it can add main-menu items and system-menu
                // items in one pass.
                moduleRegistration.UpdateMainMenu(mainMenu);
                moduleRegistration.UpdateSystemMenu(menuBuilder);
            }


            //SYSTEM
            menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Admin_Title)
            {
                Items = new[]{
                    new UrlMenuItem(LT.AccessTokens)
                    {
                        Url = "#//AccessToken/Index",
                    },
                }
            });
            // GetValue returns false when the key is absent, so the Logs item shows unless the
            // setting is explicitly true.
            var hasLogDisabled = configuration.GetValue<bool>("Logging:DisableInternalLogging", false);
            // Logs needs both conditions: the caller is a system admin or has the fixed admin
            // role, and internal logging is not disabled.
            if (authContext.IsSystemAdmin || authContext.RoleId == FixedRoleProvider.Instance.AdminRole.ID)
            {
                if (!hasLogDisabled)
                {
                    menuBuilder.AddOrUpdateGroup(new GroupMenuItem(LT.GroupMenuItem_Admin_Title)
                    {
                        Items = new[]{
                            new UrlMenuItem(LT.MenuItem_Logs_Title)
                            {
                                Url = "#//Log/Index",
                            },
                        }
                    });
                }
            }


            // Viewer access is looked up in AccessTokens by the caller's Id, and its URL becomes
            // the single Home item, or "#/Dashboard/Index" when that URL is null.
            if (authContext.AccessType == AccessType.Viewer)
            {
                var tokenUser = db.AccessTokens.Find(authContext.Id);
                var url = tokenUser.URL ?? "#/Dashboard/Index";

                var homeMenuItem = new UrlMenuItem(LT.MenuItem_Home_Title) { Url = url };
                // Replacing mainMenu with a new builder drops the sensor, dashboard and module
                // items added above, so a viewer's main menu holds only Home.
                mainMenu = new MenuGroupBuilder(serviceProvider, authContext, viewAuthorizationHandler).AddUrlMenuItem(homeMenuItem);
            }

            // Puts the caller's Id in double quotes as the userId query value of the navbar
            // configuration link.
            var url_Index = "#//NavBarConfiguration/Index/?userId=\"" + authContext.Id.ToString() + "\"";

            //USER MENU
            if (authContext.AccessType != AccessType.Viewer)
            {
                var userMenuItems = new List<UrlMenuItem>();
                userMenuItems.Add(new UrlMenuItem(VwResx.Shared_MainNav_LinkText_Settings) { Url = "#//Settings/Index", Icon = "fa-cogs" });
                userMenuItems.Add(new UrlMenuItem(VwResx.Shared_MainNav_LinkText_About) { Url = "#//Home/About", Icon = "fa-info-circle" });
                userMenuItems.Add(new UrlMenuItem(VwResx.Shared_MainNav_LinkText_Documentation) { Url = "#//Documentation/Index", Icon = "fa-book" });
                userMenuItems.Add(new UrlMenuItem(VwResx.Shared_MainNav_LinkText_NavBarConfiguration) { Url = url_Index, Icon = "fa fa-th-list" });
                // The user group has an empty title and holds the four links in the order they
                // were added.
                var userItem = new GroupMenuItem("")
                {
                    Items = userMenuItems.ToArray()
                };
                userMenuBuilder.AddOrUpdateGroup(userItem);
            }

            //DEFAULT
            var groups = new GroupMenuItem(LT.GroupMenuItem_Default_Title)
            {
                Items = mainUserMenuItems.ToArray(),
                Order = -1
            };
            // This Default group is passed with Order -1.
            menuBuilder.AddOrUpdateGroup(groups);

            // CanAddSystemAlerts and CanGenerateAccessTokens come from HasAccess checks on the two
            // action paths, separate from the view-based checks the builders receive.
            var siteMenu = new SiteMenu
            {
                MainMenu = mainMenu.Build(),
                SystemMenu = menuBuilder.Build(),
                UserMenu = userMenuBuilder.Build(),
                CanAddSystemAlerts = this.actionAuthorizationHandler.HasAccess("/SystemAlerts/Save"),
                CanGenerateAccessTokens = this.actionAuthorizationHandler.HasAccess("/AccessTokens/GenerateAccessToken")
            };

            return siteMenu;
        }
    }
}
