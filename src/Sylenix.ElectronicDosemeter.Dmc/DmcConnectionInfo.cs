/*
 * Stores a DMC dosemeter's reader id, serial number, sensor type and model as read-only values
 * fixed at construction.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Dmc;

namespace Sylenix.ElectronicDosemeter.Dmc;

public class DmcConnectionInfo(Guid readerId, SensorType sensorType, string serialNo, DmcModel dmcModel)
    : IDosemeterConnectionInfo
{
    public Guid ReaderId { get; } = readerId;

    public string SerialNo { get; } = serialNo;

    public SensorType SensorType { get; } = sensorType;

    public DosemeterMake Make => DosemeterMake.DMC;

    public DmcModel DmcModel { get; } = dmcModel;

    /// <summary>
    /// Joins the fixed make and the model's display text with one space.
    /// </summary>
    public string DeviceType => $"{Make} {DmcModel.ToDisplayString()}";
}
