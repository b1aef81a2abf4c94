/*
 * Fades in the telemetry receiver panel that matches the newly selected automatic or manual mode
 * whenever the selection changes.
 */
using Sylenix.Logging;
using BraviTra.Core.Models.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.SettingsPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TelemetryReceiverSettingsPage : SettingsDetailsPage
    {
        static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<TelemetryReceiverSettingsPage>();

        public TelemetryReceiverSettingsPage()
        {
            InitializeComponent();
        }

        private async void TelemetryReceiverSelection_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            VisualElement panelToShow = null;

            // Any key other than Automatic or Manual leaves panelToShow null, so nothing animates.
            switch (ViewModel.TelemetryReceiverSelection.Key)
            {
                case DeviceSelectionMode.Automatic:
                    panelToShow = TelemetryReceiver_AutoPanel;
                    break;

                case DeviceSelectionMode.Manual:
                    panelToShow = TelemetryReceiver_ManualPanel;
                    break;
            }

            if (panelToShow != null)
            {
                // Cancelling first stops any fade still running, and resetting Opacity to 0
                // restarts the 250 ms fade from fully transparent.
                panelToShow.CancelAnimations();
                panelToShow.Opacity = 0;
                await panelToShow.FadeTo(1, 250, Easing.CubicIn);
            }
        }
    }
}
