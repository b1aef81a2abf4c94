/*
 * Defines the JSON shape of one register mapping and its enums, which the string enum converter
 * writes as names, not numbers.
 */
using System.Text.Json.Serialization;

namespace QualaNor.Providers.Custom;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ModbusRegisterType
{
    HoldingRegister,
    InputRegister,
    Coil,
    DiscreteInput,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ModbusDataType
{
    Boolean,
    Int16,
    UInt16,
    Int32,
    UInt32,
    Float32,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ModbusByteOrder
{
    BigEndian,
    LittleEndian,
}

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ModbusProtocol
{
    Tcp,
    Rtu,
    Ascii,
}

public class ModbusRegisterMapping
{
    public ushort RegisterAddress { get; set; }

    public ModbusRegisterType RegisterType { get; set; }

    /// <summary>
    /// Defaults: UInt16, reading one register, with Scale 1 and Offset 0, so the raw value passes
    /// through unchanged.
    /// </summary>
    public ModbusDataType DataType { get; set; } = ModbusDataType.UInt16;

    public ModbusWordOrder WordOrder { get; set; }

    public ModbusByteOrder ByteOrder { get; set; }

    /// <summary>
    /// Only read for Boolean mappings, where it selects one bit of the first register.
    /// </summary>
    public byte? BitIndex { get; set; }

    public double Scale { get; set; } = 1;

    public double Offset { get; set; }

    public string MeasurementPropertyName { get; set; } = null!;
}
