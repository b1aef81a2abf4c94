/*
 * Base view for calibration steps, giving each the shared view model and navigation through the
 * enclosing frame.
 */
using BraviTra.ViewModels;
using Serilog;
using Xamarin.Forms;

namespace BraviTra.Pages.DetailPages.RssiCalibrationPages
{
    public abstract class RssiCalibrationWizardPage : ContentView
    {
        /// <summary>
        /// Yields null when the binding context is of any other type.
        /// </summary>
        public RssiCalibrationViewModel ViewModel => BindingContext as RssiCalibrationViewModel;

        protected void Navigate(RssiCalibrationWizardPage page) => this.FindParentOfType<RssiCalibrationWizardFrame>().Navigate(page, false);
    }
}
