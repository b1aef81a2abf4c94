/*
 * Represents one remote device, identified by a 64-bit Bluetooth address and a serial number, and
 * forwards each GATT operation to a messaging interop shared with the reader that created it.
 * Every call converts the address to MAC bytes and the service and characteristic GUIDs to strings
 * before handing them to that layer. Connect first stops scanning and drops existing connections,
 * then waits for a connectable advertisement from the address, checks it against the serial number
 * and only then connects. Subscriptions are undone in a finally block, and Dispose asks the
 * messaging layer to disconnect all.
 */
using Sylenix.IO.Bluetooth.Extensions;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Bluetooth.Internals;
using Sylenix.IO.Bluetooth.Nrf52.Internal.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.IO.Bluetooth.Nrf52
{
    public class Nrf52BluetoothSession : IBluetoothSession
    {
        /// <summary>
        /// Upper bound for the disconnect in Dispose; the token source cancels the request once
        /// this span passes.
        /// </summary>
        private static readonly TimeSpan DISCONNECT_ALL_TIMEOUT = TimeSpan.FromSeconds(2);

        private static ILogger log { get { return Logging.LogHelper.GetLogger<Nrf52BluetoothSession>(); } }

        private readonly IMessagingInterop messaging;

        /// <summary>
        /// Set before the await in Dispose, so a second Dispose call, even one made while the
        /// disconnect is pending, sends no further request.
        /// </summary>
        private bool isDisposed;

        public Guid ReaderId { get; }

        public ulong BluetoothAddress { get; }

        public string SerialNumber { get; }

        public byte[] BluetoothAddressBytes => BluetoothAddress.ToMacAddressBytes();

        internal Nrf52BluetoothSession(Guid readerId, IMessagingInterop messaging, string serialNumber, ulong bluetoothAddress)
        {
            ReaderId = readerId;
            this.messaging = messaging;
            BluetoothAddress = bluetoothAddress;
            SerialNumber = serialNumber;
        }

        public async void Dispose()
        {
            try
            {
                if (!isDisposed)
                {
                    isDisposed = true;

                    // The reader passes whatever messaging instance it holds when creating the
                    // session, which is null before initialization, so the disconnect is skipped
                    // then.
                    if (messaging != null)
                    {
                        using (var cancelTokenSource = new CancellationTokenSource(DISCONNECT_ALL_TIMEOUT))
                            await messaging.DisconnectAll(cancelTokenSource.Token).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from the disconnect, including cancellation by the timeout, are only
                // logged and never reach the caller.
                log.Error(m => m("Error disposing {0}", nameof(Nrf52BluetoothSession)), e);
            }
        }

        /// <summary>
        /// Connect to a EPD BT device.
        /// </summary>
        public async Task<bool> Connect(CancellationToken cancellationToken)
        {
            var address = BluetoothAddress;

            // Scanning stops and existing connections drop before the wait, and the same token
            // governs all four awaits.
            await this.messaging.StopScan(cancellationToken).ConfigureAwait(false);
            await this.messaging.DisconnectAll(cancellationToken).ConfigureAwait(false);

            log.Debug(m => m("Waiting for connectable advertisement from {0}...", this));
            var scanResult = await this.messaging
                .WaitForConnectableAdvertisement(address, cancellationToken)
                .ConfigureAwait(false);

            // No value from this check is used, so a serial number mismatch can only stop the
            // connect by throwing.
            scanResult.ValidateConnectability(this.SerialNumber);

            var result = await this.messaging
                .Connect(this.BluetoothAddressBytes.ToList(), cancellationToken);

            return result;
        }

        public async Task<bool> PairAsync(string pin, CancellationToken cancellationToken)
        {
            var result = await this.messaging
                .Pair(this.BluetoothAddressBytes.ToList(), pin, cancellationToken);

            return result;
        }

        public async Task<byte[]> ReadCharacteristicData(Guid serviceId, Guid characteristicId, CancellationToken cancellationToken)
        {
            var result = await this.messaging
                .ReadCharacteristic(this.BluetoothAddressBytes.ToList(),
                    serviceId.ToString(),
                    characteristicId.ToString(),
                    cancellationToken);

            return result;
        }

        /// <summary>
        /// A null message is written as an empty array. The callback calls onDataReceived only for
        /// non-empty payloads and answers false for null or empty data. The result is whatever
        /// SubscribeCharacteristic reports.
        /// </summary>
        public async Task<bool> SubscribeAndWriteToCharacteristic(Guid serviceId, Guid characteristicId, byte[] message, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken)
        {
            var result = false;
            try
            {
                result = await this.messaging
                    .SubscribeCharacteristic(
                        this.BluetoothAddressBytes.ToList(),
                        serviceId.ToString(),
                        characteristicId.ToString(),
                        (message ?? Array.Empty<byte>()).ToImmutableArray(),
                        response =>
                        {
                            var responseResult = false;
                            if (response.Data == null || response.Data.Count == 0)
                            {
                                responseResult = false;
                            }
                            else
                            {
                                responseResult = onDataReceived(response.Data.ToArray());
                            }
                            return responseResult;
                        },
                        cancellationToken);
            }
            finally
            {
                // Releases the same address, service and characteristic before returning, whether
                // the subscribe returned true, false or threw.
                await this.messaging
                    .UnsubscribeCharacteristic(
                        this.BluetoothAddressBytes.ToList(),
                        serviceId.ToString(),
                        characteristicId.ToString(),
                        cancellationToken);
            }

            return result;
        }

        public Task<bool> SubscribeToCharacteristic(Guid serviceId, Guid characteristicId, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken)
        {
            // Passing a null message makes this a subscribe with an empty write.
            return this.SubscribeAndWriteToCharacteristic(serviceId, characteristicId, null, onDataReceived, cancellationToken);
        }

        public async Task<bool> WriteCharacteristicData(Guid serviceId, Guid characteristicId, byte[] value, CancellationToken cancellationToken)
        {
            var writeResult = await this.messaging
                .WriteCharacteristic(
                    this.BluetoothAddressBytes.ToList(),
                    serviceId.ToString(),
                    characteristicId.ToString(),
                    ImmutableArray.ToImmutableArray(value),
                    cancellationToken);

            return writeResult;
        }
    }
}
