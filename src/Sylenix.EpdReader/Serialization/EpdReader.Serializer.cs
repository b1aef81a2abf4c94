/*
 * Adds byte-array overloads to BinarySerializer, plus a serializer subclass that traces each
 * member as it is read or written. The extensions wrap the array in a MemoryStream that is
 * disposed once deserialization finishes. BinarySerializerWithLogging attaches its four handlers
 * in the constructor and detaches them in Dispose. Each handler logs the member name and stream
 * offset, and adds the value as JSON once the member is done.
 */
using BinarySerialization;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Sylenix.EpdReader.Serialization
{
    public static class BinarySerializerExtensions
    {
        public static T Deserialize<T>(this BinarySerializer serializer, byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                return serializer.Deserialize<T>(memoryStream);
            }
        }

        public static async Task<T> DeserializeAsync<T>(this BinarySerializer serializer, byte[] bytes)
        {
            using (var memoryStream = new MemoryStream(bytes))
            {
                return await serializer.DeserializeAsync<T>(memoryStream).ConfigureAwait(false);
            }
        }
    }

    /// <summary>
    /// Dispose only removes the four event handlers added by the constructor, so later calls on
    /// this instance are no longer traced.
    /// </summary>
    internal class BinarySerializerWithLogging : BinarySerializer, IDisposable
    {
        private readonly ILogger log;

        /// <summary>
        /// Uses a logger named after this type when none is passed.
        /// </summary>
        public BinarySerializerWithLogging()
            : this(LogHelper.GetLogger<BinarySerializerWithLogging>())
        {
        }

        public BinarySerializerWithLogging(ILogger logger)
        {
            log = logger;

            MemberDeserializing += BinarySerializer_MemberDeserializing;
            MemberDeserialized += BinarySerializer_MemberDeserialized;

            MemberSerializing += BinarySerializer_MemberSerializing;
            MemberSerialized += BinarySerializer_MemberSerialized;
        }

        public void Dispose()
        {
            MemberSerialized -= BinarySerializer_MemberSerialized;
            MemberSerializing -= BinarySerializer_MemberSerializing;

            MemberDeserialized -= BinarySerializer_MemberDeserialized;
            MemberDeserializing -= BinarySerializer_MemberDeserializing;
        }

        private void BinarySerializer_MemberDeserializing(object sender, MemberSerializingEventArgs e)
        {
            log.Trace(m => m("Member deserializing: {0}, offset: {1}", e.MemberName, e.Offset));
        }

        private void BinarySerializer_MemberDeserialized(object sender, MemberSerializedEventArgs e)
        {
            // The member value is converted to JSON so the log shows its whole content, including
            // nested objects.
            log.Trace(m => m("Member deserialized: {0}, offset: {1}, value: {2}", e.MemberName, e.Offset, JsonConvert.SerializeObject(e.Value)));
        }

        private void BinarySerializer_MemberSerializing(object sender, MemberSerializingEventArgs e)
        {
            log.Trace(m => m("Member serializing: {0}, offset: {1}", e.MemberName, e.Offset));
        }

        private void BinarySerializer_MemberSerialized(object sender, MemberSerializedEventArgs e)
        {
            log.Trace(m => m("Member serialized: {0}, offset: {1}, value: {2}", e.MemberName, e.Offset, JsonConvert.SerializeObject(e.Value)));
        }
    }
}
