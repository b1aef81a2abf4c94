/*
 * Tracks removable storage devices with a Windows DeviceWatcher and lists the removable folders
 * attached right now. The constructor builds a device selector and subscribes four handlers. No
 * events arrive until Start is called, and Dispose unsubscribes and stops the watcher. The Added,
 * Removed and Updated handlers keep a thread-safe dictionary keyed by device id in step with the
 * system and raise the base-class found and lost notifications. GetDevices does not read that
 * dictionary; it queries the RemovableDevices known folder on each call.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Services.Storage;
using BraviTra.Services.Win10.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Enumeration;
using Sylenix.CS.Universal.Concurrency;
using Windows.Storage;

namespace BraviTra.UWP.Services
{
	public class UwpRemovableStorageWatcher : RemovableStorageWatcher, IDisposable
	{
		#region Properties ...

		private ILogger log => LogHelper.GetLogger<UwpRemovableStorageWatcher>();

		#endregion

		#region Fields ...

		private readonly DeviceWatcher deviceWatcher;
		/// <summary>
		/// Devices reported by the watcher, keyed by DeviceInformation.Id. The Added, Removed and
		/// Updated handlers all share it.
		/// </summary>
		private readonly ThreadSafeDictionary<string, DeviceInformation> knownDevices;

		#endregion

		#region Constructors ...

		public UwpRemovableStorageWatcher()
		{
			knownDevices = new ThreadSafeDictionary<string, DeviceInformation>();

			// Matches only enabled interfaces that belong to one of two interface classes. The
			// first class counts only when the device is portable and not system-critical, and the
			// second only when it is not omitted from view. The final AND applies the enabled
			// check to both branches.
			string deviceSelector =
				"(" +
				"(System.Devices.InterfaceClassGuid:=\"{53f5630d-b6bf-11d0-94f2-00a0c91efb8b}\" AND System.Storage.Portable:=System.StructuredQueryType.Boolean#True AND NOT System.Storage.SystemCritical:=System.StructuredQueryType.Boolean#True)" +
				" OR " +
				"(System.Devices.InterfaceClassGuid:=\"{6AC27878-A6FA-4155-BA85-F98F491D4F33}\" NOT System.Shell.OmitFromView:=\"True\")" +
				") " +
				"AND System.Devices.InterfaceEnabled:=System.StructuredQueryType.Boolean#True";

			deviceWatcher = DeviceInformation.CreateWatcher(deviceSelector);
			deviceWatcher.Added += DeviceWatcher_Added;
			deviceWatcher.Removed += DeviceWatcher_Removed;
			deviceWatcher.EnumerationCompleted += DeviceWatcher_EnumerationCompleted;
			deviceWatcher.Updated += DeviceWatcher_Updated;
		}

		public void Dispose()
		{
			deviceWatcher.Added -= DeviceWatcher_Added;
			deviceWatcher.Removed -= DeviceWatcher_Removed;
			deviceWatcher.EnumerationCompleted -= DeviceWatcher_EnumerationCompleted;
			deviceWatcher.Updated -= DeviceWatcher_Updated;
			deviceWatcher.TryStop();
		}

		#endregion

		#region Methods ...

		public override void Start()
		{
			deviceWatcher.Start();
		}

		public async override Task<IReadOnlyCollection<RemovableStorageDevice>> GetDevices()
		{
			var storageFolders = await KnownFolders.RemovableDevices.GetFoldersAsync();
			// Null entries and CD-ROM drives are skipped. Each remaining folder becomes a device
			// whose ID is its FolderRelativeId.
			var watchedDevices = storageFolders
				.Where(storageFolder => storageFolder != null && storageFolder.IsCdRomDrive() == false)
				.Select(storageFolder => new UwpRemovableStorageDevice
				{
					ID = storageFolder.FolderRelativeId,
					DisplayName = storageFolder.DisplayName,
					FolderPath = storageFolder.Path
				});

			// Materialises the deferred query so the folders are mapped once, before returning.
			return watchedDevices.ToArray();
		}

		private void DeviceWatcher_Added(DeviceWatcher sender, DeviceInformation deviceInfo)
		{
			// TryAdd fails when the id is already stored, so a repeated Added event for one device
			// is logged but raises no notification.
			if (knownDevices.TryAdd(deviceInfo.Id, deviceInfo))
			{
				log.Debug(m => m("{0} has been detected. (id: {1})", deviceInfo.Name, deviceInfo.Id));

				// Devices reported during the initial enumeration are stored silently. For
				// example, two drives present at Start raise nothing, while a third inserted after
				// enumeration completes raises one OnDeviceFound.
				if (deviceWatcher.Status == DeviceWatcherStatus.EnumerationCompleted)
					OnDeviceFound();
			}
			else
			{
				log.Warn(m => m("Device was detected for an already known device. (id: {0})", deviceInfo.Id));
			}
		}

		private void DeviceWatcher_Removed(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
		{
			// OnDeviceLost is raised only for ids that were stored, whether or not enumeration has
			// completed.
			if (knownDevices.TryRemove(deviceInfoUpdate.Id, out var deviceInfo))
			{
				log.Debug(m => m("{0} has been removed. (id: {1})", deviceInfo?.Name, deviceInfoUpdate.Id));
				OnDeviceLost();
			}
			else
			{
				log.Warn(m => m("Device removal was detected for an unknown device. (id: {0})", deviceInfoUpdate.Id));
			}
		}

		private void DeviceWatcher_Updated(DeviceWatcher sender, DeviceInformationUpdate deviceInfoUpdate)
		{
			if (knownDevices.TryGetValue(deviceInfoUpdate.Id, out var deviceInfo))
			{
				// Changes the stored DeviceInformation in place, so later lookups and the log see
				// the new values. No notification is raised.
				deviceInfo.Update(deviceInfoUpdate);
				log.Debug(m => m("{0} information has been updated. (id: {1})", deviceInfo.Name, deviceInfoUpdate.Id));
			}
			else
			{
				log.Warn(m => m("Device information update was detected for an unknown device. (id: {0})", deviceInfoUpdate.Id));
			}
		}

		private void DeviceWatcher_EnumerationCompleted(DeviceWatcher sender, object args)
		{
			log.Debug(m => m("Device enumeration completed."));
		}

		#endregion
	}
}
