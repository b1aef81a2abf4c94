/*
 * Binds the generic wizard frame to the RSSI calibration page type, adding no setup of its own.
 */
using BraviTra.Controls.WizardPages.Abstractions;
using Serilog;

namespace BraviTra.Pages.DetailPages.RssiCalibrationPages
{
    public class RssiCalibrationWizardFrame : WizardFrame<RssiCalibrationWizardPage>
    {
        public RssiCalibrationWizardFrame()
        {
        }
    }
}
