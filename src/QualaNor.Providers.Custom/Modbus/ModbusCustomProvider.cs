/*
 * Polls a Modbus device over a caller-supplied stream and hands each result to a callback.
 * Assigning Configuration parses its Json into DeserializedConfiguration; Deserialize then wraps
 * the stream in a Modbus master chosen by protocol and loops until cancelled. Each cycle builds a
 * RegisterReader, ModbusMeasurementMapper and ModbusPoller from the current settings, reads the
 * registers, maps them to one measurement, awaits the callback and waits for the next interval
 * slot.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using NModbus;
using NModbus.IO;
using QualaNor.Observable.Models;
using QualaNor.Providers.Custom.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Custom.Modbus;

public class ModbusCustomProvider : CustomProvider
{
    private static ILogger log => LogHelper.GetLogger<ModbusCustomProvider>();

    public override string Name => Configuration.Name;

    public override string DisplayName => Configuration.Name;

    public ModbusProviderJsonConfiguration DeserializedConfiguration { get; set; } = new ModbusProviderJsonConfiguration();

    public override void OnConfigurationChanged()
    {
        // Runs from the Configuration setter; JSON text of null deserializes to null and is
        // rejected here, so DeserializedConfiguration keeps its previous value.
        DeserializedConfiguration = JsonSerializer.Deserialize<ModbusProviderJsonConfiguration>(Configuration.Json)
            ?? throw new NullReferenceException(LocalizedText.ModbusCustomProvider_NullConfiguration);
    }

    public override async Task Deserialize(Stream stream, Func<MeasurementReceivedEventArgs, Task> onMeasurementReceived, CancellationToken cancellationToken, SensorType? sensorType = null)
    {
        // A sensor type supplied by the caller must have the same ID as SensorTypeId; when none is
        // given, the configured SensorType is used.
        if (sensorType is not null && sensorType.ID != Configuration.SensorTypeId)
        {
            throw new Exception(LocalizedText.ModbusCustomProvider_SensorTypesDoNotMatch);
        }

        sensorType ??= Configuration.SensorType;

        using var master = CreateMaster(stream);

        try
        {
            log.Trace(m => m("Starting Modbus polling for provider '{0}' and sensor type '{1}'.", Name, sensorType.Name));
            while (!cancellationToken.IsCancellationRequested)
            {
                var stopwatch = Stopwatch.StartNew();
                // Built fresh each cycle from the current DeserializedConfiguration and
                // PollInterval, so a configuration assigned during polling takes effect on the
                // next poll.
                var registerReader = new RegisterReader(DeserializedConfiguration, Name);
                var measurementMapper = new ModbusMeasurementMapper(DeserializedConfiguration, Name);
                var poller = new ModbusPoller(registerReader, measurementMapper, Name);

                var pollInterval = Configuration.PollInterval;

                log.Trace(m => m("Polling provider '{0}'.", Name));
                var measurement = await poller.Poll(master, sensorType, cancellationToken).ConfigureAwait(false);

                await onMeasurementReceived(measurement).ConfigureAwait(false);
                log.Trace(m => m("Submitted measurement for provider '{0}'.", Name));

                // The delay counts from the start of this cycle, so poll and callback time are
                // subtracted; cancellation during the wait throws OperationCanceledException out
                // of the loop, after which the finally block logs the stop.
                await Task.Delay(GetDelayUntilNextPoll(stopwatch.Elapsed, pollInterval), cancellationToken).ConfigureAwait(false);
            }
        }
        finally
        {
            log.Trace(m => m("Stopping Modbus polling for provider '{0}' and sensor type '{1}'.", Name, sensorType.Name));
        }
    }

    private IModbusMaster CreateMaster(Stream stream)
    {
        var factory = new ModbusFactory();
        var resource = new StreamResource(stream);

        log.Trace(m => m("Creating Modbus master for provider '{0}' using protocol '{1}'.", Name, DeserializedConfiguration.Protocol));

        // Rtu and Ascii get serial framing; Tcp, the default enum value, and any other value get
        // an IP master.
        return DeserializedConfiguration.Protocol switch
        {
            ModbusProtocol.Rtu => factory.CreateRtuMaster(resource),
            ModbusProtocol.Ascii => factory.CreateAsciiMaster(resource),
            _ => factory.CreateIpMaster(resource),
        };
    }

    /// <summary>
    /// Returns the time left to the next whole multiple of pollInterval after elapsed, skipping
    /// missed slots. Example: interval 1s, elapsed 2.3s gives delay 3s - 2.3s = 0.7s. A zero or
    /// negative interval gives no delay.
    /// </summary>
    private static TimeSpan GetDelayUntilNextPoll(TimeSpan elapsed, TimeSpan pollInterval)
    {
        if (pollInterval <= TimeSpan.Zero)
        {
            return TimeSpan.Zero;
        }

        var delay = pollInterval;
        // Adds whole intervals until past elapsed; with interval 1s and elapsed exactly 2s, delay
        // grows to 3s, so the wait is a full 1s rather than zero.
        while (delay <= elapsed)
        {
            delay += pollInterval;
        }

        return delay - elapsed;
    }

    /// <summary>
    /// Adapts a plain Stream to the NModbus IStreamResource interface so any transport stream can
    /// back the master.
    /// </summary>
    private sealed class StreamResource : IStreamResource
    {
        private readonly Stream stream;
        private int readTimeout = Timeout.Infinite;
        private int writeTimeout = Timeout.Infinite;

        public StreamResource(Stream stream)
        {
            this.stream = stream;
        }

        public int InfiniteTimeout => Timeout.Infinite;

        public int ReadTimeout
        {
            // Streams that support timeouts hold the real value; for others the value last given
            // to the setter is reported, defaulting to infinite.
            get => stream.CanTimeout ? stream.ReadTimeout : readTimeout;
            set
            {
                if (stream.CanTimeout)
                {
                    stream.ReadTimeout = value;
                }

                readTimeout = value;
            }
        }

        public int WriteTimeout
        {
            get => stream.CanTimeout ? stream.WriteTimeout : writeTimeout;
            set
            {
                if (stream.CanTimeout)
                {
                    stream.WriteTimeout = value;
                }

                writeTimeout = value;
            }
        }

        public void DiscardInBuffer()
        {
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return stream.Read(buffer, offset, count);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        public void Dispose()
        {
            // Disposing the adapter disposes the wrapped stream, which is the one passed into
            // Deserialize.
            stream.Dispose();
        }
    }
}
