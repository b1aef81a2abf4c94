/*
 * Holds which sensor type a display uses and up to four measurand display configs, and exposes
 * derived views of them for binding. Only SensorTypeId and the four MeasurandDisplayConfig objects
 * are serialized. Every other public property is JsonIgnore and computed from those five. The
 * Measurement and DisplayMode setters write through the config objects, so those objects must
 * exist first; the read converter makes sure of this after deserialization. SendPropertyChanged
 * passes a change of a stored property on to the derived properties that depend on it.
 */
using System.Runtime.CompilerServices;
using Sylenix;
using Sylenix.CS.Models;
using Newtonsoft.Json;
using BraviTra.Core.Json;
using BraviTra.Core.ViewModels.Server;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Client.Shared.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Classes;

namespace BraviTra.Core.Models.Settings;

/// <summary>
/// Reading goes through DisplayPropertyConfigConverter, which fills in null configs. Writing uses
/// default serialization, since that converter's CanWrite is false.
/// </summary>
[JsonConverter(typeof(DisplayPropertyConfigConverter))]
public class DisplayPropertyConfig : NotifyPropertyChanged, IDisplayPropertyConfig
{
    /// <summary>
    /// A copy that shares nothing with this one, made by a JSON round trip with the settings
    /// serializer, so it can be edited and thrown away.
    /// </summary>
    public DisplayPropertyConfig JsonCopy() =>
        JsonConvert.DeserializeObject<DisplayPropertyConfig>(JsonConvert.SerializeObject(this, Abstract.StoredSettings.JSON_SERIALIZER_SETTINGS), Abstract.StoredSettings.JSON_SERIALIZER_SETTINGS);

    #region Static fields

    /// <summary>
    /// Built once when the type is initialized: the displayable measurements of each supported
    /// sensor type, keyed by that type's ID. Duplicate IDs would make ToDictionary throw at that
    /// point.
    /// </summary>
    private static readonly IReadOnlyDictionary<Guid, IReadOnlyCollection<MeasurementPropertyInfo>>
        AVAILABLE_MEASUREMENTS_CACHE =
            Sensor.SUPPORTED_SENSOR_TYPES.ToDictionary(m => m.ID, m => (IReadOnlyCollection<MeasurementPropertyInfo>)m.GetDisplayableMeasurements().ToArray());

    public static readonly KeyValuePair<string, MeasurandDisplayMode>[] MEASURAND_DISPLAY_MODE_OPTIONS =
    [
        new(MeasurandDisplayMode.Normal.ToDisplayString(), MeasurandDisplayMode.Normal),
        new(MeasurandDisplayMode.AlternateMeasurements.ToDisplayString(), MeasurandDisplayMode.AlternateMeasurements)
    ];

    #endregion

    #region Backing fields

    private Guid sensorTypeId;
    private MeasurandDisplayConfig primaryMeasurandDisplayConfig;
    private MeasurandDisplayConfig secondaryMeasurandDisplayConfig;
    private MeasurandDisplayConfig tertiaryMeasurandDisplayConfig;
    private MeasurandDisplayConfig quaternaryMeasurandDisplayConfig;

    #endregion

    #region SensorType

    /// <summary>
    /// An ID with no cache entry yields an empty collection rather than null.
    /// </summary>
    [JsonIgnore]
    public IReadOnlyCollection<MeasurementPropertyInfo> AvailableMeasurements =>
        AVAILABLE_MEASUREMENTS_CACHE.TryGetValue(SensorTypeId, out var result)
            ? result
            : Array.Empty<MeasurementPropertyInfo>();

    /// <summary>
    /// Puts a null entry first so a picker can offer no selection. For example, three measurements
    /// give four entries.
    /// </summary>
    [JsonIgnore]
    public IReadOnlyCollection<MeasurementPropertyInfo> AvailableMeasurementsWithNull =>
        AvailableMeasurements.Prepend(null!).ToArray();

    [JsonIgnore]
    public SensorType? SensorType
    {
        get => Sensor.SUPPORTED_SENSOR_TYPES.FirstOrDefault(m => m.ID == SensorTypeId);
        // The setter stores only the ID and dereferences value, so null must not be passed.
        set => SensorTypeId = value!.ID;
    }

    public Guid SensorTypeId
    {
        get => sensorTypeId;
        set => SetProperty(ref sensorTypeId, value);
    }

    public MeasurandDisplayConfig? PrimaryMeasurandDisplayConfig
    {
        get => primaryMeasurandDisplayConfig;
        set => SetProperty(ref primaryMeasurandDisplayConfig, value);
    }

    [JsonIgnore]
    public MeasurementPropertyInfo? PrimaryMeasurement
    {
        // Resolved by matching Name against the config's PropertyName each time it is read. No
        // match gives null.
        get => AvailableMeasurements.FirstOrDefault(m =>
            m.Name == PrimaryMeasurandDisplayConfig?.PropertyName);
        set
        {
            // Unlike the other three slots, the primary one cannot be cleared; the other setters
            // accept null and set PropertyName to null.
            if (value == null) throw new ArgumentNullException(nameof(PrimaryMeasurement), "The PrimaryMeasurement cannot be null");
            // Assumes the config object exists, which holds after reading through the converter.
            PrimaryMeasurandDisplayConfig!.PropertyName = value.Name;
        }
    }

