/*
 * Drives a wizard step that waits for the view model's Error or Info to be set, then either opens
 * an error page or runs an alarm update and opens a success or failure page depending on the
 * result. Change handlers for Error and Info and the OnNavigatedTo override both call
 * OnReadCompleted, so a result already present when the page is shown is still handled.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Sylenix.ElectronicDosemeter;
using BraviTra.Core.ViewModels;
using BraviTra.MarkupExtensions;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlarmUpdateInProgressPage : IssueReturnWizardPage
    {
        /// <summary>
        /// Expression-bodied, so every use asks LogHelper for the logger again.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<AlarmUpdateInProgressPage>();

        public AlarmUpdateInProgressPage()
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            if (ViewModel != null)
            {
                // Detaching before attaching keeps a repeated binding-context change from leaving
                // the handlers subscribed twice.
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged, false);
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged, false);
            }

            base.OnBindingContextChanged();

            if (ViewModel != null)
            {
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged, false);
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged, false);
            }
        }

        private void OnIssueReturnErrorChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
        {
            OnReadCompleted();
        }

        private void OnIssueReturnInfoChanged(IssueReturnWizardViewModel arg1, PropertyChangedEventArgs arg2)
        {
            OnReadCompleted();
        }

        /// <summary>
        /// Async void so it can be called from the event handlers and from OnNavigatedTo;
        /// exceptions are caught here because no caller could observe them.
        /// </summary>
        private async void OnReadCompleted()
        {
            try
            {
                if (ViewModel != null)
                {
                    // Error is checked before Info, so when both are set the error page is shown
                    // and no update runs.
                    if (ViewModel.Error != null)
                    {
                        Navigate(() => new ErrorPage());
                    }
                    else if (ViewModel.Info != null)
                    {
                        log.Debug(m => m("Starting alarm update process on {0}.", ViewModel?.IssueViewModel?.Asset?.FullName));
                        await StartAlarmUpdateProcess();
                    }
                }
            }
            catch (Exception er)
            {
                log.Error("An error occurred when handling the EPD read completed event.", er);
            }
        }

        private async Task StartAlarmUpdateProcess()
        {
            try
            {
                // ConfigureAwait(false) means the logging and Navigate calls below may continue
                // off the original synchronization context.
                var response = await ViewModel.AlarmUpdate().ConfigureAwait(false);

                // A null response counts as a failure through the ?? false.
                if (response?.Successful ?? false)
                {
                    log.Debug(m => m("Updated alarms on {0} to {1}.", ViewModel?.IssueViewModel?.Asset?.FullName, ViewModel?.IssueViewModel?.Activity?.Name));
                    Navigate(() => new AlarmUpdateSuccessPage());
                }
                else
                {
                    log.Error(m => m("Failed to update alarms on {0} to {1}. {2}", ViewModel?.IssueViewModel?.Asset?.FullName, ViewModel?.IssueViewModel?.Activity?.Name, response?.Warnings.FirstOrDefault()));
                    // Passes the first warning, or null when there is no response or no warning.
                    Navigate(() => new IssueFailurePage(response?.Warnings.FirstOrDefault()));
                }
            }
            catch (Exception er)
            {
                log.Error("An error occurred when updating the alarms on the sensor.", er);
                // A thrown exception also leads to the failure page, which receives the exception
                // instead of a warning.
                Navigate(() => new IssueFailurePage(er));
            }
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            OnReadCompleted();
        }
    }
}
