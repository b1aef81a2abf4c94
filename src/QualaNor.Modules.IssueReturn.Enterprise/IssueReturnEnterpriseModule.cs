/*
 * Describes the Enterprise Issue/Return module to the host and registers what it adds. The static
 * constructor builds the module record once, so ModuleInfo always returns that same instance, and
 * its Version is read from the assembly containing this class. ConfigureServices adds one issue
 * check. UpdateMainMenu adds nothing. UpdateSystemMenu puts one page link into each of four groups
 * named by the core resources.
 */
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core;
using QualaNor.Modules.IssueReturn.Enterprise.Resources;
using QualaNor.Modules.IssueReturn.Services;
using QualaNor.Modules.IssueReturn.Enterprise.Validation.IssueChecks;
using System;
using System.Reflection;

namespace QualaNor.Modules.IssueReturn.Enterprise;

public class IssueReturnEnterpriseModule : IModuleRegistration
{
	private static readonly QualaNor.Modules.Module moduleInfo;
	static IssueReturnEnterpriseModule()
	{
		moduleInfo = new QualaNor.Modules.Module
		{
			ID = new Guid("95830d93-9194-459e-ba61-86df8c578581"),
			DisplayName = "Issue/Return (Enterprise)",
			Name = "IssueReturn.Enterprise",
			TypeName = "QualaNor.Modules.IssueReturn.Enterprise",
			Version = typeof(IssueReturnEnterpriseModule).GetTypeInfo().Assembly.GetName().Version
		};
	}

	public QualaNor.Modules.Module ModuleInfo => moduleInfo;

	public void ConfigureServices(IServiceCollection services)
	{
		// UserInhibitEntryCheck also carries a RequiresModule attribute pointing back at this
		// module.
		services.AddIssueCheck<UserInhibitEntryCheck>();
	}

	public void UpdateMainMenu(MenuGroupBuilder mainMenu)
	{
		// The array is empty, so this module adds no main menu items.
		mainMenu.AddRange(new QualaNor.Modules.UrlMenuItem[] {
});
	}

	public void UpdateSystemMenu(MenuBuilder systemMenu)
	{
		// Group titles come from the core resources so they match groups other modules use; item
		// titles for this module's own pages come from its LocalizedText.
		systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_People_Title)
		{
			Items = new UrlMenuItem[] {
				new UrlMenuItem(LocalizedText.MenuItem_UserQualifications_Title) { Url = "#/IssueReturn.Enterprise/UserQualification/Index", Order = 1 },
			}
		});
		systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_Setup_Title)
		{
			Items = new UrlMenuItem[] {
				new UrlMenuItem(QualaNor.Core.Resources.LocalizedText.QualificationTypes) { Url = "#/IssueReturn.Enterprise/QualificationType/Index", Order = 4 },
			}
		});
		systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_Activities_Title)
		{
			Items = new UrlMenuItem[] {
				new UrlMenuItem(LocalizedText.MenuItem_SensorSettings_Title) { Url = "#/IssueReturn.Enterprise/SensorSettings/Index", Order = 1 },
			}
		});
		// Unlike the other three items, this one sets no Order, so it keeps UrlMenuItem's default.
		systemMenu.AddOrUpdateGroup(new GroupMenuItem(QualaNor.Core.Resources.LocalizedText.GroupMenuItem_DoseManagement_Title)
		{
			Items = new UrlMenuItem[]
			{
				new UrlMenuItem(QualaNor.Core.Resources.LocalizedText.ActivityIssueReturnPrompts) { Url = "#/IssueReturn.Enterprise/IssueReturnPrompt/Index" },
			}
		});
	}
}
