/*
 * Holds the five status enums for measurement records. It has no parsing logic of its own;
 * Dmc2000MeasurementsData reads and writes these properties in declaration order.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000StatusData
{
    public Dmc2000PrimaryAlarmsAndOperationalStatus PrimaryAlarmsAndOperationalStatus { get; set; }
    public Dmc2000AssignmentAndOperatingMode AssignmentAndOperatingMode { get; set; }
    public Dmc2000SecondaryAlarmsAndCalibrationStatus SecondaryAlarmsAndCalibrationStatus { get; set; }
    public Dmc2000SystemFaultsAndTransmissionSettings SystemFaultsAndTransmissionSettings { get; set; }
    public Dmc2000DetectorConfiguration DetectorConfiguration { get; set; }
}
