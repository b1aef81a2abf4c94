/*
 * Parses a combined response as three consecutive blocks read from one reader: assignment, then
 * measurements, then thresholds.
 */
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000AssignmentMeasurementsThresholdsResponseData : IDmc2000ResponseData
{
    public Dmc2000AssignmentData Assignment { get; set; } = null!;
    public Dmc2000MeasurementsData Measurements { get; set; } = null!;
    public Dmc2000ThresholdsData Thresholds { get; set; } = null!;

    public void Deserialize(StringReader data)
    {
        // Each block consumes its own characters from the shared reader, so this order must match
        // the wire layout; reordering would misalign every later field.
        Assignment = new Dmc2000AssignmentData();
        Assignment.Deserialize(data);

        Measurements = new Dmc2000MeasurementsData();
        Measurements.Deserialize(data);

        Thresholds = new Dmc2000ThresholdsData();
        Thresholds.Deserialize(data);
    }
}
