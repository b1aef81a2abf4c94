/*
 * Checks for, and starts, updates of the running packaged app through the Windows PackageManager,
 * exposed as a lazily created singleton. Each method finds the current package by passing an empty
 * user security id, meaning the current user, together with the running package's full name.
 * IsUpdateAvailable returns false instead of throwing on any failure. Update turns every outcome
 * into an UpdateResult and raises OnUpdateFailed for each unsuccessful one.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Services;
using BraviTra.Resources;
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace BraviTra.UWP.Services
{
	public class UwpUpdaterService : UpdaterService
	{
		private static ILogger log => LogHelper.GetLogger<UwpUpdaterService>();

		/// <summary>
		/// Lazy with a factory creates a single instance on the first access to Instance, even
		/// under concurrent access.
		/// </summary>
		private static readonly Lazy<UwpUpdaterService> instance =
			new Lazy<UwpUpdaterService>(() => new UwpUpdaterService());

		public static UwpUpdaterService Instance => instance.Value;

		public override async Task<bool> IsUpdateAvailable()
		{
			bool isUpdateAvailable = false;

			try
			{
				var packageManager = new PackageManager();

				log.Debug(m => m("Checking for updates..."));

				string userSecurityId = string.Empty;
				string packageFullName = Package.Current.Id.FullName;
				var package = packageManager.FindPackageForUser(userSecurityId, packageFullName);

				if (package != null)
				{
					log.Debug(m => m("Package found. (userSecurityId: {0}, packageFullName: {1})", userSecurityId, packageFullName));
					var updateCheckResult = await package.CheckUpdateAvailabilityAsync();

					// A non-null ExtendedError means the check itself failed, so the availability
					// is only logged and the result stays false.
					if (updateCheckResult.ExtendedError == null)
					{
						log.Info(m => m("Package availability: {0}", updateCheckResult.Availability));
						// Only the Available value yields true; any other availability yields
						// false.
						isUpdateAvailable = updateCheckResult.Availability == Windows.ApplicationModel.PackageUpdateAvailability.Available;
					}
					else
					{
						log.Warn(m => m("Package update availability check failed. (availability: {0})", updateCheckResult.Availability), updateCheckResult.ExtendedError);
					}
				}
				else
				{
					log.Warn(m => m("Package not found. Unable to check for updates. (userSecurityId: {0}, packageFullName: {1})", userSecurityId, packageFullName));
				}
			}
			catch (Exception ex)
			{
				log.Warn(m => m("Unable to check for updates"), ex);
			}

			return isUpdateAvailable;
		}

		public override bool IsUpdating()
		{
			// Get update status from the Windows APi via the PackageManager
			string userSecurityId = string.Empty;
			string packageFullName = Package.Current.Id.FullName;
			var package = new PackageManager().FindPackageForUser(userSecurityId, packageFullName);

			// As a fallback also check the local flag which is explicitly used after update has been started
			// In cases where the Windows API does not update its status properly
			return hasUpdateStarted || package.Status.DeploymentInProgress;
		}

		public override async Task<UpdateResult> Update(CancellationToken token)
		{
			UpdateResult result;

			try
			{
				log.Info(m => m("Application update started."));
				// The token is checked only here. Once the deployment request starts, cancellation
				// is no longer observed.
				token.ThrowIfCancellationRequested();

				var packageManager = new PackageManager();

				var package = packageManager.FindPackageForUser(string.Empty, Package.Current.Id.FullName);
				// Null when the package was not installed from an App Installer file, which leads
				// to the not-auto-updater result below.
				var appInstallerInfo = package.GetAppInstallerInfo();

				if (appInstallerInfo != null)
				{
					// Raised before the request is awaited, so a later error is reported after the
					// start notification has already gone out.
					OnUpdateStarted();
					// ForceTargetAppShutdown lets the deployment close this running app. A result
					// without error text is treated as the update having been initiated.
					var deployment = await packageManager.RequestAddPackageByAppInstallerFileAsync(appInstallerInfo.Uri, AddPackageByAppInstallerOptions.ForceTargetAppShutdown, packageManager.GetDefaultPackageVolume());

					if (!string.IsNullOrEmpty(deployment.ErrorText))
					{
						log.Error(m => m("Application update failed. {0}", deployment.ErrorText));
						result = new UpdateResult(deployment.ErrorText);
					}
					else
					{
						log.Info(m => m("Application update initiated."));
						result = new UpdateResult();
					}
				}
				else
				{
					log.Warn(m => m("Application update failed because the package was not installed using AppInstaller."));
					result = new UpdateResult(LocalizedText.Updater_NotAutoUpdaterApp);
				}
			}
			catch (Exception ex)
			{
				log.Error(m => m("Unable update application"), ex);
				// Any exception, including the OperationCanceledException from the token check,
				// becomes a failed result carrying the exception message.
				result = new UpdateResult(ex.Message);
			}

			// Every failure path ends here, so OnUpdateFailed is raised once per failed call.
			if (!result.Succeeded)
				OnUpdateFailed(result.ErrorMessage);

			return result;
		}
	}
}
