/*
 * Lets the user choose the app's log level and send the newest log files out, either as a
 * diagnostics report through the view model or exported to a removable storage device. Both send
 * paths call CollectLogStreams, which opens the most recently written file in each log directory
 * and keys each stream by a name built from a shared UTC timestamp suffix. The caller owns those
 * streams and disposes them in a finally block. Outcomes are shown as alerts on the enclosing
 * MasterPage, posted to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.Logging;
using Humanizer;
using Microsoft.Extensions.Logging;
using BraviTra.Core;
using BraviTra.Core.Services;
using BraviTra.Core.Services.Storage;
using BraviTra.Pages.Popups;
using BraviTra.Resources;
using BraviTra.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiagnosticsSettingsPage : SettingsDetailsPage
    {
        /// <summary>
        /// Being a property, the logger is fetched from LogHelper on every access rather than
        /// stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<DiagnosticsSettingsPage>();

        public DiagnosticsSettingsPage() : base()
        {
            InitializeComponent();

            LogLevelPicker.ItemsSource = LOG_LEVEL_OPTIONS;
            // Picks the option whose Key equals the current log level; if none matches,
            // FirstOrDefault gives the default and the picker shows no selection.
            LogLevelPicker.SelectedItem = LOG_LEVEL_OPTIONS.FirstOrDefault(m => m.Key == AppState.Instance.LogLevel);
        }

        private void LogLevelPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;

            // SelectedIndex indexes LOG_LEVEL_OPTIONS directly because that list is the picker's
            // ItemsSource, set in the constructor.
            var selectedLogLevel = LOG_LEVEL_OPTIONS[picker.SelectedIndex].Key;

            StartupService.SetLogLevel(selectedLogLevel);
        }

        private async void SendReportButton_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Resolved once, so the error alert and the success alert use the same ancestor
                // page.
                var page = this.FindParentOfType<MasterPage>();

                try
                {
                    Dictionary<string, Stream> files = null;
                    try
                    {
                        // The suffix is eight date digits, an underscore, six time digits and
                        // ".log", all taken from one UtcNow read.
                        var fileName = string.Format("{0:yyyyMMdd}_{0:HHmmss}.log", DateTime.UtcNow);

                        files = CollectLogStreams(fileName);

                        // ConfigureAwait(true) resumes on the captured context after the report is
                        // sent.
                        await ViewModel.SendDiagnosticsReport("diagnostics@vendor.example", files).ConfigureAwait(true);
                    }
                    finally
                    {
                        // files stays null if CollectLogStreams throws. Otherwise every returned
                        // stream is closed whether sending succeeded or failed.
                        if (files != null)
                        {
                            foreach (var file in files)
                                file.Value.Dispose();
                        }
                    }
                }
                catch (Exception er)
                {
                    // The error alert is queued, then the exception is rethrown so the outer catch
                    // logs it and the success alert is skipped.
                    Device.BeginInvokeOnMainThread(async () => await page.DisplayAlert(LocalizedText.SendDiagnosticsReport_Error_Dialog_Title, LocalizedText.SendDiagnosticsReport_Error_Dialog_Message, LocalizedText.OkButtonContent, er).ConfigureAwait(false));

                    throw;
                }

                // Reached only when the send completed without throwing.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await page.DisplayAlert(LocalizedText.SendDiagnosticsReport_Success_Dialog_Title,
                        string.Format(LocalizedText.SendDiagnosticsReport_Success_Dialog_Message, "diagnostics@vendor.example"), LocalizedText.OkButtonContent).ConfigureAwait(false);
                });
            }
            catch (Exception er)
            {
                // This is an async void handler, so catching here keeps the exception from
                // escaping to the caller's context.
                log.Error("An error occurred when trying to send a report.", er);
            }
        }

        private void DownloadLogsButton_Tapped(object sender, EventArgs e)
        {
            var page = this.FindParentOfType<MasterPage>();

            var exportVm = MasterViewModel?.ExportViewModel;
            // Fails before the popup opens if no export view model is available.
            if (exportVm == null) throw new NullReferenceException("Export view model cannot be found.");

            // The popup calls back with the chosen device, and the page captured here is used for
            // the result alerts.
            StorageDeviceSelectionPopup.Show(exportVm, storageDevice => DownloadLogsToDeviceAsync(page, storageDevice));
        }

        private async Task DownloadLogsToDeviceAsync(MasterPage page, RemovableStorageDevice storageDevice)
        {
            // A null device returns quietly, with no export, busy flag or alert.
            if (storageDevice == null) return;

            Dictionary<string, Stream> files = null;
            var fileName = string.Format("{0:yyyyMMdd}_{0:HHmmss}.log", DateTime.UtcNow);

            try
            {
                if (ViewModel != null)
                {
                    // Raised before collecting and always lowered in finally, so a failed export
                    // does not leave the busy state on.
                    ViewModel.IsDownloadingLogsToUsb = true;
                }
                files = CollectLogStreams(fileName);
                // Adds a "Diagnostics_" prefix to the same timestamp suffix used for the stream
                // names.
                var exportFileName = $"Diagnostics_{fileName}";

                var fileExporter = new FileExporter(storageDevice);
                // With ConfigureAwait(false) the rest may run off the UI thread, which is why both
                // alerts go through BeginInvokeOnMainThread.
                await fileExporter.ExportLogs(files, exportFileName).ConfigureAwait(false);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await page.DisplayAlert(LocalizedText.Export_Success_Dialog_Title,
                        string.Format(LocalizedText.Export_Success_Dialog_Message, storageDevice.DisplayName),
                        LocalizedText.OkButtonContent).ConfigureAwait(false);
                });
            }
            catch (Exception er)
            {
                // Unlike the report path, export errors are logged and shown but not rethrown.
                log.Error("An error occurred when trying to download logs to USB.", er);

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await page.DisplayAlert(LocalizedText.Export_Error_Dialog_Title,
                        string.Format(LocalizedText.Export_Error_Dialog_Message, storageDevice.DisplayName),
                        LocalizedText.OkButtonContent, er).ConfigureAwait(false);
                });
            }
            finally
            {
                if (ViewModel != null)
                {
                    ViewModel.IsDownloadingLogsToUsb = false;
                }
                if (files != null)
                {
                    foreach (var file in files)
                        file.Value.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns name-to-stream pairs opened read-only with FileShare.ReadWrite, so files a
        /// logger still has open can be read. The caller must dispose every stream.
        /// </summary>
        private Dictionary<string, Stream> CollectLogStreams(string fileSuffix)
        {
            Dictionary<string, Stream> files = new Dictionary<string, Stream>();

            if (AppState.Instance.IsSelfHostEnabled)
            {
                // UWP reads from the app data folder, and every other platform uses the fixed path
                // from StartupService.
                var selfHostedLogDirectory = DeviceInfo.Platform.Equals(DevicePlatform.UWP)
                    ? new DirectoryInfo(Path.Combine(FileSystem.AppDataDirectory, "BraviTra", "Logs"))
                    : new DirectoryInfo(StartupService.SELF_HOSTED_LOG_DIRECTORY_PATH);

                if (!selfHostedLogDirectory.Exists)
                {
                    // A missing self-hosted directory only logs a warning, and the main log is
                    // still collected.
                    log.Warn(m => m("Self-hosted log directory not found at '{0}'. (platform: {1})", selfHostedLogDirectory.FullName, DeviceInfo.Platform));
                }
                else
                {
                    // Sorting ascending by LastWriteTime and taking the last file picks the newest
                    // one, or null if the folder is empty.
                    var selfHostedLogFile = selfHostedLogDirectory.GetFiles()
                        .OrderBy(m => m.LastWriteTime)
                        .LastOrDefault();

                    if (selfHostedLogFile != null)
                    {
                        files.Add($"QualaNor_{fileSuffix}",
                                    File.Open(selfHostedLogFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

                    }
                    else
                    {
                        log.Warn(m => m("Self-hosted log file not found in '{0}'. (platform: {1})", selfHostedLogDirectory.FullName, DeviceInfo.Platform));
                    }
                }
            }

            // The main log directory is required, whereas the self-hosted one is optional.
            var logDirectory = new DirectoryInfo(StartupService.LOG_DIRECTORY_PATH);

            if (!logDirectory.Exists)
            {
                throw new DirectoryNotFoundException($"Log directory not found at {StartupService.LOG_DIRECTORY_PATH}");
            }

            var logFile = logDirectory.GetFiles()
                .OrderBy(m => m.LastWriteTime)
                .LastOrDefault();

            // The main log's key gets a "BraviTra_" prefix, which keeps it distinct from the
            // "QualaNor_" key when both files are present.
            files.Add($"BraviTra_{fileSuffix}",
                        File.Open(logFile.FullName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));

            return files;
        }
    }
}
