/*
 * Code-behind for a reader settings page: it fades in the panel matching the chosen selection
 * mode, and opens an RSSI calibration page for a Bluetooth reader taken from the parent master
 * page's COM port devices.
 */
using Sylenix.CS.Universal;
using Sylenix.IO.Bluetooth;
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Serialization;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Models.Settings;
using QualaNor.Providers.RadFlash;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EpdReaderSettingsPage : SettingsDetailsPage
    {
        private static ILogger log => LogHelper.GetLogger<EpdReaderSettingsPage>();

        public EpdReaderSettingsPage()
        {
            InitializeComponent();
        }

        private async void EpdReaderSelection_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            // Stays null for any mode other than Automatic or Manual, so no panel is animated.
            VisualElement target = null;
            switch (this.ViewModel.EpdReaderSelection.Key)
            {
                case DeviceSelectionMode.Automatic:
                    target = this.EpdReader_AutoPanel;
                    break;

                case DeviceSelectionMode.Manual:
                    target = this.EpdReader_ManualPanel;
                    break;
            }

            if (target is not null)
            {
                // Cancelling first makes a quick reselection restart the fade from zero opacity
                // instead of overlapping a running one.
                target.CancelAnimations();
                target.Opacity = 0;
                await target.FadeTo(1, 250, Easing.CubicIn);
            }
        }

        private void CalibrateRssiButton_Clicked(object sender, EventArgs e)
        {
            MasterPage parent = this.FindParentOfType<MasterPage>();
            // If no device is a BluetoothReader, the click does nothing.
            if (parent.ViewModel.DeviceSelector.ComPortDevices.OfType<BluetoothReader>().Any(out BluetoothReader epdReader))
            {
                // The calibration page is built for the reader found here.
                RssiCalibrationPage rssiCalibrationPage = new RssiCalibrationPage(epdReader);
                parent.NavigateTo(rssiCalibrationPage, false);
            }
        }
    }
}
