/*
 * Registers the Issue/Return module with the host. It supplies static module metadata, adds its
 * issue checks, its return check, validators and helpers to the service container, and adds
 * navigation entries. An activities entry and an Issue/Return entry go into the main menu. The
 * system menu gets a dose management group and an activities group.
 */
using System.Reflection;
using QualaNor.Core.Extensions;
using QualaNor.Modules.IssueReturn.Helpers;
using QualaNor.Modules.IssueReturn.RcaAccess;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Services;
using QualaNor.Modules.IssueReturn.Validation.EntityValidators;
using QualaNor.Modules.IssueReturn.Validation.ReturnChecks;

namespace QualaNor.Modules.IssueReturn;

public class IssueReturnModule : IModuleRegistration
{
  /// <summary>
  /// Built once per process and shared by every instance; the version comes from this assembly's
  /// version, and the code assumes that value is present.
  /// </summary>
  private static readonly Module moduleInfo = new()
  {
    ID = new Guid("7F61925D-7259-4C10-8203-D1FCE71E5A18"),
    Name = "IssueReturn",
    DisplayName = "Issue/Return",
    TypeName = "QualaNor.Modules.IssueReturn",
    Version = typeof(IssueReturnModule).GetTypeInfo().Assembly.GetName().Version!
  };
  public Module ModuleInfo => moduleInfo;

  /// <summary>
  /// Adds the issue checks as a set, and the different-location return check on its own.
  /// </summary>
  public void ConfigureServices(IServiceCollection services)
  {
    services.AddIssueChecks();
    services.AddReturnCheck<AssetReturnedToDifferentLocationCheck>();
    
    // Transient, so each resolution gets a new dose manager rather than one shared across the
    // request.
    services.AddTransient<IDoseManager, DoseManager>();
    services.AddEntityValidator<IssueReturnRecordValidator>();

    // Scoped, so the issue/return helpers share the request's database context.
    services.AddScoped<IssueCheckResolver>();
    services.AddScoped<IssueReturnManager>();
    services.AddScoped<RcaAccessCalculator>();
  }

  /// <summary>
  /// Order 2 and 4 place the activities entry ahead of the Issue/Return entry; the URLs are hash
  /// routes handled on the client.
  /// </summary>
  public void UpdateMainMenu(MenuGroupBuilder mainMenu)
  {
    mainMenu.AddRange([
      new UrlMenuItem(Core.Resources.LocalizedText.Activities)
      {
        Url = "#//Activity/Index",
        Order = 2,
        Icon = "fa-tasks"
      },
      new UrlMenuItem(LocalizedText.MenuItem_IssueReturn_Title)
      {
        Url = "#/IssueReturn/Home/Index",
        Order = 4,
        Icon = "fa-exchange-alt"
      }
    ]);
  }

  public void UpdateSystemMenu(MenuBuilder systemMenu)
  {
    // The dose management group gets five entries. Only the first sets an Order and an Icon; the
    // others leave both unset.
    systemMenu.AddOrUpdateGroup(new GroupMenuItem(Core.Resources.LocalizedText.GroupMenuItem_DoseManagement_Title)
    {
      Items = [
        new UrlMenuItem(LocalizedText.MenuItem_IssueReturn_Title)
        {
          Url = "#/IssueReturn/Home/Index",
          Order = 10,
          Icon = "fa-exchange-alt"
        },
        new UrlMenuItem(Core.Resources.LocalizedText.DoseLimits)
        {
          Url = "#/IssueReturn/DoseLimit/Index"
        },
        new UrlMenuItem(LocalizedText.MenuItem_IssueReturn_ManualIssue)
        {
            Url = "#/IssueReturn/Home/ManualIssueRedirect"
        },
        new UrlMenuItem(LocalizedText.MenuItem_IssueReturn_ManualReturn)
        {
            Url = "#/IssueReturn/Home/ManualReturnRedirect"
        },
        new UrlMenuItem(LocalizedText.MenuItem_IssueReturn_ManualVisit)
        {
          Url = "#/IssueReturn/IssueReturnRecord/Edit"
        }
      ]
    });

    // Repeats the main-menu activities entry, with the same URL, order and icon, inside its own
    // group.
    systemMenu.AddOrUpdateGroup(new GroupMenuItem(Core.Resources.LocalizedText.GroupMenuItem_Activities_Title)
    {
      Items = [
        new UrlMenuItem(Core.Resources.LocalizedText.Activities)
        {
          Url = "#//Activity/Index",
          Order = 2,
          Icon = "fa-tasks"
        }
      ]
    });
  }
}
