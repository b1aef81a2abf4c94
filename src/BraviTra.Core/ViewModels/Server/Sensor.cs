/*
 * Asset subtype for sensors with colour, idle timeout and calibration due date. It exposes its
 * asset type as a sensor type and keeps the static list of every supported sensor type, which
 * other models search by ID. Change notifications for the alias properties are relayed from the
 * underlying asset-type properties.
 */
using System.Runtime.CompilerServices;
using Sylenix.CS.Universal.Models;
using Newtonsoft.Json;
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Ams4;
using QualaNor.SensorTypes.Arm1000;
using QualaNor.SensorTypes.Dmc;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Neutron;
using QualaNor.SensorTypes.RadEye;
using QualaNor.SensorTypes.RadFlash;
using QualaNor.SensorTypes.Wam500;
using QualaNor.SensorTypes.Rpc1000;

namespace BraviTra.Core.ViewModels.Server;

[JsonDerivedTypeContract("QualaNor.Core.DbModels.Sensor, QualaNor.Core")]
public class Sensor : Asset
{
    /// <summary>
    /// Each registration can supply several sensor types, so SelectMany flattens them in
    /// registration order. Lookups elsewhere use FirstOrDefault by ID, so the first entry wins if
    /// two share an ID, and an unknown ID gives null.
    /// </summary>
    public static readonly IReadOnlyCollection<SensorType> SUPPORTED_SENSOR_TYPES = new SensorTypeRegistration[]
        {
            new EpdSensorType(),
            new NeutronEpdSensorType(),
            new RadEyeSensorType(),
            new RadFlashSensorType(),
            new DmcSensorType(),
            new Ams4SensorType(),
            new Rpc1000SensorType(),
            new Arm1000SensorType(),
            new Wam500SensorType()
        }.SelectMany(m => m.SensorTypes).ToArray();

    private SimpleColor color;
    private TimeSpan idleTimeout;
    private DateTime? calibrationDueDate;

    /// <summary>
    /// Null when AssetType is unset or is not a SensorType.
    /// </summary>
    [JsonIgnore]
    public SensorType SensorType => AssetType as SensorType;
    /// <summary>
    /// Alias with no field of its own, so a write goes through AssetTypeId and its notification.
    /// </summary>
    public Guid SensorTypeId { get => AssetTypeId; set => AssetTypeId = value; }
    public SimpleColor Color { get => color; set => SetProperty(ref color, value); }
    public TimeSpan IdleTimeout { get => idleTimeout; set => SetProperty(ref idleTimeout, value); }
    public DateTime? CalibrationDueDate { get => calibrationDueDate; set => SetProperty(ref calibrationDueDate, value); }

    /// <summary>
    /// The nested call for SensorTypeId re-enters this override but matches neither name, so the
    /// relay stops after one step.
    /// </summary>
    protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
    {
        base.SendPropertyChanged(propertyName);

        if (propertyName == nameof(AssetTypeId))
        {
            SendPropertyChanged(nameof(SensorTypeId));
        }

        if (propertyName == nameof(AssetType))
        {
            SendPropertyChanged(nameof(SensorType));
        }
    }
}
