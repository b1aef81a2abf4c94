/*
 * Shows a page in the RSSI calibration wizard. Its click handler creates a new SelectSensorPage on
 * every call and hands it to the inherited Navigate method.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.RssiCalibrationPages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GettingStartedPage : RssiCalibrationWizardPage {
        public GettingStartedPage() {
            InitializeComponent();
        }

        void NextButton_Click(object sender, EventArgs e) {
            Navigate(new SelectSensorPage());
        }
    }
}
