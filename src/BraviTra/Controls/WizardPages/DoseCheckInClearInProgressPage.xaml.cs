/*
 * Wizard page that waits for the view model to report a sensor read, then routes to an error page,
 * to an invalid-sensor page, or into clearing the device. Result handling runs when the page is
 * navigated to and again whenever the view model's Error or Info changes, so a result is acted on
 * whether it arrived before or after the page appeared. Clearing calls ClearEpd up to four times,
 * one second apart, then navigates to a success or failure page.
 */
using BraviTra.Core.ViewModels;

using System;
using System.Threading.Tasks;

using Sylenix.Logging;
using Sylenix.CS.Models;
using Microsoft.Extensions.Logging;
using BraviTra.Resources;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoseCheckInClearInProgressPage : IssueReturnWizardPage
    {
        static ILogger log => LogHelper.GetLogger<DoseCheckInClearInProgressPage>();
        /// <summary>
        /// Total number of ClearEpd attempts, counting the first, not extra retries after it.
        /// </summary>
        const int MAX_RETRY_COUNT = 4;
        static readonly TimeSpan RETRY_INTERVAL = TimeSpan.FromSeconds(1);

        public DoseCheckInClearInProgressPage() : base()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            if (ViewModel != null)
            {
                // Handlers are removed from the old view model before the base class swaps the
                // context, so only the current model can drive navigation from this page.
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged);
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged);
            }
            base.OnBindingContextChanged();
            if (ViewModel != null)
            {
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged);
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged);
            }
        }

        private void OnIssueReturnErrorChanged(IssueReturnWizardViewModel arg1, System.ComponentModel.PropertyChangedEventArgs arg2)
        {
            OnReadCompleted();
        }

        private void OnIssueReturnInfoChanged(IssueReturnWizardViewModel arg1, System.ComponentModel.PropertyChangedEventArgs arg2)
        {
            OnReadCompleted();
        }

        async void OnReadCompleted()
        {
            if (ViewModel != null)
            {
                // Error takes precedence over Info, so an error routes to ErrorPage even when Info
                // is also set.
                if (ViewModel.Error != null)
                {
                    Navigate(() => new ErrorPage());
                }
                else if (ViewModel.Info != null)
                {
                    if (!ViewModel.Info.IsValid)
                    {
                        Navigate(() => new InvalidSensorPage());
                    }
                    else
                    {
                        log.Debug(m => m("Starting clear process on {0}.", ViewModel?.Session?.DiscoveredEpd));
                        await StartDoseCheckInClearProcess();
                    }
                }
            }
        }

        private async Task StartDoseCheckInClearProcess()
        {
            try
            {
                var retryCount = 1;
                var result = false;
                // If ClearEpd returns false three times and then true, retryCount runs 1 to 4,
                // result becomes true on the fourth attempt and the loop ends; four failures fall
                // through to the failure page.
                while (retryCount <= MAX_RETRY_COUNT && !result)
                {
                    log.Debug(m => m("Starting dose check in clear on {0}. {1}/{2} attempts.",
                        ViewModel?.Session?.DiscoveredEpd, retryCount, MAX_RETRY_COUNT));
                    // Because of ConfigureAwait(false), the rest of this method, including the
                    // Navigate calls, may continue off the original synchronization context.
                    result = await ViewModel.ClearEpd().ConfigureAwait(false);
                    // The delay follows every attempt, including a successful or final one, so
                    // each outcome is reported about a second after the last call.
                    await Task.Delay(RETRY_INTERVAL).ConfigureAwait(false);
                    retryCount += 1;
                }
                if (result)
                {
                    log.Debug(m => m("Cleared {0}.", ViewModel?.Session?.DiscoveredEpd));
                    Navigate(() => new DoseCheckInSuccessPage());
                    return;
                }
                log.Error(m => m("Dose Check In completed. Failed to clear {0}", ViewModel?.Session?.DiscoveredEpd));
                Navigate(() => new IssueFailurePage(LocalizedText.IssueReturnWizard_DoseCheckInClearInProgressPage_FailedToClearError));
            }
            catch (Exception er)
            {
                log.Error("An error occurred when clearing the sensor.", er);
                Navigate(() => new IssueFailurePage(er));
            }
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            // Handles a read result that was already set before this page was shown.
            OnReadCompleted();
        }
    }
}
