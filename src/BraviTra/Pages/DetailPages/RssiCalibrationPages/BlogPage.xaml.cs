/*
 * Runs contact calibration for the selected sensor and advances to the one-meter page only if it
 * succeeds; failures are logged and the page stays.
 */
using Microsoft.Extensions.Logging;
using Xamarin.Forms;
using static Sylenix.Logging.LogHelper;

namespace BraviTra.Pages.DetailPages.RssiCalibrationPages
{
    public partial class ContactCalibrationPage : RssiCalibrationWizardPage
    {
        private static ILogger log => GetLogger<ContactCalibrationPage>();

        public ContactCalibrationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nothing awaits this async void handler, so the catch keeps calibration errors from
        /// escaping.
        /// </summary>
        private async void CalibrateButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Resuming on the captured context keeps Navigate on the UI thread.
                await ViewModel.ContactCalibration.Calibrate(ViewModel.SelectedSensor).ConfigureAwait(true);
                Navigate(new OneMeterCalibrationPage());
            }
            catch (System.Exception exception)
            {
                log.Error("An error occurred when calibrating the inner region.", exception);
            }
        }
    }
}
