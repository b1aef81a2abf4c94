/*
 * Registers this module's services and contributes its entries to the main and system menus.
 * ConfigureServices adds one shared LabelPrinterManager plus the entity validators and sanitizers.
 * UpdateMainMenu and UpdateSystemMenu each combine fixed links with links built by
 * BuildAssetTypeCategoryMenuItems. That helper reads asset type categories from the database, so
 * both menu methods need a service provider that can resolve CoreDbContext, and each call runs a
 * fresh query.
 */
namespace QualaNor.Modules.MeltaVio;

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using QualaNor.Modules.MeltaVio.Services;
using QualaNor.Modules.MeltaVio.Validation.EntityValidators;
using System.Reflection;

public class MeltaVioModule : IModuleRegistration
{
    /// <summary>
    /// Static metadata that ModuleInfo returns. The ID is a fixed Guid, and Version is read from
    /// this assembly's name, so it changes whenever the assembly version changes.
    /// </summary>
    private static readonly QualaNor.Modules.Module moduleInfo = new()
    {
        ID = new Guid("98041e37-8050-4cfe-8ab5-c3182cf0b9d6"),
        Name = "MeltaVio",
        DisplayName = "BraviTra iD",
        TypeName = "QualaNor.Modules.MeltaVio",
        Version = typeof(MeltaVioModule).GetTypeInfo().Assembly.GetName().Version,
    };

    /// <summary>
    /// Every call returns the same static instance rather than building a new one.
    /// </summary>
    public QualaNor.Modules.Module ModuleInfo => MeltaVioModule.moduleInfo;

    public void ConfigureServices(IServiceCollection services)
    {
        // As a singleton, one LabelPrinterManager is created for the application and shared by
        // every request and consumer.
        services.AddSingleton<LabelPrinterManager>();

        // Each registration call returns a value that accepts the next call, so the validators and
        // sanitizers are all added in one chained statement.
        services.AddEntityValidator<BatchMoveRecordValidator>()
            .AddEntityValidator<QualificationTypeCategoryActivityConflictValidator>()
            .AddEntityValidator<AssetProbeZoneValidator>()
            .AddEntityValidator<RadioactiveSourceWorkingLifeExtensionValidator>()
            .AddEntitySanitizer<Sanitizers.RadioactiveSourceSanitizer>()
            .AddEntitySanitizer<Sanitizers.RadioactiveSourceWorkingLifeExtensionSanitizer>();
    }

    public void UpdateMainMenu(MenuGroupBuilder mainMenu)
    {
        var dbContext = mainMenu.ServiceProvider.GetService<CoreDbContext>()!;
        // The generated category links get Order 1, the same value as the fixed Assets link.
        var assetMenuItems = MeltaVioModule.BuildAssetTypeCategoryMenuItems(mainMenu.ServiceProvider, 1);

        // The three fixed links (overview, assets, radioactive sources) come first, and the
        // database-driven category links are appended after them by Concat.
        var assetsMenuGroup = new GroupMenuItem(LocalizedText.GroupMenuItem_Assets_Title)
        {
            Order = 0,
            Items = new List<UrlMenuItem>()
                {
                    new (Resources.LocalizedText.MenuItem_AssetOverview_Title)
                    {
                        Url = "#/MeltaVio/AssetOverview/Index",
                        Order = 0
                    },
                    new (LocalizedText.MenuItem_Assets_Title)
                    {
                        Url = "#//Asset/Index",
                        Order = 1
                    },
                    new (LocalizedText.MenuItem_RadioactiveSources_Title)
                    {
                        Url = "#//RadioactiveSource/Index",
                        Order = 50,
                        Icon = "fa-radiation-alt"
                    }
                }.ToList()
                .Concat(assetMenuItems)
                .ToArray(),
            Icon = "fa-boxes"
        };

        mainMenu.AddMenuItem(assetsMenuGroup);
        // Batch move records is added as a separate top-level entry with Order 20, outside the
        // Assets group.
        mainMenu.AddRange(
        [
            new UrlMenuItem(LocalizedText.MenuItem_BatchMoveRecords)
            {
                Url = "#/MeltaVio/BatchMoveRecord/Index",
                Order = 20,
                Icon = "fa-dolly"
            }
        ]);
    }

