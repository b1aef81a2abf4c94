/*
 * Reads a stream of XML fragments, one per top-level element, and turns each into an array of the
 * sensor type's measurement class. Each array goes to the caller's callback. Serializers are
 * cached per array type and shared by all instances.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Providers.Xml
{
    public class XmlProvider : Provider
    {
        #region Loging
        static ILogger log { get => LogHelper.GetLogger<XmlProvider>(); }
        private static readonly ConcurrentDictionary<Type, XmlSerializer> serializers = new ConcurrentDictionary<Type, XmlSerializer>();
        #endregion

        public override string Name => "XML";
        public override string DisplayName => "XML";

        public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, System.Threading.CancellationToken cancellationToken, QualaNor.SensorTypes.SensorType sensorType = null)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            // The one-element array exists only so GetType yields the array type
            // (MeasurementType[]) that the serializer expects as its root.
            var xmlTypes = Array.CreateInstance(sensorType.MeasurementType, 1);
            var serializer = serializers.GetOrAdd(xmlTypes.GetType(), t => new XmlSerializer(t, new Type[] { typeof(GpsLocation) }));
            using (var reader = new StreamReader(stream))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment }))
            {
                // Fragment conformance allows several root elements in one stream. The loop ends
                // at end of input or on cancellation, which is checked only between fragments.
                while (!cancellationToken.IsCancellationRequested && xmlReader.MoveToContent() == XmlNodeType.Element)
                {
                    var result = (Measurement[])serializer.Deserialize(xmlReader);

                    var measurementReceivedEventArgs = new MeasurementReceivedEventArgs(null, sensorType, result);

                    // Awaiting each callback before reading on keeps delivery in stream order.
                    await onMeasurementReceived(measurementReceivedEventArgs).ConfigureAwait(false);
                }
            }
        }
    }
}
