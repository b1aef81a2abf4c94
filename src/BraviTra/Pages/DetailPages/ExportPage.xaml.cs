/*
 * A PIN-protected page that exports data for a chosen period to a chosen storage device and
 * reports the result in alert dialogs. The export button handler takes the master page and target
 * device, awaits the view model's export, then shows a success alert or handles the failure.
 * Cancellation is only logged. COM errors show a readable code when their HResult is a defined
 * HResultCode, and the raw hex value otherwise. Any other exception is shown, rethrown and logged
 * again by an outer catch. The cancel button asks the view model to stop the export.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using BraviTra.Controls;
using BraviTra.Core;
using BraviTra.Core.IO;
using BraviTra.Core.Services.Storage;
using BraviTra.Core.ViewModels;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportPage : DetailPage
    {
        /// <summary>
        /// Expression-bodied, so LogHelper.GetLogger runs again on every access rather than being
        /// cached.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<ExportPage>();

        public ExportPage() => InitializeComponent();

        /// <summary>
        /// The "as" cast yields null when the binding context is another type, and ExportViewModel
        /// then becomes null through the "?.".
        /// </summary>
        public MasterPageViewModel ViewModel => BindingContext as MasterPageViewModel;

        public ExportViewModel ExportViewModel => ViewModel?.ExportViewModel;

        public override bool IsPinProtected => true;

        private void UpdateButton_Tapped(object sender, EventArgs e) => Master.NavigateTo(typeof(SettingsPage));

        public override void OnAppearing(MasterPage master)
        {
            // The update check is started before the base page's appearing logic runs.
            ViewModel.CheckForApplicationUpdates();
            base.OnAppearing(master);
        }

        private async void ExportBtn_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Master is read once before any await, so every alert that follows goes to the
                // page that started the export.
                var page = Master;
                var destinationDevice = ExportViewModel.SelectedStorageDevice;

                try
                {
                    var sw = Stopwatch.StartNew();
                    log.Debug(m => m("Started exporting data for the period '{0}' to {1}.", ExportViewModel.SelectedExportPeriod.Value, destinationDevice.DisplayName));
                    // ConfigureAwait(true) resumes on the captured context, so the logging and
                    // DisplayAlert calls that follow run there; the alerts themselves use false
                    // because no code follows them.
                    await ExportViewModel.Export().ConfigureAwait(true);

                    log.Debug(m => m("Finished exporting data for the period '{0}' to {1} in {2}ms.", ExportViewModel.SelectedExportPeriod.Value, destinationDevice.DisplayName, sw.ElapsedMilliseconds));
                    await page.DisplayAlert(LocalizedText.Export_Success_Dialog_Title, string.Format(LocalizedText.Export_Success_Dialog_Message, destinationDevice?.DisplayName), LocalizedText.OkButtonContent).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    // A cancelled export shows no dialog; it only writes a warning.
                    log.Warn(m => m($"Exporting data for the period of '{ExportViewModel.SelectedExportPeriod.Value}' to {destinationDevice.DisplayName} was cancelled."));
                }
                catch (COMException ex)
                {
                    // An HResult that is not a defined HResultCode value goes to the else branch
                    // and is shown as eight hex digits, for example -2147467259 formats as
                    // 0x80004005.
                    if (Enum.IsDefined(typeof(HResultCode), ex.HResult))
                    {
                        var hResultCode = (HResultCode)ex.HResult;
                        log.Error(m => m($"An error occurred when exporting data for the period of '{ExportViewModel.SelectedExportPeriod.Value}' to {destinationDevice.DisplayName}. {hResultCode.ToDisplayString()} (HResult: 0x{ex.HResult:X8})"));
                        await page.DisplayAlert(LocalizedText.Export_Error_Dialog_Title, string.Format(LocalizedText.Export_Error_Dialog_Message, destinationDevice?.DisplayName) + Environment.NewLine + hResultCode.ToDisplayString(), LocalizedText.OkButtonContent).ConfigureAwait(false);
                    }
                    else
                    {
                        log.Error(m => m($"An unrecognised COM error occurred when exporting data for the period of '{ExportViewModel.SelectedExportPeriod.Value}' to {destinationDevice.DisplayName}. (HResult: 0x{ex.HResult:X8})"));
                        await page.DisplayAlert(LocalizedText.Export_Error_Dialog_Title, string.Format(LocalizedText.Export_Error_Dialog_Message, destinationDevice?.DisplayName) + Environment.NewLine + $"{nameof(COMException)}: 0x{ex.HResult:X8}", LocalizedText.OkButtonContent).ConfigureAwait(false);
                    }
                }
                catch (Exception ex)
                {
                    log.Error(m => m($"An error occurred when exporting data for the period of '{ExportViewModel.SelectedExportPeriod.Value}' to {destinationDevice.DisplayName}."), ex);
                    await page.DisplayAlert(LocalizedText.Export_Error_Dialog_Title, string.Format(LocalizedText.Export_Error_Dialog_Message, destinationDevice?.DisplayName), LocalizedText.OkButtonContent, ex).ConfigureAwait(false);
                    // The rethrow reaches the outer catch, which logs the exception a second time
                    // and stops it from leaving this async void handler.
                    throw;
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when downloading a CSV from the server."), ex);
            }
        }

        /// <summary>
        /// Only asks the view model to cancel; the running export handler then takes the
        /// OperationCanceledException branch.
        /// </summary>
        private void CancelBtn_Tapped(object sender, EventArgs e) => ExportViewModel.CancelExport();
    }
}
