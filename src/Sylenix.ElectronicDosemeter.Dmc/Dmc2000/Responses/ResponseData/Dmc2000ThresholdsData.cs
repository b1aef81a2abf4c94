/*
 * Converts a thresholds record. Deserialize reads four 32-bit values, stores each divided by ten,
 * then reads an hours/minutes limit as two BCD bytes; Serialize multiplies the four values by ten
 * and writes the same layout.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000ThresholdsData : IDmc2000ResponseData, IDmc2000RequestData
{
    public uint PrimaryDoseThreshold { get; set; }
    public uint PrimaryDoseWarning { get; set; }
    public uint PrimaryRateThreshold { get; set; }
    public uint PrimaryRateWarning { get; set; }
    public TimeSpan TimeThreshold { get; set; }
    public uint SecondaryDoseThreshold { get; set; }
    public uint SecondaryDoseWarning { get; set; }
    public uint SecondaryRateThreshold { get; set; }
    public uint SecondaryRateWarning { get; set; }

    public void Deserialize(StringReader data)
    {
        // Integer division truncates, so a wire value of 1234 becomes 123 and is written back as
        // 1230.
        PrimaryDoseThreshold = data.ReadUInt32() / 10;
        PrimaryDoseWarning = data.ReadUInt32() / 10;
        PrimaryRateThreshold = data.ReadUInt32() / 10;
        PrimaryRateWarning = data.ReadUInt32() / 10;

        var hours = data.ReadBcdByte();
        var minutes = data.ReadBcdByte();
        TimeThreshold = new TimeSpan(hours, minutes, 0);
    }

    public void Serialize(StringWriter data)
    {
        data.WriteUInt32(PrimaryDoseThreshold * 10);
        data.WriteUInt32(PrimaryDoseWarning * 10);
        data.WriteUInt32(PrimaryRateThreshold * 10);
        data.WriteUInt32(PrimaryRateWarning * 10);

        // TotalHours is clamped to 0–99 and truncated, so 150 hours writes 99 and 1.5 hours writes
        // 1; the minutes byte comes from the Minutes component, for example 30 for 1:30.
        int hours = (int)Math.Min(Math.Max(TimeThreshold.TotalHours, 0), 99);
        data.WriteBcdByte((byte)hours);
        data.WriteBcdByte((byte)TimeThreshold.Minutes);
    }
}
