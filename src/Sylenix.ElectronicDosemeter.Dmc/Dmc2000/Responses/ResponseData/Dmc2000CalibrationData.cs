/*
 * Reads two 54-byte calibration blocks, external then internal, through ReadBcdBytes, and exposes
 * each block as an uppercase hex string.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000CalibrationData : IDmc2000ResponseData
{
    public byte[] ExternalCalibration { get; set; } = new byte[54];
    public byte[] InternalCalibration { get; set; } = new byte[54];

    public void Deserialize(StringReader data)
    {
        ExternalCalibration = data.ReadBcdBytes(54);
        InternalCalibration = data.ReadBcdBytes(54);
    }

    /// <summary>
    /// BitConverter.ToString gives "12-AB" for {0x12, 0xAB}; removing the dashes yields "12AB", two
    /// characters per byte.
    /// </summary>
    public string ExternalCalibrationHex => BitConverter.ToString(ExternalCalibration).Replace("-", "");
    public string InternalCalibrationHex => BitConverter.ToString(InternalCalibration).Replace("-", "");
}
