namespace QualaNor.Core.Options
{
    using System;
    using System.IO;
    using Microsoft.Extensions.Configuration;


    public class StorageOptions
    {
        public const string CURRENTDIRECTORY_SUBFOLDER = "App_Data";
        public const string OTHER_SUBFOLDER = "QualaNor";

        public string DefaultAppDataLocation { get; set; }

        /// <summary>
        /// Resolves the app data location based on settings value
        /// </summary>
        public static string ResolveAppDataLocation(IConfiguration configuration)
        {
            string appDataLocation = string.Empty;
            StorageOptions storageOptions = new();
            configuration.GetSection(nameof(StorageOptions)).Bind(storageOptions);
            var defaultSetting = storageOptions.DefaultAppDataLocation;

            // Blank and "CurrentDirectory" in any casing both mean a folder under the process
            // working directory.
            if (string.IsNullOrWhiteSpace(defaultSetting) || defaultSetting.Equals(AppDataLocation.CurrentDirectory.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Environment.CurrentDirectory is the working directory at call time, which is not
                // necessarily where the executable lives.
                appDataLocation = Path.Combine(Environment.CurrentDirectory, CURRENTDIRECTORY_SUBFOLDER);
            }
            else if (Path.IsPathRooted(defaultSetting))
            {
                appDataLocation = defaultSetting;
            }
            else
            {
                // Parses into Environment.SpecialFolder, not AppDataLocation, so any SpecialFolder
                // name or number is accepted, while an unknown name, such as a relative
                // path, throws ArgumentException.
                var specialFolder = (Environment.SpecialFolder) Enum.Parse(typeof(Environment.SpecialFolder), defaultSetting);
                // Special folders get the QualaNor subfolder appended, unlike an explicit rooted
                // path.
                appDataLocation = Path.Combine(Environment.GetFolderPath(specialFolder), OTHER_SUBFOLDER);
            }

            return appDataLocation;
        }

        public enum AppDataLocation
        {
            CurrentDirectory,
            ApplicationData,
            LocalApplicationData,
            CommonApplicationData
        }
    }
}
