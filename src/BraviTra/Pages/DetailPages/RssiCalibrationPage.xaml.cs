/*
 * Runs RSSI calibration for one Bluetooth reader. On appearing, the page pauses discovery in the
 * background and watches the master device selector's ComPortDevices. It then builds a fresh view
 * model and sends its frame to the getting-started step. On disappearing, it restarts discovery,
 * disposes that view model and stops watching. The two must be called in pairs, because
 * disappearing disposes and detaches what appearing created. If the configured readers change
 * mid-calibration, the page jumps to the EPD reader settings page.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.ElectronicDosemeter;
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Ports;
using BraviTra.Pages.DetailPages.Abstractions;
using BraviTra.Pages.DetailPages.RssiCalibrationPages;
using BraviTra.ViewModels;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RssiCalibrationPage : DetailPage
    {
        #region Private fields

        private readonly BluetoothReader bluetoothReader;

        #endregion

        #region Private properties

        /// <summary>
        /// A logger is built on every access. Each message is prefixed with the reader's port. The
        /// doubled braces leave a literal {0} placeholder for the message, so port COM3 gives "COM3
        /// | message".
        /// </summary>
        private ILogger log => LogHelper.GetLogger<RssiCalibrationPage>()
                                        .WithFormat($"{bluetoothReader.Port} | {{0}}");

        #endregion

        #region Construction

        public RssiCalibrationPage(BluetoothReader bluetoothReader)
        {
            // The reader is rejected up front because the logger and both lifecycle methods
            // dereference it.
            this.bluetoothReader = bluetoothReader ?? throw new ArgumentNullException(nameof(bluetoothReader), "The bluetooth reader cannot be null.");

            InitializeComponent();
        }

        #endregion

        #region Public properties

        public RssiCalibrationViewModel ViewModel => BindingContext as RssiCalibrationViewModel;

        #endregion

        #region Public methods

        public override void OnAppearing(MasterPage master)
        {
            // This is fire-and-forget: the page appears without waiting for discovery to stop, and
            // failures are logged rather than thrown.
            _ = Task.Run(async () =>
            {
                //Stop the bluetooth discovery service while we do this.
                try
                {
                    await bluetoothReader.StopDiscovery(CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    log.Error(m => m("An error occurred when stopping discovery when the page appeared."), e);
                }
            });

            // This subscription must be matched by the DetachPropertyChanged call in
            // OnDisappearing, with the same property and handler.
            master.ViewModel.DeviceSelector.AttachPropertyChanged<ComPortDeviceSelector>(m => m.ComPortDevices, OnEpdReaderChanged, false);

            // A new view model is created on each appearance and disposed in OnDisappearing.
            BindingContext = new RssiCalibrationViewModel(bluetoothReader);
            base.OnAppearing(master);

            Frame.Navigate(new RssiCalibrationPages.GettingStartedPage());
        }

        public override void OnDisappearing(MasterPage master)
        {
            // Discovery restarts in the background too, so leaving the page doesn't wait on the
            // reader.
            _ = Task.Run(async () =>
            {
                //Re-start the bluetooth discovery service while we do this.
                try
                {
                    await bluetoothReader.StartDiscovery(CancellationToken.None).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    log.Error(m => m("An error occurred when stopping discovery when the page appeared."), e);
                }
            });

            base.OnDisappearing(master);

            // This disposes the view model created in OnAppearing, read back through the
            // BindingContext cast.
            ViewModel.Dispose();

            master.ViewModel.DeviceSelector.DetachPropertyChanged<ComPortDeviceSelector>(m => m.ComPortDevices, OnEpdReaderChanged, false);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds a new settings page and preselects its EPD reader sub-page. It then asks the
        /// nearest MasterPage ancestor to display it, which takes the user away from this page.
        /// </summary>
        private void OnEpdReaderChanged(ComPortDeviceSelector deviceSelector, PropertyChangedEventArgs args)
        {
            //This callback just ensures that we kick back out to the settings page as soon as the EPD change is made, instead
            //of waiting for the calibration process to finish to alert the user about an update.

            log.Warn(m => m($"The configured EPD readers changed during RSSI calibration. Navigating back to the settings page.", deviceSelector.ComPortDevices));

            SettingsPage settings = new();
            settings.NavigateTo<Pages.DetailPages.SettingsPages.EpdReaderSettingsPage>();
            this.FindParentOfType<MasterPage>().NavigateTo(settings);
        }

        #endregion
    }
}
