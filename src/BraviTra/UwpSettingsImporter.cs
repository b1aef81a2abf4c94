using Microsoft.Extensions.Logging;
using Sylenix.Logging;

namespace BraviTra
{
    /// <summary>
    /// Brings over the settings a terminal kept under the earlier UWP host. That host's settings
    /// store can only be read through WinRT, which this build does not include, so there is never
    /// anything to import here.
    /// </summary>
    public static class UwpSettingsImporter
    {
        private static ILogger log => LogHelper.GetLogger(typeof(UwpSettingsImporter).Name);

        public static void TryImportUwpSettings()
        {
            log.Debug(m => m("No UWP settings store on this platform; nothing to import."));
        }
    }
}
