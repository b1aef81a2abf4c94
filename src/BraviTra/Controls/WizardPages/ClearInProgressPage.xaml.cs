/*
 * Watches the bound wizard view model's Error and Info properties and moves the wizard on once a
 * sensor read has produced a result. An error goes to an error page and an invalid sensor goes to
 * an invalid-sensor page. A valid, ready result starts the clear step, which leads to a success or
 * failure page. The same check runs when the page is shown, so a result that arrived earlier is
 * still handled.
 */
using System;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels;
using Xamarin.Forms.Xaml;
using LocalizedText = BraviTra.Resources.LocalizedText;

namespace BraviTra.Controls.WizardPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClearInProgressPage : IssueReturnWizardPage {
        private static ILogger log => LogHelper.GetLogger<ClearInProgressPage>();

        public ClearInProgressPage() {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are detached before the base call and attached after it, so they don't pile up
        /// when the binding context changes.
        /// </summary>
        protected override void OnBindingContextChanged() {
            if (ViewModel != null) {
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged);
                ViewModel.DetachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged);
            }

            base.OnBindingContextChanged();

            if (ViewModel != null) {
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Error, OnIssueReturnErrorChanged);
                ViewModel.AttachPropertyChanged<IssueReturnWizardViewModel>(m => m.Info, OnIssueReturnInfoChanged);
            }
        }
        
        private void OnIssueReturnErrorChanged(IssueReturnWizardViewModel arg1, System.ComponentModel.PropertyChangedEventArgs arg2) {
            OnReadCompleted();
        }

        private void OnIssueReturnInfoChanged(IssueReturnWizardViewModel arg1, System.ComponentModel.PropertyChangedEventArgs arg2) {
            OnReadCompleted();
        }

        /// <summary>
        /// Error is checked before Info, so an error wins even when both are set. A valid Info that
        /// is not yet ready, or lacks SensorResult, only logs; a later property change runs this
        /// again.
        /// </summary>
        private async void OnReadCompleted() {
            if (ViewModel != null) {
                if (ViewModel.Error != null) {
                    Navigate(() => new ErrorPage());
                } else if (ViewModel.Info != null) {
                    if (!ViewModel.Info.IsValid) {
                        Navigate(() => new InvalidSensorPage());
                    } else if (ViewModel.Info.IsReadyToIssue && ViewModel.Info.SensorResult != null) {
                        log.Debug(m => m("Starting clear process on {0}.", ViewModel?.Session?.DiscoveredEpd));
                        await StartClearProcess();
                    } else {
                        log.Debug(m => m("Waiting for Read EPD {0} to complete.", ViewModel?.Session?.DiscoveredEpd));
                    }
                }
            }
        }

        private async System.Threading.Tasks.Task StartClearProcess() {
            try {
                // A false result and a thrown exception both lead to IssueFailurePage. The first
                // passes a localized message and the second passes the exception.
                if (await ViewModel.ClearEpd().ConfigureAwait(false)) {
                    log.Debug(m => m("Cleared {0}.", ViewModel?.Session?.DiscoveredEpd));
                    Navigate(() => new ClearSuccessPage());
                } else {
                    log.Error(m => m("Failed to clear {0}", ViewModel?.Session?.DiscoveredEpd));
                    Navigate(() => new IssueFailurePage(LocalizedText.IssueReturnWizard_ClearInProgressPage_FailedToClearError));
                }
            } catch (Exception er) {
                log.Error("An error occurred when clearing the sensor.", er);
                Navigate(() => new IssueFailurePage(er));
            }
        }

        public override void OnNavigatedTo() {
            base.OnNavigatedTo();
            // Covers a read that finished before this page was navigated to.
            OnReadCompleted();
        }
    }
}
