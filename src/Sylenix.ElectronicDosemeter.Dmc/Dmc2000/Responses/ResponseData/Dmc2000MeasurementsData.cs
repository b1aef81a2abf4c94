/*
 * Reads and writes a measurement record: five status bytes inherited from Dmc2000StatusData, then
 * dose, rate and elapsed-time fields. Deserialize consumes the whole record, including the
 * secondary dose and rate, while Serialize writes the status bytes, primary dose, a placeholder
 * character, primary rate and elapsed time.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000MeasurementsData : Dmc2000StatusData, IDmc2000ResponseData, IDmc2000RequestData {

    public decimal PrimaryDose { get; set; }
    public uint PrimaryRate { get; set; }
    public TimeSpan ElapsedTime { get; set; }
    public decimal SecondaryDose { get; set; }
    public uint SecondaryRate { get; set; }

    public void Deserialize(StringReader data)
    {
        // The five status bytes must be read in this order, because each ReadEnumByte advances the
        // shared reader.
        PrimaryAlarmsAndOperationalStatus = data.ReadEnumByte<Dmc2000PrimaryAlarmsAndOperationalStatus>();
        AssignmentAndOperatingMode = data.ReadEnumByte<Dmc2000AssignmentAndOperatingMode>();
        SecondaryAlarmsAndCalibrationStatus = data.ReadEnumByte<Dmc2000SecondaryAlarmsAndCalibrationStatus>();
        SystemFaultsAndTransmissionSettings = data.ReadEnumByte<Dmc2000SystemFaultsAndTransmissionSettings>();
        DetectorConfiguration = data.ReadEnumByte<Dmc2000DetectorConfiguration>();

        PrimaryDose = data.ReadNumber(7);
        // One character follows each 7-digit dose and is consumed without being stored, so the
        // rate read starts at the right position.
        var _ = (char)data.Read(); // decimal point

        PrimaryRate = data.ReadUInt32();
        ElapsedTime = data.ReadDmc2000TimeSpan();

        SecondaryDose = data.ReadNumber(7);
        _ = (char)data.Read(); // decimal point

        SecondaryRate = data.ReadUInt32();
    }

    public void Serialize(StringWriter data)
    {
        data.WriteEnumByte(PrimaryAlarmsAndOperationalStatus);
        data.WriteEnumByte(AssignmentAndOperatingMode);
        data.WriteEnumByte(SecondaryAlarmsAndCalibrationStatus);
        data.WriteEnumByte(SystemFaultsAndTransmissionSettings);
        data.WriteEnumByte(DetectorConfiguration);

        data.WriteNumber(PrimaryDose, 7);
        // A literal '0' fills the position of that skipped character, which keeps the field
        // positions aligned with what Deserialize expects.
        data.Write('0'); //decimal point

        data.WriteUInt32(PrimaryRate);
        data.WriteDmc2000TimeSpan(ElapsedTime);
    }
}
