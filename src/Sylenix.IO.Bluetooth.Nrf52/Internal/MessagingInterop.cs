/*
 * Exchanges MessagePack-encoded requests, responses, log lines and advertisement reports with a
 * serial-port device in CRC-8-checked, byte-escaped frames. The constructor starts a background
 * read loop. For each frame it unframes the bytes, checks the CRC, raises KeepAliveReceived and
 * routes the message by its first byte: log lines go to the logger, discoveries go into a
 * 30-second advertisement cache and AdvertisementReceived, and command responses go to
 * pendingRequests by request id. Every command method funnels through CallMethod, which holds
 * sendMethodLock from send until reply, so one request is outstanding at a time. Dispose cancels
 * the shared token source, ending the loop and any waiting call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Data.HashFunction.CRC;
using System.Data.HashFunction;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BraviTra.Reader.Bluetooth.Interfaces;
using MessagePack;
using System.Threading;
using Sylenix.CS.Universal.Caching;
using Sylenix.Logging;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.IO.Bluetooth.Extensions;
using Sylenix.IO.Bluetooth.BleuIo;
using Sylenix.IO.Bluetooth.Interfaces;
using Sylenix.IO.Ports.ComPort;
using System.IO;
using Sylenix.IO.Bluetooth.Nrf52.Internal.Interfaces;

namespace Sylenix.IO.Bluetooth.Nrf52.Internal
{
    internal class MessagingInterop : IMessagingInterop, IDisposable, IBluetoothConnectability
    {
        private readonly ISerialPortController connection;
        /// <summary>
        /// These are the frame delimiters and the escape marker. Any of these three bytes inside a
        /// payload is sent as BINARY_ESCAPE followed by the byte XOR 0x20, so the delimiters appear
        /// only at frame edges.
        /// </summary>
        private const byte BINARY_START = 0xC1;
        private const byte BINARY_END = 0xF7;
        private const byte BINARY_ESCAPE = 0x7D;

        /// <summary>
        /// Each advertisement entry expires this long after its latest report, because every
        /// discovery frame pushes the expiry to now plus this span.
        /// </summary>
        private static readonly TimeSpan DEVICE_CACHE_TIMEOUT = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Keyed by the 64-bit address from each discovery, so repeated reports from one device
        /// update a single BluetoothAdvertisementData instead of adding entries.
        /// </summary>
        readonly InMemoryCacheClient<ulong, BluetoothAdvertisementData> advertisementCache = new();
        private static ILogger log => LogHelper.GetLogger<MessagingInterop>();

        /// <summary>
        /// Cancelled only by Dispose. Its token is linked into every CallMethod and is checked by
        /// the read loop before each read.
        /// </summary>
        private readonly CancellationTokenSource cts = new();
        public event EventHandler<BluetoothScanResult> AdvertisementReceived;
        /// <summary>
        /// CallMethod holds this across the whole send-and-await cycle, which serialises requests
        /// and the requestId increment.
        /// </summary>
        readonly AsyncLock sendMethodLock = new();
        /// <summary>
        /// Maps the id sent in each RpcRequest to its waiter. It is accessed under lock because the
        /// read loop and callers touch it from different threads.
        /// </summary>
        Dictionary<byte, PendingRequest> pendingRequests = new();
        private readonly CancellationToken ctsToken;
        /// <summary>
        /// One CRC-8 instance both checks received frames and stamps outgoing ones; the checksum is
        /// the first byte of the computed hash.
        /// </summary>
        private ICRC crc8 = CRCFactory.Instance.Create(CRCConfig.CRC8);

        /// <summary>
        /// The generated formatters for this link's message types first, then the standard ones.
        /// </summary>
        private static readonly MessagePackSerializerOptions MESSAGE_PACK_OPTIONS = MessagePackSerializerOptions.Standard
            .WithResolver(MessagePack.Resolvers.CompositeResolver.Create(GeneratedMessagePackResolver.Instance, MessagePack.Resolvers.StandardResolver.Instance));
        public event EventHandler KeepAliveReceived;
        public event EventHandler<bool> RadioBusyStateChanged;
        /// <summary>
        /// Id stamped on the next request. As a byte it cycles through 256 values; in the default
        /// unchecked context 255 increments to 0. A reused id replaces any entry still stored under
        /// it in pendingRequests.
        /// </summary>
        internal byte requestId = 1;
        /// <summary>
        /// CallMethod uses this whenever it gets a timeout equal to default(TimeSpan), so an
        /// explicit TimeSpan.Zero also becomes two seconds. Pair and StopScan pass their own longer
        /// spans.
        /// </summary>
        private readonly TimeSpan DEFAULT_COMMAND_TIMEOUT = TimeSpan.FromSeconds(2);
        private readonly TimeSpan DEFAULT_PAIR_TIMEOUT = TimeSpan.FromSeconds(5);
        private readonly TimeSpan STOP_SCAN_TIMEOUT = TimeSpan.FromSeconds(12);


        /// <summary>
        /// The read loop starts before ctsToken is assigned, but the loop uses cts directly, so it
        /// does not depend on that field. The loop runs only while connection.IsOpen, so a port
        /// closed at construction ends it at once; no other member here starts it again.
        /// </summary>
        public MessagingInterop(ISerialPortController connection)
        {
            this.connection = connection;
            DeserializeListFromStreamAsyncTask();
            ctsToken = cts.Token;
        }

        /// <summary>
        /// The read loop checks cts before each read and passes its token to ReadUntilAsync. Any
        /// CallMethod still awaiting a reply sees its linked token cancel, and its task is set to
        /// cancelled.
        /// </summary>
        public void Dispose()
        {
            cts.Cancel();
        }

        /// <summary>
        /// Serialized with the string keys named in the Key attributes. Each constructor chains to
        /// the shorter one, so fields accumulate. For example, new ScanFilter(m) leaves ProductId
        /// 0, IsProductIdFilterEnabled false, LocalNameFilter null and ServiceUuid 0, while any
        /// constructor taking productId also sets IsProductIdFilterEnabled true.
        /// </summary>
        [MessagePackObject(keyAsPropertyName: false)]
        internal class ScanFilter
        {
            public ScanFilter(ushort manufacturer)
            {
                Manufacturer = manufacturer;
            }

            public ScanFilter(ushort manufacturer, byte productId)
                : this(manufacturer)
            {
                ProductId = productId;
                IsProductIdFilterEnabled = true;
            }

            public ScanFilter(ushort manufacturer, byte productId, string localNameFilter)
                : this(manufacturer, productId)
            {
                LocalNameFilter = localNameFilter;
            }

            public ScanFilter(ushort manufacturer, byte productId, string localNameFilter, ushort serviceUuid)
                : this(manufacturer, productId, localNameFilter)
            {
                ServiceUuid = serviceUuid;
            }

            [Key("manufacturer")]
            public ushort Manufacturer { get; set; }

            [Key("filterProductId")]
            public bool IsProductIdFilterEnabled { get; set; }

            [Key("productId")]
            public byte ProductId { get; set; }

            [Key("localNameFilter")]
            public string LocalNameFilter { get; set; }

            [Key("serviceUuid")]
            public ushort ServiceUuid { get; set; }
        }

        /// <summary>
        /// Ties one request id to its waiting task and to a callback that decides when the request
        /// is finished.
        /// </summary>
        internal class PendingRequest
        {
            TaskCompletionSource<bool> TaskCompletionSource { get; set; }
            Func<RpcResponse, bool> ResponseCallback { get; set; }

            public PendingRequest(TaskCompletionSource<bool> tcs, Func<RpcResponse, bool> responseCallback)
            {
                TaskCompletionSource = tcs;
                ResponseCallback = responseCallback;
            }

            /// <summary>
            /// Runs the callback on each response carrying this id. True completes the task and
            /// tells the read loop to drop the entry. False leaves the entry registered, so later
            /// responses with the same id reach the callback again. With no callback the result is
            /// false.
            /// </summary>
            public bool HandleResponse(RpcResponse response)
            {
                bool result = ResponseCallback?.Invoke(response) ?? false;

                if (result)
                {
                    TaskCompletionSource.TrySetResult(true);
                }
                return result;
            }
        }

        /// <summary>
        /// Runs as async void with no caller awaiting it, so each iteration catches its own
        /// exceptions and the loop keeps going after a bad frame.
        /// </summary>
        private async void DeserializeListFromStreamAsyncTask()
        {
            ReadOnlyMemory<byte> buffer;

            while (!cts.IsCancellationRequested && connection.IsOpen)
            {
                try
                {
                    var rawBytes = buffer = await this.connection.ReadUntilAsync(new byte[] { BINARY_END }, cts.Token, 256);

                    // Frames shorter than four raw bytes, or not beginning with BINARY_START, are
                    // dropped silently. The start byte is then sliced off before unescaping.
                    if (rawBytes.Length > 3 && rawBytes.Span[0] == BINARY_START)
                    {
                        var unescapedData = UnescapeMessageBytes(rawBytes.Span[1..].ToArray());
                        // After unescaping, the layout is [type][payload...][crc]. With seven
                        // unescaped bytes, byte 0 is the type, bytes 1 to 5 are the MessagePack
                        // payload and byte 6 is the checksum.
                        MessageType messageType = (MessageType)unescapedData[0];

                        var crcData = unescapedData.Take(unescapedData.Length-1).ToArray();
                        // The checksum covers the type byte and payload, meaning everything but
                        // the trailing CRC byte. A mismatch logs and skips the frame without
                        // raising any event.
                        var crc = crc8.ComputeHash(crcData).Hash.First();

                        if (crc != unescapedData[unescapedData.Length - 1])
                        {
                            log.Error(m => m("CRC Mismatch when processing bytes: {0}. Expected: {1}, Actual: {2}", crcData, unescapedData[unescapedData.Length - 1], crc));
                            continue;
                        }
                        // Skip(1).Take(length-2) strips the type and CRC bytes; for seven
                        // unescaped bytes this keeps the five in between.
                        byte[] messageData = unescapedData.Skip(1).Take(unescapedData.Length - 2).ToArray();
                        log.Trace(m => m("Received message: {0} of type {1}", messageData, messageType));
                        // Raised for every frame that passes the CRC check, whatever its type,
                        // including unknown types.
                        KeepAliveReceived?.Invoke(this, EventArgs.Empty);
                        switch (messageType)
                        {
                            case MessageType.LOG:
                                {
                                    var logMessage = MessagePackSerializer.Deserialize<RpcLogMessage>(messageData, MESSAGE_PACK_OPTIONS);
                                    log.Info(m => m("Log Message: {0}", logMessage.LogMessage));
                                }
                                break;
                            case MessageType.DISCOVERY:
                                {
                                    var advertisement = MessagePackSerializer.Deserialize<DiscoveryInfo>(messageData, MESSAGE_PACK_OPTIONS, cts.Token);

                                    // Discoveries with no address string, or with an empty
                                    // manufacturer data collection, are dropped before touching
                                    // the cache.
                                    if (string.IsNullOrEmpty(advertisement?.AddressString) || (advertisement?.ManufacturerData.Count <= 0))
                                        break;

                                    var bluetoothAddress = advertisement.AddressLong;

                                    // On first sight the factory creates the entry. Later reports
                                    // for the same address overwrite the name, manufacturer data,
                                    // connectable flag and signal value in place, and each update
                                    // moves the expiry to 30 seconds from now. The Rssi value is
                                    // stored in TxPower, which is what the scan result then
                                    // carries.
                                    var data = advertisementCache.UpdateOrCreate(bluetoothAddress, (a, c) =>
                                    {
                                        if (c == CacheAction.SetNew)
                                        {
                                            a.Value = new BluetoothAdvertisementData(bluetoothAddress);
                                        }
                                        a.Value.LocalName = advertisement.LocalName;
                                        a.Value.ManufacturerData = advertisement.ManufacturerData.ToArray();
                                        a.Value.IsConnectable = advertisement.Connectable;
                                        a.Value.TxPower = advertisement.Rssi;

                                        return a.Value;
                                    }, DateTime.UtcNow.Add(DEVICE_CACHE_TIMEOUT));

                                    var eventArgs = new BluetoothScanResult(data.TxPower, data, bluetoothAddress);
                                    AdvertisementReceived?.Invoke(this, eventArgs);
                                }
                                break;
                            case MessageType.COMMAND_RESPONSE:
                                {
                                    // The response id picks the waiter. Lookup and removal are
                                    // separate locked steps, so HandleResponse and the caller's
                                    // callback run outside the lock.
                                    var response = MessagePackSerializer.Deserialize<RpcResponse>(messageData, MESSAGE_PACK_OPTIONS);

                                    PendingRequest pendingRequest;
                                    bool isPending;
                                    lock (pendingRequests)
                                    {
                                        isPending = pendingRequests.TryGetValue(response.Id, out pendingRequest);
                                    }
                                    if (isPending)
                                    {
                                        log.Debug(m => m("Received response for request {0}: {1}", response.Id, response.MessageText));

                                        bool handled = pendingRequest.HandleResponse(response);

                                        // Only a callback that returns true retires the entry;
                                        // subscription callbacks can return false to keep
                                        // receiving responses under the same id.
                                        if(handled)
                                        {
                                            lock (pendingRequests)
                                            {
                                                pendingRequests.Remove(response.Id);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        log.Warn(m => m("Received unsolicited response for unknown request {0}: Code:{1}, Success:{2}, Message:{3}, Data:{4}", response.Id, response.ResponseCode, response.Success, response.MessageText, response.Data?.ToArray()));
                                    }
                                }
                                break;
                            default:
                                log.Warn(m => m("Received unknown message type: {0}", messageType));
                                break;
                        }
                    }
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    log.Debug(m => m("Cancelled message processing"));
                }
                catch (Exception ex)
                {
                    log.Error(m => m("Failed to deserialize message"), ex);
                    // The pause runs only after a failed read or frame.
                    await Task.Delay(100).ConfigureAwait(false);
                }
                // The loop ends once Dispose is called or the port reports closed.
            }
        }

        /// <summary>
        /// Each BINARY_START, BINARY_END or BINARY_ESCAPE becomes two bytes: BINARY_ESCAPE, then
        /// the byte XOR 0x20. For example, 0xC1 becomes 0x7D 0xE1, 0x7D becomes 0x7D 0x5D, and 0x10
        /// passes through. Output length is the input length plus the count of those three bytes.
        /// </summary>
        internal static byte[] EscapeMessageBytes(byte[] messageBytes)
        {
            List<byte> escapedBytes = new List<byte>();
            foreach (var b in messageBytes)
            {
                switch (b)
                {
                    case BINARY_START:
                    case BINARY_END:
                    case BINARY_ESCAPE:
                        escapedBytes.Add(BINARY_ESCAPE);
                        escapedBytes.Add((byte)(b ^ 0x20));
                        continue;

                    default:
                        escapedBytes.Add(b);
                        break;
                }
            }

            return escapedBytes.ToArray();
        }

        /// <summary>
        /// Reverses EscapeMessageBytes: an escape byte is dropped and the byte after it is XORed
        /// with 0x20, so 0x7D 0xE1 gives back 0xC1. A trailing escape with nothing after it is
        /// dropped and adds no byte.
        /// </summary>
        internal static byte[] UnescapeMessageBytes(byte[] messageBytes)
        {
            List<byte> unescapedBytes = new List<byte>();
            bool isEscaped = false;
            foreach (var b in messageBytes)
            {
                if (isEscaped)
                {
                    unescapedBytes.Add((byte)(b ^ 0x20));
                    isEscaped = false;
                }
                else if (b == BINARY_ESCAPE)
                {
                    isEscaped = true;
                }
                else
                {
                    unescapedBytes.Add(b);
                }
            }

            return unescapedBytes.ToArray();
        }

        /// <summary>
        /// Its callback accepts the first response with the request's id and hands it back.
        /// Cancellation or timeout surfaces as an exception from the awaited task, not as a null
        /// result.
        /// </summary>
        private async Task<RpcResponse> CallMethod(string method, bool notifyAsRadioBusy, object[] parameters, CancellationToken cancellationToken, TimeSpan timeout = default)
        {
            RpcResponse result = null;
            await CallMethod(method, notifyAsRadioBusy, parameters, response =>
            {
                result = response;
                return true;
            }, cancellationToken, timeout);
            return result;
        }

        /// <summary>
        /// The timeout runs from the call itself, covering the wait for sendMethodLock as well as
        /// for the reply, since CancelAfter is set before LockAsync.
        /// </summary>
        private async Task<bool> CallMethod(string method, bool notifyAsRadioBusy, object[] parameters, Func<RpcResponse, bool> responseCallback, CancellationToken cancellationToken, TimeSpan timeout = default)
        {
            if (timeout == default)
            {
                timeout = DEFAULT_COMMAND_TIMEOUT;
            }

            // Linking the caller's token with cts lets the caller, Dispose or the timeout end the
            // wait.
            using var useCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, cts.Token);
            try
            {
                useCts.CancelAfter(timeout);
                // The busy notification fires before waiting for the lock, and its false
                // counterpart fires in finally, so subscribers get the pair even when the call is
                // cancelled or throws.
                if (notifyAsRadioBusy)
                {
                    NotifyIsBusyStateChanged(true);
                }
                // The lock is held until the response task completes, so a second call waits here,
                // spending its own timeout, while the first is outstanding.
                using (await this.sendMethodLock.LockAsync(useCts.Token).ConfigureAwait(false))
                {
                    var id = requestId++;

                    log.Debug(m => m("Sending message: {0} with id: {1}", method, id));
                    // Continuations run asynchronously, so completing the task from the read loop
                    // does not run caller code inline on the read-loop thread.
                    TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                    // Cancelling the linked token, whether by the caller, the timeout or Dispose,
                    // turns the await into a TaskCanceledException. Disposing the registration
                    // when the method leaves stops it firing later.
                    using var hooks = useCts.Token.Register(() => tcs.TrySetCanceled());
                    lock (pendingRequests)
                    {
                        // The entry is registered before writing, so a fast reply cannot arrive
                        // ahead of it. The indexer replaces any older entry with a reused id.
                        pendingRequests[id] = new PendingRequest(tcs, responseCallback);
                    }
                    var requestData = new RpcRequest() { Method = method, Params = parameters.ToList(), Id = id };
                    var data = MessagePackSerializer.Serialize(requestData, MESSAGE_PACK_OPTIONS);
                    // The CRC covers the leading 0x05 byte and the serialized request, which
                    // matches how the read loop checks incoming frames: everything before the
                    // final byte.
                    var crc = crc8.ComputeHash(new byte[] { 0x05 }.Concat(data).ToArray()).Hash.First();

                    var packet = new List<byte>(2 + data.Length) { 0x05 };
                    packet.AddRange(data);
                    packet.Add(crc);

                    // Escaping happens after the CRC is appended, so the CRC byte itself is
                    // escaped when it equals a delimiter. The start and end delimiters are added
                    // unescaped around the result.
                    var escapedPacket = EscapeMessageBytes(packet.ToArray());
                    List<byte> sendPackage = new List<byte> { BINARY_START };
                    sendPackage.AddRange(escapedPacket);
                    sendPackage.Add(BINARY_END);

                    log.Trace(m => m("Sending message: {0}", sendPackage.ToArray()));
                    this.connection.Write(sendPackage.ToArray(), 0, sendPackage.Count);
                    return await tcs.Task.ConfigureAwait(false);
                }
            }
            finally
            {
                if (notifyAsRadioBusy)
                {
                    NotifyIsBusyStateChanged(false);
                }
            }
        }

        /// <summary>
        /// Copies the delegate to a local before testing and calling it. Subscriber exceptions are
        /// logged instead of escaping into CallMethod's try or finally.
        /// </summary>
        private void NotifyIsBusyStateChanged(bool isBusy)
        {
            var handler = RadioBusyStateChanged;
            if (handler != null)
            {
                try
                {
                    handler(this, isBusy);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("Error notifying {0}.", nameof(RadioBusyStateChanged)), ex);
                }
            }
            else
            {
                log.Warn(m => m("No subscribers to {0} event.", nameof(RadioBusyStateChanged)));
            }
        }

        /// <summary>
        /// The method name sent to the device is the nameof of each public method, so renaming one
        /// of these methods changes the request on the wire.
        /// </summary>
        public async Task EnableJsonMessaging(bool enable, CancellationToken cancellationToken)
        {
            log.Info(m => m("EnableJsonMessaging: enable {0}", enable));
            var result = await CallMethod(nameof(EnableJsonMessaging), false, [enable], cancellationToken);
            log.Info(m => m("EnableJsonMessaging: result {0}, message: {1}", result.Success, result.MessageText));
        }

        /// <summary>
        /// The address, RSSI limit and filter list go as positional parameters; an empty
        /// scanFilters list logs as None.
        /// </summary>
        public Task StartScan(List<byte> filterAddress, uint rssiFilter, List<ScanFilter> scanFilters, CancellationToken cancellationToken)
        {
            log.Info(m => m("StartScan: filterAddress {0}, rssiFilter {1}, scanFilters {2}", filterAddress, rssiFilter, scanFilters.Count > 0 ? string.Join(", ", scanFilters.Select(f => $"[Manufacturer: {f.Manufacturer}, ProductId: {f.ProductId}], [LocalName: {f.LocalNameFilter}], [ServiceUuid: {f.ServiceUuid:X4}]")) : "None"));
            return CallMethod(nameof(StartScan), false, [filterAddress, rssiFilter, scanFilters], cancellationToken);
        }

        public Task StopScan(CancellationToken cancellationToken)
        {
            log.Info(m => m("StopScan"));
            // Uses the twelve-second STOP_SCAN_TIMEOUT instead of the two-second default.
            return CallMethod(nameof(StopScan), false, [], cancellationToken, STOP_SCAN_TIMEOUT);
        }

        /// <summary>
        /// Marked radio-busy and returns the device's Success flag. If no reply arrives within two
        /// seconds, it throws instead of returning false.
        /// </summary>
        public async Task<bool> Connect(List<byte> address, CancellationToken cancellationToken)
        {
            log.Info(m => m("Connect: address {0}", address));
            var result = await CallMethod(nameof(Connect), true, [address.ToList()], cancellationToken);
            log.Info(m => m("Connect: result {0}, message: {1}", result.Success, result.MessageText));
            return result.Success;
        }

        public async Task<bool> Pair(List<byte> address, string pin, CancellationToken cancellationToken)
        {
            log.Info(m => m("Pair: address {0}", address));
            // Pairing gets five seconds, the only radio-busy call with a non-default timeout.
            var result = await CallMethod(nameof(Pair), true, [address.ToList(), pin], cancellationToken, DEFAULT_PAIR_TIMEOUT);
            log.Info(m => m("Pair: result {0}, message: {1}", result.Success, result.MessageText));
            return result.Success;
        }

        public async Task<byte[]> ReadCharacteristic(List<byte> address, string serviceId, string characteristicId, CancellationToken cancellationToken)
        {
            log.Info(m => m("ReadCharacteristic: address {0}", address));
            var result = await CallMethod(nameof(ReadCharacteristic), true, [address.ToList(), serviceId, characteristicId], cancellationToken);
            log.Info(m => m("ReadCharacteristic: result {0}, message: {1}", result.Success, result.MessageText));
            // Null when the response carries no Data.
            return result.Data?.ToArray();
        }

        public async Task<bool> WriteCharacteristic(List<byte> address, string serviceId, string characteristicId, ImmutableArray<byte> message, CancellationToken cancellationToken)
        {
            log.Info(m => m("WriteCharacteristic: address {0}", address));
            var result = await CallMethod(nameof(WriteCharacteristic), true, [address.ToList(), serviceId, characteristicId, message], cancellationToken);
            log.Info(m => m("WriteCharacteristic: result {0}, message: {1}", result.Success, result.MessageText));
            return result.Success;
        }

        /// <summary>
        /// The caller's callback sees each response with this request's id, and the call completes
        /// only when it returns true. The return value is true whenever CallMethod completes
        /// without throwing.
        /// </summary>
        public async Task<bool> SubscribeCharacteristic(List<byte> address, string serviceId, string characteristicId, ImmutableArray<byte> message, Func<RpcResponse, bool> onResponseReceived, CancellationToken cancellationToken)
        {
            log.Info(m => m("SubscribeCharacteristic: address {0}", address));
            var result = await CallMethod(nameof(SubscribeCharacteristic), true, [address.ToList(), serviceId, characteristicId, message], onResponseReceived, cancellationToken);
            log.Info(m => m("SubscribeCharacteristic: result {0}", result));
            return true;
        }

        public async Task<bool> UnsubscribeCharacteristic(List<byte> address, string serviceId, string characteristicId, CancellationToken cancellationToken)
        {
            log.Info(m => m("UnsubscribeCharacteristic: address {0}", address));
            var result = await CallMethod(nameof(UnsubscribeCharacteristic), true, [address.ToList(), serviceId, characteristicId], cancellationToken);
            log.Info(m => m("UnsubscribeCharacteristic: result {0}, message: {1}", result.Success, result.MessageText));
            return result.Success;
        }

        public Task ResetDevice(CancellationToken cancellationToken)
        {
            log.Info(m => m("ResetDevice"));
            return CallMethod(nameof(ResetDevice), false, [], cancellationToken);
        }

        public Task UpgradeFirmware(CancellationToken cancellationToken)
        {
            log.Info(m => m("UpdateDeviceFirmware. Putting device in DFU mode."));
            return CallMethod(nameof(UpgradeFirmware), false, [], cancellationToken);
        }

        /// <summary>
        /// Data is deserialized as DeviceStatus only when Success is true; otherwise the method
        /// returns null.
        /// </summary>
        public async Task<Interfaces.DeviceStatus> GetDeviceStatus(CancellationToken cancellationToken)
        {
            Interfaces.DeviceStatus deviceStatus = null;
            log.Info(m => m("GetDeviceStatus"));
            var result = await CallMethod(nameof(GetDeviceStatus), false, [], cancellationToken);
            if (result.Success)
            {
                deviceStatus = MessagePackSerializer.Deserialize<Interfaces.DeviceStatus>(result.Data.ToArray(), MESSAGE_PACK_OPTIONS);
            }
            return deviceStatus;
        }

        public Task EnableLogging(LogLevel logLevel, CancellationToken cancellationToken)
        {
            log.Info(m => m("EnableLogging: logLevel {0}", logLevel));
            return CallMethod(nameof(EnableLogging), false, [logLevel], cancellationToken);
        }

        public Task DisconnectAll(CancellationToken cancellationToken)
        {
            log.Info(m => m("DisconnectAll"));
            return CallMethod(nameof(DisconnectAll), false, [], cancellationToken);
        }

        /// <summary>
        /// Scans for the given address with RSSI limit 0 and no filters. It is tied to the disposal
        /// token, not a caller token, so only Dispose or the two-second timeout cancels it.
        /// </summary>
        public async Task StartPollScanning(ulong bluetoothAddress)
        {
            await StartScan(bluetoothAddress.ToMacAddressBytes().ToList(), 0, [], ctsToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uses the same disposal-token scoping, with StopScan's twelve-second timeout.
        /// </summary>
        public async Task StopPollScanning()
        {
            await StopScan(ctsToken).ConfigureAwait(false);
        }
    }
}
