/*
 * An error wizard page that stays open while the same dosemeter keeps being discovered and resets
 * the wizard otherwise. It only sets this up when the session has no connected dosemeter and the
 * discovered one has no Bluetooth connection info. OnNavigatedTo stores that discovery, subscribes
 * to the reader's EpdDiscovered event and starts a sliding timeout. The elapsed handler and
 * OnNavigatedFrom both unsubscribe and dispose the timer, so either may run first.
 */
using System;
using Sylenix.CS.Universal.Tasks;
using Sylenix.ElectronicDosemeter.Discovery;
using Sylenix.IO.Bluetooth;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPage : IssueReturnWizardPage {
        
        #region Static Fields

        /// <summary>
        /// Timeout length handed to SlidingTask in OnNavigatedTo.
        /// </summary>
        static readonly TimeSpan DEFAULT_PAGE_TIMEOUT = TimeSpan.FromSeconds(5);

        static ILogger log => LogHelper.GetLogger<ErrorPage>();

        #endregion

        #region Fields

        SlidingTask pageTimeoutSlidingTask;

        /// <summary>
        /// Discovery held on arrival; later discoveries are compared with it by serial number.
        /// </summary>
        DosemeterDiscoveredEventArgs discoveredEpd;

        #endregion


        #region Constructors

        public ErrorPage() {
            InitializeComponent();
        }

        #endregion


        #region Properties

        public override bool IsBluetoothTimeoutSupported => true;

        #endregion


        #region Methods

        public override void OnNavigatedTo() {
            base.OnNavigatedTo();

            // A session that already has a connected dosemeter gets no subscription or timeout.
            if (ViewModel?.Session?.Epd != null) return;

            // Sliding timer for page timeout

            if (ViewModel?.Session?.DiscoveredEpd?.ConnectionInfo is BluetoothConnectionInfo) {
                // Is bluetooth; Not necessary to check if epd has been found agian.
                return;
            }

            discoveredEpd = ViewModel.Session.DiscoveredEpd;

            log.Debug(
                m => m($"Device is epd, setting up page timeout."));

            // Removed again in OnNavigatedFrom and in the elapsed handler.
            ViewModel.Session.Reader.EpdDiscovered += Reader_EpdDiscovered;

            pageTimeoutSlidingTask = new SlidingTask(
                PageTimeoutSlidingTask_Elapsed,
                DEFAULT_PAGE_TIMEOUT);

            pageTimeoutSlidingTask.Reset();

        }

        public override void OnNavigatedFrom() {

            log.Debug(m => m($"Navigated away from error page."));

            if (ViewModel?.Session?.Reader != null) {
                ViewModel.Session.Reader.EpdDiscovered -= Reader_EpdDiscovered;
            }

            pageTimeoutSlidingTask?.Dispose();
            // Nulling after Dispose makes a later call to this method or the elapsed handler skip
            // the timer through the null checks.
            pageTimeoutSlidingTask = null;
        }

        void PageTimeoutSlidingTask_Elapsed() {

            log.Debug(m => m($"Page timeout elapsed. Resetting wizard..."));

            if (ViewModel?.Session?.Reader != null) {
                ViewModel.Session.Reader.EpdDiscovered -= Reader_EpdDiscovered;
            }

            pageTimeoutSlidingTask?.Dispose();
            pageTimeoutSlidingTask = null;

            // Reached both on timeout and when a different device is discovered.
            ViewModel?.Reset();
        }

        private void Reader_EpdDiscovered(object sender, DosemeterDiscoveredEventArgs e) {

            // For example, stored serial A and event serial B elapse at once, while A and A reset
            // the timeout; two null serials count as equal.
            if (discoveredEpd?.SerialNo != e?.SerialNo) {
                log.Debug(
                    m => m($"Device found. Different to previous. Elapsing timeout"));
                PageTimeoutSlidingTask_Elapsed();
                return;
            }

            log.Debug(
                m => m($"Device found. Same as previous, resetting timeout."));

            pageTimeoutSlidingTask?.Reset();

        }

        #endregion
    }
}
