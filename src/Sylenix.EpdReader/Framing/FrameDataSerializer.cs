/*
 * Turns FrameData into delimited byte frames and back, and sizes commands for the link. ToBytes
 * wraps frame data in a FrameShort or Frame, serializes it with Serialize, escapes reserved bytes
 * with FrameEscaper and puts 0xC0 and 0xC1 around the result. UnFrameAsync reverses this: it scans
 * a stream for 0xC0, reads the body, unescapes it and deserializes it, and UnFrameAllAsync repeats
 * that until it gets null. SizeOf and EstimatedReceiveSizeOf store sizes in two static concurrent
 * caches keyed by the command's string form. WarmUpSerializer pushes a default instance of each
 * mapped request and response type through ToBytes.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using BinarySerialization;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Factories;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.CommandLayer.TruDose;
using Sylenix.EpdReader.SessionLayer;
using Sylenix.EpdReader.SessionLayer.Models;
using Sylenix.EpdReader.Serialization;
using Sylenix.ElectronicDosemeter;
using Sylenix.ElectronicDosemeter.Extensions;
using Sylenix.Logging;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace Sylenix.EpdReader.Framing
{
    public static class FrameDataSerializer
    {
        /// <summary>
        /// Expression-bodied, so LogHelper.GetLogger is called on every access rather than once.
        /// </summary>
        static ILogger log => LogHelper.GetLogger(nameof(FrameDataSerializer));

        /// <summary>
        ///     Gets the size in bytes of the given command
        /// </summary>
        /// <param name="command"></param>
        /// <returns>The size of the structure in bytes</returns>
        public static long SizeOf(Command command)
        {
            // The key is command.ToString(), so two commands with the same string share one entry
            // and BinarySerializer.SizeOf runs once per distinct string; if the factory throws,
            // ConcurrentDictionary stores nothing and the next call tries again.
            return CommandRequestSizeCache.GetOrAdd(command.ToString(), (key) =>
             {
                 var commandSize = Int64.MinValue;
                 var serializer = new BinarySerializer();
                 try
                 {
                     commandSize = serializer.SizeOf(command);
                 }
                 catch (Exception e)
                 {
                     // Any serializer failure reaches callers as a SerializationException naming
                     // the command, with the original as inner exception.
                     throw new SerializationException(string.Format("Frame serializer is unable to get size of {0}.", command), e);
                 }
                 return commandSize;
             });
        }

        /// <summary>
        ///     Gets the size in bytes of the given command
        /// </summary>
        /// <param name="command"></param>
        /// <returns>The size of the receive structure in bytes</returns>
        public static long EstimatedReceiveSizeOf(Command command)
        {
            // Sizes the expected response, not the request: the command id picks a response data
            // type from CommandSubtypeFactory, a default instance of it is created, and the size
            // is cached under the command's string.
            return EstimatedReceiveSizeCache.GetOrAdd(command.ToString(), (key) =>
            {
                var commandSubtypeFactory = new CommandSubtypeFactory();
                System.Type? responseCommandDataType = null;
                bool success = false;

                // Use the correct mapping depending on whether this is an MK2 or MK3 command
                if (command.CommandId.CommandId.HasValue)
                {
                    // When the nested CommandId has a value, the three-argument
                    // CommandWithReadFlag is used; WarmUpSerializer uses this same form, with the
                    // last flag true, to look up response types.
                    success = commandSubtypeFactory.TryGetType(new CommandWithReadFlag(command.CommandId.CommandId.Value, true, true), out responseCommandDataType);
                }
                else
                {
                    // Otherwise Mk2CommandId is taken to hold a value; the two-argument form with
                    // true is the one WarmUpSerializer uses for Mk2 responses.
                    success = commandSubtypeFactory.TryGetType(new CommandWithReadFlag(command.CommandId.Mk2CommandId!.Value, true), out responseCommandDataType);
                }
                
                // Activator.CreateInstance throws if the found type has no public parameterless
                // constructor; if no type was found or it is not a CommandData, the instance stays
                // null.
                CommandData? responseCommandData = responseCommandDataType != null ? Activator.CreateInstance(responseCommandDataType) as CommandData : null;
                long commandSize = 0;

                // CommandData types might size themselves in serialized size
                if (responseCommandData != null && responseCommandData.GetMaxLength() != null)
                {
                    // A non-null GetMaxLength is taken as the size and no serialization happens.
                    commandSize = responseCommandData.GetMaxLength().Value;
                }
                // Otherwise, we will do the serialization to get the size
                else
                {
                    var serializer = new BinarySerializer();
                    try
                    {
                        // Measures the default instance, so the size reflects whatever default
                        // field values the response type carries.
                        commandSize = serializer.SizeOf(responseCommandData);
                    }
                    catch (Exception e)
                    {
                        throw new SerializationException(string.Format("Frame serializer is unable to get size of {0}.", command), e);
                    }
                }

                log.Trace(m => m("Max receive size of {0} is {1}", responseCommandDataType?.Name, commandSize));

                return commandSize;
            });
        }

        /// <summary>
        /// Converts a frame to a byte array
        /// </summary>
        /// <param name="frameData">The frame to convert</param>
        /// <param name="frameType">The type of frame to create</param>
        /// <returns>A frame serialized into a byte array</returns>
        public static byte[] ToBytes(this FrameData frameData, FrameType frameType)
        {
            byte[]? result = null;

            // Command frames use the FrameShort layout and every other frame type uses Frame;
            // UnFrameAsync makes the same choice when it reads.
            Frame frame = (frameType == FrameType.Command) ? new FrameShort(frameData) : new Frame(frameData);
            byte[] rawData = Serialize(frame);
            log.Trace(m => m("Generated CRC is: {0}", rawData.Skip(rawData.Length - 2)));

            // Escaping runs after serialization, so any reserved byte anywhere in the body is
            // replaced before the delimiters are added.
            byte[] packetValue = FrameEscaper.EscapeBytes(rawData);
            // Example: a serialized body 01 02 with no byte needing escape is sent as C0 01 02 C1.
            result = new byte[] { 0xC0 }.Concat(packetValue).Append((byte)0xC1).ToArray();

            log.Trace(m => m("Created frame {0}", result));
            return result;
        }

        /// <summary>
        /// Extracts a frame from the given stream according to the framing standards
        /// </summary>
        /// <param name="stream">The stream where a frame was received at</param>
        /// <param name="cancellationToken">The token to use to cancel the operation</param>
        /// <returns>The underlying data of the response</returns>
        public static async Task<FrameData?> UnFrameAsync(this Stream stream, CancellationToken cancellationToken, Func<FrameType> frameTypeFunc)
        {
            // The callback is checked up front but only invoked after a whole frame body has
            // arrived, so the caller decides the expected layout at that moment.
            if (frameTypeFunc is null) { throw new ArgumentNullException(nameof(frameTypeFunc)); }

            FrameData? foundFrame = null;
            // One byte per read, so the scan stops exactly at the start byte; any bytes before a
            // 0xC0 are discarded.
            byte[] chunkBuffer = new byte[1];

            // Set as soon as a start byte is seen, so each call handles at most one frame and
            // never scans on for a later one.
            bool foundFrameFlag = false;


            //Look for a start of frame then read in a full frame
            while (!foundFrameFlag && await stream.ReadAsync(chunkBuffer, 0, chunkBuffer.Length, cancellationToken).ConfigureAwait(false) != 0)
            {
                if (chunkBuffer[0] == 0xC0)
                {
                    foundFrameFlag = true;
                    log.Trace(m => m("Detected beginning of frame "));
                    // The rest of the frame is read by ReadFrameAsync, given 0xC1 (the byte
                    // ToBytes writes last) and 255.
                    byte[] bytes = await stream.ReadFrameAsync(0xC1, 255, cancellationToken).ConfigureAwait(false);
                    if (bytes.Length > 0)
                    {
                        log.Trace(m => m("Got frame: {0}", bytes));

                        //Remove character escaping and uncompress
                        byte[] unEscapedBytes = FrameEscaper.UnEscapeBytes(bytes);
                        FrameType frameType = frameTypeFunc.Invoke();
                        try
                        {
                            using var serializer = new BinarySerializerWithLogging(log);
                            Frame? frame;

                            // An InvalidOperationException from the expected layout, the value
                            // mismatch included, leads to a second attempt with the other layout;
                            // errors from that second attempt reach the outer handlers.
                            try
                            {
                                //Deserialize into a frame
                                frame = (frameType == FrameType.Command) ? serializer.Deserialize<FrameShort>(unEscapedBytes) : serializer.Deserialize<Frame>(unEscapedBytes);
                            }
                            catch (InvalidOperationException)
                            {
                                // If response does not return the same type of frame that we sent - try the other type
                                frame = (frameType == FrameType.Command) ? serializer.Deserialize<Frame>(unEscapedBytes) : serializer.Deserialize<FrameShort>(unEscapedBytes);
                            }

                            // A null frame from the deserializer leaves foundFrame null.
                            foundFrame = frame?.Data;
                        }
                        catch(InvalidOperationException ex) when (ex.ToString().Contains("Deserialized value does not match computed value"))
                        {
                            // A value mismatch raised by the second attempt propagates to the
                            // caller; every other failure is logged and the method returns null.
                            throw;
                        }
                        catch (Exception e)
                        {
                            log.Error("Unable to deserialize frame", e);
                        }
                    }
                }
            }
            // Null when the stream ended before any start byte, when the body was empty, or when
            // deserialization failed.
            return foundFrame;
        }

        /// <summary>
        /// Extracts all frames from the given stream according to the framing standards
        /// </summary>
        /// <param name="stream">The stream where the frames are received at</param>
        /// <param name="cancellationToken">The token to use to cancel the operation</param>
        /// <returns>The underlying data of the response</returns>
        public static async Task<FrameData[]> UnFrameAllAsync(Stream stream, CancellationToken cancellationToken, FrameType frameType = FrameType.Command)
        {
            // Collects frames in arrival order until UnFrameAsync returns null. That happens at
            // end of stream and also on an empty or undeserializable frame, so any frames after
            // such a frame stay unread in the stream.
            var frameList = new List<FrameData>();
            FrameData? responseFrame = null;
            do
            {
                // Every frame is read with the same fixed frameType, supplied through a callback
                // that just returns it.
                responseFrame = await FrameDataSerializer.UnFrameAsync(stream, cancellationToken, () =>
                {
                    return frameType;
                }).ConfigureAwait(false);
                if (responseFrame != null)
                {
                    frameList.Add(responseFrame);
                }
            } while (responseFrame != null);
            return frameList.ToArray();
        }

        /// <summary>
        /// Serializes the given object using a pre-configured BinarySerializer
        /// </summary>
        /// <param name="value">The object to serialize</param>
        /// <returns>The serialized object</returns>
        private static byte[] Serialize(object value)
        {
            byte[] result;
            // Serializes into a fresh MemoryStream and returns its contents; the serializer and
            // the stream are both disposed before returning, and any failure is rethrown as a
            // SerializationException naming the value.
            using (BinarySerializerWithLogging binarySerializer = new BinarySerializerWithLogging(log))
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    try
                    {
                        binarySerializer.Serialize(stream, value);
                    }
                    catch (Exception e)
                    {
                        throw new SerializationException(string.Format("Frame serializer is unable to serialize {0}.", value), e);
                    }
                    result = stream.ToArray();
                }
            }
            return result;
        }

        /// <summary>
        /// Serialize a few objects to warm up the serializer
        /// Should be called by the application during startup to cache object type info and save serializer skew on first run
        /// </summary>
        public static void WarmUpSerializer()
        {
            log.Debug(m => m("Warming up EpdReader Serializer"));
            var sw = Stopwatch.StartNew();
            // One fixed sequence number for every warm-up frame; the frames are built only so the
            // serializer handles each type once, and are then dropped.
            uint sequenceNumber = 50000;

            var commandSubtypeFactory = new CommandSubtypeFactory();
            // Each value of this CommandId enum is tried twice, once for a request type and once
            // for a response type.
            var ids = Enum.GetValues(typeof(CommandLayer.TruDose.CommandId)).Cast<CommandLayer.TruDose.CommandId>();

            foreach (var id in ids)
            {
                // Last flag false selects the request mapping. If no type is found the type is
                // null and the constructor check skips it, as it skips types without a public
                // parameterless constructor.
                var requestFound = commandSubtypeFactory.TryGetType(new CommandWithReadFlag(id, true, false), out var requestCommandDataType);
                bool requestHasDefaultConstructor = requestCommandDataType?.GetConstructor(System.Type.EmptyTypes) != null;
                if (requestHasDefaultConstructor)
                {
                    // A type that is not a CommandData becomes null here and is replaced by
                    // EmptyRequest.
                    var requestCommandData = requestCommandDataType != null ? Activator.CreateInstance(requestCommandDataType) as CommandData : null;

                    var command = new Command(id, requestCommandData ?? new EmptyRequest(), true);
                    var data = new FrameData(sequenceNumber, new Session(new(ControlMessageId.Data, true),
                        new CommandSessionData(command)), false);
                    // The bytes are unused. A SerializationException from ToBytes is not caught,
                    // so it ends the whole warm-up.
                    byte[] bytes = data.ToBytes(FrameType.Command);
                }
                
                // Last flag true selects the response mapping, the same lookup
                // EstimatedReceiveSizeOf uses.
                var responseFound = commandSubtypeFactory.TryGetType(new CommandWithReadFlag(id, true, true), out var responseCommandDataType);
                bool responseHasDefaultConstructor = responseCommandDataType?.GetConstructor(System.Type.EmptyTypes) != null;
                if (responseHasDefaultConstructor)
                {
                    var responseCommandData = responseCommandDataType != null ? Activator.CreateInstance(responseCommandDataType) as CommandData : null;

                    var command = new Command(id, responseCommandData ?? new EmptyResponse(), true);
                    var data = new FrameData(sequenceNumber, new Session(new(ControlMessageId.Data, true),
                        new CommandSessionData(command)), false);
                    byte[] bytes = data.ToBytes(FrameType.Command);
                }
                
            }

            // Mk2 ids repeat the same steps with the two-argument lookup, where false gives the
            // request type and true the response type, and with the Command constructor that omits
            // the third argument.
            var mk2Ids = Enum.GetValues(typeof(CommandLayer.Mk2.CommandId)).Cast<CommandLayer.Mk2.CommandId>();

            foreach (var id in mk2Ids)
            {
                var requestFound = commandSubtypeFactory.TryGetType(new CommandWithReadFlag(id, false), out var requestCommandDataType);
                bool requestHasDefaultConstructor = requestCommandDataType?.GetConstructor(System.Type.EmptyTypes) != null;
                if (requestHasDefaultConstructor)
                {
                    var requestCommandData = requestCommandDataType != null ? Activator.CreateInstance(requestCommandDataType) as CommandData : null;

                    var command = new Command(id, requestCommandData ?? new EmptyRequest());
                    var data = new FrameData(sequenceNumber, new Session(new(ControlMessageId.Data, true),
                        new CommandSessionData(command)), false);
                    byte[] bytes = data.ToBytes(FrameType.Command);
                }
                
                var responseFound = commandSubtypeFactory.TryGetType(new CommandWithReadFlag(id, true), out var responseCommandDataType);
                bool responseHasDefaultConstructor = responseCommandDataType?.GetConstructor(System.Type.EmptyTypes) != null;
                if (responseHasDefaultConstructor)
                {
                    var responseCommandData = responseCommandDataType != null ? Activator.CreateInstance(responseCommandDataType) as CommandData : null;

                    var command = new Command(id, responseCommandData ?? new EmptyResponse());
                    var data = new FrameData(sequenceNumber, new Session(new(ControlMessageId.Data, true),
                        new CommandSessionData(command)), false);
                    byte[] bytes = data.ToBytes(FrameType.Command);
                }
            }

            log.Debug(m => m("Finished warming up EpdReader Serializer in {0}", sw.Elapsed));
        }

        /// <summary>
        /// Static and never cleared, so each size stays cached for the life of the process;
        /// WarmUpSerializer does not fill it.
        /// </summary>
        private static ConcurrentDictionary<String, long> CommandRequestSizeCache = new();
        /// <summary>
        /// Keyed the same way, for the response sizes from EstimatedReceiveSizeOf.
        /// </summary>
        private static ConcurrentDictionary<String, long> EstimatedReceiveSizeCache = new();

    }
}
