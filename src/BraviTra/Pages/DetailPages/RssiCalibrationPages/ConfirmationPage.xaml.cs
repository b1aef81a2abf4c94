/*
 * Confirmation step of the RSSI calibration wizard: it refreshes the view model's calculator when
 * the binding context changes, then either applies the calibration and leaves for the reader
 * settings page, or resets and goes back to sensor selection.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.RssiCalibrationPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationPage : RssiCalibrationWizardPage
    {
        #region Constructors

        public ConfirmationPage()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Protected methods

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The null check skips the refresh while no view model is bound.
            ViewModel?.UpdateRssiCalculator();
        }

        #endregion Protected methods

        #region Private methods

        private void NextButton_Click(object sender, System.EventArgs e)
        {
            ViewModel.ApplyCalibration();

            var settingsPage = new SettingsPage();
            // The settings page is pointed at its reader settings subpage before it is shown.
            settingsPage.NavigateTo<Pages.DetailPages.SettingsPages.EpdReaderSettingsPage>();

            this.FindParentOfType<MasterPage>().NavigateTo(settingsPage, false);
        }

        private void RestartButton_Click(object sender, System.EventArgs e)
        {
            // The reset runs before going back, so sensor selection starts from cleared state.
            ViewModel.Reset();

            this.FindParentOfType<RssiCalibrationWizardFrame>().GoBack<SelectSensorPage>();
        }

        #endregion Private methods
    }
}
