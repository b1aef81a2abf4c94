/*
 * Turns the raw register blocks from one poll into an instance of the sensor type's measurement
 * class. For each configured mapping it locates the covering block, slices the one or two
 * registers the data type needs, decodes them with the mapping's word and byte order, applies
 * Scale and Offset, and writes the result to the named property by reflection. Mappings named
 * SerialNo or SerialNumber feed the event's serial number instead of a property.
 */
using System;
using System.Linq;
using System.Reflection;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.Observable.Models;
using QualaNor.Providers.Custom.Resources;
using QualaNor.SensorTypes;

namespace QualaNor.Providers.Custom.Modbus;

public class ModbusMeasurementMapper
{
    private readonly ModbusProviderJsonConfiguration configuration;
    private readonly string providerName;

    private static ILogger log => LogHelper.GetLogger<ModbusMeasurementMapper>();

    public ModbusMeasurementMapper(ModbusProviderJsonConfiguration configuration, string providerName)
    {
        this.configuration = configuration;
        this.providerName = providerName;
    }

    public MeasurementReceivedEventArgs CreateMeasurementReceivedEventArgs(SensorType sensorType, RegisterBlock[] registerBlocks)
    {
        // Activator needs a parameterless constructor; a type that isn't a Measurement makes the
        // cast null, and this throws.
        var measurement = Activator.CreateInstance(sensorType.MeasurementType) as Measurement
            ?? throw new InvalidOperationException(string.Format(LocalizedText.ModbusMeasurementMapper_UnableToCreateMeasurementForSensorType, sensorType.Name));

        string? serialNumber = null;

        // One UTC timestamp per poll, taken before any values are decoded.
        measurement.Timestamp = DateTime.UtcNow;

        foreach (var registerMapping in configuration.RegisterMappings)
        {
            var value = ReadValue(registerBlocks, registerMapping);

            // Matched case-insensitively; the value is turned into a string and never written to a
            // property, so the measurement class needs no such property.
            if (string.Equals(registerMapping.MeasurementPropertyName, "SerialNo", StringComparison.OrdinalIgnoreCase)
                || string.Equals(registerMapping.MeasurementPropertyName, "SerialNumber", StringComparison.OrdinalIgnoreCase))
            {
                serialNumber = value?.ToString();
                continue;
            }

            // This lookup is case-sensitive, so the name in the JSON must match the property name
            // exactly.
            var property = measurement.GetType().GetProperty(registerMapping.MeasurementPropertyName);

            if (property is null)
            {
                throw new InvalidOperationException(string.Format(LocalizedText.ModbusMeasurementMapper_UnableToFindMeasurementProperty, registerMapping.MeasurementPropertyName, measurement.GetType().FullName));
            }

            if (!property.CanWrite)
            {
                throw new InvalidOperationException(string.Format(LocalizedText.ModbusMeasurementMapper_MeasurementPropertyCannotBeWrittenTo, registerMapping.MeasurementPropertyName, measurement.GetType().FullName));
            }

            property.SetValue(measurement, ConvertValue(value, registerMapping, property.PropertyType));
        }

        // Always one measurement per event; the serial number stays null when no serial mapping
        // exists.
        return new MeasurementReceivedEventArgs(serialNumber, sensorType, new[] { measurement });
    }

    public object? ReadValue(RegisterBlock[] registerBlocks, ModbusRegisterMapping registerMapping)
    {
        // Picks the first block of the same register type that holds every register of the value.
        // Example: a block starting at 100 with 10 registers covers 100 to 109; a Float32 at 108
        // needs 108+2=110 ≤ 110 and fits, while one at 109 fits no block and throws.
        var registerBlock = registerBlocks.FirstOrDefault(m => m.RegisterType == registerMapping.RegisterType
            && registerMapping.RegisterAddress >= m.StartAddress
            && registerMapping.RegisterAddress + GetRegisterCount(registerMapping) <= m.StartAddress + m.Registers.Length)
            ?? throw new InvalidOperationException(string.Format(LocalizedText.ModbusMeasurementMapper_UnableToFindRegisterBlockForRegister, registerMapping.RegisterAddress));

        var registerIndex = registerMapping.RegisterAddress - registerBlock.StartAddress;
        var registers = registerBlock.Registers.Skip(registerIndex).Take(GetRegisterCount(registerMapping)).ToArray();

        log.Trace(m => m("Mapping register address {0} ({1}) to measurement property '{2}' for provider '{3}'.", registerMapping.RegisterAddress, registerMapping.RegisterType, registerMapping.MeasurementPropertyName, providerName));

        // Bit test: BitIndex 3 on register 0x000C checks 12 & 8 = 8, giving true. Without a
        // BitIndex, any nonzero register, including a coil's 1, is true.
        if (registerMapping.DataType == ModbusDataType.Boolean && registerMapping.BitIndex is not null)
        {
            return (registers[0] & (1 << registerMapping.BitIndex.Value)) == 1 << registerMapping.BitIndex.Value;
        }

        return registerMapping.DataType == ModbusDataType.Boolean
            ? registers[0] != 0
            : DecodeRegisters(registers, registerMapping);
    }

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

    private object ConvertValue(object? value, ModbusRegisterMapping registerMapping, Type propertyType)
    {
        // Nullable properties such as int? convert to their underlying type.
        var targetType = Nullable.GetUnderlyingType(propertyType) ?? propertyType;

        // Booleans skip Scale and Offset.
        if (value is bool)
        {
            return Convert.ChangeType(value, targetType);
        }

        // Example: raw 250 with Scale 0.1 and Offset -5 gives 250 × 0.1 − 5 = 20, which is then
        // converted to the property's type.
        var converted = Convert.ToDouble(value) * registerMapping.Scale + registerMapping.Offset;

        if (targetType == typeof(decimal))
        {
            return Convert.ToDecimal(converted);
        }

        return Convert.ChangeType(converted, targetType);
    }

    private object DecodeRegisters(ushort[] registers, ModbusRegisterMapping registerMapping)
    {
        // LowHigh means the low word comes first, so reversing restores high-then-low order;
        // LittleEndian swaps the bytes inside each word, so 0x1234 becomes 0x3412.
        var orderedRegisters = registerMapping.WordOrder == ModbusWordOrder.LowHigh ? registers.Reverse().ToArray() : registers;
        var byteOrderedRegisters = registerMapping.ByteOrder == ModbusByteOrder.LittleEndian
            ? orderedRegisters.Select(m => (ushort)(((m & 0xFF) << 8) | ((m & 0xFF00) >> 8))).ToArray()
            : orderedRegisters;

        // Two-word types treat the first word as high: [0x0001, 0x0002] becomes 0x00010002 =
        // 65538, and Float32 reads those same 32 bits as an IEEE single.
        return registerMapping.DataType switch
        {
            ModbusDataType.Int16 => (object)unchecked((short)byteOrderedRegisters[0]),
            ModbusDataType.UInt16 => byteOrderedRegisters[0],
            ModbusDataType.Int32 => unchecked((int)(((uint)byteOrderedRegisters[0] << 16) | byteOrderedRegisters[1])),
            ModbusDataType.UInt32 => ((uint)byteOrderedRegisters[0] << 16) | byteOrderedRegisters[1],
            ModbusDataType.Float32 => BitConverter.Int32BitsToSingle(unchecked((int)(((uint)byteOrderedRegisters[0] << 16) | byteOrderedRegisters[1]))),
            _ => throw new NotSupportedException(string.Format(LocalizedText.ModbusMeasurementMapper_ModbusDataTypeIsNotSupported, registerMapping.DataType)),
        };
    }
}
