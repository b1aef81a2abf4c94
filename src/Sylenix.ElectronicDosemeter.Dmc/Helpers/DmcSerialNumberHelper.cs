/*
 * Derives the protocol generation and the device model from a serial number string.
 */
using System;
using Sylenix.ElectronicDosemeter.Dmc.Responses;
using QualaNor.SensorTypes.Dmc;

namespace Sylenix.ElectronicDosemeter.Dmc.Helpers;

public static class DmcSerialNumberHelper
{
    /// <summary>
    /// A non-empty serial starting with "01" is G3, any other non-empty serial is G2, and a null or
    /// empty serial gives None.
    /// </summary>
    public static ProtocolType GetProtocolType(string serialNumber)
    {
        return serialNumber switch
        {
            not null when !string.IsNullOrEmpty(serialNumber) && serialNumber.StartsWith("01") =>
                ProtocolType.G3,
            not null when !string.IsNullOrEmpty(serialNumber) =>
                ProtocolType.G2,
            _ =>
                ProtocolType.None
        };
    }

    public static DmcModel GetDmcModel(string serialNumber)
    {
        // The last six characters are read as hex, so a serial ending in 100000 gives 1048576 and
        // DMC_5205_2. A null serial or one shorter than six characters gives 0, which matches no
        // range and returns Unknown. Non-hex characters among those six make int.Parse throw.
        var s = serialNumber?.Length >= 6 ? serialNumber[^6..] : "0";
        int dmcId = int.Parse(s, System.Globalization.NumberStyles.HexNumber);
        // Arms are tried from top to bottom and the first range that contains the id wins. Ids
        // below 65536, in the gaps between ranges, or above 14680063 return Unknown. Several
        // models, such as DMC_6431_2, own more than one range.
        return dmcId switch
        {
            >= 1048576 and <= 1078425 => DmcModel.DMC_5205_2,
            >= 1078528 and <= 1153433 => DmcModel.DMC_5202,
            >= 1179648 and <= 1587609 => DmcModel.DMC_6431_2,
            >= 1589248 and <= 1599897 => DmcModel.DMC_5200_2,
            >= 1601536 and <= 2185625 => DmcModel.DMC_6431_2,
            >= 2187264 and <= 2193817 => DmcModel.DMC_5200_2,
            >= 2195456 and <= 2398617 => DmcModel.DMC_6431_2,
            >= 2424832 and <= 2726297 => DmcModel.DMC_5205_1,
            >= 3145728 and <= 3147008 => DmcModel.DMC_6553,
            >= 3147009 and <= 3447193 => DmcModel.DMC_6555_2,
            >= 3473408 and <= 3774873 => DmcModel.DMC_6431_1_3,
            >= 4194304 and <= 4195584 => DmcModel.DMC_6637_1,
            >= 4195585 and <= 4757913 => DmcModel.DMC_6555_2,
            >= 4784128 and <= 4823449 => DmcModel.DMC_5200_2,
            >= 5373952 and <= 5872025 => DmcModel.DMC_6555_2,
            >= 6320128 and <= 6326681 => DmcModel.DMC_6431_2,
            >= 6330624 and <= 6562153 => DmcModel.DMC_5202,
            >= 6562160 and <= 6575460 => DmcModel.DMC_5205_2,
            >= 6575461 and <= 6592921 => DmcModel.DMC_5202,
            >= 6619136 and <= 6920601 => DmcModel.DMC_6431_2,
            >= 7360512 and <= 7969161 => DmcModel.DMC_6555_2,
            >= 7969168 and <= 7969173 => DmcModel.DMC_6637_2,
            >= 7969174 and <= 7969177 => DmcModel.DMC_6430_2,
            >= 8388608 and <= 8391065 => DmcModel.DMC_6431_2,
            >= 8392704 and <= 8427929 => DmcModel.DMC_5205_2,
            >= 8454144 and <= 8493465 => DmcModel.DMC_5200_2,
            >= 8519680 and <= 8530329 => DmcModel.DMC_6431_2,
            >= 8531968 and <= 8559001 => DmcModel.DMC_6555_2,
            >= 8585216 and <= 9017753 => DmcModel.DMC_6431_2,
            >= 9437184 and <= 12582911 => DmcModel.DMC_6430_1,
            >= 12582912 and <= 13631487 => DmcModel.DMC_6555_2,
            >= 13631488 and <= 14680063 => DmcModel.DMC_5202,
            >= 65536 and <= 629145 => DmcModel.DMC_6431_2,
            _ => DmcModel.Unknown,
        };
    }
}
