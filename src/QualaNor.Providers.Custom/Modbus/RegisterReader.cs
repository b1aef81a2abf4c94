/*
 * Reads every register a Modbus configuration maps, batching them into as few requests as it can.
 * Mappings are sorted by register type and address, grouped by type, and merged into contiguous
 * ranges of at most 125 registers. Each range becomes one read, stored as a RegisterBlock that
 * ModbusMeasurementMapper later slices by address.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using NModbus;

namespace QualaNor.Providers.Custom.Modbus;

/// <summary>
/// Registers[0] holds the value at StartAddress; coils and discrete inputs are stored as 0 or 1.
/// </summary>
public sealed class RegisterBlock
{
    public RegisterBlock(ModbusRegisterType registerType, ushort startAddress, ushort[] registers)
    {
        RegisterType = registerType;
        StartAddress = startAddress;
        Registers = registers;
    }

    public ModbusRegisterType RegisterType { get; }

    public ushort StartAddress { get; }

    public ushort[] Registers { get; }
}

public class RegisterReader : IRegisterReader
{
    /// <summary>
    /// The largest span one merged range may cover.
    /// </summary>
    private const ushort MaxRegistersPerRead = 125;

    private readonly ModbusProviderJsonConfiguration configuration;
    private readonly string providerName;

    private static ILogger log => LogHelper.GetLogger<RegisterReader>();

    public RegisterReader(ModbusProviderJsonConfiguration configuration, string providerName)
    {
        this.configuration = configuration;
        this.providerName = providerName;
    }

    public async Task<RegisterBlock[]> ReadRegisters(IModbusMaster master, CancellationToken cancellationToken)
    {
        var registerBlocks = new List<RegisterBlock>();

        foreach (var registerTypeMappings in configuration.RegisterMappings
            .OrderBy(m => m.RegisterType)
            .ThenBy(m => m.RegisterAddress)
            .GroupBy(m => m.RegisterType))
        {
            log.Trace(m => m("Reading register type '{0}' for provider '{1}' with {2} mapping(s).", registerTypeMappings.Key, providerName, registerTypeMappings.Count()));

            // startAddress is inclusive and endAddress exclusive, so endAddress − startAddress is
            // the register count.
            ushort startAddress = 0;
            ushort endAddress = 0;

            var isFirst = true;
            foreach (var registerMapping in registerTypeMappings)
            {
                var mappingEndAddress = (ushort)(registerMapping.RegisterAddress + GetRegisterCount(registerMapping));

                if (isFirst)
                {
                    startAddress = registerMapping.RegisterAddress;
                    endAddress = mappingEndAddress;
                    isFirst = false;
                    continue;
                }

                // A mapping joins the current range when it starts at or before the range's end
                // and the merged span stays within the cap, so adjacent values merge but gaps are
                // never bridged. Example: UInt16 at 10, Float32 at 11 and UInt16 at 20 give the
                // range 10 to 13 after two mappings; 20 > 13, so 10 to 13 is read and 20 to 21
                // starts.
                if (registerMapping.RegisterAddress <= endAddress && mappingEndAddress - startAddress <= MaxRegistersPerRead)
                {
                    if (mappingEndAddress > endAddress)
                    {
                        endAddress = mappingEndAddress;
                    }

                    continue;
                }

                registerBlocks.Add(await ReadRegisterBlock(master, registerTypeMappings.Key, startAddress, endAddress, cancellationToken).ConfigureAwait(false));
                startAddress = registerMapping.RegisterAddress;
                endAddress = mappingEndAddress;
            }

            // Reads the last open range of the group.
            if (!isFirst)
            {
                registerBlocks.Add(await ReadRegisterBlock(master, registerTypeMappings.Key, startAddress, endAddress, cancellationToken).ConfigureAwait(false));
            }
        }

        return registerBlocks.ToArray();
    }

    private async Task<RegisterBlock> ReadRegisterBlock(IModbusMaster master, ModbusRegisterType registerType, ushort startAddress, ushort endAddress, CancellationToken cancellationToken)
    {
        // Cancellation is checked before each request, not during one.
        cancellationToken.ThrowIfCancellationRequested();

        log.Trace(m => m("Reading {0} values from {1} starting at address {2} for provider '{3}'.", endAddress - startAddress, registerType, startAddress, providerName));

        // Holding registers are also the fallback for any other register type; bit reads are
        // widened to 0 or 1 so all blocks share ushort storage.
        var registers = registerType switch
        {
            ModbusRegisterType.Coil => (await master.ReadCoilsAsync(configuration.SlaveAddress, startAddress, (ushort)(endAddress - startAddress)).ConfigureAwait(false)).Select(m => m ? (ushort)1 : (ushort)0).ToArray(),
            ModbusRegisterType.DiscreteInput => (await master.ReadInputsAsync(configuration.SlaveAddress, startAddress, (ushort)(endAddress - startAddress)).ConfigureAwait(false)).Select(m => m ? (ushort)1 : (ushort)0).ToArray(),
            ModbusRegisterType.InputRegister => await master.ReadInputRegistersAsync(configuration.SlaveAddress, startAddress, (ushort)(endAddress - startAddress)).ConfigureAwait(false),
            _ => await master.ReadHoldingRegistersAsync(configuration.SlaveAddress, startAddress, (ushort)(endAddress - startAddress)).ConfigureAwait(false),
        };

        return new RegisterBlock(registerType, startAddress, registers);
    }

    /// <summary>
    /// Must agree with the register count in ModbusMeasurementMapper, or the mapper won't find the
    /// values inside the blocks that were read.
    /// </summary>
    private ushort GetRegisterCount(ModbusRegisterMapping registerMapping)
    {
        return registerMapping.DataType switch
        {
            ModbusDataType.Int32 => 2,
            ModbusDataType.UInt32 => 2,
            ModbusDataType.Float32 => 2,
            _ => 1,
        };
    }
}
