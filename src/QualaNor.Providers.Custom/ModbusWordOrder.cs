using System.Text.Json.Serialization;

namespace QualaNor.Providers.Custom;


/// <summary>
/// Word order for reconstructing multi-word values (e.g. 32-bit or 64-bit integers and floats).
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ModbusWordOrder
{
    /// <summary>High word first (big-endian word order, default in Modbus).</summary>
    HighLow,

    /// <summary>Low word first (little-endian word order).</summary>
    LowHigh
}