    [JsonIgnore]
    public KeyValuePair<string, MeasurandDisplayMode> SelectedPrimaryDisplayMode
    {
        // When no option matches, FirstOrDefault returns the default pair, whose key is null.
        get =>
            MEASURAND_DISPLAY_MODE_OPTIONS.FirstOrDefault(m =>
                m.Value == PrimaryMeasurandDisplayConfig?.DisplayMode);
        set => PrimaryMeasurandDisplayConfig!.DisplayMode = value.Value;
    }

    public MeasurandDisplayConfig? SecondaryMeasurandDisplayConfig
    {
        get => secondaryMeasurandDisplayConfig;
        set => SetProperty(ref secondaryMeasurandDisplayConfig, value);
    }

    [JsonIgnore]
    public MeasurementPropertyInfo? SecondaryMeasurement
    {
        get => AvailableMeasurements.FirstOrDefault(m =>
            m.Name == SecondaryMeasurandDisplayConfig?.PropertyName);
        set => SecondaryMeasurandDisplayConfig!.PropertyName = value?.Name;
    }

    [JsonIgnore]
    public KeyValuePair<string, MeasurandDisplayMode> SelectedSecondaryDisplayMode
    {
        get =>
            MEASURAND_DISPLAY_MODE_OPTIONS.FirstOrDefault(m =>
                m.Value == SecondaryMeasurandDisplayConfig?.DisplayMode);
        set => SecondaryMeasurandDisplayConfig!.DisplayMode = value.Value;
    }

    public MeasurandDisplayConfig? TertiaryMeasurandDisplayConfig
    {
        get => tertiaryMeasurandDisplayConfig;
        set => SetProperty(ref tertiaryMeasurandDisplayConfig, value);
    }

    [JsonIgnore]
    public MeasurementPropertyInfo? TertiaryMeasurement
    {
        get => AvailableMeasurements.FirstOrDefault(m =>
            m.Name == TertiaryMeasurandDisplayConfig?.PropertyName);
        set => TertiaryMeasurandDisplayConfig!.PropertyName = value?.Name;
    }

    [JsonIgnore]
    public KeyValuePair<string, MeasurandDisplayMode> SelectedTertiaryDisplayMode
    {
        get =>
            MEASURAND_DISPLAY_MODE_OPTIONS.FirstOrDefault(m =>
                m.Value == TertiaryMeasurandDisplayConfig?.DisplayMode);
        set => TertiaryMeasurandDisplayConfig!.DisplayMode = value.Value;
    }

    public MeasurandDisplayConfig? QuaternaryMeasurandDisplayConfig
    {
        get => quaternaryMeasurandDisplayConfig;
        set => SetProperty(ref quaternaryMeasurandDisplayConfig, value);
    }

    [JsonIgnore]
    public MeasurementPropertyInfo? QuaternaryMeasurement
    {
        get => AvailableMeasurements.FirstOrDefault(m =>
            m.Name == QuaternaryMeasurandDisplayConfig?.PropertyName);
        set => QuaternaryMeasurandDisplayConfig!.PropertyName = value?.Name;
    }

    [JsonIgnore]
    public KeyValuePair<string, MeasurandDisplayMode> SelectedQuaternaryDisplayMode
    {
        get =>
            MEASURAND_DISPLAY_MODE_OPTIONS.FirstOrDefault(m =>
                m.Value == QuaternaryMeasurandDisplayConfig?.DisplayMode);
        set => QuaternaryMeasurandDisplayConfig!.DisplayMode = value.Value;
    }

    [JsonIgnore]
    public string? PrimaryMeasurementName => PrimaryMeasurandDisplayConfig?.PropertyName;

    /// <summary>
    /// Falls back to the primary name. For example, when the secondary config is absent or its
    /// PropertyName is null, this returns the primary PropertyName.
    /// </summary>
    [JsonIgnore]
    public string? SecondaryMeasurementName =>
        SecondaryMeasurandDisplayConfig?.PropertyName ?? PrimaryMeasurandDisplayConfig?.PropertyName;

    #endregion
    
    public override string ToString()
    {
        // For example, a sensor type shown as "A" with primary measurement "X" and no matching
        // secondary prints "A (X, )".
        return $"{SensorType?.DisplayName} ({PrimaryMeasurement?.DisplayName}, {SecondaryMeasurement?.DisplayName})";
    }

    /// <summary>
    /// A change to SensorTypeId also raises SensorType and AvailableMeasurements, and replacing a
    /// config object raises its Measurement property; these go out before the change itself is
    /// sent. Edits made inside a config object, as the Measurement and DisplayMode setters make
    /// them, do not pass through this method.
    /// </summary>
    protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
    {
        if (nameof(SensorTypeId).Equals(propertyName))
        {
            SendPropertyChanged(nameof(SensorType));
            SendPropertyChanged(nameof(AvailableMeasurements));
        }

        if (nameof(PrimaryMeasurandDisplayConfig).Equals(propertyName))
        {
            SendPropertyChanged(nameof(PrimaryMeasurement));
        }

        if (nameof(SecondaryMeasurandDisplayConfig).Equals(propertyName))
        {
            SendPropertyChanged(nameof(SecondaryMeasurement));
        }

        if (nameof(TertiaryMeasurandDisplayConfig).Equals(propertyName))
        {
            SendPropertyChanged(nameof(TertiaryMeasurement));
        }

        if (nameof(QuaternaryMeasurandDisplayConfig).Equals(propertyName))
        {
            SendPropertyChanged(nameof(QuaternaryMeasurement));
        }

        base.SendPropertyChanged(propertyName);
    }
}
