using Sylenix.CS.Universal;
using Microsoft.Extensions.Logging;
using NModbus;
using NModbus.Data;
using NModbus.Logging;
using System;
using System.Buffers;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Providers.Custom.Modbus;

/// <summary>
/// Contract for modules that can read a set of Modbus registers
/// </summary>
public interface IRegisterReader
{
    /// <summary>
    /// Reads registers for this block
    /// </summary>
    /// <param name="master">Modbus master</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Array of read values</returns>
    Task<RegisterBlock[]> ReadRegisters(
        IModbusMaster master,
        CancellationToken cancellationToken);
}
