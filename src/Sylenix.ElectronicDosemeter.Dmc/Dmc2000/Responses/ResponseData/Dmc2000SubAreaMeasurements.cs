/*
 * Parses 11 fixed-size sub-area records into a list indexed 0 to 10, each with a dose and an
 * elapsed time. It also looks up an area by index and reports the total dose and the longest
 * elapsed time across all areas.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;
using System.Text;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

public class Dmc2000SubAreaMeasurement
{
    public decimal Dose { get; set; }

    public TimeSpan ElapsedTime { get; set; }

    public int AreaIndex { get; set; }
}

class Dmc2000SubAreaMeasurementsData : IDmc2000ResponseData
{
    public List<Dmc2000SubAreaMeasurement> SubAreas { get; set; } = [];

    public void Deserialize(StringReader data)
    {
        // Clearing first means a repeated Deserialize replaces the list instead of appending to
        // it.
        SubAreas.Clear();
        for (int i = 0; i < 11; i++)
        {
            var sub  = new Dmc2000SubAreaMeasurement { AreaIndex = i };

            var digits = Encoding.ASCII.GetString(data.ReadBcdBytes(7));
            // If the digits do not parse, Dose keeps its default of 0, and the loop still consumes
            // the rest of the record.
            if (decimal.TryParse(digits, out var val))
            {
                sub.Dose = val;
            }

            _ = data.ReadBcdByte(); // Unit Type

            // Each record is 7 dose bytes followed by 7 single bytes, and only minutes and seconds
            // are kept from those; TimeSpan carries overflow, so 5 minutes and 75 seconds become
            // 6:15.
            var minutes = data.ReadBcdByte();
            _ = data.ReadBcdByte(); // UDS Low

            var seconds = data.ReadBcdByte();
            _ = data.ReadBcdByte(); // UDS High

            var frames = data.ReadBcdByte();
            _ = data.ReadBcdByte(); // Status

            // The minutes and seconds BCD values go into TimeSpan; frames are not included.
            sub.ElapsedTime = new TimeSpan(0, minutes, seconds);
            SubAreas.Add(sub);
        }
    }
    public Dmc2000SubAreaMeasurement? GetSubArea(int areaIndex)
    {
        return SubAreas.Find(s => s.AreaIndex == areaIndex);
    }

    public decimal TotalDose => SubAreas.Sum(s => s.Dose);
    /// <summary>
    /// Enumerable.Max throws InvalidOperationException while SubAreas is empty, which is the case
    /// before the first Deserialize.
    /// </summary>
    public TimeSpan MaxElapsedTime => SubAreas.Max(s => s.ElapsedTime);
}
