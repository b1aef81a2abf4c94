/*
 * Runs the one-meter calibration for the selected sensor when the button is clicked, then opens
 * the confirmation page; if calibration throws, the error is logged and the page stays.
 */
using System;
using Microsoft.Extensions.Logging;
using BraviTra.Resources;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;


namespace BraviTra.Pages.DetailPages.RssiCalibrationPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OneMeterCalibrationPage : RssiCalibrationWizardPage
    {
        /// <summary>
        /// Expression-bodied, so the logger is fetched again on every use.
        /// </summary>
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<OneMeterCalibrationPage>();

        public OneMeterCalibrationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Async void event handler: exceptions are caught here because no caller awaits it.
        /// </summary>
        private async void CalibrateButton_Click(object sender, EventArgs e)
        {
            try
            {
                // ConfigureAwait(true) resumes on the captured context, so Navigate runs where the
                // click started.
                await ViewModel.OneMeterCalibration.Calibrate(ViewModel.SelectedSensor).ConfigureAwait(true);
                Navigate(new ConfirmationPage());
            }
            catch (Exception ex)
            {
                log.Error("An error occurred when calibrating the outer region.", ex);
            }
        }
    }
}
