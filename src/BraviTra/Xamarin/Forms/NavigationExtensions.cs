/*
 * Provides helpers for Xamarin.Forms INavigation: checking whether a back step is possible,
 * popping one page with debug logging, and swapping a page in place within the stack.
 */
using System;
using System.Linq;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace Xamarin.Forms
{
	public static class NavigationExtensions
	{
		/// <summary>
		/// The logger is fetched from LogHelper on every access, because this is an
		/// expression-bodied property and not a stored field.
		/// </summary>
		private static ILogger log => LogHelper.GetLogger(nameof(NavigationExtensions));
		public static bool CanGoBack(this INavigation navigation)
		{
			// The first page in the stack is the default page.
			return navigation.NavigationStack.Count > 1;
		}

		/// <summary>
		/// Because this is async void, callers cannot await it, so failures from PopAsync are
		/// caught and logged here instead.
		/// </summary>
		public static async void GoBack(this INavigation navigation)
		{
			try
			{
				if (navigation.CanGoBack())
				{
					// Count - 2 is the page beneath the top one, which becomes visible after the
					// pop.
					var targetPage = navigation.NavigationStack.ElementAt(navigation.NavigationStack.Count - 2);

					log.Debug(m => m("Navigating back to {0}...", targetPage.GetType().Name));

					await navigation.PopAsync();

					log.Debug(m => m("Navigated back to {0}.", targetPage.GetType().Name));
				}
				else
				{
					log.Warn(
						m => m("Unable to navigate back from {0} because there isn't another page in the navigation stack.", navigation.NavigationStack.FirstOrDefault()?.GetType().Name));
				}
			}
			catch (Exception exception)
			{
				log.Error(m => m("An error occurred when navigating back. NavigationStack: {0}", navigation.NavigationStack?.Select(p => p.GetType().Name).StringJoin(" -> ")), exception);
			}
		}

		/// <summary>
		/// Replace page in navigation stack.
		/// </summary>
		public static void ReplacePage(this INavigation navigation, Page oldPage, Page newPage)
		{
			// The new page is inserted first, so oldPage is still in the stack to serve as the
			// anchor for InsertPageBefore.
			navigation.InsertPageBefore(newPage, oldPage);
			navigation.RemovePage(oldPage);
		}
	}
}
