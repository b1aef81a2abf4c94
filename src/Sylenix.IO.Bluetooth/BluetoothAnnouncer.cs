/*
 * Takes Bluetooth scan results, keeps only those whose manufacturer data matches one of four
 * manufacturer IDs, rebuilds each payload into one byte array, and passes it to the TruDose,
 * RadEye or RadFlash announce provider. The constructor starts a background read loop for each
 * provider, and these loops raise MeasurementReceived. Each provider's BytesReceived is forwarded
 * unchanged. All loops share one cancellation token. Dispose cancels that token, then detaches and
 * disposes each provider, and reports any failures together in one AggregateException.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.ElectronicDosemeter;
using Microsoft.Extensions.Logging;
using BraviTra.Reader.Bluetooth.Interfaces;
using QualaNor.Providers;
using QualaNor.Providers.Abstractions;
using QualaNor.Providers.RadEye;
using QualaNor.Providers.RadFlash;
using QualaNor.Providers.TruDose;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.IO.Bluetooth
{
    public class BluetoothAnnouncer : IDisposable
    {
        #region log
        /// <summary>
        /// A logger is fetched from LogHelper on every access rather than cached in a field.
        /// </summary>
        static ILogger log { get => LogHelper.GetLogger<BluetoothAnnouncer>(); }
        #endregion

        public event EventHandler<MeasurementReceivedEventArgs> MeasurementReceived;
        public event EventHandler<BytesEventArgs> BytesReceived;

        private readonly AnnounceProvider truDoseAnnounceProvider;
        private readonly AnnounceProvider radEyeAnnounceProvider;
        private readonly AnnounceProvider radFlashAnnounceProvider;

        /// <summary>
        /// The loops stop on this shared token. Enqueue also checks it to tell whether the
        /// announcer has been disposed.
        /// </summary>
        private readonly CancellationTokenSource cts = new();
        private readonly ActionMutex disposeMutex = new();

        public BluetoothAnnouncer()
        {
            this.truDoseAnnounceProvider = new TruDoseAnnounceProvider();
            this.radEyeAnnounceProvider = new RadEyeAnnounceProvider();
            this.radFlashAnnounceProvider = new RadFlashAnnounceProvider();

            foreach (var announceProvider in this.AnnounceProviders)
            {
                announceProvider.BytesReceived += this.AnnounceProvider_BytesReceived;
                // The loop starts at once and is not awaited, so measurements may be raised before
                // the constructor returns.
                this.StartReading(announceProvider, this.cts.Token);
            }
        }

        public void Dispose()
        {
            this.disposeMutex.InvokeOnce(() =>
            {
                this.cts.Cancel();
                this.cts.Dispose();
            });

            // A failing provider does not stop the others from being disposed. All errors are
            // collected and thrown at the end.
            var exceptions = new List<Exception> { };
            foreach (var announceProvider in this.AnnounceProviders)
            {
                try
                {
                    // The handler is detached before disposal so that the provider cannot forward
                    // more bytes through this announcer.
                    announceProvider.BytesReceived -= this.AnnounceProvider_BytesReceived;
                    announceProvider.Dispose();
                }
                catch (Exception ex)
                {
                    log.Warn(m => m("An error occurred when disposing of the {0} announce provider.", announceProvider.DisplayName), ex);
                    exceptions.Add(ex);
                }
            }

            if (exceptions.Count > 0)
            {
                throw new AggregateException("One or more errors occurred while disposing announce providers.", exceptions);
            }
        }

        /// <summary>
        /// Ingests bluetooth scan results and routes them to the appropriate announce provider.
        /// </summary>
        /// <param name="scanResult">The scan result to enqueue.</param>
        /// <exception cref="ObjectDisposedException">The announcer has been disposed</exception>
        public void Enqueue(IBluetoothScanResult scanResult)
        {
            if (this.cts.IsCancellationRequested)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }

            var manufactutreData = scanResult.AdvertisementData?.ManufacturerData;
            // At least five bytes are needed: the manufacturer ID in bytes 0–1, the device ID in
            // bytes 2–3 and the type byte at index 3. The RadEye path then keeps a non-empty
            // payload after skipping four bytes.
            if (manufactutreData is null || manufactutreData.Length <= 4)
            {
                return;
            }

            // BitConverter uses the machine's byte order. On a little-endian machine the bytes 15
            // 03 give 0x0315.
            var manufacterId = BitConverter.ToUInt16(manufactutreData, 0);
            var typeId = manufactutreData[3];

            // 0x0315 (789), 0x0101 (257), 0x0201 (513), 0x02FF (767)
            if (manufacterId != 0x0315 && manufacterId != 0x0101 && manufacterId != 0x0201 && (manufacterId != 0x02FF || typeId != 0x50))
            {
                return;
            }

            // Only used as-is for manufacturer 0x0315. The other accepted IDs overwrite it below.
            var deviceId = BitConverter.ToUInt16(manufactutreData, 2);

            switch (manufacterId)
            {
                case 0x0101:
                case 0x0201:
                case 0x02FF:
                    {
                        // For these IDs only the two-byte manufacturer ID is stripped, so bytes 2
                        // onward stay in the payload. For example, 01 01 AA BB CC routes as 0x0101
                        // with payload AA BB CC.
                        deviceId = manufacterId;
                        manufactutreData = manufactutreData.Skip(2).ToArray();
                        break;
                    }
                default:
                    {
                        // For 0x0315 the whole four-byte header is dropped. Bytes 2–3 still decide
                        // the routing: 15 03 01 01 AA goes to TruDose with payload AA.
                        manufactutreData = manufactutreData.Skip(4).ToArray();
                        break;
                    }
            }

            // Takes the low six bytes of the 64-bit address and reverses them. On little-endian
            // hardware this puts the most significant address byte first.
            var address = BitConverter.GetBytes(scanResult.BluetoothAddress).Take(6).Reverse();
            // Layout sent to providers: one byte of absolute RSSI (−60 becomes 60), then six
            // address bytes, then the trimmed payload.
            var advertisementDataSet = new[] { (byte)Math.Abs(scanResult.Rssi) }.Concat(address).Concat(manufactutreData).ToArray();

            switch (deviceId)
            {
                case 0x0101: // TruDose
                    {
                        this.truDoseAnnounceProvider.Enqueue(advertisementDataSet);
                        break;
                    }

                case 0x02FF: // RadFlash
                    {
                        this.radFlashAnnounceProvider.Enqueue(advertisementDataSet);
                        break;
                    }

                // Catches manufacturer 0x0201 and every 0x0315 device ID except 0x0101 and 0x02FF.
                default: // RadEye
                    {
                        this.radEyeAnnounceProvider.Enqueue(advertisementDataSet);
                        break;
                    }
            }
        }

        private void AnnounceProvider_BytesReceived(object sender, BytesEventArgs e)
        {
            this.BytesReceived?.Invoke(this, e);
        }

        private void StartReading(AnnounceProvider announceProvider, CancellationToken cancellationToken)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    try
                    {
                        log.Debug(m => m("{0} provider has started.", announceProvider.DisplayName));
                        while (!cancellationToken.IsCancellationRequested)
                        {
                            // A null result is skipped and the loop reads again. The event is
                            // raised on the thread-pool thread running this loop.
                            if (await announceProvider.ReadAsync(cancellationToken).ConfigureAwait(false) is { } args)
                            {
                                this.MeasurementReceived?.Invoke(this, args);
                            }
                        }
                        return;
                    }
                    finally
                    {
                        log.Debug(m => m("{0} provider has stopped.", announceProvider.DisplayName));
                    }
                }
                catch (Exception ex)
                {
                    log.Error(m => m("Failed to read from the {0} provider.", announceProvider.DisplayName), ex);
                }
            });
        }

        IReadOnlyCollection<AnnounceProvider> AnnounceProviders
        {
            // Builds a new array on each access. The fixed order sets the order in which loops
            // start and providers are disposed.
            get => new[]
            {
                this.truDoseAnnounceProvider,
                this.radEyeAnnounceProvider,
                this.radFlashAnnounceProvider,
            };
        }
    }
}
