/*
 * Reads one 100-byte calibration block through ReadBcdBytes; CalibrationDataHex renders it as
 * dashless uppercase hex, so {0x0F, 0xA0} becomes "0FA0".
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000InternalCalibrationData : IDmc2000ResponseData
{
    public byte[] CalibrationData { get; set; } = new byte[100];

    public void Deserialize(StringReader data)
    {
        CalibrationData = data.ReadBcdBytes(100);
    }

    public string CalibrationDataHex => BitConverter.ToString(CalibrationData).Replace("-", "");
}
