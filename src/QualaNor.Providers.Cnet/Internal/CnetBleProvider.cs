/*
 * Reads raw CNET BLE scan records from a stream and deserializes each read into a CnetBleMessage.
 * It then walks the advertising data to find the first manufacturer-specific AD structure (type
 * 0xFF). When that section carries a known manufacturer ID and product ID, it checks a trailing
 * CRC if one is present. It then builds a payload of RSSI magnitude, address and section bytes and
 * hands it to one of three announce providers created in the constructor. Reads that fail to parse
 * or match are logged and skipped, and each resulting event is awaited through the callback before
 * the next read.
 */
using BinarySerialization;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.Abstractions;
using System;
using System.Collections.Generic;
using System.Data.HashFunction.CRC;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Cnet.Internal
{
    /// <summary>
    /// Provider that parses CNET BLE advertising data and hands it to the matching announce provider
    /// </summary>
    internal class CnetBleProvider : Provider
    {
        /// <summary>
        /// Expression-bodied, so GetLogger is called on every access rather than cached.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<CnetBleProvider>();
        /// <summary>
        /// Mutable static read only when the parameterless constructor runs, so changing it affects
        /// providers created afterwards.
        /// </summary>
        public static uint DEFAULT_SEQUENCE_MAX_AGE_SECONDS = 10;
        public override string Name => "CnetBleProvider";
        public override string DisplayName => "CNET Bluetooth Provider (RadEye/TruDose/RadFlash)";

        /// <summary>
        /// Either ID is accepted, and both then route by the same product ID byte at offset 3 of
        /// the manufacturer section.
        /// </summary>
        public const ushort BRIMEREL_MANUFACTURER_ID = 0x0315; //789
        public const ushort RADFLASH_MANUFACTURER_ID = 0x02FF; //767
        public const byte DOSIMETRY_BUSINESS_ID = 0x01;
        private const byte TRUDOSE_PRODUCT_ID = 0x01;
        private const byte RADEYE_PRODUCT_ID = 0x02;
        private const byte RADFLASH_PRODUCT_ID = 0x50;

        /// <summary>
        /// Size of the optional CRC that may end the raw payload.
        /// </summary>
        private const int CRC_LENGTH = 2;
        /// <summary>
        /// An AD length byte of 31 or more stops the scan of the whole message, not just that
        /// section.
        /// </summary>
        private const int MAX_PAYLOAD_LENGTH = 31;

        /// <summary>
        /// X25 CRC-16 engine shared by all instances and used only by ValidateOptionalCrc.
        /// </summary>
        private static readonly ICRC crc = CRCFactory.Instance.Create(CRCConfig.X25);

        private readonly BinarySerializer binarySerializer;

        /// <summary>
        /// Each announce provider is built with the same sequence max age and chosen per packet by
        /// GetAnnounceProvider.
        /// </summary>
        private readonly AnnounceProvider trudoseAnnounceProvider;
        private readonly AnnounceProvider radeyeAnnounceProvider;
        private readonly AnnounceProvider radflashAnnounceProvider;

        /// <summary>
        /// Constructs the BLE provider.
        /// </summary>
        public CnetBleProvider() : this(DEFAULT_SEQUENCE_MAX_AGE_SECONDS) { }

        /// <summary>
        /// Constructs the BLE provider.
        /// </summary>
        public CnetBleProvider(uint sequenceMaxAgeSeconds)
        {
            binarySerializer = new BinarySerializer();
            // These handlers only write trace output of member offsets and values during
            // deserialization.
            binarySerializer.MemberDeserializing += BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized += BinarySerializer_MemberDeserialized;

            trudoseAnnounceProvider = new QualaNor.Providers.TruDose.TruDoseAnnounceProvider(sequenceMaxAgeSeconds);
            radeyeAnnounceProvider = new QualaNor.Providers.RadEye.RadEyeAnnounceProvider(sequenceMaxAgeSeconds);
            radflashAnnounceProvider = new QualaNor.Providers.RadFlash.RadFlashAnnounceProvider(sequenceMaxAgeSeconds);
        }

        /// <summary>
        /// Disposes the BLE provider.
        /// </summary>
        public override void Dispose()
        {
            // Handlers are detached before base disposal so the serializer no longer references
            // this instance.
            binarySerializer.MemberDeserializing -= BinarySerializer_MemberDeserializing;
            binarySerializer.MemberDeserialized -= BinarySerializer_MemberDeserialized;
            base.Dispose();
        }

        /// <summary>
        /// Deserializes CNET BLE data from a stream.
        /// </summary>
        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType sensorType = null)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            // Each ReadAsync result is treated as one complete record, so a record is assumed to
            // arrive in a single read of at most 135 bytes.
            var buffer = new byte[135];

            //loop till no data is received
            int streamBytesStatus = 0;
            // The loop ends only when ReadAsync returns 0 (end of stream); cancellation is
            // observed only through the read.
            while ((streamBytesStatus = await stream.ReadAsync(buffer, 0, 135, cancellationToken).ConfigureAwait(false)) != 0)
            {
                // Copies only the bytes just read, so leftovers from an earlier, longer read in
                // the shared buffer are excluded.
                var payload = buffer.Take(streamBytesStatus).ToArray();
                log.Trace(m => m("Received BLE data: {0}", payload));

                //attempt to deserizlize data              
                CnetBleMessage cnetBleMessage = null;
                try
                {
                    // Only InvalidOperationException is caught here; any other exception from
                    // deserialization ends Deserialize.
                    cnetBleMessage = binarySerializer.Deserialize<CnetBleMessage>(payload);
                }
                catch (InvalidOperationException ex)
                {
                    log.Error(m => m("Unable to deserialize payload {0}", payload), ex);
                    continue;
                }

                //2.2 Parse the Advertising Data field to identify the AD Structures
                var advertisingData = cnetBleMessage.AdvertismentData;
                int advertisingIndex = 0;
                int sectionLength = 0;
                bool FoundIt = false;
                // Each AD structure is [length][type][data], where length counts the type byte
                // plus data; index + 1 must be in range to read the type.
                while (!FoundIt && advertisingIndex + 1 < advertisingData.Length)
                {
                    sectionLength = advertisingData[advertisingIndex];
                    if (sectionLength >= MAX_PAYLOAD_LENGTH)    //since this will be the largest section length... max payload length + 1
                        break;

                    // A zero length never matches, and the skip below then advances by exactly one
                    // byte.
                    FoundIt = sectionLength > 0 && advertisingData[advertisingIndex + 1] == 0xff;

                    //skip this section continue with next section
                    if (!FoundIt)
                        advertisingIndex += advertisingData[advertisingIndex] + 1;
                }
                if (!FoundIt)
                {
                    //nothing found, just parse out of the loop and go on to the next
                    continue;
                }

                // Moves past the length and type bytes; in the example the index goes from 3 to 5.
                advertisingIndex += 2;  //skipping over extended field, start of data section

                //We should now be at the SectionData that has our data we need to parse out here. 
                var advertisingSectionData = advertisingData.Skip(advertisingIndex).Take(sectionLength - 1).ToArray();
                // The section data is length minus the type byte (5 gives 4 bytes), and Take clips
                // it if the advertising data ends early.
                if (advertisingSectionData.Length < sizeof(UInt16))
                {
                    log.Warn(m => m("Manufacturer section too short in BLE data {0}", payload));
                    continue;
                }
                // BitConverter follows host byte order, so on little-endian hosts bytes 15 03 read
                // as 0x0315.
                UInt16 manufacturer = BitConverter.ToUInt16(advertisingSectionData, 0);
                // More than four bytes are required so that the product ID at index 3 exists and
                // at least one data byte follows it.
                bool hasSectionData = advertisingSectionData.Length > 4;

                if (hasSectionData && (manufacturer == BRIMEREL_MANUFACTURER_ID || manufacturer == RADFLASH_MANUFACTURER_ID))
                {
                    byte productId = advertisingSectionData[3];

                    AnnounceProvider announceProvider = GetAnnounceProvider(productId);
                    if (announceProvider == null)
                    {
                        log.Warn(m => m("Unsupported Product ID {0} from BLE data. Expected Trudose: {1} or RadEye: {2}, or RadFlash: {3}", productId, TRUDOSE_PRODUCT_ID, RADEYE_PRODUCT_ID, RADFLASH_PRODUCT_ID));
                        continue;
                    }                   

                    // Defaults to valid, so messages without a trailing CRC are accepted.
                    var isValidMessage = true;

                    //optional crc check
                    int optionalSectionIndex = advertisingIndex + sectionLength - 1;

                    //check for optional crc
                    if (optionalSectionIndex == advertisingData.Length - 2)
                    {
                        // A CRC is checked only when the section ends exactly two bytes before the
                        // advertising data ends. For example, data starting at index 5 with length
                        // 5 ends at 9, and an advertising length of 11 leaves bytes 9 and 10 as
                        // the CRC.
                        var optionalCrc = advertisingData.Skip(optionalSectionIndex).Take(CRC_LENGTH).ToArray();
                        // The CRC is computed over the raw payload, not over the advertising data.
                        isValidMessage = ValidateOptionalCrc(payload, optionalCrc);
                    }

                    if (!isValidMessage)
                    {
                        continue;
                    }

                    /**
                     * Announce Packet Structure:
                     * rssi (1 byte, absolute value)
                     * address (from BinarySerializer payload)
                     * manufacturer section data, after skipping the manufacturer and product header bytes
                     */

                    var providerBytesToSkip = GetProviderBytesToSkip(productId);

                    var skipVibeByte = new byte[] { (byte)Math.Abs(cnetBleMessage.Rssi) };
                    var announceProviderPayload = skipVibeByte
                        .Concat(cnetBleMessage.Address)
                        .Concat(advertisingSectionData.Skip(providerBytesToSkip)).ToArray();

                    // A null result means the announce provider produced no event for this packet,
                    // and the packet is dropped silently.
                    var measurementEvent = announceProvider.DeserializePayload(announceProviderPayload);

                    if (measurementEvent == null)
                        continue;
                    // Awaited inline, so the next stream read waits until the callback completes.
                    await onMeasurementReceived(measurementEvent);
                }
                else
                {
                    log.Warn(m => m("Incorrect MANUFACTURER {0} from BLE data. Expected {1} or {2}", manufacturer, BRIMEREL_MANUFACTURER_ID, RADFLASH_MANUFACTURER_ID));
                    continue;
                }
            }
        }

        /// <summary>
        /// TruDose and RadEye drop the two manufacturer bytes and the next two header bytes.
        /// RadFlash drops only the manufacturer bytes, so its data starts with byte 2 and keeps the
        /// product ID. Other IDs never reach this method because GetAnnounceProvider rejects them
        /// first.
        /// </summary>
        private int GetProviderBytesToSkip(byte productId)
        {
            switch (productId)
            {
                case TRUDOSE_PRODUCT_ID:
                    return 4;
                case RADEYE_PRODUCT_ID:
                    return 4;
                case RADFLASH_PRODUCT_ID:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns null for unknown product IDs, which the caller logs and skips.
        /// </summary>
        private AnnounceProvider GetAnnounceProvider(byte productId)
        {
            switch (productId)
            {
                case TRUDOSE_PRODUCT_ID:
                    return trudoseAnnounceProvider;
                case RADEYE_PRODUCT_ID:
                    return radeyeAnnounceProvider;
                case RADFLASH_PRODUCT_ID:
                    return radflashAnnounceProvider;
                default:
                    return null;
            }
        }

        private void BinarySerializer_MemberDeserializing(object sender, MemberSerializingEventArgs e)
        {
            log.Trace(m => m("BinarySerializer: {0} deserializing at {1}...", e.MemberName, e.Offset));
        }

        private void BinarySerializer_MemberDeserialized(object sender, MemberSerializedEventArgs e)
        {
            // Enumerable values are joined so that byte arrays log their contents instead of a
            // type name.
            log.Trace(m => m("BinarySerializer: {0} deserialized with value {1}.", e.MemberName, e.Value is System.Collections.IEnumerable enumerable ? String.Join(", ", enumerable.Cast<object>()) : e.Value));
        }

        /// <summary>
        /// Validates that an optional CRC that is provided with a message is valid
        /// </summary>
        public bool ValidateOptionalCrc(byte[] payload, IReadOnlyCollection<byte> optionalCrc)
        {
            IEnumerable<byte> dataCrc;
            bool isValidMessage = true;
            // Uses the last two bytes of the given collection; the caller passes exactly
            // CRC_LENGTH bytes.
            dataCrc = optionalCrc.Skip(optionalCrc.Count - 2).Take(2);

            // An all-zero CRC field is treated as absent, and the message passes.
            if (dataCrc.Any(m => m != 0))
            {
                // The checksum covers the whole raw payload except its final two bytes.
                var payloadWithOptionalCrc = payload.Take(payload.Length - CRC_LENGTH).ToArray();

                var calculatedCrc = crc.ComputeHash(payloadWithOptionalCrc).Hash;

                // Byte-by-byte comparison of the computed hash against the two received bytes in
                // their received order.
                isValidMessage = calculatedCrc.SequenceEqual(dataCrc);

                if (!isValidMessage)
                {
                    log.Warn(m => m("Data CRC {0} did not match calculated CRC {1}", dataCrc, calculatedCrc));
                }
                else
                {
                    log.Trace(m => m("Valid CNET BLE message with non-zero optional CRC"));
                }
            }
            else
            {
                log.Trace("CNET BLE message did not appear to contain an optional CRC");
            }

            return isValidMessage;
        }


    }
}
