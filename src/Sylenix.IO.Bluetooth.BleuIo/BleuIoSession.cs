/*
 * Runs one BLE session with a device through a BleuIo radio by sending AT commands and reacting to
 * the events that each command produces. Connect clears the radio's other links and waits for a
 * connectable advertisement. It then connects with retries and, when the shared handle cache is
 * empty, browses services to fill that cache. Reads, writes and subscriptions all look up the
 * characteristic's handle in the static cache and format it as four hex digits into AT+GATTCREAD,
 * AT+GATTCWRITEB or AT+SETINDI. A cache miss clears the whole cache, so characteristic access
 * needs a fresh Connect, directly or through PairAsync, before it can succeed again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Converters;
using Sylenix.CS.Universal.Policies;
using Sylenix.CS.Universal.Tasks;
using Sylenix.IO.Bluetooth;
using Sylenix.IO.Bluetooth.BleuIo.Constants;
using Sylenix.IO.Bluetooth.BleuIo.Extensions;
using Sylenix.IO.Bluetooth.BleuIo.Internal;
using Sylenix.IO.Bluetooth.BleuIo.Reponses;
using Sylenix.IO.Bluetooth.Extensions;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Bluetooth.Internals;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Sylenix.IO.Bluetooth.BleuIo;

/// <summary>
/// Represents a connection session with a RadFlash using BleuIo.
/// </summary>
internal class BleuIoSession : IBluetoothSession
{
    /// <summary>
    /// Connect and Dispose call DisconnectAll on this radio, so they also affect any other link the
    /// radio holds, not just this session's.
    /// </summary>
    private readonly BleuIoRadio bluetoothRadio;
    /// <summary>
    /// These policies are static, so one instance serves every session. Connect and PairAsync each
    /// wrap a single command attempt in one of them, and the attempt's bool result is what the
    /// policy acts on.
    /// </summary>
    private static readonly RetryPolicy CONNECT_RETRY_POLICY = new(5);
    private static readonly RetryPolicy PAIR_RETRY_POLICY = new(5);
    /// <summary>
    /// With retries starting at 0 and the loop test retries++ &lt;= max, a value of 3 allows four
    /// attempts. The test passes with retries at 0, 1, 2 and 3, then fails at 4.
    /// </summary>
    private const int MAX_INDICATION_RETRIES = 3;
    private const int MAX_WRITE_RETRIES = 3;
    /// <summary>
    /// Maps a GUID to the attribute handle reported during service browsing. It is static and
    /// mutable, so every session shares it. Only GetServices fills it, and it is cleared on any
    /// lookup miss and whenever browsing fails.
    /// </summary>
    private static Dictionary<Guid, int> CHARACTERISTIC_CACHE = [];
    /// <summary>
    /// READ_TIMEOUT also bounds the AT+CLEARINDI acknowledgement and serves as the inactivity
    /// window in GetServices. WRITE_TIMEOUT plays the same role for subscriptions.
    /// </summary>
    public static readonly TimeSpan READ_TIMEOUT = TimeSpan.FromMilliseconds(1200);
    private readonly TimeSpan WRITE_TIMEOUT = TimeSpan.FromMilliseconds(1000);
    private readonly TimeSpan CONNECT_TIMEOUT = TimeSpan.FromSeconds(5);
    private readonly TimeSpan PAIR_TIMEOUT = TimeSpan.FromSeconds(5);

    /// <summary>
    /// A new logger is built on each access, and every message is prefixed with ToString(), so log
    /// lines carry the serial number and MAC address.
    /// </summary>
    private ILogger log => LogHelper.GetLogger<BleuIoSession>().WithFormat($"{this} | {{0}}");

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="readerId">Id of the reader.</param>
    /// <param name="adapter">The associated Bluetooth adapter.</param>
    public BleuIoSession(Guid readerId, BleuIoRadio adapter, string serialNumber, ulong bluetoothAddress)
    {
        ReaderId = readerId;
        bluetoothRadio = adapter;
        BluetoothAddress = bluetoothAddress;
        SerialNumber = serialNumber;
    }

    /// <inheritdoc />
    public Guid ReaderId { get; }

    /// <inheritdoc />
    public ulong BluetoothAddress { get; }

    /// <inheritdoc />
    public string SerialNumber { get; }

    /// <inheritdoc />
    public async Task<byte[]?> ReadCharacteristicData(Guid serviceId, Guid characteristicId, CancellationToken cancellationToken)
    {
        // Stays null when the handle is unknown, so a missing characteristic returns null with a
        // warning, while a failed read throws instead.
        byte[]? bytes = null;
        if (TryGetCharacteristicHandle(characteristicId, out var index))
        {
            var retries = 0;
            CommandResponse? response = null;
            // For example, handle 26 becomes "AT+GATTCREAD=001A".
            var command = $"AT+GATTCREAD={index:X4}";
            // The loop stops at the first successful response, at cancellation, or after four
            // attempts. There is no catch here, so an exception from the radio ends the read and
            // reaches the caller.
            while (!cancellationToken.IsCancellationRequested && response?.Success != true && retries++ <= MAX_INDICATION_RETRIES)
            {
                response = await bluetoothRadio
                    .SendCommandAndWaitForEvent(command, BleuIoEvent.ReadAttributeValueCompleted, READ_TIMEOUT, true, cancellationToken)
                    .ConfigureAwait(false);
            }

            if (response?.Success == true)
            {
                // ResponseData holds the event's JSON payload, and its Data sequence is copied
                // into the returned array.
                var readCharacteristicResponse = JsonConvert.DeserializeObject<ReadCharacteristicResponse>(response.ResponseData!);
                bytes = readCharacteristicResponse!.Data.ToArray();
            }
            else
            {
                // Cancellation gets its own exception type so callers can tell it apart from a
                // device that never answered successfully.
                if (cancellationToken.IsCancellationRequested)
                    throw new OperationCanceledException($"Reading characteristic data was cancelled. (serviceId: {serviceId}, characteristicId: {characteristicId})", cancellationToken);

                throw new InvalidDataException($"No data or invalid response: {response.ResponseData}");
            }
        }
        else
        {
            log.Warn(m => m($"Unable to find characteristic {characteristicId}"));
        }

        return bytes;
    }

    /// <inheritdoc />
    public async Task<bool> WriteCharacteristicData(Guid serviceId, Guid characteristicId, byte[] value, CancellationToken cancellationToken)
    {
        // Every failure returns false instead of throwing: a missing handle, a nonzero write
        // status, a timeout or any other exception.
        var success = false;
        if (TryGetCharacteristicHandle(characteristicId, out var index))
        {
            // The bytes go onto the command line as hex text after the handle and a single space.
            var serializedBytes = HexConverter.ToString(value);
            var command = $"AT+GATTCWRITEB={index:X4} {serializedBytes}";
            CommandResponse? response = null;
            var retries = 0;
            while (!cancellationToken.IsCancellationRequested && response?.Success != true && retries++ <= MAX_WRITE_RETRIES)
            {
                // The loop test has already incremented retries, so it is 1 on the first pass and
                // the warning appears only from the second attempt on.
                if (retries > 1)
                {
                    log.Warn(m => m($"Retrying write command to characteristic {characteristicId}: {retries}/{MAX_WRITE_RETRIES}"));
                }

                try
                {
                    response = await bluetoothRadio
                        .SendCommandAndWaitForEvent(command, BleuIoEvent.WriteAttributeValueCompleted, WRITE_TIMEOUT, true, cancellationToken)
                        .ConfigureAwait(false);

                    // The loop ends on response.Success alone. A nonzero WriteStatus is therefore
                    // logged and yields false without another attempt.
                    if (response.Success)
                    {
                        var writeResponse = JsonConvert.DeserializeObject<WriteResponse>(response.ResponseData!);
                        if (writeResponse!.WriteStatus == 0)
                        {
                            success = true;
                        }
                        else
                        {
                            log.Error(m => m($"Unable to write to characteristic {characteristicId} with id {index:X4}. Error code: {writeResponse.WriteStatus}"));
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    log.Debug(m => m($"Timeout whilst writing to characteristic {characteristicId}"));
                }
                catch (Exception ex)
                {
                    log.Warn(m => m($"Error whilst waiting for data. {ex.Message}"));
                }
            }
        }
        else
        {
            log.Warn(m => m($"Unable to find characteristic {characteristicId}"));
        }

        return success;
    }

    /// <inheritdoc />
    public Task<bool> SubscribeToCharacteristic(Guid serviceId, Guid characteristicId, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken)
    {
        // The default of byte[]? is null, which makes the shared handler skip the write phase and
        // go straight to waiting for indications.
        return SubscribeAndWriteToCharacteristic(serviceId, characteristicId, default, onDataReceived, cancellationToken);
    }

    /// <summary>
    /// On a miss it returns false with handle 0 and clears the entire shared cache. The next
    /// Connect then finds the cache empty and browses services again.
    /// </summary>
    private bool TryGetCharacteristicHandle(Guid characteristicId, out int handle)
    {
        var cacheContainsCharacteristic = CHARACTERISTIC_CACHE.ContainsKey(characteristicId);
        handle = 0;
        if (cacheContainsCharacteristic)
        {
            handle = CHARACTERISTIC_CACHE[characteristicId];
        }
        else
        {
            log.Warn(m => m($"Unable to find characteristic {characteristicId}. Clearing cache"));
            CHARACTERISTIC_CACHE.Clear();
        }

        return cacheContainsCharacteristic;
    }

    /// <inheritdoc />
    public async Task<bool> SubscribeAndWriteToCharacteristic(Guid serviceId, Guid characteristicId, byte[]? value, Func<byte[], bool> onDataReceived, CancellationToken cancellationToken)
    {
        // Becomes true only when onDataReceived accepts an indication. Every other outcome,
        // including exceptions, returns false.
        var result = false;
        if (TryGetCharacteristicHandle(characteristicId, out var index))
        {
            try
            {
                // These flags are declared outside the attempt loop, so the values one attempt
                // leaves behind carry into the next attempt.
                var indicationCompleted = false;
                var writeCompleted = false;
                var retries = 0;
                CommandResponse? response = null;
                while (!cancellationToken.IsCancellationRequested && response?.Success != true && retries++ <= MAX_INDICATION_RETRIES)
                {
                    // A fresh source is created for each attempt, and only the sliding timeout
                    // cancels it. Linking it with the caller's token lets either one stop the
                    // running command.
                    using var cts = new CancellationTokenSource();
                    // Reset is called before the first command and on every successful response.
                    // Steady traffic therefore keeps the attempt alive, while a device that goes
                    // silent for WRITE_TIMEOUT is cancelled.
                    var slidingTimeout = new SlidingTask(() =>
                                    {
                                        log.Warn(m => m($"Sliding timeout expired whilst subscribing and writing to characteristics. Cancelling operation. (timeout: {WRITE_TIMEOUT})"));
                                        cts.Cancel();
                                    },
                                    WRITE_TIMEOUT);
                try
                {
                    slidingTimeout.Reset();

                    using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);

                    // One handler serves both commands as a three-phase state machine. Phase one
                    // waits for the SETINDI result, phase two for the write confirmation, and
                    // phase three passes each value indication to onDataReceived.
                    Func<CommandResponse, Task> responseHandler = response =>
                                {
                                    if (response.Success)
                                    {
                                        slidingTimeout.Reset();
                                    }

                                    // The first response settles phase one, and
                                    // indicationCompleted takes its Success. With no value,
                                    // writeCompleted is set so later events go straight to the
                                    // indication branch. With a value, the response is marked
                                    // completed so the SETINDI call can return and the write can
                                    // be sent.
                                    if (!indicationCompleted)
                                    {
                                        indicationCompleted = response.Success;

                                        if (value == null)
                                        {
                                            writeCompleted = true;
                                        }
                                        else
                                        {
                                            response.Completed = true;
                                        }
                                    } 
                                    else if (!writeCompleted && response.Success)
                                    {
                                        // Only the write-completion event counts here. Status 0
                                        // moves on to phase three; any other status turns the
                                        // response into a completed failure carrying an error
                                        // message, which fails the attempt.
                                        if (response.EventId == BleuIoEvent.WriteAttributeValueCompleted)
                                        {
                                            var writeResponse = JsonConvert.DeserializeObject<WriteResponse>(response.ResponseData!)!;
                                            if (writeResponse.WriteStatus == 0)
                                            {
                                                writeCompleted = true;
                                            }
                                            else
                                            {
                                                response.Success = false;
                                                response.Completed = true;
                                                response.ErrorMessage = $"Unable to write to characteristic {characteristicId} with id {index:X4}. Error code: {writeResponse!.WriteStatus}";
                                            }
                                        }
                                    }
                                    else if (response.EventId == BleuIoEvent.ValueIndicationReceived && response.Success)
                                    {
                                        var valueIndicationResponse = JsonConvert.DeserializeObject<ValueIndicationResponse>(response.ResponseData!)!;
                                        log.Trace(m => m($"Received indication: {JsonConvert.SerializeObject(valueIndicationResponse)}"));

                                        // The callback decides when enough data has arrived.
                                        // Returning false keeps listening for further indications;
                                        // returning true completes the command and sets the
                                        // method's result.
                                        if (onDataReceived(valueIndicationResponse!.Data.ToArray()))
                                        {
                                            response.Success = true;
                                            response.Completed = true;
                                            result = true;
                                        }
                                    }

                                    return Task.CompletedTask;
                                };

                        // SETINDI is sent with a default timeout, which leaves the sliding timeout
                        // and the caller's token to bound the wait.
                        var interruptCommand = $"AT+SETINDI={index:X4}";
                        response = await bluetoothRadio
                            .SendCommandWithTimeout(interruptCommand, default, true, responseHandler, linkedCts.Token)
                            .ConfigureAwait(false);

                        // The write goes out only after SETINDI succeeds. Its final response
                        // replaces the SETINDI one and decides whether the loop runs again.
                        if (value != null && response.Success)
                        {
                            var serializedBytes = HexConverter.ToString(value);
                            var writeCommand = $"AT+GATTCWRITEB={index:X4} {serializedBytes}";

                            response = await bluetoothRadio
                                .SendCommandWithTimeout(writeCommand, default, true, responseHandler, linkedCts.Token)
                                .ConfigureAwait(false);
                        }
                }
                finally
                {
                    // Disposed in finally so the timeout is released even when a command throws.
                    slidingTimeout.Dispose();
                }

                    // Indications are cleared after every attempt, whether or not it succeeded,
                    // before the loop test runs again.
                    var clearCommand = $"AT+CLEARINDI={index:X4}";
                    await bluetoothRadio
                        .SendCommandAndWaitForAck(clearCommand, READ_TIMEOUT, true, cancellationToken)
                        .ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                log.Warn(m => m($"Error whilst waiting for data. {ex.Message}"));

                // On an exception the clear command is started without being awaited, so the
                // method returns promptly with whatever result was set.
                var clearCommand = $"AT+CLEARINDI={index:X4}";
                _ = bluetoothRadio
                    .SendCommandAndWaitForAck(clearCommand, READ_TIMEOUT, true, cancellationToken);
            }
        }
        else
        {
            log.Warn(m => m($"Unable to find characteristic {characteristicId}"));
        }

        return result;
    }

    /// <inheritdoc />
    public async Task<bool> PairAsync(string? pin, CancellationToken cancellationToken)
    {
        var result = false;
        var address = BluetoothAddress.ToMacAddress();

        log.Debug(m => m($"Attempting to pair to {this}..."));

        // This status decides the path. Paired returns true at once, while null means there is no
        // connection, so Connect runs before bonding.
        var status = await bluetoothRadio
                .GetConnectionStatus(true, cancellationToken, BluetoothAddress)
                .ConfigureAwait(false);

        if (status?.Paired != true)
        {
            if (status == null)
            {
                await Connect(cancellationToken).ConfigureAwait(false);
            }

            // An acknowledgement asks the radio to resume scanning. A passkey request or pairing
            // completion marks the response completed, so the bond command returns carrying that
            // event.
            Func<CommandResponse, Task> responseHandler = response =>
            {
                log.Debug(m => m($"{this} received response: {response.ResponseData}."));
                if (response.Success)
                {
                    if (response.ResponseType == ResponseType.Acknowledgement)
                    {
                        log.Info(m => m($"Pairing with {this} acknowledged."));
                        response.ResumeScanning = true;
                    }
                    else if (response.EventId == BleuIoEvent.PasskeyRequest)
                    {
                        log.Info(m => m($"PIN requested for {this}."));
                        response.Completed = true;
                    }
                    else if (response.EventId == BleuIoEvent.PairingCompleted)
                    {
                        log.Info(m => m($"Pairing with {this} completed."));
                        response.Completed = true;
                    }
                }

                return Task.CompletedTask;
            };

            // Each attempt reconnects first when the last known status is null, then sends the
            // bond request.
            result = await PAIR_RETRY_POLICY.ExecuteAsync(async () =>
            {
                if (status == null)
                {
                    await Connect(cancellationToken).ConfigureAwait(false);
                }

                var command = $"AT+GAPPAIR=BOND";
                var response = await bluetoothRadio
                        .SendCommandWithTimeout(command, PAIR_TIMEOUT, true, responseHandler, cancellationToken, false)
                        .ConfigureAwait(false);

                // When the device asks for a passkey, the pin is sent, or "0000" when pin is null.
                // That second response decides the attempt.
                if (response.EventId == BleuIoEvent.PasskeyRequest)
                {
                    command = $"AT+ENTERPASSKEY={pin ?? "0000"}";
                    response = await bluetoothRadio
                        .SendCommandWithTimeout(command, PAIR_TIMEOUT, true, responseHandler, cancellationToken, false)
                        .ConfigureAwait(false);
                }

                // After a failure the status is re-read, so if the link has dropped the next
                // attempt sees null and connects again.
                if (!response.Success)
                {
                    log.Warn(m => m($"Pairing with {this} failed: {response.ErrorMessage}"));

                    status = await bluetoothRadio
                        .GetConnectionStatus(true, cancellationToken, BluetoothAddress)
                        .ConfigureAwait(false);
                }

                return response.Success;
            }, cancellationToken)
            .ConfigureAwait(false);
        }
        else
        {
            log.Debug(m => m($"Already paired to {this}."));
            result = true;
        }

        return result;
    }

    /// <inheritdoc />
    public async Task<bool> Connect(CancellationToken cancellationToken)
    {
        var address = BluetoothAddress;

        // Scanning stops and every link on the radio is dropped before waiting, so this connection
        // starts from an idle radio.
        await bluetoothRadio
            .StopScanning()
            .ConfigureAwait(false);

        await bluetoothRadio
            .DisconnectAll(false, cancellationToken)
            .ConfigureAwait(false);

        log.Debug(m => m($"Waiting for connectable advertisement from {this}..."));

        var connectability = await bluetoothRadio
                .WaitForConnectableAdvertisement(address, cancellationToken);

        // The advertisement is checked against SerialNumber before any connect attempt is made.
        connectability.ValidateConnectability(SerialNumber);

        var result = await CONNECT_RETRY_POLICY.ExecuteAsync(async () =>
        {
            var command = $"AT+GAPCONNECT=[0]{address.ToMacAddress()}";
            var response = await bluetoothRadio
                    .SendCommandWithTimeout(command, CONNECT_TIMEOUT, true, response =>
                    {
                        // Only a successful ConnectionEstablished event ends the command. Other
                        // events keep it waiting until CONNECT_TIMEOUT.
                        response.Completed = response.Success && response.EventId == BleuIoEvent.ConnectionEstablished;
                        return Task.CompletedTask;
                    }, cancellationToken, true)
                    .ConfigureAwait(false);

            var success = response.Success;
            if (!success)
            {
                // A failed attempt cancels the pending connection, so the next GAPCONNECT from the
                // retry policy starts fresh.
                await bluetoothRadio
                    .SendCommandAndWaitForAnyAck("AT+CANCELCONNECT", CONNECT_TIMEOUT, true, cancellationToken)
                    .ConfigureAwait(false);
            }
            else if (CHARACTERISTIC_CACHE.Count == 0)
            {
                success &= await GetServices(cancellationToken).ConfigureAwait(false);
            }

            return success;
        }, cancellationToken)
        .ConfigureAwait(false);

        return result;
    }

    /// <inheritdoc />
    public async void Dispose()
    {
        // Teardown uses CancellationToken.None so it cannot be cut short. Because the method is
        // async void, errors are only logged and callers cannot await completion.
        try
        {
            await bluetoothRadio
                .DisconnectAll(true, CancellationToken.None)
                .ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            log.Error("An error occurred when disposing the session.", ex);
        }
    }

    /// <inheritdoc />
    public override string ToString() => $"RadFlash/{SerialNumber} ({BluetoothAddress.ToMacAddress()})";

    private async Task<bool> GetServices(CancellationToken cancellationToken)
    {
        // Only the sliding timeout cancels cts. The linked token, which also follows the caller's
        // token, is the one passed to the browse command.
        using var cts = new CancellationTokenSource();
        using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);
        using var _ = new SlidingTask(() =>
                        {
                            log.Warn(m => m($"Sliding timeout expired whilst getting services. Cancelling operation. (timeout: {READ_TIMEOUT})"));
                            cts.Cancel();
                        }, 
                        READ_TIMEOUT);
        
        // Reset is called before sending and on every event, successful or not, so browsing goes
        // on while events keep arriving and is cancelled after READ_TIMEOUT of silence.
        _.Reset();

        var response = await bluetoothRadio
            .SendCommandWithTimeout("AT+GETSERVICES", default, true, response =>
            {
                _.Reset();
                // BrowsingProcedureCompleted is the only event that ends the command with success.
                if (response.EventId == BleuIoEvent.BrowsingProcedureCompleted)
                {
                    response.Success = true;
                    response.Completed = true;
                }
                else if (response.EventId == BleuIoEvent.ServiceFoundDuringBrowsingProcedure)
                {
                    try
                    {
                        if (response.ResponseData != null)
                        {
                            var serviceFoundReponse = JsonConvert.DeserializeObject<ServiceFoundResponse>(response.ResponseData!);
                            log.Trace(m => m($"Found service: {JsonConvert.SerializeObject(serviceFoundReponse)}"));

                            // A six-character UUID is the short form, such as "0x1234".
                            // Substring(2) drops the prefix, and the result is placed into the
                            // Bluetooth base UUID, giving "00001234-0000-1000-8000-00805f9b34fb".
                            // Longer strings are parsed as full GUIDs, and any that fail to parse
                            // are skipped.
                            if (serviceFoundReponse!.Uuid.Length == 6)
                            {
                                var uuid = new Guid("0000" + serviceFoundReponse.Uuid.Substring(2) + "-0000-1000-8000-00805f9b34fb");
                                // A later entry with the same UUID overwrites the earlier handle.
                                CHARACTERISTIC_CACHE[uuid] = serviceFoundReponse.HandleInt;
                            }
                            else
                            {
                                if (Guid.TryParse(serviceFoundReponse.Uuid, out var uuid))
                                {
                                    CHARACTERISTIC_CACHE[uuid] = serviceFoundReponse.HandleInt;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A bad entry is logged and skipped so it does not abort the rest of the
                        // browse.
                        log.Debug(m => m($"Unable to process service: {e.Message}"));
                    }
                }

                return Task.CompletedTask;

            }, linkedCts.Token, true)
            .ConfigureAwait(false);

        // On failure the cache is cleared, so no partial set of handles remains and the next
        // Connect browses again.
        if (!response.Success)
        {
            log.Warn(m => m("Failed to retrieve all services and characteristics."));
            CHARACTERISTIC_CACHE.Clear();
        }

        return response.Success;
    }
}