    public void UpdateSystemMenu(MenuBuilder systemMenu)
    {
        // In the system menu the category links get Order 8 instead of 1.
        var assetMenuItems = MeltaVioModule.BuildAssetTypeCategoryMenuItems(systemMenu.ServiceProvider, 8);

        var systemAssetMenuGroup = new GroupMenuItem(LocalizedText.GroupMenuItem_Default_Title)
        {
            Items = new UrlMenuItem[]
            {
                new UrlMenuItem(LocalizedText.MenuItem_Assets_Title)
                {
                    Url = "#//Asset/Index",
                    Order = 0
                },
                new UrlMenuItem(LocalizedText.MenuItem_RadioactiveSources_Title)
                {
                    Icon = "fa-radiation-alt",
                    Url = "#//RadioactiveSource/Index",
                    Order = 1
                },
                new UrlMenuItem(LocalizedText.MenuItem_AssetTypes_Title)
                {
                    Url = "#//AssetType/Index",
                    Order = 2
                },
                new UrlMenuItem(LocalizedText.MenuItem_AssetTypeCategories_Title)
                {
                    Url = "#//AssetTypeCategory/Index",
                    Order = 3
                },
                new UrlMenuItem(LocalizedText.MenuItem_AssetStates_Title)
                {
                    Url = "#//AssetState/Index",
                    Order = 4
                },
                new UrlMenuItem(LocalizedText.MenuItem_BatchMoveRecords)
                {
                    Url = "#/MeltaVio/BatchMoveRecord/Index",
                    Order = 5
                },
                new UrlMenuItem(QualaNor.Modules.MeltaVio.Resources.LocalizedText.MenuItem_AssetOverview_Title)
                {
                    Url = "#/MeltaVio/AssetOverview/Index",
                    Order = 6
                },
                new UrlMenuItem(LocalizedText.MenuItem_Assets_Title)
                {
                    Url = "#//Asset/Index",
                    Order = 1
                },
                new UrlMenuItem(LocalizedText.MenuItem_RadioactiveSources_Title)
                {
                    Url = "#//RadioactiveSource/Index",
                    Order = 7
                }
            }
            .Concat(assetMenuItems)
            .ToArray()
        };

        systemMenu.AddOrUpdateGroup(systemAssetMenuGroup);


        // A second group holds this module's configuration pages, such as move rules, checklists,
        // label printers and working-life extensions.
        var extensionMenuGroup = new GroupMenuItem(LocalizedText.SystemMenuName_MeltaVio)
        {
            Items =
            [
                new UrlMenuItem(LocalizedText.MenuItem_MoveOperationRules)
                {
                    Url = "#/MeltaVio/MoveOperationRule/Index",
                    Order = 20,
                    Icon = "fa-exchange-alt"
                },
                new UrlMenuItem(LocalizedText.MenuItem_BatchMoveChecklists)
                {
                    Url = "#/MeltaVio/BatchMoveChecklist/Index",
                    Order = 21,
                    Icon = "fa-exchange-alt"
                },
                new UrlMenuItem(LocalizedText.MenuItem_InstrumentMoveRecords)
                {
                    Url = "#/MeltaVio/InstrumentMoveRecord/Index",
                    Order = 22,
                    Icon = "fa-exchange-alt"
                },
                new UrlMenuItem(LocalizedText.MenuItem_Nuclides_Title)
                {
                    Url = "#//Nuclide/Index",
                    Order = 23
                },
                new UrlMenuItem(LocalizedText.MenuItem_LabelPrinters)
                {
                    Url = "#/MeltaVio/LabelPrinter/Index",
                    Order=24
                },
                new UrlMenuItem(LocalizedText.MenuItem_WorkingLifeExtension)
                {
                    Url = "#/MeltaVio/RadioactiveSourceWorkingLifeExtension/Index",
                    Order = 24
                }
            ],
        };

        systemMenu.AddOrUpdateGroup(extensionMenuGroup);
    }

    /// <summary>
    /// Builds one link per asset type category. Categories whose name equals the localized Assets,
    /// Radioactive Sources or Radioactive Source title are excluded, and the rest are sorted by
    /// name. Each link is titled with the category name and points to the asset list filtered by
    /// that category's ID, written in quotes. For example, a category with ID 42 gives the link
    /// #//Asset/Index/?assetAssetTypeCategoryId="42". The order value passed in is applied to every
    /// link. If the table holds no other categories, the result is an empty array.
    /// </summary>
    private static UrlMenuItem[] BuildAssetTypeCategoryMenuItems(IServiceProvider serviceProvider, int order)
    {
        // The ! operator only silences the nullable warning. If no CoreDbContext can be resolved,
        // the query below throws a NullReferenceException.
        var dbContext = serviceProvider.GetService<CoreDbContext>()!;

        var assetTypeCategories = dbContext.AssetTypeCategories
            .Where(m => m.Name != LocalizedText.MenuItem_Assets_Title
                && m.Name != LocalizedText.MenuItem_RadioactiveSources_Title && m.Name != LocalizedText.MenuItem_RadioactiveSource_Title)
            .OrderBy(m => m.Name);

        // ToArray runs the query immediately, so each menu build makes its own database round
        // trip.
        var assetMenuItems = assetTypeCategories
            .Select(m => new UrlMenuItem(m.Name, "")
            {
                Url = string.Format("#//Asset/Index/?assetAssetTypeCategoryId=\"{0}\"", m.ID),
                Order = order
            }).ToArray();

        return assetMenuItems;
    }
}
