/*
 * Works out the folder for local app data from the StorageOptions configuration section. The
 * SQLite fallback in DbOptionsExtensions places its database file in this folder.
 */
using Microsoft.Extensions.Configuration;
using System;

namespace QualaNor.DataIntegration.Options
{
	public class StorageOptions
	{
		public const string CURRENTDIRECTORY_SUBFOLDER = "App_Data";
		public const string OTHER_SUBFOLDER = "QualaNor Data Integration";

		public string DefaultAppDataLocation { get; set; }

		/// <summary>
		/// An empty value or "CurrentDirectory" (any case) gives an App_Data folder under the
		/// working directory. A rooted path is used as it stands.
		/// </summary>
		public static string ResolveAppDataLocation(IConfiguration configuration)
		{
			string location = string.Empty;
			StorageOptions storageOptions = new StorageOptions();
			// Binding into a fresh instance leaves DefaultAppDataLocation null when the section or
			// key is missing, and null takes the first branch.
			configuration.GetSection(nameof(StorageOptions)).Bind(storageOptions);

			string folder = storageOptions.DefaultAppDataLocation;

			if (string.IsNullOrWhiteSpace(folder) ||
				folder.Equals(AppDataLocation.CurrentDirectory.ToString(), StringComparison.InvariantCultureIgnoreCase))
			{
				location = System.IO.Path.Combine(Environment.CurrentDirectory, CURRENTDIRECTORY_SUBFOLDER);
			}
			else if (System.IO.Path.IsPathRooted(folder))
			{
				location = folder;
			}
			else
			{
				// Any other relative value must name an Environment.SpecialFolder member, matched
				// case-sensitively. For example, LocalApplicationData gives that system folder
				// plus "QualaNor Data Integration", while an unknown name makes Enum.Parse throw
				// ArgumentException.
				location = System.IO.Path.Combine(Environment.GetFolderPath((Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), folder)), OTHER_SUBFOLDER);
			}

			return location;
		}

		/// <summary>
		/// Apart from CurrentDirectory, these names match Environment.SpecialFolder members, but
		/// their numeric values differ from that enum's. Of these members, the code above reads
		/// only the CurrentDirectory name.
		/// </summary>
		public enum AppDataLocation
		{
			CurrentDirectory = 0x0,
			ApplicationData = 0x1,
			LocalApplicationData = 0x2,
			CommonApplicationData = 0x3,
		}
	}
}
