/*
 * Runs one poll: the register reader fetches every configured block from the device, then the
 * mapper converts those blocks into a single measurement event for the given sensor type.
 * ModbusCustomProvider creates a new poller each cycle, so it holds no state between polls, and
 * exceptions from reading or mapping reach the caller unchanged.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using NModbus;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Custom.Modbus;

public class ModbusPoller
{
    private readonly IRegisterReader registerReader;
    private readonly ModbusMeasurementMapper measurementMapper;
    private readonly string providerName;

    private static ILogger log => LogHelper.GetLogger<ModbusPoller>();

    public ModbusPoller(IRegisterReader registerReader, ModbusMeasurementMapper measurementMapper, string providerName)
    {
        this.registerReader = registerReader;
        this.measurementMapper = measurementMapper;
        this.providerName = providerName;
    }

    public async Task<MeasurementReceivedEventArgs> Poll(IModbusMaster master, SensorType sensorType, CancellationToken cancellationToken)
    {
        var registerBlocks = await registerReader.ReadRegisters(master, cancellationToken).ConfigureAwait(false);

        log.Trace(m => m("Completed poll for provider '{0}' with {1} register block(s).", providerName, registerBlocks.Length));

        return measurementMapper.CreateMeasurementReceivedEventArgs(sensorType, registerBlocks);
    }
}
