/*
 * Reads back-to-back binary PortalRequestBody records from an upload stream and hands each one,
 * converted to a measurement, to a callback. The device serial and sensor type come from the
 * current HTTP request's headers, found through the injected service provider, and the sensorType
 * argument is overwritten by them. One BinarySerializer instance is shared by all provider
 * instances.
 */
using BinarySerialization;
using Sylenix.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Providers.IO;
using QualaNor.Providers.SensorPortal.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Adr1500;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.SensorPortal
{
    /// <summary>
    /// A scoped <see cref="Provider"/> for handling data for the portal
    /// </summary>
    public class SensorPortalProvider : Provider
    {
        private static ILogger log => LogHelper.GetLogger<SensorPortalProvider>();
        private readonly IServiceProvider serviceProvider;
        private static readonly BinarySerializer binarySerializer = new BinarySerializer();

        public SensorPortalProvider(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public override string Name => "SensorPortal";
        public override string DisplayName => "Sensor Portal";

        public override async Task Deserialize(Stream stream,
            Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived,
            CancellationToken cancellationToken, SensorType sensorType = null)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            var httpContextAccessor = serviceProvider.GetService<IHttpContextAccessor>();
            // A missing accessor passes null headers, which makes GetSerialAndSensorType throw
            // ArgumentNullException.
            PortalConverters.GetSerialAndSensorType(httpContextAccessor?.HttpContext.Request.Headers,
                out string serialNo, out sensorType);

            // Starting at -1 lets the first pass run. The loop ends on cancellation or once a read
            // leaves the position unchanged, which is taken as the end of input.
            long lastPosition = -1;
            using (var streamWithPosition = new StreamWithPosition(stream))
            {
                while (!cancellationToken.IsCancellationRequested &&
                    streamWithPosition.Position != lastPosition)
                {
                    lastPosition = streamWithPosition.Position;
                    PortalRequestBody requestBody =
                        await binarySerializer.DeserializeAsync<PortalRequestBody>(streamWithPosition, cancellationToken)
                            .ConfigureAwait(false);

                    // A read that consumed no bytes is not turned into a measurement.
                    if (streamWithPosition.Position != lastPosition)
                    {
                        Measurement measurement = PortalConverters.GetMeasurementFromRequestBody(requestBody, sensorType);
                        MeasurementReceivedEventArgs e = new MeasurementReceivedEventArgs(serialNo, sensorType, new[] { measurement });

                        // Each callback is awaited before the next read, so measurements are
                        // delivered in stream order.
                        await onMeasurementReceived(e).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
