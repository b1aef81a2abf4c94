using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Bluetooth.Internals;
using Sylenix.IO.Bluetooth.Resources;
using BraviTra.Reader.Bluetooth.Interfaces;

namespace Sylenix.IO.Bluetooth.Extensions
{
    /// <summary>
    /// Helpers that decide whether a reader can be connected by listening to its adverts.
    /// </summary>
    public static class BluetoothConnectabilityExtensions
    {
        private static ILogger log => LogHelper.GetLogger<IBluetoothConnectability>();

        /// <summary>
        /// Waits for a connectable advertisement from a Bluetooth reader.
        /// </summary>
        /// <returns>
        /// A Connectability value indicating whether the reader is connectable or not.
        /// </returns>
        /// <param name="scanner">The Bluetooth scanner to use.</param>
        /// <param name="bluetoothAddress">The Bluetooth address of the device to listen for.</param>
        /// <param name="timeout">
        /// Optional timeout.
        /// Defaults to 5 seconds.
        /// </param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public static async Task<Connectability> WaitForConnectableAdvertisement(
            this IBluetoothConnectability scanner,
            ulong bluetoothAddress,
            CancellationToken cancellationToken,
            TimeSpan? timeout = null)
        {
            var advertisementsReceived = false;
            var connectableAdvertisementsReceived = false;

            // Timeout and caller cancellation each complete the same TaskCompletionSource, so
            // whichever comes first ends the wait.
            using var timeoutCancellationToken = new CancellationTokenSource(timeout ?? CONNECTABLE_TIMEOUT);
            // Continuations run asynchronously so that completing from the scan handler or a token
            // callback does not run the rest of this method inline on that thread.
            var tcs = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

            using var _ = timeoutCancellationToken.Token.Register(() =>
            {
                log.Debug(m => m("Timed out waiting for a connectable advertisement from {0} after {1}.", bluetoothAddress.ToMacAddress(), (timeout ?? CONNECTABLE_TIMEOUT).ToFriendlyString("0")));
                // TrySetResult is used because a connectable advert may already have completed the
                // source.
                tcs.TrySetResult(null);
            });

            using var __ = cancellationToken.Register(() =>
            {
                log.Warn(m => m("Cancelled waiting for a connectable advertisement from {0}.", bluetoothAddress.ToMacAddress()));
                // Cancellation makes the await below throw, so caller cancellation surfaces as an
                // exception rather than a Connectability value.
                tcs.TrySetCanceled();
            });

            // Runs on the scanner's event thread; the flags it sets are read only after the wait
            // has completed.
            void ScanResultHandler(object _, BluetoothScanResult scanResult)
            {
                // Look for any advertisements from the device.
                if (scanResult.BluetoothAddress == bluetoothAddress)
                {
                    advertisementsReceived = true;
                    if (scanResult.AdvertisementData.IsConnectable)
                    {
                        log.Debug(m => m("A connectable advertisement has been received from {0}.", bluetoothAddress.ToMacAddress()));
                        connectableAdvertisementsReceived = true;
                        // Completes on the first connectable advert, so later adverts do not
                        // change the result.
                        tcs.TrySetResult(null);
                    }
                    else
                    {
                        log.Debug(m => m("A non-connectable advertisement has been received from {0}.", bluetoothAddress.ToMacAddress()));
                    }
                }
            }

            try
            {
                // The handler is attached before scanning starts so that no advert arriving right
                // after the start is missed.
                scanner.AdvertisementReceived += ScanResultHandler;
                await scanner.StartPollScanning(bluetoothAddress).ConfigureAwait(false);

                // Wait for either the connectable advertisement, timeout or cancellation to happen.
                await tcs.Task.ConfigureAwait(false);
            }
            finally
            {
                // The handler is detached and scanning stopped even on cancellation or error, so
                // the scanner is never left polling.
                scanner.AdvertisementReceived -= ScanResultHandler;
                    
                await scanner.StopPollScanning().ConfigureAwait(false);
            }

            if (connectableAdvertisementsReceived)
            {
                return Connectability.IsConnectable;
            }
            if (advertisementsReceived)
            {
                // Adverts were seen but not connectable.
                // in this case, the reader is connected to something else, so no adverts whatsoever
                // will ever be sent until the reader is disconnected.
                return Connectability.ConnectedToAnotherDevice;
            }
            // Haven't seen any adverts, so either out of range or powered off.
            return Connectability.PoweredOffOrOutOfRange;
        }

        /// <summary>
        /// Throws with a localised message for anything other than IsConnectable; any other value
        /// gives an empty message.
        /// </summary>
        public static void ValidateConnectability(this Connectability connectability, string serialNumber)
        {
            if (connectability != Connectability.IsConnectable)
            {
                var errorMessage = connectability switch
                {
                    Connectability.PoweredOffOrOutOfRange => string.Format(LocalizedText.BluetoothReader_DeviceOutOfRange, serialNumber),
                    Connectability.ConnectedToAnotherDevice => string.Format(LocalizedText.BluetoothReader_DeviceAlreadyConnected, serialNumber),
                    _ => string.Empty
                };
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Wait used when no timeout is passed.
        /// </summary>
        private static TimeSpan CONNECTABLE_TIMEOUT = TimeSpan.FromSeconds(5);
    }
}
