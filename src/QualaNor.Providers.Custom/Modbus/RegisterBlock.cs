using System.Runtime;
using System.Runtime.CompilerServices;

namespace QualaNor.Providers.Custom.Modbus;

/// <summary>
/// Holds registers read in a single Modbus read operation or multi-block raw data
/// </summary>
public class RegisterBlock
{
    /// <summary>
    /// Starting address of this block.
    ///   -1 means block is holding raw binary
    /// </summary>
    public int Address { get; init; }

    /// <summary>
    /// Modbus registers, x2 if block is holding raw binary
    /// </summary>
    public required byte[] Data { get; init; }
 
 }
