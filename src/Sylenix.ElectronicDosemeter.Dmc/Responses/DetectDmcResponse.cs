using Sylenix.ElectronicDosemeter.Dmc.Helpers;
using QualaNor.SensorTypes.Dmc;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses;

/// <summary>
/// Represents the response received when detecting a DMC device.
/// </summary>
internal class DetectDmcResponse : DmcResponse
{
    /// <summary>
    /// Gets the <see cref="ProtocolType"/> of the detected DMC device.
    /// </summary>
    public ProtocolType ProtocolType => DmcSerialNumberHelper.GetProtocolType(SerialNumber);

    /// <summary>
    /// Gets a value indicating the <see cref="DmcModel"/> for the detected DMC device.
    /// </summary>
    public DmcModel DmcModel => DmcSerialNumberHelper.GetDmcModel(SerialNumber);
}
