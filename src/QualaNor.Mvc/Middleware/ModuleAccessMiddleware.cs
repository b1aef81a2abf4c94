/*
 * Blocks pages named in the page query parameter when their module is not among the caller's
 * scoped modules, and redirects those requests to the access denied page. Module names are cached
 * per auth context Id in a static dictionary that all instances share. The cache is emptied
 * whenever saved changes include a ScopedModule, and an entry is dropped when its user logs out.
 * Both happen through static event handlers that are hooked in the constructor and unhooked in
 * Dispose.
 */
using System.Text.RegularExpressions;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Authentication;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.EventArguments;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Http;

namespace QualaNor.Mvc.Middleware;

public class ModuleAccessMiddleware : IDisposable
{
	private readonly RequestDelegate requestDelegate;

	private static readonly string[] ALWAYS_PERMITTED = new string[3] { "~/Views/*", "~/Enterprise/Views/Module/Index.cshtml", "~/Enterprise/Views/Module/Add.cshtml" };

	private const string CSHTML_TAG = ".cshtml";

	/// <summary>
	/// The key is the nullable auth Id, so all callers without an Id share one entry.
	/// </summary>
	private static readonly ThreadSafeDictionary<Guid?, string[]> accessibleModules = new ThreadSafeDictionary<Guid?, string[]>();

	private static ILogger log
	{
		get
		{
			return LogHelper.GetLogger<ModuleAccessMiddleware>();
		}
	}

	public ModuleAccessMiddleware(RequestDelegate requestDelegate)
	{
		ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
		AuthContext.LoggedOut += AuthContext_LoggedOut;
		this.requestDelegate = requestDelegate;
	}

	public void Dispose()
	{
		AuthContext.LoggedOut -= AuthContext_LoggedOut;
		ObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
	}

	public async Task Invoke(HttpContext context)
	{
		Dictionary<string, StringValues> parameters = QueryHelpers.ParseQuery(context.Request.QueryString.Value);
		// Only the first page value is checked, and pages not ending in .cshtml pass unchecked.
		// The module is the second '/' segment, so "~/Lab/Views/Run.cshtml" gives "Lab".
		if (parameters.TryGetValue("page", out var value) && value[0].EndsWith(CSHTML_TAG) && !IsAlwaysPermitted(value[0]) && value[0].Split('/').ElementAtOrDefault(1) is string activity)
		{
			IAuthContext authContext = context.RequestServices.GetRequiredService<IAuthContext>();
			// On a cache miss the module names are read from the request's CoreDbContext
			// ScopedModules and stay cached until an event clears them.
			string[] activities = accessibleModules.GetOrAdd(authContext.Id, delegate
			{
				CoreDbContext coreDbContext = context.RequestServices.GetRequiredService<CoreDbContext>();
				var array = (from m in coreDbContext.ScopedModules
					select m.ModuleName).ToArray();
				return array;
			});
			if (!activities.Contains(activity))
			{
				log.Warn(delegate(ILoggerExtensions.LogDelegate m)
				{
					m("Access denied trying to access a page without the correct module being added to the account, Page: ", context.Request);
				});
				// The rest of the pipeline is skipped after the redirect.
				context.Response.Redirect("/Account/AccessDenied");
				return;
			}
		}
		await requestDelegate.Invoke(context).ConfigureAwait(continueOnCapturedContext: false);
	}

	public void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
	{
		if (e != null && e.AllChangedEntities.OfType<ScopedModule>().Any())
		{
			accessibleModules.Clear();
		}
	}

	private void AuthContext_LoggedOut(object sender, EventArgs<IAuthContext> e)
	{
		if (e != null)
		{
			accessibleModules.Remove(e.Item.Id);
		}
	}

	private static bool IsAlwaysPermitted(string page)
	{
		foreach (string permittedUrl in ALWAYS_PERMITTED)
		{
			string regexPattern = "^" + Regex.Escape(permittedUrl).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			bool matches = Regex.IsMatch(page, regexPattern, RegexOptions.IgnoreCase);
			if (matches)
			{
				return true;
			}
		}
		return false;
	}
}
