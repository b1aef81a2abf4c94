/*
 * Provider settings parsed from the definition's Json; values the JSON leaves out fall back to
 * Tcp, slave address 1 and no mappings.
 */
using System.Collections.Generic;

namespace QualaNor.Providers.Custom.Modbus;

public class ModbusProviderJsonConfiguration
{
    public ModbusProtocol Protocol { get; set; }

    public byte SlaveAddress { get; set; } = 1;

    public ICollection<ModbusRegisterMapping> RegisterMappings { get; set; } = new List<ModbusRegisterMapping>();
}
